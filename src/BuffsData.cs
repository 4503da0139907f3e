/*
 * Builds a dictionary of BuffData records keyed by ID from loose key/value pairs. Each record is
 * assembled through the shared mCurrBuff and mCurrPairDict: CreateBuff starts it, InsertBuffPair
 * collects its fields, and CloseBuff converts them and stores the buff. GetBuffsDict runs
 * InitBuffsData whenever the dictionary is empty.
 */
using System;
using System.Collections.Generic;

public partial class BuffsData
{
    BuffData mCurrBuff;
    Dictionary<int, BuffData> mBuffsDict = new Dictionary<int, BuffData>();

    /// <summary>
    /// Raw pairs for the buff being built; values are boxed, so CloseBuff must unbox them to their
    /// exact stored type.
    /// </summary>
    Dictionary<string, object> mCurrPairDict = new Dictionary<string, object>();
    public Dictionary<int, BuffData> GetBuffsDict()
    {
        // If InitBuffsData leaves the dictionary empty, it runs again on the next call.
        if (mBuffsDict.Count == 0)
        {
            InitBuffsData();
        }

        return mBuffsDict;
    }

    void CreateBuff()
    {
        mCurrBuff = new BuffData();
        // Clearing here keeps the previous buff's pairs from being applied to the new one.
        mCurrPairDict.Clear();
    }

    void CloseBuff()
    {
        // Keys with no matching case are ignored, and fields with no pair keep the value set by
        // the BuffData constructor.
        foreach (var pair in mCurrPairDict)
        {
            switch (pair.Key)
            {
                case "ID":
                    mCurrBuff.ID = (int)pair.Value;
                    break;
                case "TargetProp":
                    // Enum.Parse is case-sensitive and throws ArgumentException for a name not in
                    // UnitProperty.
                    mCurrBuff.TargetProp = (UnitProperty)Enum.Parse(typeof(UnitProperty), (string)pair.Value);
                    break;
                case "Value":
                    // A double such as 1.5 is stored as 1.5f, while an int or string is stored
                    // unchanged.
                    if (pair.Value.GetType() == typeof(double))
                    {
                        mCurrBuff.Value = (float)(double)pair.Value;
                    }
                    else
                    {
                        mCurrBuff.Value = pair.Value;
                    }
                    break;
                case "Chance":
                    // The value must be a boxed double; a boxed int throws InvalidCastException.
                    mCurrBuff.Chance = (float)(double)pair.Value;
                    break;
                case "EffectType":
                    mCurrBuff.EffectType = (EffectType)Enum.Parse(typeof(EffectType), (string)pair.Value);
                    break;
                case "ChangeDef":
                    mCurrBuff.ChangeDef = (bool)pair.Value;
                    break;
                case "ResistanceType":
                    mCurrBuff.ResistanceType = (UnitProperty)Enum.Parse(typeof(UnitProperty), (string)pair.Value);
                    break;
                case "BonusType":
                    mCurrBuff.BonusType = (UnitProperty)Enum.Parse(typeof(UnitProperty), (string)pair.Value);
                    break;
                case "StackType":
                    mCurrBuff.StackType = (StackType)Enum.Parse(typeof(StackType), (string)pair.Value);
                    break;
                case "EffectTimes":
                    mCurrBuff.EffectTimes = (int)pair.Value;
                    break;
                case "LastTime":
                    mCurrBuff.LastTime = (float)(double)pair.Value;
                    break;
                case "Permanent":
                    mCurrBuff.Permanent = (bool)pair.Value;
                    break;
                case "BuffVfx":
                    mCurrBuff.BuffVfx = (string)pair.Value;
                    break;
                case "BuffSfx":
                    mCurrBuff.BuffSfx = (string)pair.Value;
                    break;
                case "SfxMixID":
                    mCurrBuff.SfxMixID = (int)pair.Value;
                    break;
                case "ChildBuffID":
                    mCurrBuff.ChildBuffID = (int)pair.Value;
                    break;

            }

        }

        // Add throws ArgumentException if a buff with the same ID was already stored.
        mBuffsDict.Add(mCurrBuff.ID, mCurrBuff);
    }

    void InsertBuffPair(string key, object value)
    {
        // A repeated key within one buff throws ArgumentException.
        mCurrPairDict.Add(key, value);
    }
}
