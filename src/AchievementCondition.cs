/*
 * Holds one condition of an achievement as a layer number, a condition type and a text value. The
 * parameterless constructor gives layer 0, the Unspecified type and an empty value, and the
 * two-argument constructor also uses layer 0.
 */
using UnityEngine;

public class AchievementCondition
{
    public int layer;
    public AchievementConditionType conditionType;
    public string conditionValue;

    public AchievementCondition()
    {
        layer = 0;
        conditionType = AchievementConditionType.Unspecified;
        conditionValue = string.Empty;
    }

    public AchievementCondition(int layer, AchievementConditionType conditionType, string conditionValue)
    {
        this.layer = layer;
        this.conditionType = conditionType;
        this.conditionValue = conditionValue;
    }

    public AchievementCondition(AchievementConditionType conditionType, string conditionValue)
    {
        this.layer = 0;
        this.conditionType = conditionType;
        this.conditionValue = conditionValue;
    }
}
