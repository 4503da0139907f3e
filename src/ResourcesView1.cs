/*
 * Displays the player's coin and gem totals and animates them when TempleData reports a change.
 * Start seeds the static prior values and the labels and subscribes to resourceChanged. Each event
 * stores the new totals and marks a refresh. Update then animates each label from prior to current
 * and advances prior.
 */
using UnityEngine;

public class ResourcesView1 : MonoBehaviour {

	public UILabel coinLabel;
	public UILabel gemsLabel;

	/// <summary>
	/// Static per class, shared by all ResourcesView1 instances and separate from the prior values
	/// in ResourcesView.
	/// </summary>
	public static int priorCoin;
	public static int priorGems;

	int currentCoin;
	int currentGems;

	bool isRefresh = false;

	// Use this for initialization
	void Start () {
		priorCoin = TempleData.Instance.GetPlayerReceourcesDict () [PlayerResource.coinName];
		priorGems = TempleData.Instance.GetPlayerReceourcesDict () [PlayerResource.GemName];

		coinLabel.text = string.Empty + priorCoin;
		gemsLabel.text = string.Empty + priorGems;

		RefreshResourceLabel ();

		TempleData.Instance.resourceChanged += RefreshResourceLabel;
	}

	// Update is called once per frame
	void Update () {

		if (isRefresh && (priorCoin != currentCoin || priorGems != currentGems)) {
			
			coinLabel.GetComponent<NumberAnimator> ().StartAnim (priorCoin, currentCoin, 1);
			gemsLabel.GetComponent<NumberAnimator> ().StartAnim (priorGems, currentGems, 1);
			isRefresh = false;

			priorCoin = currentCoin;
			priorGems = currentGems;
		}
	}

	void RefreshResourceLabel(){
		isRefresh = true;
		if(TempleData.Instance.GetPlayerReceourcesDict() == null){
			
			coinLabel.text = string.Empty + 0;
			gemsLabel.text = string.Empty + 0;
		}
		else{
			currentCoin = TempleData.Instance.GetPlayerReceourcesDict () [PlayerResource.coinName];
			currentGems = TempleData.Instance.GetPlayerReceourcesDict () [PlayerResource.GemName];
		}
		
	}

	/// <summary>
	/// Unsubscribing keeps the singleton's event from calling into this component after it is
	/// destroyed.
	/// </summary>
	void OnDestroy(){
		//destory event
		TempleData.Instance.resourceChanged -= RefreshResourceLabel;	
	}

	/// <summary>
	/// Only the gem button sends an analytics event; any button name other than the two checked
	/// does nothing.
	/// </summary>
	void ClickAddResourceButton(GameObject button){
		
		
		UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
		if (button.name.Equals ("Button_AddGem")) {

			StoreManager.Instance.ShowDialog(uiCamera, null, StoreDialogMgr.StoreTabEnum.Gem);

			try
			{

				var dict = new System.Collections.Generic.Dictionary<string, string>();
				dict.Add("st1", "IAP");
				dict.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
			
				KontagentBinding.customEvent(GetType().Name, dict);
			}
			catch (System.Exception e)
			{
				Debug.Log(e.ToString());
			}

		} else if (button.name.Equals ("Button_AddCoin")) {
			StoreManager.Instance.ShowDialog(uiCamera, null, StoreDialogMgr.StoreTabEnum.Coin);
		}
	}
}
