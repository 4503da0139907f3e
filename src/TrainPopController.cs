/*
 * Confirmation popup for training. The owner passes in a callback. A click on "Close" reports
 * Cancel, a click on "Train" reports OK, and any button click destroys the popup.
 */
using UnityEngine;

public class TrainPopController : MonoBehaviour {
	public  delegate void UserActionDelegete(UserActionEnum action);

	UserActionDelegete userActionDelegate = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InitPopUpPanel(AbilityAndLevel aal,UserActionDelegete deleg){
		userActionDelegate = deleg;
	}

	void ButtonOnClick(GameObject button){
		if(button.name.Equals("Close")){
			if(userActionDelegate != null){
				userActionDelegate(UserActionEnum.Cancel);
			}
		}else if(button.name.Equals("Train")){
			if(userActionDelegate != null){
				userActionDelegate(UserActionEnum.OK);
			}
		}
		Destroy(gameObject);
	}
}
