/*
 * Runs a time-limited gift bag offer and sells it through Google Play billing. Start sets up
 * billing, asks the game server for the current gift bag batch and loads the store product id; the
 * server reply decides whether the entry button and its countdown are shown. Opening the dialog
 * subscribes to the GoogleIABManager events, queries the product's price and fills the reward
 * slots. Pressing OK asks the center server for an order id, writes a pending order row to the
 * local database and starts the purchase. When Google returns purchase data, that row is
 * completed, the receipt goes to the server and revenue is reported. ReleaseGoogleEvent removes
 * the billing subscriptions, and the Messenger success and fail listeners are removed on either
 * outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using DeJson;

public class LimitedGiftBagController : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it. It stays empty until GetIAPConfFromServer has parsed
    /// the store configuration, and it is used both to query the price and to start the purchase.
    /// </summary>
    public static string productID = String.Empty;
    public UIButton openDialogButton;
    public UILabel outsideRemainTimeLabel;
    public GameObject dialog;
    public UILabel dialogRemainTimeLabel;
    public UILabel costLabel;
    public UIButton closeButton;
    public UIButton okButton;
    public UISprite[] limitedGiftBagIconArray;
    public UISprite[] limitedGiftBagRimArray;
    public UILabel[] limitedGiftBagNumArray;

    /// <summary>
    /// Seconds left in the current batch's offer window, computed by SelectLimitedGiftBagCallback
    /// and set to 0 after a successful buy.
    /// </summary>
    private int remainTime;
    /// <summary>
    /// The last successful batch reply; OpenDialogButtonOnClick reads its data.data rows to fill
    /// the reward slots.
    /// </summary>
    private msg.to.SelectLimitedGiftBagToMsg selectLimitedGiftBagToMsg;
    /// <summary>
    /// Numeric part of the localized store price, parsed in queryInventorySucceededEvent and used
    /// for analytics and revenue reporting.
    /// </summary>
    double storeitem_price;
    /// <summary>
    /// Currency prefix of the localized store price: every character before the first digit.
    /// </summary>
    string storeitem_code;
    /// <summary>
    /// Purchase JSON from the latest completed purchase, filled in
    /// purchaseCompleteAwaitingVerificationEvent.
    /// </summary>
    StoreBuyGems.purchaseData_js purData;
    /// <summary>
    /// The order created by CreateOrderCallBack. Its order_id is sent to Google as the purchase
    /// payload and is matched against rows in the local order table.
    /// </summary>
    private msg.to.CreateOrderToMsg createOrderToMsg;
    /// <summary>
    /// The full localized price string, kept unparsed for the Chartboost purchase event.
    /// </summary>
    private string chartBoostNeedCurrentBugGemsPrice = string.Empty;

    /// <summary>
    /// Shape of the IAP configuration JSON when cooperatorID is "2"; only the first product_id
    /// entry is read.
    /// </summary>
    class GetIAPConfFromServerData
    {
        public string[] product_id;
        public int[] values;
    }

    /// <summary>
    /// The Google Play key is chosen by cooperator id; any other id leaves the key empty.
    /// InitCenterServer runs again when its reply message is still null right after GoogleIAB.init.
    /// </summary>
    void Start()
    {
        string productKey = String.Empty;
        if (ServerManager.cooperatorID == "2")
        {
            productKey = "GOOGLE_PLAY_PUBLIC_KEY_COOP_2";
        }
        else if (ServerManager.cooperatorID == "5")
        {
            productKey = "GOOGLE_PLAY_PUBLIC_KEY_COOP_5";
        }
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^初始化KEY^^^^^^^^^^^^^^^^^^^^^^^^^^");
        ServerManager.Instance.InitCenterServer();
        GoogleIAB.init(productKey);
        //检查是否获取InitCenterServer
        if (ServerManager.Instance.initCenterServerToMsg == null)
        {
            ServerManager.Instance.InitCenterServer();
        }
        // Seeds the stored batch with "none" so SelectLimitedGiftBagCallback always has a stored
        // value to compare the server's batch with.
        if (PlayerPrefs.GetString("LimitedGiftBagBatch") == String.Empty)
        {
            PlayerPrefs.SetString("LimitedGiftBagBatch", "none");
        }

        EventDelegate.Add(openDialogButton.onClick, OpenDialogButtonOnClick);
        EventDelegate.Add(closeButton.onClick, CloseButtonOnClick);
        EventDelegate.Add(okButton.onClick, OkButtonOnClick);

        // The batch request carries the game version and a fixed coop value of "2", whatever
        // cooperatorID holds.
        msg.from.SelectLimitedGiftBagFromMsg selectLimitedGiftBagFromMsg = new msg.from.SelectLimitedGiftBagFromMsg();
        selectLimitedGiftBagFromMsg.version = GameVersionManager.Instance.version;
        selectLimitedGiftBagFromMsg.coop = "2";
        string selectLimitedGiftBagFromMsgString = DeJson.Serializer.Serialize(selectLimitedGiftBagFromMsg);
        ServerManager.Instance.GET(10010, selectLimitedGiftBagFromMsgString, SelectLimitedGiftBagCallback);

        // Runs alongside the batch request; productID is set only when the configuration download
        // finishes.
        StartCoroutine("GetIAPConfFromServer");
    }

    /// <summary>
    /// Waits for the configuration download, then reads the first product id from one of two JSON
    /// layouts chosen by cooperator id. For any other cooperator id, productID is left unchanged.
    /// </summary>
    IEnumerator GetIAPConfFromServer()
    {
        WWW iapConfReq = new WWW(ServerManager.getIAPConfUrl);
        yield return iapConfReq;
        if (ServerManager.cooperatorID == "2")
        {
            DeJson.Deserializer jsonParser = new DeJson.Deserializer();
            GetIAPConfFromServerData data = jsonParser.Deserialize<GetIAPConfFromServerData>(iapConfReq.text);
            productID = data.product_id[0];

        }
        else if (ServerManager.cooperatorID == "5")
        {
            DeJson.Deserializer jsonParser = new DeJson.Deserializer();
            StoreBuyGems.IAPINFO data = jsonParser.Deserialize<StoreBuyGems.IAPINFO>(iapConfReq.text);
            productID = data.google.product_id[0];
        }
    }
    void OnDestroy()
    {
    }

    /// <summary>
    /// Billing setup and inventory failures are only logged; these handlers are subscribed in
    /// OpenDialogButtonOnClick and removed in ReleaseGoogleEvent.
    /// </summary>
    void billingSupportedEvent()
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^Init KEY Success^^^^^^^^^^^^^^^^^^^^^^^^^^");
    }


    void billingNotSupportedEvent(string error)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^Init KEY Fail^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
    }


    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^Get List Fail^^^^^^^^^^^^^^^^^^^^^^^^^^^");
    }


    /// <summary>
    /// Only logs. Consumption is started from queryInventorySucceededEvent and
    /// purchaseCompleteAwaitingVerificationEvent.
    /// </summary>
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("------------------消费订单成功------------purchase.orderId is:" + purchase.orderId + "-----purchase.productId is:" + purchase.productId);
    }

    /// <summary>
    /// First consumes every purchase the account still owns, so the consumable product can be
    /// bought again. It then looks for the SKU whose id equals productID, shows its price and
    /// parses that price. The loading popup from OpenDialogButtonOnClick is closed only when a
    /// matching SKU is found.
    /// </summary>
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^进入purchases.Count消费掉所有产品^^^^^^^^^^^^^^^^^^^^^^^^^");
        foreach (GooglePurchase purchase in purchases)
        {
            GoogleIAB.consumeProduct(purchase.productId);
        }
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^Get List Success^^^^^^^^^^^^^^^^^^^^^^^^^");
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^purchases参数为^^^^^^^^^^^^^^^^^^^^^^^^^：" + purchases.Count.ToString());
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^skus参数为^^^^^^^^^^^^^^^^^^^^^^^^^：" + skus.Count.ToString());
        if (skus.Count > 0)
        {
            Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^skus.Count>0^^^^^^^^^^^^^^^^^^^^^^^^^");
            foreach (GoogleSkuInfo skuInfoChild in skus)
            {
                if (skuInfoChild.productId == productID)
                {
                    Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^skuInfoChild.productId ==productID^^^^^^^^^^^^^^^^^^^^^^^^^");
                    if (costLabel == null)
                    {
                        Debug.Log("costLabel is null");
                    }
                    else
                    {
                        Debug.Log("----------------costLabel.transform.gameObject:" + costLabel.gameObject.activeSelf + "-------------");
                        costLabel.gameObject.SetActive(true);
                        Debug.Log("----------------costLabel.transform.gameObject:" + costLabel.gameObject.activeSelf + "-------------");
                        costLabel.text = skuInfoChild.price;
                        Debug.Log("---------------costLabel.text:" + costLabel.text);
                        // Finds the index of the first digit in the price. For example, "US$4.99"
                        // gives index 3, so storeitem_code is "US$" and storeitem_price is 4.99.
                        char[] str = skuInfoChild.price.ToCharArray();
                        int index = 0;
                        for (int i = 0; i < str.Length; i++)
                        {
                            if (str[i] <= '9' && str[i] >= '0')
                            {
                                index = i;
                                break;
                            }
                        }
                        Debug.Log(index + "-----------index");
                        storeitem_code = skuInfoChild.price.Substring(0, index);
                        storeitem_price = double.Parse(skuInfoChild.price.Substring(index));
                        Debug.Log(storeitem_code);
                        Debug.Log(storeitem_price);
                        
                    }
                    //add chartboost begin
                    chartBoostNeedCurrentBugGemsPrice = skuInfoChild.price;
                    //add chartboost end
                    PopupLayer.Instance.CloseAllModelViews();
                }
            }
        }
        else
        {
            Debug.LogError("Products request count is empty !");
        }
    }

    /// <summary>
    /// Only logs; the purchase is consumed in purchaseCompleteAwaitingVerificationEvent.
    /// </summary>
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^purchaseSucceededEvent成功去消费订单^^^^^^^^^^^^^^^^^^^^^^^^^");
    }

    /// <summary>
    /// Handles a finished purchase, in this order: hide the dialog, report to Chartboost, consume
    /// the product, record the purchase in the local order table, send the receipt to the server,
    /// unsubscribe from billing events, then report revenue to Java and Adjust.
    /// </summary>
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        dialog.SetActive(false);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^GoogleIAB.purchaseProduct返回成功，向服务器验证^^^^^^^^^^^^^^^^^^^^^^^^^");

        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^purchaseData数据^^^^^^^^^^^^^^^^^^^^^^^^^：" + purchaseData);

        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^signature数据^^^^^^^^^^^^^^^^^^^^^^^^^：" + signature);

        //add chartboost begin
        Debug.Log("----------------------start Chartboost-------------------------------------------");
        // The parsed purchase supplies the package name and product id used by Chartboost, by the
        // consume call and by the database update.
        DeJson.Deserializer jsonParser = new DeJson.Deserializer();
        purData = jsonParser.Deserialize<StoreBuyGems.purchaseData_js>(purchaseData);
        Debug.Log("-------------------purData:" + purData);
        Debug.Log("-----------purData.packageName: " + purData.packageName);
        Debug.Log("-----------chartBoostNeedCurrentBugGemsPrice: " + chartBoostNeedCurrentBugGemsPrice);
        Debug.Log("-----------purData.productId: " + purData.productId);
        Debug.Log("-----------purchaseData: " + purchaseData);
        Debug.Log("-----------signature: " + signature);

        ChartboostSDK.Chartboost.trackInAppGooglePlayPurchaseEvent(purData.packageName,
            string.Empty, chartBoostNeedCurrentBugGemsPrice, string.Empty, purData.productId, 
            purchaseData, signature);
        Debug.Log("-----------------------------end Chartboost------------------------------------");
        //add chartboost end

        Debug.Log("------------------消耗当前订单---------------------purData.productId is:" + purData.productId);
        // Consumed right away, before server validation, so the same product can be purchased
        // again later.
        GoogleIAB.consumeProduct(purData.productId);
        
        string idx = String.Empty;
        bool isNormalOrder = false;
        // The database is opened only if it was closed, and closed again only in that case, so a
        // connection opened by someone else is left open.
        bool preDBOpen = DataBaseManager.IsDBOpened;
        if (!preDBOpen)
            DataBaseManager.instance.OpenDB();
        string[][] DBOrderData = DataBaseManager.instance.SelectAllOrders();
        bool exitFlag = false;
        // First pass looks for the row that CreateOrderCallBack inserted for this order: column 2
        // equals the current order_id and column 1 is still empty. The purchase data and product
        // id are written into that row, and its key goes into idx.
        foreach (string[] tempRow in DBOrderData)
        {
            if (createOrderToMsg != null && tempRow[1] == String.Empty && tempRow[2] == createOrderToMsg.order_id)
            {
                Debug.Log("--------------------in purchaseCompleteAwaitingVerificationEvent InsertOrder1-------------------------");
                idx = tempRow[0];
                DataBaseManager.instance.UpdateOrder(tempRow[0], purchaseData, tempRow[2], purData.productId);
                Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^向数据库加入一条订单1^^^^^^^^^^^^^^^^^^^^^^^^^" + "tempRow[0]：" + tempRow[0].ToString() + "-----------purchaseData:" + purchaseData.ToString() + "-------------" + "tempRow[2]:" + tempRow[2] + "--------------" + "purchaseDatejs[0].productId:" + purData.productId);
                isNormalOrder = true;
                exitFlag = true;
                break;
            }
        }
        // Second pass, used only if the first found nothing: the first other pending row with
        // empty purchase data receives this purchase and keeps its own order id.
        if (!exitFlag)
        {
            foreach (string[] tempRow in DBOrderData)
            {
                if (createOrderToMsg != null && tempRow[1] == String.Empty && tempRow[2] != createOrderToMsg.order_id)
                {
                    Debug.Log("--------------------in purchaseCompleteAwaitingVerificationEvent InsertOrder3-------------------------");
                    idx = tempRow[0];
                    DataBaseManager.instance.UpdateOrder(tempRow[0], purchaseData, tempRow[2], purData.productId);

                    isNormalOrder = true;
                    Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^向数据库加入一条订单2^^^^^^^^^^^^^^^^^^^^^^^^^" + "tempRow[0]：" + tempRow[0].ToString() + "-----------purchaseData:" + purchaseData.ToString() + "-------------" + "tempRow[2]:" + tempRow[2] + "--------------" + "purchaseDatejs[0].productId:" + purData.productId);
                    break;
                }
            }
            
        }
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^isNormalOrder信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + isNormalOrder);
        // No pending row matched, so a new row is inserted. Its key is the current Unix time in
        // seconds, with no "_orderId" suffix, and its order id is empty.
        if (!isNormalOrder)
        {
            Debug.Log("----------------------isNormalOrder is false进入补单流程---------------------");
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string temptime = Convert.ToInt64(timeSpan.TotalSeconds).ToString();
            DataBaseManager.instance.InsertOrder(temptime, purchaseData, string.Empty, purData.productId);
        }
        if (!preDBOpen)
            DataBaseManager.instance.CloseDB();

        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^createOrderToMsg信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + createOrderToMsg);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^isNormalOrder信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + isNormalOrder);
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^idx信息^^^^^^^^^^^^^^^^^^^^^^^^^：" + idx);
        // The receipt is sent only when a pending row was updated and an order exists; idx passes
        // that row's key along with the order id.
        if (createOrderToMsg != null )
        {
            if (isNormalOrder && (idx != string.Empty))
            {
                Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^发送小票给服务器^^^^^^^^^^^^^^^^^^^^^^^^^");
                ServerManager.Instance.ValidatingReceipts(purchaseData, createOrderToMsg.order_id, purData.productId, idx);
            }
        }

        dialog.SetActive(false);

        // Billing subscriptions are dropped once the purchase is handled; the next open of the
        // dialog subscribes again.
        ReleaseGoogleEvent();

        // do Java implement
        string uuid = UUID.getUUID();
        Debug.Log("uuid:" + uuid);
        string item_name = purData.productId;
        Debug.Log("item_name:" + item_name);
        float unit_price = (float)storeitem_price;
        Debug.Log("unit_price:" + unit_price);
        int iquantity = 1;
        Debug.Log("iquantity:" + iquantity);
        string reference_id = createOrderToMsg.order_id;
        Debug.Log("reference_id:" + reference_id);
        string currency = storeitem_code;
        
        // Gets the current Android activity from UnityPlayer and calls its Mat_App_Event method;
        // the using blocks dispose both Java references afterwards.
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var playerActivityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            Debug.Log("------------unity into java--------------");
            playerActivityContext.Call("Mat_App_Event", uuid, item_name, unit_price, iquantity, reference_id, currency);
            Debug.Log("-----------java return unity");
        }

        //Add adjust begin
        if (ServerManager.cooperatorID == "5")
        {
            OutLog.Instance.Log("store buy " + unit_price + "  " + currency);
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
            adjustEvent.setRevenue(unit_price, currency);
            Adjust.trackEvent(adjustEvent);
        }
        //Add adjust end
    }

    /// <summary>
    /// Closes the popups and removes the Messenger listeners added in CreateOrderCallBack. The
    /// billing subscriptions and the open dialog are left as they are.
    /// </summary>
    void purchaseFailedEvent(string error)
    {
        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^Buy Fail^^^^^^^^^^^^^^^^^^^^^^^^" + error);
        PopupLayer.Instance.CloseAllModelViews();

        Messenger.RemoveListener("BuyLimitedGiftBagSuccess", BuyLimitedGiftBagSuccess);
        Messenger.RemoveListener("BuyLimitedGiftBagFail", BuyLimitedGiftBagFail);
    }

    /// <summary>
    /// Handles a failed consume the same way as a failed purchase: popups closed, Messenger
    /// listeners removed.
    /// </summary>
    void consumePurchaseFailedEvent(string error)
    {
        PopupLayer.Instance.CloseAllModelViews();
        Messenger.RemoveListener("BuyLimitedGiftBagSuccess", BuyLimitedGiftBagSuccess);
        Messenger.RemoveListener("BuyLimitedGiftBagFail", BuyLimitedGiftBagFail);
    }

    /// <summary>
    /// A null status is treated as success. A batch different from the stored one restarts the
    /// offer: the server time becomes the start time, the batch data is saved as JSON and the
    /// bought flag is cleared. Example: duration_time 86400, stored start 1000 and server_time 4600
    /// give remainTime = 86400 - 3600 = 82800 seconds.
    /// </summary>
    void SelectLimitedGiftBagCallback(string status, string text)
    {
        if (status == null)
        {
            DeJson.Deserializer jsonParser = new DeJson.Deserializer();
            selectLimitedGiftBagToMsg = jsonParser.Deserialize<msg.to.SelectLimitedGiftBagToMsg>(text);
            if (selectLimitedGiftBagToMsg.ret == 1 && selectLimitedGiftBagToMsg.data.batch != "none")
            {
                if (PlayerPrefs.GetString("LimitedGiftBagBatch") != selectLimitedGiftBagToMsg.data.batch)
                {
                    PlayerPrefs.SetString("LimitedGiftBagBatch", selectLimitedGiftBagToMsg.data.batch);
                    PlayerPrefs.SetInt("LimitedGiftBagStartTime", (int)selectLimitedGiftBagToMsg.server_time);
                    string jsondata = DeJson.Serializer.Serialize(selectLimitedGiftBagToMsg.data);
                    PlayerPrefs.SetString("LimitedGiftBagJsonData", jsondata);
                    PlayerPrefs.SetInt("HasLimitedGiftBagBought", 0);
                }
                remainTime = selectLimitedGiftBagToMsg.data.duration_time
                    - ((int)selectLimitedGiftBagToMsg.server_time - PlayerPrefs.GetInt("LimitedGiftBagStartTime"));
                // The entry button and its countdown appear only while time remains and the stored
                // bought flag is 0.
                if ((remainTime > 0) && (PlayerPrefs.GetInt("HasLimitedGiftBagBought") == 0))
                {
                    openDialogButton.gameObject.SetActive(true);
                    StartCoroutine(CalculateTime(remainTime));
                }
            }
        }
    }

    /// <summary>
    /// The end time is fixed once from the local clock, so the label stays accurate even if frames
    /// are delayed. The labels refresh every second until the span reaches zero, then the button
    /// and dialog are hidden. The parameter hides the remainTime field.
    /// </summary>
    IEnumerator CalculateTime(int remainTime)
    {
        DateTime endTime = DateTime.Now.AddSeconds(remainTime);
        TimeSpan remainTimeTS = endTime.Subtract(DateTime.Now);
        while (remainTimeTS.TotalSeconds > 0)
        {
            remainTimeTS = endTime.Subtract(DateTime.Now);
            string sRemainTime = UISupport.GetTimeString((int)remainTimeTS.TotalSeconds);
            outsideRemainTimeLabel.text = sRemainTime;
            dialogRemainTimeLabel.text = string.Format(TextLocalization.GetText("UI_1st_Purchase_Desc_Ends_String", sRemainTime));
            yield return new WaitForSeconds(1);
        }
        openDialogButton.gameObject.SetActive(false);
        dialog.SetActive(false);
    }

    /// <summary>
    /// Subscribes to the billing events and queries the price of productID. A loading popup covers
    /// the screen until queryInventorySucceededEvent closes it; closing its error dialog calls
    /// RecoverUI. Each reward row is then drawn into the slot with the same index.
    /// </summary>
    void OpenDialogButtonOnClick()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^Get Store List^^^^^^^^^^^^^^^^^^^^^^^^^^");
        Debug.Log("productID:    " + productID);
        GoogleIAB.queryInventory(new[] { productID });
        Debug.Log("--------------google请求完毕-------------");        
        UnityEngine.Object obj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.LoadingAndMask));
        GameObject go = obj as GameObject;
        UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
        PopupLayer.Instance.PopupModelView(uiCamera, go.transform);
        LoadingAndMask lam = go.GetComponent<LoadingAndMask>();
        lam.duration = 60f;
        lam.simpleDialog.GetComponent<SimpleDialog>().closeDialogViewDelegate 
            = RecoverUI;
        lam.simpleDialog.GetComponent<SimpleDialog>().SetContent(
            TextLocalization.GetText("UI_Genaric_Title_Error_String"),
            TextLocalization.GetText("UI_Genaric_Desc_Cant_Connect_String"));

        Debug.Log("-------------转圈-------------");

        Debug.Log("--------礼包的数组长度" + selectLimitedGiftBagToMsg.data.data.Length);

        // Only the first entry of each reward row is shown. The icon, rim and number arrays must
        // be at least as long as data.data.
        for (int i = 0; i < selectLimitedGiftBagToMsg.data.data.Length; i++)
        {
            string atlasName = string.Empty;
            string spriteName = string.Empty;
            string iconRim = "UI_Rim_Grey";
            int num = 0;
            // The server's numeric type is cast to GiftBagType. An unmatched type falls through to
            // default, giving empty atlas and sprite names, the grey rim and a count of 0.
            switch ((GiftBagType)selectLimitedGiftBagToMsg.data.data[i][0].type)
            {
                case GiftBagType.AllyCard:
                    MonsterTable mt = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
                    Monster monster = mt.GetMonsterByid(selectLimitedGiftBagToMsg.data.data[i][0].id);
                    atlasName = monster.atlasName;
                    spriteName = monster.spriteName;
                    iconRim = UISupport.GetSpriteNameByRarity(monster.Rarity);
                    num = selectLimitedGiftBagToMsg.data.data[i][0].num;
                    break;
                case GiftBagType.AllBomb:
                    atlasName = "OutGmameUIAtlas";
                    spriteName = "allbombs";
                    num = selectLimitedGiftBagToMsg.data.data[i][0].num;
                    break;
                case GiftBagType.Bomb:
                    BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
                    Bomb bomb = bombTable.GetBombByID(selectLimitedGiftBagToMsg.data.data[i][0].id);
                    atlasName = bomb.bombAtlasName;
                    spriteName = bomb.bombSpriteName;
                    num = selectLimitedGiftBagToMsg.data.data[i][0].num;
                    break;
                // Coin and Gems use fixed shop icons and leave num at 0, so their label shows "0".
                case GiftBagType.Coin:
                    atlasName = "Shopatlas";
                    spriteName = "item_coin07";
                    break;
                case GiftBagType.Gems:
                    atlasName = "Shopatlas";
                    spriteName = "item_gem07";
                    break;
                // MP and Gold both look up their icon in the potion table by id.
                case GiftBagType.MP:
                case GiftBagType.Gold:
                    PotionTable pt = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable)
                        as PotionTable;
                    Potion potion = pt.GetPotionByID(selectLimitedGiftBagToMsg.data.data[i][0].id);
                    atlasName = potion.potionAtlasName;
                    spriteName = potion.potionSpriteName;
                    num = selectLimitedGiftBagToMsg.data.data[i][0].num;
                    break;
                default:
                    break;
            }
            limitedGiftBagIconArray[i].atlas = UISupport.GetAtlasByName(atlasName);
            limitedGiftBagIconArray[i].spriteName = spriteName;
            limitedGiftBagRimArray[i].spriteName = iconRim;
            limitedGiftBagNumArray[i].text = num.ToString();
        }
        dialog.SetActive(true);
        Debug.Log("显示UI");
    }

    /// <summary>
    /// Hides the dialog and drops the billing subscriptions made when it was opened.
    /// </summary>
    void CloseButtonOnClick()
    {
        dialog.SetActive(false);
        ReleaseGoogleEvent();
    }

    /// <summary>
    /// Shows the same loading popup, then requests an order id. If the center server configuration
    /// has not arrived yet, it only calls InitCenterServer again and starts no order.
    /// </summary>
    void OkButtonOnClick()
    {
        UnityEngine.Object obj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.LoadingAndMask));
        GameObject go = obj as GameObject;
        UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
        PopupLayer.Instance.PopupModelView(uiCamera, go.transform);
        LoadingAndMask lam = go.GetComponent<LoadingAndMask>();
        lam.duration = 60f;
        lam.simpleDialog.GetComponent<SimpleDialog>().closeDialogViewDelegate
            = RecoverUI;
        lam.simpleDialog.GetComponent<SimpleDialog>().SetContent(
            TextLocalization.GetText("UI_Genaric_Title_Error_String"),
            TextLocalization.GetText("UI_Genaric_Desc_Cant_Connect_String"));

        if (ServerManager.Instance.initCenterServerToMsg != null)
        {
            // Builds, for example, "<get_order_id_url>?session_id=abc&server_id=3" from the center
            // server reply and the login session.
            string url = string.Format("{0}?session_id={1}&server_id={2}", ServerManager.Instance.initCenterServerToMsg.get_order_id_url,
                        ServerManager.Instance.initLoginSessionToMsg.session_id, ServerManager.Instance.initLoginSessionToMsg.server_id);
            ServerManager.Instance.GET(url, CreateOrderCallBack);
        }
        else
        {
            ServerManager.Instance.InitCenterServer();
        }
    }

    /// <summary>
    /// On success, inserts a pending row keyed "&lt;unix seconds&gt;_&lt;order_id&gt;" with empty
    /// purchase data and product id, logs a charge request using the price from the last inventory
    /// query, and starts the Google purchase with the order id as its payload.
    /// </summary>
    void CreateOrderCallBack(string status, string text)
    {
        if (status == null)
        {
            DeJson.Deserializer jsonParser = new DeJson.Deserializer();
            createOrderToMsg = jsonParser.Deserialize<msg.to.CreateOrderToMsg>(text);
            bool preDBOpen = DataBaseManager.IsDBOpened;
            if (!preDBOpen)
                DataBaseManager.instance.OpenDB();
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string temptime = Convert.ToInt64(timeSpan.TotalSeconds).ToString();
            DataBaseManager.instance.InsertOrder(temptime + "_" + createOrderToMsg.order_id, string.Empty, createOrderToMsg.order_id, string.Empty);
            DataAnalysisManager.Instance.OnCurrencyChargeRequest(createOrderToMsg.order_id, "GiftBag", storeitem_price,
                        storeitem_code, 0, "GoogleStore");
            if (!preDBOpen)
                DataBaseManager.instance.CloseDB();

            GoogleIAB.purchaseProduct(productID, createOrderToMsg.order_id);
            // The listeners are added only when no "BuyLimitedGiftBagSuccess" entry exists yet,
            // which prevents duplicate registration across repeated orders.
            if (!Messenger.eventTable.ContainsKey("BuyLimitedGiftBagSuccess"))
            {
                Messenger.AddListener("BuyLimitedGiftBagSuccess", BuyLimitedGiftBagSuccess);
                Messenger.AddListener("BuyLimitedGiftBagFail", BuyLimitedGiftBagFail);
            }
        }
    }

    /// <summary>
    /// Used as the close callback of the loading popup's error dialog, so the user can try again.
    /// </summary>
    void RecoverUI()
    {
        okButton.isEnabled = true;
        closeButton.isEnabled = true;
    }

    /// <summary>
    /// Removes both listeners, zeroes remainTime and hides the entry button, the dialog and every
    /// popup.
    /// </summary>
    void BuyLimitedGiftBagSuccess()
    {
        Messenger.RemoveListener("BuyLimitedGiftBagSuccess", BuyLimitedGiftBagSuccess);
        Messenger.RemoveListener("BuyLimitedGiftBagFail", BuyLimitedGiftBagFail);
        remainTime = 0;
        openDialogButton.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
        PopupLayer.Instance.CloseAllModelViews();
    }

    /// <summary>
    /// Removes both listeners and re-enables the buttons while leaving the dialog open.
    /// </summary>
    void BuyLimitedGiftBagFail()
    {
        Messenger.RemoveListener("BuyLimitedGiftBagSuccess", BuyLimitedGiftBagSuccess);
        Messenger.RemoveListener("BuyLimitedGiftBagFail", BuyLimitedGiftBagFail);
        okButton.isEnabled = true;
        closeButton.isEnabled = true;
    }

    /// <summary>
    /// Undoes every subscription made in OpenDialogButtonOnClick.
    /// </summary>
    void ReleaseGoogleEvent()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }
}
