// Stand-in for the Flurry analytics SDK for Unity: FlurryAPI's timed events. Each call is recorded
// in the log and nothing more.
using UnityEngine;

public static class FlurryAPI
{
    public static void StartTimeEvent(string eventName)
    {
        Debug.Log("Flurry.StartTimeEvent(" + eventName + ")");
    }

    public static void EndTimeEvent(string eventName)
    {
        Debug.Log("Flurry.EndTimeEvent(" + eventName + ")");
    }
}
