using UnityEngine;

/// <summary>
/// The world map's music player, made once and kept across scenes. The level reaches it when it
/// starts (GameManager); no script asks anything more of it.
/// </summary>
public class WorldMapMusic : MonoBehaviour
{
    static WorldMapMusic _instance;

    public static WorldMapMusic Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(WorldMapMusic)) as WorldMapMusic;
            }
            return _instance;
        }
    }
}
