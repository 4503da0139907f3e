using UnityEngine;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// Parses one loaded asset; param is the LoadItem's parseParams.
    /// </summary>
    public delegate void ParseHandle(Object asset, System.Object param);

    /// <summary>
    /// One asset for PreLoader's single-asset stage: its Resources path, what to do with it and
    /// the argument for that.
    /// </summary>
    public class LoadItem
    {
        public string loadName;
        public System.Object parseParams;
        public ParseHandle parseHandle;

        public LoadItem(string loadName, System.Object parseParams, ParseHandle parseHandle)
        {
            this.loadName = loadName;
            this.parseParams = parseParams;
            this.parseHandle = parseHandle;
        }
    }
}
