using System;
using UnityEngine;

/// <summary>
/// Asks for a rating when winning a level unlocks one of the chosen levels, unless the player
/// already rated or declined in this game version (UserRateManager keeps that record).
/// </summary>
public class LevelUnlock_RateUs : MonoBehaviour
{
    /// <summary>
    /// True while the rating dialog of this game has been opened (UserRateManager sets it); the
    /// game screen clears it at each game end, and no interstitial ad is shown while it is set.
    /// </summary>
    public static bool rateUsState = false;

    [SerializeField]
    private UICamera uiCamera;

    /// <summary>
    /// The levels whose unlocking asks for a rating.
    /// </summary>
    [SerializeField]
    private int[] rateUsLevelIDs;

    public void OnLevelUnlocked(int levelID)
    {
        if (rateUsLevelIDs == null || Array.IndexOf(rateUsLevelIDs, levelID) < 0)
        {
            return;
        }
        if (UserRateManager.Instance.HasAutoPopupRecord())
        {
            return;
        }
        UserRateManager.Instance.ShowDialog(uiCamera, null, false);
    }
}
