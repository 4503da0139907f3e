using System.Collections.Generic;

/// <summary>
/// Rarity levels of monsters and allies; the tables store them as the numbers 1 to 5.
/// </summary>
public enum MonsterRarity
{
    Level_1 = 1,
    Level_2,
    Level_3,
    Level_4,
    Level_5,
}

/// <summary>
/// One monster of the gallery: names, model, kind, rarity and the stat symbols with their shown
/// values. collectNum is the player's count, set from the save data, not from the table.
/// </summary>
public class Monster
{
    public int monsterID;
    public string name;
    public string Description;
    public MonsterType monsterType;
    public int modelID;
    public int Rarity;
    public int UnlocksAtMap;
    public string atlasName;
    public string spriteName;

    public Symbols HP_Symbols;
    public string HP_Value;
    public Symbols HP_SlotA_Symbols;
    public Symbols HP_SlotB_Symbols;

    public Symbols Dmg_Symbols;
    public string Dmg_Value;
    public Symbols Dmg_SlotA_Symbols;
    public Symbols Dmg_SlotB_Symbols;

    public Symbols Spd_Icon_Symbols;
    public string Spd_Value;

    public Symbols Type_Icon_Symbols;
    public string Type_Value;

    public int collectNum;
}

/// <summary>
/// Monsters keyed by monsterID, from MonsterTable. Columns: 0 monsterID, 1 name, 2 description,
/// 3 MonsterType number, 4 modelID, 5 rarity, 6 unlocks at map, 7 atlas, 8 sprite, then the symbol
/// SID and value columns: 9-12 HP (symbol, value, slot A, slot B), 13-16 damage (the same), 17-18
/// speed (symbol, value), 19-20 type (symbol, value). SymbolsTable must be loaded first.
/// </summary>
public class MonsterTable : TableBase
{
    private Dictionary<int, Monster> allMonsterDic = new Dictionary<int, Monster>();

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public Monster GetMonsterByid(int monsterID)
    {
        Monster monster;
        allMonsterDic.TryGetValue(monsterID, out monster);
        return monster;
    }

    /// <summary>
    /// The table's own dictionary, so collectNum changes made through it are kept.
    /// </summary>
    public Dictionary<int, Monster> GetAllMonster()
    {
        return allMonsterDic;
    }

    public override void LoadTable()
    {
        tableName = "MonsterTable";
        SymbolsTable symbolsTable = (SymbolsTable)Configurations.Instance.GetTabelByTabelType(ConfigType.Symbols);
        ReadRows(tableName, true, delegate(string[] columns)
        {
            Monster monster = new Monster();
            monster.monsterID = int.Parse(columns[0]);
            monster.name = columns[1];
            monster.Description = columns[2];
            monster.monsterType = (MonsterType)int.Parse(columns[3]);
            monster.modelID = int.Parse(columns[4]);
            monster.Rarity = int.Parse(columns[5]);
            monster.UnlocksAtMap = int.Parse(columns[6]);
            monster.atlasName = columns[7];
            monster.spriteName = columns[8];

            monster.HP_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[9]));
            monster.HP_Value = columns[10];
            monster.HP_SlotA_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[11]));
            monster.HP_SlotB_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[12]));

            monster.Dmg_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[13]));
            monster.Dmg_Value = columns[14];
            monster.Dmg_SlotA_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[15]));
            monster.Dmg_SlotB_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[16]));

            monster.Spd_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[17]));
            monster.Spd_Value = columns[18];

            monster.Type_Icon_Symbols = symbolsTable.GetSymbolsBySID(int.Parse(columns[19]));
            monster.Type_Value = columns[20];

            // A repeated id throws here, so the first row keeps it.
            allMonsterDic.Add(monster.monsterID, monster);
        });
    }
}
