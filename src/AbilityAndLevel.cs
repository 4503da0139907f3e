using System;

/// <summary>
/// A hero ability at a level, as the hero property tables (HeorProperty, HeroTowerDate) and the
/// training screen hold it.
/// </summary>
[Serializable]
public class AbilityAndLevel
{
    public HeroAbilityEnum heroAbility;
    public int abilityLevel;
}
