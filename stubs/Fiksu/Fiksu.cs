// Stand-in for the Fiksu SDK for Unity: Fiksu.Initialize and the keys of its settings. The call is
// recorded in the log and nothing more.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Fiksu
{
    public const string ITunesApplicationIDKey = "ITunesApplicationID";
    public const string DebugModeEnabledKey = "DebugModeEnabled";
    public const string ProductIdentifiersKey = "ProductIdentifiers";

    public static void Initialize(Dictionary<string, object> settings)
    {
        string values = settings == null ? "" : string.Join(", ", settings.Select(p => p.Key + "=" + Show(p.Value)));
        Debug.Log("Fiksu.Initialize({" + values + "})");
    }

    static string Show(object value)
    {
        string[] list = value as string[];
        return list != null ? "[" + string.Join(",", list) + "]" : value + "";
    }
}
