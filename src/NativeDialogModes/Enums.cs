/*
 * Declares the game's enums and one serializable struct, mostly in the global namespace, with no
 * methods or shared state. A member without an explicit value takes the previous value plus one,
 * starting from 0. Several enums start at 1, which leaves their default value 0 unnamed. One enum
 * is a [Flags] set whose members are single high bits meant to be combined. Inserting a member in
 * the middle of an implicitly numbered enum shifts every later value, so any integers already
 * stored would then map to other members.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// DataTable ID Enum
/// </summary>
public enum ConfigType
{
    /// <summary>
    /// EquipmentConfig is explicitly 0, and each later member counts up from it: SkillConfig is 1
    /// and CardTable is 2. A new member placed anywhere but the end renumbers everything after it.
    /// </summary>
    EquipmentConfig=0,
    SkillConfig,
    CardTable,
    CardAbilityTable,
    CardAndAbilityTable,
    ExperienceTable,
    SkillAndResourceTable,
    MonsterTable,
    AllyTowerTable,
    HeroAbilityTable,
    MyHeroAbilityTable,
	HeroTable,
	TransformTable,
    LevelConfig,
	UnlockHero,
    BombTable,
    TipsTable,
    Symbols, 
    DailyReward, 
	GatchaTable,
	TempleEntersTable,
	TempleItemTable,
    TaskTable,
    ConstText,
    UnitVisualList,
    DefaultDataTable,
    ModelScaleTable,
    IAPTable,
    FinishTimeCostTable,
    PotionTable,
    //商城
    StoreItemListTable,
    //开宝箱
    EnergyTable,
    LuckyDrawTable,
    LuckyDrawCostTable,
    //获得饰品时展示的内容
    DrawKeyTable,
    //新英雄
    NewUnlockTable,
    NotificationContentTable,
    CharacterAnimTable,
    HeroEquipmentTable,
    LevelUpAllyTable,
    LevelUpMonsterTable,

    //角色力量
    LevelStrengthTable,
    //成就系统
    AchievementTable,

    //兑换表
    RedeemTable,
    PackageTable,
    PaymentTable,
    
    //关卡表
    GateTable,
    GateDiffTable,

    DialogTable,
    ChestTable,
}

public enum SymbolTypeEnum
{
    Atttack,
    Damage,
    HP,
    Block,
    Speed,   
    Damage_Slot1,
    Damage_Slot2,
    HP_Slot1,
    HP_Slot2,
    Orb,
    Type,
    
}

/// <summary>
/// Starts at 1, so Pigsy is 2, Sandy 3 and TangSeng 4; default(HeroType) is 0 and unnamed.
/// </summary>
public enum HeroType
{
    MonkeyKing = 1,
    Pigsy,
	Sandy,
	TangSeng
}
   

public enum EquipType
{
	weapon,
	equip
}
public enum LevelModelType
{
	HeroMode,
	AllyMode,
	NormalMode0,
	NormalMode1,
	NormalMode2,
	Casual,
	ThunderStormMode
	
}

public enum AbilityType
{
    Armor,
    Piecing,
    Dodge,
    Marksman,
    Heal,
    Strike,
}

/// <summary>
/// Assault is 1, Structure 2 and Commander 3.
/// </summary>
public enum CardType
{
    Assault = 1,
    Structure,
    Commander,
}

public enum ShowResourceType
{
    WorldMap,
    Hero,
    HeroForge,
    Ally,
    Temple,
    Fortune,
    Gallery
}

public enum FriendTypeEnume
{
    ForRob,
    ForPray,
}

public enum HeroAbilityEnum
{
    Gorilla,
    JumpClound
}

public enum GatchaType
{
    None=0,
    Coin=1,
    LuckTaken=2,
    Ally=3,
    Power=4,
    Gems=5,
    Bomb=6,
    Fragment=7
}

public enum GatchaQuality
{
    None=0,
    Green=1,
    Blue=2,
    Red=3
}
/// <summary>
/// Gem is 0 and Coin is 1 here, while DailyRewardType below has Coin 1 and Gem 2, so members with
/// the same name carry different integers in the two enums.
/// </summary>
public enum ResourceType
{
    Gem,
    Coin,
    Potion,
    Bomb,
    Custom,
}
public enum DailyRewardType
{
    Coin=1,
    Gem,
    AllyCard,
    Bomb,
    Potion,
}


/// <summary>
/// None is 0, and the rest count up to Pig at 6.
/// </summary>
public enum MonsterType
{
    None = 0,
    TowerMonster,
    HeroMonster,
    TransformMonster,
    CannotBeSeen,
    OnlySee,
    Pig
}

public enum TowerDragViewModel
{
    None=0,
	ScrollModel=1,
	DragModel=2,
	ClickModel=3,
	
}

public enum UnitAudioType
{
	Spaw,
	Destroy,
}

/// <summary>
/// NONE is last (3), so default(StackType) is TimePlus, not NONE.
/// </summary>
public enum StackType
{
    TimePlus,
    TimeRefresh,
    ValuePlus,
    NONE
}
//存储的类型
public enum StoreType
{
    Coin = 0,
    Gem = 1,
    
}


public enum TutorilTipType
{
	Scroll,
	Key,
	Ore,
	SoulStone,
	End
}
/// <summary>
/// Implicit values run from Multiply 0 to BitOr 5.
/// </summary>
public enum EffectType
{
	Multiply,
	Plus,
	Set,
    PlusPercentage,
    BitAnd,
    BitOr,
}


public enum FriendViewStatus
{
    Normal,
    Selected,
    InUse,
    CD,
}

public enum DataAnalysisPlatformEnum {
	TALKINGDATA,
    NO,
}

public enum GateRewardType
{
    Ally,
    Soul,
    Ruby,
    Coin,
    Bomb,
}
//转换后的结果暂时只能识别英文版本
public  enum DialogRole {
    /// <summary>
    /// Values are explicit, 0 to 5, in declaration order.
    /// </summary>
    Nobody=0,WuKong=1,Pigsy=2 ,SanDi=3, TangSen=4 , GuanYin=5
} 
/// <summary>
/// Left is 1 and Right is 2, so 0 is unnamed.
/// </summary>
public enum DialogDirection {
	Left = 1,Right = 2
}

public enum AchievementConditionType
{
    SubType,
    ID,
    Camp,
    Level,
    Star,
    Unspecified,
}

public enum AchievementObjectType
{
    Unit,
    Mission,
    Item,
    Equipment
}

public enum AchievementActionType
{
    Death,
    Pass,
    Get,
    Upgrade,
    Build
}

public enum AchievementResetTime
{
    GameStart,
    MissionStart,
    WorldMapStart,
    Never
}

/// <summary>
/// Unknown is the last member, at 8, not 0, so default(RedeemItemType) is Gem.
/// </summary>
public enum RedeemItemType
{
    Gem,
    Coin,
    Potion,
    Bomb,
    Soul,
    Ruby,
    Ally,
    Pray,
    Unknown
}

//英雄升级付
public enum PaymentType
{
    /// <summary>
    /// Revive is 1, and the rest count up to AllyUpStar at 9.
    /// </summary>
    Revive = 1,     //复活钱
    Energy,         //体力购买
    Section,        //关卡 
    HeroWeaponUpgrade,
    HeroArmorUpgrade,
    HeroWeaponUpStar,
    HeroArmorUpStar,
    AllyUpgrade,
    AllyUpStar,
}
//礼包类型 除去月卡
public enum GiftBagType
{
    AllBomb,
    AllyCard,
    MP,
    Gold,
    Bomb, 
    Coin,
    Gems,

}

/// <summary>
/// Here OK is 1 and Cancel is 2, unlike UserActionEnum where OK is 0.
/// </summary>
public enum MessageStatus
{
    None = 0,
    OK,
    Cancel,
}

public enum LuckyDrawColor
{
	Silver, Gold
}
//推送消息的服务器类型
public enum ServerType
{
    GameServer,
    CenterServer,
}


public enum IOSDateTimePickerMode
{
    Time = 1,
    Date = 2,
    DateAndTime = 3,
    CountdownTimer = 4
}



public enum IOSDialogResult {
    YES, NO, RATED, REMIND, DECLINED
};

public enum IOSGalleryLoadImageFormat {
    PNG, JPEG
};




public enum ISN_ImageSource {
    Library, Album, Camera
}


/// <summary>
/// Each flag is one bit: FlipX is bit 24 (16777216), FlipY bit 25 and Rot90 bit 26. They combine
/// with |, so FlipX|FlipY is 0x03000000, and the enum uses none of bits 0 to 23.
/// </summary>
[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = (1<<24),
    FlipY = (1<<25),
    Rot90 = (1<<26),
}

public enum ServerStatus
{
	Normal,
	Maintenance,
	NoNetWork,
    /// <summary>
    /// Null is the last member, so its value is 3.
    /// </summary>
    Null // error
}

/// <summary>
/// SB_Android is set to 5 explicitly, so 4 is skipped; SB_iOS follows as 6 and the three ObsaLia
/// members take 7, 8 and 9.
/// </summary>
public enum ServerCooperator
{
    UnKnown,
    QualaNex_iOS,
    QualaNex_Android,
	Zalrizo_iOS,
    SB_Android = 5,
    SB_iOS,

	ObsaLia_Android_Mobile,//移动
	ObsaLia_Android_Unicom,//电信<-->联通
	ObsaLia_Android_Telecom,//联通<-->电信
}
    /// <summary>
    /// The semicolon after the closing brace is allowed in C# and has no effect.
    /// </summary>
    public enum InAppPurchaseState {
    Purchased,
    Failed,
    Deferred,
    Restored
};

/// <summary>
/// Marked [Serializable] so its public fields can be serialized. itemID and count are both int,
/// declared together, and default(GateRewardData) has itemType Gem (0).
/// </summary>
[Serializable]
public struct GateRewardData
{
	public int waveNum;
	public int itemID, count;
	public RedeemItemType itemType;
}

    public enum ISN_InAppType {
    Consumable,
    NonConsumable
}

#region Game Center

    public enum GK_InviteRecipientResponse {
    Accepted,
    Declined,
    Failed,
    Incompatible,
    UnableToConnect,
    NoAnswer
};

    /// <summary>
    /// FRIENDS is 0 though listed second, so default(GK_CollectionType) is FRIENDS.
    /// </summary>
    public enum GK_CollectionType {
    GLOBAL = 1,
    FRIENDS = 0 
}

    public enum GK_PhotoSize {
    GKPhotoSizeSmall,
    GKPhotoSizeNormal
}

    /// <summary>
    /// Numbered in reverse of declaration order, so the default is TODAY (0).
    /// </summary>
    public enum GK_TimeSpan {
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
}

    public enum GK_PlayerConnectionState {
	Unknown,
	Connected,
	Disconnected
}

    public enum GK_TurnBasedMatchStatus {
	Unknown,
	Open,
	Ended,
	Matching
}

public enum GCAchievementEnum
{
    AAA = 1,
    BBB = 2
}


    public enum GK_TurnBasedParticipantStatus {
	Unknown,
	Invited,
	Declined,
	Matching,
	Active,
	Done	
}

    public enum GK_MatchType {
	TurnBased,
	RealTime
}

    public enum GK_MatchSendDataMode {
	RELIABLE,
	UNRELIABLE	
}

#endregion

/// <summary>
/// UNKNOW is 0 and so is the default, though it is declared last.
/// </summary>
public enum Gender
{
    MALE = 1,
    FEMALE = 2,
    UNKNOW = 0
}

#region iAd

    public enum iAdGravity {
    TOP,
    BOTTOM
}





#endregion




namespace NativeDialogModes
{
    public enum eModes 
	{
        WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
    }
}



    #region Tapjoy

    /// <summary>
    /// Each [Description] attribute from System.ComponentModel stores a size string such as
    /// "320x50"; it can only be read through reflection on the member, not from the enum value
    /// itself.
    /// </summary>
    public enum TapjoyDisplayAdSize
    {
        /// <summary>
        /// 320 x 50
        /// </summary>
        [Description("320x50")]
        SIZE_320X50,
        /// <summary>
        /// 640 x 100
        /// </summary>
        [Description("640x100")]
        SIZE_640X100,
        /// <summary>
        /// 768 x 90
        /// </summary>
        [Description("768x90")]
        SIZE_768X90
    };

    public enum TapjoyViewType
    {
        OFFERWALL = 0,
        FULL_SCREEN_AD = 1,
        VIDEO_AD = 2
    };

    #endregion


#region MediaPlayer

    public enum MP_MusicPlaybackState {
		Stopped,
		Playing,
		Paused,
		MPMInterrupted,
		SeekingForward,
		SeekingBackward
	};


	public enum MP_MusicRepeatMode {
		Default,
		None,
		One,
		All
    };

	public enum MP_MusicShuffleMode {
		Default,
		Off,
		Songs,
		Albums
    }



    #endregion


/// <summary>
/// NONE is 0 and each later member counts up by one, so TargetHpRequire is 73 and ENDPROP is 74,
/// the number of members before it. This type is the key passed to PropChangeCallback and
/// PropChangeDetector.
/// </summary>
public enum UnitProperty
{
    NONE = 0,
    HP,
    MP,
    TypeID,
    Name,
    Script,
    VisualID,
    Camp,
    TargetCamp,
    ThreatLevel,
    Position,
    Rotation,
    Scale,
    Speed,
    TerrainSpeeds,
    RotateSpeed,
    LogicState,
    TargetID,
    CreatorID,
    PathID,
    LotusCapacity,
    Range,
    DefaultSkills,
    SpecialSkills,
    CommandSkills,
    NeedPoint,
    WriteOwnerTarget,
    ApplyToSelf,
    SkillCost,
    SkillCostType,
    Animation,
    SpawnUnit,
    SkillBuff,
    SkillPrepareTime,
    SkillReleaseTime,
    SkillApplyTime,
    SkillReleaseAnimTime,
    SkillVfxTime,
    SkillCDTime,
    SkillApplyRange,
    SkillStartCD,
    UsingSkill,
    AoeVfx,
    SkillSfx,
    TargetPos,
    Slaves,
    DeathAnimTime,
    UnitBlock,
    IgnoreBlock,
    HeroRecoverTime,
    NextComboSkill,
    KillValue,
    LifeTime,
    CStateTimer,
    PhysicsResist,
    MagicResist,
    SlowResist,
    DynamiteResist,
    TransformResist,
    StunResist,
    FrozenResist,
    SpawnTime,
    TakeLotusAnim,
    TakeLotusTime,
    PathEndBehavior,
    NavMask,
    Level,
    StartRegenTime,
    AttackBonus,
    RegenBonus,
    DeathSpawn,
    DeathVFX,
    CollectChance,
    TargetHpRequire,
    ENDPROP,
}

public enum ServiceKind
{
    Login,//登录
    AddFriend,//加好友
    SaveCard,//更新英雄卡牌
    GetFriendList,//获得朋友列表
    GetInvitations,//获取邀请列表
    DisposeInvitation,//处理邀请
    SearchPlayer,//查询玩家
    SetGems,//炫耀钻石
}
namespace manager
{
	/// <summary>
	/// The first member is 1 and the second 2, so 0 is unnamed.
	/// </summary>
	public enum RolerLoginPlatformType
	{
		Facebook = 1,
		GameCenter,
	}
}
