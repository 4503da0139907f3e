/// <summary>
/// One hero equipment as the save database keeps it: the equipment ID of HeroEquipmentTable with
/// the level and star the player has raised it to.
/// </summary>
public class DBHeroEquipmentData
{
    public int id;
    public int level;
    public int star;
}
