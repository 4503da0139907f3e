/*
 * Turns camp names into integer values and back, using a table loaded once from the "Camps"
 * resource into a shared static dictionary. Values act as bit masks, so two camps or masks are
 * compatible when they share at least one set bit.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CampInfo
{
    public string name;
    public int value;
}

public class Camps : ScriptableObject 
{
    public CampInfo[] content;

    static Dictionary<string, int> campValueDict;

    static Camps()
    {
        
    }

    /// <summary>
    /// Builds the dictionary on first use; an unknown name is logged and yields 0, which makes
    /// every compatibility test with it false.
    /// </summary>
    public static int NameToValue(string campName)
    {
        if (campValueDict == null)
        {
            Init();
        }
        if (campValueDict.ContainsKey(campName))
        {
            return campValueDict[campName];
        }
        OutLog.Instance.LogError("Can't find camp with name " + campName);
        return 0;
    }

    /// <summary>
    /// Scans all pairs and returns the first name with this value in dictionary order; an unknown
    /// value is logged and yields an empty string.
    /// </summary>
    public static string ValueToName(int campValue)
    {
        if (campValueDict == null)
        {
            Init();
        }

        foreach (var kvp in campValueDict)
        {
            if (kvp.Value == campValue)
            {
                return kvp.Key;
            }
        }

        OutLog.Instance.LogError("Cannot find camp whit value " + campValue);
        return string.Empty;
    }

    /// <summary>
    /// Example: 0b0110 and 0b0011 share bit 1, so they are compatible; 0b0100 and 0b0011 are not.
    /// </summary>
    public static bool IsLayerCompatible(int mask1, int mask2)
    {
        return (mask1 & mask2) != 0;
    }

    public static bool IsLayerCompatible(string layer1, string layer2)
    {
        return IsLayerCompatible(NameToValue(layer1), NameToValue(layer2));
    }

    public static bool IsLayerCompatible(int mask, string layer)
    {
        return IsLayerCompatible(mask, NameToValue(layer));
    }

    public static bool IsLayerCompatible(string layer, int mask)
    {
        return IsLayerCompatible(mask, NameToValue(layer));
    }

    /// <summary>
    /// Expects a Camps asset named "Camps" under a Resources folder.
    /// </summary>
    static void Init()
    {
        Camps camps = (Camps)Resources.Load("Camps");
        campValueDict = new Dictionary<string, int>();
        foreach (CampInfo info in camps.content)
        {
            // On a duplicate name, the first entry is kept and later ones are only logged.
            if (!campValueDict.ContainsKey(info.name))
            {
                campValueDict.Add(info.name, info.value);
            }
            else
            {
                OutLog.Instance.LogError("Duplicated camp " + info.name);
            }
        }
    }
}
