/*
 * Loads a tab-separated text asset of ally tower rows into a dictionary keyed by tower id, then
 * answers lookups by tower id, by monster id and by rarity. While loading it turns symbol ids into
 * Symbols objects through the symbols table and copies atlas and sprite names from the monster
 * table. LoadTable fetches both of those tables from Configurations before parsing, so they must
 * already be registered. Lookups hand back the AllyTower instances held in the dictionary, so
 * changing inUse or selected on a result changes the stored entry. GetClone makes a separate
 * object whose Symbols fields still point at the same objects as the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One parsed table row. HP, damage, block, respawn, price and type each pair a Symbols reference
/// with a raw string value that stays unparsed here.
/// </summary>
public class AllyTower
{
    public int towerID;
    public int monsterID;
    public string name;
    public string description;

    public string costType;
    public int costNum;
    
    //HP
    public Symbols HP_symbols;
    public string HP_Value;
    public Symbols HP_SlotA_Symbols;
    public Symbols HP_SlotB_Symbols;
    //Dmg
    public Symbols Dmg_symbols;
    public string Dmg_Value;
    public Symbols Dmg_SlotA_Symbols;
    public Symbols Dmg_SlotB_Symbols;
    //Block
    public Symbols Block_symbols;
    public string Block_Value;
    //Respawn
    public Symbols Respawn_Symbols;
    public string Respawn_Value;
    //Price
    public Symbols Price_Symbols;
    public string Price_Value;
    //Type
    public Symbols Type_Symbols;
    public string Type_Value;
    
    public int Rarity;
    public string spriteName;
    public string atlasName;
    /// <summary>
    /// modelID and Num are not set by LoadTable, so loaded entries keep 0 until something else
    /// assigns them; GetClone copies whatever they hold.
    /// </summary>
    public int modelID;
    public int Num;
    public bool inUse = false;
    public bool selected = false;
}

public class AllyTowerTable
{
    string tableName = "AllyTowerTable";
    /// <summary>
    /// Keyed by towerID. Add throws on a repeated id, and the catch in LoadTable logs it, so the
    /// first row with a given id is the one kept.
    /// </summary>
    Dictionary<int, AllyTower> allCardDic = new Dictionary<int, AllyTower>();

    public AllyTower GetAllyTowerByID(int allyTowerID)
    {
        if (allCardDic.ContainsKey(allyTowerID))
        {
            return allCardDic[allyTowerID];
        }
        else
        {
            return null;
        }
    }

    public Dictionary<int, AllyTower> GetAllAllyTower()
    {
        return allCardDic;
    }

    /// <summary>
    /// Linear scan that returns the cost of the first tower whose monsterID matches, in dictionary
    /// enumeration order. When nothing matches, it logs an error and returns 1000 instead of
    /// failing.
    /// </summary>
    public int GetCostGemsByMonsterID(int monsterID)
    {
        foreach (int i in allCardDic.Keys)
        {
            AllyTower ally = allCardDic[i];
            if (ally.monsterID == monsterID)
            {
                return ally.costNum;
            }
        }
        OutLog.Instance.LogError(" not fond the allytower, monster id" + monsterID);
        return 1000; //避免除以0的异常
    }

	public void InitDefaultAllyTowerData()
	{
	}

    public AllyTower GetAllyTowerByMonsterID(int monsterID)
    {
        // Returns the first match in enumeration order, or null when no tower uses this monster
        // id.
        foreach (AllyTower ally in allCardDic.Values)
        {
            if (ally.monsterID == monsterID)
            {
                return ally;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the dictionary key of the first tower with this monster id. It returns 0 when none
    /// match, which cannot be told apart from a real key of 0.
    /// </summary>
    public int GetAllyKeyByMonsterID(int monsterID)
    {
        foreach (int i in allCardDic.Keys)
        {
            if (allCardDic[i].monsterID == monsterID)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Always returns a new list, which is empty when no tower has this rarity; the list holds the
    /// shared stored instances.
    /// </summary>
    public List<AllyTower> GetTowersByRarity(int rarity)
    {
        List<AllyTower> allys = new List<AllyTower>();
        foreach (AllyTower ally in allCardDic.Values)
        {
            if (ally.Rarity == rarity)
            {
                allys.Add(ally);
            }
        }
        return allys;
    }

    /// <summary>
    /// Returns null for a null or empty list. The int overload of Random.Range excludes its upper
    /// bound, so for a list of 3 the index is 0, 1 or 2. With removeFromAllys set, the caller's
    /// list shrinks, so repeated calls draw without repeats.
    /// </summary>
    public AllyTower GetRandomAllyTower(List<AllyTower> allys, bool removeFromAllys = false)
    {
        if (allys == null || allys.Count == 0)
        {
            return null;
        }
        int index = UnityEngine.Random.Range(0, allys.Count);
        AllyTower ally = allys[index];
        if (removeFromAllys)
        {
            allys.RemoveAt(index);
        }
        return ally;
    }

    /// <summary>
    /// 获取老式的猴子
    /// </summary>
    /// <param name="allyTowerID"></param>
    /// <returns></returns>
    public AllyTower GetOldMonkey(int allyTowerID)
    {
        if (allCardDic.ContainsKey(allyTowerID))
        {
            return allCardDic[allyTowerID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Level_5 and any unlisted value fall through to white. GetSpriteByRarity does have its own
    /// Level_5 case.
    /// </summary>
    public static Color GetColorByRarity(int rrt)
    {
        Color color = Color.white;
        switch (rrt)
        {
            case (int)MonsterRarity.Level_1:
                color = Color.white;
                break;
            case (int)MonsterRarity.Level_2:
                color = Color.green;
                break;
            case (int)MonsterRarity.Level_3:
                color = Color.blue;
                break;
            case (int)MonsterRarity.Level_4:
                color = Color.magenta;
                break;
            default:
                break;
        }
        return color;
    }

    /// <summary>
    /// Returns string.Empty for any rarity outside Level_1 to Level_5.
    /// </summary>
    public static string GetSpriteByRarity(int rrt)
    {
        string color = string.Empty;
        switch (rrt)
        {
            case (int)MonsterRarity.Level_1:
                color = "frame_gray";
                break;
            case (int)MonsterRarity.Level_2:
                color = "frame_green";
                break;
            case (int)MonsterRarity.Level_3:
                color = "frame_blue";
                break;
            case (int)MonsterRarity.Level_4:
                color = "frame_purple";
                break;
            case (int)MonsterRarity.Level_5:
                color = "frame_red";
                break;
            default:
                break;
        }
        return color;
    }

    public void LoadTable()
    {
        SymbolsTable symbolTable = (SymbolsTable)Configurations.Instance.GetTabelByTabelType(ConfigType.Symbols);
        string tableConfigPath = Const.TextTableConfigPath + tableName;
        // The asset is loaded from Const.TextTableConfigPath plus the table name. Reading
        // file.text sits outside the per-line try, so an exception there is not caught.
        TextAsset file = (TextAsset)Resources.Load(tableConfigPath, typeof(TextAsset));
        string sqls = file.text;
        UserDataUpdater.instance.JumpTableMD5Error(tableName, sqls);
        MonsterTable monsterTable = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;

        using (StringReader sr = new StringReader(sqls))
        {
            string line;
            bool firstLine = true;
            while ((line = sr.ReadLine()) != null)
            {
                // Only lines that start exactly with "//" are treated as comments. A leading space
                // is not accepted here, unlike in ConstText.
                if (line.StartsWith("//"))
                {
                    continue;
                }
                AllyTower card = new AllyTower();
                try
                {
                    // StringSplitOptions.None keeps empty fields, so column positions stay fixed.
                    // A row needs columns 0 to 22; a shorter row throws IndexOutOfRange, which the
                    // catch logs before dropping the row.
                    string[] paraValues = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    firstLine = false;
                    if (firstLine)
                    {
                        firstLine = false;
                        continue;
                    }
                    card.towerID = int.Parse(paraValues[0]);
                    card.monsterID = int.Parse(paraValues[1]);

                    card.name = paraValues[2];
                    card.description = paraValues[3];
                    // Each symbol column is parsed as an int before the lookup. A non-numeric id
                    // throws and drops the whole row, not just that field.
                    card.HP_symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[4]));
                    card.HP_Value = paraValues[5];
                    card.HP_SlotA_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[6]));
                    card.HP_SlotB_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[7]));
                    card.Dmg_symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[8]));
                    card.Dmg_Value = paraValues[9];
                    card.Dmg_SlotA_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[10]));
                    card.Dmg_SlotB_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[11]));
                    card.Block_symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[12]));
                    card.Block_Value = paraValues[13];
                    card.Respawn_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[14]));
                    card.Respawn_Value = paraValues[15];
                    card.Price_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[16]));
                    card.Price_Value = paraValues[17];
                    card.Type_Symbols = symbolTable.GetSymbolsBySID(int.Parse(paraValues[18]));
                    card.Type_Value = paraValues[19];
                    
                    card.costType = paraValues[20];
                    card.costNum = int.Parse(paraValues[21]);
                    card.Rarity = int.Parse(paraValues[22]);

                    // The atlas and sprite come from the monster table entry for monsterID, not
                    // from columns in this file.
                    card.atlasName = monsterTable.GetMonsterByid(card.monsterID).atlasName;
                    card.spriteName = monsterTable.GetMonsterByid(card.monsterID).spriteName;

                    // Add is the last step, so a row that fails at any earlier parse leaves
                    // nothing partial in the dictionary.
                    allCardDic.Add(card.towerID, card);
                }
                catch (Exception e)
                {
                    OutLog.Instance.LogError(e.ToString());
                    // The logged towerID is 0 if the failure happened before column 0 was parsed.
                    OutLog.Instance.LogError(tableName + " has exception card.cardId" + card.towerID);
                }
            }
        }
    }

    /// <summary>
    /// Copies every field one by one. Strings and Symbols are references, so the clone shares those
    /// objects with src; changing inUse or selected on the clone leaves src untouched.
    /// </summary>
    public AllyTower GetClone(AllyTower src)
    {
        if (src == null) return null;
        AllyTower atower = new AllyTower();
        atower.towerID = src.towerID;
        atower.monsterID = src.monsterID;
        atower.name = src.name;
        atower.description = src.description;
        atower.costType = src.costType;
        atower.costNum = src.costNum;
        atower.HP_symbols = src.HP_symbols;
        atower.HP_Value = src.HP_Value;
        atower.HP_SlotA_Symbols = src.HP_SlotA_Symbols;
        atower.HP_SlotB_Symbols = src.HP_SlotB_Symbols;
        atower.Dmg_symbols = src.Dmg_symbols;
        atower.Dmg_Value = src.Dmg_Value;
        atower.Dmg_SlotA_Symbols = src.Dmg_SlotA_Symbols;
        atower.Dmg_SlotB_Symbols = src.Dmg_SlotB_Symbols;
        atower.Block_symbols = src.Block_symbols;
        atower.Block_Value = src.Block_Value;
        atower.Respawn_Symbols = src.Respawn_Symbols;
        atower.Respawn_Value = src.Respawn_Value;
        atower.Price_Symbols = src.Price_Symbols;
        atower.Price_Value = src.Price_Value;
        atower.Type_Symbols = src.Type_Symbols;
        atower.Type_Value = src.Type_Value;
        atower.Rarity = src.Rarity;
        atower.spriteName = src.spriteName;
        atower.atlasName = src.atlasName;
        atower.modelID = src.modelID;
        atower.Num = src.Num;
        atower.inUse = src.inUse;
        atower.selected = src.selected;
        return atower;
    }
}
