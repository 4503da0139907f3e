using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The text the screens show, by key, from the localization table in Resources
/// (Localization/English: one row per key, key and text separated by a tab; lines starting with
/// "//" are comments). Follows ConstText: the first row of a key wins, and a key without a row
/// is logged and comes back as the key itself, so the screen shows the key instead of nothing.
/// </summary>
public class TextLocalization
{
    const string TablePath = "Localization/English";

    static Dictionary<string, string> textDic;

    /// <summary>
    /// The text of the key; with arguments, the text is a format string and they fill its
    /// {0}, {1}... places.
    /// </summary>
    public static string GetText(string key, params object[] args)
    {
        if (key == null)
        {
            return null;
        }
        string text;
        if (!Table.TryGetValue(key, out text))
        {
            OutLog.Instance.LogError("TextLocalization has no text for the key:" + key);
            return key;
        }
        if (args != null && args.Length > 0)
        {
            return string.Format(text, args);
        }
        return text;
    }

    static Dictionary<string, string> Table
    {
        get
        {
            if (textDic == null)
            {
                textDic = LoadTable();
            }
            return textDic;
        }
    }

    static Dictionary<string, string> LoadTable()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        TextAsset file = Resources.Load(TablePath, typeof(TextAsset)) as TextAsset;
        if (file == null)
        {
            OutLog.Instance.LogError("TextLocalization table is missing: " + TablePath);
            return dic;
        }
        using (StringReader sr = new StringReader(file.text))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Length == 0 || line.StartsWith("//") || line.StartsWith(" //"))
                {
                    continue;
                }
                string[] values = line.Split(new string[] { "\t" }, 2, StringSplitOptions.None);
                if (values.Length < 2)
                {
                    OutLog.Instance.LogError("TextLocalization has a row without text: " + line);
                    continue;
                }
                if (dic.ContainsKey(values[0]))
                {
                    OutLog.Instance.LogError("TextLocalization has the key twice, the first row wins: " + values[0]);
                    continue;
                }
                dic.Add(values[0], values[1]);
            }
        }
        return dic;
    }
}
