/// <summary>
/// What training an ability to a level costs (HeorProperty.GetCostByAbilityAndLevel): the
/// training time in minutes.
/// </summary>
public class LevelAndCost
{
    public int trainTime;
}
