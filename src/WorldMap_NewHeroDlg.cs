/*
 * Shows the new-hero popup. ShowHero opens it, reveals Pigsy for ID 10200 or Sandy for 10300
 * (neither otherwise), plays the fade-in and keeps closeRecv, which the OK button later invokes.
 */
using UnityEngine;

public class WorldMap_NewHeroDlg : MonoBehaviour
{
	[SerializeField] 
	GameObject gobj_Dialog;

	[SerializeField] 
	GameObject gobj_Pigsy;

	[SerializeField] 
	GameObject gobj_Sandy;

	[SerializeField] 
	GameObject gobj_BtnOK;

	[SerializeField] 
	UIFadeAnimation csFadeAnim;

	public voidDelegate onOK;

	void Start()
	{
		UIEventListener.Get(gobj_BtnOK).onClick = OnButtonClick_OK;
	}
	
	public void ShowHero(int heroID, voidDelegate closeRecv)
	{
		gobj_Dialog.SetActive(true);
		if (heroID == 10200)
		{
			gobj_Pigsy.SetActive(true);
		}
		else if (heroID == 10300)
		{
			gobj_Sandy.SetActive(true);
		}
		csFadeAnim.PlayAnim(true, false);
		onOK = closeRecv;
	}

	public void OnButtonClick_OK(GameObject go)
	{
		if (onOK != null)
			onOK();
	}
}
