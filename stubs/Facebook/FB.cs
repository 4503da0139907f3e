// Stand-in for the Facebook SDK for Unity: FB (Init, Login, Logout, API, AppRequest, PublishInstall,
// AppEvents, IsLoggedIn, UserId), FBResult, the callback delegates and Facebook.HttpMethod.
// There is no Facebook here, as when offline: Init calls back, nobody is ever logged in, and Login,
// API, AppRequest and PublishInstall answer with an error. Answers come on a later frame, as the
// SDK's answers do.
using System.Collections.Generic;
using UnityEngine;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    // Null when the call went through.
    public string Error { get; private set; }
}

public static class FB
{
    const string Offline = "Facebook is not reachable";

    public static bool IsLoggedIn { get { return false; } }

    public static string UserId { get { return ""; } }

    public static void Init(InitDelegate onInitComplete, string appId = null, HideUnityDelegate onHideUnity = null)
    {
        Debug.Log("FB.Init(" + appId + ")");
        if (onInitComplete != null) SdkCallbacks.Later(() => onInitComplete());
    }

    public static void Login(string scope, FacebookDelegate callback = null)
    {
        Debug.Log("FB.Login(" + scope + "): " + Offline);
        Fail(callback);
    }

    public static void Logout()
    {
        Debug.Log("FB.Logout()");
    }

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null)
    {
        Debug.Log("FB.API(" + method + " " + query + "): " + Offline);
        Fail(callback);
    }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds,
        int? maxRecipients, string data, string title, FacebookDelegate callback)
    {
        Debug.Log("FB.AppRequest(" + title + "): " + Offline);
        Fail(callback);
    }

    public static void PublishInstall(FacebookDelegate callback = null)
    {
        Debug.Log("FB.PublishInstall(): " + Offline);
        Fail(callback);
    }

    static void Fail(FacebookDelegate callback)
    {
        if (callback != null) SdkCallbacks.Later(() => callback(new FBResult("", Offline)));
    }

    public static class AppEvents
    {
        public static void LogEvent(string logEvent)
        {
            Debug.Log("FB.AppEvents.LogEvent(" + logEvent + ")");
        }
    }
}

namespace Facebook
{
    public enum HttpMethod
    {
        GET
    }
}
