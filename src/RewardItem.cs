/// <summary>
/// One reward as the reward screens show it: the item, its icon, its name and description, how
/// many and its rarity (which picks the shine around the icon).
/// </summary>
public class RewardItem
{
    public int id;
    public string atlasName;
    public string spriteName;
    public string itemName;
    public string itemDesc;
    public int num;
    public int rarity;
}
