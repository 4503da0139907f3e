using System.Collections.Generic;

/// <summary>
/// Counts the game's events toward the achievements of AchievementTable: an event of an object
/// type and action, with the conditions it meets (sub-type, id, camp, level, star), moves every
/// open achievement of that type and action whose own conditions it all meets.
/// </summary>
public class AchievementManager
{
    private static AchievementManager instance;

    public static AchievementManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AchievementManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Adds value to each matching achievement's count, or with accumulate false sets the count to
    /// value. Completed achievements no longer count.
    /// </summary>
    public void SubmitAchievementAddEvent(AchievementObjectType objectType, AchievementActionType actionType,
        float value, List<AchievementCondition> conditions, bool accumulate = true)
    {
        foreach (AchievementData achievement in AchievementTable.achievementList)
        {
            if (achievement.isCompleted || achievement.objectType != objectType || achievement.actionType != actionType)
            {
                continue;
            }
            if (!MeetsAll(achievement.conditions, conditions))
            {
                continue;
            }
            achievement.UpdateData(accumulate ? achievement.currentValue + value : value);
        }
    }

    /// <summary>
    /// Starts over the achievements that reset at this time (a new game, a mission, the world map).
    /// </summary>
    public void ResetData(AchievementResetTime resetTime)
    {
        foreach (AchievementData achievement in AchievementTable.achievementList)
        {
            if (achievement.resetTime == resetTime)
            {
                achievement.Reset();
            }
        }
    }

    public void OnAchievementComplete(int achievementID)
    {
        OutLog.Instance.Log("Achievement completed: " + achievementID);
    }

    /// <summary>
    /// Each required condition needs a submitted one of the same type and value; an Unspecified
    /// condition asks for nothing.
    /// </summary>
    private static bool MeetsAll(List<AchievementCondition> required, List<AchievementCondition> submitted)
    {
        foreach (AchievementCondition need in required)
        {
            if (need.conditionType == AchievementConditionType.Unspecified)
            {
                continue;
            }
            bool met = false;
            if (submitted != null)
            {
                foreach (AchievementCondition given in submitted)
                {
                    if (given.conditionType == need.conditionType && given.conditionValue == need.conditionValue)
                    {
                        met = true;
                        break;
                    }
                }
            }
            if (!met)
            {
                return false;
            }
        }
        return true;
    }
}
