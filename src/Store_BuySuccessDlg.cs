/*
 * Shows a purchase confirmation, and OK calls the callback given to ShowDialog and then hides the
 * dialog.
 */
using UnityEngine;

public class Store_BuySuccessDlg : MonoBehaviour
{
	public voidDelegate onDialogClose;

	[SerializeField]
	private GameObject obj_OKButton;

	// Use this for initialization
	void Start ()
	{
		// Assigned with =, so it replaces any other click listener on the button.
		UIEventListener.Get(obj_OKButton).onClick = OnButtonClick;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnButtonClick(GameObject go)
	{
        if (onDialogClose != null)
            onDialogClose();

        gameObject.SetActive(false);
	}

	public void ShowDialog(voidDelegate closeRecv)
	{
		gameObject.SetActive(true);
		onDialogClose = closeRecv;
	}
}
