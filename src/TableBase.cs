using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the text tables that PreLoader builds by reflection: each one reads its tab-separated
/// text asset under Const.TextTableConfigPath in LoadTable. The subclasses keep the asset's name
/// in one of the three name fields before loading it.
/// </summary>
public abstract class TableBase
{
    protected string tableName;
    protected string tabelName;
    protected string abe;

    public abstract void LoadTable();

    protected delegate void RowParser(string[] columns);

    /// <summary>
    /// Reads the table asset of this name: lines starting with "//" are comments, the first other
    /// line is the header, and every line after it is one row split on tabs. A row that fails to
    /// parse is logged and skipped, and the rows after it still load. With checkMD5 the whole
    /// text goes through the table check first, as every table named in TableMD5Comfig does.
    /// </summary>
    protected void ReadRows(string name, bool checkMD5, RowParser parseRow)
    {
        TextAsset file = (TextAsset)Resources.Load(Const.TextTableConfigPath + name, typeof(TextAsset));
        string text = file.text;
        if (checkMD5)
        {
            UserDataUpdater.instance.JumpTableMD5Error(name, text);
        }
        using (StringReader reader = new StringReader(text))
        {
            string line;
            bool isHeadLine = true;
            int lineNum = 0;
            while ((line = reader.ReadLine()) != null)
            {
                lineNum++;
                if (line.StartsWith("//") || line.Trim().Length == 0)
                {
                    continue;
                }
                if (isHeadLine)
                {
                    isHeadLine = false;
                    continue;
                }
                try
                {
                    parseRow(line.Split(new string[] { "\t" }, StringSplitOptions.None));
                }
                catch (Exception e)
                {
                    OutLog.Instance.LogError(name + " has exception, line " + lineNum + ": " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// "1,2,3" to {1, 2, 3}; an empty cell gives an empty array.
    /// </summary>
    protected static int[] ParseInts(string s)
    {
        s = s.Trim();
        if (s.Length == 0)
        {
            return new int[0];
        }
        string[] parts = s.Split(',');
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = int.Parse(parts[i]);
        }
        return values;
    }

    /// <summary>
    /// A number in the tables' form, with '.' as the decimal point whatever the machine's culture.
    /// </summary>
    protected static float ParseFloat(string s)
    {
        return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "1.5,2,0.5" to {1.5, 2, 0.5} with the given separator.
    /// </summary>
    protected static float[] ParseFloats(string s, char separator)
    {
        string[] parts = s.Trim().Split(separator);
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = ParseFloat(parts[i]);
        }
        return values;
    }
}
