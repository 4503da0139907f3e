using UnityEngine;

/// <summary>
/// The level's bomb bar on UIManager: the "Open Bombs Btn" toggle shows or folds the bomb
/// buttons. The tutorial folds it at each step and opens it for the step that taps a bomb.
/// A bomb button, in BombManager.BombIDList's order, uses one of that bomb (BombManager.Use: the
/// bomb unit casts its skill and one fewer is saved); it takes taps while some are owned.
/// (BombView1 is the temple's panel for one bomb, a different view.)
/// </summary>
public class BombView : MonoBehaviour
{
    public static BombView Instance;

    /// <summary>
    /// The toggle of the "Open Bombs Btn": on shows the bomb buttons.
    /// </summary>
    public UIToggle openBombsBtn;

    /// <summary>
    /// The bomb buttons, each sending its click to OnBombClick, with the count owned on each.
    /// </summary>
    public GameObject[] bombBtns;
    public UILabel[] bombCountLabels;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        int[] bombIDs = BombManager.BombIDList;
        for (int i = 0; i < bombBtns.Length && i < bombIDs.Length; i++)
        {
            int own = BombManager.getCount(bombIDs[i]);
            bombBtns[i].GetComponent<UIButton>().isEnabled = own > 0;
            bombCountLabels[i].text = own.ToString();
        }
    }

    void OnBombClick(GameObject button)
    {
        int index = System.Array.IndexOf(bombBtns, button);
        BombManager.Use(BombManager.BombIDList[index]);
    }

    /// <summary>
    /// Sets the bomb list's toggle: true shows the bomb buttons, false folds them.
    /// </summary>
    public void CloseBombListCheckbox(bool isOpen)
    {
        if (openBombsBtn == null)
        {
            OutLog.Instance.LogError("Reference of [OpenBombsBtn] lost !");
            return;
        }
        openBombsBtn.value = isOpen;
    }

    /// <summary>
    /// After the tutorial's bomb step the bar goes back to how the other steps leave it: folded.
    /// </summary>
    public void InitTutorialBomb()
    {
        CloseBombListCheckbox(false);
    }
}
