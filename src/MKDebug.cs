using UnityEngine;

/// <summary>
/// Debug lines from the NGUI screens, written to the engine's log.
/// </summary>
public class MKDebug
{
    public static void LogNGUI(string message)
    {
        Debug.Log("[NGUI] " + message);
    }
}
