// Stand-in for Messenger (the static event messenger the scripts use): a table of listeners by event name.
// AddListener adds a handler, RemoveListener takes it off (dropping the name once none is left, and doing
// nothing for a name or handler not there), Broadcast calls the event's handlers, if any.
// Kept out of the build as .pending: it takes the Callback delegate of src/ChartboostSDK/SP.iOS.cs, which builds
// once UnityEngine.AssetBundle and tk2dSpriteCollectionData exist; then rename this file to Messenger.cs.
using System;
using System.Collections.Generic;

public static class Messenger
{
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = (Callback)current + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
            return;
        Callback rest = (Callback)current - handler;
        if (rest == null)
            eventTable.Remove(eventType);
        else
            eventTable[eventType] = rest;
    }

    public static void Broadcast(string eventType)
    {
        Delegate current;
        if (eventTable.TryGetValue(eventType, out current))
            ((Callback)current)();
    }
}
