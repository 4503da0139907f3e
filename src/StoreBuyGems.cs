/*
 * Runs the gem store's Google Play in-app purchase flow: it fetches product ids from a server,
 * starts billing, queries prices, rebuilds the gem entries of the store item table, and carries
 * each purchase from server order creation to receipt validation. Control moves through billing
 * callbacks in order: RequestProducts calls GoogleIAB.init, billingSupportedEvent queries skus_A,
 * and queryInventorySucceededEvent applies prices. A buy call then requests an order id,
 * CreateOrderCallBack starts purchaseProduct, and purchaseCompleteAwaitingVerificationEvent
 * records, validates and reports the purchase. Static lists keep the gem items, the remove-ad and
 * double-coin items and the last inventory result across store instances. priceState and buyState
 * gate the steps, and two timeout coroutines mark a stalled request or purchase as failed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DeJson;
using msg.from;
using msg.to;
using com.adjust.sdk;

public class StoreBuyGems : MonoBehaviour {
	public GameObject NoNetworkingBuyGemsWindow;
	/// <summary>
	/// priceLoading is visible while prices are being requested; buyLoading is visible while a
	/// purchase is pending.
	/// </summary>
	public GameObject priceLoading,buyLoading;
	/// <summary>
	/// The grid is shown once prices arrive, the error label when the price request times out, and
	/// failSimpleDlg through ShowBuyGemFailed.
	/// </summary>
	public GameObject gemItemGrid,gemErrorLabel,failSimpleDlg;
    /// <summary>
    /// Moves BeforeRequest to Requesting in RequestProducts, then to RequestSuccess on inventory or
    /// to RequestFail on the 10-second timeout; BuyGems only runs in RequestSuccess.
    /// </summary>
    private PriceStateEnum priceState = PriceStateEnum.BeforeRequest;
    /// <summary>
    /// Set to Buying by the three buy methods and to BuyFail by the failure handlers, the timeout
    /// and BuyLoadingEnd; BuyGems refuses a second purchase while Buying.
    /// </summary>
    private BuyStateEnum buyState = BuyStateEnum.BeforeBuy;
    /// <summary>
    /// Static, so it survives store reopening: filled with the table's "Gem" entries by
    /// RequestProducts, priced by queryInventorySucceededEvent, and read by BuyGems and
    /// CreateOrderCallBack.
    /// </summary>
    static List<StoreItem> gemItems = new List<StoreItem>();
    /// <summary>
    /// Shared remove-ad and double-coin items: GetIAPConfFromServer sets their IAPIDs, and
    /// queryInventorySucceededEvent sets their price, name, description and currency fields.
    /// </summary>
    static StoreItem removeAdItem = new StoreItem();
    static StoreItem doubleCoinsItem=new StoreItem();
    /// <summary>
    /// The order returned by the server for the current purchase; CreateOrderCallBack sets it, and
    /// the verification handler matches it against local order rows.
    /// </summary>
    private CreateOrderToMsg createOrderToMsg = null;
    /// <summary>
    /// Product id of the purchase in progress; CreateOrderCallBack passes it to
    /// GoogleIAB.purchaseProduct.
    /// </summary>
    public static string currIAPID;
    [HideInInspector] public string isInFirstIAPTime;
    public GameObject threeSpeedInfo;
    private string storeitem_name;
    /// <summary>
    /// The storeitem_* fields are filled by the buy methods; the price and count go to the Java
    /// bridge, and the price also goes to Adjust once the purchase completes.
    /// </summary>
    private int storeitem_num = 1;
    private float storeitem_price;
    private string storeitem_id;
    private string storeitem_code;
    public StoreItemListTable storeItemListTb;
    /// <summary>
    /// Display price of the gem pack being bought, passed to Chartboost purchase tracking.
    /// </summary>
    private string chartBoostNeedCurrentBugGemsPrice = string.Empty;

	// Use this for initialization
	void Start () 
    {
        storeItemListTb = ((StoreItemListTable) Configurations.Instance.GetTabelByTabelType(ConfigType.StoreItemListTable));
        //重置进商店的时间
        FlurryAPI.StartTimeEvent (FlurryEvent.EnterShopEvent);
        // Pushes the window forward one frame after it starts.
        StartCoroutine(LaterSetThisPosition());
		// Every handler added here is removed in OnDestroy, so a destroyed store never receives
		// billing callbacks.
		GoogleIABManager.billingSupportedEvent         += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent      += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent  += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent     += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent        += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent           += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent    += consumePurchaseFailedEvent;
		//有缓存时实现读缓存
        if (skusCache.Count > 0)
        {
			// The inventory cache is static, so a reopened store replays the last successful
			// result instead of fetching and querying again.
			queryInventorySucceededEvent (purchasesCache, skusCache);
		}
        else
        {
			// Started by name; the fetch ends by calling RequestProducts.
			StartCoroutine("GetIAPConfFromServer");
        }
	}

    /// <summary>
    /// Product ids sent to queryInventory, filled by GetIAPConfFromServer. It has nine slots; with
    /// cooperator "2" and a ten-entry product_id array, entries 1 to 9 fill slots 0 to 8 exactly.
    /// </summary>
    [HideInInspector]
    string[] skus_A = new string[9];

    void OnDestroy()
    {
		GoogleIABManager.billingSupportedEvent         -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent      -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent  -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent     -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent        -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent           -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent    -= consumePurchaseFailedEvent;
    }
	/// <summary>
	/// Only sets LuckyDrawRewardCtrl's static flag when the store's close button is used.
	/// </summary>
	public void storeclosebutton()
	{
		LuckyDrawRewardCtrl.tutoendgivegift = true;
	}

	/// <summary>
	/// Returns the shared item's IAPID, which is only meaningful after GetIAPConfFromServer has set
	/// it; the inventory handler compares sku ids against it.
	/// </summary>
	public static string getRemoveAdProductID()
	{
        return removeAdItem.IAPID;
	}

    public static string getDoubleCoinProductID()
    {
        return doubleCoinsItem.IAPID;
    }

    List<StoreKitProduct> skProductList = new List<StoreKitProduct>();

	/// <summary>
	/// Starts the billing chain and returns true only when it has begun. It returns false for the
	/// isObsaLiaPlatform case (grid shown without prices), when a request has already started or
	/// finished, or when the table has no gem items.
	/// </summary>
	public bool RequestProducts()
	{
        if (ServerManager.isObsaLiaPlatform)
        {
            gemItemGrid.SetActive(true);
            return false;
        }
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^开始requestproducts请求^^^^^^^^^^^^^^^^^^^^^^^^^^");
        FristIAPFromMsg fristIAPFromMsg = new FristIAPFromMsg();
        string fristIAPFromMsgJSON = Serializer.Serialize(fristIAPFromMsg, false);
        OutLog.Instance.Log("StoreBuyGems-----------------RequestProducts-----------------3-------------priceState:" + priceState.ToString());
		// Only the first call does any work, so repeated calls while requesting or after success
		// do nothing.
		if (priceState != PriceStateEnum.BeforeRequest)
		{
			return false;
		}
        OutLog.Instance.Log("StoreBuyGems-----------------RequestProducts-----------------4");
        // Rebuilds the static gem list from the table each time, so the list never holds stale
        // duplicates.
        gemItems.Clear();
        foreach (StoreItem item  in storeItemListTb.GetStoreItemList())
        {
            if (item.itemType == "Gem")
            {
                gemItems.Add(item);
            }
        }
        OutLog.Instance.Log("StoreBuyGems-----------------RequestProducts-----------------5-------------gemItems.Count:" + gemItems.Count.ToString());
		
        if (gemItems.Count == 0)
		{
			OutLog.Instance.LogError("Product list is empty !");
			return false;
		}
        OutLog.Instance.Log("StoreBuyGems-----------------RequestProducts-----------------6");

        string skus = gemItems[0].IAPID;
		for (int i=1; i<gemItems.Count; i++)
		{
			skus += ","+gemItems[i].IAPID;
            Debug.Log("gemItems.id----------------------"+gemItems[i].positionID);
		}
		
		// Marks the request as started before the timeout runs, so DoProductWait can tell whether
		// an answer arrived within 10 seconds.
		priceState = PriceStateEnum.Requesting;
		Debug.LogWarning("Start request for products list");
		priceLoading.SetActive(true);
		StartCoroutine(DoProductWait(10));

        string publicKey = string.Empty;
        // The billing key depends on the cooperator id; any id other than "2" or "5" passes an
        // empty key to init.
        if (ServerManager.cooperatorID == "2")
        {
            publicKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER_2"; 
        }
        else if (ServerManager.cooperatorID == "5")
        {
           publicKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER_5";
        }

        //为内购初始化key
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^初始化KEY^^^^^^^^^^^^^^^^^^^^^^^^^^");
        ServerManager.Instance.InitCenterServer();
        // Billing replies asynchronously through billingSupportedEvent or
        // billingNotSupportedEvent.
        GoogleIAB.init(publicKey);
		return true;
	}
    /// <summary>
    /// JSON shape of the product id config for cooperator "2"; the field name must match the JSON
    /// key for the Deserializer.
    /// </summary>
    class GetIAPConfFromServerData
    {
        public string[] product_id = null;
    }

    // 服务器
    IEnumerator GetIAPConfFromServer()
    {
		// Fetches the product id list, fills skus_A and the two special items' IAPIDs by
		// cooperator, and then always calls RequestProducts, even for other cooperator ids, where
		// skus_A is left unchanged.
		priceLoading.SetActive(true);
        OutLog.Instance.printf(new object[] { "StoreBuyGems-----------------RequestProducts-----------------ServerManager.getIAPConfUrl:" + ServerManager.getIAPConfUrl});

        WWW www = new WWW(ServerManager.getIAPConfUrl);
        yield return www;

        OutLog.Instance.printf(new object[] { "StoreBuyGems-----------------RequestProducts-----------------www.text:" + www.text });

        // Entry 0 is skipped. The last two entries are the double-coin and remove-ad ids, and both
        // are also queried. With 10 entries: 1-7 go to slots 0-6, 8 is double coins in slot 7, and
        // 9 is remove-ad in slot 8.
        if (ServerManager.cooperatorID == "2")
        {
            Deserializer dp = new Deserializer();
            GetIAPConfFromServerData data = dp.Deserialize<GetIAPConfFromServerData>(www.text);
            for (int i = 1; i < data.product_id.Length; i++)
            {

                if (i < data.product_id.Length - 2)
                {
                    skus_A[i - 1] = data.product_id[i];
                }
                else if (i == data.product_id.Length - 2)
                {
                    doubleCoinsItem.IAPID = data.product_id[i];
                    skus_A[i - 1] = data.product_id[i];
                }
                else if (i == data.product_id.Length - 1)
                {
                    removeAdItem.IAPID = data.product_id[i];
                    skus_A[i - 1] = data.product_id[i];

                }
            }
        }
        else if (ServerManager.cooperatorID == "5")
        {
           
            // Here only the last entry is special: it becomes the remove-ad id and is not put into
            // skus_A. With 10 entries, 1-8 fill slots 0-7 and entry 9 sets removeAdItem.IAPID.
            Deserializer dp = new Deserializer();
            IAPINFO data = dp.Deserialize<IAPINFO>(www.text);
            for (int i = 1; i < data.google.product_id.Length; i++)
            {
                if (i < data.google.product_id.Length - 1)
                {
                    skus_A[i - 1] = data.google.product_id[i];
                }
                else
                {
                    removeAdItem.IAPID = data.google.product_id[i];
                }
               
            }
        
        }

        // Uses the ids just stored; if priceState has already left BeforeRequest, this call
        // returns at once.
        RequestProducts();
    }

    /// <summary>
    /// JSON shape for cooperator "5": a google object holding product_id and gold arrays; only
    /// product_id is read here.
    /// </summary>
    public class IAPGoogleInfo
    {
        public string[] product_id = null;
        public int[] gold = null;
    }

    public class IAPINFO
    {
        public IAPGoogleInfo google = null;
    }

	/// <summary>
	/// Billing is ready, so the prices and owned purchases for every id in skus_A are requested;
	/// the answer arrives in queryInventorySucceededEvent or queryInventoryFailedEvent.
	/// </summary>
	private void billingSupportedEvent()
	{
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^初始化KEY成功^^^^^^^^^^^^^^^^^^^^^^^^^^");
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^获取商品列表^^^^^^^^^^^^^^^^^^^^^^^^^^");

        GoogleIAB.queryInventory(skus_A);
	}
	
	/// <summary>
	/// Only logs; priceState stays Requesting until DoProductWait marks it failed after the
	/// timeout.
	/// </summary>
	private void billingNotSupportedEvent(string error)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^初始化KEY失败^^^^^^^^^^^^^^^^^^^^^^^^^^^^error is:" + error);
	}
	
	/// <summary>
	/// Only logs, so the 10-second timeout is what finally shows the error label.
	/// </summary>
	private void queryInventoryFailedEvent(string error)
	{
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^获取商品列表失败^^^^^^^^^^^^^^^^^^^^^^^^^^^error is:" + error);
	}
	
	/// <summary>
	/// Price-request timeout: after `time` seconds, a request still in Requesting becomes
	/// RequestFail, with the grid hidden and the error shown. A later successful answer still
	/// overwrites this state, because the success path sets it unconditionally.
	/// </summary>
	private IEnumerator DoProductWait(float time)
	{
		yield return new WaitForSeconds(time);
		if (priceState == PriceStateEnum.Requesting)
		{
			Debug.LogWarning("Store items price request time out !");
			priceState = PriceStateEnum.RequestFail;
			gemErrorLabel.SetActive(true);
			gemItemGrid.SetActive(false);
			priceLoading.SetActive(false);
		}
	}

    /// <summary>
    /// Callbacks that receive the raw price string of the remove-ad or double-coin product; the
    /// currency argument is always empty in this file.
    /// </summary>
    public delegate void adGetPriceDelegate(string price, string currencyType);
    public delegate void getDoubleCoinsPriceDelegate(string price, string currencyType);
    private static adGetPriceDelegate agu;
    private static getDoubleCoinsPriceDelegate agv;


    /// <summary>
    /// Analytics fields for the current purchase: [0] item count, [1] cost, [2] "True"/"False"
    /// first-purchase bonus flag, or empty, and [3] category ("Gems", "RemoveAds", "DoubleCoins").
    /// CreateOrderCallBack reads them.
    /// </summary>
    string[] dataAnalysisNeedStringArray = new string[4];
    /// <summary>
    /// Custom accessors take a lock on the class type, so static subscriptions from different
    /// threads do not race on the shared delegate field.
    /// </summary>
    public static event adGetPriceDelegate adGetPriceEvent
    {
        add
        {
            lock (typeof(StoreBuyGems))
            {
                agu += value;
            }
        }
        remove
        {
            lock (typeof(StoreBuyGems))
            {
                agu -= value;
            }
        }
    }

    public static event getDoubleCoinsPriceDelegate getDoubleCoinsPriceEvent
    {
        add
        {
            lock (typeof(StoreBuyGems))
            {
                agv += value;
            }
        }
        remove
        {
            lock (typeof(StoreBuyGems))
            {
                agv -= value;
            }
        }
    }
	/// <summary>
	/// Last successful inventory result, kept statically so Start can replay it when the store
	/// opens again.
	/// </summary>
	static List<GooglePurchase> purchasesCache  = new List<GooglePurchase>();
    static List<GoogleSkuInfo> skusCache = new List<GoogleSkuInfo>();
    /// <summary>
    /// Consumes owned purchases, then, when any sku came back, caches the result and marks prices
    /// as loaded. It copies store prices into the matching gem items and special items, replaces
    /// the table's gem entries with the priced ones, and hands the table to StoreManager.
    /// </summary>
    private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^进入purchases.Count消费掉所有产品^^^^^^^^^^^^^^^^^^^^^^^^^");

        //消费掉所有的产品
        foreach (GooglePurchase purchase in purchases)
        {
            // Consuming every owned purchase makes the products buyable again; this also runs when
            // Start replays the cache.
            GoogleIAB.consumeProduct(purchase.productId);
        }

        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^成功获取商品列表^^^^^^^^^^^^^^^^^^^^^^^^^");
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^purchases参数为^^^^^^^^^^^^^^^^^^^^^^^^^：" + purchases.Count);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^skus参数为^^^^^^^^^^^^^^^^^^^^^^^^^：" + skus.Count);
        for (int i = 0; i < purchases.Count; i++)
        {
            Debug.Log("-----------------GooglePurchase info---------i :" + i + "-----" + purchases[i]);
        }
        for (int a = 0; a < skus.Count; a++)
        {
           Debug.Log("-----------------GoogleSkuInfo info---------a :"+a+"-----"+skus[a]);
        }
       

        // An empty sku list leaves priceState unchanged, so the timeout can still mark the request
        // as failed.
        if (skus.Count > 0)
        {
            purchasesCache = purchases;
            skusCache = skus;
			priceState = PriceStateEnum.RequestSuccess;
            gemErrorLabel.SetActive(false);
			gemItemGrid.SetActive(true);
			priceLoading.SetActive(false);
			
            //删除storeitemlist的内存重复，gem的项
            RemoveStoreListItem();
            // Collects the gem items that the store returned, in sku order; gem items without a
            // matching sku are left out of the rebuilt table.
            List<StoreItem> storeItemList = new List<StoreItem>();
          
            for (int i = 0; i < skus.Count; i++)
            {
                for (int j = 0; j < gemItems.Count; j++)
                {
                    if (skus[i].productId == gemItems[j].IAPID)
                    {
                        //用skus里面的返回的值替换掉priceicf的value值
                        gemItems[j].priceString = skus[i].price;

                        Debug.Log("-----------------add item --------------------1");

                        Debug.Log("-----------------add item --------------------2");

                        //查数据库isFirstIAPBonus是否为true,给用户信息的isFirstIAPBonus置验
                        if (gemItems[j].isFirstIAPBonus == true)
                        {
                            //查询数据库是否是开启状态
                            bool isOpen = DataBaseManager.IsDBOpened;
                            //如果数据库未开启则将数据库开启
                            if (isOpen == false)
                            {
                                // The database is opened only when it was closed, and closed again
                                // only in that case, so a caller's open connection is left as
                                // found.
                                DataBaseManager.instance.OpenDB();
                            }
                            // The bonus check only runs for items already flagged: a stored IAP
                            // count of exactly 1 clears the flag, and any other count keeps it
                            // true.
                            bool isFirstIAPBonus = DataBaseManager.instance.GetIAPData(gemItems[j].positionID).count == 1 ? false : true;
                            gemItems[j].isFirstIAPBonus = isFirstIAPBonus;
                            //如果数据库为关闭的则关闭数据库
                            if (isOpen == false)
                            {
                                DataBaseManager.instance.CloseDB();
                            }
                        }

                        Debug.Log("-----------------add item --------------------3");
                        storeItemList.Add(gemItems[j]);
                    }
                }
                // The sku matching the remove-ad id fills removeAdItem and notifies
                // adGetPriceEvent subscribers with the raw price.
                if (skus[i].productId == getRemoveAdProductID())
                {
                    removeAdItem.priceString = skus[i].price;
                    removeAdItem.itemName = skus[i].title;
                    removeAdItem.itemDesc = skus[i].description;
                    // Assumes the price string has a two-letter code, a one-character symbol, then
                    // the number: "US$0.99" gives code "US", symbol "$" and costNum 0.99.
                    // float.Parse throws when the remainder is not a number.
                    removeAdItem.currencyCode=skus[i].price.Substring(0,2);
                    removeAdItem.currencySymbol = skus[i].price[2].ToString(); 
                    removeAdItem.costNum = float.Parse(skus[i].price.Substring(3));
                    agu(skus[i].price, string.Empty);


                }
                // Same parsing as the remove-ad item, feeding getDoubleCoinsPriceEvent
                // subscribers.
                if (skus[i].productId == getDoubleCoinProductID())
                {
                    doubleCoinsItem.priceString = skus[i].price;
                    doubleCoinsItem.itemName = skus[i].title;
                    doubleCoinsItem.itemDesc = skus[i].description;
                    doubleCoinsItem.currencyCode = skus[i].price.Substring(0, 2);
                    doubleCoinsItem.currencySymbol = skus[i].price[2].ToString();
                    doubleCoinsItem.costNum = float.Parse(skus[i].price.Substring(3));
                    agv(skus[i].price, string.Empty);
                }
            }
            // RemoveStoreListItem runs first so that the Add calls in UpStoreItem find no existing
            // gem keys.
            UpStoreItem(storeItemList);

            StoreManager.Instance.SetStoreItems(storeItemListTb);
		}
		else
        {
			Debug.LogError("Products request count is empty !");
		}

    }

    /// <summary>
    /// Collects the keys first and removes them afterwards, because removing entries while
    /// enumerating a dictionary's values throws.
    /// </summary>
    private void RemoveStoreListItem()
    {
        Debug.Log("先删除内存表里所有gem的项");
        List<int> deleteItemIDList = new List<int>();
        foreach (StoreItem item in storeItemListTb.allItemDic.Values)
        {
            if (item.itemType == "Gem")
            {
                deleteItemIDList.Add(item.positionID);
            }
        }
        for (int i = 0; i < deleteItemIDList.Count; i++)
        {
            storeItemListTb.allItemDic.Remove(deleteItemIDList[i]);
        }

    }

    /// <summary>
    /// Sorts the list by positionID, highest first, with an in-place exchange sort, then adds each
    /// item to the table under its positionID. Ids 3,1,2 become 3,2,1. A positionID already in the
    /// dictionary makes Add throw.
    /// </summary>
    public void UpStoreItem(List<StoreItem> storeItemList)
    {
        StoreItem tempStoreItem;
        for (int i = 0; i < storeItemList.Count; i++)
        {
            for (int j = i + 1; j < storeItemList.Count; j++)
            {
                if (storeItemList[i].positionID < storeItemList[j].positionID)
                {
                    tempStoreItem = storeItemList[i];
                    storeItemList[i] = storeItemList[j];
                    storeItemList[j] = tempStoreItem;
                }
            }
        }
        for (int i = 0; i < storeItemList.Count; i++)
        {
            storeItemListTb.allItemDic.Add(storeItemList[i].positionID, storeItemList[i]);
        }
    }

    /// <summary>
    /// Starts a gem purchase for a table position and returns true once the buy is underway. It
    /// returns false when prices are not loaded, another buy is Buying, or the position is missing
    /// from gemItems or the table.
    /// </summary>
    public bool BuyGems(int positionID)
    {
        Debug.Log("BuyGems " + positionID);
		if (priceState != PriceStateEnum.RequestSuccess)
        {
            return false;
        }
		if (buyState == BuyStateEnum.Buying)
        {
            return false;
        }
       

        StoreItem needItem = null;
		// This local, re-read from Configurations, hides the field of the same name for the rest
		// of the method.
		StoreItemListTable storeItemListTb = Configurations.Instance.GetTabelByTabelType(ConfigType.StoreItemListTable) as StoreItemListTable;
		StoreItem myItem = storeItemListTb.GetStoreItemDef(positionID);

        foreach (StoreItem item in gemItems)
        {
            if (item.positionID == positionID)
            {
                needItem = item;
                dataAnalysisNeedStringArray[3] = "Gems";
              
            }
        }
        if (needItem == null || myItem == null)
        {
            return false;
        }
      

        // A negative item count is recorded as 0; all three values are converted to strings for
        // CreateOrderCallBack.
        dataAnalysisNeedStringArray[0] = Mathf.Max(needItem.itemNum, 0).ToString();
        dataAnalysisNeedStringArray[1] = needItem.costNum.ToString();
        dataAnalysisNeedStringArray[2] = needItem.isFirstIAPBonus.ToString();
        currIAPID = needItem.IAPID;
        chartBoostNeedCurrentBugGemsPrice = needItem.priceString;
        buyLoading.SetActive(true);
		buyState = BuyStateEnum.Buying;
		// Started by name, so the failure handlers can cancel it with StopCoroutine("DoBuyWait").
		StartCoroutine("DoBuyWait",60f);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^currIAPID为^^^^^^^^^^^^^^^^^^^^^^^^^：" + currIAPID);
        storeitem_name = currIAPID; storeitem_num = needItem.itemNum; storeitem_price = needItem.costNum; storeitem_code = needItem.currencyCode;
        char[] chars = needItem.priceString.ToCharArray();
        int index = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] >= '0' && chars[i] <= '9')
            {
                index = i;
                break;
            }
        }
        Debug.Log(index + "-----------index");
        isInFirstIAPTime = needItem.isFirstIAPBonus.ToString();
        // An order id is requested only when the center server info is loaded. Otherwise the
        // server is initialised instead, nothing is bought in this call, and buyState stays Buying
        // until the 60-second timeout or another state change.
        if (ServerManager.Instance.initCenterServerToMsg != null)
        {
            Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^进入servermanager.instance。TOMsg!=null，发送订单请求^^^^^^^^^^^^^^^^^^^^^^^^^");
            string url = string.Format("{0}?session_id={1}&server_id={2}", ServerManager.Instance.initCenterServerToMsg.get_order_id_url, ServerManager.Instance.initLoginSessionToMsg.session_id, ServerManager.Instance.initLoginSessionToMsg.server_id);
            Debug.Log("StoreBuyGems---------BuyGems---------CreateOrderurl---------url:" + ServerManager.Instance.initCenterServerToMsg.get_order_id_url);
            // The reply arrives in CreateOrderCallBack, which starts the Google purchase with the
            // returned order id.
            ServerManager.Instance.GET(url, CreateOrderCallBack);
        }
        else
        {
            ServerManager.Instance.InitCenterServer();
        }

        return true;
    }

    /// <summary>
    /// Remove-ad purchase on the same path as BuyGems, but without its priceState or buyState
    /// checks; the analytics and storeitem fields are set only when an order request is actually
    /// sent.
    /// </summary>
    public void BuyGemsRemoveAd()
    {
        currIAPID = StoreBuyGems.getRemoveAdProductID();
        buyLoading.SetActive(true);
        buyState = BuyStateEnum.Buying;
        StartCoroutine("DoBuyWait", 60f);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^currIAPID为^^^^^^^^^^^^^^^^^^^^^^^^^：" + currIAPID);
        if (ServerManager.Instance.initCenterServerToMsg != null)
        {
            Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^进入servermanager.instance。TOMsg!=null，发送订单请求^^^^^^^^^^^^^^^^^^^^^^^^^");
            string url = string.Format("{0}?session_id={1}&server_id={2}", ServerManager.Instance.initCenterServerToMsg.get_order_id_url, ServerManager.Instance.initLoginSessionToMsg.session_id, ServerManager.Instance.initLoginSessionToMsg.server_id);
            Debug.LogError("2---------BuyGems---------url:" + ServerManager.Instance.initCenterServerToMsg.get_order_id_url);
            // Count "0", no bonus flag and category "RemoveAds", so the charge name becomes
            // "RemoveAds_0".
            dataAnalysisNeedStringArray[0] = "0"; dataAnalysisNeedStringArray[1] = removeAdItem.costNum.ToString();
            dataAnalysisNeedStringArray[2] = string.Empty; dataAnalysisNeedStringArray[3] = "RemoveAds";
            storeitem_name = currIAPID; storeitem_num = 1; storeitem_price = removeAdItem.costNum; storeitem_code = removeAdItem.currencyCode;
            ServerManager.Instance.GET(url, CreateOrderCallBack);
        }
        else
        {
            ServerManager.Instance.InitCenterServer();
        }
    }

    /// <summary>
    /// Double-coin purchase on the same order path as BuyGemsRemoveAd, recorded under the category
    /// "DoubleCoins".
    /// </summary>
    public void BuyDoubleCoins()
    {
        currIAPID = StoreBuyGems.getDoubleCoinProductID();
        buyLoading.SetActive(true);
        buyState = BuyStateEnum.Buying;
        StartCoroutine("DoBuyWait", 60f);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^currIAPID为^^^^^^^^^^^^^^^^^^^^^^^^^：" + currIAPID);
        if (ServerManager.Instance.initCenterServerToMsg != null)
        {
            Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^进入servermanager.instance。TOMsg!=null，发送订单请求^^^^^^^^^^^^^^^^^^^^^^^^^");
            string url = string.Format("{0}?session_id={1}&server_id={2}", ServerManager.Instance.initCenterServerToMsg.get_order_id_url, ServerManager.Instance.initLoginSessionToMsg.session_id, ServerManager.Instance.initLoginSessionToMsg.server_id);
            Debug.LogError("2---------BuyGems---------url:" + ServerManager.Instance.initCenterServerToMsg.get_order_id_url);
            dataAnalysisNeedStringArray[0] = "0"; dataAnalysisNeedStringArray[1] = doubleCoinsItem.costNum.ToString(); dataAnalysisNeedStringArray[2] = string.Empty; dataAnalysisNeedStringArray[3] = "DoubleCoins";
            storeitem_name = currIAPID; storeitem_num = 1; storeitem_price = doubleCoinsItem.costNum; storeitem_code = doubleCoinsItem.currencyCode;
            ServerManager.Instance.GET(url, CreateOrderCallBack);
        }
        else
        {
            ServerManager.Instance.InitCenterServer();
        }
    }

    /// <summary>
    /// Only logs; consumption is triggered from the inventory and verification handlers.
    /// </summary>
    private void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
        Debug.Log("------------------消费订单成功------------purchase.orderId is:" + purchase.orderId + "-----purchase.productId is:" + purchase.productId);
    }

	/// <summary>
	/// Purchase timeout: if the buy is still Buying after `time` seconds, it becomes BuyFail and a
	/// localized failure dialog is shown.
	/// </summary>
	IEnumerator DoBuyWait(float time)
	{
		yield return new WaitForSeconds(time);
		if (buyState == BuyStateEnum.Buying)//如果60秒后buystate还是buying哪么设置buyfail
		{
			buyState = BuyStateEnum.BuyFail;
			buyLoading.SetActive(false);

			ShowBuyGemFailed(TextLocalization.GetText("UI_ConnectStoreFail_Title_String"), TextLocalization.GetText("UI_ConnectStoreFail_Content_String"));
		}
	}
    /// <summary>
    /// Handles the order-id reply. Only a null status is treated as success; any other status is
    /// ignored, leaving the buy to its timeout.
    /// </summary>
    private void CreateOrderCallBack(string status, string text)
    {
        OutLog.Instance.Log("StoreBuyGems---------CreateOrderCallBack---------text:" + text);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^进入请求订单服务器返回回调^^^^^^^^^^^^^^^^^^^^^^^^^");
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^status^^^^^^^^^^^^^^^^^^^^^^^^^" + status);
        if (status == null)
        {
            Deserializer dp = new Deserializer();
            createOrderToMsg = dp.Deserialize<CreateOrderToMsg>(text);
            Debug.Log("createOrderToMsg  : "+createOrderToMsg);
            Debug.Log("createOrderToMsg order_id : "+createOrderToMsg.order_id);
            //插入订单到数据库orderTable
            DataBaseManager.instance.OpenDB();
            // Whole seconds since the Unix epoch form the local order key: 1000 seconds and order
            // "A7" give "1000_A7". The receipt and product columns stay empty until verification
            // fills them.
            TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            string textTs = Convert.ToInt64(ts.TotalSeconds).ToString();
            DataBaseManager.instance.InsertOrder(textTs + "_" + createOrderToMsg.order_id, string.Empty, createOrderToMsg.order_id, string.Empty);
            DataBaseManager.instance.CloseDB();
            OutLog.Instance.Log("StoreBuyGems---------has insert idx, order_id---------");

            // Charge name is category_count plus "_X2" when the bonus flag is "True", and the
            // amount doubles then: "Gems", "100", "True" gives "Gems_100_X2" with amount 200. The
            // currency symbol is always taken from the first gem item.
            DataAnalysisManager.Instance.OnCurrencyChargeRequest(createOrderToMsg.order_id, dataAnalysisNeedStringArray[3] + "_" + dataAnalysisNeedStringArray[0] + (dataAnalysisNeedStringArray[2] == "True" ? "_X2" : string.Empty), Convert.ToDouble(dataAnalysisNeedStringArray[1]), gemItems[0].currencySymbol, Convert.ToDouble(dataAnalysisNeedStringArray[0]) * (dataAnalysisNeedStringArray[2] == "True" ? 2.0f : 1.0f), "GooglePlay");
            Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^GoogleIAB.purchaseProduct发送^^^^^^^^^^^^^^^^^^^^^^^^^");
            // The server order id goes out as the purchase payload; the result comes back through
            // purchaseCompleteAwaitingVerificationEvent or purchaseFailedEvent.
            GoogleIAB.purchaseProduct(currIAPID, createOrderToMsg.order_id);
        }
    }

    /// <summary>
    /// Re-queries inventory, so queryInventorySucceededEvent consumes what was just bought and
    /// refreshes prices.
    /// </summary>
    private void purchaseSucceededEvent( GooglePurchase purchase )
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^purchaseSucceededEvent成功去消费订单^^^^^^^^^^^^^^^^^^^^^^^^^");
        GoogleIAB.queryInventory(skus_A);
    }
    /// <summary>
    /// Parsed purchase JSON of the latest completed purchase.
    /// </summary>
    purchaseData_js purData;
    /// <summary>
    /// Handles a completed Google purchase. It parses the receipt, reports it to Chartboost and
    /// consumes the product, ties the receipt to a local order row, and sends it to the server for
    /// validation. It then reports the sale through the Android activity and, for cooperator "5",
    /// to Adjust.
    /// </summary>
    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^GoogleIAB.purchaseProduct返回成功，向服务器验证^^^^^^^^^^^^^^^^^^^^^^^^^");
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^purchaseData数据^^^^^^^^^^^^^^^^^^^^^^^^^：" + purchaseData);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^signature数据^^^^^^^^^^^^^^^^^^^^^^^^^：" + signature);
        Debug.Log("createOrderToMsg  : " + createOrderToMsg);
        Debug.Log("createOrderToMsg order_id : " + createOrderToMsg.order_id);
        Deserializer dp = new Deserializer();
        // purchaseData_js field names must match the keys of the purchase JSON for the
        // Deserializer to fill them.
        purData = dp.Deserialize<purchaseData_js>(purchaseData);

         Debug.Log("-------------------purData:" + purData);
         Debug.Log("-----------purData.packageName: " + purData.packageName);
        Debug.Log("-----------chartBoostNeedCurrentBugGemsPrice: " + chartBoostNeedCurrentBugGemsPrice);
        Debug.Log("-----------purData.productId: " + purData.productId);
         Debug.Log("-----------purchaseData: " + purchaseData);
         Debug.Log("-----------signature: " + signature);

        ChartboostSDK.Chartboost.trackInAppGooglePlayPurchaseEvent(purData.packageName, "1", chartBoostNeedCurrentBugGemsPrice, "o", purData.productId, purchaseData, signature);

        //已经得到小票purchaseData数据，消费当前订单
        Debug.Log("------------------消耗当前订单---------------------purData.productId is:" + purData.productId);
        GoogleIAB.consumeProduct(purData.productId);

        //判断是否为正常订单
        string idx = string.Empty;
        bool isNormalOrder = false;
        DataBaseManager.instance.OpenDB();
        string[][] tempOrderDataArray = DataBaseManager.instance.SelectAllOrders();
        bool stopForEach = false;
        // Rows are read as [0] key, [1] the column this file fills with purchaseData (empty means
        // no receipt yet), and [2] order id. The first pass looks for the pending row of the
        // current order.
        foreach (var tempRow in tempOrderDataArray)
        {
            if (createOrderToMsg != null && tempRow[1]==string.Empty && tempRow[2] == createOrderToMsg.order_id)
            {

                Debug.Log("--------------------in purchaseCompleteAwaitingVerificationEvent InsertOrder1-------------------------");
                //是正常订单来源于某个创建的idx，向服务器发小票用到
                idx = tempRow[0];
                DataBaseManager.instance.UpdateOrder(tempRow[0], purchaseData, tempRow[2], purData.productId, null);
                Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^向数据库加入一条订单1^^^^^^^^^^^^^^^^^^^^^^^^^tempRow[0]：" + tempRow[0] + "-----------purchaseData:" + purchaseData + "-------------tempRow[2]:" + tempRow[2] + "--------------purchaseDatejs[0].productId:" + purData.productId);
                isNormalOrder = true;

                stopForEach = true;
                break;
            }
        }
        if (stopForEach == false)
        {
            // Without such a row, the first pending row of a different order takes the receipt, as
            // the existing comment describes for recovering an earlier order.
            foreach (var tempRow in tempOrderDataArray)
            {
                //否则，会补单
                if (createOrderToMsg != null && tempRow[1] == string.Empty && tempRow[2] != createOrderToMsg.order_id)
                {
                    Debug.Log("--------------------in purchaseCompleteAwaitingVerificationEvent InsertOrder3-------------------------");
                    //是正常订单来源于某个创建的idx，向服务器发小票用到
                    idx = tempRow[0];
                    DataBaseManager.instance.UpdateOrder(tempRow[0], purchaseData, tempRow[2], purData.productId, null);
                    isNormalOrder = true;
                    Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^向数据库加入一条订单2^^^^^^^^^^^^^^^^^^^^^^^^^tempRow[0]：" + tempRow[0] + "-----------purchaseData:" + purchaseData + "-------------tempRow[2]:" + tempRow[2] + "--------------purchaseDatejs[0].productId:" + purData.productId);

                    break;
                }
            }
        }
        DataBaseManager.instance.CloseDB();





        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^isNormalOrder信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + isNormalOrder);
       
        //若为补单，向数据库插入订单
        if (isNormalOrder == false)//如果为假，则代表为补单，进入补单流程
        {
            // No pending row took the receipt, so it is stored as a new row keyed by seconds
            // alone, with an empty order id.
            Debug.Log("----------------------isNormalOrder is false进入补单流程---------------------");
            DataBaseManager.instance.OpenDB();
            TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            string textTs = Convert.ToInt64(ts.TotalSeconds).ToString();
            DataBaseManager.instance.InsertOrder(textTs, purchaseData, string.Empty, purData.productId);
            DataBaseManager.instance.CloseDB();
        }
         Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^createOrderToMsg信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + createOrderToMsg);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^isNormalOrder信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + isNormalOrder);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^idx信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + idx);
        //如果createOrderToMsg创建了小票且isNormalOrder为真且存在idx
        if (createOrderToMsg != null)
        {
            // Validation is sent only when a row was matched. In the fallback case, idx comes from
            // the other row while the order id passed is the current order's.
            if (isNormalOrder == true &&idx!=string.Empty)
            {
                Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^发送小票给服务器^^^^^^^^^^^^^^^^^^^^^^^^^");
                ServerManager.Instance.ValidatingReceipts(purchaseData, createOrderToMsg.order_id, purData.productId, idx, false);
            }
        }
        {
            // This block runs whether or not validation was sent, reporting the sale with the
            // storeitem fields set by the last buy call and a fixed "USD" currency.
            string uuid = UUID.getUUID();
            string item_name = purData.productId;
            float unit_price = storeitem_price;
            int iquantity = storeitem_num;
            string reference_id = createOrderToMsg.order_id;
            string currency_code = "USD";
            Debug.Log("mat_android_event_start c#");
            Debug.Log("uuid:" + uuid);
            Debug.Log("item_name:" + item_name);
            Debug.Log("unit_price:" + unit_price);
            Debug.Log("iquantity:" + iquantity);
            Debug.Log("reference_id:" + reference_id);
            Debug.Log("currency_code:" + currency_code);
            Debug.Log("-------------------unity --java--------------");
            //调用java
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // Calls Mat_App_Event on Unity's current Android activity, passing the six values
                // as Java arguments.
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    Debug.Log("------------unity into java--------------");

                    jo.Call("Mat_App_Event", new object[] { uuid, item_name, unit_price, iquantity, reference_id, currency_code });
                    Debug.Log("-----------java return unity");
                }
            }
            Debug.Log("----------------------adjust----------");
            // Revenue is tracked with Adjust only for cooperator "5".
            if (ServerManager.cooperatorID == "5")
            {
                //adjust记录用户购买行为
                Debug.Log("store buy " + unit_price + "  " + currency_code);
                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_PURCHASE_EVENT_TOKEN");
                adjustEvent.setRevenue(unit_price, currency_code);
                Adjust.trackEvent(adjustEvent);
                Debug.Log("-------------------adjust------end--------");
            }
        }
    }

    /// <summary>
    /// Hides the purchase spinner and sets BuyFail so that BuyGems accepts a new purchase; the
    /// timeout coroutine is not stopped here.
    /// </summary>
    public void BuyLoadingEnd()
    {
        buyLoading.SetActive(false);
        buyState = BuyStateEnum.BuyFail;
    }

    /// <summary>
    /// Shows the shared failure dialog with the given localized title and body.
    /// </summary>
    public void ShowBuyGemFailed(string title, string content)
    {
        failSimpleDlg.SetActive(true);
        failSimpleDlg.GetComponent<SimpleDialog>().SetContent(title, content);
    }

    /// <summary>
    /// Lets other code set the purchase state directly.
    /// </summary>
    public void SetBuyState(BuyStateEnum state)
    {
        buyState = state;
    }

    /// <summary>
    /// Cancels the name-started timeout so no failure dialog follows; BuyFail lets a new purchase
    /// start.
    /// </summary>
    private void purchaseFailedEvent( string error )
    {
        buyLoading.SetActive(false);
        StopCoroutine("DoBuyWait");
        buyState = BuyStateEnum.BuyFail;
        

    }
    /// <summary>
    /// A failed consume ends the pending buy the same way as a failed purchase.
    /// </summary>
    private void consumePurchaseFailedEvent( string error )
    {
        buyLoading.SetActive(false);
        StopCoroutine("DoBuyWait");
        buyState = BuyStateEnum.BuyFail;
       
    }

    /// <summary>
    /// Waits one frame, then moves the window 100 units back along its local z axis.
    /// </summary>
    private IEnumerator LaterSetThisPosition()
    {
        yield return 0;
        transform.localPosition += new Vector3(0, 0, -100f);
    }
	/// <summary>
	/// Fields of the purchase JSON passed in purchaseCompleteAwaitingVerificationEvent; only
	/// packageName and productId are read in this file.
	/// </summary>
	public class purchaseData_js
	{
		public string packageName;
		public string orderId;
		public string productId;
		public string developerPayload;
		public int purchaseState;
		public long purchaseTime;
		public string purchaseToken;
	}

    /// <summary>
    /// Purchase states; this file sets Buying and BuyFail, and SetBuyState can set any value.
    /// </summary>
    public enum BuyStateEnum
    {
        BeforeBuy = 0,
        Buying = 1,
        BuySuccess = 2,
        BuyFail = 3,
    }

    /// <summary>
    /// Price request states; see priceState for the transitions.
    /// </summary>
    public enum PriceStateEnum
    {
        BeforeRequest = 0,
        Requesting = 1,
        RequestSuccess = 2,
        RequestFail = 3,
    }
}
