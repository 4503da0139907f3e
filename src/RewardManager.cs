/*
 * Keeps the rewards gained in one run (new ally IDs, new hero IDs, unlocked skills and equipment)
 * on one persistent GameObject, reached through Instance. Callers fill the lists, then filter or
 * refill them: ClearUnmatchedAlly keeps only ally IDs that MonsterTable marks as tower monsters,
 * and the two Check methods rebuild the skill and equipment lists from NewUnlockTable rows whose
 * levelID matches the given level. IsEmpty reports whether anything is left to show, and ClearData
 * empties all four lists for the next run.
 */
using UnityEngine;
using System.Collections.Generic;

// 写成单例模式，为了存储 玩家奖励内容。

// 新解锁的伙伴，新得到的英雄，武器，技能

public class RewardManager : MonoBehaviour {

    /// <summary>
    /// 获取实例
    /// </summary>
    public static RewardManager Instance
    {
        get
        {
            // The instance is resolved once and cached; later calls return the cached reference
            // without searching again.
            if (instance == null)
            {
                GameObject go = GameObject.Find("RewardManager");
                if (go == null)
                {
                    // Only an object created here is marked DontDestroyOnLoad; an object found by
                    // name keeps whatever lifetime it already had.
                    go = new GameObject("RewardManager");
                    go.name = "RewardManager";
                    GameObject.DontDestroyOnLoad(go);
                    go.AddComponent<RewardManager>();
                }
                instance = go.GetComponent<RewardManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// 玩家本局新解锁的伙伴列表
    /// </summary>
    public List<int> newAllyIDs = new List<int>();

    /// <summary>
    /// 玩家本局新解锁的英雄列表
    /// </summary>
    public List<int> newHeroIDs = new List<int>();

    /// <summary>
    /// 玩家本局新解锁的技能列表
    /// </summary>
    public List<NewUnlock> newSkills = new List<NewUnlock>();

    /// <summary>
    /// 玩家本局新解锁的武器列表
    /// </summary>
    public List<NewUnlock> newEquipments = new List<NewUnlock>();


    /// <summary>
    /// 只保留配置表中类型为塔怪的伙伴ID
    /// </summary>
    public void ClearUnmatchedAlly()
    {
        // The filter builds a new list rather than removing items while iterating newAllyIDs,
        // which a foreach does not allow.
        List<int> result = new List<int>();
        foreach (int id in newAllyIDs)
        {
            MonsterTable table = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);

            Monster record = table.GetMonsterByid(id);
            if (record.monsterType == MonsterType.TowerMonster)
            {
                result.Add(id);
            }
        }
        // The field now points to a new list, so code holding the old list reference keeps the
        // unfiltered IDs.
        newAllyIDs = result;
    }

    /// <summary>
    /// 判断 新得到的内容是否为空
    /// </summary>
    public bool IsEmpty(int contains = 0)
    {
        // With one hero ID and nothing else stored: IsEmpty(0) is false, IsEmpty(1) is false, and
        // IsEmpty(2), or any other value, is true, because that branch checks every list except
        // heroes.
        if (contains == 0)
        {
            if (newAllyIDs.Count > 0) return false;
            if (newHeroIDs.Count > 0) return false;
            if (newSkills.Count > 0) return false;
            if (newEquipments.Count > 0) return false;
            return true;
        }
        else if (contains == 1)
        {
            if (newHeroIDs.Count > 0) return false;
            return true;
        }
        else
        {
            if (newAllyIDs.Count > 0) return false;
            if (newSkills.Count > 0) return false;
            if (newEquipments.Count > 0) return false;
            return true;
        }
        
    }

    /// <summary>
    /// 如果有解锁物，则应该在这里添加
    /// </summary>
    public void CheckSkillUnlock(int level)
    {
        //清空
        newSkills.Clear();

        // 通过关卡等级进入表结构中寻找相关内容
        NewUnlockTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.NewUnlockTable) as NewUnlockTable;
        // Skill rows are filtered by exact levelID, so CheckSkillUnlock(5) keeps only rows with
        // levelID 5. The earlier Clear stops repeated calls from piling up entries.
        List<NewUnlock> skillList = table.GetAllByType("Skill");
        foreach (NewUnlock unlock in skillList)
        {
            if (unlock.levelID == level)
            {
                newSkills.Add(unlock);
            }
        }
    }

    /// <summary>
    /// Same pattern as CheckSkillUnlock for "Equipment" rows. It replaces any earlier equipment
    /// results.
    /// </summary>
    public void CheckEquipmentUnlock(int level)
    {
        // 清空
        newEquipments.Clear();
        NewUnlockTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.NewUnlockTable) as NewUnlockTable;
        List<NewUnlock> equiptList = table.GetAllByType("Equipment");
        foreach (NewUnlock unlock in equiptList)
        {
            if (unlock.levelID == level)
            {
                newEquipments.Add(unlock);
            }
        }
    }

    /// <summary>
    /// Empties all four lists in place, so existing references to the lists see them empty.
    /// </summary>
    public void ClearData()
    {
        newAllyIDs.Clear();
        newHeroIDs.Clear();

        newSkills.Clear();
        newEquipments.Clear();
    }

    // Use this for initialization
	void Start () {
	
	}

    // 单例。
    private static RewardManager instance;
}
