using UnityEngine;

/// <summary>
/// The level's bomb bar on UIManager: the "Open Bombs Btn" toggle shows or folds the bomb
/// buttons. The tutorial folds it at each step and opens it for the step that taps a bomb.
/// (BombView1 is the temple's panel for one bomb, a different view.)
/// </summary>
public class BombView : MonoBehaviour
{
    public static BombView Instance;

    /// <summary>
    /// The toggle of the "Open Bombs Btn": on shows the bomb buttons.
    /// </summary>
    public UIToggle openBombsBtn;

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
