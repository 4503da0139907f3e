using UnityEngine;

/// <summary>
/// What the world map hands to the level it starts: which heroes go in (the Monkey King unless a
/// level entry says otherwise), the map's UI style, and the "unlock all levels" switch. It
/// lives across scenes.
/// </summary>
public class WorldMapManager : MonoBehaviour
{
    /// <summary>
    /// 1 for the first map's style of the in-level UI, 2 for the second.
    /// </summary>
    public static int uiStyle = 1;

    public bool IsWuKongSelect = true;
    public bool IsZhuSelect = false;
    public bool IsShaSelect = false;

    public bool isClickUnlockAllLevelsButton = false;

    const string NowLevelKey = "nowLevel";

    static WorldMapManager _instance;

    public static WorldMapManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(WorldMapManager)) as WorldMapManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// A won level moves the player's level on ("nowLevel") by the levels passed.
    /// </summary>
    public void LevelPass(int passedLevels)
    {
        PlayerPrefs.SetInt(NowLevelKey, PlayerPrefs.GetInt(NowLevelKey) + passedLevels);
    }
}
