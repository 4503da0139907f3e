/*
 * Forwards a click on obj_Button to onTabBtnClick as the tab's integer value, and SetHighLight
 * shows or hides the highlight object.
 */
using UnityEngine;

public class StoreTabButton : MonoBehaviour
{
	public intDelegate onTabBtnClick;

	public GameObject obj_Button;
	public GameObject obj_HighLight;
	
	public StoreDialogMgr.StoreTabEnum tab;
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(obj_Button).onClick += OnTabBtnClick;
	}
	
	private void OnTabBtnClick(GameObject go)
	{
		if( go == obj_Button && onTabBtnClick != null )
			onTabBtnClick((int)tab);
	}

	public void SetHighLight(bool light)
	{
		obj_HighLight.SetActive(light);
	}
}
