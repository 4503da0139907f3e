/*
 * Shows a message with OK and Cancel and reports the choice. SetDialog sets the text and attaches
 * the callback, and either button closes the popup through PopupLayer before calling onCloseDialog
 * with true for OK or false for Cancel.
 */
using UnityEngine;

public class PopupNotEnoughDlgCtrl : MonoBehaviour
{
	public boolDelegate onCloseDialog;

	[SerializeField]
	private GameObject gobj_ButtonCancel;
	[SerializeField]
	private GameObject gobj_ButtonOK;
	
	[SerializeField]
	private UILabel label_Content;

	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(gobj_ButtonOK).onClick += OnButtonClick;
		UIEventListener.Get(gobj_ButtonCancel).onClick += OnButtonClick;
	}

	void OnButtonClick(GameObject go)
	{
		if (go == gobj_ButtonOK)
		{
			PopupLayer.Instance.ClosePopupModelView();

			if( onCloseDialog != null )
				onCloseDialog(true);
		}
		else if (go == gobj_ButtonCancel)
		{
			PopupLayer.Instance.ClosePopupModelView();

			if( onCloseDialog != null )
				onCloseDialog(false);
		}
	}

	public void SetDialog(string content, boolDelegate closeCallBack)
	{
		this.label_Content.text = content;
		// Attached with +=, so repeated calls add more subscribers.
		onCloseDialog += closeCallBack;
	}
}
