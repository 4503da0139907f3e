/*
 * Holds the daily reward entries (day, reward type, item id, item value) in a list in file order.
 * The list is loaded from a tab-separated text asset, and SetAllDailyRewards can replace it
 * wholesale from int arrays.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//一个Day一个对象
[System.Serializable]
public class DailyReward
{
    public int day;
    public DailyRewardType type;
    public int itemID;
    public int itemValue;

    public DailyReward()
    {
    }

    public DailyReward(int day, DailyRewardType type, int itemID, int itemValue)
    {
        this.day = day;
        this.type = type;
        this.itemID = itemID;
        this.itemValue = itemValue;
    }
}

//每日奖励
public class DailyRewardTable : TableBase
{
    public List<DailyReward> allTableList = new List<DailyReward>();
    public List<System.DateTime> dataTimeList = new List<System.DateTime>();

    public List<DailyReward> GetAllDailyRewards()
    {
        return allTableList;
    }

    /// <summary>
    /// Clears the list first, so the arrays replace the loaded rows rather than adding to them.
    /// Each inner array must hold at least four values in the order day, type, item, value. For
    /// example, {2, 1, 5, 100} becomes day 2, type (DailyRewardType)1, item 5, value 100. The enum
    /// cast does not check that the type value is defined.
    /// </summary>
    public void SetAllDailyRewards(int[][] allData)
    {
        allTableList.Clear();
        foreach (int[] data in allData)
        {
            allTableList.Add(new DailyReward(data[0], (DailyRewardType)data[1], data[2], data[3]));
        }
    }

    public override void LoadTable()
    {
        tableName = "DailyRewardTable";
        string tableConfigPath = Const.TextTableConfigPath + tableName;
        TextAsset file = (TextAsset)Resources.Load(tableConfigPath, typeof(TextAsset));
        string sqls = file.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, sqls);

        using (StringReader sr = new StringReader(sqls))
        {
            string line;
            bool firstLine = true;
            while ((line = sr.ReadLine()) != null)
            {
                DailyReward reward = new DailyReward();
                try
                {
                    string[] paraValues = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);
                    firstLine = false;
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }
                    // Rows go into a list rather than a dictionary, so repeated days are all kept
                    // in file order.
                    reward.day = int.Parse(paraValues[0]);
                    reward.type = (DailyRewardType)int.Parse(paraValues[1]);
                    reward.itemID = int.Parse(paraValues[2]);
                    reward.itemValue = int.Parse(paraValues[3]);
                    allTableList.Add(reward);
                }
                catch
                {
                    // The logged day is 0 if parsing failed at column 0.
                    OutLog.Instance.LogError(tableName + " has exception Id" + reward.day);
                }
            }
        }
    }
}
