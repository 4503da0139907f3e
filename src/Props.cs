/*
 * Stores a unit's properties twice: a dictionary of default values, and an array of current values
 * indexed by the UnitProperty enum cast to int, where a null slot means the property is absent.
 * Defaults are filled from JSON by LoadFromJson, or by InsertPair followed by LastWork, and then
 * copied into the current slots. Writes to current values through SetProp or SetPropByBuff pass
 * through per-property detectors that may rewrite the value before it is stored. SetProp also
 * forwards each write to an attached buffResolver. ModifyPropByPropsMod edits both stores at once,
 * including set-style merges on int arrays.
 */
using System.Collections.Generic;
using LitJson;
using System;


public class Props
{
    /// <summary>
    /// When set, SetProp reports every write to it as a permanent change before storing the value.
    /// </summary>
    public BuffResolver buffResolver;

    private Dictionary<UnitProperty, object> defaultProps = new Dictionary<UnitProperty, object>();

    /// <summary>
    /// Current values, one slot per UnitProperty cast to int; an enum value of 74 or more would
    /// throw IndexOutOfRangeException.
    /// </summary>
    private object[] props = new object[74];

    /// <summary>
    /// Detectors per property, kept in the order they were added; only writes to current values run
    /// them.
    /// </summary>
    private Dictionary<UnitProperty, List<PropValueDetector>> detectorDict = new Dictionary<UnitProperty, List<PropValueDetector>> ();

    public Props()
    {
    }

    public Props(Props prop)
    {
        // Array.Clone copies the slots, so reference values such as int[] stay shared with the
        // source; the copy starts with no detectors and no buffResolver.
        this.props = (object[]) prop.props.Clone();
        this.defaultProps = new Dictionary<UnitProperty, object>(prop.defaultProps);
    }

    /// <summary>
    /// Registers another detector for prop; a property may have several, and they run in
    /// registration order.
    /// </summary>
    public void AddPropChangeCallbacks(UnitProperty prop, PropChangeDetector detectFunc, PropChangeCallback callback){
        PropValueDetector detector = new PropValueDetector(detectFunc, callback);
        if(detectorDict.ContainsKey(prop)){
            detectorDict[prop].Add(detector);
        }
        else{
            detectorDict.Add(prop, new List<PropValueDetector>(){detector});
        }
    }

    public bool HaveProp(UnitProperty prop, bool def = false)
    {
        // def picks the store: the defaults dictionary or the current slot.
        return def ? this.defaultProps.ContainsKey(prop) : (this.props[(int)prop] != null);
    }

    /// <summary>
    /// A missing value logs an error and returns default(T), such as 0 or null. A stored value of
    /// another type throws InvalidCastException on the unboxing cast, so an int stored where T is
    /// float fails.
    /// </summary>
    public T GetProp<T>(UnitProperty prop, bool def = false)
    {
        if (!def)
        {
            object obj = this.props[(int)prop];
            if (obj == null)
            {
                OutLog.Instance.LogError("Cannot find property of " + prop);
                return default(T);
            }
            return (T)obj;
        }

        if (!this.defaultProps.ContainsKey(prop))
        {
            OutLog.Instance.LogError("Cannot find default property of " + prop);
            return default(T);
        }

        return (T)defaultProps[prop];
    }

    public void SetProp<T>(UnitProperty prop, T value, bool setDef = false)
    {
        // The resolver is told first, then the value goes through the detectors with instigator
        // -1.
        if (buffResolver != null)
            buffResolver.SetPermanentProp<T>(prop, value, setDef);
        SetPropByBuff<T>(prop, value, setDef, -1);
    }

    public void SetPropByBuff<T>(UnitProperty prop, T value, bool setDef = false, int instigator = -1)
    {
        if (!setDef)
        {
            var origValue = props[(int)prop];
            if(detectorDict.ContainsKey(prop)){

                // Each detector sees the original value, which is null if the slot was empty, and
                // the value left by the previous detector. Its return replaces value, so the last
                // detector's result is what gets stored.
                foreach (PropValueDetector detector in detectorDict[prop])
                {
                    value = (T)detector.ValueChanged(prop, origValue, value, instigator);
                }    
            }

            props[(int)prop] = value;
        }
        else
        {
            // Default writes skip the detectors and insert or overwrite the key.
            if (!this.defaultProps.ContainsKey(prop))
            {
                this.defaultProps.Add(prop, value);
            }
            else
            {
                this.defaultProps[prop] = value;
            }
        }
    }

    /// <summary>
    /// modifyType "Set" overwrites both stores; "AddToArray" and "DelFromArray" merge an int[] into
    /// both; any other string changes nothing.
    /// </summary>
    public void ModifyPropByPropsMod(UnitProperty prop, object value, string modifyType)
    {
        switch (modifyType)
        {
            case "Set":
                {
                    if (!this.defaultProps.ContainsKey(prop))
                    {
                        this.defaultProps.Add(prop, value);
                    }
                    else
                    {
                        this.defaultProps[prop] = value;
                    }
                    this.props[(int)prop] = value;
                    break;
                }
            
            case "AddToArray":
                {
                    // With no default yet, value itself becomes the default, without merging or
                    // type checks.
                    if (!defaultProps.ContainsKey(prop))
                        defaultProps.Add(prop, value);
                    else
                    {
                        if (!(defaultProps[prop] is int[]) || !(value is int[]))
                        {
                            OutLog.Instance.LogError("Can't modify def props by PropsMod; When using AddToArray as modType, value must be int[]");
                        }
                        else
                        {
                            defaultProps[prop] = combineTwoArray((int[])defaultProps[prop], (int[])value);
                        }
                    }

                    // The current slot is merged only when it already holds an int[]; an empty
                    // slot logs an error and stays empty, even when the default was just created
                    // above.
                    if (!(props[(int)prop] is int[]) || !(value is int[]))
                    {
                        OutLog.Instance.LogError("Can't modify cur props by PropsMod; When using AddToArray as modType, value must be int[]");
                        break;
                    }
                    else
                    {
                        props[(int)prop] = combineTwoArray((int[])props[(int)prop], (int[])value);
                    }
                    break;
                }

            case "DelFromArray":
                {
                    if (!defaultProps.ContainsKey(prop))
                        defaultProps.Add(prop, value);
                    else
                    {
                        if (!(defaultProps[prop] is int[]) || !(value is int[]))
                        {
                            OutLog.Instance.LogError("Can't modify def props by PropsMod; When using DelFromArray as modType, value must be int[]");
                        }
                        else
                        {
                            defaultProps[prop] = removeFromArray((int[])defaultProps[prop], (int[])value);
                        }
                    }

                    if (!(props[(int)prop] is int[]) || !(value is int[]))
                    {
                        OutLog.Instance.LogError("Can't modify cur props by PropsMod; When using DelFromArray as modType, value must be int[]");
                        break;
                    }
                    else
                    {
                        props[(int)prop] = removeFromArray((int[])props[(int)prop], (int[])value);
                    }


                    break;
                }
        }
    }

    /// <summary>
    /// Keeps a unchanged, duplicates included, then appends each element of b not yet present;
    /// a=[1,1,2], b=[2,3,3] gives [1,1,2,3].
    /// </summary>
    private int[] combineTwoArray(int[] a, int[] b)
    {
        List<int> list = new List<int>();
        foreach (int i in a)
            list.Add(i);

        foreach (int i in b)
            if (!list.Contains(i))
                list.Add(i);

        return list.ToArray();
    }
    /// <summary>
    /// List.Remove drops the first match only, so each occurrence in b removes one copy: a=[1,1,2],
    /// b=[1] gives [1,2].
    /// </summary>
    private int[] removeFromArray(int[] a, int[] b)
    {
        List<int> list = new List<int>();
        foreach (int i in a)
            list.Add(i);

        foreach (int i in b)
            if (list.Contains(i))
                list.Remove(i);

        return list.ToArray();
    }

    /// <summary>
    /// Goes through SetProp, so the buff resolver and the detectors see the reset; returns false
    /// and changes nothing when no default exists.
    /// </summary>
    public bool SetPropertyToDef(UnitProperty prop){
        if (!this.defaultProps.ContainsKey(prop))
            return false;
        SetProp(prop, defaultProps[prop]);
        return true;
    }

    public void RemoveProp(UnitProperty prop, bool def)
    {
        if (!def)
        {
            // Nulling the slot makes HaveProp report false for the current value; the default
            // stays.
            this.props[(int)prop] = null;
        }else{
            if(this.defaultProps.ContainsKey(prop))
                this.defaultProps.Remove(prop);
        }
    }

    public static Props LoadFromJson(JsonData jsonData)
    {
        if (!jsonData.IsObject)
        {
            OutLog.Instance.LogError("Root of the Props json data should be a object.");
            return null;
        }

        Props newProps = new Props();

        // Enum.Parse throws ArgumentException for a key that is not a UnitProperty name.
        foreach (string key in jsonData.Keys)
        {
            object value = ReadPropValueFromJson(jsonData[key]);
            newProps.defaultProps.Add((UnitProperty)Enum.Parse(typeof(UnitProperty), key), value);
        }

        
        // Current values start as the defaults, written directly without running detectors.
        foreach(KeyValuePair<UnitProperty, object> pair in newProps.defaultProps)
        {
            newProps.props[(int)pair.Key] = pair.Value;
        }
        

        return newProps;
    }

    /// <summary>
    /// Checks run in this order and the first match wins. A JSON double becomes a float, but a
    /// whole number becomes a boxed int, so a property later read as float should be written with a
    /// decimal point. Arrays take their element type from the first element only; empty arrays and
    /// unsupported kinds log an error and return null.
    /// </summary>
    public static object ReadPropValueFromJson(JsonData jsonValue)
    {
        if (jsonValue.IsBoolean)
        {
            return (bool)jsonValue;
        }
        if (jsonValue.IsInt)
        {
            return (int)jsonValue;
        }
        if (jsonValue.IsDouble)
        {
            return (float)((double)jsonValue);
        }
        if (jsonValue.IsLong)
        {
            return (long)jsonValue;
        }
        if (jsonValue.IsString)
        {
            return (string)jsonValue;
        }
        if (jsonValue.IsArray)
        {
            if (jsonValue.Count <= 0)
            {
                OutLog.Instance.LogError("An Array in json file is empty.");
                return null;
            }

            if (jsonValue[0].IsInt)
            {
                int[] ints = JsonMapper.ToObject<int[]>(jsonValue.ToJson());
                return ints;
            }
            else if (jsonValue[0].IsDouble)
            {
                // JSON doubles are read at full precision, then narrowed element by element to
                // float.
                double[] doubles = JsonMapper.ToObject<double[]>(jsonValue.ToJson());
                float[] floats = new float[doubles.Length];
                for (int i = 0; i < doubles.Length; i++)
                {
                    floats[i] = (float)doubles[i];
                }
                return floats;
            }
            else if (jsonValue[0].IsString)
            {
                string[] strings = JsonMapper.ToObject<string[]>(jsonValue.ToJson());
                return strings;
            }

            OutLog.Instance.LogError("Only support int array list.");
            return null;
        }
        if (jsonValue.IsObject)
        {
            OutLog.Instance.LogError("Object value is not supported.");
            return null;
        }
        OutLog.Instance.LogError("Prop system don't support this kind of value data.");
        return null;
        
    }


    /// <summary>
    /// Adds a default only; the current slots stay empty until LastWork runs. Adding a key twice
    /// throws ArgumentException from Dictionary.Add.
    /// </summary>
    public void InsertPair(string key, object value)
    {
        defaultProps.Add((UnitProperty)Enum.Parse(typeof(UnitProperty), key), value);
    }

    /// <summary>
    /// Copies every default into its current slot, overwriting any current value, without running
    /// detectors.
    /// </summary>
    public void LastWork()
    {
        foreach (KeyValuePair<UnitProperty, object> pair in defaultProps)
        {
            props[(int)pair.Key] = pair.Value;
        }
    }
}
