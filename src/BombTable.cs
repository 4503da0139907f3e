/*
 * Loads bomb definitions from a tab-separated text asset into a dictionary keyed by bomb id. It
 * keeps each player's owned count on the Bomb objects and persists counts through DataBaseManager.
 * A static set records which bomb ids are unlocked, derived from the best star count on each
 * bomb's unlock level. Each Bomb also gets a sequential index, which IntoIngame and SaveBombs use
 * as the slot in the int arrays they exchange with game code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Bomb
{
    public int bombID;
    public string bombName;
    public string bombDiscription;
    public string bombSpriteName;
    public string bombAtlasName;
    public int costGem;
    /// <summary>
    /// The position of the source line in the file, counted from 0. It includes lines that failed
    /// to parse, so the indices of loaded bombs can have gaps.
    /// </summary>
    public int index;
    public List<int> time_list = new List<int>();//每一阶段伤害
    public int unlockAtLevel;//从1开始
    public int own;//玩家拥有数量
}

public class BombTable:TableBase
{
	Dictionary<int,Bomb> alltableDic = new Dictionary<int, Bomb>();
    /// <summary>
    /// Static, so it is shared across every BombTable instance and survives reloading the table.
    /// Nothing shown here removes entries.
    /// </summary>
    public static HashSet<int> unlockBombIDSet = new HashSet<int>();

    /// <summary>
    /// A bomb becomes unlocked once the player has more than 0 stars on its unlockAtLevel. Ids
    /// already in the set are left as they are.
    /// </summary>
    public void LoadIsBombUnlock()
    {
        foreach(int bombid in alltableDic.Keys)
        {
            Bomb bomb = alltableDic[bombid];
            int unlockLevel = bomb.unlockAtLevel;
            int stars = DataBaseManager.instance.GetMaxStarAtLevel(unlockLevel);
            if (stars>0 && !unlockBombIDSet.Contains(bombid))
            {
                unlockBombIDSet.Add(bombid);
            }
        }
    }

    public Dictionary<int, Bomb> GetAllBombs()
    {
        return alltableDic;
    }

    /// <summary>
    /// 解锁某个关卡的 炸弹
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public List<int> UnlockBombByLevel(int level)
    {
        List<int> unlcokIDList = new List<int>();
        foreach(int id in alltableDic.Keys)
        {
            int unlcokLevel=alltableDic[id].unlockAtLevel;
            if (unlcokLevel==level && !unlockBombIDSet.Contains(id))
            {
                unlcokIDList.Add(id);
            }
        }
        return unlcokIDList;
    }

    public Bomb GetBombByID(int bombID)
    {
        if (alltableDic.ContainsKey(bombID))
        {
            return alltableDic[bombID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 进游戏界面的初始化
    /// </summary>
    /// <param name="boms"></param>
    public void IntoIngame(ref int[] boms)
    {
        foreach (int id in alltableDic.Keys)
        {
            Bomb bomb = GetBombByID(id);
            boms[bomb.index] = bomb.own;
        }
    }

    /// <summary>
    /// Sets an absolute count. Passing needOpenDB false lets a caller that already opened the
    /// database batch several saves. An unknown bombID does nothing.
    /// </summary>
    public void SaveBomb(int bombID,int num,bool needOpenDB=true)
    {
        Bomb bb = GetBombByID(bombID);
        if (bb != null)
        {
            if (needOpenDB)
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.SaveBombData(bombID, num);
                DataBaseManager.instance.CloseDB();
            }
            else
            {
                DataBaseManager.instance.SaveBombData(bombID, num);
            }
            bb.own = num;
			UnityEngine.Debug.LogWarning("Save bomb " + bombID.ToString() + " = " + num.ToString());
        }
    }

    /// <summary>
    /// Persists own + num and then adds num to the cached count. For example, own 3 and num 2 saves
    /// and stores 5; a negative num lowers the count.
    /// </summary>
    public void AddBomb(int bombID, int num, bool needOpenDB = true)
    {
        Bomb bb = GetBombByID(bombID);
        if (bb != null)
        {
            if (needOpenDB)
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.SaveBombData(bombID, num + bb.own);
                DataBaseManager.instance.CloseDB();
            }
            else
            {
                DataBaseManager.instance.SaveBombData(bombID, num + bb.own);
            }
            bb.own += num;
			UnityEngine.Debug.LogWarning("Add bomb " + bombID.ToString() + " = " + num.ToString());
        }
    }

    /// <summary>
    /// The reverse of IntoIngame: reads each bomb's count from its index slot in nums, then saves
    /// all bombs inside a single open/close.
    /// </summary>
    public void SaveBombs(int[] nums)
    {
        foreach (int id in alltableDic.Keys)
        {
            Bomb bomb = GetBombByID(id);
            bomb.own = nums[bomb.index];
        }
        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveAllBombDatas(alltableDic);
        DataBaseManager.instance.CloseDB();
    }

    /// <summary>
    /// Returns the 1-based position of bombID in dictionary enumeration order, which is not
    /// bomb.index. With keys enumerated 10, 20, 30, id 20 gives 2, and an absent id gives Count +
    /// 1, here 4.
    /// </summary>
    public int GetIndexByBombID(int bombID)
    {
        int index=1;
        foreach (int id in alltableDic.Keys)
        {
            if (id == bombID)
            {
                break;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Inverse of GetIndexByBombID over the same 1-based enumeration order. Returns 0 when index is
    /// outside 1..Count.
    /// </summary>
    public int GetBombIDByIndex(int index)
    {
        int bombID = 0;
        int j = 1;
        foreach (int id in alltableDic.Keys)
        {
            if (j == index)
            {
                bombID = id;
                break;
            }
            j++;
        }
        return bombID;
    }

    public override void LoadTable()
    {
		tableName ="BombTable";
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
                // The index is taken and incremented before the try, so every line uses one up,
                // including lines that fail.
                Bomb bomb = new Bomb();
                bomb.index = index;
                index++;
                try
                {
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    firstLine = false;
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }
                    bomb.bombID = int.Parse(paraValues[0]);
                    bomb.bombName = paraValues[1];
                    bomb.bombDiscription = paraValues[2];
                    bomb.bombSpriteName = paraValues[3];
                    bomb.bombAtlasName = paraValues[4];
                    bomb.costGem = int.Parse(paraValues[5]);
                    // Columns 6 to 10 are appended in order, so time_list always holds five
                    // entries for a loaded bomb.
                    bomb.time_list.Add(int.Parse(paraValues[6]));
                    bomb.time_list.Add(int.Parse(paraValues[7]));
                    bomb.time_list.Add(int.Parse(paraValues[8]));
                    bomb.time_list.Add(int.Parse(paraValues[9]));
                    bomb.time_list.Add(int.Parse(paraValues[10]));
                    bomb.unlockAtLevel = int.Parse(paraValues[11]);
                    alltableDic.Add(bomb.bombID, bomb);
                }
                catch
                {
                    // The logged bombID is 0 if parsing failed at column 0.
                    OutLog.Instance.LogError(tableName + " has exception Id" + bomb.bombID);
                }
            }
        }
    }
}
