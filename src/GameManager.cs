/*
 * Runs one level: Start waits for the preloader, OnloadCompelteAll brings up the other managers,
 * and Update advances units and waves each frame and checks for loss and victory. Each ending goes
 * through a coroutine that sets InGameEndProgress at once, frames the camera and, after a delay,
 * sets GameEnd and Won. In gate mode, chosen by scene name, run progress is kept in one SQLite row
 * per gate in EndlessTable. Every write re-signs that row, and every read checks the signature and
 * jumps to an error scene on a mismatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

///<summary>
/// The core game logic which runs a level. The main logic includes
/// win/lose checking, and container managing of all game entities.
/// It also initializes some managers to keep them in the level.
///</summary>
public class GameManager : MonoBehaviour
{

	public const string EndlessTable = "EndlessTable";
	/// <summary>
	/// Any other value leaves the normal win and loss checks in charge.
	/// </summary>
	private int QA_QuickEnd = 0; //setting this to 1 to instantly win the game, 2 to make it lose

	#region singleton

	private static GameManager instance;

	#endregion

	public bool isPreLoading = true;

	[System.NonSerialized] public bool Paused;
	[System.NonSerialized] public bool Won;
	[System.NonSerialized] public bool GameEnd;

    /// <summary>
    /// Kills per unit type ID, filled by OnUnitDestroyed.
    /// </summary>
    [System.NonSerialized] public Dictionary<int,int> UnitsKillCount = new Dictionary<int,int>();
    [System.NonSerialized] public float totalScore;  
	[System.NonSerialized] public int totalKillValue;
    [System.NonSerialized] public int GamePoint = 5;   
    [System.NonSerialized] public GameScoreStruct gameScore = new GameScoreStruct();

    /// <summary>
    /// Monsters plus Invisible camps, built in OnloadCompelteAll; it decides which units count as
    /// enemies for kills and for cleared waves.
    /// </summary>
    private int creepCampMask;
    /// <summary>
    /// Set by each end coroutine before its first wait, so the next Update starts no second ending.
    /// </summary>
    public bool InGameEndProgress;
    public float Gold;
    public int reviveCount;
    public static LevelStrengthData currentLevelStrength;
    
    /// <summary>
    /// Set in Awake from the scene name; it switches config sources and turns on database
    /// persistence.
    /// </summary>
    [HideInInspector]
    public bool isGateMode;
    private bool unlockWaveAchievement;
    private bool unlockScoreAchievement;
    private bool unlockFinishAchievement;
    /// <summary>
    /// Wave and score thresholds from the gate config, read in initialGateAchievement.
    /// </summary>
    private int unlockWaveAchievementCondition;
    private int unlockScoreAchievementCondition;
    /// <summary>
    /// Seconds the camera takes to move onto the focus target during an ending.
    /// </summary>
    private float camMoveInTime = 0.7f;

    [HideInInspector]
    public int totalKillCount;
    /// <summary>
    /// Saved wave index for the selected gate, read in OnloadCompelteAll; a nonzero value makes
    /// Start resume a saved run.
    /// </summary>
    [HideInInspector]
    public int entryGateWaveIndex;

	void Awake()
	{
        // Any scene whose name contains "Gate" runs in gate mode.
        if (Application.loadedLevelName.Contains("Gate"))
        {
            isGateMode = true;
        }
	}

    
	void Start()
	{
		// Without the preloader object, configs load here and the rest of setup waits for the
		// preloader's onComplete; otherwise setup runs straight away.
		if (GameObject.Find( "PreLoader_GameObject" ) == null)
		{
            Configurations.Instance.Initiliztion();
            isPreLoading = true;
            PreLoader.instance.onComplete += OnloadCompelteAll;
			PreLoader.instance.loadGlobal();
		}
		else
		{	
			OnloadCompelteAll();
		}
        //Reset mission achievements
        LevelConfigTable lct = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig)as LevelConfigTable;
        // Starting orbs come from the level config, indexed by level mode; gate mode overrides
        // this below.
        Gold = lct.alltableDic[InitLevelInfo.levelID].preOrbs[(int)InitLevelInfo.levelModel];
        AchievementManager.Instance.ResetData(AchievementResetTime.MissionStart);

        if(isGateMode)
        {
            GateTable gTable = Configurations.Instance.GetTabelByTabelType(ConfigType.GateTable) as GateTable;
            GateConfig gConfig = gTable.GetGateConfigByGateID(GateEntryController.selectedGateID);
            Gold = gConfig.OrbNum;
            initialGateAchievement();
            
            InGameUIManager.Instance.dialogPanel.initialGateDialogDictionary();
            // Resuming a saved run restores gold, score and other state from the database,
            // overriding the gate's starting orbs.
            if(entryGateWaveIndex != 0)
            {
                restoreGateGameData();
                InGameAudioManager.Instance.PlayBGMusicOnFirstWave(0, 0);
            }
            else
            {
                InGameUIManager.Instance.dialogPanel.CheckDialogInWave(0);
            }
            
        }
        
	}


	void OnloadCompelteAll()
	{
        if (isGateMode)
        {
            // Read before BombManager and HeroSkillsManager initialise, because both pick gate
            // strength data by this wave index.
            entryGateWaveIndex = readEndlessTableFieldIntValue("waveIndex");
        }

		isPreLoading = false;
		// Unsubscribes so a later preloader completion does not run this setup again.
		PreLoader.instance.onComplete -= OnloadCompelteAll;
		InGameUIManager.Init();
		
		WorldMapMusic wmm = WorldMapMusic.Instance;
		HeroSkillsManager.Init();
		AllyTowerConfiger.InitTowers();
		BombManager.Init();
		// Static event, removed again in OnDestroy.
		UnitManager.DestroyEvent += OnUnitDestroyed;
		LevelManager.Instance.Init();
		SpawnManager.Instance.Init();
		InGameAudioManager.Instance.Init();
		
		
		// Resets the time scale to 1.
		DoubleSpeed(false);

		reviveCount = 0;
		creepCampMask = Camps.NameToValue("Monsters") | Camps.NameToValue("Invisible");
	}

	void Update()
	{
		if (isPreLoading)
		{					
			return;
		}

        if (Paused || GameEnd)
        {
            return;
        }

		// While the gate result dialog is waiting, the whole simulation is held.
		if(isGateMode && InGameUIManager.Instance.isWaitingGateResult == true)
		{
			return;
		}


        UnitManager.Update();
        SpawnManager.Instance.WaveUpdate();


        // Checked before the end-progress guard, so the wave achievement can still unlock during
        // an ending.
        if (isGateMode && !unlockWaveAchievement && SpawnManager.Instance.waveIndex >= unlockWaveAchievementCondition)
        {
       
            storeGateAchievement("achievement_wave");
            unlockWaveAchievement = true;
        }

        // Once an ending has started, units keep updating but no further win or loss is checked.
        if(InGameEndProgress)
        {
            return;
        }

        // Loss is checked before any win, so a frame that meets both conditions ends as a loss.
        if (LevelManager.Instance.TangShen.HP <= 0)
        {
			StartCoroutine(GameLose());
            return;
        }


		//If running a quick test, simulate winning
		if(QA_QuickEnd == 1 && Application.loadedLevelName != "Level_tuto")
		{
			StartCoroutine(GameWin());
			return;
		}
		//... or losing
		else if (QA_QuickEnd == 2)
		{
			StartCoroutine(GameLose());
			return;
		}

        // With a boss present, its death wins at once through the boss ending; otherwise clearing
        // all waves wins.
        Unit boss = LevelManager.Instance.Boss;
        if (boss != null)
        {
            if (boss.HP <= 0)
            {
                StartCoroutine(BossGameWin());
            }
            else if (IsAllWavesCleared())
            {
                StartCoroutine(GameWin());
            }
        }
        else if (IsAllWavesCleared())
        { 
            StartCoroutine(GameWin()); 
        }
	}

    /// <summary>
    /// WaitForSeconds runs on scaled time, so the 2-second delay relies on the scale having just
    /// been reset to 1.
    /// </summary>
    IEnumerator GameWin()
    {
        InGameEndProgress = true;
        Time.timeScale = 1;

        yield return new WaitForSeconds(2);

        GameEnd = true;
        Won = true;
    }

    IEnumerator BossGameWin()
    {
        InGameEndProgress = true;
        Time.timeScale = 1;
        // Paused stops Update's unit simulation while the camera moves in; the simulation then
        // resumes at half speed for the final 2 scaled seconds, which take 4 real seconds.
        Paused = true;
        Vector3 targetCamPos = IsoUtility.Vec3DToIso(LevelManager.Instance.Boss.Position);

		CameraControl.Instance.Feature(targetCamPos, 7, camMoveInTime);
		yield return new WaitForSeconds(camMoveInTime);
        Time.timeScale = 0.5f;
        Paused = false;

        yield return new WaitForSeconds(2);

        GameEnd = true;
        Won = true;

        // Leaves the game paused at normal speed once the ending has been flagged.
        Time.timeScale = 1;
        Paused = true;
    }

	IEnumerator GameLose()
	{
        InGameEndProgress = true;
        Time.timeScale = 1;
        // Paused stays set for the whole loss sequence, so the simulation halts while the camera
        // frames the hero.
        Paused = true;

        Vector3 targetCamPos = IsoUtility.Vec3DToIso(LevelManager.Instance.TangShen.Position);

		CameraControl.Instance.Feature(targetCamPos, 7, camMoveInTime);
		yield return new WaitForSeconds(camMoveInTime);
        Time.timeScale = 0.5f;

        IsoAnimation tsAnim = UnitManager.GetVisualOfUnit(LevelManager.Instance.TangShen).GetComponent<IsoAnimation>();
        // The hero's animation is set to ignore the pause, so the death animation still plays
        // while Paused is true.
        tsAnim.IgnoreGamePause = true;

        LevelManager.Instance.TangShen.Animation = "death";


		yield return new WaitForSeconds(2);

		GameEnd = true;
		Won = false;

        Time.timeScale = 1;
        Paused = true;
      
	}

    /// <summary>
    /// Restores the hero's HP to its default and clears the end flags so Update resumes the level;
    /// Won and the time scale stay as the loss sequence left them. reviveCount is capped at
    /// reviveLotusNumMap.Length - 1 so it stays a valid index into that map: with a length of 4 it
    /// stops at 3.
    /// </summary>
    public void ReviveTangSForContinue()
    {
        //revive tangS and continue game
        LevelManager.Instance.TangShen.props.SetPropertyToDef(UnitProperty.HP);
        LevelManager.Instance.TangShen.LogicState = "spawn";
        GameEnd = false;
        Paused = false;
        InGameEndProgress = false;

        //增加复活次数计数

        GameManager.Instance.reviveCount = Mathf.Min(Configurations.reviveLotusNumMap.Length-1, GameManager.Instance.reviveCount + 1);
    }



	/// <summary>
	/// True only when the spawner has finished and no unit of a monster or invisible camp remains.
	/// </summary>
	bool IsAllWavesCleared()
	{
		return SpawnManager.Instance.IsFinished 
			&& UnitManager.SearchUnit(Vector3.zero, 0,
				delegate (Unit x) 
				{ return Camps.IsLayerCompatible(x.Camp, creepCampMask); }
			).Length == 0;
    }



	// The level's kills by unit type: an enemy gone with no HP left (one that walked off the end of
	// its path was not killed).
	void OnUnitDestroyed(Unit unit)
	{
		if (!Camps.IsLayerCompatible(unit.Camp, creepCampMask) || unit.HP > 0)
			return;
		// TryGetValue leaves count at 0 for a type not yet seen, so the first kill stores 1.
		int count;
		UnitsKillCount.TryGetValue(unit.TypeID, out count);
		UnitsKillCount[unit.TypeID] = count + 1;
	}

	void OnDestroy()
	{
		// Unsubscribes from the static event so a destroyed manager gets no callbacks, then clears
		// level units, resets the time scale and drops the cached instance so the next level's
		// lookup finds its own.
		UnitManager.DestroyEvent -= OnUnitDestroyed;
		UnitManager.ClearLevel();
		DoubleSpeed(false);
		instance = null;
	}

	public void OnPause(bool _pause)
	{
		Paused = _pause;
	}    

	public void DoubleSpeed(bool doubleTime)
	{
		Time.timeScale = doubleTime? 2.0f : 1.0f;
	}

	/// <summary>
	/// Falls back to a scene search when the cache is empty; if no GameManager exists it logs and
	/// returns null.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (GameManager)FindObjectOfType(typeof(GameManager));
				if (instance == null)
				{
					OutLog.Instance.LogError("Cannot find GameManager in current level.");
				}
			}
			return instance;
		}
	}    

    
    /// <summary>
    /// Reports the gain as an item-get achievement event with subtype Orb.
    /// </summary>
    public void AddOrb(int addNum)
    {
        Gold += addNum;
        AchievementCondition condition = new AchievementCondition(AchievementConditionType.SubType, "Orb");
        List<AchievementCondition> conditions = new List<AchievementCondition> { condition };
        AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Item, AchievementActionType.Get, addNum, conditions, true);
    }
    //Gate operation method

    public static void storeGateAchievement(string achievement)
    {
        // Marks the achievement column as 1 in the selected gate's row.
        updateEndlessTableField(achievement, 1);
    }

    /// <summary>
    /// Reads which gate achievements this gate already has and the wave and score thresholds for
    /// the others.
    /// </summary>
    private void initialGateAchievement()
    {
        unlockWaveAchievement = readEndlessTableFieldBoolValue("achievement_wave");
        unlockScoreAchievement = readEndlessTableFieldBoolValue("achievement_score");
        unlockFinishAchievement = readEndlessTableFieldBoolValue("achievement_finish");

        GateTable gTable = Configurations.Instance.GetTabelByTabelType(ConfigType.GateTable) as GateTable;
        GateConfig gConfig = gTable.GetGateConfigByGateID(GateEntryController.selectedGateID);
        unlockWaveAchievementCondition = gConfig.Achievement_Waves;
        unlockScoreAchievementCondition = gConfig.Achievement_Score;
    }

    public void checkFinishAchievement()
    {
        // Writes only if the achievement is not already unlocked.
        if(!unlockFinishAchievement)
        {
            storeGateAchievement("achievement_finish");
            unlockFinishAchievement = true;
        }
    }

    /// <summary>
    /// Unlocks when the graded score reaches the gate's score threshold.
    /// </summary>
    public void checkScoreAchievement()
    {
        int score = calculateGameScore();
        if(!unlockScoreAchievement && score >= unlockScoreAchievementCondition)
        {
            storeGateAchievement("achievement_score");
            unlockScoreAchievement = true;
        }
    }

    /// <summary>
    /// Scales totalScore by a grade that falls from 3 to 1 as the real wave delay approaches its
    /// maximum: real 30 with max 60 gives 1 + 2 × 0.5 = 2, so a score of 1000 becomes 2000. A zero
    /// on either side gives the full 3, and a real delay above the maximum drops the grade below 1.
    /// </summary>
    public int calculateGameScore()
    {
        float scoreGrade = 1.0f;
        if(SpawnManager.Instance.realWaveDelay == 0 || SpawnManager.Instance.maxWaveDelay == 0)
        {
            scoreGrade = 3.0f;
        }
        else
        {
            scoreGrade = 1.0f + 2.0f * (float)(1.0 - SpawnManager.Instance.realWaveDelay / SpawnManager.Instance.maxWaveDelay);
        }

        return (int)(totalScore * scoreGrade);
    }

    public static void checkExistGateDatabase()
    {
        // Creates the selected gate's row if it is missing, then signs it so later reads pass the
        // signature check.
        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();

        string commandStr = string.Format("SELECT * FROM {0} WHERE gateID = {1}", 
                                          EndlessTable,
                                          GateEntryController.selectedGateID);

        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        
        if(!reader.Read())
        {
            // Single quotes in the gate name are doubled, and the value is wrapped in quotes as an
            // SQL string literal.
            string gateName = (GateEntryController.selectedGateName ?? string.Empty).Replace("'", "''");
            db.InsertIntoSpecific(
                EndlessTable, 
                new string[]{"gateID", "gateName"}, 
                new string[]{GateEntryController.selectedGateID.ToString(), string.Format("'{0}'", gateName)});

            //re get the reader to calc sig
            reader = db.ExecuteQuery(commandStr);
            // The signature is computed over the freshly inserted row; a null signature leaves the
            // signature column unset.
            string sigStr = UserDataUpdater.instance.CalcSigString(reader, UUID.getUUID());

            Debug.LogWarning("Sig = " + sigStr);
            
            if (sigStr != null)
            {
                commandStr = string.Format("UPDATE {0} SET {1} = '{2}' WHERE gateID = {3}", 
                                           EndlessTable, 
                                           Const.SigFieldName, 
                                           sigStr,
                                           GateEntryController.selectedGateID); 
                db.ExecuteQuery(commandStr); 
            }
        }

        DataBaseManager.instance.CloseDB();
    }

    public void storeGateGameData()
    {
        // Hero positions and tower info are stored first, by their own managers.
        LevelManager.Instance.storeHeroesPosition();
        UnitManager.storeAllyTowerInfo();

        string condition = GateEntryController.selectedGateID.ToString();
        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();

        db.UpdateInto(
            EndlessTable, 
            new string[]{"waveIndex", "score", "realWaveDelay", "maxWaveDelay", "killCount", "orbValue", "reviveCount", "lotusNum"}, 
            new string[]{SpawnManager.Instance.waveIndex.ToString(), totalScore.ToString(), SpawnManager.Instance.realWaveDelay.ToString(), 
                         SpawnManager.Instance.maxWaveDelay.ToString(), totalKillCount.ToString(), Gold.ToString(),
                         reviveCount.ToString(), LevelManager.Instance.TangShen.MP.ToString()}, 
            "gateID", 
            condition);

        // The signature is recomputed over the updated row so it matches what later reads check.
        string commandStr = string.Format("SELECT * FROM {0} WHERE gateID = {1}", EndlessTable, GateEntryController.selectedGateID);
        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        string sigStr = UserDataUpdater.instance.CalcSigString(reader, UUID.getUUID());
        Debug.LogWarning("Sig = " + sigStr);
        
        if (sigStr != null)
        {
            commandStr = string.Format("UPDATE {0} SET {1} = '{2}' WHERE gateID = {3}", 
                                       EndlessTable, 
                                       Const.SigFieldName, 
                                       sigStr,
                                       GateEntryController.selectedGateID); 
            db.ExecuteQuery(commandStr); 
        }

        DataBaseManager.instance.CloseDB();
    }

    public static void updateEndlessTableField(string fieldName, int intValue)
    {
        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();
        
        // The value is written as a quoted literal and fieldName goes into the SQL unchanged, so
        // it must be a real column name.
        string commandStr = string.Format("UPDATE {0} SET {1} = '{2}' WHERE gateID = {3}", 
                                          EndlessTable, 
                                          fieldName, 
                                          intValue,
                                          GateEntryController.selectedGateID);        
        db.ExecuteQuery(commandStr);

        commandStr = string.Format("SELECT * FROM {0} WHERE gateID = {1}", EndlessTable, GateEntryController.selectedGateID);
        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        string sigStr = UserDataUpdater.instance.CalcSigString(reader, UUID.getUUID());
        Debug.LogWarning("Sig = " + sigStr);
        
        if (sigStr != null)
        {
            commandStr = string.Format("UPDATE {0} SET {1} = '{2}' WHERE gateID = {3}", 
                                       EndlessTable, 
                                       Const.SigFieldName, 
                                       sigStr,
                                       GateEntryController.selectedGateID); 
            db.ExecuteQuery(commandStr); 
        }

        DataBaseManager.instance.CloseDB();
    }

    /// <summary>
    /// Returns the column from the selected gate's row, or 0 when there is no row or the column is
    /// null; a failed signature check jumps to the error scene.
    /// </summary>
    public static int readEndlessTableFieldIntValue(string fieldName)
    {
        int value = 0;
        
        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();
        string commandStr = string.Format("select * from {0} where gateID = {1}", EndlessTable, GateEntryController.selectedGateID);
        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        while (reader.Read())
        {
            Debug.Log(string.Format("Check sig from table - {0}", EndlessTable));

            if(!UserDataUpdater.instance.CheckRowSig(reader, UUID.getUUID()))
            {
                UserDataUpdater.instance.JumpToSigErrorScene(EndlessTable);
            }       
            
            int index = reader.GetOrdinal(fieldName);

            if(reader.IsDBNull(index))
            {
                value = 0;
            }
            else
            {
                value = reader.GetInt32(index);              
            }
        }

        DataBaseManager.instance.CloseDB();

        return value;
    }

    public static bool readEndlessTableFieldBoolValue(string fieldName)
    {
        // Any nonzero int counts as true.
        if(readEndlessTableFieldValue<int>(fieldName) == 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Reads only the first row; the value stays default(T) unless the column is non-null and its
    /// reported field type is exactly T.
    /// </summary>
    public static T readEndlessTableFieldValue<T>(string fieldName)
    {
        T value = default(T);
        
        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();
        string commandStr = string.Format("select * from {0} where gateID = {1}", EndlessTable, GateEntryController.selectedGateID);
        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        while (reader.Read())
        {
            Debug.Log(string.Format("Check sig from table - {0}", EndlessTable));
            if(!UserDataUpdater.instance.CheckRowSig(reader, UUID.getUUID()))
            {
                UserDataUpdater.instance.JumpToSigErrorScene(EndlessTable);
            }        
            
            int index = reader.GetOrdinal(fieldName);
            if(!reader.IsDBNull(index) && typeof(T) == reader.GetFieldType(index))
            {
                    value = (T)reader.GetValue(index);   
            }

            break;
        }
        
        DataBaseManager.instance.CloseDB();
        
        return value;

    }

    /// <summary>
    /// Wave data is restored first; then the saved row overwrites gold, revive count, score, kill
    /// count, both wave delays and the hero's MP.
    /// </summary>
    public void restoreGateGameData()
    {
        SpawnManager.Instance.restoreGateWaveData();

        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();
        string commandStr = string.Format("select * from {0} where gateID = {1}", EndlessTable, GateEntryController.selectedGateID);
        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        while (reader.Read())
        {
            if(!UserDataUpdater.instance.CheckRowSig(reader, UUID.getUUID()))
            {
                UserDataUpdater.instance.JumpToSigErrorScene(EndlessTable);
            }       

            int index = reader.GetOrdinal("orbValue");
            Gold = reader.GetInt32(index);
            reviveCount = reader.GetInt32(reader.GetOrdinal("reviveCount"));
            totalScore = reader.GetInt32(reader.GetOrdinal("score"));
            totalKillCount = reader.GetInt32(reader.GetOrdinal("killCount"));
            SpawnManager.Instance.realWaveDelay = reader.GetFloat(reader.GetOrdinal("realWaveDelay"));
            SpawnManager.Instance.maxWaveDelay = reader.GetFloat(reader.GetOrdinal("maxWaveDelay"));
            LevelManager.Instance.TangShen.MP = reader.GetInt32(reader.GetOrdinal("lotusNum"));
        }

        DataBaseManager.instance.CloseDB();

        

    }

    /// <summary>
    /// Zeroes the run columns of the selected gate's row, sets lotusNum to 5 and re-signs the row;
    /// the achievement columns are not touched.
    /// </summary>
    public static void resetGateGameData()
    {
        DbAccess db = DataBaseManager.instance.OpenAndReturnDB();
        
        string condition = GateEntryController.selectedGateID.ToString();
        
        db.UpdateInto(
            EndlessTable, 
            new string[]{"waveIndex", "score", "realWaveDelay", "maxWaveDelay", "killCount", "orbValue", "reviveCount", "lotusNum"},
            new string[]{"0", "0", "0", "0", "0", "0", "0", "5"}, "gateID", condition);

        string commandStr = string.Format("SELECT * FROM {0} WHERE gateID = {1}", EndlessTable, GateEntryController.selectedGateID);
        SqliteDataReader reader = db.ExecuteQuery(commandStr);
        string sigStr = UserDataUpdater.instance.CalcSigString(reader, UUID.getUUID());
        Debug.LogWarning("Sig = " + sigStr);
        
        if (sigStr != null)
        {
            commandStr = string.Format("UPDATE {0} SET {1} = '{2}' WHERE gateID = {3}", 
                                       EndlessTable, 
                                       Const.SigFieldName, 
                                       sigStr,
                                       GateEntryController.selectedGateID); 
            db.ExecuteQuery(commandStr); 
        }

        DataBaseManager.instance.CloseDB();
    }

}


public struct GameScoreStruct
{
    public int TakeLotusScore;      //带走莲蓬
    public int AtkTangScore;        //攻击唐僧分
    public int MutilKillScore;      //连续击杀
    public int baseScore;           //基础分
        
    /// <summary>
    /// Zeroes all four score parts.
    /// </summary>
    public void clear()
    {
        baseScore = 0;
        TakeLotusScore = 0;
        AtkTangScore = 0;
        MutilKillScore = 0;
    }
}
