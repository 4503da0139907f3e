/*
 * Keeps a static registry of live units and their visuals, plus the per-type data tables that
 * InitData installs. CreateUnit builds a unit from its type's props, gives it a new ID, attaches a
 * visual when one is configured, registers it and raises SpawnEvent. Each game tick, Update
 * advances every unit and then removes the ones that report NeedDestroy, destroying their visuals
 * and raising DestroyEvent. Lookup helpers search the registry by ID, type, radius or collider.
 * The endless-mode methods save the current towers of the selected gate to the database.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnitManager
{
    public delegate void UnitSpawnCallback(Unit unit);
    public static event UnitSpawnCallback SpawnEvent;
    public delegate void UnitDestroyCallback(Unit unit);
    public static event UnitDestroyCallback DestroyEvent;
    public delegate bool UnitDetector(Unit unit);
    
    public const string EndlessTowerTable = "EndlessTowerTable";
    public const string EndlessHeroTable = "EndlessHeroTable";

    public static GameObject defaultPrefab;
    /// <summary>
    /// m_Units keeps creation order for updates and searches; m_UnitsDict indexes the same units by
    /// ID and is kept in step on add and remove.
    /// </summary>
    private static List<Unit> m_Units = new List<Unit>();
    private static Dictionary<int, Unit> m_UnitsDict = new Dictionary<int, Unit>();
    private static List<UnitVisual> m_VisualUnits = new List<UnitVisual>();
    private static Dictionary<int, Props> m_PropsDict = new Dictionary<int, Props>();
    private static Dictionary<int, GameObject> m_UnitVisualPrebDict = new Dictionary<int, GameObject>();
    private static Dictionary<int, string[]> unitSoundTable = new Dictionary<int, string[]>();
    
    /// <summary>
    /// Rises by one for each unit created, so the first ID is 1; ClearLevel does not reset it.
    /// </summary>
    private static int currentUsedID = 0;
    

    public static void ApplyBuffTo(int buffID, int unitID, int instigator)
    {
        Unit unit = GetUnit(unitID);
        unit.buffResolver.AddBuff(buffID, instigator);
    }

    public static Unit GetUnit(int unitID)
    {
        if (m_UnitsDict.ContainsKey(unitID))
        {
            return m_UnitsDict[unitID];
        }
        

        return null;
    }

    /// <summary>
    /// Returns the first match in dictionary enumeration order, or null when no unit has this type.
    /// </summary>
    public static Unit GetUnitByTypeID(int typeID)
    {
        Unit[] units = new Unit[m_UnitsDict.Values.Count];
        m_UnitsDict.Values.CopyTo(units, 0);

        return Array.Find(units, x => x.TypeID == typeID);
    }

    public static Unit[] getAllUnitByTypeID(int typeID)
    {
        Unit[] units = new Unit[m_UnitsDict.Values.Count];
        m_UnitsDict.Values.CopyTo(units, 0);

        // Returns an empty array when nothing matches.
        return Array.FindAll(units, x=>x.typeID ==typeID);
    }

    public static Props GetOrigProps(int typeID)
    {
        if (!m_PropsDict.ContainsKey(typeID))
        {
            OutLog.Instance.LogError("Cannot find Unit type " + typeID);
            return null;
        }

        return m_PropsDict[typeID];
    }
    /// <summary>
    /// Each sound row holds one audio ID per UnitAudioType name, followed by one volume per name in
    /// the same order. Example: with three names and a type whose value is 1, the ID is vals[1] and
    /// the volume is vals[4].
    /// </summary>
    public static AudioAdjustment GetUnitAudio(int unitSfxID, UnitAudioType type) 
    {
        string[] vals;
        if (unitSoundTable.TryGetValue(unitSfxID,out vals))
        {
            string[] types = System.Enum.GetNames(typeof(UnitAudioType));
            int count = (int)type;
            string audioID = vals[count];
            // An empty entry means this unit has no sound of this type.
            if(string.Empty == audioID)
            {
                return null;
            }
            int volume = int.Parse(vals[types.Length+count]);
            AudioAdjustment adjuster = new AudioAdjustment();
            adjuster.sourceID =audioID;
            // When AudioManager has no adjustment, the result carries only the source ID.
            AudioAdjustment temp =AudioManager.Instance.getAudioAdjuments(audioID, volume);
            if(temp!=null)
            {
                adjuster = temp;
            }
            return adjuster;
        }

        return null;
    }
    /// <summary>
    /// Returns null for an unknown type or an unknown script name; in either case nothing is
    /// registered and no event is raised.
    /// </summary>
    public static Unit CreateUnit(int typeID)
    {
        int levelid = WorldMapController.selectLevelConfig.levelID;
        if (!m_PropsDict.ContainsKey(typeID))
        {
            OutLog.Instance.LogError("Cannot find Unit type " + typeID);
            return null;
        }

        Props typeProps = m_PropsDict[typeID];
        string scriptName = typeProps.GetProp<string>(UnitProperty.Script);
        Unit unit = null;

        switch (scriptName)
        {
            case "AggresiveUnit":
                unit = new AggresiveUnit();
                break;

            case "Skill":
                unit = new Skill();
                break;

            case "Tower":
                unit = new Tower();
                (unit as Tower).towerId = typeID;
                break;

            case "Creep":
                unit = new Creep();
                (unit as Creep).monsterId = typeID;
                break;

            case "Projectile":
                unit = new Projectile();
                break;

            case "Hero":
                unit = new Hero();
                break;

            case "Wukong":
                unit = new Wukong();
                break;

            case "Lotus":
                unit = new Lotus();
                break;

            case "Trap":
                unit = new Trap();
                break;

            case "DirectionProj":
                unit = new DirectionProj();
                break;

            case "Spirit":
                unit = new Spirit();
                break;

            case "Pigsy":
                unit = new Pigsy();
                break;

            case "FallingProj":
                unit = new FallingProj();
                break;

            case "TangSeng":
                unit = new TangSeng();
                break;

            default:
                OutLog.Instance.LogError("Don't have script for " + scriptName);
                return null;
        }

        // Each unit gets its own Props built from the type's template.
        unit.props = new Props(typeProps);
        // The ID and type are set before Init so that Init can read them.
        unit.ID = ++currentUsedID;
        unit.typeID = typeID;
        unit.Init();

        // A unit without a VisualID, or whose visual is missing, is still registered but has no
        // visual and no gobj_Unit.
        if (unit.props.HaveProp(UnitProperty.VisualID))
        {
            int visualID = unit.props.GetProp<int>(UnitProperty.VisualID);
            if (!m_UnitVisualPrebDict.ContainsKey(visualID))
            {
                OutLog.Instance.LogError("Cannot find the Unit Visual object for Unit " + typeID);
            }
            else
            {
                #region hero change
                //Wu Kong
                if (typeID == 10100)
                {
                    //get equipment star
                    int id = 201;
                    // For these hero types the visual ID is shifted by the star of equipment entry
                    // 201, 202, 203 or 204 minus one, so star 1 keeps the base visual and star 3
                    // picks the base plus 2.
                    HeroEquipmentTable heroEquipmentTable =
                        Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable) as HeroEquipmentTable;
                    int heroEquipmentStar = heroEquipmentTable.allTableDic[id].star;
                    //visualID for mat choose
                    visualID += heroEquipmentStar-1;
                }
                //Sha seng
                if (typeID == 10200)
                {
                    int id = 202;
                    HeroEquipmentTable heroEquipmentTable =
                        Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable) as HeroEquipmentTable;
                    int heroEquipmentStar = heroEquipmentTable.allTableDic[id].star;
                    visualID +=  heroEquipmentStar-1;
                }
                //Ji peng
                if (typeID == 10300)
                {
                    int id = 203;
                    HeroEquipmentTable heroEquipmentTable =
                        Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable) as HeroEquipmentTable;
                    int heroEquipmentStar = heroEquipmentTable.allTableDic[id].star;
                    visualID +=  heroEquipmentStar-1;
                }
                //Pig
                if (typeID == 10500)
                {
                    int id = 204;
                    HeroEquipmentTable heroEquipmentTable =
                        Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable) as HeroEquipmentTable;
                    int heroEquipmentStar = heroEquipmentTable.allTableDic[id].star;
                    visualID +=  heroEquipmentStar-1;
                }
                #endregion
                GameObject unitVisual = (GameObject)GameObject.Instantiate(m_UnitVisualPrebDict[visualID]);
                UnitVisual visual = unitVisual.GetComponent<UnitVisual>();
                visual.unit = unit;
                m_VisualUnits.Add(visual);
                unit.gobj_Unit = unitVisual;                
            }
        }

        // Registration comes before SpawnEvent so handlers can find the new unit through GetUnit.
        m_Units.Add(unit);
        m_UnitsDict.Add(unit.ID, unit);
        if (SpawnEvent != null)
        {
            SpawnEvent(unit);
        }

        return unit;
    }

    /// <summary>
    /// Units without a Position are skipped. Any radius of 0 or less turns off the distance test,
    /// leaving only the optional detector to filter. The result is empty, not null, when nothing
    /// matches.
    /// </summary>
    public static Unit[] SearchUnit(Vector3 center, float radius, UnitDetector unitDetectorCallback = null)
    {
        List<Unit> unitList = new List<Unit>();
        foreach (Unit unit in m_Units)
        {
            if (!unit.props.HaveProp(UnitProperty.Position))
                continue;
            // Distance between the unit and is the targeted position less than unit's search radius, radius < 0 means searching the given faction
            if (radius > 0 && Vector3.Distance(center, unit.props.GetProp<Vector3>(UnitProperty.Position)) > radius )
                continue;
            // Run an extra detecting function if exists
            if (unitDetectorCallback != null && !unitDetectorCallback(unit))
                continue;

            unitList.Add(unit);
        }

        return unitList.ToArray();
    }
    /// <summary>
    /// Unlike SearchUnit, this returns null instead of an empty list when nothing matches, and it
    /// takes no detector.
    /// </summary>
    public static System.Collections.Generic.List<Unit> SearchUnitInCollection(System.Collections.Generic.List<Unit> units,Vector3 center ,float radius)
    {
        System.Collections.Generic.List<Unit> unitList = new System.Collections.Generic.List<Unit>();
        foreach (Unit unit in units)
        {
            if (!unit.props.HaveProp(UnitProperty.Position))
                continue;
            // Distance between the unit and is the targeted position less than unit's search radius, radius < 0 means searching the given faction
            if (radius > 0 && Vector3.Distance(center, unit.props.GetProp<Vector3>(UnitProperty.Position)) > radius)
                continue;
            unitList.Add(unit);
        }
        if(unitList.Count==0)
            return null;
        return unitList;
    }


    /// <summary>
    /// Linear scan over all visuals comparing each render object's collider; returns null when none
    /// matches.
    /// </summary>
    public static Unit FindUnitOfCollider(Collider col)
    {
        foreach (UnitVisual unitVisual in m_VisualUnits)
        {
            IsoRenderer renderer = unitVisual.GetComponent<IsoRenderer>();
            if (renderer.RenderObj.collider == col)
            {
                return unitVisual.unit;
            }
        }

        return null;
    }

    public static UnitVisual GetVisualOfUnit(Unit unit)
    {
        return m_VisualUnits.Find(x => x.unit == unit);
    }

    /// <summary>
    /// Returns null for an unknown type or a type without a VisualID.
    /// </summary>
    public static Transform GetModelPrefabeOfUnit(int typeId)
    {
        if (!m_PropsDict.ContainsKey(typeId))
        {
            return null;
        }

        Props prop;
        prop = m_PropsDict[typeId];

        if (!prop.HaveProp(UnitProperty.VisualID)) 
        {
            return null;		
        }

        int visualId;
        visualId = prop.GetProp<int>(UnitProperty.VisualID);
        return GetModelPrefabeOfVisual(visualId);
    }

    public static Transform GetModelPrefabeOfVisual(int visualID)
    {
        if (!m_UnitVisualPrebDict.ContainsKey(visualID))
        {
            // An unknown visual ID falls back to the render prefab of defaultPrefab.
            return defaultPrefab.GetComponent<IsoRenderer>().RenderPrefab;
        }

        IsoRenderer renderer = m_UnitVisualPrebDict[visualID].GetComponent<IsoRenderer>();
        return renderer.RenderPrefab;
    }
    /// <summary>
    /// True once InitData has supplied a non-empty props table.
    /// </summary>
    public static bool IsInited
    {
        get { return m_PropsDict.Count > 0; }
    }

    /// <summary>
    /// Keeps the caller's dictionaries by reference, so later changes the caller makes to them are
    /// seen here.
    /// </summary>
    public static void InitData(Dictionary<int, Props> propsDict, Dictionary<int, GameObject> visualPrefDict, Dictionary<int, string[]> unitSfxDict)
    {
        m_PropsDict = propsDict;
        m_UnitVisualPrebDict = visualPrefDict;
        unitSoundTable = unitSfxDict;
    }
    public static int getUnitCountByType(int tid)
    {
        int counter = 0;
        foreach (Unit unit in m_Units)
        {
            if (unit.TypeID == tid)
            {
                counter++;
            }
        }
        return counter;
    }

    public static void Update() 
    {
        // Count is read on each pass, so units created during another unit's Update are appended
        // and updated in the same tick.
        for (int i = 0; i < m_Units.Count; i++)
        {
            Unit unit = m_Units[i];
            unit.Update();
        }

        // The index advances only when nothing was removed, because RemoveAt shifts the next unit
        // into the current slot.
        int curUnitIndex = 0;
        while (curUnitIndex < m_Units.Count)
        {
            Unit unit = m_Units[curUnitIndex];
            if (unit.NeedDestroy())
            {
                m_Units.RemoveAt(curUnitIndex);
                m_UnitsDict.Remove(unit.ID);
                UnitVisual visual = m_VisualUnits.Find(x => x.unit == unit);
                if (visual != null)
                {
                    GameObject.Destroy(visual.gameObject);
                    m_VisualUnits.Remove(visual);
                }
                // DestroyEvent fires after the unit has left both collections and its visual
                // GameObject has been destroyed.
                if (DestroyEvent != null)
                {
                    DestroyEvent(unit);
                }
                else
                {
                    OutLog.Instance.LogError("There's no delegate for DestroyEvent!");
                }
            }
            else
            {
                curUnitIndex++;
            }
        }
    }

    /// <summary>
    /// Only empties the collections: it destroys no visual GameObjects, raises no DestroyEvent and
    /// keeps the ID counter.
    /// </summary>
    public static void ClearLevel()
    {
        m_Units.Clear();
        m_UnitsDict.Clear();
        m_VisualUnits.Clear();
    }
    /// <summary>
    /// Rewrites the selected gate's saved towers. Old rows are deleted first, then each tower gets
    /// an inserted row, which is read back to compute a signature from its contents and the device
    /// UUID and then updated with that signature.
    /// </summary>
    public static void storeAllyTowerInfo() 
    {
        // clearAllyTowerInfo opens and closes its own connection before this method opens one.
        clearAllyTowerInfo();
        DbAccess mDbAccess = DataBaseManager.instance.OpenAndReturnDB();

        foreach(Unit unit in m_Units)
        {
            // Exact type comparison, so only units whose runtime type is Tower itself are saved,
            // not subclasses.
            if(unit.GetType() == typeof(Tower))
            {
                Tower tower = unit as Tower;
                if(tower.towerOrder!=0)
                {
                    // Every saved tower is written with isBuild set to 1.
                    int oriStat = 1;
                    int towerTypeID = tower.typeID;
                    int towerLevel = tower.level;

                    int towerOrder = tower.towerOrder;

                    string condition = String.Format(
                        "INSERT INTO {0} (gateID, towerOrdinal, isBuild, towerTypeID, towerLevel) VALUES ("+
                        "{1}, {2}, {3}, {4}, {5})",
                        EndlessTowerTable, GateEntryController.selectedGateID, towerOrder, oriStat, towerTypeID, towerLevel);
                    mDbAccess.ExecuteQuery(condition);

                    //signate
                    condition = String.Format("SELECT * FROM {0} WHERE gateID = {1} AND towerOrdinal = {2}",
                                            EndlessTowerTable, GateEntryController.selectedGateID, towerOrder);
                    Mono.Data.Sqlite.SqliteDataReader sqReader = mDbAccess.ExecuteQuery(condition);

                    String newSig = UserDataUpdater.instance.CalcSigString(sqReader, UUID.getUUID());
                    Debug.LogWarning("Sig = "+newSig);

                    // When no signature is produced, the row stays without one.
                    if(newSig!=null)
                    {
                        condition = String.Format("UPDATE {0} SET {1} = '{2}' WHERE gateID = {3} AND towerOrdinal = {4}",
                                                    EndlessTowerTable, Const.SigFieldName, newSig.Replace("'", "''"), GateEntryController.selectedGateID, towerOrder);
                        mDbAccess.ExecuteQuery(condition);
                    }
                }
                else
                {
                    Debug.LogError("exist invalid tower");
                }
            }
        }

        DataBaseManager.instance.CloseDB();
    }
    /// <summary>
    /// Deletes every saved tower row for the selected gate.
    /// </summary>
    public static void clearAllyTowerInfo()
    {
        DbAccess mDbAccess = DataBaseManager.instance.OpenAndReturnDB();

        mDbAccess.Delete(EndlessTowerTable, new string[] { "gateID" }, new string[] { GateEntryController.selectedGateID.ToString() });

        DataBaseManager.instance.CloseDB();
    }

}
