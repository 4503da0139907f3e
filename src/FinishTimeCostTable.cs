/*
 * Maps durations in seconds to gem costs read from a JSON resource, and turns any duration into a
 * cost by linear interpolation between sorted breakpoints. LoadTable fills the dictionary and the
 * sorted key list. The static helpers read these through the table registered in Configurations,
 * so they depend on LoadTable having run.
 */
using System.Collections.Generic;
using DeJson;
using UnityEngine;


public class FinishTimeCostTable : TableBase
{
    List<int> sortedKeys;
    Dictionary<int, int> dataDic = new Dictionary<int, int>();

    public FinishTimeCostTable()
    {
    }
    public static int getValueByKey(int key)
    {
        FinishTimeCostTable table = (FinishTimeCostTable)Configurations.Instance.GetTabelByTabelType(ConfigType.FinishTimeCostTable);
        return table.GetValue(key);
    }
    public static Dictionary<int, int>.KeyCollection getKeyCollision()
    {
        FinishTimeCostTable table = (FinishTimeCostTable)Configurations.Instance.GetTabelByTabelType(ConfigType.FinishTimeCostTable);
        return table.dataDic.Keys;
    }
    /// <summary>
    /// Outside the range the result is clamped to the first or last breakpoint; inside it, the
    /// interpolated cost is rounded up. With breakpoints 60→1 and 3600→20, a duration of 1830
    /// seconds gives 19*1770/3540 = 9.5, plus 1, and the ceiling is 11.
    /// </summary>
    public static int CalcGemValue(int seconds)
    {
        FinishTimeCostTable table = (FinishTimeCostTable)Configurations.Instance.GetTabelByTabelType(ConfigType.FinishTimeCostTable);
        int i = 0;
        for (i = 0; i < table.sortedKeys.Count; i++)
        {
            // A duration equal to a breakpoint moves past it, so that breakpoint becomes the lower
            // end and its exact value is returned.
            if (seconds < table.sortedKeys[i])
                break;
        }
        if (i == 0)
        {
            return table.dataDic[table.sortedKeys[0]];
        }
        else if (i == table.sortedKeys.Count)
        {
            return table.dataDic[table.sortedKeys[table.sortedKeys.Count - 1]];
        }
        float rst = (table.dataDic[table.sortedKeys[i]] - table.dataDic[table.sortedKeys[i - 1]]) * 1f * (seconds - table.sortedKeys[i - 1]) / (table.sortedKeys[i] - table.sortedKeys[i - 1]);
        return Mathf.CeilToInt(rst + table.dataDic[table.sortedKeys[i - 1]]);
    }
    /// <summary>
    /// A missing key is logged and the key itself is returned as the value.
    /// </summary>
    int GetValue(int key)

    {
        if (dataDic.ContainsKey(key))
        {
            return dataDic[key];
        }
        OutLog.Instance.LogError("not fond the key:" + key);
        return key;
    }
    public override void LoadTable()
    {
        abe = "FinishTimeCost";
        string path = Const.FinishTimeCostTablePath + abe;
        TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        Deserializer deserializer = new Deserializer();
        FinishTimeCostData data = deserializer.Deserialize<FinishTimeCostData>(textAsset.text);
        dataDic.Clear();
        sortedKeys = new List<int>();
        foreach (TimeGemPair pair in data.timeGemPairs)
        {
            // A duplicate seconds value throws from Add.
            dataDic.Add(pair.seconds, pair.gems);
            sortedKeys.Add(pair.seconds);
        }
        sortedKeys.Sort();
        OutLog.Instance.Log("Load table complete - FinishTimeCost");
    }

}

public class FinishTimeCostData
{
    public TimeGemPair[] timeGemPairs;
}

public class TimeGemPair
{
    public int seconds;
    public int gems;
}
