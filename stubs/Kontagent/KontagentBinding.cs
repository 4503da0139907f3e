// Stand-in for the Kontagent analytics SDK for Unity: KontagentBinding (sessions, device
// information, debug switch, custom events, revenue). Each call is recorded in the log and nothing
// more.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each method writes one Debug.Log line with its name and arguments, leaving out the API key, and
/// sends nothing; Format shows a null table as {}.
/// </summary>
public static class KontagentBinding
{
    public static void startSession(string apiKey, bool testMode)
    {
        Debug.Log("Kontagent.startSession(testMode " + testMode + ")");
    }

    public static void stopSession()
    {
        Debug.Log("Kontagent.stopSession()");
    }

    public static void sendDeviceInformation(Dictionary<string, string> optionalParams)
    {
        Debug.Log("Kontagent.sendDeviceInformation(" + Format(optionalParams) + ")");
    }

    public static void enableDebug()
    {
        Debug.Log("Kontagent.enableDebug()");
    }

    public static void disableDebug()
    {
        Debug.Log("Kontagent.disableDebug()");
    }

    public static void customEvent(string eventName, Dictionary<string, string> optionalParams)
    {
        Debug.Log("Kontagent.customEvent(" + eventName + ", " + Format(optionalParams) + ")");
    }

    public static void revenueTracking(int value, Dictionary<string, string> optionalParams)
    {
        Debug.Log("Kontagent.revenueTracking(" + value + ", " + Format(optionalParams) + ")");
    }

    static string Format(Dictionary<string, string> values)
    {
        if (values == null) return "{}";
        return "{" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
