using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ally towers taken into the level: one tower id per ally slot, as the ally selection saved
/// them in PlayerPrefs ("allytower0".., 0 for an empty slot). There are three slots, four once
/// the fourth is bought. A tower base (LevelManager.normalTowerID) builds only these: of its build
/// skills, those that spawn one of the chosen allies.
/// </summary>
public static class AllyTowerConfiger
{
    const int DefaultSlots = 3;

    public static List<int> AllyTowers = new List<int>();

    public static void InitTowers()
    {
        AllyTowers.Clear();
        int slots = DefaultSlots + PlayerPrefs.GetInt(Const.NewAllyTowerSlot);
        for (int i = 0; i < slots; i++)
        {
            AllyTowers.Add(PlayerPrefs.GetInt("allytower" + i));
        }

        Props towerBase = UnitManager.GetOrigProps(LevelManager.normalTowerID);
        List<int> builds = new List<int>();
        foreach (int skill in towerBase.GetProp<int[]>(UnitProperty.CommandSkills, true))
        {
            if (AllyTowers.Contains(UnitManager.GetOrigProps(skill).GetProp<int>(UnitProperty.SpawnUnit)))
            {
                builds.Add(skill);
            }
        }
        towerBase.SetProp(UnitProperty.CommandSkills, builds.ToArray());
    }
}
