/*
 * Gem-spending confirmation dialog. PopupDialog is the entry point: it loads and instantiates the
 * prefab, fills in the localized text through ShowDialog and shows it as a modal view. Either
 * button closes that modal view and then reports true for OK or false for Cancel to the stored
 * callback.
 */
using UnityEngine;

public class Popup_UseGemConfirmDlg : MonoBehaviour {

    [SerializeField]
    private GameObject gobj_BtnOK;

    [SerializeField]
    private GameObject gobj_BtnCancel;

    [SerializeField]
    private UILabel label_Content;

    private int mCostNum;

    private boolDelegate onClose;

    void Start()
    {
        UIEventListener.Get(gobj_BtnOK).onClick = OnButtonClick;
        UIEventListener.Get(gobj_BtnCancel).onClick = OnButtonClick;
    }
     
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Closes the modal view before calling back, so the callback runs with the dialog already
    /// dismissed.
    /// </summary>
    void OnButtonClick(GameObject btn)
    {
        if (btn == gobj_BtnOK)
        {
            PopupLayer.Instance.ClosePopupModelView();

            if (onClose != null)
            {
                onClose(true);
            }
        }
        else if (btn == gobj_BtnCancel)
        {
            PopupLayer.Instance.ClosePopupModelView();
            if (onClose != null)
            {
                onClose(false);
            }
        }
    }

    public void ShowDialog(int gemsNum, string target, boolDelegate closeRecv)
    {
        mCostNum = gemsNum;
        label_Content.text = TextLocalization.GetText("UI_Generic_Desc_Use_Gem_String", gemsNum, target);
        onClose = closeRecv;
    }

    /// <summary>
    /// A cost of zero answers true at once and shows nothing. Null is returned both then and when
    /// the prefab is missing; in the missing-prefab case the callback is not called at all.
    /// </summary>
    public static GameObject PopupDialog(int cost, string purpose, boolDelegate callBack)
    {
        if (cost == 0)
        {
            if (callBack != null)
            {
                callBack(true);
            }
            return null;
        }

        GameObject prefab = Resources.Load("Profabs/InGame/Generic_Use_Gem_Confirm", typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject dlg = GameObject.Instantiate(prefab) as GameObject;
        Popup_UseGemConfirmDlg csDlg = dlg.GetComponent<Popup_UseGemConfirmDlg>();
        csDlg.ShowDialog(cost, purpose, callBack);

        PopupLayer.Instance.PopupModelView(null, dlg.transform, false);
        return dlg;
    }
}
