using System.Collections.Generic;

/// <summary>
/// How strong a level's monsters and the player's bombs are: the monsters' level and star, and
/// the bombs' strength in percent.
/// </summary>
public class LevelStrengthData
{
    public int monsterLevel;
    public int monsterStar;
    public int bombStrength;
}

/// <summary>
/// Strength of each level in each difficulty, from WaveConfig_MonsterLevel. Columns: 0 levelID, 1
/// difficulty (as InitLevelInfo.LevelModeToInt gives it), 2 "monsterLevel,monsterStar,bombStrength",
/// the form GateDiff uses for the gates.
/// </summary>
public class LevelStrengthTable : TableBase
{
    private Dictionary<int, Dictionary<int, LevelStrengthData>> allTableDic = new Dictionary<int, Dictionary<int, LevelStrengthData>>();

    /// <summary>
    /// Null when the level or its difficulty has no row.
    /// </summary>
    public LevelStrengthData GetMonsterStreng(int levelID, int difficulty)
    {
        Dictionary<int, LevelStrengthData> levelDic;
        LevelStrengthData data = null;
        if (allTableDic.TryGetValue(levelID, out levelDic))
        {
            levelDic.TryGetValue(difficulty, out data);
        }
        if (data == null)
        {
            OutLog.Instance.LogError(tableName + " has no strength for level " + levelID + " difficulty " + difficulty);
        }
        return data;
    }

    public override void LoadTable()
    {
        tableName = "WaveConfig_MonsterLevel";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            int levelID = int.Parse(columns[0]);
            int difficulty = int.Parse(columns[1]);
            int[] strength = ParseInts(columns[2]);
            LevelStrengthData data = new LevelStrengthData();
            data.monsterLevel = strength[0];
            data.monsterStar = strength[1];
            data.bombStrength = strength[2];

            if (!allTableDic.ContainsKey(levelID))
            {
                allTableDic.Add(levelID, new Dictionary<int, LevelStrengthData>());
            }
            // A repeated level and difficulty throws here, so the first row keeps it.
            allTableDic[levelID].Add(difficulty, data);
        });
    }
}
