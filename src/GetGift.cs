/*
 * Shows rewards one at a time in a popup. InitInfo queues the order entries and the gift, then
 * shows the first; every order is shown before the gift. GetButtonOnClick credits the shown amount
 * as gems. CloseButtonOnClick fades the background, and when the fade ends, playTween_BG_Finish
 * shows the next entry or closes the window once both queues are empty. The gift id is kept in
 * PlayerPrefs for GetGiftId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftInfo{
	public string id;
	public string num;
	public string tips;
}

public class GetGift : MonoBehaviour {
	
	public GameObject okButton;
	public GameObject getButton;
	public GameObject closeButton;
	public GameObject loadingView;
	public UILabel gemLabel;
	public UILabel valueLabel;
	public UIPlayTween playTween_BG;
	public UIPlayTween playTween;
	public GameObject mask;
	public GameObject gemBG;
	public GameObject gemMaskSprite;
	public GameObject gettedSprite;
	
	/// <summary>
	/// Entries not yet shown; an entry is removed from its list as soon as it is displayed.
	/// </summary>
	private List<GetOrderInfo> orderList;
	private List<GiftInfo> giftList;
	/// <summary>
	/// Amount of the displayed entry as text, parsed with int.Parse when claimed.
	/// </summary>
	private string gemnum;
	
	public void InitInfo(GetOrderInfo[] givelist,GiftInfo gift){
	
		gemBG.SetActive (true);
		orderList = new List<GetOrderInfo> ();
		giftList = new List<GiftInfo> ();
		for (int i = 0; i < givelist.Length; i++) {
			orderList.Add (givelist[i]);
		}
		// A gift with an empty id counts as no gift and is neither queued nor stored.
		if (gift.id != string.Empty) {
			giftList.Add (gift);
			PlayerPrefs.SetString("GiftId",gift.id);
		}
		// With nothing to show, the ok button replaces the get button and the default text
		// appears.
		if (orderList.Count == 0 && giftList.Count == 0) {
			ShowButtons(false);
			gemLabel.text="x0";
			gemnum="0";
			valueLabel.text= TextLocalization.GetText("UI_Server_default_desc_String");
			gemBG.SetActive(false);
			return;
		}
		ShowButtons (true);
		GetGemsActive (true);
		// Example: two orders and a gift show the first order now, then the second order and then
		// the gift on later closes.
		if (orderList.Count > 0) {
			gemLabel.text="x"+orderList [0].num;
			gemnum=orderList [0].num;
			valueLabel.text=orderList [0].tips;
			orderList.Remove (orderList[0]);
		} else if (giftList.Count > 0) {
			gemLabel.text="x"+giftList [0].num;
			gemnum=giftList[0].num;
			valueLabel.text=giftList[0].tips;
			giftList.Remove (giftList[0]);
		}
	}
	
	public void WindowManager(bool value){
		this.gameObject.SetActive (value);
	}
	
	/// <summary>
	/// getButton and okButton are always set to opposite states.
	/// </summary>
	private void ShowButtons(bool value){
		getButton.SetActive (value);
		okButton.SetActive (!value);
	}
	
	public void OkButtonOnClick(){
		mask.SetActive (false);
		playTween.Play (false);
	}
	public void OpenThisWindow(){
		gemBG.SetActive (false);
		mask.SetActive (true);
		WindowManager (true);
		playTween.Play (true);
		
		// Resets the background to opaque with a 1-to-0 fade, because the final close of a
		// previous session sets the fade to 0-to-0.
		playTween_BG.GetComponent<UISprite> ().color = new Color (1, 1, 1, 1);
		playTween_BG.GetComponent<TweenAlpha> ().from = 1f;
		playTween_BG.GetComponent<TweenAlpha> ().to = 0f;
		valueLabel.text = TextLocalization.GetText("UI_Server_default_desc_String");
	}
	
	  
	public void GetButtonOnClick(){
		TempleData.Instance.AddResource(StoreType.Gem, int.Parse(gemnum), true);
		GetGemsActive (false);
	}
	
	/// <summary>
	/// With true only the get button shows; with false the close button, the mask sprite and the
	/// collected sprite show instead.
	/// </summary>
	private void GetGemsActive(bool value){
		getButton.SetActive (value);
		closeButton.SetActive (!value);
		gemMaskSprite.SetActive (!value);
		gettedSprite.SetActive (!value);
	}
	
	public void CloseButtonOnClick(){
		playTween_BG.Play (true);
		// Set replaces any earlier handlers, so the finish handler is registered once for each
		// close.
		EventDelegate.Set (playTween_BG.onFinished, playTween_BG_Finish);
	}
	
	/// <summary>
	/// Each branch removes this handler after starting the reverse fade, so the end of that fade
	/// does not call this method again.
	/// </summary>
	public void playTween_BG_Finish(){
		GetGemsActive (true);
		if (orderList.Count > 0) {
			gemLabel.text = "x" + orderList [0].num;
			gemnum = orderList [0].num;
			valueLabel.text = orderList [0].tips;
			orderList.Remove (orderList [0]);
			playTween_BG.Play (false);
			EventDelegate.Remove (playTween_BG.onFinished, playTween_BG_Finish);
		} else if (giftList.Count > 0) {
			gemLabel.text = "x" + giftList [0].num;
			gemnum = giftList [0].num;
			valueLabel.text = giftList [0].tips;
			giftList.Remove (giftList [0]);
			playTween_BG.Play (false);
			EventDelegate.Remove (playTween_BG.onFinished, playTween_BG_Finish);
		} else {
			gemLabel.text = "x0";
			gemnum = "0";
			valueLabel.text = TextLocalization.GetText("UI_Server_default_desc_String");	
			gemBG.SetActive (false);
			ShowButtons (false);

			// With both queues empty, the fade is set to 0-to-0 so the reverse play leaves the
			// background invisible while the window closes.
			playTween_BG.GetComponent<TweenAlpha> ().from = 0f;
			playTween_BG.GetComponent<TweenAlpha> ().to = 0f;
			playTween_BG.Play (false);
			EventDelegate.Remove (playTween_BG.onFinished, playTween_BG_Finish);
			mask.SetActive (false);
			WindowManager (false);
		}
	}
	
	
	public void LoadingViewManager(bool value){
	
		loadingView.SetActive (value);
	}
	
	public void OpenLoadingView(){
		loadingView.SetActive (true);
		StartCoroutine (WaitTime());
	}
	
	  
	
	/// <summary>
	/// Hides the loading view after 10 seconds even if no reply has come; a successful reply hides
	/// it sooner.
	/// </summary>
	IEnumerator WaitTime(){
		yield return new WaitForSeconds(10);
		LoadingViewManager(false);
	}
	
	/// <summary>
	/// Returns "0" when no gift id has ever been stored.
	/// </summary>
	public string GetGiftId()
	{
		if(PlayerPrefs.HasKey("GiftId"))
		{
			return PlayerPrefs.GetString("GiftId");
		}
		else 
		{
			return "0";
		}
	}	
}
