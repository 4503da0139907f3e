// Stand-in for Prime31's Google Play In-App Billing plugin: GoogleIAB, GoogleIABManager (its events),
// GooglePurchase and GoogleSkuInfo. There is no Play Store here: init reports billing as supported,
// a query answers with the products asked for that the store lists, each with its price as the store
// shows it (currency code, then the amount: "US$0.99"), and no purchases owned, and every purchase
// ends unpaid through purchaseFailedEvent; consuming fails, as nothing is owned.
// Answers come on a later frame, through the manager's GameObject, as the plugin's answers do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string orderId;
    public string productId;

    public override string ToString()
    {
        return "<GooglePurchase> orderId: " + orderId + ", productId: " + productId;
    }
}

public class GoogleSkuInfo
{
    public string title;
    public string price;
    public string productId;
    public string description;

    public override string ToString()
    {
        return "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + price;
    }
}

public static class GoogleIAB
{
    public static void init(string publicKey)
    {
        Debug.Log("GoogleIAB.init");
        GoogleIABManager manager = GoogleIABManager.Get();
        SdkCallbacks.Later(manager.AnswerInit);
    }

    public static void queryInventory(string[] skus)
    {
        Debug.Log("GoogleIAB.queryInventory(" + (skus == null ? "" : string.Join(",", skus)) + ")");
        string[] asked = skus == null ? new string[0] : (string[])skus.Clone();
        GoogleIABManager manager = GoogleIABManager.Get();
        SdkCallbacks.Later(() => manager.AnswerQuery(asked));
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        Debug.Log("GoogleIAB.purchaseProduct(" + sku + "): not paid");
        GoogleIABManager manager = GoogleIABManager.Get();
        SdkCallbacks.Later(() => manager.AnswerPurchase(sku));
    }

    public static void consumeProduct(string sku)
    {
        Debug.Log("GoogleIAB.consumeProduct(" + sku + "): not owned");
        GoogleIABManager manager = GoogleIABManager.Get();
        SdkCallbacks.Later(() => manager.AnswerConsume(sku));
    }
}

// The plugin's manager: its events carry the store's answers, handed on a later frame. It lives on a
// GameObject kept across scenes, made on first use.
public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static GoogleIABManager instance;
    internal bool initialised;

    internal static GoogleIABManager Get()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<GoogleIABManager>();
        }
        return instance;
    }

    internal void AnswerInit()
    {
        initialised = true;
        if (billingSupportedEvent != null) billingSupportedEvent();
    }

    // The store's listing: the products the game's server sells (its IAP config), with their prices in US dollars.
    static readonly Dictionary<string, string> Listing = new Dictionary<string, string>
    {
        { "limited_gift_bag", "1.99" }, { "gems_50", "0.99" }, { "gems_300", "4.99" }
    };

    // The products asked for that the store lists, once each, with their prices; nothing is owned.
    internal void AnswerQuery(string[] skus)
    {
        if (!initialised)
        {
            if (queryInventoryFailedEvent != null) queryInventoryFailedEvent("billing is not initialised");
            return;
        }
        List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
            if (sku != null && Listing.ContainsKey(sku) && !found.Exists(s => s.productId == sku))
                found.Add(new GoogleSkuInfo { productId = sku, title = "", price = "US$" + Listing[sku], description = "" });
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(new List<GooglePurchase>(), found);
    }

    internal void AnswerPurchase(string sku)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent("purchase of " + sku + " not completed: no payment was made");
    }

    internal void AnswerConsume(string sku)
    {
        if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(sku + " is not owned");
    }

}
