/*
 * Keeps the local player's state in a singleton component that survives scene loads: profile and
 * gems, cards, equipment, fragments, special skills and the current properties of three heroes.
 * Instance creates the component and runs InitPlayerBaseInfo before InitPlayerCardsInfo. That
 * order is needed because InitTestData, reached from the second call, writes into playerBaseInfo.
 * InitTestData loads the hero tables that the hero property, ability and upgrade methods then
 * read, and Update polls a timed ability training each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetPlayer : MonoBehaviour
{
	/// <summary>
	/// Null means no training is being timed; entering a scene whose name starts with "level"
	/// clears it.
	/// </summary>
	public TrainingAbility traningAbility;
	public int heroAbilityComplateTime;
	
	private PlayerBaseInfo playerBaseInfo;
	private PlayerCardsInfo playerCardsInfo;
	private List<NetPlayer> friendList;
	private List<int> defenceCardList;
	
	public List<HeroLevelProperty> selectHeroPropertyList = new List<HeroLevelProperty>();
	
	//Forbid modify , my game data
	private HeroLevelProperty monkeyKingNowProperty = new HeroLevelProperty();
	private HeroLevelProperty pigsyKingNowProperty = new HeroLevelProperty();
	private HeroLevelProperty sandyKingNowProperty = new HeroLevelProperty();
	/// <summary>
	/// Not loaded while the component is constructed. InitTestData loads it if it is still null
	/// when test data is built.
	/// </summary>
	private HeorProperty heroPropertyTable = null;
	/// <summary>
	/// Loaded by InitTestData when null; the hero property, ability and upgrade methods depend on
	/// it.
	/// </summary>
	private HeroTowerDate heroTowerDate = null;
	
	private List<int> equipMentIDList = new List<int>();
	private List<int> fragmentIDList = new List<int>();
	private List<int> specialSkillIDList = new List<int>();
	
	public void CalculateTranTime ()
	{
	}
	
	private void UpdateHeroAbilityTimer()
	{
		if(traningAbility == null)
			return;
		
		if(traningAbility.isComplated)
			return;
		
		if(Application.loadedLevelName.StartsWith("level"))
		{
			CancelCalculate();
			return;
		}
		
		// Fires once Time.time reaches the deadline. With heroAbilityComplateTime 120, Time.time
		// 119.5 gives -0.5 and waits, while 120.0 gives 0 and completes. Marking the training
		// complete stops later frames at the isComplated check above.
		if(Time.time-heroAbilityComplateTime>=0)
		{
			HeroAbilityTrainComplate();
		}
	}
	
	private void HeroAbilityTrainComplate()
	{
		traningAbility.isComplated=true;
		traningAbility.isNotification = false;
	}
	
	private void CancelCalculate()
	{
		traningAbility = null;
	}
	
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
		
		//load table;
		heroPropertyTable.Init();		
		
		CalculateTranTime();
	}
	
	public List<int> GetAllSpecialSkills()
	{
		// Returns the live list, not a copy, as the equipment and fragment getters also do.
		return specialSkillIDList;
	}
	
	/// <summary>
	/// Skips IDs already present, so this method never adds a duplicate.
	/// </summary>
	public void AddSpecialSkill(int id)
	{
		if(!specialSkillIDList.Contains(id))
		{
			specialSkillIDList.Add(id);
		}
	}
	
	public void RemoveSpecialSkill(int id)
	{
		if(specialSkillIDList.Contains(id))
		{
			specialSkillIDList.Remove(id);
		}
	}
	
	public List<int> GetEquimentIDList()
	{
		return equipMentIDList;
	}
	
	public List<int> GetFragmentIDList()
	{
		return fragmentIDList;
	}
	
	public void TakeOutEquip(int eid)
	{
		if(equipMentIDList.Contains(eid))
		{
			equipMentIDList.Remove(eid);
		}
	}
	
	public void GatInEquip(int eid)
	{
		if(!equipMentIDList.Contains(eid))
		{
			equipMentIDList.Add(eid);
		}
	}
	
	public HeroLevelProperty GetMonkeyKingProperty()
	{
		return monkeyKingNowProperty;
	}
	
	public HeroLevelProperty GetPigsyProperty()
	{
		return pigsyKingNowProperty;
	}
	
	public HeroLevelProperty GetSandyProperty()
	{
		return sandyKingNowProperty;
	}
	
	/// <summary>
	/// Seeds card0 to card9 in PlayerPrefs with a count of 1 to 3, only where the key is missing
	/// (Random.Range's int maximum is exclusive). It then loads both tables, refreshes the three
	/// heroes and grants fragments 1, 3 and 4.
	/// </summary>
	private void InitTestData()
	{
		for(int i=0 ; i<10 ;i++)
		{
			string key="card"+i;
			if (!PlayerPrefs.HasKey(key)) 
			{
				int have = Random.Range (1, 4);
				PlayerPrefs.SetInt(key, have);
			}
		}
		
		if(heroTowerDate==null)
		{
			heroTowerDate = Resources.Load("Tables/HeroTowerDate") as HeroTowerDate;
		}
		
		playerBaseInfo.level=1;
		
		if(heroPropertyTable==null)
		{
			heroPropertyTable = Resources.Load("Tables/HeroPropertyTable") as HeorProperty;
			heroPropertyTable.Init();
		}
		
		LoadHeroNowProperty(monkeyKingNowProperty,HeroType.MonkeyKing);
		LoadHeroNowProperty(pigsyKingNowProperty,HeroType.Pigsy);
		LoadHeroNowProperty(sandyKingNowProperty,HeroType.Sandy);
		
		fragmentIDList.Add(1);
		fragmentIDList.Add(3);
		fragmentIDList.Add(4);
		
	}
	
	/// <summary>
	/// Updates the given object in place, so the hero fields keep their instances. It takes base
	/// values for the hero's tower level, replaces the abilities with the tower's, and clears the
	/// equipped IDs.
	/// </summary>
	private void LoadHeroNowProperty(HeroLevelProperty heroNowProperty,HeroType hero)
	{
		int level =heroTowerDate.GetHeroLevel(hero);
			
		HeroLevelProperty hlp = heroPropertyTable.GetHeroPropertyByHeroAndLevel(hero,level);
		heroNowProperty.GetBasePropertyFromProperty(hlp);
		heroNowProperty.ClearAbilityList();
		
		List<AbilityAndLevel> abilityandLevelList=heroTowerDate.GetHeroTowerAbility(hero);
		foreach(AbilityAndLevel aal in abilityandLevelList )
		{
			heroNowProperty.AddAbilityLevel(aal);
		}
		
		heroNowProperty.ClearEquipedIDList();
	}
	
	/// <summary>
	/// For each ability in the property table's Monkey King entry at the tower level: if the tower
	/// holds it at a lower level, the next level (tower level + 1) is offered; if equal or higher,
	/// nothing is offered; if absent, the table's level is offered. Example: table A at 3 and B at
	/// 2, with tower A at 1, gives A at 2 and B at 2.
	/// </summary>
	public List<AbilityAndLevel> GetMKCanLearnAbility()
	{
		int towerLevel = heroTowerDate.GetHeroLevel(HeroType.MonkeyKing);
		List<AbilityAndLevel> allAbilityList = heroPropertyTable.GetHeroPropertyByHeroAndLevel(HeroType.MonkeyKing,towerLevel).abilityAndLevelList;
		List<AbilityAndLevel> upgradeAbilityList=heroTowerDate.GetHeroTowerAbility(HeroType.MonkeyKing);
		
		List<AbilityAndLevel> canLearnList =new List<AbilityAndLevel>();
		
		foreach(AbilityAndLevel items in allAbilityList)
		{
			bool hasInUpgrade =false;
			foreach(AbilityAndLevel items_ in upgradeAbilityList)
			{
				if(items.heroAbility==items_.heroAbility)
				{
					if(items.abilityLevel>items_.abilityLevel)
					{
						AbilityAndLevel temp_a=new AbilityAndLevel();
						temp_a.heroAbility=items.heroAbility;
						temp_a.abilityLevel=items_.abilityLevel+1;
						canLearnList.Add(temp_a);
					}
					hasInUpgrade=true;
				}
			}
			if(!hasInUpgrade)
			{
				AbilityAndLevel temp=new AbilityAndLevel();
				temp.heroAbility=items.heroAbility;
				temp.abilityLevel=items.abilityLevel;
				canLearnList.Add(temp);
			}
		}
		return canLearnList;
	}
	
	/// <summary>
	/// Only Monkey King is handled. A level not above the current one is logged but still applied,
	/// and only the base properties change.
	/// </summary>
	public void HeroTowerUpgrade(HeroType hero,int level)
	{
		if(hero==HeroType.MonkeyKing)
		{	
			if(level <= this.monkeyKingNowProperty.heroLevel)
			{
				OutLog.Instance.Log("LevelUpgrade level <= this.level");
			}
			HeroLevelProperty hlp = heroPropertyTable.GetHeroPropertyByHeroAndLevel(HeroType.MonkeyKing,level);
			monkeyKingNowProperty.GetBasePropertyFromProperty(hlp);
		}
	}
	
	void Update ()
	{
		UpdateHeroAbilityTimer();
	}
	
	private void InitPlayerBaseInfo ()
	{
		playerBaseInfo = new PlayerBaseInfo ();
		//test playerNickName is same to playerUUID
		playerBaseInfo.playerNickName = PlayerPrefs.GetString ("playerNickName");
		playerBaseInfo.playerUUID = playerBaseInfo.playerNickName;
		//Get by local gem
		playerBaseInfo.gems = GetGemsFromLocal ();
		playerBaseInfo.MoneyGemNum = 10;
		playerBaseInfo.level = 1;
		InitTempGems();
	}
	
	private void InitTempGems ()
	{
		// Random.Range excludes its int maximum, so this adds one of gem0 to gem3 with count 1.
		int gemID = Random.Range(0,4);
		playerBaseInfo.gems.Add("gem"+gemID,1);
	}
	
	/// <summary>
	/// Placeholder data: card 1 owned ×10 and card 2 ×5, with defence cards 0 to 9.
	/// </summary>
	private void InitPlayerCardsInfo ()
	{
		InitTestData ();
        playerCardsInfo = new PlayerCardsInfo ();
		playerCardsInfo.haveCards = new Dictionary<int, int> ();
		playerCardsInfo.haveCards.Add (1, 10);
		playerCardsInfo.haveCards.Add (2, 5);
		playerCardsInfo.defenceCards = new List<int> ();
		for (int i = 0; i < 10; i++) {
			playerCardsInfo.defenceCards.Add (i);
		}
	}

    /// <summary>
    /// Missing keys are written as 0, and zero counts are left out. Example: gem0 = 0, gem1 = 2 and
    /// gem2 missing give {gem1: 2}.
    /// </summary>
    private Dictionary<string, int> GetGemsFromLocal()
    {
        Dictionary<string, int> gemsDict = new Dictionary<string, int>();
        int count = 3;
        for (int i = 0; i < count; i++)
        {
            int gem = 0;
            if (PlayerPrefs.HasKey("gem" + i))
            {
                gem = PlayerPrefs.GetInt("gem" + i);
            }
            else
            {
                PlayerPrefs.SetInt("gem" + i, 0);
                gem = 0;
            }
            if (gem != 0)
            {
                gemsDict.Add("gem" + i, gem);
            }
        }
        return gemsDict;
    }

    /// <summary>
    /// Returns 0 when nowLevel is not stored.
    /// </summary>
    private int GetNowLevel()
    {
        int nowLevel = 0;
        if (PlayerPrefs.HasKey("nowLevel"))
        {
            nowLevel = PlayerPrefs.GetInt("nowLevel");
        }
        else
        {
            PlayerPrefs.SetInt("gem", 0);
            nowLevel = 0;
        }
        return nowLevel;
    }

    private int GetNowLevelStar()
    {
        int nowLevelStar = 0;
        if (PlayerPrefs.HasKey("nowLevelStar"))
        {
            nowLevelStar = PlayerPrefs.GetInt("nowLevelStar");
        }
        else
        {
            PlayerPrefs.SetInt("gem", 0);
            nowLevelStar = 0;
        }
        return nowLevelStar;
    }

    private static NetPlayer instance;
    /// <summary>
    /// The first access builds the GameObject and its data. Start, which calls DontDestroyOnLoad,
    /// runs later through Unity.
    /// </summary>
    public static NetPlayer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("NetPlayerSingleton").AddComponent<NetPlayer>();
                instance.InitPlayerBaseInfo();
                instance.InitPlayerCardsInfo();
            }
            return instance;
        }
    }

	public void OnApplicationQuit ()
	{
		// The next Instance access after quit builds a fresh player.
		instance = null;
	}
	
	public void Test()
	{
	}
	
	public PlayerBaseInfo GetPlayerBaseInfo()
	{
		return playerBaseInfo;
	}
	
	public PlayerCardsInfo GetPlayerCardsInfo()
	{
		return playerCardsInfo;
	}
	
	public string GetBaseString ()
	{
		string baseString = string.Empty;
		return baseString;
	}
	
	public string GetPlayerUUID()
	{
		return playerBaseInfo.playerUUID;
	}
	
	public string GetPlayerNickName()
	{
		return playerBaseInfo.playerNickName;
	}
	
	/// <summary>
	/// The LitJson output holds a PlayerBaseInfo object with nickname, UUID, gems, level and star,
	/// plus a defenceCards array. The data is read through Instance rather than this.
	/// </summary>
	public string GetRequestJson ()
	{
		NetPlayer player = NetPlayer.Instance;
		Hashtable hashTable = new Hashtable();		
		
		PlayerBaseInfo playerBaseInfo = NetPlayer.Instance.GetPlayerBaseInfo();
		Hashtable hashTable1 = new Hashtable();
		hashTable1.Add("playerNickName", playerBaseInfo.playerNickName);
		hashTable1.Add("playerUUID", playerBaseInfo.playerUUID);
		Dictionary<string, int> gemsInfo = playerBaseInfo.gems;
		hashTable1.Add("gems", gemsInfo);        
		hashTable1.Add("level", playerBaseInfo.level);       
        hashTable1.Add("star", playerBaseInfo.star);
        
		hashTable.Add("PlayerBaseInfo", hashTable1);
		PlayerCardsInfo playerCardsInfo = player.GetPlayerCardsInfo();
		hashTable.Add("defenceCards", playerCardsInfo.defenceCards);
		string returnString = LitJson.JsonMapper.ToJson(hashTable);
		return returnString;
	}
	
	/// <summary>
	/// The ID is stored as a fragment. A new one may complete equipment, while a repeat only warns.
	/// </summary>
	public void AddGem(int gemId)
	{
		if(!fragmentIDList.Contains(gemId))
		{
			fragmentIDList.Add(gemId);
			AutoSyntheticEquipment(gemId);
		}
		else
		{
			Debug.LogWarning("you have had this fragment!");
		}
		
	}
	
	/// <summary>
	/// Adds the fragment's equipment once every fragment it needs is held. For example, an item
	/// made of fragments 1, 3 and 4 is added on receiving 4 when 1 and 3 are already held.
	/// </summary>
	private void AutoSyntheticEquipment(int fragmentId)
	{
		EquipMentTable et = (EquipMentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.EquipmentConfig);
		int eid =et.GetEquipmentByFragmentId(fragmentId);
		List<Fragment> fList = et.GetAllFragmentByEquipID(eid);
		bool iscomplate=true;
		foreach(Fragment f in fList)
		{
			if(!fragmentIDList.Contains(f.fragmentid))
			{
				iscomplate=false;
				break;
			}
		}
		if(iscomplate)
		{
			if(!equipMentIDList.Contains(eid))
			{
				equipMentIDList.Add(eid);
			}
		}
	}
}
