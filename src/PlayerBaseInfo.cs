using System.Collections.Generic;

/// <summary>
/// The card battle player's base data (NetPlayer): nick name and id, the gems by kind
/// ("gem0".."gem2" to their counts, only those held), the money gems, level and stars.
/// </summary>
public class PlayerBaseInfo
{
    public string playerNickName;
    public string playerUUID;
    public Dictionary<string, int> gems = new Dictionary<string, int>();
    public int MoneyGemNum;
    public int level;
    public int star;
}
