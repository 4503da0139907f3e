/*
 * Shows how much currency a purchase needs against what the player has, reports OK as true or
 * Cancel as false, and then hides itself.
 */
using UnityEngine;

public class Store_BuyFailedDlg : MonoBehaviour
{
	public boolDelegate onDialogClose;

	[SerializeField]
	private GameObject obj_OKButton;
	[SerializeField]
	private GameObject obj_CancelButton;
	
	[SerializeField]
	private UILabel label_NeedNum;
	[SerializeField]
	private UILabel label_HaveNum;
	[SerializeField]
	private UISprite sprite_NeedIcon;
	[SerializeField]
	private UISprite sprite_HaveIcon;

	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(obj_OKButton).onClick += OnButtonClick;
		UIEventListener.Get(obj_CancelButton).onClick += OnButtonClick;
	}
	
	private void OnButtonClick(GameObject go)
	{
        if (onDialogClose != null)
    	{
            if (go == obj_OKButton)
                onDialogClose(true);
            else if (go == obj_CancelButton)
                onDialogClose(false);
    	}

		// Hides after any click, even when no callback is set.
		gameObject.SetActive(false);	// hide dialog
	}

	public void ShowDialog(string iconName, int needNum, int haveNum, boolDelegate closeRecv)
	{
		sprite_NeedIcon.spriteName = iconName;
		// Both icons use the same sprite, because need and have count the same currency.
		sprite_HaveIcon.spriteName = iconName;

		label_NeedNum.text = needNum.ToString();
		label_HaveNum.text = haveNum.ToString();

		// Assigned with =, so each ShowDialog replaces the previous callback.
		onDialogClose = closeRecv;
		
		gameObject.SetActive(true);
	}
}
