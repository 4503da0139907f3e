/*
 * Runs a redeem-code dialog. The typed code is trimmed, looked up in the redeem table and checked
 * against codes stored in the local database. Only a known, unused code closes the dialog and
 * opens a RedeemGiftPanel with the matched gift; every other outcome shows a localized error. The
 * close button plays the dialog's tween in reverse and hides the dialog when it finishes.
 */
using UnityEngine;

public class GiftRedeemScript : MonoBehaviour {
	
	public UIInput redeemCodeInput;
	public GameObject redeemButton;
	public GameObject closeButton;
	public GameObject maskGo;
	
	public UILabel errorLabel;
	
	private UITweener tw;
	
	void Start () {
		tw = this.GetComponent<UITweener>();
		
		UIEventListener.Get(redeemButton).onClick = new UIEventListener.VoidDelegate(ButtonClick);
		UIEventListener.Get(closeButton).onClick = new UIEventListener.VoidDelegate(ButtonClick);
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Every time the dialog opens, the input and error are cleared and the mask is shown.
	/// </summary>
	void OnEnable () {
		maskGo.SetActive(true);
		redeemCodeInput.value = string.Empty;
		errorLabel.enabled = false;
	}
	
	private void ButtonClick(GameObject go)
	{
		if (go.Equals(redeemButton))
		{
			// success stays false for empty input, an unknown code, or a code already in the
			// database, and the error label shows in exactly those cases.
			bool success = false;
			RedeemGift giftItem = null;
			string redeemCode = redeemCodeInput.value.Trim();
			if (!string.IsNullOrEmpty(redeemCode)) {
				RedeemTable redeemTable = (RedeemTable)Configurations.Instance.GetTabelByTabelType(ConfigType.RedeemTable);
				giftItem = redeemTable.getRedeemGift(redeemCode);
				if (giftItem  == null) {
					errorLabel.text = Localization.Get("Tuto_InvalidCode_Action");
				}else {
					DataBaseManager.instance.OpenDB();
					// The check uses the code stored in the table entry, not the typed text.
					if (DataBaseManager.instance.existRedeemCode(giftItem.redeemCode)) {
						errorLabel.text = Localization.Get("Tuto_Received_Action");
					}else{
						success = true;
					}
					DataBaseManager.instance.CloseDB();
				}
			}else {
				errorLabel.text = Localization.Get("Tuto_InvalidCode_Action");
			}
			
			errorLabel.enabled = !success;
			
			if (success) {
				// Hides the dialog at once, without the reverse tween, before the gift panel
				// opens.
				OnCloseFinished();
				
				//show the gift panel to open
				string path = "RedeemGiftPanel";
				GameObject content = Instantiate(Resources.Load(Const.WorldMapPath + path)) as GameObject;
				NGUITools.SetLayer(content, 10);
				PopupLayer.Instance.PopupModelView(NGUITools.FindInParents<UICamera>(go), content.transform, true);
				RedeemGiftPanel redeemGiftPanelScript = content.GetComponent<RedeemGiftPanel>();
				redeemGiftPanelScript.InitItems(giftItem);
			}
		}
		else if (go.Equals(closeButton))
		{
			// OnCloseFinished removes this handler again, so a later finish of the tween does not
			// call it.
			tw.SetOnFinished(new EventDelegate.Callback(OnCloseFinished));
			tw.PlayReverse();
		}
	}
	
	
	private void OnCloseFinished()
	{
		tw.RemoveOnFinished(new EventDelegate(OnCloseFinished));
		maskGo.SetActive(false);
		this.gameObject.SetActive(false);
	}
	
}
