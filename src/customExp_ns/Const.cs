/*
 * Gathers game-wide values in one place: string keys, resource folder paths and prefab names,
 * default IDs, event names, and small data holders for level, monster and table records. Const
 * fields are fixed at compile time, while most of the others are plain static fields that any code
 * can reassign at runtime. DefaultData checks tower IDs against its default list, and
 * PlayerResource turns a score into coins. FieldKeyValue is a string dictionary that exposes its
 * first key and value through cached arrays, and DataTableInfo groups a table name and key
 * settings with an ordered list of those dictionaries.
 */
using System;
using UnityEngine;

/// This class contains constant.
public class Const
{
	/// <summary>
	/// As const strings, these values are copied into calling code when it compiles, unlike the
	/// static fields further down, which are read when the code runs.
	/// </summary>
	public const string AudioAdjustment = "SoundMix";
	public const string UnitAudioConf = "unitSound";
	
	
    public const string IsFBUser = "IsFBUser";
	public const string FBfriendListJson = "FriendListJson";
	public const string FBAppUserIDsJson = "AppUserIDsJson";
	public const string FBAccessToken = "FBAccessToken";
	
    //文件路径前缀/////////////////////////////////////////////////
	public static readonly string streamingAssetsPath = "jar:file:///" + Application.dataPath + "!/assets/";
	/// <summary>
	/// The same jar scheme as streamingAssetsPath but with no path, so callers add the full
	/// location themselves.
	/// </summary>
	public static readonly string wwwFilePrefix = "jar:file:///";
	/// <summary>
	/// Plain file URL prefix, without the jar wrapping used above.
	/// </summary>
	public static readonly string wwwPrefix = "file:///";
	
    //动画时间/////////////////////////////////////////////////
    public static float CardAnimationTime = 2f;

    //目录部分/////////////////////////////////////////////////
    public static string FriendProfabsPath = "Profabs/Friends/";
    public static string LoginProfabsPath = "Profabs/Login/";
    public static string InGameUIPath = "Profabs/UI/"; 
    public static string BloodProfabPath = "Blood/";
    public static string CardBattleProfabPath = "CardBattle/";
    public static string CardBattleVFXProfabPath = "CardBattle/VFX/";
    public static string TextTableConfigPath = "Tables/TextTable/";
    public static string CardViewsProfabPath = "CardBattle/Views/";
    public static string TempleContantsProfabPath = "Temple/Contants/";
    public static string TemplePopUpPath = "Temple/PopUp/";
	public static string TutorialProfabPath = "Profabs/Tutorial/";
	public static string WorldMapPath = "Profabs/WorldMap/";
	public static string IngamePath ="Profabs/InGame/";
	public static string StorePath = "Profabs/Store/";
	public static string LoadingPath = "Profabs/Loading/";
	public static string AtlasPath = "UIAtlas/";
    public static string PublicProfabsPath = "Profabs/Public/";
    public static string popUplayerCellPath = "Profabs/PopUp/"; 
    public static string templeCellPath = "Temple/Cells/";
    public static string WorldMapProfabsPath = "WorldMap/";
    public static string Pictures = "Pictures/";
    public static string MonetizationPath = "Monetization/";
    public static string TempleEnterPath = "Temple/Enters/";
    public static string TempleMenuPath = "Temple/Menu/";
    public static string UnitVisualPath = "UnitVisuals/";
    public static string MapPreviewPath = "Profabs/Map_Preview/";

    //刚写进去的预设////////////////////////////////////////////
    public static string FriendListProfabName = "PlayerList";
    public static string FriendListCellName = "FriendListCell";  
    public static string MessageBoxName = "MessageBox";
    public static string MessageCellName = "Messgae";
    public static string LoginViewName = "Login";
    public static string BloodBarProfabName = "BloodBar";
    public static string Fire_spawnProfabName = "FX_card_spawn";  
    public static string HurtVFXName = "FX_hit";
    public static string HideCardModelVFX_Name = "FX_cardhide";
    public static string CardHurtVfx2Name = "bladetrail_animation";
    public static string CardRewardViewName = "CardRewardView";
	public static string PrayContantName = "PrayContantPanel";
	public static string BattleContentName = "BattleContent";
	public static string CardDeathVFXName = "FX_card_death";
	public static string TempleHeroContentName = "NewHeroContentPanel";
	public static string TempleAliesContentName = "2AliesPanel";
	public static string TempleCapturedContentName = "3Captured";
    public static string BattleSelectCardPanelName = "SelectCards";
	public static string StorePanelName = "BombStorePanel";
	public static string RegisterPanel = "RegisterPanel";
	public static string RewardPanel = "RewardPopUpPanel";
	public static string StoreViewName = "RS_Store";
	public static string LoadingName = "LoadingView";
	public static string loading2Name = "LoadingView 2";
	public static string uperUIName = "PopUpLayer";
	public static string allyTowerTemplateName = "AllyTowerView";
	public static string popupTextName = "PopupText";
	public static string popupCostAlertView = "CostAlertView";
	public static string selectLevelPanelName = "SelectLevelPanel";
	public static string levelModelViewName = "levelModel";
	public static string BombStoreCellName = "BombStoreCell";
	public static string BombQuickBuyName = "quickBuy";
	public static string ReviveTS = "ReviveTs";
	public static string SelectFriendCViewName = "SelectFriendCView";
	public static string FacebookColumnFriendsName = "FacebookColumnFriends";
	public static string PrayFriend = "PrayFriend";
	public static string dailyRewardName = "DailyRewardView";
	public static string QianName = "Qian";
	public static string Qian5Name = "5Qian";
	public static string Reward1Name = "RewardContent1";
	public static string Reward5Name = "Reward5Content5";
	public static string TempEnter = "TempEnter";
	public static string TempItem = "Item";
	public static string SimpleDialogName = "SimpleDialog";
	public static string LoadingAndMask = "LoadingAndMask";
	public static string NewSimpleDialogName = "NewSimpleDialog";
	public static string LevelEntryPanelName = "LevelEntryPanel";
	public static string StandaloneTutoUIName = "Standalone_Tuto_UI";
	public static string SectionUnLockDialogName = "SectionUnLockDialog";
	public static string TutorialItemTipUIName = "Prefab_TutorialItemTipUI";
	/// <summary>
	/// Holds the same text as popUplayerCellPath, and StoreDialogPath below matches StorePath, so
	/// either name of a pair gives the same folder.
	/// </summary>
	public static string PoupUIPath = "Profabs/PopUp/";
	public static string UserRateDlgName = "UserRateDialog";
	public static string StoreDialogPath = "Profabs/Store/";
	public static string StoreDialogName = "Store";
	public static string StoreItemListTableName = "StoreItemListTable";
	public static string SigFieldName ="sig";
	/// <summary>
	/// Folder and name are already joined here, so this value is used as a whole path and not
	/// combined with another name.
	/// </summary>
	public static string LevelStarPathName = "Profabs/WorldMap/LevelStars";
	public static string EnergyPrefabPathName = "Profabs/PopUp/EnergyRefill";
	public static string SelectAllyDlgName = "SelectAllyDialog";
	public static string AchievementDlgPathName = "Profabs/AchievementUI";
	public static string FinishTimeCostTablePath = "";
	
    /// <summary>
    /// Ends in a slash like the folders above: TablePath + SkillTableName gives
    /// "Tables/SkillTable".
    /// </summary>
    public static string TablePath = "Tables/";
    public static string SkillTableName = "SkillTable";
	public static string defaultMonsterName = "hero-img04";
	public static string UnidentifiyMonsterName = "Gallery_Default";
	public static string WorldMapUnidentifyName = "round-icon-default";
	public static string IconAtlasName = "IconAtlas";
    
    //存储文件名/////////////////////////////////////////////////
	public static string SELECT_TRANSFORM_ID = "SELECT_TRANSFORM_ID";
	//文件名
	public static string IsFTUE = "IsFtue";
	public static string NewAllyTowerSlot = "the4thAllytowerSlot";
	public static string PlayerName = "ProfileName";
	public static string PlayerAvatar = "ProfileAvatar";
	public static string playerMessage = "ProfileMessage";
	public static string LastLevelName = "Level30";
	////游戏雷子相关配置////////////////////////////////////
	public static float LoadingTime = 0.1f; 

}

//default data
public class DefaultData
{	
	/// <summary>
	/// This is a public, changeable array, and isDefaultAllyTower checks whatever it holds at call
	/// time.
	/// </summary>
	public static int[] defaultAllyTowerIDs = {20100,23500,23600};
	public static int[] defaultTransformIDs = {10400};
	
	/// <summary>
	/// Scans the array in order and returns true on the first match. For example, 23500 returns
	/// true and 20101 returns false. An empty array always returns false.
	/// </summary>
	public static bool isDefaultAllyTower(int towerID)
	{
		foreach(int i in defaultAllyTowerIDs)
		{
			if(i == towerID)
				return true;
		}
		return false;
	}
	
}


public class PlayerResource
{ // Player resources name: coins, gems ...
	public static string coinName = "Coins";
	public static string GemName = "Gems";
	
	/// <summary>
	/// Shifting right by one halves the score and drops the remainder, so 101 gives 50 coins. A
	/// negative score rounds down instead, so -3 gives -2.
	/// </summary>
	public static int GetCoinFromLevel(int score)
	{
		return score >> 1;
	}
}

public class FlurryEvent
{
	/// <summary>
	/// These strings are event names that go out exactly as written, so changing one changes the
	/// name that gets recorded.
	/// </summary>
	public static string EnterWorldMap = "Eneter world map";
	public static string TempleEvent = "Enter temple";
	public static string EnterShopEvent = "EnterBombStore";
	public static string EnterLevelEvent = "LevelEvent";
	public static string BombStoreEvent = "BombStoreEvent";
}

namespace customExp_ns
{
	//===============================================================================================
	/// <summary>
	/// There are Database Error during Reading or Writing Data Exception
	/// </summary>
    public class DBErrorDataRWDRutineArgumentException : System.ArgumentException
    { // data routine  argument exception.
        /// <summary>
        /// Takes no arguments, so the exception carries the default message and no parameter name
        /// from ArgumentException.
        /// </summary>
        public DBErrorDataRWDRutineArgumentException()
        {
		}
    }

}

/// <summary>
/// A plain data record. The empty constructor leaves every field at zero or the enum's default
/// value.
/// </summary>
public class PlayerLevelData
{
	public int levelID;
	public LevelModelType levelModel;
	public int star;
	public int score;
	public int shareState;
	
	public PlayerLevelData()
	{}
		
	/// <summary>
	/// Copies each argument into the field of the same name with no checks, so any values,
	/// including negative ones, are stored as given.
	/// </summary>
	public PlayerLevelData(int levelID,LevelModelType levelModel,int star,int score,int shareState)
	{
		this.levelID = levelID;
		this.levelModel = levelModel;
		this.star = star;
		this.score = score;
		this.shareState = shareState;
	}
		
}

public class MonsterSeenInfo
{
	public int monsterID;
	/// <summary>
	/// Plain int with no range checks, so it holds whatever number callers assign.
	/// </summary>
	public int viewState;
}

/// <summary>
/// 存储读取(dictionary)对应的Key-Value数据
/// </summary>
class FieldKeyValue : System.Collections.Generic.Dictionary<string,string>
{
	public FieldKeyValue()
	{}
	
	/// <summary>
	/// These arrays are filled on the first read of key or value and never rebuilt, so entries
	/// added or removed afterwards do not show up in those properties.
	/// </summary>
	private string [] keys;
	private string [] values;
	
	//属性索引器
	public string key
	{
		get
		{
			if(keys == null)
			{
			keys = new string[Keys.Count];
			Keys.CopyTo(keys,0);				
			}
			// Returns the first element in the dictionary's enumeration order. If the dictionary
			// was empty on the first read, the array has length zero and this throws
			// IndexOutOfRangeException.
			return keys[0];

		}
	}
	
	public string value
	{
		get
		{
			if(values == null)
			{
			values = new string[Values.Count];
			Values.CopyTo(values,0);			
			}
			// Works like key, reading from its own separate cache. On an empty dictionary it
			// throws IndexOutOfRangeException in the same way.
			return values[0];
		}
	}
	

}


/// <summary>
/// 库名对应FieldKeyvalue 保持与excel传入的顺序
/// </summary>
/// 
class DataTableInfo
{
	public string tableName;
	public string AUTOINCREMENT;
	public string primaryKey;
	
	/// <summary>
	/// Not created here, so it stays null until a caller assigns a list.
	/// </summary>
	public System.Collections.Generic.List<FieldKeyValue> fields;	
}
