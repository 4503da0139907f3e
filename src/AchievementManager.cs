using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the achievements from the game's events. An event (something built, got, upgraded,
/// passed or killed, with conditions such as its sub type, id, camp, level or star) adds its value
/// to each achievement of the same object and action type whose conditions it meets and that is
/// not completed yet; the achievement completes on reaching its target, and the reward is then
/// claimed on the achievement panel. Progress of the achievements that reset at a moment (game,
/// mission or world-map start) goes back to its default then.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    static AchievementManager _instance;

    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(AchievementManager)) as AchievementManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// saveNow writes PlayerPrefs out at once; the frequent events (kills in battle) leave it to
    /// the next save.
    /// </summary>
    public void SubmitAchievementAddEvent(AchievementObjectType objectType, AchievementActionType actionType, float addValue, List<AchievementCondition> conditions, bool saveNow = false)
    {
        foreach (AchievementData achievement in AchievementTable.achievementList)
        {
            if (achievement.objectType != objectType || achievement.actionType != actionType)
            {
                continue;
            }
            if (achievement.isCompleted)
            {
                continue;
            }
            if (!IsConditionsMet(achievement.conditions, conditions))
            {
                continue;
            }
            achievement.UpdateData(achievement.currentValue + addValue);
        }

        if (saveNow)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Progress restarts at the default for the achievements that reset at this moment. A
    /// completed one keeps its state, so a reward not claimed yet is not lost.
    /// </summary>
    public void ResetData(AchievementResetTime resetTime)
    {
        foreach (AchievementData achievement in AchievementTable.achievementList)
        {
            if (achievement.resetTime == resetTime && !achievement.isCompleted)
            {
                achievement.UpdateData(achievement.defaultValue);
            }
        }
    }

    public void OnAchievementComplete(int achievementID)
    {
        OutLog.Instance.Log("Achievement completed: " + achievementID);
    }

    /// <summary>
    /// An achievement's conditions come in layers: every layer must be met, and a layer is met when
    /// one of its conditions is met by one of the event's conditions.
    /// </summary>
    static bool IsConditionsMet(List<AchievementCondition> required, List<AchievementCondition> given)
    {
        Dictionary<int, bool> layers = new Dictionary<int, bool>();
        foreach (AchievementCondition condition in required)
        {
            bool met = IsConditionMet(condition, given);
            bool layerMet;
            if (layers.TryGetValue(condition.layer, out layerMet))
            {
                layers[condition.layer] = layerMet || met;
            }
            else
            {
                layers.Add(condition.layer, met);
            }
        }
        foreach (bool layerMet in layers.Values)
        {
            if (!layerMet)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// An unspecified condition is always met. A level or star condition is a least value (an ally
    /// upgraded past level 5 meets "level 5"); the others must be equal.
    /// </summary>
    static bool IsConditionMet(AchievementCondition condition, List<AchievementCondition> given)
    {
        if (condition.conditionType == AchievementConditionType.Unspecified)
        {
            return true;
        }
        if (given == null)
        {
            return false;
        }
        foreach (AchievementCondition g in given)
        {
            if (g.conditionType != condition.conditionType)
            {
                continue;
            }
            int needed, value;
            if ((condition.conditionType == AchievementConditionType.Level || condition.conditionType == AchievementConditionType.Star)
                && int.TryParse(condition.conditionValue, out needed) && int.TryParse(g.conditionValue, out value))
            {
                if (value >= needed)
                {
                    return true;
                }
            }
            else if (string.Equals(g.conditionValue, condition.conditionValue, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
