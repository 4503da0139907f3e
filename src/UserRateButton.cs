/*
 * Wires a button's click, through UIEventListener in Start, to UserRateManager.ShowDialog with the
 * serialized camera and hide flag; the dialog's result callback ignores the chosen button.
 */
using UnityEngine;

/// <summary>
/// 放在GameScene的最上层
/// </summary>
public class UserRateButton : MonoBehaviour {

	[SerializeField]
	private bool HideButton_NoThanks;
	
	[SerializeField] 
	private UICamera uiCamera;
	
	[SerializeField]
	private GameObject userReviewBtnGO;

	
	void Start () 
	{
		UIEventListener.Get(userReviewBtnGO).onClick = UserReviewRecv;
	}
	
	void UserReviewRecv(GameObject go)
	{
		UserRateManager.Instance.ShowDialog(uiCamera,DialogRecv,HideButton_NoThanks);
	}
	
	void DialogRecv(UserRateController.ButtonType btnType)
	{
	}		
}
