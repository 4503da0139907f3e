// Stand-in for the SponsorPay (Fyber) SDK for Unity: SPUser (the base that
// src/SponsorPay/UnsupportedPlatformSPUser.cs overrides), SPUtils, RequestError,
// SuccessfulCurrencyResponse and SponsorPayPlugin, the plugin object whose interstitial and video
// offer requests and events a game's Fyber manager uses. There are no ads here: no interstitial or
// video offer is ever available, shown or paid for, and the events say so. Answers come on a later
// frame, as the SDK's answers do. The events use System.Action.
using System;
using UnityEngine;

namespace SponsorPay
{
    public abstract class SPUser
    {
        protected abstract void NativePut(string json);

        protected abstract void NativeReset();

        protected abstract string GetJsonMessage(string key);
    }

    public static class SPUtils
    {
        public static void printWarningMessage()
        {
            Debug.LogWarning("SponsorPay: this platform is not supported");
        }
    }

    public class RequestError
    {
    }

    public class SuccessfulCurrencyResponse
    {
    }

    public class SponsorPayPlugin
    {
        public event Action<bool> OnInterstitialRequestResponseReceived;
        public event Action<string> OnInterstitialRequestErrorReceived;
        public event Action<string> OnInterstitialStatusCloseReceived;
        public event Action<string> OnInterstitialStatusErrorReceived;
        public event Action<bool> OnBrandEngageRequestResponseReceived;

        // Answers that no interstitial ad is available.
        public void RequestInterstitialAds()
        {
            Debug.Log("SponsorPay: RequestInterstitialAds: no ads available");
            SdkCallbacks.Later(() =>
            {
                if (OnInterstitialRequestResponseReceived != null) OnInterstitialRequestResponseReceived(false);
            });
        }

        public void ShowInterstitialAd()
        {
            Debug.Log("SponsorPay: ShowInterstitialAd: no ad to show");
            SdkCallbacks.Later(() =>
            {
                if (OnInterstitialStatusErrorReceived != null) OnInterstitialStatusErrorReceived("no interstitial ad is available");
            });
        }

        // Answers that no video offer is available.
        public void RequestBrandEngageOffers()
        {
            Debug.Log("SponsorPay: RequestBrandEngageOffers: no offers available");
            SdkCallbacks.Later(() =>
            {
                if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(false);
            });
        }
    }
}
