/*
 * Plain data: a hero ID with per-skill integer tables for three levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSkillsInfo
{
    public int ID;
    public List<SkillLevelInfo> SkillMods;
}

public class SkillLevelInfo
{
    public int[] level1;
    public int[] level2;
    public int[] level3;
}
