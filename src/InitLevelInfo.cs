using UnityEngine;

[System.Serializable]
public class ModeInitInfo
{
    public LevelModelType mode;
    public bool active;
}

public class InitUnitInfo : MonoBehaviour
{
    public enum InitUnitType { Common, Tangsen, Wukong, Pigsy, Sandy }
	public float Height;
    public ModeInitInfo[] modeDisplayInfo;
    public InitUnitType type;
    public int unlockWaveNum = 0;
    public int towerOrder = 0;
	public int UnitID = -1;
	
	/// <summary>
	/// A mode missing from modeDisplayInfo counts as available; only an explicit entry can hide the
	/// unit.
	/// </summary>
	public bool IsAvailableInMode(LevelModelType mode)
	{
        foreach (ModeInitInfo modeInfo in modeDisplayInfo)
        {
            if (modeInfo.mode == mode)
            {
                return modeInfo.active;
            }
        }
        return true;
    }
}


/// <summary>
/// The level being entered and its mode, set on the level entry screen (and by the welcome
/// screen for the first level) and read by the in-game managers.
/// </summary>
public class InitLevelInfo
{
    public static int levelID;
    public static LevelModelType levelModel;

    /// <summary>
    /// The mode as the difficulty number of the level strength table, in the order the level
    /// entry screen offers the modes: the three normal modes 0 to 2, then the hero mode 3 and the
    /// ally mode 4.
    /// </summary>
    public static int LevelModeToInt(LevelModelType mode)
    {
        switch (mode)
        {
            case LevelModelType.NormalMode0:
                return 0;
            case LevelModelType.NormalMode1:
                return 1;
            case LevelModelType.NormalMode2:
                return 2;
            case LevelModelType.HeroMode:
                return 3;
            case LevelModelType.AllyMode:
                return 4;
            default:
                return 0;
        }
    }
}
