/*
 * A second ability table built from tab-separated Resources text. It holds AbilityInfo rows with
 * flat stat bonuses, a map from hero ID to ability IDs, and unlock entries grouped by an integer
 * key. LoadTable fills the unlock entries and the hero map, while parseAbilityTable fills the rows
 * and the type list. Queries join a hero's ability IDs against the rows, or test unlock entries
 * under key 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Bonuses are read as whole numbers by parsePropAdd and stored as floats.
/// </summary>
public class PropAdd
{
    public float HpAdd;
    public float AtkAdd;
    public float SpeedAdd;
    public float DefenceAdd;
}

public class AbilityInfo
{
    public int ID;
    public int Level;
    public int type;

    public string Name;
    public string Descreption;

    public int trainTime;
    public int UpLvCoin;
    public int UnLockGems;

    public int UpGems;

    public string SourceID;

    public PropAdd propAdd;
}

public class MyHeroAbilityTable
{
    private List<AbilityInfo> allTableCellsDic = new List<AbilityInfo>();

    /// <summary>
    /// Hero ID → ability IDs in file order; duplicate lines add duplicate IDs.
    /// </summary>
    private Dictionary<int, List<int>> heroOwnAbilityDict = new Dictionary<int, List<int>>();    //转职表

    /// <summary>
    /// Key → list of {abilityID, level} pairs, two pairs per line at most.
    /// </summary>
    private Dictionary<int, List<int[]>> abilityUnlockDict = new Dictionary<int, List<int[]>>();  //解锁道具表

    private List<int> abilityTypeIDList = new List<int>();

    public AbilityInfo GetHeroAbilityByIDandLevel(int id, int level)
    {
        AbilityInfo info = null;

        // Scans the whole list and keeps the last match, so a repeated ID and level returns the
        // later row; null when nothing matches.
        foreach (var it in allTableCellsDic)
        {
            if (it.ID == id && it.Level == level)
            {
                info = it;
            }
        }

        return info;
    }

    /// <summary>
    /// 根据TYPE类型获得对应的技能列表
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public AbilityInfo[] GetHeroAbilityList(int heroID, int type = 0)
    {
        // type -1 returns every row of the hero's abilities, and the default 0 returns only rows
        // of type 0. Output follows the hero's ID order, then row order; an unknown hero gives an
        // empty array.
        List<AbilityInfo> abilityTableList = new List<AbilityInfo>();
        List<int> abilityIDList = null;
        if (heroOwnAbilityDict.TryGetValue(heroID, out abilityIDList))
        {
            foreach (var id in abilityIDList)
            {
                foreach (var it in allTableCellsDic)
                {
                    if (it.ID == id)
                    {
                        if (type == -1 || type == it.type)
                        {
                            abilityTableList.Add(it);
                        }
                    }
                }
            }
        }

        return abilityTableList.ToArray();
    }
    public bool chkAbilityUnlock(int abilityID, int levelID)
    {
        List<int[]> canUnlockInfo = new List<int[]>();
        // This loop runs once, with i = 0, so only entries under key 0 are checked. The indexer
        // throws KeyNotFoundException when key 0 is absent. The result compares levelID with the
        // last matching pair's level.
        for (int i = 0, j = 1; i < j; i++)
        {
            foreach (var info in abilityUnlockDict[i])
            {
                if (info[0] == abilityID)
                {
                    canUnlockInfo.Add(info);
                }
            }
        }
        if (canUnlockInfo.Count > 0 && levelID <= canUnlockInfo[canUnlockInfo.Count - 1][1])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 加载技能表格
    /// </summary>
    public void LoadTable()
    {
        parseAbilityUnlockTable(Const.TextTableConfigPath + "ability/Unlock");
        parseHeroOwnAbilityTable(Const.TextTableConfigPath + "ability/HeroItem");
    }

    private void parseHeroOwnAbilityTable(string filePath)
    {
        var ta = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        string text = ta.text;

        UserDataUpdater.instance.JumpTableMD5Error("Unlock", text);
        using (StringReader sr = new StringReader(text))
        {
            string line;

            while ((line = sr.ReadLine()) != null)
            {

                List<int> abilityIDList;

                // Column 0 is the hero ID and column 1 the ability ID; later columns are ignored.
                // A line that does not parse throws out of LoadTable, since there is no catch
                // here.
                string[] items = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);

                var heroID = int.Parse(items[0]);
                var abilityID = int.Parse(items[1]);

                if (!heroOwnAbilityDict.TryGetValue(heroID, out abilityIDList))
                {
                    abilityIDList = new List<int>();
                    heroOwnAbilityDict[heroID] = abilityIDList;
                }
                abilityIDList.Add(abilityID);
            }
        }
    }

    private void parseAbilityUnlockTable(string filePath)
    {
        var ta = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        string text = ta.text;

        UserDataUpdater.instance.JumpTableMD5Error("HeroItem", text);
        using (StringReader sr = new StringReader(text))
        {
            string line;
            List<int[]> tmpList = new List<int[]>();
            int pos = 0;
            while ((line = sr.ReadLine()) != null)
            {
                // Column 0 is the key, followed by two (id, level) pairs. A pair with id 0 is
                // skipped, so "4\t12\t3\t0\t0" adds only {12,3} under key 4.
                string[] items = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);

                pos = int.Parse(items[0]);

                if (!abilityUnlockDict.ContainsKey(pos))
                {
                    tmpList = new List<int[]>();
                }
                else
                {
                    tmpList = abilityUnlockDict[pos];
                }
                int id = int.Parse(items[1]);
                int lv = int.Parse(items[2]);
                int id2 = int.Parse(items[3]);
                int lv2 = int.Parse(items[4]);
                if (id != 0)
                {
                    tmpList.Add(new int[] { id, lv });
                }
                if (id2 != 0)
                {
                    tmpList.Add(new int[] { id2, lv2 });
                }
                abilityUnlockDict[pos] = tmpList;
            }
        }
    }

    private void parseAbilityTable(string filePath)
    {
        var ta = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        string text = ta.text;

        using (StringReader sr = new StringReader(text))
        {
            string line;
            bool firstLine = false;
            while ((line = sr.ReadLine()) != null)
            {
                AbilityInfo abilityInfo = new AbilityInfo();
                try
                {
                    // Columns: 0 ID, 1 level, 2 type, 3 name, 4 text, 5 time, 6–8 costs, 9 source,
                    // 10–13 HP, attack, speed and defence bonuses.
                    string[] items = StringUtils.SplitToArray(line, new string[] { "\t" }, 14);

                    if (firstLine)
                    {
                        firstLine = false;
                    }
                    else
                    {
                        abilityInfo.ID = int.Parse(items[0]);
                        abilityInfo.Level = int.Parse(items[1]);
                        abilityInfo.type = int.Parse(items[2]);
                        abilityInfo.Name = items[3];
                        abilityInfo.Descreption = items[4];
                        abilityInfo.trainTime = int.Parse(items[5]);
                        abilityInfo.UpLvCoin = int.Parse(items[6]);
                        abilityInfo.UnLockGems = int.Parse(items[7]);
                        abilityInfo.UpGems = int.Parse(items[8]);
                        abilityInfo.SourceID = items[9];
                        abilityInfo.propAdd = parsePropAdd(items[10], items[11], items[12], items[13]);

                        allTableCellsDic.Add(abilityInfo);
                    }
                    // Runs only after the row parsed without error, so abilityTypeIDList holds the
                    // distinct types of stored rows in the order first seen.
                    if (!abilityTypeIDList.Contains(abilityInfo.type))
                    {
                        abilityTypeIDList.Add(abilityInfo.type);
                    }
                }
                catch (Exception e)
                {
                    // A failing line is logged with whatever ID was parsed before the error (0 if
                    // column 0 failed) and skipped.
                    OutLog.Instance.LogError(filePath + " has exception " + abilityInfo.ID + "error:" + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Each value goes through int.Parse, so text like "1.5" throws and the caller drops the row.
    /// </summary>
    private PropAdd parsePropAdd(string p1, string p2, string p3, string p4)
    {
        PropAdd prop = new PropAdd();
        prop.HpAdd = int.Parse(p1);
        prop.AtkAdd = int.Parse(p2);
        prop.SpeedAdd = int.Parse(p3);
        prop.DefenceAdd = int.Parse(p4);
        return prop;
    }

    /// <summary>
    /// 获得技能类型的列表
    /// </summary>
    /// <returns></returns>
    internal int[] GetAbilityTypeIDs()
    {
        // A copy of the types gathered by parseAbilityTable; empty until it runs.
        return abilityTypeIDList.ToArray();
    }
}
