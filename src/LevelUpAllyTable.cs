using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level and star of one ally tower and what they give, worked out as HeroEquipment does: each
/// cur* value and each property's grow come from four coefficients a, b, c, d as a*x^b + c*x + d,
/// with x the level or the star.
/// </summary>
public class LevelUpAlly
{
    public int id;
    public int maxStar;
    public float[] maxLevelByStar;
    public float[] levelUpCost;
    public float[] starUpCost;
    public float basicBuildOrb;

    public int level;
    public int star;

    public int curMaxLevel;
    public float curLevelUpCost;
    public float curStarUpCost;
    public int curBuildCost;

    public List<LevelUpProperty> propertyList = new List<LevelUpProperty>();

    public void Upgrade(int level, int star)
    {
        this.level = level;
        this.star = star;
        curMaxLevel = (int)Calc(star, maxLevelByStar);
        curLevelUpCost = Calc(level, levelUpCost);
        curStarUpCost = Calc(star, starUpCost);
        curBuildCost = GlobalFormula.CalcAllyBuildCostOrbNum(basicBuildOrb, level, star, star);
        GrowProperties(propertyList, level, star);
    }

    /// <summary>
    /// Null when the ally has no property of this type.
    /// </summary>
    public LevelUpProperty GetProperty(LevelUpProperty.PropertyType type)
    {
        return FindProperty(propertyList, type);
    }

    /// <summary>
    /// Each property's grow for the star and its value at the level.
    /// </summary>
    internal static void GrowProperties(List<LevelUpProperty> properties, int level, int star)
    {
        foreach (LevelUpProperty lup in properties)
        {
            lup.grow = lup.basicGrow * Calc(star, lup.growZoomByStar);
            lup.value = lup.basicValue + lup.grow * (level - 1);
        }
    }

    internal static LevelUpProperty FindProperty(List<LevelUpProperty> properties, LevelUpProperty.PropertyType type)
    {
        foreach (LevelUpProperty lup in properties)
        {
            if (lup.type == type)
                return lup;
        }
        return null;
    }

    /// <summary>
    /// a*seed^b + c*seed + d from {a, b, c, d}.
    /// </summary>
    internal static float Calc(float seed, float[] coefficients)
    {
        return coefficients[0] * Mathf.Pow(seed, coefficients[1]) + coefficients[2] * seed + coefficients[3];
    }
}

/// <summary>
/// Ally towers' levels keyed by tower id, from LevelUpAllyTable. Columns: 0 tower id, 1 max star,
/// 2 max level by star, 3 level-up cost by level, 4 star-up cost by star (each "a/b/c/d"), 5 base
/// build cost in orbs, then property blocks from column 6. Every ally starts at level 1, star 1;
/// the player's collected allies then set theirs.
/// </summary>
public class LevelUpAllyTable : TableBase
{
    public Dictionary<int, LevelUpAlly> allTableDic = new Dictionary<int, LevelUpAlly>();

    /// <summary>
    /// Puts each collected ally's saved level and star on its table entry; allies the table
    /// doesn't have are left out.
    /// </summary>
    public void UpdateAlliesLevelData(Dictionary<int, DBCollectedAllyData> collectedAllyDic)
    {
        if (collectedAllyDic == null)
            return;
        foreach (DBCollectedAllyData data in collectedAllyDic.Values)
        {
            LevelUpAlly ally;
            if (allTableDic.TryGetValue(data.allyID, out ally))
            {
                ally.Upgrade(data.level, data.star);
            }
        }
    }

    /// <summary>
    /// Saves the level and star of this ally to the player's collected ally. An ally the player
    /// hasn't collected is logged and not saved.
    /// </summary>
    public void SaveAllyDataToDB(int allyID)
    {
        LevelUpAlly ally;
        DBCollectedAllyData data = CollectedAllyManager.GetAllyDataByAllyId(allyID);
        if (!allTableDic.TryGetValue(allyID, out ally) || data == null)
        {
            OutLog.Instance.LogError("SaveAllyDataToDB: ally " + allyID + " is not collected or not in " + tableName);
            return;
        }
        data = data.GetClone();
        data.level = ally.level;
        data.star = ally.star;
        CollectedAllyManager.SaveCollectedAlly(data);
    }

    /// <summary>
    /// Reads the property blocks from column first on, four columns each: name (HP, ATK or REGEN),
    /// base value, base growth and the growth's star coefficients. An empty name ends them.
    /// </summary>
    internal static List<LevelUpProperty> ParseProperties(string[] columns, int first)
    {
        List<LevelUpProperty> properties = new List<LevelUpProperty>();
        for (int i = first; i + 4 <= columns.Length; i += 4)
        {
            if (string.IsNullOrEmpty(columns[i]))
                break;
            LevelUpProperty lup = new LevelUpProperty();
            lup.name = columns[i];
            lup.type = (LevelUpProperty.PropertyType)System.Enum.Parse(typeof(LevelUpProperty.PropertyType), columns[i]);
            lup.basicValue = ParseFloat(columns[i + 1]);
            lup.basicGrow = ParseFloat(columns[i + 2]);
            lup.growZoomByStar = ParseCoefficients(columns[i + 3]);
            properties.Add(lup);
        }
        return properties;
    }

    /// <summary>
    /// "2/1/6/8" to {2, 1, 6, 8}; anything but four numbers throws.
    /// </summary>
    internal static float[] ParseCoefficients(string s)
    {
        string[] parts = s.Trim().Split('/');
        if (parts.Length != 4)
            throw new System.FormatException("four coefficients a/b/c/d expected: " + s);
        float[] values = new float[4];
        for (int i = 0; i < 4; i++)
        {
            values[i] = ParseFloat(parts[i]);
        }
        return values;
    }

    public override void LoadTable()
    {
        tableName = "LevelUpAllyTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            LevelUpAlly ally = new LevelUpAlly();
            ally.id = int.Parse(columns[0]);
            ally.maxStar = int.Parse(columns[1]);
            ally.maxLevelByStar = ParseCoefficients(columns[2]);
            ally.levelUpCost = ParseCoefficients(columns[3]);
            ally.starUpCost = ParseCoefficients(columns[4]);
            ally.basicBuildOrb = ParseFloat(columns[5]);
            ally.propertyList = ParseProperties(columns, 6);
            ally.Upgrade(1, 1);
            // A repeated id throws here, so the first row keeps it.
            allTableDic.Add(ally.id, ally);
        });
    }
}
