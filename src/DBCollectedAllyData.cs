/// <summary>
/// One collected ally as the save database keeps it: the ally tower's ID, its monster, how many
/// were collected, and the ally's level and star.
/// </summary>
public class DBCollectedAllyData
{
    public int allyID;
    public int monsterID;
    public int collectedNum;
    public int level;
    public int star;

    /// <summary>
    /// A separate copy, so changing one does not change the other.
    /// </summary>
    public DBCollectedAllyData GetClone()
    {
        return (DBCollectedAllyData)MemberwiseClone();
    }
}
