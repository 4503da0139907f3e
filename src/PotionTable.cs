/*
 * Loads potion definitions from a tab-separated text asset into a dictionary by ID and a list in
 * file order, both sharing the same Potion objects. Owned counts live in each Potion and are
 * written through DataBaseManager; unlocked IDs go into a static set shared by every instance.
 * Potion.index records each row's line position, which IntoIngame and SavePotions use to map
 * counts to and from an array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;



/// <summary>
/// One row of the potion table; own is the player's current count and is changed by PotionTable and
/// PotionManager.
/// </summary>
public class Potion
{
    public int potionID;
    public string potionName;
    public string potionDiscription;
    public string potionSpriteName;
    public string potionAtlasName;
    public int effectValue;
    public int costGem;
    public int index;
    public float cd = 0f;
    public int skillType;//0 技能施放， 1其他，
    public int rarity;
    public int unlockAtLevel; //解锁等级
    public int own = 0;
    public Potion() 
    { 
    }
}


public class PotionTable : TableBase
{
    /// <summary>
    /// Keyed by potionID; enumeration order drives the one-based position helpers below.
    /// </summary>
    private Dictionary<int, Potion> alltableDic = new Dictionary<int, Potion>();
    private List<Potion> allPotionList = new List<Potion>();
    /// <summary>
    /// Static, so unlocks persist across table instances; entries are only ever added.
    /// </summary>
    public static HashSet<int> unlockPotionIDSet = new HashSet<int>();

    public PotionTable()
    {
    }
    /// <summary>
    /// A potion counts as unlocked when the database reports a star above zero at its
    /// unlockAtLevel. The database must already be open.
    /// </summary>
    public void LoadIsPotionUnlock()
    {
        foreach (int potionID in alltableDic.Keys)
        {
            int unLockAtLevel = alltableDic[potionID].unlockAtLevel;
            int maxStar = DataBaseManager.instance.GetMaxStarAtLevel(unLockAtLevel);
            if (maxStar > 0 && !unlockPotionIDSet.Contains(potionID))
                unlockPotionIDSet.Add(potionID);
        }
    }
    public Dictionary<int, Potion> GetAllPotions()
    {
        return alltableDic;
    }
    public List<Potion> GetPotionList()
    {
        return allPotionList;
    }
    /// <summary>
    /// Examines only the first potion found for that level: returns its ID if it was newly
    /// unlocked, otherwise 0; 0 also when no potion unlocks at that level.
    /// </summary>
    public int UnlockPotionByLevel(int level)
    {
        foreach (int potionID in alltableDic.Keys)
        {
            int unLockAtLevel = alltableDic[potionID].unlockAtLevel;
            if (unLockAtLevel == level)
            {
                if (unlockPotionIDSet.Contains(potionID))
                    return 0;
                else
                {
                    unlockPotionIDSet.Add(potionID);
                    return potionID;
                }
            }
        }
        return 0;
    }

    public Potion GetPotionByID(int potionID)
    {

        if (alltableDic.ContainsKey(potionID))
        {
            return alltableDic[potionID];
        }
        return null;
    }

    public int GetPotionOwn(int potionID)
    {
        if (alltableDic.ContainsKey(potionID))
        {
            return alltableDic[potionID].own;
        }
        return 0;
    }

    /// <summary>
    /// Writes each count at its Potion.index, so the array must be longer than the largest index.
    /// </summary>
    public void IntoIngame(ref int[] potions)
    {
        foreach (int potionID in alltableDic.Keys)
        {
            Potion copy = GetPotionByID(potionID);
                potions[copy.index] = copy.own;
        }
    }

    /// <summary>
    /// Pass false for needOpenDB when the caller already holds the database open. The database is
    /// written before the in-memory count; unknown IDs are ignored.
    /// </summary>
    public void SavePotion(int potionID, int num, bool needOpenDB = true)
    {
        Potion copy = GetPotionByID(potionID);
        if (copy != null)
        {
            if (needOpenDB)
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.SavePotionData(potionID, num);
                DataBaseManager.instance.CloseDB();
            }
            else
            {
                DataBaseManager.instance.SavePotionData(potionID, num);
            }
            copy.own = num;
            Debug.LogWarning("Save potion " + potionID.ToString() + " = " + num.ToString());
            
        }
    }
    /// <summary>
    /// Opens and closes the database only if it was closed, so it can run inside a caller's open
    /// session. Example: own 2 plus num 3 saves and stores 5.
    /// </summary>
    public void AddPotion(int potionID, int num, bool needOpenDB = true)
    {
        Potion copy = GetPotionByID(potionID);
        if (copy != null)
        {
            bool dbReopen = DataBaseManager.IsDBOpened;
            if (!dbReopen)
            {
                DataBaseManager.instance.OpenDB();
            }
                Debug.Log("--------------IdentifyNewMonster 1--------------");
            DataBaseManager.instance.SavePotionData(potionID, num + copy.own);

            if (!dbReopen)
            {
                DataBaseManager.instance.CloseDB();
            }
            copy.own += num;
            Debug.LogWarning("Add potion " + potionID.ToString() + " = " + num.ToString());
        }
    }

    /// <summary>
    /// Inverse of IntoIngame: reads each count from its Potion.index slot, then saves every potion
    /// in one database call.
    /// </summary>
    public void SavePotions(int[] nums)
    {
        foreach (int potionID in alltableDic.Keys)
        {
            Potion copy = GetPotionByID(potionID);
            copy.own = nums[copy.index];
        }
        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveAllPotionDatas(alltableDic);
        DataBaseManager.instance.CloseDB();
    }

    /// <summary>
    /// One-based position in dictionary order, unlike the zero-based Potion.index. Example: keys
    /// 1001, 1002, 1003 give 2 for 1002; an absent ID gives the count plus one.
    /// </summary>
    public int GetIndexByPotionID(int potionID)
    {
        int index = 1;
        foreach(int pid in alltableDic.Keys)
        {
            if (pid == potionID)
            {
                break;
            }

            index++;
        }
        return index;
    }

    /// <summary>
    /// Inverse of GetIndexByPotionID; an index out of range gives 0.
    /// </summary>
    public int GetPotionIDByIndex(int index)
    {
        int potionID = 0;
        int i = 1;
        foreach (int key in alltableDic.Keys)
        {
            if (i == index)
            {
                potionID = key;
                break;
            }
            i++;
        }
        return potionID;
    }

    public override void LoadTable()
    {
        tabelName = "PotionTable";
        String textFilePath = Const.TextTableConfigPath + tabelName;
        TextAsset fileText = UnityEngine.Resources.Load(textFilePath, typeof(TextAsset)) as TextAsset;
        string fileData = fileText.text;

        UserDataUpdater.instance.JumpTableMD5Error(tabelName, fileData);

        using (StringReader reader = new StringReader(fileData))
        {
            string line;
            bool first = true;
            // Advanced for every line, including ones that fail to parse, so index matches the
            // zero-based line number of the file.
            int index = 0;
            while ((line = reader.ReadLine()) != null)
            {
                Potion potuonData = new Potion();
                potuonData.index = index;
                index++;
                try
                {
                    // Expects eleven tab-separated columns in the order read below. A parse error
                    // or repeated ID throws before the list Add, so the dictionary and list stay
                    // in step.
                    string[] item = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);

                    first = false;
                    if (first == true)
                    {
                        first = false;
                        continue;
                    }
                    
                    potuonData.potionID = int.Parse(item[0]);
                    potuonData.potionName = item[1];
                    potuonData.potionDiscription = item[2];
                    potuonData.potionSpriteName = item[3];
                    potuonData.potionAtlasName = item[4];
                    potuonData.effectValue = int.Parse(item[5]);
                    potuonData.costGem = int.Parse(item[6]);
                    potuonData.cd = ParseFloat(item[7]);
                    potuonData.skillType = int.Parse(item[8]);
                    potuonData.unlockAtLevel = int.Parse(item[9]);
                    potuonData.rarity = int.Parse(item[10]);
                    alltableDic.Add(potuonData.potionID, potuonData);
                    allPotionList.Add(potuonData);
                }
                catch
                {
                    // The logged ID is 0 when the ID column itself failed to parse.
                    OutLog.Instance.LogError(tabelName + " has exception Id"+potuonData.potionID);
                }
            }
        }
    }
    
}
