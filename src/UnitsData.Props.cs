using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The unit table: the "Units" resource that PreLoader checks, a JSON array with one object per
/// unit type whose keys are UnitProperty names.
/// </summary>
public partial class UnitsData
{
    /// <summary>
    /// Fills the table from the resource, one record per object: ints, decimals (kept as float),
    /// strings and bools as they are, arrays of them packed as arrays of that kind, and an object
    /// of x, y and z (a Position, Rotation or Scale) as a Vector3. A record without a TypeID, or
    /// with a value of any other kind, is logged and left out.
    /// </summary>
    private void InitPropsData()
    {
        TextAsset units = Resources.Load("Units", typeof(TextAsset)) as TextAsset;
        if (units == null)
        {
            OutLog.Instance.LogError("Cannot find the Units table.");
            return;
        }
        JsonData records = JsonMapper.ToObject(units.text);
        for (int i = 0; i < records.Count; i++)
        {
            JsonData record = records[i];
            if (!record.IsObject || !record.Keys.Contains(UnitProperty.TypeID.ToString()))
            {
                OutLog.Instance.LogError("Unit record " + i + " has no TypeID.");
                continue;
            }
            CreateProps();
            bool valid = true;
            foreach (string key in record.Keys)
            {
                if (!InsertJsonPair(key, record[key]))
                {
                    OutLog.Instance.LogError("Unit record " + i + " has a value of no kind the props take: " + key);
                    valid = false;
                    break;
                }
            }
            if (valid)
            {
                CloseProps();
            }
        }
    }

    private bool InsertJsonPair(string key, JsonData value)
    {
        if (value.IsInt)
            InsertPropsPair(key, (int)value);
        else if (value.IsDouble)
            InsertPropsPair(key, (double)value);
        else if (value.IsString)
            InsertPropsPair(key, (string)value);
        else if (value.IsBoolean)
            InsertPropsPair(key, (bool)value);
        else if (value.IsObject)
        {
            Vector3 vector;
            if (!ReadVector(value, out vector))
                return false;
            InsertPropsPair(key, (object)vector);
        }
        else if (value.IsArray && value.Count > 0)
        {
            object array = PackageJsonArray(value);
            if (array == null)
                return false;
            InsertPropsPair(key, array);
        }
        else
            return false;
        return true;
    }

    private static bool ReadVector(JsonData value, out Vector3 vector)
    {
        vector = Vector3.zero;
        if (value.Count != 3)
            return false;
        string[] axes = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            if (!value.Keys.Contains(axes[i]))
                return false;
            JsonData axis = value[axes[i]];
            if (axis.IsInt)
                vector[i] = (int)axis;
            else if (axis.IsDouble)
                vector[i] = (float)(double)axis;
            else
                return false;
        }
        return true;
    }

    /// <summary>
    /// The first element decides the kind; ints among decimals count as decimals.
    /// </summary>
    private object PackageJsonArray(JsonData value)
    {
        JsonData first = value[0];
        if (first.IsInt || first.IsDouble)
        {
            bool decimals = false;
            for (int i = 0; i < value.Count; i++)
            {
                if (value[i].IsDouble)
                    decimals = true;
                else if (!value[i].IsInt)
                    return null;
            }
            if (decimals)
            {
                double[] doubles = new double[value.Count];
                for (int i = 0; i < value.Count; i++)
                    doubles[i] = value[i].IsInt ? (int)value[i] : (double)value[i];
                return PackageArray(doubles);
            }
            int[] ints = new int[value.Count];
            for (int i = 0; i < value.Count; i++)
                ints[i] = (int)value[i];
            return PackageArray(ints);
        }
        if (first.IsString)
        {
            string[] strings = new string[value.Count];
            for (int i = 0; i < value.Count; i++)
            {
                if (!value[i].IsString)
                    return null;
                strings[i] = (string)value[i];
            }
            return PackageArray(strings);
        }
        if (first.IsBoolean)
        {
            bool[] bools = new bool[value.Count];
            for (int i = 0; i < value.Count; i++)
            {
                if (!value[i].IsBoolean)
                    return null;
                bools[i] = (bool)value[i];
            }
            return PackageArray(bools);
        }
        return null;
    }
}
