/*
 * Caches the database's collected allies in two static dictionaries, one keyed by ally ID and one
 * by monster ID, both holding the same record objects. InitAllyData must run before the Get
 * lookups, which index the dictionaries directly, while the IsAllyCollected checks return false
 * until data is loaded. SaveCollectedAlly writes a clone to the database and puts it into both
 * maps.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectedAllyManager
{
    static bool inited = false;

    static Dictionary<int, DBCollectedAllyData> collectedAllyDic;

    static Dictionary<int, DBCollectedAllyData> collectedAllyMonsterDic;

    public static void InitAllyData()
    {
        // The DB is opened only if it was closed and closed again only in that case, so a caller's
        // open connection stays open.
        bool isClosed = (!DataBaseManager.IsDBOpened);
        if (isClosed)
            DataBaseManager.instance.OpenDB();
        collectedAllyDic = DataBaseManager.instance.GetCollectedAllyDic();
        if (isClosed)
            DataBaseManager.instance.CloseDB();


        collectedAllyMonsterDic = new Dictionary<int, DBCollectedAllyData>();
        foreach (DBCollectedAllyData aData in collectedAllyDic.Values)
        {
            // Add throws on a repeated monster ID, which would stop init before inited is set.
            collectedAllyMonsterDic.Add(aData.monsterID, aData);
        }
        
        inited = true;
    }

    public static bool IsInited()
    {
        return inited;
    }

    public static Dictionary<int, DBCollectedAllyData> GetCollectedAllyDic()
    {
        return collectedAllyDic;
    }

    public static bool IsAllyCollectedByAllyId(int allyId)
    {
        return (collectedAllyDic != null && collectedAllyDic.ContainsKey(allyId));
    }    
    
    public static bool IsAllyCollectedByMonsterId(int monsterId)
    {
        return (collectedAllyMonsterDic != null && collectedAllyMonsterDic.ContainsKey(monsterId));
    }

    public static DBCollectedAllyData GetAllyDataByAllyId(int allyId)
    {
        if (collectedAllyDic.ContainsKey(allyId))
        {
            return collectedAllyDic[allyId];
        }

        return null;
    }
    
    public static DBCollectedAllyData GetAllyDataByMonsterId(int monsterId)
    {
        if (collectedAllyMonsterDic.ContainsKey(monsterId))
        {
            return collectedAllyMonsterDic[monsterId];
        }

        return null;
    }

    public static void SaveCollectedAlly(DBCollectedAllyData allyData)
    {
        if (allyData != null)
        {
            bool isClosed = (!DataBaseManager.IsDBOpened);
            if (isClosed)
                DataBaseManager.instance.OpenDB();

            DBCollectedAllyData dbData = allyData.GetClone();
            DataBaseManager.instance.SaveCollectedAlly(dbData);
            // Indexer assignment adds or replaces, so saving a newly collected ally works as well
            // as updating one.
            collectedAllyDic[dbData.allyID] = dbData;
            collectedAllyMonsterDic[dbData.monsterID] = dbData;

            if (isClosed)
                DataBaseManager.instance.CloseDB();
        }
    }
}
