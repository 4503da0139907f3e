/*
 * Runs the in-game store. ShowDialog opens the store popup and loads an item table, and
 * PurchaseItem checks and deducts coins or gems, adds the bought items to the saved tables and
 * shows the success or failure dialog. The dialog manager and the table are kept from ShowDialog
 * until OnCloseButtonClick clears them, so SetStoreTab, SetStoreItems and PurchaseItem need the
 * store to be open. Gem-priced items pass through PurchaseItem twice, and the gem confirmation
 * dialog starts the second pass.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store 商店
/// 玩家游戏币、宝石的充值商城
/// </summary>
public class StoreManager : MonoBehaviour
{
	private static StoreManager instance;

	voidDelegate onClose;
	private StoreDialogMgr csDlgMgr;			// the store UI manager
	private StoreItemListTable usedTable;		// the store item config table currently in use

	private StoreItem curPurchaseItem;			// current store item waiting for purchase
	private bool isCostGemConfirmed;			// the confirm dialog of spending gems has valid confirmation
	private string itemCostName;

	/// <summary>
	/// Looks up a scene object named StoreManager, creates one that survives scene loads if none
	/// exists, and caches its component.
	/// </summary>
	public static StoreManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject manager = GameObject.Find("StoreManager");
				if (manager == null)
				{
					manager = new GameObject("StoreManager");
					manager.name = "StoreManager";
					DontDestroyOnLoad(manager);
					
					manager.AddComponent<StoreManager>();
				}
				
				instance = manager.GetComponent<StoreManager>();
			}
			
			return instance;
		}
	}

	// Use this for initialization
	void Start ()
	{	
	}

	public void ShowDialog(UICamera uiCamera, voidDelegate closeRecviver, StoreDialogMgr.StoreTabEnum defaultTab = StoreDialogMgr.StoreTabEnum.Potion)
	{
		GameObject dialog = Instantiate(Resources.Load(Const.StoreDialogPath + Const.StoreDialogName)) as GameObject;
		PopupLayer.Instance.PopupModelView(uiCamera, dialog.transform, true);

		StoreDialogMgr uiMgr = dialog.GetComponent<StoreDialogMgr>();
		csDlgMgr = uiMgr;
		uiMgr.currentTab = defaultTab;
		uiMgr.onCloseBtnClick = OnCloseButtonClick;
		// The receiver is replaced, not added to, so only the last caller of ShowDialog is told
		// when the store closes.
		onClose = closeRecviver;
	
		// init the store items display
		SetStoreItems(null);
	}
	
	// set the store tab to which type of items user expects to purchase
	public void SetStoreTab(StoreDialogMgr.StoreTabEnum tab)
	{
		csDlgMgr.currentTab = tab;
	}

	// set the store items to display
	public void SetStoreItems(StoreItemListTable table = null)
	{
		if (table == null)
		{
			// use the default store table if no special config is needed
			table = (StoreItemListTable)Configurations.Instance.GetTabelByTabelType(ConfigType.StoreItemListTable);
		}

		// Kept so that PurchaseItem looks up positions in the same table the dialog shows.
		usedTable = table;
		csDlgMgr.UpdateItemList(table);
		csDlgMgr.UpdatePackageList();
	}
	
	public void OnCloseButtonClick()
	{
		PopupLayer.Instance.ClosePopupModelView();
		csDlgMgr = null;
		usedTable = null;

		if( onClose != null )
			onClose();
	}

	// get the user's own number of the item
	public int GetItemOwn(string itemType, int itemID)
	{
		// Unknown item types, and Potion or Bomb IDs missing from their table, give 0.
		int ownNum = 0;

		switch(itemType)
		{
			case "Potion":
				PotionTable potionTable = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
				Potion potion = potionTable.GetPotionByID(itemID);
				if( potion != null )
					ownNum = potion.own;
				break;
			case "Bomb":
				BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
				Bomb bomb = bombTable.GetBombByID(itemID);
				if( bomb != null )
					ownNum = bomb.own;
				break;
			case "Gem":
				ownNum = TempleData.Instance.GetGems();
				break;
			case "Coin":
				ownNum = TempleData.Instance.GetCoins();
				break;
		}

		return ownNum;
	}

	public void PurchaseItem(int positionID)
	{
		// get the item config data
		StoreItem purchaseItem = usedTable.GetStoreItem(positionID);

		Debug.LogWarning("Buy - " + purchaseItem.itemName + " - " + positionID);

	    // gem package
	    if (purchaseItem.itemType == "Gem")
	    {
	        // Gem packages go to the gem-buying panel and skip all the currency checks below.
	        csDlgMgr.csBuyGems.BuyGems(positionID);
	        return;
	    }

		// try to purchase now
		bool succ = false;

		// 指定要消耗的货币类型及数量
		int costNum = (int)purchaseItem.costNum;
		int haveNum = 0;
		switch(purchaseItem.costName)
		{
			case "Coin":
				haveNum = TempleData.Instance.GetCoins();
				break;
			case "Gem":
				haveNum = TempleData.Instance.GetGems();
				break;
			default:
				// Items priced in anything other than Coin or Gem are ignored without a message.
				return;
		}

		// 货币不足，购买失败
		if( haveNum < costNum )
		{
			// Remembered so that OnFailedDlg, called when the failure dialog closes, can switch to
			// the tab of the missing currency.
			itemCostName = purchaseItem.costName;
			csDlgMgr.ShowFailedDlg(purchaseItem.costSpriteName, costNum, haveNum, OnFailedDlg);
			return;
		}

		switch(purchaseItem.costName)
		{
			case "Coin":
				// 扣钱
				if( ! TempleData.Instance.CostResource(StoreType.Coin, costNum) )
				{
					OutLog.Instance.LogError("Deduct Coin failed !");
					return;
				}
				break;
			case "Gem":
				if( ! TempleData.Instance.IsEnoughResource(StoreType.Gem, costNum) )
				{
					// 扣钱失败
					OutLog.Instance.LogError("Deduct Gem failed !");
					return;
				}
				else
				{
					// 准备购买需要钻石的商品时，弹出Confirm窗口
					if( isCostGemConfirmed )
					{
						// The flag is cleared before deducting, so the next gem purchase asks for
						// confirmation again.
						isCostGemConfirmed = false;

						if( ! TempleData.Instance.CostResource(StoreType.Gem, costNum) )
						{
							OutLog.Instance.LogError("Deduct Gem failed !");
							return;
						}
					}
					else
					{
						// First pass: nothing is deducted yet. The item is saved, and
						// OnGemConfirmation calls PurchaseItem again with its position if the
						// player accepts.
						curPurchaseItem = purchaseItem;
						Popup_UseGemConfirmDlg.PopupDialog(costNum, "purchase it", OnGemConfirmation);
						return;
					}
				}
				break;
			default:
				return;
		}
	
		// 增加物品数量
		DataBaseManager.instance.OpenDB();
		// New totals are the current count plus the pack size; for example, owning 3 potions and
		// buying a pack of 5 saves 8.
		switch(purchaseItem.itemType)
		{
			case "Potion":
				PotionTable potionTable = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
				potionTable.SavePotion(purchaseItem.itemID, this.GetItemOwn(purchaseItem.itemType, purchaseItem.itemID) + purchaseItem.itemNum, true);
				// Analytics gets the per-unit price costNum / itemNum, so a cost of 100 for a pack
				// of 5 reports 20.
				succ = true;
				
				// 道具点相关
				DataAnalysisManager.Instance.OnItemPurchase("Item_" + purchaseItem.itemID, purchaseItem.itemNum, purchaseItem.costNum / purchaseItem.itemNum);
				break;
			case "Bomb":
				BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
				bombTable.SaveBomb(purchaseItem.itemID, this.GetItemOwn(purchaseItem.itemType, purchaseItem.itemID) + purchaseItem.itemNum, true);
				succ = true;
				
				// 道具点相关
				DataAnalysisManager.Instance.OnItemPurchase("Item_" + purchaseItem.itemID, purchaseItem.itemNum, purchaseItem.costNum / purchaseItem.itemNum);
				break;
			case "Coin":
				// Coin packs are added to TempleData directly and leave succ false.
				TempleData.Instance.AddResource(StoreType.Coin, purchaseItem.itemNum, true);
				
				// 道具点相关
				DataAnalysisManager.Instance.OnItemPurchase("Coin_" + purchaseItem.itemNum, 1, purchaseItem.costNum);
				break;
			default:
				OutLog.Instance.LogError("Store item add error !");
				break;
		}
		DataBaseManager.instance.CloseDB();

		// purchase successfully
		csDlgMgr.ShowSuccessDlg();
		
		// Only the Potion and Bomb branches set succ, so only those purchases send the custom
		// analytics event below.
		if( succ )
		{
		    // record the analysis info
		    try
		    {
		        Dictionary<string, string> eventParams = new Dictionary<string, string>();
		        eventParams.Add("st1", "ECO");
		        // HC_SINK marks gem spending and SC_SINK coin spending, and st3 is PAYER when
		        // GetCostGems is above zero.
		        eventParams.Add("st2", purchaseItem.costName == "Gem" ? "HC_SINK" : "SC_SINK");
		        eventParams.Add("st3", TempleData.Instance.GetCostGems() > 0 ? "PAYER" : "NONPAYER");
		        LevelConfigTable levelTable = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
		        eventParams.Add("l", levelTable.maxUnlockMapLevel.ToString());
		        eventParams.Add("v", purchaseItem.itemNum.ToString());
		        eventParams.Add("data", "{\"eco_type\":\"BuyItem\"}");
		        KontagentBinding.customEvent("BuyItem" + purchaseItem.itemID, eventParams);
		    }
		    catch (System.Exception e)
		    {
		        // Analytics errors are only logged, so they cannot interrupt a purchase that has
		        // already been saved.
		        Debug.Log(e.ToString());
		    }
		}
	}

	/// <summary>
	/// Declining leaves the flag false and charges nothing.
	/// </summary>
	private void OnGemConfirmation(bool isOK)
	{
		if( isOK )
		{
			isCostGemConfirmed = true;
			this.PurchaseItem(curPurchaseItem.positionID);
		}
	}

	/// <summary>
	/// On OK, switches the open store to the tab that sells the currency recorded in itemCostName;
	/// Cancel does nothing.
	/// </summary>
	private void OnFailedDlg(bool result)
	{
		if( result )
		{
			switch (itemCostName)
			{
			case "Coin":
				csDlgMgr.SetCurrentTab(StoreDialogMgr.StoreTabEnum.Coin);
				break;
			case "Gem":
				csDlgMgr.SetCurrentTab(StoreDialogMgr.StoreTabEnum.Gem);
				break;
			default:
				break;
			}
		}
	}

}
