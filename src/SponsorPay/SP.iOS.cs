/*
 * Declares delegate signatures only, for two namespaces. Handlers receive either a typed response
 * or error object, a bool for whether offers are available, or a String message. The LitJson
 * delegates pair an internal non-generic form on Object with a public generic form.
 */
using System;


namespace SponsorPay
{
    #region Delegates

    public delegate void ErrorHandler(RequestError error);
    /// <summary>
    /// The coin delta arrives as a double, together with its transaction id String.
    /// </summary>
    public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, String transactionId);
    public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
    /// <summary>
    /// Reports only availability; failures come through the separate error handler, which takes a
    /// String message.
    /// </summary>
    public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
    public delegate void BrandEngageRequestErrorReceivedHandler(String message);
    public delegate void BrandEngageResultHandler(String message);
    public delegate void InterstitialRequestResponseReceivedHandler(bool offersAvailable);
    public delegate void InterstitialRequestErrorReceivedHandler(String message);
    public delegate void InterstitialStatusCloseHandler(String closeReason);
    public delegate void InterstitialStatusErrorHandler(String message);
    public delegate void OfferWallResultHandler(String message);

    #endregion

    #region internal public Callbacks

    public delegate void NativeExceptionHandler(string message);

    #endregion
}


namespace LitJson
{

    #region Delegates

    /// <summary>
    /// Object resolves to System.Object through the using System directive, so any value can be
    /// passed in and returned.
    /// </summary>
    internal delegate Object ImporterFunc(Object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    public delegate IJsonWrapper WrapperFactory();
    internal delegate void ExporterFunc(Object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    #endregion
}
