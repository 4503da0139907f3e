/*
 * Loads property modification groups once into a static dictionary keyed by ID, then applies them
 * to the base properties of unit types. Init must run before ApplyModifications. Each entry in a
 * group names a type, a property, a value and a modification type, and is passed to the props that
 * UnitManager.GetOrigProps returns for that type.
 */
using System.Collections.Generic;


public class PropModify 
{
    public int typeID;
    public UnitProperty Prop;
    public object Value;
    public string modifyType;

    public PropModify()
    {
    }
}

public class PropModifySystem
{
    static Dictionary<int, List<PropModify>> propModifications;
    static bool IsInited
    {
        // A non-null dictionary means the data has been loaded, so Init loads at most once.
        get { return propModifications != null; }
    }

    public static void Init()
    {
        if (IsInited)
            return;
        var prop = new PropModificationsData();
        propModifications = prop.GetPropModifications();
    }

    public static void ApplyModification(int typeID, UnitProperty prop, object value, string modType)
    {
        Props props = UnitManager.GetOrigProps(typeID);
        props.ModifyPropByPropsMod(prop, value, modType); 
    }


    /// <summary>
    /// Unknown IDs, and calls made before Init, are logged and ignored; entries apply in list
    /// order.
    /// </summary>
    public static void ApplyModifications(int id)
    {
        if(!IsInited)
        {
            OutLog.Instance.LogError("Cannot use ApplyModifcations before PropModifySystem inited");
            return;
        }
        if (!propModifications.ContainsKey(id))
        {
            OutLog.Instance.LogError("Cannot find property modification " + id);
            return;
        }
        List<PropModify> propModifys = propModifications[id];
        foreach (PropModify propModify in propModifys)
        {
            ApplyModification(propModify.typeID, propModify.Prop, propModify.Value, propModify.modifyType);
        }
    }

    /// <summary>
    /// Returns null for an unknown ID, not an empty list.
    /// </summary>
    public static List<PropModify> GetPropModifysByID(int id)
    {
        if (propModifications.ContainsKey(id))
            return propModifications[id];
        return null;
    }
}
