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
