/*
 * Key-value text table. GetValue returns the stored string, or the key itself when the key is
 * missing, after logging an error. The static getValueByKey fetches the registered instance from
 * Configurations on every call and then delegates to GetValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ConstText : TableBase
{
    Dictionary<string, string> dataDic = new Dictionary<string, string>();

    public static string getValueByKey(string key)
    {
        ConstText txt = (ConstText)Configurations.Instance.GetTabelByTabelType(ConfigType.ConstText);
        return txt.GetValue(key);
    }

    public string GetValue(string key)
    {
        if(dataDic.ContainsKey(key))
        {
            return dataDic[key];
        }
        OutLog.Instance.LogError("not fond the key:" + key);
        return key;
    }

    public override void LoadTable()
    {
        tableName = "ConstText";
        string tableConfigPath = Const.TextTableConfigPath + tableName;
        TextAsset file = (TextAsset)Resources.Load(tableConfigPath, typeof(TextAsset));
        string sqls = file.text;

        UserDataUpdater.instance.JumpTableMD5Error(tableName, sqls);
        
        using (StringReader sr = new StringReader(sqls))
        {
            string line;
            bool firstLine = true;
            int index = 0;
            while ((line = sr.ReadLine()) != null)
            {
                try
                {
                    // Lines that start with "//" or " //" are skipped as comments.
                    if (line.StartsWith(" //") || line.StartsWith("//"))
                    {
                        continue;
                    }
                    // Only the first two columns are used. A repeated key throws at Add, which is
                    // caught, so the first value for a key is kept.
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    firstLine = false;
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }
                    string key = paraValues[0];
                    string value = paraValues[1];
                    dataDic.Add(key, value);

                }
                catch
                {
                    OutLog.Instance.LogError(tableName + " has exception, line:"+line + "index:"+index);
                }
                // The continue inside the try skips this increment, so index counts only lines
                // that are not comments. For example, after one comment line, a failing second
                // line is logged with index 0.
                index++;
            }
        }
    }
}
