/*
 * Holds per-hero-type lists of level and visual ID pairs. Init fills the list by parsing the
 * HeroVisuals text resource as JSON with LitJson, and a parse failure is logged and rethrown.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class LevelVisual
{
    public int Level;
    public int VisualID;
}

public class HeroVisuals
{
    public int TypeID;
    public LevelVisual[] Visuals;
}

public class HeroVisualUpdater
{
    private static bool inited = false;
    private static List<HeroVisuals> HeroList = new List<HeroVisuals>();

    public static void HeroLevelUpdate(int heroTypeID, int level)
    {
    }

    private static void Init()
    {
        // The flag is set before loading, so it is already true even if parsing then throws.
        inited = true;
        TextAsset configs = (TextAsset)Resources.Load("HeroVisuals");
        try
        {
            HeroList = JsonMapper.ToObject<List<HeroVisuals>>(configs.text);
        }
        catch (System.Exception e)
        {
            OutLog.Instance.LogError("Cannot parse HeroSkills.txt, plz check your syntax." + e.Message);
            throw;
        }
    }
}
