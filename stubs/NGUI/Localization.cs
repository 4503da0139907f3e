// Stand-in for NGUI: Localization, the table of texts by key, and UILocalize, which puts the text of its key on
// the label it is on. The table is the project's localization table of the language in use, the text asset at
// Resources "Localization/<language>", one "key<TAB>text" line per text ("//" lines are comments). language is
// kept in PlayerPrefs "Language" (English by default).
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
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
        if (ReferenceEquals(asset, mAsset)) return mTable;
        mAsset = asset;
        mTable = new Dictionary<string, string>();
        if (asset == null) return mTable;
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            int tab = line.IndexOf('\t');
            if (tab <= 0 || line.StartsWith("//")) continue;
            string key = line.Substring(0, tab).Trim();
            if (key.Length > 0 && !mTable.ContainsKey(key)) mTable[key] = line.Substring(tab + 1);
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
