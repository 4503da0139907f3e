// Stand-in for NGUI: Localization, the table of texts by key, and UILocalize, which puts the text of its key on
// the label it is on. The table is the text asset at Resources "Localization", one "key,value" line per text (the
// value is all after the first comma). language is the one in use, kept in PlayerPrefs "Language" (English by
// default); the table holds that language's texts.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static TextAsset mAsset;
    static Dictionary<string, string> mTable = new Dictionary<string, string>();

    public static string language
    {
        get { return PlayerPrefs.GetString("Language", "English"); }
        set
        {
            if (language == value) return;
            PlayerPrefs.SetString("Language", value);
            foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.OnLocalize();
        }
    }

    static Dictionary<string, string> Table()
    {
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (ReferenceEquals(asset, mAsset)) return mTable;
        mAsset = asset;
        mTable = new Dictionary<string, string>();
        if (asset == null) return mTable;
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            int comma = line.IndexOf(',');
            if (comma <= 0) continue;
            string key = line.Substring(0, comma).Trim();
            if (key.Length > 0) mTable[key] = line.Substring(comma + 1).Trim();
        }
        return mTable;
    }

    public static bool Exists(string key) { return key != null && Table().ContainsKey(key); }

    // The text of the key, or the key itself when the table has none.
    public static string Get(string key)
    {
        if (key == null) return null;
        string text;
        return Table().TryGetValue(key, out text) ? text : key;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    bool mStarted;

    void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    public void OnLocalize()
    {
        if (string.IsNullOrEmpty(key)) return;
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Localization.Get(key);
    }
}
