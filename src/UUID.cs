using UnityEngine;

/// <summary>
/// The player's id, as the device keeps it in its key chain (PlayerPrefs stand in for the key
/// chain). UID writes it; an empty string means none has been stored yet.
/// </summary>
public class UUID
{
    /// <summary>
    /// Where the key chain value is kept; UID writes under the same key.
    /// </summary>
    public const string KeyChainKey = "KeyChain_UUID";

    public static string getUUID()
    {
        return PlayerPrefs.GetString(KeyChainKey, string.Empty);
    }
}
