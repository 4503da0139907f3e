/*
 * Runs the store dialog: tab buttons switch which tab content is shown, and tab contents raise
 * purchase and info events. This class sends those events to StoreManager, or for the package tab
 * to its own purchase flow that spends coins or gems and grants rewards. UpdateItemList fills the
 * item tabs from a StoreItemListTable and must run before item info is requested, because
 * OnShowInfo reads the table it stores. A double-coins button is shown or hidden from a platform
 * flag plus a PlayerPrefs value, refreshed by static events subscribed in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreDialogMgr : MonoBehaviour {
	/// <summary>
	/// 弹出物品信息对话框
	/// </summary>
	[SerializeField]
	StoreItemInfoWindowMgr csItemInfo;
	[SerializeField]
	Store_BuySuccessDlg csBuySuccDlg;
	[SerializeField]
	Store_BuyFailedDlg	csBuyFailDlg;
	
	public GameObject tabContents;
	
	[SerializeField]
	StoreTabButton[] csTabBtns;
	[SerializeField]
	StoreTabMgr[] csTabMgrs;

	[SerializeField]
	GameObject	obj_CloseButton;

	/// <summary>
	/// These ints are compared with StoreTabMgr.tabID and StoreTabButton.tab, so they must match
	/// the IDs those components hold.
	/// </summary>
	public enum StoreTabEnum {
		Potion	= 1,
		Bomb	= 2,
		Gem		= 3,
		Coin	= 4,
		Package	= 5,
	}
	
	public StoreBuyGems	csBuyGems = null;
	
	public voidDelegate onCloseBtnClick = null;

	[SerializeField]
	UIScrollBar scrollBar_TabContent;
	
	/// <summary>
	/// Starts at -1 so the first OnTabChange call always takes effect, whichever tab it names;
	/// until then currentTab casts -1, which has no named member.
	/// </summary>
	int currTab = -1;
	StoreItemListTable usedTable = null;
	
	/// <summary>
	/// Setting goes through OnTabChange, so assigning the tab that is already current does nothing.
	/// </summary>
	public StoreTabEnum currentTab {
		get {
			return (StoreTabEnum)currTab;
		}
		set {
			OnTabChange((int)value);
		}
	}
	
	//////////////////////////////////////////
	//  double coins start
	public GameObject doubleCoinsButton;
	public GameObject getFreeGemsButton;
	/// <summary>
	/// Sets the button's visibility once now, then again whenever a purchase or ad-control event
	/// reports a double-coins change.
	/// </summary>
	void Awake()
	{
		UIEventListener.Get(doubleCoinsButton).onClick = buyDoubleCoins;
		checkDoubleCoinsButtonVisibility();
		
		ServerManager.doubleCoinsPurchaseCallBack += checkDoubleCoinsButtonVisibility;
		BackRemoveAdControl.doubleCoinsCallBack += checkDoubleCoinsButtonVisibility;
		StoreBuyGems.getDoubleCoinsPriceEvent += SetDoubleCoinsPrice;
	}
	
	/// <summary>
	/// The events are static and outlive this object, so the handlers are removed here; otherwise
	/// they would still be invoked after destruction.
	/// </summary>
	void OnDestroy()
	{
		ServerManager.doubleCoinsPurchaseCallBack -= checkDoubleCoinsButtonVisibility;
		BackRemoveAdControl.doubleCoinsCallBack -= checkDoubleCoinsButtonVisibility;
		StoreBuyGems.getDoubleCoinsPriceEvent -= SetDoubleCoinsPrice;
	}
	
	/// <summary>
	/// True only when the platform flag and the stored flag are both set; on any other platform the
	/// saved value is ignored.
	/// </summary>
	public static bool isDoubleCoins
	{
		get
		{
			return ServerManager.isQualaNexPlatform && haveDoubleCoinsPlayerpref;
		}
	}
	
	/// <summary>
	/// Stored as an int under "doubleCoins": 1 for true, 0 for false. Any nonzero value reads as
	/// true, and a missing key reads as false.
	/// </summary>
	public static bool haveDoubleCoinsPlayerpref
	{
		get
		{
			return PlayerPrefs.GetInt("doubleCoins", 0) != 0;
		}
		
		set
		{
			PlayerPrefs.SetInt("doubleCoins", value ? 1 : 0);
		}
	}
	
	/// <summary>
	/// The button is offered only on that platform and only while double coins is not yet owned;
	/// everywhere else it stays hidden.
	/// </summary>
	void checkDoubleCoinsButtonVisibility()
	{
		if (ServerManager.isQualaNexPlatform)
		{
			doubleCoinsButton.SetActive(!haveDoubleCoinsPlayerpref);
		}
		else
		{
			doubleCoinsButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Writes the currency, a space, then the price into the label of the child named price; for
	/// example, "USD" and "0.99" give "USD 0.99".
	/// </summary>
	void SetDoubleCoinsPrice(string price, string currencyType)
	{
		UILabel priceLabel = doubleCoinsButton.transform.Find("price").GetComponent<UILabel>();
       	if(priceLabel != null)
       	{
            priceLabel.text = currencyType + " " + price;
        }
	}
	
	/// <summary>
	/// The purchase itself is handled by the BackRemoveAdControl found among this object's
	/// children.
	/// </summary>
	void buyDoubleCoins(GameObject go)
	{
		BackRemoveAdControl csremoveADControl = GetComponentInChildren<BackRemoveAdControl>();
		csremoveADControl.OnDoubleCoinsButtonClick();
	}
	//double coins end
	//////////////////////////////////////////

	// Use this for initialization
	void Start () {
		// Wires each tab button to switch tabs, and each tab content to the purchase and info
		// handlers.
		foreach (StoreTabButton btn in csTabBtns) {
			btn.onTabBtnClick += this.OnTabChange;
		}
		
		foreach (StoreTabMgr content in csTabMgrs) {
			if (content.tabID != (int)StoreTabEnum.Package) {
				content.onPurchase += this.OnPurchase;
				content.onShowInfo += this.OnShowInfo;
			} else {
				// Plain assignment replaces any handlers already on the package tab, so only the
				// package-specific purchase and info paths run for it.
				content.onPurchase = this.OnPurchasePackage;
				content.onShowInfo = this.OnShowPackageInfo;
			}
		}

		UIEventListener.Get(obj_CloseButton).onClick += this.OnCloseBtnClick;
	}

	int temp=0;
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Q))
		{
			currentTab=(StoreTabEnum)(temp++%4);
			Debug.LogWarning(currentTab);
		}
		if(Input.GetKeyDown(KeyCode.S))
		{
			csItemInfo.Show("ttt","ddddddddddddddddddddddddd",15);
		}
	}
	
	/// <summary>
	/// Shows only the content whose tabID equals tab, highlights only the matching button and
	/// resets the tab scroll bar to 0; a repeat of the current tab is ignored.
	/// </summary>
	void OnTabChange(int tab) {
		if (tab != currTab) {
			foreach (StoreTabMgr content in csTabMgrs) {
				content.Show(content.tabID == tab);
			}
			foreach (StoreTabButton btn in csTabBtns) {
				btn.SetHighLight((int)btn.tab == tab);
			}
			currTab = tab;
			scrollBar_TabContent.value=0.0f;
		}
	}
	
	/// <summary>
	/// Regular items are bought by position ID through StoreManager; the result is not handled
	/// here.
	/// </summary>
	void OnPurchase(int positionID) {
		Debug.LogWarning("Will purchase - " + positionID.ToString());
		MKDebug.LogNGUI("Will purchase - " + positionID.ToString());
		StoreManager.Instance.PurchaseItem(positionID);
		
	}

	/// <summary>
	/// Buys a package straight from the player's coins or gems. A gem cost takes two passes: the
	/// first stores the item and shows a confirmation, then OnGemConfirmation calls back in with
	/// isCostGemConfirmed set so the second pass deducts. With enough funds the player gets the
	/// rewards, an optional purchase record, the success dialog and a refreshed package list; with
	/// too few, the failed dialog.
	/// </summary>
	void OnPurchasePackage(int packageID) {
		PackageTable pkgTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PackageTable) as PackageTable;
		PackageItem pkgItem = pkgTable.getPackageItem(packageID);

		// On this platform package purchase stops here and nothing is spent.
		if (ServerManager.isFeiLiuPlatform) {
			return;
		}

		// The int cast truncates the float cost, so 99.9 becomes 99. Any currency other than Coin
		// or Gem ends the purchase.
		int costNum = (int)pkgItem.storeItem.costNum;
		int curRes = 0;
		switch (pkgItem.storeItem.costName) {
		case "Coin":
			curRes = TempleData.Instance.GetCoins();
			break;
		case "Gem":
			curRes = TempleData.Instance.GetGems();
			break;
		default:
			return;
		}
		// Example: a cost of 100 coins with 80 owned goes to the else branch and shows need 100,
		// have 80.
		if (curRes >= costNum)
		{
			switch (pkgItem.storeItem.costName) {
			case "Coin":
				if (!TempleData.Instance.CostResource(StoreType.Coin, costNum)) {
					OutLog.Instance.LogError("Deduct Coin failed !");
					return ;
				}
				break;
			case "Gem":
				if (TempleData.Instance.IsEnoughResource(StoreType.Gem, costNum))
				{
					// Cleared before the deduction, so the next gem purchase asks again even if
					// this deduction fails.
					if (isCostGemConfirmed) {
						isCostGemConfirmed = false;
						if (!TempleData.Instance.CostResource(StoreType.Gem, costNum)) {
							OutLog.Instance.LogError("Deduct Gem failed !");
							return ;
						}
					} else {
						curPurchaseItem = pkgItem.storeItem;
						Popup_UseGemConfirmDlg.PopupDialog(costNum, "purchase it", OnGemConfirmation);
						return;
					}
				}
				else
				{
					OutLog.Instance.LogError("Deduct Gem failed !");
					return ;
				}
				break;
			default:
				return;
			}
			
			// Rewards and the purchase record are written between OpenDB and CloseDB.
			DataBaseManager.instance.OpenDB();

			RedeemGiftPanel.AddRewards(pkgItem.contentItems, false);

			// A non-repeatable package leaves a marker such as Package_7_already_Purchase for
			// package 7.
			if (!pkgItem.isRepeatPurchase) {
				DataBaseManager.instance.recordRedeemCode(string.Format("Package_{0}_already_Purchase", packageID));
			}
			DataBaseManager.instance.CloseDB();

			ShowSuccessDlg();
			UpdatePackageList();
		} 
		else 
		{
			// The cost name is copied for the dialog callback, which jumps to the Coin or Gem tab
			// only when it reports true.
			string itemCostName = pkgItem.storeItem.costName;
		    ShowFailedDlg(pkgItem.storeItem.costSpriteName, costNum, curRes, delegate(bool result) {
				if (result) {
					switch (itemCostName) {
					case "Coin":
						SetCurrentTab(StoreTabEnum.Coin);
						break;
					case "Gem":
						SetCurrentTab(StoreTabEnum.Gem);
						break;
					}
				}
			});

		}
	}

	/// <summary>
	/// These two fields hold the pending gem purchase between the confirmation popup and its
	/// callback.
	/// </summary>
	StoreItem	curPurchaseItem;
	bool	isCostGemConfirmed = false;
	/// <summary>
	/// Cancel does nothing and leaves the flag false; OK re-enters OnPurchasePackage with the
	/// stored item's positionID.
	/// </summary>
	void OnGemConfirmation(bool isOK)
	{
		if(isOK)
		{
			isCostGemConfirmed = true;
			OnPurchasePackage(curPurchaseItem.positionID);
		}
	}
	// 关闭按钮点击事件
	void OnCloseBtnClick(GameObject go) {
		
		if (onCloseBtnClick != null) {
			onCloseBtnClick();
		}
	}	
	
	/// <summary>
	/// Reads from the table last passed to UpdateItemList; the owned count comes from StoreManager
	/// by item type and ID.
	/// </summary>
	void OnShowInfo(int positionID) {
		StoreItem item = usedTable.GetStoreItem(positionID);
		csItemInfo.Show(item.itemName, item.itemDesc, StoreManager.Instance.GetItemOwn(item.itemType, item.itemID));
	}

	void OnShowPackageInfo(int packageID) {
		PackageTable pkgTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PackageTable) as PackageTable;
		StoreItem storeItem = pkgTable.getStoreItem(packageID);
		csItemInfo.ShowPackageInfo(storeItem);
	}

	public void SetCurrentTab(StoreTabEnum tab) {
		OnTabChange((int)tab);
	}
	
	/// <summary>
	/// Clears every tab and refills it from table, which is also kept for OnShowInfo. Normally a
	/// tab gets each dictionary item whose tab equals its tabID.
	/// </summary>
	public void UpdateItemList(StoreItemListTable table)
	{
		usedTable = table;
		
		foreach (StoreTabMgr tab in csTabMgrs) {
			tab.ClearAllItems();
			
			// For cooperator "7", tab 3 lists only the payment-table gem entries, and tab 4 lists
			// its regular items followed by the payment-table coin entries priced in RMB. Price
			// and count are written onto the table's own StoreItem objects, so those values stay
			// in table afterwards.
			if(ServerManager.cooperatorID=="7")
			{
				PaymentTable	pay=Configurations.getTableByTableType<PaymentTable>();
				if(tab.tabID==3)//gem tab
				{
					List<PaymentContent>	payGems=pay.getPaymentGemsList();
					foreach(PaymentContent payItem in payGems)
					{
						StoreItem storeItem=table.GetStoreItem(payItem.storeItemID);
						storeItem.costNum=payItem.price;
						storeItem.itemNum=payItem.count;
						tab.AddItem(storeItem);
					}
					continue;
				}
				else if(tab.tabID==4)// coins tab
				{
					foreach(StoreItem tmp in table.GetTabItems(tab.tabID))
					{
						tab.AddItem(tmp);
					}
					List<PaymentContent>	payCoins=pay.getPaymentCoinsList();
					foreach(PaymentContent payItem in payCoins)
					{
						StoreItem	storeItem=table.GetStoreItem(payItem.storeItemID);
						storeItem.costNum=payItem.price;
						storeItem.itemNum=payItem.count;
						storeItem.costName="RMB";
						tab.AddItem(storeItem);
					}
					continue;
				}
			}
			
			foreach (StoreItem item in table.GetStoreItemDic().Values) {
				if (item.tab == tab.tabID) {
					tab.AddItem(item);
				}
			}
		}
	}

	public void UpdatePackageList() {
		PackageTable pkgTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PackageTable) as PackageTable;
		// Uses fixed index 4 (Package 5 minus 1); every package in the table is added, with no
		// filtering here.
		StoreTabMgr tab = csTabMgrs[(int)StoreTabEnum.Package-1];
		tab.ClearAllItems();
		foreach(PackageItem pkgItem in pkgTable.getPackageDict().Values) {
			tab.AddPackageItem(pkgItem);
		}
	}

	public void ShowSuccessDlg()
	{
		csBuySuccDlg.ShowDialog(null);
	}
	
	public void ShowFailedDlg(string iconName, int need, int have, boolDelegate closeRecv)
	{
		csBuyFailDlg.ShowDialog(iconName, need, have, closeRecv);
	}
}
