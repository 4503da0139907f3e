/*
 * Runs enemy waves loaded from JSON. A Wave holds PathWaves, each PathWave runs its SubWaves one
 * after another, and each SubWave spawns Count units of one type after its delay. SpawnManager
 * keeps the wave list and a current index. WaveUpdate ticks the current Wave, handles its start
 * once, and advances the index when every path has finished. In gate mode it also swaps in chest
 * waves, unlocks towers and heroes, refreshes level strength, and holds the index on chest or save
 * waves until no enemies remain. StartCurrentWave lets the player start a wave early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// A set of path waves behind one shared start; Update returns true only once every PathWave
/// reports finished.
/// </summary>
public class Wave
{
    /// <summary>
    /// Seconds, measured by timer, before the wave starts on its own. A negative value means it
    /// starts only when Started is set from outside, as StartCurrentWave does.
    /// </summary>
    public double Delay;
    public List<PathWave> PathWaves = new List<PathWave>();
    /// <summary>
    /// Holds the Monsters-layer search that is refreshed on every Update call made before the wave
    /// has started.
    /// </summary>
    public Unit[] curCreeps;

    private bool m_start = false;

    public bool Started
    {
        get
        {
            return m_start;
        }
        set
        {
            m_start = value;
        }
    }

    /// <summary>
    /// Seconds since the first Update call; SpawnManager adds the smaller of this and Delay to
    /// realWaveDelay.
    /// </summary>
    public float timer = 0.0f;
    public bool Update()
    {
        timer += Time.deltaTime;
        if (!Started)
        {
            if (Delay < 0)
                return false;
            curCreeps = UnitManager.SearchUnit(Vector3.zero, 0, (x => Camps.IsLayerCompatible(x.Camp, "Monsters")));
            // With no monsters alive the wave is marked started early. If the delay has not yet
            // passed, this call still returns false, but the next call skips the waiting block.
            if (curCreeps.Length == 0)
            {
                Started = true;

            }

            // In the tutorial level the early start is withdrawn, so only the elapsed delay can
            // start the wave.
            if (Application.loadedLevelName == "Level_tuto") Started = false;
            if (timer > Delay)
            {
                Started = true;
                
            }
            else
                return false;
            // In gate mode the call that starts the wave returns false, so the path waves first
            // tick on the following call.
            if (GameManager.Instance.isGateMode) return false;
        }
        // Every path wave is ticked on each call, without stopping at the first unfinished one, so
        // paths spawn in parallel.
        bool finished = true;
        foreach (var item in PathWaves)
        {
            if (!item.Update())
                finished = false;
        }
        return finished;
    }

    public bool ContainsUnit(int typeID)
    {
        foreach (var item in PathWaves)
        {
            if (item.ContainsUnit(typeID))
                return true;
        }
        return false;
    }
}
/// <summary>
/// Runs its sub waves strictly in order on one path. Only the current SubWave is updated, so a
/// later SubWave's delay starts counting only once it becomes current.
/// </summary>
public class PathWave
{
    public int PathID;

    public List<SubWave> SubWaves = new List<SubWave>();

    private int curWaveIndex;
    public bool Update()
    {
        // An empty SubWaves list counts as finished at once.
        if (curWaveIndex >= SubWaves.Count)
            return true;

        var wave = SubWaves[curWaveIndex];
        if (wave.Update(PathID))
        {
            curWaveIndex++;
        }
        return curWaveIndex >= SubWaves.Count;
    }

    public bool ContainsUnit(int typeID)
    {
        foreach (var subwave in SubWaves)
        {
            if (subwave.CreepType == typeID)
                return true;
        }
        return false;
    }
}
public class SubWave
{
    /// <summary>
    /// Delay counts from the first Update call; interval and randomRange set the gap between
    /// spawns.
    /// </summary>
    public double Delay;
    public int CreepType;
    public int Count;
    public double interval;
    public double randomRange;

    private double timer = 0;
    /// <summary>
    /// Timer value at which the next unit spawns. Starting at 0 lets the first unit appear on the
    /// same call in which the delay ends.
    /// </summary>
    private double curSpawnTime;
    private bool started = false;
    private int curSpawnIndex = 0;

    public delegate void SpawnEventCallback(object parameter);
    [NonSerialized]
    public Dictionary<object, SpawnEventCallback> Callbacks = new Dictionary<object, SpawnEventCallback>();
    
    public bool Update(int pathID)
    {
        timer += Time.deltaTime;
        if (!started)
        {
            if (timer > Delay)
            {
                FirEvent();
                started = true;
            }
            else
                return false;
        }
  
        // A Count of 0 or less finishes right after the start event.
        if (curSpawnIndex >= Count)
            return true;
        if (timer > curSpawnTime)
        {
            var unit = UnitManager.CreateUnit(CreepType);
            // The spawned unit becomes the level boss when its type matches BossID.
            if (unit.TypeID == LevelManager.Instance.BossID) LevelManager.Instance.Boss = unit;
            if (unit is Creep)
            {
                var creep = (Creep)unit;
                creep.pathId = pathID;
                // Creeps and Spirits start at the first point of the path with this ID; only
                // creeps also store the path ID.
                creep.Position = LevelManager.Instance.Pathes[pathID][0];
                creep.Rotation = new Vector3(0, 180f, 0);
            }
            else if (unit is Spirit)
            {
                var hero = (Spirit)unit;
                hero.Position = LevelManager.Instance.Pathes[pathID][0];
                hero.Rotation = new Vector3(0, 180f, 0);
            }
            else if (GameManager.Instance.isGateMode && CreepType == 33500)
            {
                var chest = unit as AggresiveUnit;
                chest.Position = LevelManager.Instance.chestPostionList[pathID];
                chest.Rotation = new Vector3(0, 180f, 0);
            }
            else
            {
                OutLog.Instance.LogError("New spawned unit is not a creep! " + unit.TypeID);
            }
            curSpawnIndex++;
            // Example: interval 2 and randomRange 1 put the next spawn between 1.5 and 2.5 seconds
            // after this one.
            curSpawnTime = timer + UnityEngine.Random.Range((float)(interval - randomRange * 0.5), (float)(interval + randomRange * 0.5));

            if (curSpawnIndex >= Count)
            {
                return true;
            }
        }
        return false;
	}

    private void FirEvent()
    {
        foreach (var item in Callbacks)
        {
            item.Value(item.Key);
        }
    }
}
public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// These three values are passed in this order to UnitManager.ApplyBuffTo in StartCurrentWave;
    /// killChestID is first checked with GetUnit.
    /// </summary>
    private int killChestBuff = 200;
    private int killChestID = 33551;
    private int killChestInstigator = 11000;

    // Hard-coded chestTypeID
    private const int chestID = 33500;

    /// <summary>
    /// new wave event during 'UI_Wave' panel
    /// </summary>
    public delegate void WaveStartCallback(int curWaveIndex, Wave wave);
    /// <summary>
    /// Void new wave event
    /// </summary>
    public WaveStartCallback newWaveEvent;
    
    /// <summary>
    /// start new wave by 2xClick
    /// </summary>
    public WaveStartCallback startWaveHandy;

    public double maxWaveDelay;  // aggregated max delayTimeInterval
    public double realWaveDelay; // aggregated real delayTimeInterval

    public delegate void CreepSpawnCallback(Unit creep );
    [SerializeField]
    private TextAsset[] waveJsonFiles;

    [NonSerialized]
    public List<Wave> Waves = new List<Wave>();

    [NonSerialized]
    public int CurStartedWaveIndex = 0;

    [NonSerialized]
    public int waveIndex;

    [NonSerialized]
    public bool FirstWaveStarted;

    private static SpawnManager instance;

    /// <summary>
    /// Looked up in the scene on first use and cached. If no instance exists, an error is logged,
    /// null is returned, and the search repeats on the next access.
    /// </summary>
    public static SpawnManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (SpawnManager)FindObjectOfType(typeof(SpawnManager));
                if (instance == null)
                {
                    OutLog.Instance.LogError("Cannot find SpawnManager in current level.");
                }

            }
            return instance;
        }
    }

    //monster reward by kill  chest
    public List<RedeemItem> killChestRewardsList = new List<RedeemItem>();

    /// <summary>
    /// Rewards of the current chest wave that AddGateChest can still hand out; rebuilt each time a
    /// gate chest wave starts.
    /// </summary>
    private List<RedeemItem> currentWaveChestRewards;



    public bool IsFinished
    {
        get { return waveIndex >= Waves.Count; }
    }

    /// <summary>
    /// Replaces Waves with the parsed list. A null asset array is only logged, while a parse error
    /// is logged and then rethrown to the caller.
    /// </summary>
    public void Init()
    {
        if (waveJsonFiles == null)
        {
            OutLog.Instance.LogError("Cannot init wave info without waveJsonFiles in "+ Application.loadedLevelName);
            return;
        }
        try
        {
            if (Application.loadedLevelName == "Level_tuto")
            {
                Waves = JsonMapper.ToObject<List<Wave>>(waveJsonFiles[0].text);
            }
            else if (Application.loadedLevelName.Contains("Gate"))
            {
                Waves = JsonMapper.ToObject<List<Wave>>(waveJsonFiles[0].text);
            }
            else
            {
                Waves = JsonMapper.ToObject<List<Wave>>(waveJsonFiles[(int)InitLevelInfo.levelModel].text);
            }
        }
        catch (Exception e)
        {

            OutLog.Instance.LogError("Cannot parse waveConfig.txt, plz check your syntax." + e.Message);
            throw;
        }
        
	}

    public void WaveUpdate()
    {
        // Nothing remains to tick once the index reaches the wave count.
        if (waveIndex == Waves.Count)
            return;

        Wave wave = Waves[waveIndex];
        if ((wave.Started) && (CurStartedWaveIndex != waveIndex))
        {
            newWaveEvent(waveIndex, wave);

            CurStartedWaveIndex = waveIndex;

            // Saved as a 1-based wave number.
            PlayerPrefs.SetInt("CurWaveIndex", waveIndex + 1);

            if (GameManager.Instance.isGateMode)
            {
                

                InGameUIManager.Instance.dialogPanel.CheckDialogInWave(waveIndex);

                checkLockedTowers();

                checkLockedHeroes();

                if (waveIndex == 1)
                {
                    createOtherHero();
                }

               


                ChestTable tagTable = Configurations.getTableByTableType<ChestTable>();

              

                // The chest table is queried with the 1-based wave number for the selected gate;
                // null means this wave has no chests.
                WaveChests waveChests = tagTable.getWaveChest(GateEntryController.selectedGateName, waveIndex+1);

      

                if (waveChests != null)
                {
                    //generate chest wave by random path id 
                    List<PathWave>  pathWaveList = new List<PathWave>();

                    //randon path diff
                    int chestNum = waveChests.chestRewardList.Count;
                    int allChestPostionNum = LevelManager.Instance.chestPostionList.Count;
                    // Gives one distinct random chest position per reward, which needs at least as
                    // many positions as rewards.
                    int[] chestDiffPositionIndex =GetRandomSequence(chestNum, allChestPostionNum);
                   

                    // Each reward becomes its own single-chest path wave with no delay, so all
                    // chests appear together. Here PathID indexes chestPostionList, not a path.
                    for (int i = 0; i < chestNum; i++)
                    {
                        PathWave pathWave = new PathWave();
                        pathWave.PathID = chestDiffPositionIndex[i];

                        SubWave subWave = new SubWave();
                        subWave.CreepType = chestID;
                        subWave.Count = 1;
                        subWave.Delay = 0;
                        subWave.interval = 0;
                        subWave.randomRange = 0;

                        pathWave.SubWaves.Add(subWave);
                        pathWaveList.Add(pathWave);

                    }

                    // Replaces whatever path waves the JSON defined for this wave.
                    wave.PathWaves = pathWaveList;

                    //init Gate chestReward;
                    currentWaveChestRewards = new List<RedeemItem>();

                    // Rewards are copied into a fresh list, so AddGateChest can remove from it
                    // without changing the table's own list.
                    foreach (RedeemItem item in waveChests.chestRewardList)
                    {
                        currentWaveChestRewards.Add(item);
                    }

                    killChestRewardsList.Clear();

                        InGameUIManager.Instance.chestTimeCountDown.startTimeCount(waveChests.timeCountDown);
                }

                GateDiffTable tagTable2 = Configurations.getTableByTableType<GateDiffTable>();
                string gateName = GateEntryController.selectedGateName;
                LevelStrengthData tempData2 =tagTable2.getGateStrengthData(gateName,waveIndex);

                // Bomb and monster difficulty are refreshed only when the strength data for this
                // wave differs from the current data by the != comparison.
                if(tempData2!=GameManager.currentLevelStrength)
                {
                    GameManager.currentLevelStrength = tempData2;
                    BombManager.refreshBombAttackBonusInGateMode(tempData2);
                    HeroSkillsManager.refreshMonsterDiffInGateMode(tempData2);

                }

                

           }

            maxWaveDelay += wave.Delay;
            // Example: a wave with Delay 30 started by hand after 12 seconds adds 30 to
            // maxWaveDelay and 12 to realWaveDelay.
            realWaveDelay += Mathf.Min(wave.timer, (float)wave.Delay);
        }
        
        // The index advances only after every path of the current wave has finished spawning.
        if (wave.Update())
        {
            if (GameManager.Instance.isGateMode)
            {
                ChestTable tagTable = Configurations.getTableByTableType<ChestTable>();
                GateChestWaves gateChestWaves = tagTable.getGateChestWaves(GateEntryController.selectedGateName);

                GateTable gateTable = Configurations.Instance.GetTabelByTabelType(ConfigType.GateTable) as GateTable;
                GateConfig currentGateConfig = gateTable.GetGateConfigByGateID(GateEntryController.selectedGateID);

                // curWave is 1-based, matching the wave numbers used by the gate tables.
                int curWave = waveIndex + 1;

                // isFinalChestWave means this wave is listed among the gate's chest waves;
                // isFinalChestWave2 means the next wave is listed.
                bool isFinalChestWave = gateChestWaves.existWaveNum(curWave);
                bool isFinalChestWave2 = gateChestWaves.existWaveNum(curWave+1);

                int i;

                bool needStore = false;
                // needStore becomes true when the 1-based wave is one of the gate's save waves.
                for (i = 0; i < currentGateConfig.saveWavesArray.Length; i++)
                {
                    if(currentGateConfig.saveWavesArray[i] == curWave)
                    {
                        needStore = true;
                        break;
                    }
                   
                }


                //首先判断是否到了最后一个chestwave 如果是 则关卡结束(忽略currentBoss判断);
                if (needStore || isFinalChestWave || isFinalChestWave2)
                {
                    int enemyCamp = Camps.NameToValue("Monsters")|Camps.NameToValue("Chest")|Camps.NameToValue("Invisible");
                    // Monsters, chests and invisible units all count. While any remain, the index
                    // stays put and the finished wave is checked again on later calls.
                    Unit[] monsters = UnitManager.SearchUnit(Vector3.zero, 0, (x => Camps.IsLayerCompatible(x.Camp,enemyCamp)));

                    

                    //没怪物了 结束本关;

                    if (monsters.Length == 0)
                    {
                        // Same result as incrementing, since curWave is waveIndex plus one.
                        waveIndex = curWave;

                        // Clearing every enemy on a listed chest wave ends the gate with the win
                        // panel.
                        if (isFinalChestWave)
                        {
                            InGameUIManager.Instance.chestTimeCountDown.stopTimeCount();
                            InGameUIManager.Instance.gateWinResultPanel.showPanel(true);

                            AudioManager.Instance.PausePlayByTag("BGM");

                        }

                        // Game data is stored only if waves remain after this one.
                        if (needStore&&!IsFinished)
                        {
                            GameManager.Instance.storeGateGameData();
                        }
                    }
                }
                else
                {
                    waveIndex++;
                }
                        
            }
            else
                waveIndex++;
        }

     
    }
    
    public void ForceDestroyAllChest()
    {
        // Collects every unit whose type matches chestID; each one is then destroyed.
        Unit[] list = UnitManager.getAllUnitByTypeID(chestID);

        Unit[] list2 = list;

        Array.ForEach(list2,(x => x.Destroy()));
    }

    public void AddGateChest()
    {
        // Moves one randomly chosen reward from the current pool into killChestRewardsList. The
        // pool must hold at least one reward, because the integer Random.Range(0, n) never returns
        // n.
        int index = UnityEngine.Random.Range(0, currentWaveChestRewards.Count);

        RedeemItem gateChest = currentWaveChestRewards[index];

        currentWaveChestRewards.RemoveAt(index);
        killChestRewardsList.Add(gateChest);
    }


    /// <summary>
    /// handy to start wave, invoked in UIWave panel button
    /// </summary>
    public void StartCurrentWave()
    {
        // Does nothing once every wave has been passed.
        if (waveIndex == Waves.Count)
            return;

        Wave wave = Waves[waveIndex];
        FirstWaveStarted = true;
        // A wave marked started skips its remaining delay on its next Update; WaveUpdate then
        // handles its start as for any other wave.
        wave.Started = true;
        startWaveHandy(waveIndex, wave);

        PlayerPrefs.SetInt("CurWaveIndex", waveIndex + 1);

        //add kill boss bonus
        int maxK = Mathf.RoundToInt((float)(Waves.Count * 0.8));
        // Example: with 10 waves maxK is 8, so the buff is applied when starting the ninth wave or
        // later, provided unit killChestID exists.
        if (waveIndex >= maxK)
        {
            if (UnitManager.GetUnit(killChestID) != null)
            {
                UnitManager.ApplyBuffTo(killChestBuff, killChestID, killChestInstigator);
            }
        }

    }

    //gate mode store logic
    public void storeGateWaveData()
    {
        // Persists the current 0-based wave index.
        GameManager.updateEndlessTableField("waveIndex", waveIndex);      

    }

    public void restoreGateWaveData()
    {
        waveIndex = GameManager.Instance.entryGateWaveIndex;

        // An index beyond the wave count is only logged, not clamped.
        if (waveIndex >= Waves.Count)
        {
            Debug.LogError("waveIndex " + waveIndex + " above waves count " + Waves.Count);
        }

    }

    private void checkLockedTowers()
    {
        List<int> lockTowerIDList = new List<int>();

        foreach (KeyValuePair<int,int> kvPair in LevelManager.Instance.lockedTowerDict)
        {
            int lockTowerID = kvPair.Key;
            int lockTowerWave = kvPair.Value;

            // A tower whose 1-based unlock wave has been reached is put into the dying state and
            // shown with a spawn effect.
            if (waveIndex + 1 >= lockTowerWave)
            {
                lockTowerIDList.Add(lockTowerID);

                Unit lockingTowerUnit = UnitManager.GetUnit(lockTowerID);
                lockingTowerUnit.LogicState = "dying";

                VFXPlayer.Play("FX_tower_spawn", lockingTowerUnit.Position, Quaternion.Euler(lockingTowerUnit.Rotation));
                
            }
        }

        // Removal waits for a second loop because a Dictionary cannot be changed while it is being
        // enumerated.
        foreach (int lockTowerID in lockTowerIDList)
        {
            LevelManager.Instance.lockedTowerDict.Remove(lockTowerID);
        }

    }


    private void checkLockedHeroes()
    {
        List<int> lockHeroIDList = new List<int>();

        foreach (KeyValuePair<int, int> kvPair in LevelManager.Instance.lockedHeroDict)
        {
            int lockHeroID = kvPair.Key;
            int lockHeroWave = kvPair.Value;

            // A reached hero is unlocked in the hero switcher, moved back to its stored position,
            // shown with an effect, and gets its buff resolver re-enabled.
            if (waveIndex + 1 >= lockHeroWave)
            {
                Hero lockingHeroUnit = UnitManager.GetUnitByTypeID(lockHeroID) as Hero;

                HeroSwitchCtrl heroSwitchCtrl = InGameUIManager.Instance.GetComponentInChildren<HeroSwitchCtrl>();
                heroSwitchCtrl.unlockHero(lockingHeroUnit.typeID);

                LevelManager.Instance.restoreHeroPosition(lockingHeroUnit);

                VFXPlayer.Play("MK_trans", lockingHeroUnit.Position, Quaternion.identity);

                lockingHeroUnit.buffResolver.Enabled = true;

                lockHeroIDList.Add(lockHeroID);
            }
        }

        // Entries are removed after the loop, for the same enumeration reason as in
        // checkLockedTowers.
        lockHeroIDList.ForEach((x) => LevelManager.Instance.lockedHeroDict.Remove(x));
    }

    private void createOtherHero()
    {
    }

    // Given a sequence of length len, 
    //suppose that the sequence choose k element from data set randomly and not repeatly
    //return the k elements's subscript in current data set
    //for example len = 4, k = 3,  data set total = 6
    //    the result will be 4 1 0 for example
    public static int[] GetRandomSequence(int length, int total)
    {
        // Partial Fisher-Yates: each picked slot is overwritten by the last unpicked value, and
        // the range then shrinks by one. Example with total 4 and length 2: datas is 0 1 2 3; seed
        // 1 yields 1 and leaves 0 3 2 with end 3; seed 1 again yields 3. length must not exceed
        // total.
        int[] datas = new int[total];
        int[] results = new int[length];
        for (int i = 0; i < total; i++)
            datas[i] = i;
        int end = total;
        for (int j = 0; j < length; j++)
        {
            int seed = UnityEngine.Random.Range(0, end);
            results[j] = datas[seed];
            datas[seed] = datas[--end];
        }
        return results;
        
    }

}
