/*
 * Shows or hides this purchase button using the platform flag and the stored purchase state, and
 * sends clicks to StoreBuyGems. Start sets visibility once, then checks it again when
 * ServerManager or closePlan report a closed ad plan, or when a double-coins purchase completes.
 * OnDestroy removes the same handlers.
 */
using UnityEngine;
using System.Collections.Generic;
public class BackRemoveAdControl : MonoBehaviour {

	public GameObject adCloseInfoWindow;
	public StoreBuyGems storeBuyGemsCs;


	private bool adRemoveState;

	private List<StoreKitTransaction> storeKitTransctionList = new List<StoreKitTransaction>();
	
	// Use this for initialization
	void Start () {
		adRemoveState = false;


		SettingAdPlanAction();
		ServerManager.closeAdPlan += CloseAdPlan_;
		closePlan += CloseAdPlan_;
		
		ServerManager.doubleCoinsPurchaseCallBack += SettingAdPlanAction;
	}

	// Update is called once per frame
	void Update () {
		
	}

	
	void CloseAdPlan_()
	{		
		SettingAdPlanAction();
		adCloseInfoWindow.SetActive(true);
	}
	void SettingAdPlanAction()
	{
		// The button stays visible on that platform until RemoveAd is 1 and isDoubleCoins is true;
		// it is hidden on every other platform.
		if ( ServerManager.isQualaNexPlatform )
		{			
			if( PlayerPrefs.GetInt("RemoveAd") == 1 && StoreDialogMgr.isDoubleCoins ){
				gameObject.SetActive(false);
			}else{
				gameObject.SetActive(true);
			}
		} else {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Offers the remove-ad purchase first. Once RemoveAd is nonzero it offers double coins
	/// instead, and it does nothing when both are owned.
	/// </summary>
	public void OnBackRemoveAdClick(){
		
		if(PlayerPrefs.GetInt("RemoveAd") == 0){
			storeBuyGemsCs.BuyGemsRemoveAd();
		}else if(!StoreDialogMgr.isDoubleCoins){
			storeBuyGemsCs.BuyDoubleCoins();
		}
		
	}


	public void OnRemoveAdsButtonClick()
	{	
		storeBuyGemsCs.BuyGemsRemoveAd();
	}
	
	public void OnDoubleCoinsButtonClick()
	{		
		storeBuyGemsCs.BuyDoubleCoins();
	}

	
	void OnDestroy()
	{
		ServerManager.closeAdPlan -= CloseAdPlan_;
		closePlan -= CloseAdPlan_;

		ServerManager.doubleCoinsPurchaseCallBack -= SettingAdPlanAction;

	}

	public static event ClostAdPlanDelegete closePlan;
	public static event DoubleCoinsDelegete doubleCoinsCallBack;

	public delegate void ClostAdPlanDelegete();
	public delegate void DoubleCoinsDelegete();
	

}
