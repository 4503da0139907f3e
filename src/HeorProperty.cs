/*
 * Stores per-level ability lists for three hero types as a serialized asset. Init numbers each
 * level and merges every level's abilities into the level above, so a lookup returns the full set
 * a hero has at that level. Init has to run before lookups can rely on heroLevel, because
 * GetHeroLevelProperty first tries index level-1 and then scans for a matching heroLevel. A hero's
 * maximum level is the length of its list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HeorProperty : ScriptableObject
{
    /// <summary>
    /// One entry per hero level in ascending order; after Init, index 0 is level 1.
    /// </summary>
    [SerializeField]
    private List<HeroLevelProperty> monkeyKingLevelAbilityList = null;

    [SerializeField]
    private List<HeroLevelProperty> pigsyLevelAbilityList = null;

    [SerializeField]
    private List<HeroLevelProperty> sandyLevelAbilityList = null;

    [SerializeField]
    private List<HeroAbilityCostTableCol> abilityCost = null;

    [SerializeField]
    private List<AbilityCol> abilityList = null;

    private void Start()
    {
        OutLog.Instance.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!");
    }

    /// <summary>
    /// Edits the serialized lists in place. A second call changes nothing, because the merge only
    /// raises levels or adds abilities that are missing, and after the first pass nothing is
    /// missing.
    /// </summary>
    public void Init()
    {
        InitPropertyList(monkeyKingLevelAbilityList);
        InitPropertyList(pigsyLevelAbilityList);

        InitPropertyList(sandyLevelAbilityList);

    }

    /// <summary>
    /// Levels run from 1 to Count, so the count is the top level; any other hero type gives 0.
    /// </summary>
    public int GetHeroMaxLevelByHeroType(HeroType hero)
    {
        if (hero == HeroType.MonkeyKing)
        {
            return monkeyKingLevelAbilityList.Count;
        }
        else if (hero == HeroType.Pigsy)
        {
            return pigsyLevelAbilityList.Count;
        }
        else if (hero == HeroType.Sandy)
        {
            return sandyLevelAbilityList.Count;
        }
        return 0;
    }

    /// <summary>
    /// Goes forward so each level merges from a predecessor that is already merged. With level 1
    /// {A:1}, level 2 {B:1} and level 3 {A:2}, level 2 becomes {B:1, A:1} and level 3 becomes {A:2,
    /// B:1}.
    /// </summary>
    private void InitPropertyList(List<HeroLevelProperty> propertyList)
    {
        for (int i = 0; i < propertyList.Count; ++i)
        {
           var ability= propertyList[i];
           ability.heroLevel = i + 1;

           if (i != 0)
           {
               CopyLowLevelAbility(propertyList[i - 1].abilityAndLevelList, propertyList[i].abilityAndLevelList);
           }
        }
    }

    /// <summary>
    /// For each ability in the lower level, the higher level keeps the larger of the two ability
    /// levels. Abilities it lacks are added as new objects, so the two lists never share an entry.
    /// </summary>
    private void CopyLowLevelAbility(List<AbilityAndLevel> lowALList, List<AbilityAndLevel> hightALList)
    {
        foreach (var lowAL in lowALList)
        {
            bool isFind = false;
            foreach (var highAL in hightALList)
            {
                if (lowAL.heroAbility == highAL.heroAbility)
                {
                    if (lowAL.abilityLevel > highAL.abilityLevel)
                    {
                        highAL.abilityLevel = lowAL.abilityLevel;
                    }
                    isFind = true;
                    // Stops at the first entry with the same ability, so a later duplicate in the
                    // higher list is left unchanged.
                    break;
                }
            }
            if (!isFind)
            {
                AbilityAndLevel newHighAL = new AbilityAndLevel();
                newHighAL.heroAbility = lowAL.heroAbility;
                newHighAL.abilityLevel = lowAL.abilityLevel;

                hightALList.Add(newHighAL);
            }
        }
    }

    /// <summary>
    /// A hero type not listed leaves the list null, and null is passed on as is.
    /// </summary>
    public HeroLevelProperty GetHeroPropertyByHeroAndLevel(HeroType heroType, int level)
    {
        List<HeroLevelProperty> abilityList = null;
        if (heroType == HeroType.MonkeyKing)
        {
            abilityList = monkeyKingLevelAbilityList;
        }
        else if (heroType == HeroType.Pigsy)
        {
            abilityList = pigsyLevelAbilityList;
        }
        else if (heroType == HeroType.Sandy)
        {
            abilityList = sandyLevelAbilityList;
        }

        return GetHeroLevelProperty(abilityList, level);
    }



    /// <summary>
    /// The fast path expects the list to be ordered by level, as Init leaves it; the scan below
    /// covers lists whose heroLevel values do not match their positions. Gives null when level is
    /// above the count or when no entry matches.
    /// </summary>
    private HeroLevelProperty GetHeroLevelProperty(List<HeroLevelProperty> abilityList, int level)
    {
        if (level > abilityList.Count)
        {
            OutLog.Instance.LogError("level >= monkeyKingLevelAbilityList.Count,when GetHeroPropertyByHeroAndLevellevel:" + level);
            return null;
        }

        var prop = abilityList[level - 1];
        if (prop.heroLevel == level)
        {
            return prop;
        }
        foreach (var p in abilityList)
        {
            if (p.heroLevel == level)
            {
                return p;
            }
        }
        OutLog.Instance.LogError("not fond HeroLevelProperty " + level);
        return null;
    }

    public void GetCanLearnHeroAbility(List<int> learnedIDList, int level)
    {
    }

    private List<int> GetCanTrainHeroAbilityListByLevel(int level)
    {
        return null;
    }

    public LevelAndCost GetCostByAbilityAndLevel(AbilityAndLevel aal)
    {
        return null;
    }
}
