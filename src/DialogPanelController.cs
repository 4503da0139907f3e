/*
 * Runs a story dialog for each wave and pauses the game while it is shown.
 * initialGateDialogDictionary must run first to load the selected gate's dialogs and hook the
 * background click. CheckDialogInWave then picks the dialogs for a wave, pauses and shows the
 * first entry. Each background click calls showNextDialog, until the last entry unpauses the game
 * and hides the panel.
 */
using UnityEngine;

public class DialogPanelController : MonoBehaviour {

    private GateDialogDict gateDialogs;
    public GameObject bgSprite;
    public DialogRoleScript[] dialogRoles;

    public UILabel titleLabel;
    public UILabel dialogLabel;
    public Transform[] arrowTransform;

    private DialogContent[] currentWaveDialogs;
    /// <summary>
    /// Starts at -1 so the first increment in showNextDialog lands on entry 0.
    /// </summary>
    private int dialogIndex = -1;

	// Use this for initialization
	void Start () {
        if(gateDialogs == null)
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void ButtonClick(GameObject go)
    {
        if(go.Equals(bgSprite))
        {
            showNextDialog();
        }
    }

    public void initialGateDialogDictionary()
    {
        DialogTable dialogTable = Configurations.getTableByTableType<DialogTable>();
        gateDialogs = dialogTable.getGateDialogs(GateEntryController.selectedGateName);
        UIEventListener.Get(bgSprite).onClick = ButtonClick;    // have to call at level start, to let ok button can be clicked
    }

    public bool CheckDialogInWave(int waveIndex)
    {
        // The panel is hidden first, so every false return leaves it hidden.
        gameObject.SetActive(false);
        if (gateDialogs == null)
        {
            return false;
        }
        // Dialogs are only shown when the localization language is Chinese.
        if (Localization.language != "Chinese")
        {
            return false;
        }
        // The table numbers waves from 1, so wave index 0 looks up dialog ID 1.
        int dialogWaveID = waveIndex + 1;
        currentWaveDialogs = gateDialogs.getDialogArray(dialogWaveID);
        if (currentWaveDialogs == null)
        {
            return false;
        }
        // init
        dialogIndex = -1;
        gameObject.SetActive(true);
        GameManager.Instance.OnPause(true);
        showNextDialog();
        return true;
    }

    private void showNextDialog()
    {
        dialogIndex++;
        // Reaching Length ends the dialog. With 2 entries, the third call resets, hides and
        // unpauses.
        if (dialogIndex == currentWaveDialogs.Length)
        {
            // finish dialog, reset
            currentWaveDialogs = null;
            gameObject.SetActive(false);
            GameManager.Instance.OnPause(false);
            return;
        }
        DialogContent content = currentWaveDialogs[dialogIndex];
        dialogRoles[0].showRole(content.roleInfos[0], DialogDirection.Left);
        dialogRoles[1].showRole(content.roleInfos[1], DialogDirection.Right);
        titleLabel.text = Localization.Get(content.titleText);
        dialogLabel.text = Localization.Get(content.dialogText);
        // When the rendered label is taller than one line (font size plus line spacing), a
        // full-width space is put in front of the text.
        if (dialogLabel.height > (dialogLabel.fontSize + dialogLabel.spacingY))
        {
            dialogLabel.text = "　" + dialogLabel.text;
        }
        
        // The arrow at index 0 moves to the marker whose index is the direction's numeric value,
        // then is flipped horizontally for any direction other than Left.
        arrowTransform[0].localPosition = arrowTransform[(int)content.direction].localPosition;
        if (content.direction == DialogDirection.Left)
        {
            arrowTransform[0].GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
        }
        else
        {
            arrowTransform[0].GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
        }
    }

}
