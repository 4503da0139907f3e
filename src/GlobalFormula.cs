/*
 * Orb cost formulas rounded up with CeilToInt, plus a float-to-double conversion.
 */
using UnityEngine;
using System;

public class GlobalFormula
{
    public GlobalFormula()
    {
    }

    public static int CalcMonsterCreateOrbNum(float basicOrb, int level, int star)
    {
        // Example: basicOrb 10, level 3 gives ceil(2 + 0.3) = 3.
        return Mathf.CeilToInt(basicOrb * 0.2f + 0.1f * level);
    }

    public static int CalcAllyBuildCostOrbNum(float basicOrb, int level, int star, int rarity)
    {
        return Mathf.CeilToInt(basicOrb + 5f * (0.2f * level) + 2*(star - 1));


    }

    public static double Float2Double(float fValue)
    {
        // Going through the string keeps the float's short decimal form, so 0.1f gives 0.1 instead
        // of 0.100000001490116.
        return Double.Parse(fValue.ToString());
    }

}
