using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One world-map level. Arrays indexed by mode follow LevelModelType (HeroMode, AllyMode,
/// NormalMode0 to NormalMode2), except normalModeCanGainAllyID, which holds the three normal modes
/// only. levelDataDic and the two win flags are the player's, not the table's.
/// </summary>
public class LevelConfig
{
    public int levelID;
    public string name;
    public string description;
    public string sceneName;
    public string wmIcon;
    public string wmIconAtlas;
    public string mapTextureName;
    public Rect mapTextureUVRect;
    public string bgMusic;
    public string fgMusic;
    public int[] monstersID;
    public int bossCount;
    public int limitSlots;
    public bool isHasHeroModel;
    public bool isHasAllyModel;
    public int allyModelHeroID;
    public int[] normalModeCanGainAllyID;
    public float[] soulAndFragmentProbability;
    public string[] rewardCoinRanges;
    public int[] preOrbs;
    public int nextLevelID;

    public Dictionary<LevelModelType, PlayerLevelData> levelDataDic = new Dictionary<LevelModelType, PlayerLevelData>();
    public bool hasWinHeroMode;
    public bool hasWinAllyMode;
}

/// <summary>
/// Levels keyed by levelID, from LevelConfig. Columns: 0 levelID, 1 name, 2 description, 3 scene,
/// 4 world-map icon, 5 its atlas, 6 map texture, 7 its UV rect ("x,y,width,height"), 8 and 9
/// background and foreground music, 10 monster ids ("a,b,c", bosses first), 11 boss count, 12
/// ally slots, 13 and 14 hero and ally mode (1 or 0), 15 the ally mode's hero, 16 the ally gained
/// in each normal mode ("a,b,c"), 17 the soul and fragment chance of each mode, 18 the coin range
/// text of each mode (separated by ';'), 19 the starting orbs of each mode, 20 the keys that open
/// the section beginning at this level (0 when no section begins here).
/// </summary>
public class LevelConfigTable : TableBase
{
    public Dictionary<int, LevelConfig> alltableDic = new Dictionary<int, LevelConfig>();

    /// <summary>
    /// The levels the player has opened, in level order; the last one is the newest.
    /// </summary>
    public static List<int> unlockLevelsList = new List<int>();

    /// <summary>
    /// How many locked sections the player has opened so far; it indexes the two arrays below.
    /// </summary>
    public static int hasUnlockedSection;

    /// <summary>
    /// The first level of each locked section and the keys that open it, in level order.
    /// </summary>
    public static int[] startLevelsInEachSection = new int[0];
    public static int[] needKeyInEachSection = new int[0];

    /// <summary>
    /// Seconds left before the hero and ally modes can be played again, as the server sends them.
    /// </summary>
    public int heroModeCDRemainTime;
    public int allyModeCDRemainTime;

    /// <summary>
    /// The newest opened level, 0 before any is opened.
    /// </summary>
    public int maxUnlockMapLevel
    {
        get
        {
            int max = 0;
            foreach (int levelID in unlockLevelsList)
            {
                if (levelID > max)
                {
                    max = levelID;
                }
            }
            return max;
        }
    }

    /// <summary>
    /// Null for an unknown level.
    /// </summary>
    public LevelConfig GetLevelConfigByLevelID(int levelID)
    {
        LevelConfig levelConfig;
        alltableDic.TryGetValue(levelID, out levelConfig);
        return levelConfig;
    }

    /// <summary>
    /// The keys earned on a level: one for each normal mode won with at least one star, so 0 to
    /// 3. An unknown level has none.
    /// </summary>
    public int GetKeyQuantityByLevelID(int levelID)
    {
        LevelConfig levelConfig = GetLevelConfigByLevelID(levelID);
        if (levelConfig == null)
        {
            return 0;
        }
        int keys = 0;
        LevelModelType[] normalModes = { LevelModelType.NormalMode0, LevelModelType.NormalMode1, LevelModelType.NormalMode2 };
        foreach (LevelModelType mode in normalModes)
        {
            PlayerLevelData data;
            if (levelConfig.levelDataDic.TryGetValue(mode, out data) && data.star > 0)
            {
                keys++;
            }
        }
        return keys;
    }

    public override void LoadTable()
    {
        tableName = "LevelConfig";
        SortedDictionary<int, int> sectionKeys = new SortedDictionary<int, int>();
        ReadRows(tableName, true, delegate(string[] columns)
        {
            LevelConfig config = new LevelConfig();
            config.levelID = int.Parse(columns[0]);
            config.name = columns[1];
            config.description = columns[2];
            config.sceneName = columns[3];
            config.wmIcon = columns[4];
            config.wmIconAtlas = columns[5];
            config.mapTextureName = columns[6];
            float[] uv = ParseFloats(columns[7], ',');
            config.mapTextureUVRect = new Rect(uv[0], uv[1], uv[2], uv[3]);
            config.bgMusic = columns[8];
            config.fgMusic = columns[9];
            config.monstersID = ParseInts(columns[10]);
            config.bossCount = int.Parse(columns[11]);
            config.limitSlots = int.Parse(columns[12]);
            config.isHasHeroModel = columns[13] == "1";
            config.isHasAllyModel = columns[14] == "1";
            config.allyModelHeroID = int.Parse(columns[15]);
            config.normalModeCanGainAllyID = ParseInts(columns[16]);
            config.soulAndFragmentProbability = ParseFloats(columns[17], ',');
            config.rewardCoinRanges = columns[18].Split(';');
            config.preOrbs = ParseInts(columns[19]);
            int keys = int.Parse(columns[20]);
            config.nextLevelID = int.Parse(columns[21]);

            // A repeated id throws here, so the first row keeps it.
            alltableDic.Add(config.levelID, config);
            if (keys > 0)
            {
                sectionKeys[config.levelID] = keys;
            }
        });

        startLevelsInEachSection = new int[sectionKeys.Count];
        needKeyInEachSection = new int[sectionKeys.Count];
        sectionKeys.Keys.CopyTo(startLevelsInEachSection, 0);
        sectionKeys.Values.CopyTo(needKeyInEachSection, 0);
    }
}
