/*
 * Opens the store on its Potion tab when obj_Button is clicked, passing uiCamera and an empty
 * close callback.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour {

    [SerializeField]
    private GameObject obj_Button;
    [SerializeField]
    private UICamera uiCamera;
	// Use this for initialization
	void Start () {
        // += adds this handler next to any handlers already attached.
        UIEventListener.Get(obj_Button).onClick += OnButtonClick;
	}
    private void OnButtonClick(GameObject go)
    {
        StoreManager.Instance.ShowDialog(uiCamera, OnStoreClose, StoreDialogMgr.StoreTabEnum.Potion);
    }
    private void OnStoreClose()
    {
    }
}
