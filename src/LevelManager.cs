/*
 * Builds a level's playing field from marker objects in the scene. Init turns wave indicator
 * children, creep path nodes and spawn points into data and units, taking positions relative to
 * this object and converting them with IsoUtility.VecIsoTo3D, then destroys each marker root. In
 * gate mode it also reads saved tower types and levels from EndlessTowerTable, locks towers and
 * heroes whose unlock wave is still ahead, and saves or restores hero positions in PlayerPrefs
 * under keys built from gate name and hero name. Init must run before anything reads Pathes, the
 * hero fields or InitedHeroIDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;


/// <summary>
/// Pairs a level mode with buff IDs. ModeHeroBuff and ModeTowerBuff pick the entry matching the
/// current mode.
/// </summary>
[System.Serializable]
//应用增益buff的模式情况
//目前就是在爬塔模式和指定塔防模式中，砸金蛋时增强一个塔的能力，通过这个类实现
public class ModeBuffInfo
{
    public LevelModelType mode;
    public int[] buffs;
}

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for a saved hero position, where {0} is the selected gate name and {1} the
    /// hero's Name. For example, gate "G1" and hero "H" give "Current_G1_Hero_H_Position".
    /// </summary>
    public const string GateHeroPositionStringFormat = "Current_{0}_Hero_{1}_Position";
    public const int normalTowerID = 20000; //普通塔ID
    /// <summary>
    /// In gate mode a spawn point using normalTowerID is switched to this ID while its unlock wave
    /// is still ahead, and the resulting unit gets the locked tower base prefab.
    /// </summary>
    public const int lockedTowerID = 20051; //锁定塔ID

    /// <summary>
    /// Filled by initChestPosition in gate mode only, in the child order of initialChestRoot.
    /// </summary>
    [HideInInspector]
    public List<Vector3> chestPostionList = new List<Vector3>();   //战局里面的宝箱写死的位置

    /// <summary>
    /// Each child is one creep path whose own children are its nodes in order. IntPathPoints reads
    /// them and then destroys this root.
    /// </summary>
    public Transform pathRoot;
    /// <summary>
    /// Each child becomes one PathIndicators entry with its renderer hidden, and Init expects one
    /// per path.
    /// </summary>
    public Transform waveIndicatorRoot;
    /// <summary>
    /// Each child is a spawn point that needs an InitUnitInfo component. Children without one are
    /// logged and skipped.
    /// </summary>
    public Transform initialUnitsRoot;
    public Transform initialChestRoot;

    public float LevelWidth = 18;
    public float LevelHeight = 15;
    public float CollisionGridWidth = 0.25f;
    public float LotusDetectRange = 9;

    public TextAsset CollisionMap;

    /// <summary>
    /// One list of 3D points per creep path, in pathRoot child order, so Pathes[i] pairs with
    /// PathIndicators[i].
    /// </summary>
    [System.NonSerialized]
    public List<List<Vector3>> Pathes = new List<List<Vector3>>();
    [System.NonSerialized]
    public List<Transform> PathIndicators = new List<Transform>();
    [System.NonSerialized]
    public int LevelPoint = 5;
    /// <summary>
    /// A spawned unit whose TypeID equals this value is stored in Boss.
    /// </summary>
    public int BossID = -1;

    /// <summary>
    /// The hero fields are set by SpawnInitialUnits. Wukong, Pigsy and Sandy stay null when they
    /// were not selected on the world map.
    /// </summary>
    [System.NonSerialized]
    public Unit TangShen;
    [System.NonSerialized]
    public Unit Wukong;
    [System.NonSerialized]
    public Unit Pigsy;
    [System.NonSerialized]
    public Unit Sandy;
    [System.NonSerialized]
    public Unit Boss;

    //应用增益buff的模式情况
    //目前就是在爬塔模式和指定塔防模式中，砸金蛋时增强一个塔的能力，通过这个类实现
    public ModeBuffInfo[] towerModeBuffs;
    public ModeBuffInfo[] heroModeBuffs;
    //以下两个dic用于记录游戏开始未开启的塔和英雄
    public Dictionary<int, int> lockedTowerDict = new Dictionary<int, int>();
    /// <summary>
    /// Maps a hero's typeID to its unlock wave, while lockedTowerDict is keyed by unit ID instead.
    /// storeHeroPosition skips heroes listed here, so a hidden hero's parked position is never
    /// saved over its real one.
    /// </summary>
    public Dictionary<int, int> lockedHeroDict = new Dictionary<int, int>();

    private static LevelManager instance;
    /// <summary>
    /// Found in the scene on first access and cached. If none exists, it logs an error and returns
    /// null, and the search is tried again on the next access.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
                if (instance == null)
                {
                    Debug.LogError("Cannot find LevelManager in current level.");
                }
            }
            return instance;
        }

    }

    /// <summary>
    /// Returns the buffs of the first heroModeBuffs entry whose mode equals
    /// InitLevelInfo.levelModel. Returns null when the array is null or nothing matches.
    /// </summary>
    public int[] ModeHeroBuff()
    {
        if (heroModeBuffs == null)
            return null;
        foreach (ModeBuffInfo info in heroModeBuffs)
        {
            if(info.mode == InitLevelInfo.levelModel)
            {
                return info.buffs;
            }
        }
        return null;
    }

    /// <summary>
    /// Performs the same lookup as ModeHeroBuff, but over towerModeBuffs.
    /// </summary>
    public int[] ModeTowerBuff()
    {
        if (towerModeBuffs == null)
            return null;
        foreach (ModeBuffInfo info in towerModeBuffs)
        {
            if (info.mode == InitLevelInfo.levelModel)
            {
                return info.buffs;
            }
        }
        return null;
    }

    public void Init()
    {
        // Indicators and paths are collected before PathFind.Init, and units spawn last. A count
        // mismatch between paths and indicators is only logged, and Init carries on.
        InitWaveIndicators();
        IntPathPoints();
        PathFind.Init();
        SpawnInitialUnits();

        if (GameManager.Instance.isGateMode)
        {
            initChestPosition();
        }

        if (Pathes.Count != PathIndicators.Count)
        {
            Debug.LogError("Indicator count should be the same to count of pathes.", transform);
        }
    }

    private bool isStartMusic;
    private void Awake()
    {
        isStartMusic = false;
    }
    void Update()
    {
        // Music starts in the first frame after GameManager stops preloading. isStartMusic keeps
        // later frames from starting the coroutine again.
        if (!GameManager.Instance.isPreLoading && !isStartMusic)
        {
            StartCoroutine(playBGMusic());
            isStartMusic = true;
        }
    }

    /// <summary>
    /// Nodes are converted at height 0. A path with fewer than two nodes, or a level with no paths,
    /// is only logged and still used. When pathRoot is null the method returns before the destroy.
    /// </summary>
    private void IntPathPoints()
    {
        if (pathRoot == null)
        {
            Debug.LogError("Path Root in LevelManager is null.\nYou need create creep pathes for this level.", gameObject);
            return;
        }
        foreach (Transform path in pathRoot)
        {
            List<Vector3> pathPoints = new List<Vector3>();
            foreach (Transform pp in path)
            {
                pathPoints.Add(IsoUtility.VecIsoTo3D(pp.position - transform.position, 0));
            }
            if (pathPoints.Count < 2)
            {
                Debug.LogError("Only " + pathPoints.Count + " node found in path. Weird thing will happen.", path);
            }
            Pathes.Add(pathPoints);
        }
        if (Pathes.Count == 0)
        {
            Debug.LogError("No creep path in current level.", pathRoot);
        }
        for (int i = 0; i < Pathes.Count; i++)
        {
        }

        Destroy(pathRoot.gameObject);
    }

    /// <summary>
    /// GetComponentInChildren also checks the indicator itself, and only that first renderer found
    /// is hidden.
    /// </summary>
    private void InitWaveIndicators()
    {
        if (waveIndicatorRoot == null)
        {
            Debug.LogError("Wave indicator Root in LevelManager is null.\nYou need create wave indicators for this level.", gameObject);
            return;
        }
        foreach (Transform wi in waveIndicatorRoot)
        {
            Renderer rend = wi.GetComponentInChildren<Renderer>();
            if (rend != null)
            {
                rend.enabled = false;
            }

            PathIndicators.Add(wi);
        }
    }

	private int[] _InitedHeroIDs;
	/// <summary>
	/// Returns the unit IDs, not type IDs, of the Wukong, Pigsy and Sandy units spawned, in spawn
	/// point order. TangShen is not included. The result stays null if SpawnInitialUnits returned
	/// early because initialUnitsRoot was missing.
	/// </summary>
	public int[] InitedHeroIDs()
	{
		return _InitedHeroIDs;
	}

    /// <summary>
    /// TangShen's position is not saved. Null or locked disciples are skipped inside
    /// storeHeroPosition.
    /// </summary>
    public void storeHeroesPosition()
    {
        storeHeroPosition(Wukong);
        storeHeroPosition(Pigsy);
        storeHeroPosition(Sandy);
    }

    //This function is for the user who have reset their game state to Wave1 after failing at Wave2 when they play this gateScene before.
    //And at that time, restoreHeroPostion is skipped because their key is already deleted.
    //We need to clear this key each time they enter the gateScene, until the gateScene is fully completed.
    public void clearAllHeroPosition()
    {
        // Only keys of disciples spawned in this run are deleted, so a hero who was not selected
        // keeps any key saved before.
        string indentity;
        if (Wukong != null)
        {
            indentity = string.Format(GateHeroPositionStringFormat, GateEntryController.selectedGateName, Wukong.Name);
            PlayerPrefs.DeleteKey(indentity);
        }
        if (Pigsy != null)
        {
            indentity = string.Format(GateHeroPositionStringFormat, GateEntryController.selectedGateName, Pigsy.Name);
            PlayerPrefs.DeleteKey(indentity);
        }
        if (Sandy != null)
        {
            indentity = string.Format(GateHeroPositionStringFormat, GateEntryController.selectedGateName, Sandy.Name);
            PlayerPrefs.DeleteKey(indentity);
        }

    }

    /// <summary>
    /// The position is left as it is when no key exists, and hero must not be null because its Name
    /// is read first.
    /// </summary>
    public void restoreHeroPosition(Unit hero)
    {
        string indentity = string.Format(GateHeroPositionStringFormat, GateEntryController.selectedGateName, hero.Name);
        if (PlayerPrefs.HasKey(indentity))
        {
            hero.Position = ConvertStringToPosition(PlayerPrefs.GetString(indentity));
        }
    }

    private void storeHeroPosition(Unit hero)
    {
        if (hero == null)
            return;

        //是否已经处于失活状态
        if (lockedHeroDict.ContainsKey(hero.typeID))
            return;

        // Stored with one decimal in invariant culture, so (2.04, 0, -3.5) becomes "(2.0, 0.0,
        // -3.5)" and a restored position is rounded to 0.1.
        string indentity = string.Format(GateHeroPositionStringFormat, GateEntryController.selectedGateName, hero.Name);
        PlayerPrefs.SetString(indentity, string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "({0:F1}, {1:F1}, {2:F1})", hero.Position.x, hero.Position.y, hero.Position.z));
    }

    //把英雄位置字符串格式转化为Vector3的格式
    private Vector3 ConvertStringToPosition(string str)
    {
        // Drops the first and last characters and splits on commas. "(2.0, 0.0, -3.5)" gives
        // "2.0", " 0.0" and " -3.5", whose leading spaces float.Parse accepts, while a string with
        // fewer than three parts throws.
        string[] coords = str.Substring(1, str.Length - 2).Split(',');
        return new Vector3()
        {
            x = float.Parse(coords[0], System.Globalization.CultureInfo.InvariantCulture),
            y = float.Parse(coords[1], System.Globalization.CultureInfo.InvariantCulture),
            z = float.Parse(coords[2], System.Globalization.CultureInfo.InvariantCulture)
        };
    }

    /// <summary>
    /// For each spawn point it skips modes where the point is off, applies gate-mode tower
    /// substitutions, creates the unit by type and places it. In gate mode it then handles hero
    /// locking and tower setup.
    /// </summary>
    private void SpawnInitialUnits()
    {
        if (initialUnitsRoot == null)
        {
            Debug.LogError("Haven't assigned any initialUnitsRoot to LevelManager.", this);
            return;
        }
        List<int> unitIDs = new List<int>();    //读取本地英雄id
        foreach (Transform point in initialUnitsRoot)
        {
            InitUnitInfo info = point.GetComponent<InitUnitInfo>();
            if (info == null)
            {
                Debug.LogError("Child of initialUnitsRoot don't have InitUnitInfo component. " + point.name, point);
            }
            else
            {
                // IsAvailableInMode returns true when the point has no entry for the mode.
                if (!info.IsAvailableInMode(InitLevelInfo.levelModel))
                    continue;

                int level = 0;

                if (GameManager.Instance.isGateMode)
                {
                    // With unlockWaveNum 3 and entryGateWaveIndex 0 (wave 1), 3 > 1, so the tower
                    // is locked. With index 2 (wave 3) it stays normal. A locked tower no longer
                    // matches the check below, so no database read follows.
                    if (info.UnitID == normalTowerID && info.unlockWaveNum > 1 && info.unlockWaveNum > (GameManager.Instance.entryGateWaveIndex + 1))
                    {
                        info.UnitID = lockedTowerID;
                    }

                    // Past the first wave, a normal tower takes its saved type and level from the
                    // row matching gate ID and towerOrder. With several rows the last one read
                    // wins, and with none it stays normal at level 0. A row failing the signature
                    // check against the UUID triggers JumpToSigErrorScene.
                    if (info.UnitID == normalTowerID && (GameManager.Instance.entryGateWaveIndex != 0))
                    {
                        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();
                        string querySingleTower = string.Format("select * from {0} where gateID = {1} AND towerOrdinal = {2}", "EndlessTowerTable", GateEntryController.selectedGateID, info.towerOrder);
                        SqliteDataReader reader = db.ExecuteQuery(querySingleTower);
                        while (reader.Read())
                        {
                            Debug.Log(string.Format("Check sig from table - {0}", "EndlessTowerTable"));
                            if (!UserDataUpdater.instance.CheckRowSig(reader, UUID.getUUID()))
                            {
                                UserDataUpdater.instance.JumpToSigErrorScene("EndlessTowerTable");
                            }
                            level = reader.GetInt32(reader.GetOrdinal("towerLevel"));
                            info.UnitID = reader.GetInt32(reader.GetOrdinal("towerTypeID"));
                        }
                        DataBaseManager.instance.CloseDB();
                    }
                }

                // A disciple who was not selected leaves unit null, so the point is skipped
                // entirely. Only disciples are added to unitIDs.
                Unit unit = null;
                switch (info.type)
                {
                    case InitUnitInfo.InitUnitType.Tangsen:
                        unit = UnitManager.CreateUnit(info.UnitID);
                        TangShen = unit;
                        TangShen.Animation = "idle";
                        break;
                    case InitUnitInfo.InitUnitType.Wukong:
                        if(WorldMapManager.Instance.IsWuKongSelect)
                        {
                            unit = UnitManager.CreateUnit(info.UnitID);
                            Wukong = unit;
                            Wukong.Animation = "idle";
                            unitIDs.Add(unit.ID);
                        }     
                        break;
                    case InitUnitInfo.InitUnitType.Pigsy:
                        if(WorldMapManager.Instance.IsZhuSelect)
                        {
                            unit = UnitManager.CreateUnit(info.UnitID);
                            Pigsy = unit;
                            Pigsy.Animation = "idle";
                            unitIDs.Add(unit.ID);
                        }
                        break;
                    case InitUnitInfo.InitUnitType.Sandy:
                        if (WorldMapManager.Instance.IsShaSelect)
                        {
                            unit = UnitManager.CreateUnit(info.UnitID);
                            Sandy = unit;
                            Sandy.Animation = "idle";
                            unitIDs.Add(unit.ID);
                        }
                        break;
                    default:
                        unit = UnitManager.CreateUnit(info.UnitID);
                        break;
                }
                if (unit != null)
                {
                    unit.Position = IsoUtility.VecIsoTo3D(point.position - transform.position, info.Height);
                    // Every spawned unit is placed at the point's Height and turned 180 degrees
                    // about Y.
                    unit.Rotation = new Vector3(0, 180, 0);
                    if (unit.TypeID == Instance.BossID)
                    {
                        Instance.Boss = unit;
                    }

                    if (GameManager.Instance.isGateMode)
                    {
                        Hero h = unit as Hero;
                        if (h != null)
                        {
                            // Heroes entering after wave 1 get their saved position back.
                            int currentWave = GameManager.Instance.entryGateWaveIndex + 1;
                            if (currentWave != 1)
                            {
                                restoreHeroPosition(h);
                            }

                            // The position, whether restored or the spawn point, is saved before
                            // the hero enters lockedHeroDict, because storeHeroPosition would skip
                            // it afterwards. The hero is then parked at (1000, 1000, 1000) with
                            // buffs disabled.
                            if (info.unlockWaveNum > 1 && info.unlockWaveNum > currentWave)
                            {
                                storeHeroPosition(h);
                                h.Position = new Vector3(1000, 1000, 1000);
                                h.buffResolver.Enabled = false;
                                lockedHeroDict.Add(h.typeID, info.unlockWaveNum);
                            }
                        }

                        // A locked tower is recorded by unit ID with its unlock wave and shown
                        // with the locked base prefab. towerOrder is set only when it is an
                        // AggresiveUnit.
                        if (unit.typeID == lockedTowerID)
                        {
                            lockedTowerDict.Add(unit.ID, info.unlockWaveNum);
                            GameObject tower = Resources.Load("Profabs/InGame/towerBaseLocked") as GameObject;
                            unit.gobj_Unit.GetComponent<IsoRenderer>().RenderPrefab = tower.transform;
                            if (unit is AggresiveUnit)
                            {
                                (unit as AggresiveUnit).towerOrder = info.towerOrder;
                            }   
                        }
                        else if(unit.typeID == normalTowerID)
                        {
                            if(unit is AggresiveUnit)
                            {
                                (unit as AggresiveUnit).towerOrder = info.towerOrder;
                            }
                        }
                        else if(unit.GetType() == typeof(Tower))
                        {
                            Tower newTower = unit as Tower;
                            newTower.towerOrder = info.towerOrder;
                            if (level > 0)
                            {
                                newTower.ForceSetupTowerLevelInGateMode(level);
                            }
                        }
                    }
                }
            }
        }
		// Assigned once, after every point is handled. The spawn markers are then destroyed.
		_InitedHeroIDs = unitIDs.ToArray();
        Destroy(initialUnitsRoot.gameObject);
    }

    /// <summary>
    /// A missing root is logged, leaving chestPostionList empty.
    /// </summary>
    private void initChestPosition()
    {
        if (initialChestRoot == null)
        {
            Debug.LogError("gate scene have no chest position");
            return;
        }

        //读取战局中描述的宝箱位置
        foreach (Transform point in initialChestRoot)
        {
            chestPostionList.Add(IsoUtility.VecIsoTo3D(point.position - transform.position, 0));
        }

        Destroy(initialChestRoot.gameObject);
    }

    /// <summary>
    /// Waits one frame, then plays the bgMusic of the selected level's config. Nothing plays when
    /// no level is selected or its config is not found.
    /// </summary>
    public IEnumerator playBGMusic()
    {
        yield return 1;
        if (WorldMapController.selectLevelConfig != null)
        {
            LevelConfigTable levelTab = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
            LevelConfig conf = levelTab.GetLevelConfigByLevelID(WorldMapController.selectLevelConfig.levelID);
            if (conf != null)
            {
                AudioManager.Instance.Play(conf.bgMusic, true, "BGM");
            }
        }
    }
}
