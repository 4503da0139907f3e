using System.Collections.Generic;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// One wave of a level's wave file, as far as the preloader reads it: the unit types it spawns.
    /// </summary>
    public class WaveInfo
    {
        public List<int> allUnitTypeIDList = new List<int>();
    }
}
