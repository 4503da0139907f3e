using UnityEngine;

/// <summary>
/// The game's version and how this run stands to the last one: the version that ran last is the
/// "GameVersion" setting, which WelcomeController writes every frame.
/// </summary>
public class GameVersionManager
{
    public enum RunStateEnum
    {
        /// <summary>No version has run on this device before.</summary>
        FirstInstall,
        /// <summary>The same version ran last time.</summary>
        ContinueGame,
        /// <summary>An older version ran last time: the first run after an update.</summary>
        FirstUpdate,
    }

    const string GameVersionKey = "GameVersion";

    private static GameVersionManager _instance;

    public static GameVersionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameVersionManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The version of this build, shown on the title screens and sent to the server.
    /// </summary>
    public readonly string version = "1.0.0";

    /// <summary>
    /// Worked out once, at the first use in a run, so that the setting written afterwards does
    /// not change it.
    /// </summary>
    public readonly RunStateEnum verState;

    private GameVersionManager()
    {
        if (!PlayerPrefs.HasKey(GameVersionKey))
        {
            verState = RunStateEnum.FirstInstall;
        }
        else if (PlayerPrefs.GetString(GameVersionKey) == version)
        {
            verState = RunStateEnum.ContinueGame;
        }
        else
        {
            verState = RunStateEnum.FirstUpdate;
        }
    }
}
