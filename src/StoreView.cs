/*
 * Runs the store popup with a coin tab and a gem tab. Start begins a timed analytics event and
 * selects the tab, and a coroutine shifts the view on z one frame later. In the coin tab, clicking
 * an item checks the gem balance. With enough gems it opens a CostAlertView confirmation whose
 * callback, BoolTransactionDelegate, spends gems, adds the pack and sends two analytics events;
 * otherwise it switches to the gem tab. Closing ends the timed event and calls
 * closeStoreViewDelegate. Two timeout coroutines swap a loading view for a failure dialog if it is
 * still showing after the wait.
 */
using UnityEngine;
using System.Collections;
using System;
/// <summary>
/// 商店の画面
/// </summary>
public class StoreView : MonoBehaviour
{
    public delegate void CloseStoreViewDelete();
    public CloseStoreViewDelete closeStoreViewDelegate;

    /// <summary>
    /// Defaults to Gem, so Start opens the gem tab unless ChangeToStore set another type before
    /// Start ran.
    /// </summary>
    StoreType storeType = StoreType.Gem;
    public UISprite CoinSprite;
    public UISprite GemSprite;
    public GameObject coinStore;
    public GameObject gemStore;
    public GameObject coinLabel;
    public GameObject gemLabel;

    /// <summary>
    /// Static, so the value is shared across all StoreView instances.
    /// </summary>
    public static string selectItemIAPID;

    public GameObject priceLoadingView;
    public GameObject priceFailDialog;

    public StoreItemView[] storeItemViews;
    string itemID;


    // Use this for initialization
    void Start()
    {
        FlurryAPI.StartTimeEvent(FlurryEvent.EnterShopEvent);

        if (storeType == StoreType.Gem)
        {
            ChangeToStore(StoreType.Gem);
        }

        StartCoroutine(LaterSetThisPosition());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Waits one frame, then pushes the view 100 units back on z; each run adds another -100.
    /// </summary>
    IEnumerator LaterSetThisPosition()
    {
        yield return 0;

        transform.localPosition += new Vector3(0, 0, -100);
    }

    /// <summary>
    /// The button name picks the tab; any other name leaves the current tab.
    /// </summary>
    void SwichStore(GameObject button)
    {
        if (button.name.Equals("ButCoins"))
        {
            ChangeToStore(StoreType.Coin);
        }
        else if (button.name.Equals("BuyGems"))
        {
            ChangeToStore(StoreType.Gem);
        }
    }
	
	/// <summary>
	/// Changes to sotre.
	/// </summary>
	/// <param name="type">Type.</param>
    public void ChangeToStore(StoreType type)
    {
        // The selected tab's icon gets the larger scale and the sprite name ending in S; the other
        // icon gets the smaller scale and the plain name.
        Vector3 bigSpriteScale = new Vector3(106, 106, 1);
        Vector3 smallSpriteScale = new Vector3(97, 98, 1);


        coinStore.SetActive((type == StoreType.Coin));
        gemStore.SetActive(type == StoreType.Gem);

        storeType = type;

        CoinSprite.spriteName = type == StoreType.Coin ? "temple-img24S" : "temple-img24";
        GemSprite.spriteName = type == StoreType.Gem ? "temple-img21S" : "temple-img21";

        CoinSprite.transform.localScale = type == StoreType.Coin ? bigSpriteScale : smallSpriteScale;
        GemSprite.transform.localScale = type == StoreType.Gem ? bigSpriteScale : smallSpriteScale;

        coinLabel.SetActive((type == StoreType.Coin));
        gemLabel.SetActive(type == StoreType.Gem);
    }

    /// <summary>
    /// Callback from the confirmation dialog opened in ClickItem; when b is false nothing is
    /// charged or granted.
    /// </summary>
    void BoolTransactionDelegate(bool b, Transaction trans)
    {

        if (b)
        {
            // The cost is taken from gems, while the amount is added under the current storeType,
            // so the tab open when the callback runs decides which resource grows.
            TempleData.Instance.CostResource(StoreType.Gem, trans.costGems);
            TempleData.Instance.AddResource(storeType, trans.getCoins, true);

            try
            {
                // Each event has its own try block, so a failure here is logged and the coin-gain
                // event below is still sent. Example: a 2000-coin pack for 80 gems gives the event
                // name BuyCoin_2000, with v 80 here and v 2000 below. st3 is PAYER once
                // GetCostGems is above zero.
                var dict = new System.Collections.Generic.Dictionary<string, string>();
                dict.Add("st1", "ECO");
                dict.Add("st2", "HC_SINK");
                dict.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
                dict.Add("v", trans.costGems.ToString());
                string json = "{\"eco_type\":\"BuyCoin\",\"coinPackID\":" + trans.getCoins + "}";
                dict.Add("data", json);
                string name = "BuyCoin_" + trans.getCoins;

                KontagentBinding.customEvent(name, dict);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }

            try
            {
                var dict = new System.Collections.Generic.Dictionary<string, string>();
                dict.Add("st1", "ECO");
                dict.Add("st2", "SC_SOURCE");
                dict.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
                dict.Add("v", trans.getCoins.ToString());
                string json = "{\"eco_type\":\"BuyCoin\",\"coinPackID\":" + trans.getCoins + "}";
                dict.Add("data", json);
                string name = "BuyCoin_" + trans.getCoins;

                KontagentBinding.customEvent(name, dict);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
    }


    void ClickItem(GameObject button)
    {
        StoreItemView itemView = button.GetComponent<StoreItemView>();
        int num = itemView.getNum;


        if (storeType == StoreType.Coin)
        {
            int cost = itemView.costGemsNum;

            // With enough gems the purchase waits for confirmation; nothing is spent until
            // BoolTransactionDelegate runs.
            if (TempleData.Instance.IsEnoughResource(StoreType.Gem, cost))
            {
                Transaction trans = new Transaction();
                trans.title = string.Format(ConstText.getValueByKey("UseGemUI_Title_BuyCoins"));
                trans.discription = string.Format(ConstText.getValueByKey("UseGemUI_Desc_BuyCoins"), num);

                trans.costGems = cost;
                trans.getCoins = num;

                CostAlertView.ShowDialog(trans.title, trans.discription, trans.costGems, trans.getCoins, BoolTransactionDelegate);
            }
            else
            {
                // Too few gems switches to the gem tab and logs the same add-currency event as the
                // resource bar.
                ChangeToStore(StoreType.Gem);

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
            }
        }
        else if (storeType == StoreType.Gem)
        {
        }

    }

    /// <summary>
    /// The database is opened before the write and closed after it, in that order.
    /// </summary>
    void BuyGemsLog(int num)
    {
        DataBaseManager.instance.OpenDB();

        DataBaseManager.instance.BuyGems(num);

        DataBaseManager.instance.CloseDB();
    }

    /// <summary>
    /// Only exact pack sizes match; for example, 2000 returns 80. Any other count logs an error and
    /// returns 0.
    /// </summary>
    int GetCostGemsToBuyCoins(int coins)
    {

        if (coins == 800)
        {
            return 30;
        }
        else if (coins == 2000)
        {
            return 80;
        }
        else if (coins == 5000)
        {
            return 180;
        }
        else if (coins == 12000)
        {
            return 350;
        }
        else if (coins == 25000)
        {
            return 750;
        }
        else if (coins == 65000)
        {
            return 1800;
        }
        else if (coins == 140000)
        {
            return 3500;
        }

        OutLog.Instance.LogError("not fond this item conis:" + coins + " return 0");

        return 0;
    }

    void ReceiveIAP_ID(string iap_id)
    {
    }


    /// <summary>
    /// Closes the popup, ends the timed shop event begun in Start, then notifies the listener if
    /// one is set.
    /// </summary>
    void ClosedStoreView()
    {
        PopupLayer.Instance.ClosePopupModelView();
        FlurryAPI.EndTimeEvent(FlurryEvent.EnterShopEvent);
        if (closeStoreViewDelegate != null)
        {
            closeStoreViewDelegate();
        }
    }

    void OnDestroy()
    {
    }



#region show dialog if wait too long
    /// <summary>
    /// If the loading view is still active after the wait, it is replaced by a failure dialog; if
    /// it was already hidden, the coroutine does nothing.
    /// </summary>
    IEnumerator LaterShowPriceFailDialog(float time)
    {
        yield return new WaitForSeconds(time);
        if (priceLoadingView.activeSelf)
        {
            priceLoadingView.SetActive(false);
            priceFailDialog.SetActive(true);
            SimpleDialog simipleDialog = priceFailDialog.GetComponent<SimpleDialog>();
            simipleDialog.SetContent(ConstText.getValueByKey("ConnectStoreFail_Title"), ConstText.getValueByKey("ConnectStoreFail_Content"));
        }
    }

    public GameObject buyLoadingView;
    public GameObject buyFailDialog;

    /// <summary>
    /// The same timeout check as above, for the buy loading view.
    /// </summary>
    IEnumerator LaterShowBuyFailDialog(float time)
    {
        yield return new WaitForSeconds(time);
        if (buyLoadingView.activeSelf)
        {
            buyLoadingView.SetActive(false);
            buyFailDialog.SetActive(true);
            SimpleDialog simipleDialog = buyFailDialog.GetComponent<SimpleDialog>();
            simipleDialog.SetContent(ConstText.getValueByKey("ConnectStoreFail_Title"), ConstText.getValueByKey("ConnectStoreFail_Content"));
        }
    }
    #endregion


    #region for IAP
    string productIdentifier;
    string receipt;

    msg.to.CreateOrderToMsg createOrderToMsg;
    #endregion


}
