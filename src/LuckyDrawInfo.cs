/// <summary>
/// item.
/// for：LuckyDrawTable中的item存储
/// </summary>
public class LuckyDrawInfo
{
#region member field
	public int id;
	public int costID; //2001, 2002
	/// <summary>
	/// Rarity also selects the shine effect and, for allies, the pool the ally is drawn from.
	/// </summary>
	public int rarity;//1 porbability 【稀有度】
	public string name;//item name
	public string description;//item description
	public string atlasName;//item icon

	public string spriteName;//item icon
	public string itemType;//item type
	/// <summary>
	/// For allies this is overwritten with the monster ID after the draw is saved.
	/// </summary>
	public int itemID;//item id
	public int itemQty;//item num
	public int weight;//probability weight
	public int DropOn10;//10连抽
#endregion
}
