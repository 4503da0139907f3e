/*
 * Keeps each of three heroes' level and upgraded abilities in its own serialized fields, and both
 * getters pick the field by comparing the HeroType against the same three values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's hero towers (Resources "Tables/HeroTowerDate"): each hero's level and the
/// abilities it has upgraded, at their levels. An unknown hero has level 0 and no abilities.
/// </summary>
public class HeroTowerDate : ScriptableObject
{
    /// <summary>
    /// A new asset starts each known hero at level 1; the serialized asset data can hold other
    /// values.
    /// </summary>
    [SerializeField]
    private int monkeyKingLevel = 1;

    [SerializeField]
    private int pigsyLevel = 1;

    [SerializeField]
    private int sandyLevel = 1;

    [SerializeField]
    private List<AbilityAndLevel> monkeyKingAbilityList = new List<AbilityAndLevel>();

    [SerializeField]
    private List<AbilityAndLevel> pigsyAbilityList = new List<AbilityAndLevel>();

    [SerializeField]
    private List<AbilityAndLevel> sandyAbilityList = new List<AbilityAndLevel>();

    public int GetHeroLevel(HeroType hero)
    {
        if (hero == HeroType.MonkeyKing)
        {
            return monkeyKingLevel;
        }
        else if (hero == HeroType.Pigsy)
        {
            return pigsyLevel;
        }
        else if (hero == HeroType.Sandy)
        {
            return sandyLevel;
        }
        return 0;
    }

    /// <summary>
    /// For a known hero this returns the stored list itself, so changes to it change the asset's
    /// data; any other hero gets a new list on each call, so changes to that list are lost.
    /// </summary>
    public List<AbilityAndLevel> GetHeroTowerAbility(HeroType hero)
    {
        if (hero == HeroType.MonkeyKing)
        {
            return monkeyKingAbilityList;
        }
        else if (hero == HeroType.Pigsy)
        {
            return pigsyAbilityList;
        }
        else if (hero == HeroType.Sandy)
        {
            return sandyAbilityList;
        }
        return new List<AbilityAndLevel>();
    }
}
