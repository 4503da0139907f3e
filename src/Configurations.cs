using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 
/// Comment: All the game configuration definitions are included in this file. It does all the initial works before game starts. And is a good place to add
/// testing code that will execute before game starts. If you need to use some code be set in the initial state, you should put it into the Configurations
/// class functions.
/// 
/// </summary>

public class Configurations {

	public const bool debugMode = false;		//Debug mode for developers. Set it to true to open the developer password panel.


	public Hashtable allConfigs = new Hashtable();			//Hash table that stores all the configurations data. All others config values should get from this table.
	private bool isInitTable = false;						//Check whether the initialization has already been done. Any other existing data should not be rebuild.
	public bool IsInitDB_Table;

	//Revive need num of lotus
	public static int[] reviveLotusNumMap = new int[]{30, 60, 90, 120, 150};

	private static Configurations instance;					//Singleton instance of the class
	public static Configurations Instance
	{
		get
		{
			if(instance==null)
				instance = new Configurations();
			return instance;
		}
	}

	//Set the instance pointer to NULL. This method is used to clean the memory when testing.
	public static void ToNULL()
	{
		// The next access to Instance builds a new object, so the one-time setup can run again.
		instance = null;
	}

	//This is the start of the whole game system
	public void Initiliztion()
	{
		// Later calls do nothing, so the delegate is subscribed at most once per instance.
		if(!isInitTable)
		{
			#region Changed ftue setting
			// A missing key reads as 0, so FTUE is on only when the stored value is exactly 1.
			TempleData.Instance.IsFTUE = PlayerPrefs.GetInt(Const.IsFTUE)==1;			
			#endregion

			InitDB();
			InitEventDelegate();
			
            GameCenterManager_Original.GetInstance().Start();
            
            
            //注册当lDB真正加载完成之后再读取存档数据
            PreLoader.instance.onComplete += onLoadComplete;
			
			// The flag is set only after every step above returns. An exception from the Game
			// Center start would leave it false, and the next call would run the whole setup
			// again.
			isInitTable = true;
		}

	}
	
	//当DB真正加载完成之后的处理函数
    void onLoadComplete()
	{
		// The handler removes itself first, so a later completion event cannot reload the save
		// data a second time.
		PreLoader.instance.onComplete -= onLoadComplete;
	
		InitPlayerData();
	}

	//Bind the events of messages which the game would need
	void InitEventDelegate()
	{
		StoreKitEventListener.Instance.PrintLog();//This log will be showed forever
		StoreKitManager.Instance.PrintLog();
	}

	//Read the data in the local database and set the game data of all aspects  
	void InitPlayerData()
	{	
		OutLog.Instance.Log("InitPlayerData start...");

		//Load all the resources need in this function
		TempleData.Instance.LoadSelectTransformID();
		TransformTable transformConfig = (TransformTable)instance.GetTabelByTabelType(ConfigType.TransformTable);
		TransFormTemplate tempTran = transformConfig.GetDefaultTransform();
		
		
		LevelConfigTable levelconfig = (LevelConfigTable)instance.GetTabelByTabelType(ConfigType.LevelConfig);

		AllyTowerTable ally = (AllyTowerTable)instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
		// Every load from here to CloseDB below reads the open connection, so the open and close
		// must stay around them.
		DataBaseManager.instance.OpenDB();
		LoadHerosLevel();
		ally.InitDefaultAllyTowerData();
		
			
		TempleData.Instance.LoadIdentifyMonsters();
		
		LoadTransform();
		//Using the enter level function to refresh the isFinish of current level will make the game crash.
		DataBaseManager.instance.InitLevelConfigPlayerData(ref levelconfig);
		
		BombTable bomb = (BombTable)instance.GetTabelByTabelType(ConfigType.BombTable);
		PotionTable pot = (PotionTable)instance.GetTabelByTabelType(ConfigType.PotionTable);
		// A failure in any of these three loads is only logged. Loading carries on with whatever
		// data was already read.
		try
		{
			DataBaseManager.instance.LoadPlayerDataFromDB();
			bomb.LoadIsBombUnlock();
			pot.LoadIsPotionUnlock();
		}
		catch(System.Exception ex)
		{
			OutLog.Instance.LogError(ex.ToString());
		}

		TempleData.Instance.LoadPlayerResources();	//Make sure that the load player data func is ahead of it.
		DataBaseManager.instance.LoadBombOwn();
		DataBaseManager.instance.LoadPotionOwn();		
		DataBaseManager.instance.LoadLastLoginData();
		DataBaseManager.instance.LoadEnergyData(); //Load the life and energy data
		TempleData.Instance.levelScore = DataBaseManager.instance.GetTotalScore();
		
		if(!CollectedAllyManager.IsInited())
		{
			CollectedAllyManager.InitAllyData();
		}
		
		HeroEquipmentTable equipTable = instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable) as HeroEquipmentTable;
		equipTable.UpdateEquipmentsLevelData(DataBaseManager.instance.LoadHeroEquipmentTableData());
		
		LevelUpAllyTable alliesTable = instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable) as LevelUpAllyTable;
		alliesTable.UpdateAlliesLevelData(CollectedAllyManager.GetCollectedAllyDic());
		
		DataBaseManager.instance.CloseDB();
		
		//FTUE: Login -> Reset. Or it need to wait till player finish the first level, which will make bad FTUE
		EnergyManager.Instance.InitEnergyMgr();
		
		
		
	}
	
	void LoadTransform()
	{
		List<int> transformIds = DataBaseManager.instance.GetAllCompoundTransform();
		TransformTable transformTable = (TransformTable)instance.GetTabelByTabelType(ConfigType.TransformTable);
				
		foreach(int i in transformIds)
		{
						
			TransFormTemplate transfotmTemplate = transformTable.GetTransformByID(i);
			transfotmTemplate.isCompounded = true;
				
		}
		
	}
	
	void LoadHerosLevel()
	{
		List<DataBaseManager.HeroIDAndLevel> heroIDAndLevels = DataBaseManager.instance.SelectHeros();
		HeroTable heroTable = (HeroTable)instance.GetTabelByTabelType(ConfigType.HeroTable);
				
		foreach(DataBaseManager.HeroIDAndLevel idAndLevel in heroIDAndLevels)
		{

			HeroBase heroBase = heroTable.GetHeroBaseByHeroID(idAndLevel.heroID);
			// The level is stored before the visual update reads it back through heroBase.
			heroBase.level = idAndLevel.level;
			//Theres no need to update for current level, because all the  initial are from default data which is 1
			HeroVisualUpdater.HeroLevelUpdate(heroBase.GetModelID(), heroBase.level);
			
		}
		
	}
	
	//初始化数据库信息，先读取版本号来决定表的新建修改
	void InitDB()
	{
		try
		{
			// Any database setup error is only logged, and start-up continues regardless.
			DataBaseManager.instance.InitTable2();
			
		}
		catch(System.Exception ex)
		{			
			Debug.Log(ex.ToString());
		}
	}

	//This func is used for mannul test, never use it in product code
	public void InitPrefsData()
	{
		HeroTable heroTable = (HeroTable)instance.GetTabelByTabelType(ConfigType.HeroTable);
		
		DataBaseManager.instance.OpenDB();
		
		if(!CollectedAllyManager.IsInited())
		{
			CollectedAllyManager.InitAllyData();
		}
		
		DBCollectedAllyData initCollectedAlly = new DBCollectedAllyData();
		initCollectedAlly.collectedNum = 1;
		initCollectedAlly.level = 1;
		initCollectedAlly.star = 1;
		
		// The same object is saved twice and only the two IDs change in between, so both allies
		// start with count, level and star all set to 1.
		initCollectedAlly.allyID = 20100;
		initCollectedAlly.monsterID = 20100;
		CollectedAllyManager.SaveCollectedAlly(initCollectedAlly);
		
		initCollectedAlly.allyID = 23500;
		initCollectedAlly.monsterID = 23500;
		CollectedAllyManager.SaveCollectedAlly(initCollectedAlly);
					
		// Slots 0 and 1 get the default ally towers. Slots 2 and 3 are stored as 0.
		PlayerPrefs.SetInt("allytower" + 0, DefaultData.defaultAllyTowerIDs[0]);
		PlayerPrefs.SetInt("allytower" + 1, DefaultData.defaultAllyTowerIDs[1]);
		PlayerPrefs.SetInt("allytower" + 2, 0);
		PlayerPrefs.SetInt("allytower" + 3, 0);
		PlayerPrefs.SetInt(Const.NewAllyTowerSlot, 0);
		
		DataBaseManager.instance.FirstCreateInitHeroEquipment();	
		
		//Hero's default transform
		TempleData.Instance.SetDefaultTransform();
		
		//Hero's ability data initial
		TrainingManager.Instance.UpLevelAbiltiyByGems(10100, 14, 1, true, false, false);
		
		PlayerPrefs.SetInt(Const.SELECT_TRANSFORM_ID, 10400);
		
		TransformTable transformConfig = Instance.GetTabelByTabelType(ConfigType.TransformTable) as TransformTable;
		transformConfig.buyTransfrom(10400, false);
		
		heroTable.UpdateHeroAbility(false);
		heroTable.LoadPlayerAbilityEquipData(false);		
		
		//Save default potion data
		DataBaseManager.instance.InitPotionData();
		
		//Save default life, energy data
		DataBaseManager.instance.InitEnergyData();
		DataBaseManager.instance.InsertNewIdentifyMonster(32000);
		DataBaseManager.instance.InsertNewIdentifyMonster(32100);
		DataBaseManager.instance.CloseDB();
		
	}


	//Using the value of ConfigType to get the configuration
	public object GetTabelByTabelType(ConfigType type)
	{
		// A type with no entry in the Hashtable gives null rather than an exception, so callers
		// fail only when they use the result.
		return allConfigs[type];
	}

	//Using the type rather then by passing an ConfigType param to access config. This method is usful for those configs that use both the same ConfigType.
	public static T getTableByTableType<T>()
	{
		string className = typeof(T).FullName;
		// The type's full name is parsed case-insensitively as a ConfigType member, so T only
		// resolves when a member matches that whole name, including any namespace. Otherwise
		// Enum.Parse throws ArgumentException.
		object enumResult = System.Enum.Parse(typeof(ConfigType), className, true);
		
		// This reads the static field, not the Instance property, so Instance must have been
		// created first. The cast throws if the stored entry is not a T.
		T result = (T)instance.allConfigs[enumResult];
		
		return result;
	}
	
}
