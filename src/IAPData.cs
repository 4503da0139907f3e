/// <summary>
/// An in-app purchase item, by its store position id: a row of IAPTable, and in the save data a
/// first purchase the player has made.
/// </summary>
public class IAPData
{
    public int id;
    /// <summary>
    /// In the save data: how many times the pack was bought.
    /// </summary>
    public int count;
}
