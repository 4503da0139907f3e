/*
 * Shows the not-enough-keys dialog with the owned, needed and price figures. Its buttons are
 * forwarded to LuckyDrawController.OnPopupNotEnoughClose, which closes the dialog and, on OK, buys
 * the shortfall.
 */
using UnityEngine;

public class LuckyDrawPopupNotEnoughCtrl : MonoBehaviour 
{
	#region component
	[SerializeField]
	private LuckyDrawController csDrawMainCtrl;
	[SerializeField]
	private GameObject gobj_PopupDialog;
	[SerializeField]
	private GameObject gobj_ButtonOK;
	[SerializeField]
	private GameObject gobj_ButtonCancel;
	[SerializeField]
	private UILabel label_Num_Need;
	[SerializeField]
	private UILabel label_Num_Have;
	[SerializeField]
	private UILabel label_Num_Cost;
	[SerializeField]
	private UISprite sprite_Icon_Need;
	[SerializeField]
	private UISprite sprite_Icon_Have;
	[SerializeField]
	private UISprite sprite_Icon_Cost;
	#endregion

	#region tick
	void Start()
	{
		
	}
	void Update()
	{
		
	}
	#endregion
	
	#region button event recv
	public void OnButtonClick(GameObject go)
	{
		if (go == gobj_ButtonOK)
		{
			csDrawMainCtrl.OnPopupNotEnoughClose(true);
		}
		else if (go == gobj_ButtonCancel)
		{
			// Cancel also sets the reward panel's static tutoendgivegift flag, the same flag that
			// panel's OK button sets.
			LuckyDrawRewardCtrl.tutoendgivegift = true;
			csDrawMainCtrl.OnPopupNotEnoughClose(false);
		}
	}
	#endregion
	
	#region communicate
	public void ShowDialog(bool show)
	{
		gobj_PopupDialog.SetActive(show);
	}
	
	public void SetData(int haveNum, int needNum, DrawKey drawKeyInfo)
	{
		label_Num_Have.text = haveNum.ToString();
		label_Num_Need.text = needNum.ToString();
		// The shown cost is the per-key price times the shortfall, the same formula the controller
		// charges: 20 per key with 3 of 10 owned shows 140.
		label_Num_Cost.text = (drawKeyInfo.costNum * (needNum - haveNum)).ToString();
		
		sprite_Icon_Have.atlas = UISupport.GetAtlasByName(drawKeyInfo.keyAtlasName);
		sprite_Icon_Need.atlas = UISupport.GetAtlasByName(drawKeyInfo.keyAtlasName);
		// The have and need icons use the key sprite; the cost icon uses the currency sprite.
		sprite_Icon_Cost.atlas = UISupport.GetAtlasByName(drawKeyInfo.costAtlasName);
		
		sprite_Icon_Have.spriteName = drawKeyInfo.keySpriteName;
		sprite_Icon_Need.spriteName = drawKeyInfo.keySpriteName;
		sprite_Icon_Cost.spriteName = drawKeyInfo.costSpriteName;
	}
	#endregion
}
