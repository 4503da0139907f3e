/// <summary>
/// An in-app purchase item, by its store position id: a row of IAPTable, and in the save data a
/// first purchase the player has made.
/// </summary>
public class IAPData
{
    public int id;
}
