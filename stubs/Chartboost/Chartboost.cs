// Stand-in for the Chartboost SDK for Unity: Chartboost.trackInAppGooglePlayPurchaseEvent, the one
// call the scripts make. No ad is ever shown or paid for; the tracking call is recorded in the log
// and nothing more.
using UnityEngine;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static void trackInAppGooglePlayPurchaseEvent(string title, string description, string price,
            string currency, string productID, string purchaseData, string purchaseSignature)
        {
            Debug.Log("Chartboost.trackInAppGooglePlayPurchaseEvent(" + title + ", " + description + ", " + price
                + ", " + currency + ", " + productID + ")");
        }
    }
}
