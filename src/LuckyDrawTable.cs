/*
 * Loads the tab-separated lucky draw table from Resources into a dictionary keyed by id and
 * answers draw queries against it. Entries are grouped by costID: a single draw picks one entry of
 * the group by weight, and a ten-draw adds nine weighted picks and then the group's entry with
 * DropOn10 set. LoadTable must run before any lookup, since every query reads only allTableDic.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;



public class LuckyDrawTable : TableBase
{
    //all data
    public Dictionary<int, LuckyDrawInfo> allTableDic = new Dictionary<int, LuckyDrawInfo>();

    public LuckyDrawTable()
    {

    }

    public LuckyDrawInfo GetLuckyDrawInfo(int id)
    {

        if (allTableDic.ContainsKey(id))
        {
            return allTableDic[id];
        }
        return null;
    }

    /// <summary>
    /// Copies field by field into a new object, so the caller can change the copy without altering
    /// the table entry; null for an unknown id.
    /// </summary>
    public LuckyDrawInfo GetClone(int id)
    {
        if (allTableDic.ContainsKey(id) == false)
        {
            return null;
        }
        LuckyDrawInfo pi = allTableDic[id];
        LuckyDrawInfo copyPi = new LuckyDrawInfo();

        copyPi.id = pi.id;
        copyPi.costID = pi.costID;
        copyPi.rarity = pi.rarity;
        copyPi.name = pi.name;
        copyPi.description = pi.description;

        copyPi.atlasName = pi.atlasName;
        copyPi.spriteName = pi.spriteName;

        copyPi.itemType = pi.itemType;
        copyPi.itemID = pi.itemID;
        copyPi.itemQty = pi.itemQty;
        copyPi.weight = pi.weight;
        copyPi.DropOn10 = pi.DropOn10;
        return copyPi;
    }

    /// <summary>
    /// Returns the first entry, in dictionary enumeration order, of the costID group that has
    /// DropOn10 above zero, or -1 if none has it.
    /// </summary>
    public int GetMustHaveID(int costID)
    {
        foreach (LuckyDrawInfo pi in allTableDic.Values)
        {
            if (pi.costID == costID && pi.DropOn10 > 0)
                return pi.id;
        }
        return -1;

    }

    /// <summary>
    /// Both bounds are integers, so Range returns 0 to 99. Weights of the group are subtracted in
    /// turn and the entry that takes num below zero wins. Example: weights 30, 50, 20 and num 45
    /// give 15, then -35, so the second entry. If the group's weights sum to less than num + 1, the
    /// result is -1.
    /// </summary>
    public int GetRandomID(int costID)
    {
        int num = (int)UnityEngine.Random.Range(0, 100);
        int selectId = -1;

        foreach (LuckyDrawInfo pi in allTableDic.Values)
        {
            if (pi.costID == costID)
            {
                num -= pi.weight;
                if (num < 0)
                {
                    selectId = pi.id;
                    break;
                }


            }

        }
        return selectId;
    }
    /// <summary>
    /// The guaranteed DropOn10 entry is always the tenth and last element; the first nine may
    /// repeat.
    /// </summary>
    public List<int> GetRandomID10(int costID)
    {
        List<int> randomList = new List<int>();

        for (int i = 0; i < 9; i++)
            randomList.Add(GetRandomID(costID));
        randomList.Add(GetFixedID(costID));
        return randomList;
    }

    /// <summary>
    /// Same search as GetMustHaveID, but falls back to 0 rather than -1.
    /// </summary>
    public int GetFixedID(int costID)
    {
        foreach (LuckyDrawInfo pi in allTableDic.Values)
        {
            if (pi.costID == costID && pi.DropOn10 > 0)
                return pi.id;
        }
        return 0;
    }

    public override void LoadTable()
    {
        // use to load text file
        tabelName = "LuckydrawTable";
        String textFilePath = Const.TextTableConfigPath + tabelName;
        // The asset must exist at Const.TextTableConfigPath plus the table name; otherwise Load
        // returns null and reading text throws.
        TextAsset fileText = UnityEngine.Resources.Load(textFilePath, typeof(TextAsset)) as TextAsset;

        string fileData = fileText.text;

        UserDataUpdater.instance.JumpTableMD5Error(tabelName, fileData);


        using (StringReader reader = new StringReader(fileData))
        {
            string line;
            bool first = true;
            int count = 0;
            while ((line = reader.ReadLine()) != null)
            {
                // Lines starting with "//" are not parsed and not counted.
                if (line.StartsWith("//"))
                {
                }
                else
                {
                    LuckyDrawInfo tableData = new LuckyDrawInfo();

                    count++;
                    try
                    {
                        // Each row needs twelve tab-separated columns in the order assigned below;
                        // a missing column or bad number throws and is caught below. A repeated id
                        // also throws in Add, so the first row with that id is kept.
                        string[] item = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);
                        first = false;
                        if (first == true)
                        {
                            first = false;
                            continue;
                        }
                        else
                        {
                            tableData.id = int.Parse(item[0]);
                            tableData.costID = int.Parse(item[1]);
                            tableData.rarity = int.Parse(item[2]);
                            tableData.name = item[3];
                            tableData.description = item[4];
                            tableData.atlasName = item[5];
                            tableData.spriteName = item[6];
                            tableData.itemType = item[7];
                            tableData.itemID = int.Parse(item[8]);
                            tableData.itemQty = int.Parse(item[9]);
                            tableData.weight = int.Parse(item[10]);
                            tableData.DropOn10 = int.Parse(item[11]);

                            //Add to dictionary
                            allTableDic.Add(tableData.id, tableData);
                        }
                    }
                    catch
                    {
                        // The logged id is 0 when the id column itself failed to parse, since it
                        // is the field's default.
                        OutLog.Instance.LogError(tabelName + " has exception Id" + tableData.id);
                    }
                }
            }
        }
    }

}
