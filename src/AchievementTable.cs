/*
 * Loads the achievement definitions from a tab-separated text table in Resources into the static
 * achievementList. It then restores each entry's progress from PlayerPrefs and its reward-received
 * flag from a database record under dbId. The received flags are stored as one string of '0' and
 * '1' characters, one per achievement in list order. LoadTable builds the list that the other
 * methods read and write.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class AchievementTable : TableBase
{
    const int dbId = 1001;
    
    public AchievementTable()
    {
    }
    /// <summary>
    /// LoadTable replaces this list on every load, and the achievement UI reads it directly.
    /// </summary>
    public static List<AchievementData> achievementList = new List<AchievementData>();

    void InitAchievements()
    {
        foreach (var achievement in achievementList)
        {
            // The prefs key is built from the id, so achievement 7 uses "Achievement_7".
            achievement.mPrefsKey = "Achievement_" + achievement.id;
            achievement.ReadDataFromPrefs();
            achievement.onComplete += AchievementManager.Instance.OnAchievementComplete;
        }

        // This runs after the prefs are read, so a received flag can force isCompleted to true
        // over the stored state.
        ReadReceiveData();

        AchievementManager.Instance.ResetData(AchievementResetTime.GameStart);

    }

    void ReadReceiveData()
    {
        // The database is opened only when it is not already open, and closed again only in that
        // case, so an already open connection is left as it was.
        bool openDB = !DataBaseManager.IsDBOpened;
        if (openDB)
        {
            DataBaseManager.instance.OpenDB();
        }

       
        string extraData =  DataBaseManager.instance.GetExtraData(dbId);

        if (openDB)
        {
            DataBaseManager.instance.CloseDB();
        }

        for (int i = 0; i < achievementList.Count; i++)
        {
            // Flags are matched by list position, not by id, so they follow the row order of the
            // table. Entries beyond the stored string's length, or all entries when no data
            // exists, are marked not received.
            if (extraData != null && i < extraData.Length)
            {
                

                achievementList[i].isReceived = extraData[i] == '1';

                if (achievementList[i].isReceived)
                {
                    // A '0' flag leaves isCompleted as it was read from the prefs.
                    achievementList[i].isCompleted = true;
                }
            }
            else
            {
                achievementList[i].isReceived = false;
            }
        }
    }


    public void SaveReceiveData()
    {
        // With three achievements where only the second is received, this builds "010".
        char[] saveCode = new char[achievementList.Count];
        
        for (int i = 0; i < achievementList.Count; i++)
        {
            if (achievementList[i].isReceived)
            {
                saveCode[i] = '1';
            }
            else
            {
                saveCode[i] = '0';
            }
        }
       
        bool openDB = !DataBaseManager.IsDBOpened;
        if (openDB)
        {
            DataBaseManager.instance.OpenDB();
        }

        DataBaseManager.instance.SaveExtraData(dbId, new string(saveCode));

        if (openDB)
        {
            DataBaseManager.instance.CloseDB();
        }
    }
    



    public override void LoadTable()
    {
        achievementList = new List<AchievementData>();

        tableName = "AchievementTable";
        string tableFullPath = Const.TextTableConfigPath + tableName;

        TextAsset ta = (TextAsset)Resources.Load(tableFullPath, typeof(TextAsset));
        string fileContent = ta.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, fileContent);

        using (StringReader _fileContent = new StringReader(fileContent))
        {
            string line = string.Empty;
            while ((line = _fileContent.ReadLine()) != null)
            {
                // Lines starting with "//" are skipped.
                if (line.StartsWith("//"))
                {
                    continue;
                }

                AchievementData ad = new AchievementData();
                try
                {
                    string[] values = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);

                    ad.id = int.Parse(values[0]);
                    // Types below 10 get a leading zero, so a type column of "3" becomes "03" and
                    // has two characters like the larger types.
                    if (int.Parse(values[1]) < 10)
                    {
                       ad.type = "0"+values[1];
                    }
                    else
                    {
                        ad.type = values[1];
                    }
                    ad.name = values[2];
                    ad.description = values[3];
                    ad.resetTime = (AchievementResetTime)System.Enum.Parse(typeof(AchievementResetTime), values[4]);
                    ad.defaultValue = ParseFloat(values[5]);
                    ad.targetValue = ParseFloat(values[6]);
                    ad.objectType = (AchievementObjectType)System.Enum.Parse(typeof(AchievementObjectType), values[7]);
                    ad.actionType = (AchievementActionType)System.Enum.Parse(typeof(AchievementActionType), values[8]);
                    ad.rewardType = values[9];
                    ad.rewardQuantity = values[10];

                    // Conditions follow the eleven fixed columns as triples of layer, type and
                    // value. A row of 17 columns yields two conditions (columns 11–13 and 14–16),
                    // and an empty layer cell ends the list early.
                    for (int i = 11; i < values.Length - 2; i += 3)
                    {
                        if (values[i].Length == 0)
                        {
                            break;
                        }
                        AchievementCondition ac = new AchievementCondition();
                        ac.layer = int.Parse(values[i]);
                        ac.conditionType = (AchievementConditionType)System.Enum.Parse(typeof(AchievementConditionType), values[i + 1]);
                        ac.conditionValue = values[i + 2];
                        ad.conditions.Add(ac);
                    }

                    achievementList.Add(ad);


                }
                catch
                {
                    // A row that fails to parse anywhere is logged and left out of the list. The
                    // logged id is 0 if the id column itself failed.
                    OutLog.Instance.LogError(tableName + " has exception Id" + ad.id);
                }
            }
        }

        InitAchievements();

    }


}
