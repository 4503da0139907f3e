/*
 * Loads the tab-separated hero ability table from Resources into HeroAbility rows, one per ability
 * ID and level. It answers lookups by ID and level, lookups by type, and whether a level is
 * unlocked at some map progress. LoadTable parses the rows and stamps each with the highest level
 * seen for its ID. It then calls upAbilities, which adds a built level 0 row per ID with costs and
 * text taken from level 1. The unlock checks read abilityUnlockDict, keyed by map level and filled
 * by parseAbilityUnlockTable. All row lookups scan the list in order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/*
 * 所有英雄的技能表
 * */

/// <summary>
/// 技能基础数据
/// </summary>
[Serializable]
public class HeroAbility
{

    //技能ID
    public int heroAbilityID;
    //技能当前等级，从0开始
    public int abilityLevel;
    //技能最大等级
    public int max_AbilityLevel;
    
    //技能名
    public string Name;
    //技能描述
    public string Descreption;
    //技能下一级描述
    public string DescreptionNext;
    //学习技能需要时间
    public int trainTime;
    //学习技能要扣除的金币 
    public int trainCoin;
    //学习技能要扣除的fp 
    public int bostCost;
    //技能图片
    public string SpriteName;
    //技能图片在哪个atlas
    public string UiatlasName;

    //技能类型
    public int type;

    //解锁技能需要消耗钻石数目
    public int unlockGems;
    //升级技能需要钻石数目
    public int upLvGems;

    //HP加成百分比
    public int hpAdd;
    //攻击加成百分比
    public int atkAdd;
    //推加成技能ID
    public int[] propModifyIDs;
    
    //技能对象实例
    public HeroAbilityInfo info;
    //技能稀有度
    public int rarity;
}

/// <summary>
/// 技能表
/// </summary>
public class HeroAbilityTable
{
    private string tableName = "HeroAbilityTable";

    /// <summary>
    /// Every parsed row plus the level 0 rows built by upAbilities, searched in order by ID and
    /// level.
    /// </summary>
    private List<HeroAbility> allTableCellsDic = new List<HeroAbility>();

    /// <summary>
    /// Keyed by map level. Each int[] is {abilityID, abilityLevel}; chkAbilityUnlock treats it as
    /// the highest ability level allowed once that map level is passed.
    /// </summary>
    private Dictionary<int, List<int[]>> abilityUnlockDict = new Dictionary<int, List<int[]>>();  //解锁道具表

    /// <summary>
    /// Distinct ability IDs in the order first seen in the file; upAbilities walks this list.
    /// </summary>
    private List<int> heroAbilityIDList = new List<int>();
    

    /// <summary>
    /// 根据id和等级来查找技能数据
    /// </summary>
    /// <param name="id">技能ID</param>
    /// <param name="level">技能等级</param>
    /// <returns></returns>
    public HeroAbility GetHeroAbilityByIDandLevel(int id, int level)
    {

        // Returns the first row matching both ID and level, or null. Level 0 rows exist only after
        // upAbilities has run.
        foreach (var it in allTableCellsDic)
        {
            if (it != null)
            {
                if (it.heroAbilityID == id && it.abilityLevel == level)
                {
                    return it;
                }
            }
        }

        return null;
    }

    //根据原始数据运算出各个技能的技能描述 和 title 等数据
    private void upAbilities()
    {
        //最终ide上看到的原始数据数组
        HeroAbility lastAbility = null;
        //在游戏中用的显示数值的数据
        HeroAbility nextAbility = null;

        //遍历所有技能id
        foreach (var heroAbilityID in heroAbilityIDList)
        {
            //计算1 - 10技能
            for (int currLevel = 0; currLevel < 10; currLevel++)
            {
                // Cleared for each level so a match from the previous level is not carried over.
                lastAbility = null;
                nextAbility = null;

                // For each level 0 to 9, finds the row at currLevel and the row at currLevel+1 for
                // this ID. At level 0, every matching row is replaced by a new level 0 row copied
                // from that row's name, icon, atlas, type and rarity, so a level 0 row in the file
                // is never used.
                foreach (var it in allTableCellsDic)
                {
                    if (it != null)
                    {
                        //遍历处理同一技能的数据处理
                        if (it.heroAbilityID == heroAbilityID)
                        {
                            //获取同一技能的当前技能等级 和 下一技能等级的数据     currAbility ||  nextAbility
                            if (it.abilityLevel == currLevel)
                            {
                                lastAbility = it;
                            }
                            if (it.abilityLevel == (currLevel + 1))
                            {
                                nextAbility = it;
                            }

                            //请针对本技能数据进行描述 数值的添加处理
                            if (currLevel == 0)
                            {
                                lastAbility = new HeroAbility();
                                //添加技能实际意义NAME
                                lastAbility.Name = it.Name;

                                //Level
                                lastAbility.abilityLevel = 0;
                                //技能ID
                                lastAbility.heroAbilityID = heroAbilityID;
                                //技能描述
                                lastAbility.Descreption = "N/A";
                                //技能最大等级
                                lastAbility.max_AbilityLevel = it.max_AbilityLevel;
                                //技能在那个atlasName
                                lastAbility.UiatlasName = it.UiatlasName;
                                //技能的图片名称
                                lastAbility.SpriteName = it.SpriteName;
                                //技能的类型
                                lastAbility.type = it.type;

                                lastAbility.info = new HeroAbilityInfo();
                                //技能的ID
                                lastAbility.info.heroAbilityID = heroAbilityID;
                                //技能的等级
                                lastAbility.info.learnedLevel = 0;

                                lastAbility.propModifyIDs = new int[0];

                                lastAbility.rarity = it.rarity;
                            }

                            // At level 0 this break fires on the first level 1 row, so the built
                            // row takes its name, icon, type and rarity from level 1. With no
                            // level 1 row, it takes them from the last matching row.
                            if (lastAbility != null && nextAbility != null)
                            {
                                break;
                            }
                        }
                        
                    }
                }

                //在此处显示数值处理
                if (nextAbility != null)
                {
                    // Row L shows the cost of going to level L+1, so these values are copied down
                    // from row L+1.
                    lastAbility.upLvGems = nextAbility.upLvGems;
                    lastAbility.trainCoin = nextAbility.trainCoin;
                    lastAbility.bostCost = nextAbility.bostCost;
                    lastAbility.unlockGems = nextAbility.unlockGems;
                    lastAbility.trainTime = nextAbility.trainTime;
                    //技能等级等于0时牵扯的技能描述
                    if (lastAbility.abilityLevel == 0)
                    {
                        // Only the level 0 row gets a description: level 1's text with its
                        // DescreptionNext part and newlines removed. For example, "Deal 10\nNext:
                        // 20" with DescreptionNext "Next: 20" gives "Deal 10".
                        lastAbility.Descreption = string.IsNullOrEmpty(nextAbility.DescreptionNext) ? nextAbility.Descreption : nextAbility.Descreption.Replace(nextAbility.DescreptionNext, string.Empty);
                        lastAbility.Descreption = lastAbility.Descreption.Replace("\n", string.Empty);
                    }
                }

                // Contains compares references, so rows already stored for levels 1 to 9 are not
                // added twice; only the built level 0 row is new. A level with no row adds a null,
                // which the scans step over through their null checks.
                if (!allTableCellsDic.Contains(lastAbility))
                {
                    allTableCellsDic.Add(lastAbility);
                }
            }
        }
    }

    /// <summary>
    /// 加载技能表格
    /// </summary>
    public void LoadTable()
    {
        heroAbilityIDList = new List<int>();
        string filePath = Const.TextTableConfigPath + tableName;
        var textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        string text = textAsset.text;

        UserDataUpdater.instance.JumpTableMD5Error(tableName, text);
        string[] split = { "\t" };

        //作用：用于缓存所有技能中被渲染的最高技能等级进行缓存
        Dictionary<int, int> maxAbilityLevelDic = new Dictionary<int, int>();

        using (StringReader sr = new StringReader(text))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                HeroAbility ha = new HeroAbility();
                // A line that fails to parse is logged and dropped. A failure at column 15 or
                // later happens after the ID was added to heroAbilityIDList, so that ID is listed
                // even though the row is not stored.
                try
                {
                    // Column layout: 0 ID, 1 type, 2 level, 3–5 texts, 6–10 costs, 11–12 icon and
                    // atlas, 13–14 bonuses, 15 modifier count, 16 onward modifier IDs. Rarity is
                    // always read from column 21, whatever the modifier count.
                    string[] items = StringUtils.SplitToArray(line, split, -1);

                    // parse items
                    ha.heroAbilityID = int.Parse(items[0]);
                    ha.type = int.Parse(items[1]);
                    ha.abilityLevel = int.Parse(items[2]);
                    ha.Name = items[3];
                    ha.Descreption = items[4];
                    ha.DescreptionNext = items[5];
                    ha.unlockGems = int.Parse(items[6]);
                    ha.trainTime = int.Parse(items[7]);
                    ha.trainCoin = int.Parse(items[8]);
                    ha.bostCost = int.Parse(items[9]);
                    ha.upLvGems = int.Parse(items[10]);
                    ha.SpriteName = items[11];
                    ha.UiatlasName = items[12];
                    ha.hpAdd = int.Parse(items[13]);
                    ha.atkAdd = int.Parse(items[14]);
                    ha.rarity = int.Parse(items[21]);

                    if (!heroAbilityIDList.Contains(ha.heroAbilityID))
                    {
                        heroAbilityIDList.Add(ha.heroAbilityID);
                    }

                    // Column 15 says how many modifier IDs follow; a count of 2 reads columns 16
                    // and 17.
                    int modifyCount = int.Parse(items[15]);
                    ha.propModifyIDs = new int[modifyCount];
                    for (int i = 0; i < modifyCount; i++)
                    {
                        ha.propModifyIDs[i] = int.Parse(items[16 + i]);
                    }

                    allTableCellsDic.Add(ha);

                    if (maxAbilityLevelDic.ContainsKey(ha.heroAbilityID))
                    {
                        maxAbilityLevelDic[ha.heroAbilityID] = Mathf.Max(ha.abilityLevel, maxAbilityLevelDic[ha.heroAbilityID]);
                    }
                    else
                    {
                        maxAbilityLevelDic[ha.heroAbilityID] = ha.abilityLevel;
                    }
                }
                catch (Exception e)
                {
                    OutLog.Instance.LogError(tableName + " has exception " + ha.heroAbilityID + " error:" + e.Message);
                }
            }

            //将最高等级属性 写入对应技能中
            foreach (var it in allTableCellsDic)
            {
                // Runs after every line is read, so all rows of an ID carry the same maximum; for
                // example, each of levels 1 to 5 gets 5.
                it.max_AbilityLevel = maxAbilityLevelDic[it.heroAbilityID];
            }
        }

        ///处理显示数据
        upAbilities();
    }

    /// <summary>
    /// 判断技能的解锁状态
    /// </summary>
    /// <param name="abilityID">技能ID</param>
    /// <param name="abilityLevel">技能等级</param>
    /// <returns></returns>
    public bool chkAbilityUnlock(int abilityID, int abilityLevel, int passMapLevel = -1)
    {
        // Gathers every unlock entry for the ability from map levels up to passMapLevel, in
        // ascending map order, and tests against the last one. That is the entry from the highest
        // qualifying map level, and the last in file order within it. Returns false when no entry
        // qualifies.
        List<int[]> canUnlockInfo = new List<int[]>();

        // -1 means use current progress: the second-to-last value of
        // LevelConfigTable.unlockLevelsList, or 0 when that list holds one value or none. For
        // example, {1, 2, 3} gives 2.
        if (passMapLevel == -1)
        {
            passMapLevel = 0;

            if (LevelConfigTable.unlockLevelsList.Count > 1)
            {
                passMapLevel = LevelConfigTable.unlockLevelsList[LevelConfigTable.unlockLevelsList.Count - 2]; 
            }
        }

        // Dictionary key order is not defined, so the keys are copied and sorted, which lets the
        // loop stop at the first map level above passMapLevel.
        int[] keys = new int[abilityUnlockDict.Keys.Count];
        abilityUnlockDict.Keys.CopyTo(keys, 0);
        Array.Sort(keys);

        int levelIndex = 0;
        for (int i = 0; i < keys.Length; i++)
        {
            //如果当前已经通过地图ID 小于缓存技能列表 则不在遍历
            levelIndex = keys[i];
            if (levelIndex > passMapLevel)
            {
                break;
            }

            foreach (var info in abilityUnlockDict[levelIndex])
            {
                if (info[0] == abilityID)
                {
                    canUnlockInfo.Add(info);
                }
            }
        }

        // Example: entries map 1 → (7,1) and map 3 → (7,3) with passMapLevel 2. Only (7,1) is
        // gathered, so level 1 of ability 7 is unlocked and level 2 is not.
        if (canUnlockInfo.Count > 0 && abilityLevel <= canUnlockInfo[canUnlockInfo.Count - 1][1])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps each unlock level of the ability to the map level that grants it; a higher map key with
    /// the same unlock level overwrites the earlier one. It then picks the map level for the band
    /// that holds abilityLevel. Returns 0 when the ability has no entries.
    /// </summary>
    public int getAbilityUnolockMapLevel(int abilityID, int abilityLevel)
    {
        Dictionary<int, int> info = new Dictionary<int, int>();
        int[] keys = new int[abilityUnlockDict.Keys.Count];
        abilityUnlockDict.Keys.CopyTo(keys, 0);
        Array.Sort(keys);

        int levelIndex = 0;
        for (int i = 0; i < keys.Length; i++)
        {
            levelIndex = keys[i];
            foreach (var item in abilityUnlockDict[levelIndex])
            {
                if (item[0] == abilityID)
                {
                    info[item[1]] = levelIndex;
                }
            }
        }

        int mapsLevel = 0;
        if (info.Count > 0)
        {
            int[] sorts = new int[info.Keys.Count];
            info.Keys.CopyTo(sorts, 0);
            Array.Sort(sorts);

            // The default is the map of the lowest unlock level; the loop replaces it when
            // abilityLevel falls in [sorts[i], sorts[i+1]). With {1→2, 3→5, 5→8}, level 4 gives 5,
            // and a level in no bounded band, such as 0, keeps 2.
            mapsLevel = info[sorts[0]];

            for (int i = 0; i < sorts.Length; i++)
            {
                if (sorts[i] <= abilityLevel && (i + 1) < sorts.Length && abilityLevel < sorts[i + 1])
                {
                    mapsLevel = info[sorts[i]];
                }
            }

            return mapsLevel;
        }

        return 0;
    }

    public int GetAbilityType(int abilityID)
    {
        // Returns the type of the first row with this ID, or 1 when no row matches.
        foreach (var it in allTableCellsDic)
        {
            if (it != null)
            {
                if (it.heroAbilityID == abilityID)
                {
                    return it.type;
                }
            }
        }
        return 1;
    }
    /// <summary>
    /// Each line holds map level, ability ID and ability level. Lines add to the existing list for
    /// their map level, so one level can span several lines. An ID of 0 adds no entry, but the map
    /// level key is still created, possibly with an empty list.
    /// </summary>
    private void parseAbilityUnlockTable(string filePath)
    {
        var ta = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        string text = ta.text;

        using (StringReader sr = new StringReader(text))
        {
            string line;
            List<int[]> tmpList = new List<int[]>();
            int pos = 0;
            while ((line = sr.ReadLine()) != null)
            {
                string[] items = StringUtils.SplitToArray(line, new string[] { "\t" }, 3);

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
                if (id != 0)
                {
                    tmpList.Add(new int[] { id, lv });
                }
                abilityUnlockDict[pos] = tmpList;
            }
        }
    }

    /// <summary>
    /// 获得技能类型的列表
    /// </summary>
    /// <returns></returns>
    internal int[] GetAbilityTypeIDs()
    {
        // A fixed set of four type IDs, the same whatever rows are loaded.
        return new int[] { 1, 2, 3, 4 };
    }

}
