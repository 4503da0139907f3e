/*
 * Builds a fixed table of property modifications keyed by integer list ID and hands it out through
 * GetPropModifications, which fills it on first use. The filling works as a small state machine:
 * CreatePMList and CreatePM open a current list and a current PropModify in fields, InsertPMPair
 * sets fields of the open PropModify by key, ClosePM appends it to the open list, and ClosePMList
 * stores that list in the dictionary. The calls must come in that order, because each step reads
 * the objects the previous step left in the shared fields. The PackageArray overloads turn literal
 * argument lists into a single object for the Value field, converting doubles to floats on the
 * way.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the lazily built dictionary plus the builder cursor used while it is filled; the
/// dictionary is an instance field, so separate instances each build their own copy.
/// </summary>
public class PropModificationsData
{
    /// <summary>
    /// Key under which ClosePMList stores the open list; only CreatePMList sets it and only
    /// ClosePMList reads it.
    /// </summary>
    private int mCurrPMListID;
    /// <summary>
    /// List opened by CreatePMList; ClosePM appends to it and ClosePMList stores this same
    /// reference in the dictionary.
    /// </summary>
    private List<PropModify> mCurrPMList;
    /// <summary>
    /// PropModify currently being filled; it is null until the first CreatePM, so setting a known
    /// field through InsertPMPair before then throws NullReferenceException.
    /// </summary>
    private PropModify mCurrPM;
    /// <summary>
    /// Result table; it starts empty, and its Count doubles as the "already built" flag checked in
    /// GetPropModifications.
    /// </summary>
    private Dictionary<int, List<PropModify>> mPMListDict = new Dictionary<int, List<PropModify>>();
    
    public PropModificationsData()
    {

    }
    /// <summary>
    /// Returns the dictionary itself, not a copy, so a caller that adds or removes entries changes
    /// what every later caller of this instance receives.
    /// </summary>
    public Dictionary<int, List<PropModify>> GetPropModifications()
    {
        // An empty dictionary triggers a build. If InitPMData throws partway, for example on an
        // unknown Prop name, the lists stored before the failure remain and Count is no longer
        // zero, so later calls return that partial table without retrying.
        if (mPMListDict.Count == 0)
        {//hardcoded
            InitPMData();
        }
        return mPMListDict;
    }
    /// <summary>
    /// Starts a new list and records its key; the previous list object is simply replaced in the
    /// field, so it must already have been closed or it is not kept.
    /// </summary>
    private void CreatePMList(int id)
    {
        mCurrPMListID = id;
        mCurrPMList = new List<PropModify>();
    }
    /// <summary>
    /// Dictionary.Add throws ArgumentException if the key is already present, so each ID passed to
    /// CreatePMList must be unique across the whole build, and ClosePMList must run once per
    /// CreatePMList.
    /// </summary>
    private void ClosePMList()
    {
        mPMListDict.Add(mCurrPMListID, mCurrPMList);
    }
    /// <summary>
    /// Replaces the cursor with a fresh PropModify; fields set earlier belong to the previous
    /// object, which is kept only if ClosePM already appended it.
    /// </summary>
    private void CreatePM()
    {
        mCurrPM = new PropModify();
    }
    /// <summary>
    /// Appends the cursor object by reference; calling ClosePM twice without CreatePM in between
    /// adds the same object twice.
    /// </summary>
    private void ClosePM()
    {
        mCurrPMList.Add(mCurrPM);
    }
    /// <summary>
    /// Routes one key/value pair to a field of the open PropModify. Keys are matched exactly and
    /// case-sensitively; any other key falls through the switch and is ignored without error, so a
    /// misspelt key leaves that field at its default.
    /// </summary>
    private void InsertPMPair(string key, object value)
    {
        switch (key)
        {
            case "TypeID":
                // Unboxing requires the boxed value to be exactly an int; a long or double
                // argument here throws InvalidCastException.
                mCurrPM.typeID = (int)value;
                break;
            case "Prop":
                // Enum.Parse matches the string against UnitProperty member names; a name not in
                // the enum throws ArgumentException, which stops the whole build in InitPMData.
                mCurrPM.Prop = (UnitProperty)Enum.Parse(typeof(UnitProperty), (string)value);
                break;
            case "Value":
                // Boxed doubles come from literals such as 0.5 or 100.0 and are narrowed to float,
                // so 0.5 is stored as 0.5f. Arrays from PackageArray, ints and strings skip this
                // branch.
                if (value is double)
                {
                    // The object must be unboxed as double before the float conversion; unboxing a
                    // boxed double straight to float would throw InvalidCastException.
                    mCurrPM.Value = (float)(double)value;
                }
                else
                {
                    // Anything else is stored as given: a boxed int such as 1 stays int, a string
                    // stays string, and arrays keep their element type, so readers of Value meet
                    // several runtime types.
                    mCurrPM.Value = value;
                }
                break;
            case "ModifyType":
                // Stored as the raw string, such as "Set" or "AddToArray"; no check is made here
                // on which strings are allowed.
                mCurrPM.modifyType = (string)value;
                break;
        }
    }
    /// <summary>
    /// Returns the params array as the object. When every argument is an int literal, C# overload
    /// resolution prefers this overload to the double one, so PackageArray(935, 60) yields int[]
    /// {935, 60}.
    /// </summary>
    private object PackageArray(params int[] array)
    {
        return array;
    }
    /// <summary>
    /// Chosen when at least one argument is a double literal, since the int overload is then not
    /// applicable and ints convert implicitly to double; PackageArray(1, 1, 1, 1.2, 1.2) becomes
    /// float[] {1f, 1f, 1f, 1.2f, 1.2f}. This matches the single-value path in InsertPMPair, which
    /// also narrows doubles to float.
    /// </summary>
    private object PackageArray(params double[] array)
    {
        float[] result = new float[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            result[i] = (float)array[i];
        }
        return result;
    }
    /// <summary>
    /// The string and bool overloads return the params array unchanged, as the int overload does.
    /// </summary>
    private object PackageArray(params string[] array)
    {
        return array;
    }
    private object PackageArray(params bool[] array)
    {
        return array;
    }

    /// <summary>
    /// Fills mPMListDict with one call sequence per list ID. Every list built here holds exactly
    /// one PropModify, and each block sets TypeID, Prop and ModifyType before Value, though
    /// InsertPMPair itself accepts any order. Adding an entry means repeating the full CreatePMList
    /// to ClosePMList sequence with an ID not used elsewhere in this method.
    /// </summary>
    private void InitPMData()
    {
        #region Champion 1
        // Example: list 1110 gets one PropModify with typeID 10100, Prop DefaultSkills, modifyType
        // "Set" and an int[] Value of five elements, and is then stored under key 1110.
        CreatePMList(1110);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "DefaultSkills");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(10120, 10121, 10123, 10124, 10125));
        ClosePM();
        ClosePMList();

        CreatePMList(1120);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "DefaultSkills");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(10120, 10121, 10123, 10124, 10125, 10126, 10127, 10128));
        ClosePM();
        ClosePMList();

        CreatePMList(1130);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "DefaultSkills");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(10120, 10121, 10123, 10124, 10125, 10126, 10127, 10128, 10114, 10115, 10116));
        ClosePM();
        ClosePMList();

        CreatePMList(1210);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "TerrainSpeeds");
        InsertPMPair("ModifyType", "Set");
        // The mixed literals resolve to the double overload, so this Value is a float[] of five
        // elements, unlike the int[] values above.
        InsertPMPair("Value", PackageArray(1, 1, 1, 1.2, 1.2));
        ClosePM();
        ClosePMList();

        CreatePMList(1220);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "SlowResist");
        InsertPMPair("ModifyType", "Set");
        // A lone double, stored in Value as the float 0.5f.
        InsertPMPair("Value", 0.5);
        ClosePM();
        ClosePMList();
        CreatePMList(1230);
        CreatePM();

        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "Level");
        InsertPMPair("ModifyType", "Set");
        // An integer literal, so Value stays a boxed int 1 rather than a float; the same holds for
        // list 2230.
        InsertPMPair("Value", 1);
        ClosePM();
        ClosePMList();

        {
            CreatePMList(1310);
            CreatePM();
            InsertPMPair("TypeID", 10100);
            InsertPMPair("Prop", "CommandSkills");
            // ModifyType "AddToArray" takes a one-element int[] here; the array is packaged the
            // same way as for "Set".
            InsertPMPair("ModifyType", "AddToArray");
            InsertPMPair("Value", PackageArray(10141));
            ClosePM();
            ClosePMList();

            CreatePMList(1320);
            CreatePM();
            InsertPMPair("TypeID", 10151);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(925));
            ClosePM();
            ClosePMList();
            CreatePMList(1321);
            CreatePM();
            InsertPMPair("TypeID", 10151);
            InsertPMPair("Prop", "AoeVfx");
            InsertPMPair("ModifyType", "Set");
            // String values pass through InsertPMPair unchanged and are stored as string.
            InsertPMPair("Value", "MK_AOE2");
            ClosePM();
            ClosePMList();

            CreatePMList(1330);
            CreatePM();
            InsertPMPair("TypeID", 10151);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            // Both arguments are ints, so Value is the int[] {935, 60}.
            InsertPMPair("Value", PackageArray(935, 60));
            ClosePM();
            ClosePMList();
            CreatePMList(1331);
            CreatePM();
            InsertPMPair("TypeID", 10151);
            InsertPMPair("Prop", "AoeVfx");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", "MK_AOE3");
            ClosePM();
            ClosePMList();

            CreatePMList(1410);
            CreatePM();
            InsertPMPair("TypeID", 10100);
            InsertPMPair("Prop", "CommandSkills");
            InsertPMPair("ModifyType", "AddToArray");
            InsertPMPair("Value", PackageArray(10142));
            ClosePM();
            ClosePMList();


            CreatePMList(1420);
            CreatePM();
            InsertPMPair("TypeID", 10142);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(156, 1003, 116));
            ClosePM();
            ClosePMList();

            CreatePMList(1430);
            CreatePM();
            InsertPMPair("TypeID", 10142);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(156, 1003, 117));
            ClosePM();
            ClosePMList();
        }

        // Five-digit list IDs go through the same build sequence; Dictionary.Add only requires
        // that the key is unused.
        CreatePMList(11110);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "AttackBonus");
        InsertPMPair("ModifyType", "Set");
        // 1.0 is a double literal, so Value is the float 1f, not an int as in the Level entries.
        InsertPMPair("Value", 1.0);
        ClosePM();
        ClosePMList();

        CreatePMList(12110);
        CreatePM();
        InsertPMPair("TypeID", 10100);
        InsertPMPair("Prop", "HP");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 100.0);
        ClosePM();
        ClosePMList();
        #endregion

        #region Champion 2
        // The region labels only group blocks for reading; all lists land in the same flat
        // dictionary.
        CreatePMList(2110);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "PhysicsResist");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 0.9);
        ClosePM();
        ClosePMList();

        CreatePMList(2111);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "MagicResist");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 0.9);
        ClosePM();
        ClosePMList();

        CreatePMList(2120);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "PhysicsResist");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 0.8);
        ClosePM();
        ClosePMList();

        CreatePMList(2121);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "MagicResist");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 0.8);
        ClosePM();
        ClosePMList();

        CreatePMList(2130);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "PhysicsResist");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 0.7);
        ClosePM();
        ClosePMList();

        CreatePMList(2131);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "MagicResist");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 0.7);
        ClosePM();
        ClosePMList();

        CreatePMList(2210);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "StartRegenTime");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 3.0);
        ClosePM();
        ClosePMList();

        CreatePMList(2220);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "RegenBonus");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 1.5);
        ClosePM();
        ClosePMList();

        CreatePMList(2230);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "Level");
        InsertPMPair("ModifyType", "Set");
        // Integer 1 again, kept as a boxed int.
        InsertPMPair("Value", 1);
        ClosePM();
        ClosePMList();

        {
            CreatePMList(2310);
            CreatePM();
            InsertPMPair("TypeID", 10200);
            InsertPMPair("Prop", "CommandSkills");
            InsertPMPair("ModifyType", "AddToArray");
            InsertPMPair("Value", PackageArray(10242));
            ClosePM();
            ClosePMList();

            CreatePMList(2320);
            CreatePM();
            InsertPMPair("TypeID", 10242);
            InsertPMPair("Prop", "SkillApplyRange");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", 5.5);
            ClosePM();
            ClosePMList();
            CreatePMList(2321);
            CreatePM();
            InsertPMPair("TypeID", 10242);
            InsertPMPair("Prop", "AoeVfx");
            InsertPMPair("ModifyType", "Set");
            // Stored as a plain string, like the other AoeVfx values.
            InsertPMPair("Value", "pigys_shockwave_2");
            ClosePM();
            ClosePMList();
            CreatePMList(2322);
            CreatePM();
            InsertPMPair("TypeID", 10242);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(935, 60));
            ClosePM();
            ClosePMList();

            CreatePMList(2330);
            CreatePM();
            InsertPMPair("TypeID", 10242);
            InsertPMPair("Prop", "SkillApplyRange");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", 7.0);
            ClosePM();
            ClosePMList();
            CreatePMList(2331);
            CreatePM();
            InsertPMPair("TypeID", 10242);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(950, 60));
            ClosePM();
            ClosePMList();
            CreatePMList(2332);
            CreatePM();
            InsertPMPair("TypeID", 10242);
            InsertPMPair("Prop", "AoeVfx");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", "pigys_shockwave_3");
            ClosePM();
            ClosePMList();

            CreatePMList(2410);
            CreatePM();
            InsertPMPair("TypeID", 10200);
            InsertPMPair("Prop", "CommandSkills");
            InsertPMPair("ModifyType", "AddToArray");
            InsertPMPair("Value", PackageArray(10241));
            ClosePM();
            ClosePMList();


            CreatePMList(2420);
            CreatePM();
            InsertPMPair("TypeID", 10241);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(154, 1003, 116));
            ClosePM();
            ClosePMList();

            CreatePMList(2430);
            CreatePM();
            InsertPMPair("TypeID", 10241);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(154, 1003, 117));
            ClosePM();
            ClosePMList();
        }

        CreatePMList(21110);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "AttackBonus");
        InsertPMPair("ModifyType", "Set");
        // Narrowed to the float 1f by InsertPMPair.
        InsertPMPair("Value", 1.0);
        ClosePM();
        ClosePMList();

        CreatePMList(22110);
        CreatePM();
        InsertPMPair("TypeID", 10200);
        InsertPMPair("Prop", "HP");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 100.0);
        ClosePM();
        ClosePMList();
        #endregion

        #region Champion 3
        // 15.0 is narrowed to 15f; lists 3111 and 3112 set the same Prop for other TypeIDs, each
        // in its own list.
        CreatePMList(3110);
        CreatePM();
        InsertPMPair("TypeID", 10300);
        InsertPMPair("Prop", "Range");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 15.0);
        ClosePM();
        ClosePMList();

        CreatePMList(3111);
        CreatePM();
        InsertPMPair("TypeID", 10316);
        InsertPMPair("Prop", "Range");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 15.0);
        ClosePM();
        ClosePMList();

        CreatePMList(3112);
        CreatePM();
        InsertPMPair("TypeID", 10317);
        InsertPMPair("Prop", "Range");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 15.0);
        ClosePM();
        ClosePMList();

        CreatePMList(3120);
        CreatePM();
        InsertPMPair("TypeID", 10316);
        InsertPMPair("Prop", "SkillReleaseTime");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 1.5);
        ClosePM();
        ClosePMList();

        CreatePMList(3121);
        CreatePM();
        InsertPMPair("TypeID", 10317);
        InsertPMPair("Prop", "SkillReleaseTime");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 1.5);
        ClosePM();
        ClosePMList();

        CreatePMList(3130);
        CreatePM();
        InsertPMPair("TypeID", 10300);
        InsertPMPair("Prop", "DefaultSkills");
        InsertPMPair("ModifyType", "Set");
        // Seven int literals select the int overload, so Value is an int[] holding the IDs in the
        // order written.
        InsertPMPair("Value", PackageArray(10311, 10312, 10316, 10317, 10313, 10314, 10315));
        ClosePM();
        ClosePMList();

        CreatePMList(3210);
        CreatePM();
        InsertPMPair("TypeID", 10331);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        // The first array element equals this entry's typeID; InsertPMPair stores the two
        // independently and never compares them.
        InsertPMPair("Value", PackageArray(10331, 61));
        ClosePM();
        ClosePMList();

        CreatePMList(3220);
        CreatePM();
        InsertPMPair("TypeID", 10331);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(10331, 62));
        ClosePM();
        ClosePMList();

        CreatePMList(3230);
        CreatePM();
        InsertPMPair("TypeID", 10331);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(10331, 62, 161));
        ClosePM();
        ClosePMList();

        {
            CreatePMList(3310);
            CreatePM();
            InsertPMPair("TypeID", 10300);
            InsertPMPair("Prop", "CommandSkills");
            InsertPMPair("ModifyType", "AddToArray");
            InsertPMPair("Value", PackageArray(10341));
            ClosePM();
            ClosePMList();

            CreatePMList(3320);
            CreatePM();
            InsertPMPair("TypeID", 10352);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(835, 62));
            ClosePM();
            ClosePMList();
            CreatePMList(3321);
            CreatePM();
            InsertPMPair("TypeID", 10352);
            InsertPMPair("Prop", "AoeVfx");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", "SD_AOE2");
            ClosePM();
            ClosePMList();
            CreatePMList(3322);
            CreatePM();
            InsertPMPair("TypeID", 10352);
            InsertPMPair("Prop", "SkillApplyRange");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", 4.0);
            ClosePM();
            ClosePMList();

            CreatePMList(3330);
            CreatePM();
            InsertPMPair("TypeID", 10352);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(850, 62, 169));
            ClosePM();
            ClosePMList();
            CreatePMList(3331);
            CreatePM();
            InsertPMPair("TypeID", 10352);
            InsertPMPair("Prop", "AoeVfx");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", "SD_AOE3");
            ClosePM();
            ClosePMList();
            CreatePMList(3332);
            CreatePM();
            InsertPMPair("TypeID", 10352);
            InsertPMPair("Prop", "SkillApplyRange");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", 5.0);
            ClosePM();
            ClosePMList();

            
            CreatePMList(3410);
            CreatePM();
            InsertPMPair("TypeID", 10300);
            InsertPMPair("Prop", "CommandSkills");
            InsertPMPair("ModifyType", "AddToArray");
            InsertPMPair("Value", PackageArray(10342));
            ClosePM();
            ClosePMList();

            CreatePMList(3420);
            CreatePM();
            InsertPMPair("TypeID", 10342);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(155, 1003, 116));
            ClosePM();
            ClosePMList();

            CreatePMList(3430);
            CreatePM();
            InsertPMPair("TypeID", 10342);
            InsertPMPair("Prop", "SkillBuff");
            InsertPMPair("ModifyType", "Set");
            InsertPMPair("Value", PackageArray(155, 1003, 117));
            ClosePM();
            ClosePMList();
        }

        CreatePMList(31110);
        CreatePM();
        InsertPMPair("TypeID", 10300);
        InsertPMPair("Prop", "AttackBonus");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 1.0);
        ClosePM();
        ClosePMList();

        CreatePMList(32110);
        CreatePM();
        InsertPMPair("TypeID", 10300);
        InsertPMPair("Prop", "HP");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 100.0);
        ClosePM();
        ClosePMList();
        #endregion

        #region Champion 4
        // Lists 4110, 4120 and 4130 share one TypeID and Prop, yet stay separate because the
        // dictionary key is the list ID, not the TypeID.
        CreatePMList(4110);
        CreatePM();
        InsertPMPair("TypeID", 12011);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(82, 192));
        ClosePM();
        ClosePMList();

        CreatePMList(4120);
        CreatePM();
        InsertPMPair("TypeID", 12011);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(83, 193));
        ClosePM();
        ClosePMList();

        CreatePMList(4130);
        CreatePM();
        InsertPMPair("TypeID", 12011);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(84, 194));
        ClosePM();
        ClosePMList();

        CreatePMList(4210);
        CreatePM();
        InsertPMPair("TypeID", 10512);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(103, 104));
        ClosePM();
        ClosePMList();

        CreatePMList(4220);
        CreatePM();
        InsertPMPair("TypeID", 10512);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(181, 182));
        ClosePM();
        ClosePMList();

        CreatePMList(4230);
        CreatePM();
        InsertPMPair("TypeID", 10512);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(183, 184));
        ClosePM();
        ClosePMList();

        // "SpecialSkills" must be a UnitProperty member name for Enum.Parse to succeed, as must
        // every Prop string in this method.
        CreatePMList(4310);
        CreatePM();
        InsertPMPair("TypeID", 10541);
        InsertPMPair("Prop", "SpecialSkills");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(10542));
        ClosePM();
        ClosePMList();

        CreatePMList(4320);
        CreatePM();
        InsertPMPair("TypeID", 10542);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(101, 102, 122));
        ClosePM();
        ClosePMList();

        CreatePMList(4330);
        CreatePM();
        InsertPMPair("TypeID", 10542);
        InsertPMPair("Prop", "SkillBuff");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", PackageArray(101, 102, 122, 830));
        ClosePM();
        ClosePMList();

        // TypeID changes to 10500 for the last two lists of this region; the value 1.0 is stored
        // as 1f.
        CreatePMList(41110);
        CreatePM();
        InsertPMPair("TypeID", 10500);
        InsertPMPair("Prop", "RegenBonus");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 1.0);
        ClosePM();
        ClosePMList();

        

        // Last list of the build; once it is closed the method returns and GetPropModifications
        // hands back the filled dictionary.
        CreatePMList(42110);
        CreatePM();
        InsertPMPair("TypeID", 10500);
        InsertPMPair("Prop", "HP");
        InsertPMPair("ModifyType", "Set");
        InsertPMPair("Value", 100.0);
        ClosePM();
        ClosePMList();
        #endregion


    }
}
