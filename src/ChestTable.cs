/*
 * Groups chest reward rows first by gate name and then by wave number. Each gate maps to a
 * GateChestWaves, whose waves each hold a WaveChests with a list of RedeemItem rewards and an
 * optional countdown. LoadTable treats the first line as a header. For each other row it reads the
 * gate, the wave, a reward built by RedeemTable.parseRedeemContent and the countdown. The lookups
 * return null when the gate or wave is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#region GateChest相关    当等级存在宝箱的时候，一般来说，那么到这个时候以后会存在关卡结束出现宝箱，然后要收集这个关卡的所有宝箱，依次出现宝箱位置一样的。不能随便存储

public class WaveChests
{
	public int timeCountDown = 0;//若有值则代表这回合的宝箱将会倒计时消失，否则就没有倒计时
    public int waveNum;//代此回合数  
    public List<RedeemItem> chestRewardList = new List<RedeemItem>();//存储这回合所有可能出现的宝箱奖励；
}


public class GateChestWaves
{
    public Dictionary<int, WaveChests> chestWaveDict = new Dictionary<int, WaveChests>();//存储该关卡存在宝箱的回合；  回合数与与宝箱回合数据相对应
    public WaveChests getWaveChest(int waveNum)
    {
        if (chestWaveDict.ContainsKey(waveNum))
        {
            return chestWaveDict[waveNum];
        }
        return null;
    }
    /// <summary>
    /// Creates the wave entry on first use and then appends. Repeated rows for the same wave all
    /// add to the same list.
    /// </summary>
    public void addChest(int _waveNum, RedeemItem chestReward)
    {
        if (!chestWaveDict.ContainsKey(_waveNum))
        {
            WaveChests waveChest = new WaveChests();
            waveChest.waveNum = _waveNum;
            chestWaveDict.Add(_waveNum, waveChest);
        }
        chestWaveDict[_waveNum].chestRewardList.Add(chestReward);//将宝箱丢到这回合的宝箱池里面
    }
    public bool existWaveNum(int waveNum)
    {
        return chestWaveDict.ContainsKey(waveNum);
    }

    /// <summary>
    /// Returns the smallest wave number strictly greater than currentWaveNum, or -1 when there is
    /// none. With chest waves 3, 5 and 8, a current wave of 5 gives 8, and 8 gives -1.
    /// </summary>
    public int FindNextRewards(int currentWaveNum)
    {
        int nextRecord = -1;
        foreach (int rewardWaveNum in chestWaveDict.Keys)
        {
            if (currentWaveNum < rewardWaveNum)
            {
                if (nextRecord == -1 || rewardWaveNum < nextRecord)
                {
                    nextRecord = rewardWaveNum;
                }
            }
        }
        return nextRecord;
    }

    /// <summary>
    /// Returns the stored list itself, so changes the caller makes show up in the table.
    /// </summary>
    public List<RedeemItem> GetWaveRedeemList(int waveNum)
    {
        if (chestWaveDict.ContainsKey(waveNum))
        {
            return chestWaveDict[waveNum].chestRewardList;
        }
        return null;
    }
}

public class ChestTable : TableBase
{
    Dictionary<string, GateChestWaves> allGateChestDict = new Dictionary<string, GateChestWaves>();

    public GateChestWaves getGateChestWaves(string gateName)
    {
        if (allGateChestDict.ContainsKey(gateName))
        {
            return allGateChestDict[gateName];
        }
        return null;
    }

    public WaveChests getWaveChest(string gateName, int waveNum)
    {
        if (allGateChestDict.ContainsKey(gateName))
        {
            return allGateChestDict[gateName].getWaveChest(waveNum);
        }
        return null;
    }

    public override void LoadTable()
    {
        tableName = "MKChest";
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
                // The first line is always skipped as a header, before the try, even if it holds
                // data.
                if (firstLine)
                {
                    firstLine = false;
                    continue;
                }
                try
                {
                    Debug.LogWarning("line "+line);
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    // Column 0 is not read. The gate name is in column 1, the wave in 2, the
                    // reward in 3 and 4, and the countdown in 5.
                    string gateName = paraValues[1];//gatename
                    int waveNum = int.Parse(paraValues[2]);//wave number
                    if (!allGateChestDict.ContainsKey(gateName))
                    {
                        allGateChestDict.Add(gateName, new GateChestWaves());
                    }
                    GateChestWaves getChestWaves = allGateChestDict[gateName];
                    RedeemItem reward = RedeemTable.parseRedeemContent(paraValues[3], paraValues[4]);//reward item
                    // The reward is stored before the countdown is parsed, so a bad countdown
                    // still leaves the reward in place.
                    getChestWaves.addChest(waveNum, reward);

                    string strCountdown = paraValues[5];//countdown
                    // Empty or "0" leaves the wave's current countdown as it is. Any other value
                    // overwrites it, so the last such row for a wave wins.
                    if (!string.IsNullOrEmpty(strCountdown) && strCountdown != "0")
                    {
                        getChestWaves.chestWaveDict[waveNum].timeCountDown = int.Parse(strCountdown);
                    }
                }
                catch
                {
                    // The log has no line details. A row that fails after addChest keeps its
                    // reward.
                    Debug.LogError("load Chest Table Error");
                }
            }
        }
    }
}
#endregion
