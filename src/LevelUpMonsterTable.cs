using System.Collections.Generic;

/// <summary>
/// One enemy's stats by the level and star of the level it appears in, worked out as LevelUpAlly
/// does, and the orbs its kill is worth before that level's bonus.
/// </summary>
public class LevelUpMonster
{
    public int id;
    public float basicCreateOrb;
    public int level;
    public int star;
    public List<LevelUpProperty> propertyList = new List<LevelUpProperty>();

    public void Upgrade(int level, int star)
    {
        this.level = level;
        this.star = star;
        LevelUpAlly.GrowProperties(propertyList, level, star);
    }

    /// <summary>
    /// Null when the monster has no property of this type.
    /// </summary>
    public LevelUpProperty GetProperty(LevelUpProperty.PropertyType type)
    {
        return LevelUpAlly.FindProperty(propertyList, type);
    }
}

/// <summary>
/// Enemies' stats keyed by monster id, from LevelUpMonsterTable. Columns: 0 monster id, 1 base
/// orbs for a kill, then property blocks from column 2 as in LevelUpAllyTable. Each starts at
/// level 1, star 1 until a level sets its strength.
/// </summary>
public class LevelUpMonsterTable : TableBase
{
    public Dictionary<int, LevelUpMonster> allTableDic = new Dictionary<int, LevelUpMonster>();

    public override void LoadTable()
    {
        tableName = "LevelUpMonsterTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            LevelUpMonster monster = new LevelUpMonster();
            monster.id = int.Parse(columns[0]);
            monster.basicCreateOrb = ParseFloat(columns[1]);
            monster.propertyList = LevelUpAllyTable.ParseProperties(columns, 2);
            monster.Upgrade(1, 1);
            // A repeated id throws here, so the first row keeps it.
            allTableDic.Add(monster.id, monster);
        });
    }
}
