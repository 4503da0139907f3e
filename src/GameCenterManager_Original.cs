using UnityEngine;

/// <summary>
/// Game Center through the engine's own Social API: signs the local player in and, once signed
/// in, sends the achievements the game has stored (GCAchievementManager).
/// </summary>
public class GameCenterManager_Original
{
    private static GameCenterManager_Original _instance;

    public static GameCenterManager_Original GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameCenterManager_Original();
        }
        return _instance;
    }

    /// <summary>
    /// Signs the local player in, unless already signed in; called again on later screens, it
    /// asks again only while not signed in.
    /// </summary>
    public void Start()
    {
        if (Social.localUser.authenticated)
        {
            return;
        }
        Social.localUser.Authenticate(OnAuthenticated);
    }

    void OnAuthenticated(bool success)
    {
        if (!success)
        {
            Debug.Log("Game Center sign-in failed");
            return;
        }
        GCAchievementManager.Instance.LoadAchievements();
        GCAchievementManager.Instance.SubmitToGameCenter();
    }
}
