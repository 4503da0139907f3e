/*
 * Shows this remove-ad button only when the platform flag is set and RemoveAd is not 1. It checks
 * again on ad-plan close events and writes the store price into priceLabel.
 */
using UnityEngine;

public class RemoveAdControl : MonoBehaviour {

	public StoreBuyGems storeBuyGemsCs;
	public UILabel priceLabel;
	// Use this for initialization
	void Awake(){
		Debug.LogWarning("remove1---------------------");
		// Subscribed in Awake so the price handler is attached before Start can deactivate this
		// object.
		StoreBuyGems.adGetPriceEvent += SetPrice;
	}
	void Start () {
		SettingAdPlanAction();
		ServerManager.closeAdPlan += CloseAdPlan;
		
		BackRemoveAdControl.closePlan += CloseAdPlan;
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// Writes the currency, a space, then the price; for example, USD and 0.99 give "USD 0.99".
	/// </summary>
	void SetPrice(string price,string currencyType){
		if(priceLabel != null){
			priceLabel.text = currencyType + " " +  price;
		}
		
	}

	void CloseAdPlan()
	{
		
		SettingAdPlanAction();
	}
	void SettingAdPlanAction()
	{
		if ( ServerManager.isQualaNexPlatform )
		{			
			if( PlayerPrefs.GetInt("RemoveAd") == 1 ){
				gameObject.SetActive(false);
			}else{
				gameObject.SetActive(true);
			}
		} else {
			gameObject.SetActive(false);
		}
	}
	public void CloseGameObj(GameObject planObj){
		planObj.SetActive(false);
	}

	void OnDestroy()
	{
		StoreBuyGems.adGetPriceEvent -= SetPrice;
		ServerManager.closeAdPlan -= CloseAdPlan;
		
		BackRemoveAdControl.closePlan -= CloseAdPlan;

	}


}
