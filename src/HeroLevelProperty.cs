using System;
using System.Collections.Generic;

/// <summary>
/// A hero at one level: the abilities at their levels and the equipment worn. In HeorProperty it
/// is a table row (what a hero of that level may learn); in NetPlayer it is the hero as the player
/// has it.
/// </summary>
[Serializable]
public class HeroLevelProperty
{
    public int heroLevel;
    public List<AbilityAndLevel> abilityAndLevelList = new List<AbilityAndLevel>();
    public List<int> equipedIDlist = new List<int>();

    /// <summary>
    /// Takes the base properties (the level) of another, leaving the abilities and equipment.
    /// </summary>
    public void GetBasePropertyFromProperty(HeroLevelProperty property)
    {
        heroLevel = property.heroLevel;
    }

    /// <summary>
    /// An ability learned at a level: a new ability is added, a known one is raised to that level
    /// (never lowered).
    /// </summary>
    public void AddAbilityLevel(AbilityAndLevel abilityAndLevel)
    {
        foreach (AbilityAndLevel known in abilityAndLevelList)
        {
            if (known.heroAbility == abilityAndLevel.heroAbility)
            {
                if (abilityAndLevel.abilityLevel > known.abilityLevel)
                {
                    known.abilityLevel = abilityAndLevel.abilityLevel;
                }
                return;
            }
        }
        AbilityAndLevel added = new AbilityAndLevel();
        added.heroAbility = abilityAndLevel.heroAbility;
        added.abilityLevel = abilityAndLevel.abilityLevel;
        abilityAndLevelList.Add(added);
    }

    public void ClearAbilityList()
    {
        abilityAndLevelList.Clear();
    }

    public void ClearEquipedIDList()
    {
        equipedIDlist.Clear();
    }
}
