using UnityEngine;

/// <summary>
/// The level's bomb bar on the in-level UI: a checkbox that folds the list of bombs out (on) and
/// in (off), and the count the player owns of each bomb of BombManager.BombIDList.
/// </summary>
public class BombView : MonoBehaviour
{
    public UIToggle bombListCheckbox;
    public UILabel[] bombCountLabels;

    private static BombView instance;
    public static BombView Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (BombView)FindObjectOfType(typeof(BombView));
            }
            return instance;
        }
    }

    /// <summary>
    /// Folds the bomb list out (true) or in (false), as a tap on its checkbox does.
    /// </summary>
    public void CloseBombListCheckbox(bool open)
    {
        bombListCheckbox.value = open;
    }

    /// <summary>
    /// After the tutorial's bomb lesson the counts shown are read again from the bomb table,
    /// which the tutorial filled.
    /// </summary>
    public void InitTutorialBomb()
    {
        int[] bombIDs = BombManager.BombIDList;
        for (int i = 0; i < bombCountLabels.Length && i < bombIDs.Length; i++)
        {
            bombCountLabels[i].text = BombManager.getCount(bombIDs[i]).ToString();
        }
    }
}
