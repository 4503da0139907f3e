/*
 * Drives the section unlock dialog. Show reads the player's key progress, picks either a plain
 * unlock button or a buy-with-gems button, and prices the missing keys. A click then unlocks by
 * one of three routes, chosen by PayCode.SwitchOnPay, tutorial completion and
 * ServerManager.cooperatorID: an external billing call whose answer arrives in OnBillingResult, a
 * direct unlock, or a gem purchase. Each successful route increments
 * LevelConfigTable.hasUnlockedSection, writes it to the database and calls UnlockCommonPart to
 * refresh the world map and close the popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SectionUnLockDialogController : MonoBehaviour
{
    /// <summary>
    /// Potion id whose costGem price is charged per missing key.
    /// </summary>
    public const int keyPotionId = 9001;

    public UISlider progressSlider;
    public UILabel progressLabel;

    public UIButton cancelButton;
    public UIButton unlockButton;
    public UIButton unlockByGemsButton;
    public UILabel unlockByGemsButtonCostLabel;

    private PotionTable potionTable;
    /// <summary>
    /// Price computed by Show and charged by UnlockByGemsButtonOnClickHandle, so Show must run
    /// before that button is clicked.
    /// </summary>
    private int costGems;
    //缺少的钥匙数量
    private int lackKeys;


    /// <summary>
    /// Set true by UnLockDialog and by the fall-through path of UnlockButtonOnClickHandle. The
    /// direct unlocks inside UnlockByGemsButtonOnClickHandle leave it unchanged.
    /// </summary>
    public static bool sectionUnlockState = false;

    public void Show(PotionTable potionTable)
    {
        // Fill ratio of collected to needed keys; for example, 3 of 5 gives 0.6. The float casts
        // avoid integer division, which would give 0.
        progressSlider.value = (float)SectionLockView.totalKey / (float)SectionLockView.needKey;

        EventDelegate.Add(cancelButton.onClick, CancelButtonOnClickHandle);
        EventDelegate.Add(unlockButton.onClick, UnlockButtonOnClickHandle);
        EventDelegate.Add(unlockByGemsButton.onClick, UnlockByGemsButtonOnClickHandle);

        if (SectionLockView.totalKey >= SectionLockView.needKey)
        {
            unlockButton.gameObject.SetActive(true);
            unlockByGemsButton.gameObject.SetActive(false);

            progressLabel.text = TextLocalization.GetText("UI_Enough_Material_String", SectionLockView.totalKey, SectionLockView.needKey);
        }
        else
        {
            unlockButton.gameObject.SetActive(false);
            unlockByGemsButton.gameObject.SetActive(true);

            // Once any section is unlocked, only the shortfall is priced; before that, the full
            // needKey is charged regardless of keys held. With needKey 5, totalKey 2 and a key
            // price of 10 gems, that is 30 gems versus 50.
            if (LevelConfigTable.hasUnlockedSection > 0)
            {
                lackKeys = SectionLockView.needKey - SectionLockView.totalKey;
                costGems = potionTable.GetPotionByID(keyPotionId).costGem * lackKeys;
            }
            else
            {
                lackKeys = SectionLockView.needKey;
                costGems = potionTable.GetPotionByID(keyPotionId).costGem * SectionLockView.needKey;
            }

            unlockByGemsButtonCostLabel.text = costGems.ToString();
            progressLabel.text = TextLocalization.GetText("UI_Lack_Material_String", SectionLockView.totalKey, SectionLockView.needKey);

            // For cooperatorID "7" the label shows a PaymentTable price instead of the gem count,
            // and the Sprite child of the button is hidden.
            if (ServerManager.cooperatorID == "7")
            {
                PaymentTable paymentTable = Configurations.getTableByTableType<PaymentTable>();
                unlockByGemsButtonCostLabel.text = paymentTable.RMBPriceFormat(PaymentType.Section);
                unlockByGemsButton.transform.Find("Sprite").GetComponent<UISprite>().enabled = false;
            }
        }
    }

    void CancelButtonOnClickHandle()
    {
        PopupLayer.Instance.CloseAllModelViews();
    }

    void UnlockButtonOnClickHandle()
    {
        // With payment enabled and all tutorials done, cooperatorIDs "7", "8" and "9" hand off to
        // a billing call that names this object and OnBillingResult for the reply, then return.
        // Any other ID falls through to the direct unlock below. With payment off or tutorials
        // unfinished, UnLockDialog runs at once.
        if (PayCode.SwitchOnPay && TutorialManager.IsCompleteAllTutorial())
        {
            if (ServerManager.cooperatorID == "7")
            {
				CmBillingAndroid.Instance.DoBilling(true, true, PayCode.SectionUnLockDialogController_Y,
				                                    string.Empty, this.gameObject.name, "OnBillingResult");
                return;
            }

            if (ServerManager.cooperatorID == "8")
            {
				UniPayBillingAndroid.Instance.DoBilling(PayCode.SectionUnLockDialogController_L,
				                                        this.gameObject.name, "OnBillingResult");
                return;
            }
            else if (ServerManager.cooperatorID == "9")
            {
				DxBillingAndroid.Instance.DoBilling(PayCode.SectionUnLockDialogController_D, 
				                                    this.gameObject.name, "OnBillingResult");
                return;
            }
        }
        else
        {
            UnLockDialog();
            return;
        }

        DataBaseManager.instance.OpenDB ();

        LevelConfigTable.hasUnlockedSection++;

        DataBaseManager.instance.UpdateTaskTable (1, LevelConfigTable.hasUnlockedSection.ToString ());

        DataBaseManager.instance.CloseDB ();

        sectionUnlockState = true;

        UnlockCommonPart ();
    }

    void OnBillingResult(string result)
    {
        if (ServerManager.cooperatorID == "7")
        {
            // For cooperatorID "7" the result holds fields separated by '|', and the second one is
            // the code, so "a|1" yields "1".
            string[] args = result.Split('|');
            result = args[1];
        }

        Debug.Log (ServerManager.cooperatorID + "  BillingResult:" + result);

        // Only code "1" unlocks; any other result is only logged and the dialog stays open.
        switch (result)
        {
            case "1":
                UnLockDialog();
                break;
		}
	}

	/// <summary>
	/// Persists the new unlock count between OpenDB and CloseDB, sets sectionUnlockState and
	/// refreshes the map.
	/// </summary>
	private void UnLockDialog()
	{
		DataBaseManager.instance.OpenDB ();
		
		LevelConfigTable.hasUnlockedSection++;
		
		DataBaseManager.instance.UpdateTaskTable (1, LevelConfigTable.hasUnlockedSection.ToString ());
		
		DataBaseManager.instance.CloseDB ();
		
        sectionUnlockState = true;

		UnlockCommonPart ();
	}



	private void UnlockByGemsButtonOnClickHandle ()
	{
		// cooperatorID "7" never spends gems here. It bills externally when payment is on and
		// tutorials are done; otherwise it unlocks at no cost.
		if (ServerManager.cooperatorID == "7") {
			
			if (PayCode.SwitchOnPay && TutorialManager.IsCompleteAllTutorial()) {
				CmBillingAndroid.Instance.DoBilling(true, true, PayCode.SectionUnLockDialogController_Y,
				                                    string.Empty, this.gameObject.name, "OnBillingResult");
				return;
			}
			
			DataBaseManager.instance.OpenDB ();
			
			LevelConfigTable.hasUnlockedSection++;
			
			DataBaseManager.instance.UpdateTaskTable (1, LevelConfigTable.hasUnlockedSection.ToString ());
			
			DataBaseManager.instance.CloseDB ();
			
			UnlockCommonPart ();
			return;
			
		}
		
		// costGems comes from the last Show call; CostResource checks and deducts it in one step.
		if (TempleData.Instance.CostResource (StoreType.Gem, costGems)) {
			DataBaseManager.instance.OpenDB ();
			
			LevelConfigTable.hasUnlockedSection++;
			
			DataBaseManager.instance.UpdateTaskTable (1, LevelConfigTable.hasUnlockedSection.ToString ());
			
			DataBaseManager.instance.CloseDB ();
			
			#region Kontagent SDK
			try {

				Dictionary<string, string> argsDic = new Dictionary<string, string> ();
				
				argsDic.Add ("st1", "ECO");
				argsDic.Add ("st2", "HC_SINK");

				argsDic.Add ("st3", 
				            (TempleData.Instance.GetCostGems () <= 0)
					? "NONPAYER" : "PAYER");
				LevelConfigTable levelConfigTable 
					= (LevelConfigTable)Configurations.Instance.GetTabelByTabelType (ConfigType.LevelConfig);
				argsDic.Add ("l", levelConfigTable.maxUnlockMapLevel.ToString ());
				argsDic.Add ("v", costGems.ToString ());
				
				string eventName = "BuyKey";

				string data = "{" +
							"\"eco_type\":\"BuyKey\"" +
							"}";
				argsDic.Add ("data", data);

				KontagentBinding.customEvent (eventName, argsDic);
			} catch (Exception e) {
				Debug.Log (e.ToString ());
			}
			#endregion Kontagent SDK
			
			// Reports lackKeys keys bought at an average price per key; for example, 30 gems for 3
			// keys gives 10.0. The 1.0 factor forces floating-point division.
			DataAnalysisManager.Instance.OnItemPurchase ("Key", lackKeys, costGems * 1.0 / lackKeys);
			
			UnlockCommonPart ();
		} else {
            PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
		}
	}

	/// <summary>
	/// Shared tail of every unlock. It sets the tutorial preference to 2, rebuilds sections and
	/// level buttons on the scene's WorldMapController, which must exist, and closes every modal
	/// popup.
	/// </summary>
	private void UnlockCommonPart ()
	{
		PlayerPrefs.SetInt ("Tutorial_Play_1stMap_Win", 2);

		WorldMapController worldMapController = FindObjectOfType (typeof(WorldMapController)) as WorldMapController;
		worldMapController.InitSection ();
		worldMapController.InitLevelButtons ();

		PopupLayer.Instance.CloseAllModelViews ();
	}
}
