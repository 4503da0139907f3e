using UnityEngine;

/// <summary>
/// Writes the player's id to the key chain that UUID.getUUID reads (PlayerPrefs stand in for the
/// key chain).
/// </summary>
public class UID
{
    /// <summary>
    /// Stores the device's own id (the identifier for vendor) as the player's id.
    /// </summary>
    public static void UDID()
    {
        UpChainID(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Replaces the stored id with the given one.
    /// </summary>
    public static void UpChainID(string id)
    {
        PlayerPrefs.SetString(UUID.KeyChainKey, id);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The stored id, or an empty string when there is none.
    /// </summary>
    public static string ChainID()
    {
        return UUID.getUUID();
    }

    public static void RemoveChainID()
    {
        PlayerPrefs.DeleteKey(UUID.KeyChainKey);
        PlayerPrefs.Save();
    }
}
