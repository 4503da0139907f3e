/*
 * Pairs an integer achievement field with an integer receive flag.
 */
using UnityEngine;

public class AchievementReceiveData
{
    public int achievementData;
    public int receiveFlag;

}
