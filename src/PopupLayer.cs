/*
 * Shows popups on one overlay layer that persists across scenes: short text messages, a stack of
 * modal views and cost alerts. Modal views fill the slots of modelViewParentList in order. The
 * count of modelViewList serves as the stack depth, so the top view sits in slot count-1. The
 * stored logic camera is disabled when the first modal opens and enabled again once the list is
 * empty. A slot's BoxCollider is enabled while the slot holds a view and disabled when it is
 * closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupLayer : MonoBehaviour {

	public Transform normalViewTransform;
	public Transform textTransform;
	public Transform alertViewTransform;
	public List<Transform> modelViewParentList;

	private UICamera logicCamera;
	public List<Transform> modelViewList = new List<Transform>();

	//现有View 单例
	private List<GameObject> popupGameObjList = new List<GameObject>();

	private static PopupLayer instance;

	public static PopupLayer Instance{
		get{
			if (instance == null) {
				// Reuses a layer already in the scene under this name. Otherwise one is loaded
				// from resources, moved to (1000,2000,0), renamed so later lookups find it, and
				// kept across scene loads.
				GameObject go = GameObject.Find("PopUpLayer");
				if(go == null){
					go = Instantiate(Resources.Load(Const.PublicProfabsPath + Const.uperUIName)) as GameObject;
					go.transform.localPosition = new Vector3(1000,2000,0);
					go.name = "PopUpLayer";
                    DontDestroyOnLoad(go);
				}
				instance = go.GetComponent<PopupLayer>();
			}
			return instance;
		}
	}

	public void PopUpText(string text){
		PopUpText (text, Vector3.zero, null);
	}

	/// <summary>
	/// Only one text popup is shown at a time: while the shared list holds any object, new calls
	/// are dropped. The list is handed to the PopupText script. A pos of Vector3.zero means the
	/// default (0,0,-100), so the exact origin cannot be requested.
	/// </summary>
	public void PopUpText(string text,Vector3 pos,ViewCloseCallback onCloseCallback){
		if (popupGameObjList.Count > 0) {
			return;
		}

		GameObject popupobject = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.popupTextName)) as GameObject;
		popupGameObjList.Add (popupobject);
		popupobject.transform.parent = textTransform;
		popupobject.transform.localPosition = new Vector3(0,0,-100);
		popupobject.transform.localScale = new Vector3(1,1,1);
		if (pos != Vector3.zero) {
			popupobject.transform.localPosition = pos;
		}
		PopupText popupScript = popupobject.GetComponent<PopupText>();

		popupScript.onCloseCallback = onCloseCallback;
		popupScript.gameObectList = popupGameObjList;

		popupScript.setText (text);

		OutLog.Instance.Log ("PopUpText:" + text);
	}

	/// <summary>
	/// Always uses the first slot and skips the camera handling and range check of the overload
	/// below.
	/// </summary>
	public void PopupModelView(Transform view){
		PopupModelViewAtNode (modelViewParentList [0], view);
	}


	/// <summary>
	/// Resets every slot: reactivates it, disables its collider, removes its children from the list
	/// and destroys them, then re-enables the stored camera.
	/// </summary>
	public void CloseAllModelViews(){
		foreach(Transform parent in modelViewParentList){
			parent.gameObject.SetActive(true);

			BoxCollider parentCollider = parent.GetComponent<BoxCollider>();
			if(parentCollider!=null){
				parentCollider.enabled = false;
			}

			foreach(Transform mtrans in parent){
				if(modelViewList.Contains(mtrans)){
					modelViewList.Remove(mtrans);
				}
				Destroy(mtrans.gameObject);
			}
		}
		if (logicCamera != null) {
			logicCamera.enabled=true;
		}
	}
	/// <summary>
	/// Popups the model view.
	/// </summary>
	/// <param name="logicCamera">Logic camera.</param>
	/// <param name="view">全屏视图作为PopUplayer的CenterPanel contains a BoxCollider</param>
	/// <param name="hideDialogBefore">If set to <c>true</c>, hide _Panel before.</param>

    public void PopupModelView(UICamera logicCamera,Transform view, bool hideDialogBefore = true)
    {
		// The camera is stored and disabled only when the first modal opens, so deeper modals keep
		// the camera saved at the bottom of the stack.
		if (modelViewList.Count == 0 && logicCamera!=null) {
			this.logicCamera = logicCamera;
			logicCamera.enabled = false;
		}
		// Example with three slots and one open view: slot 0 is hidden unless hideDialogBefore is
		// false, and the new view goes into slot 1. With all three slots filled, only a warning is
		// logged.
		if (modelViewList.Count < modelViewParentList.Count) {
			if(modelViewList.Count >0){
				modelViewParentList[modelViewList.Count-1].gameObject.SetActive(!hideDialogBefore);
			}
			PopupModelViewAtNode(modelViewParentList[modelViewList.Count],view);
		}else{
			Debug.LogWarning("popup layer beyond range");
		}

    }

    /// <summary>
    /// Anything already under the node is destroyed. The view is then appended to the list,
    /// reparented at the node's origin with unit scale, and announced with the open event carrying
    /// its name.
    /// </summary>
    private void PopupModelViewAtNode(Transform node ,Transform modelView)
    {
        BoxCollider parent = node.GetComponent<BoxCollider>();
		if(parent!=null){
			parent.enabled=true;
		}

        foreach(Transform t in node){
			Destroy(t.gameObject);
		}
		modelViewList.Add (modelView);
		modelView.parent = node;
		modelView.localPosition = Vector3.zero;
		modelView.localScale = new Vector3(1,1,1);

        EventManager.Instance.dispatchEvent("Message_onOpenPopupPanel", modelView.name);
	}

	/// <summary>
	/// Each child of the node is removed from the list, announced with the close event and
	/// destroyed.
	/// </summary>
	public void CloseModelViewAtNode(Transform node){
		
		foreach(Transform t in node){
			if(modelViewList.Contains(t)){
				modelViewList.Remove(t);
			}
            EventManager.Instance.dispatchEvent("Message_onClosePopup", t.name);
			Destroy(t.gameObject);
		}
		if (modelViewList.Count == 0 && logicCamera!=null) {
			logicCamera.enabled=true;
		}

		BoxCollider parent = node.GetComponent<BoxCollider>();
		if(parent!=null){
			parent.enabled = false;
		}

		// The view now on top has its slot reactivated and the open event sent again with its
		// name. For example, closing slot 1 of two leaves a count of 1, so slot 0 is shown.
		if (modelViewList.Count > 0) {
			modelViewParentList[modelViewList.Count-1].gameObject.SetActive(true);
			for (int i = 0; i < modelViewList.Count; i++) {
				if (modelViewList[i] != null) {
					EventManager.Instance.dispatchEvent("Message_onOpenPopupPanel", modelViewList[modelViewList.Count - 1].name);
				}
			}
		}
	}

	//显示资源不足
	public void PopupCostAlertView(Transform view){
		// Alerts live under alertViewTransform at z -110, outside the modal stack, so
		// CloseAlertView clears all of them.
		view.parent = alertViewTransform;
		view.localPosition = new Vector3(0,0,-110);
		view.localScale = new Vector3(1,1,1);
	}

	//关闭资源不足
	public void CloseAlertView(){
		foreach(Transform t in alertViewTransform){
			Destroy(t.gameObject);
		}
	}

    /// <summary>
    /// Closes the top slot. If that slot has no children, only the last list entry is dropped.
    /// </summary>
    public void ClosePopupModelView()
    {
        if (modelViewList.Count > 0)
        {
            Transform parent = modelViewParentList[modelViewList.Count - 1];
            if (parent.childCount > 0)
            {
                CloseModelViewAtNode(parent);
            }
            else
            {
                modelViewList.RemoveAt(modelViewList.Count - 1);
            }
        }
    }
	
}
