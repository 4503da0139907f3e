/*
 * Holds one player's session state: currency, discovered monsters, collected allies, unlocked
 * transforms and assorted UI values, all reached through the lazily created Instance singleton.
 * Currency lives in a string-keyed dictionary filled by LoadPlayerResources. AddResource,
 * SetResource and CostResource each change it, fire resourceChanged and then persist it through
 * SaveResources. The discovery set is filled by LoadIdentifyMonsters and grown by
 * IdentifyNewMonster, which also writes to the database and queues the ID for RewardManager.
 * LoadPlayerResources and LoadIdentifyMonsters must run before the currency and discovery methods,
 * which index their collections directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TempleData {
    //外部进入的artifact碎片
    public int wantRomFragmentID=1;

    //进入门或VistorCenter
    public int templeEnterID= -1;

    public int levelScore;

    public string targetUUID = "testuser";

    public string targetCards;

    /*你拥有的卡*/
    public List<int> myCardList = new List<int>();

    /*对方拥有的卡*/
    public List<int> targetCardList = new List<int>();

    //如果是删除好友按钮，用这个参数
    public string lastButtonName;

    /// <summary>
    /// Fetched from Configurations on first use in LoadAllTransforms and reused afterwards.
    /// </summary>
    private TransformTable transformTable = null;

    private MonsterTable monsterTable = null;

    /// <summary>
    /// Keyed by monsterID and filled only by LoadAllTransforms, which adds each entry once.
    /// </summary>
    public Dictionary<int, TransFormTemplate> allTransformDic
        = new Dictionary<int, TransFormTemplate>();


    /// <summary>
    /// Stays -1 until LoadSelectTransformID, LoadAllTransforms or SetDefaultTransform finds or sets
    /// a value.
    /// </summary>
    public int selectedTransformID = -1;

    /** 是否加载全部的怪兽碎片数据 */
    private bool isLoadTransform = false;

    public delegate void voidToVoid();

    //货币变化时，从这个委托，更新显示的货币值
    public voidToVoid resourceChanged;

    /// <summary>
    /// Keys are the coin and gem names from PlayerResource plus StoreType enum member names; the
    /// whole dictionary is replaced by LoadPlayerResources.
    /// </summary>
    private Dictionary<string, int> playerReceourcesDict =
        new Dictionary<string, int>();

    /** 已经发现的monster */
    private HashSet<int> identifyMonsters;

    /**DB里没存，从服务器上获取的数据 */
    public INIData configINI;

    /// <summary>
    /// Starts from the database sum in LoadPlayerResources and grows through BuyGemsLog.
    /// </summary>
    private int costGems;

    public List<string> appFriendID_List = new List<string>();

    /**该APP版本号　*/
    public int appVersion = -1;

    /** 已收集的朋友 */
    private HashSet<int> identifyAlly;

    #region 增加货币

    /// <summary>
    /// 增加货币
    /// 加货币的时候要加在玩家拥有的货币上
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void AddResource(StoreType type, int num, bool needOpenDB = true) {
        // Any type other than Coin falls to the gem branch. Both branches index the key directly,
        // so the coin and gem keys must already exist.
        if (type == StoreType.Coin) {
            int plus = playerReceourcesDict[PlayerResource.coinName];
            plus += num;
            playerReceourcesDict[PlayerResource.coinName] = plus;

            // Only coin gains raise an achievement event, reporting num with a SubType condition
            // of "Coin".
            AchievementCondition coin = new AchievementCondition(
              AchievementConditionType.SubType, "Coin");
            List<AchievementCondition> conditions =
                new List<AchievementCondition>();
            conditions.Add(coin);

            AchievementManager.Instance.SubmitAchievementAddEvent(
                AchievementObjectType.Item, AchievementActionType.Get,
                num, conditions, true);
        }
        else {
            int plus = playerReceourcesDict[PlayerResource.GemName];
            plus += num;
            playerReceourcesDict[PlayerResource.GemName] = plus;
        }

        // Separately from the coin/gem entry, the entry named after the enum member is also
        // increased; it starts at 0 if absent.
        string name = Enum.GetName(typeof(StoreType), type);
        int item = !playerReceourcesDict.ContainsKey(name) ? 0 : playerReceourcesDict[name];
        item += num;
        playerReceourcesDict[name] = item;

        //货币更改后，通知更新货币显示
        if (resourceChanged != null) {
            resourceChanged();
        }

        //保存货币
        SaveResources();
    }

    /** 收获钻石　*/
    public void RewardGem(int quantity, string reason) {
        // Goes through AddResource, so the UI notification and the save happen before the
        // analytics report.
        AddResource(StoreType.Gem, quantity);
        DataAnalysisManager.Instance.OnCurrencyReward(quantity, reason);
    }

    public void RewardCoin(int quantity, string reason) {
        AddResource(StoreType.Coin, quantity);
        DataAnalysisManager.Instance.OnCurrencyReward(quantity, reason);
    }

    #endregion

    #region 货币设置

    /// <summary>
    /// 货币设置
    /// 不是加，而是设置货币值
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void SetResource(StoreType type, int num) {
        if (type == StoreType.Coin) {
            // Overwrites the value rather than adding to it, and then also writes num under the
            // enum member's name.
            playerReceourcesDict[PlayerResource.coinName] = num;
        }
        else {
            playerReceourcesDict[PlayerResource.GemName] = num;
        }

        playerReceourcesDict[Enum.GetName(typeof(StoreType), type)] = num;

        //货币更改后，通知更新货币显示
        if (resourceChanged != null) {
            resourceChanged();
        }

        //保存货币
        SaveResources();
    }

    #endregion

    #region 货币是否够用

    /// <summary>
    /// 货币是否够用
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public bool IsEnoughResource(StoreType type, int num) {
        // Example: with 50 coins, num 30 gives true and num 60 gives false. Every non-Coin type is
        // checked against gems.
        if (type == StoreType.Coin) {
            int coin = playerReceourcesDict[PlayerResource.coinName];
            if (coin >= num) {
                return true;
            }
        }
        else {
            int gems = playerReceourcesDict[PlayerResource.GemName];
            if (gems >= num) {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 扣除货币

    /// <summary>
    /// 扣除货币
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public bool CostResource(StoreType type, int num) {
        bool ret = false;

        if (type == StoreType.Coin) {
            int coin = playerReceourcesDict[PlayerResource.coinName];
            // The balance before the deduction is stored on ResourcesView, even when the deduction
            // then fails.
            ResourcesView.priorCoin = coin;
            // Nothing is taken when the balance is short, so a balance never goes below zero here.
            if (coin >= num) {
                coin -= num;
                playerReceourcesDict[PlayerResource.coinName] = coin;

                ret = true;
            }
        }
        else {
            int gems = playerReceourcesDict[PlayerResource.GemName];
            ResourcesView.priorGems = gems;
            if (gems >= num) {
                gems -= num;
                playerReceourcesDict[PlayerResource.GemName] = gems;

                ret = true;
            }
        }

        // The enum-named entry is checked and deducted on its own, so ret is true if either entry
        // could cover num. The notification and save happen even when nothing was deducted.
        string resource = Enum.GetName(typeof(StoreType), type);
        int item = !playerReceourcesDict.ContainsKey(resource) ? 0 : playerReceourcesDict[resource];
        if (item >= num) {
            item -= num;
            playerReceourcesDict[resource] = item;

            ret = true;
        }

        //货币更改后，通知更新货币显示
        if (resourceChanged != null) {
            resourceChanged();
        }

        //保存货币
        SaveResources();
        return ret;
    }

    #endregion

    #region 计算总计消费多少钻石

    /// <summary>
    /// 计算总计消费多少钻石
    /// </summary>
    /// <returns></returns>
    public int GetCostGems() {
        return this.costGems;
    }

    /** 记录购买钻石的数量　*/
    public void BuyGemsLog(int num) {
        // Updates the in-memory total and writes a database record, opening and closing the
        // database on every call.
        this.costGems += num;
        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.BuyGems(num);
        DataBaseManager.instance.CloseDB();
    }

    #endregion

    #region 货币操作

    public Dictionary<string, int> GetPlayerReceourcesDict() {
        // Hands out the live dictionary, so edits made through it bypass resourceChanged and
        // SaveResources.
        return playerReceourcesDict;
    }

    /**加载玩家资源　*/
    public void LoadPlayerResources() {
        playerReceourcesDict = DataBaseManager.instance.GetAllResource();
        // The default zero entries are added only when the database returned a dictionary.
        if (playerReceourcesDict != null) {
            if (!playerReceourcesDict.ContainsKey(PlayerResource.coinName)) {
                playerReceourcesDict.Add(PlayerResource.coinName, 0);
            }

            if (!playerReceourcesDict.ContainsKey(PlayerResource.GemName)) {
                playerReceourcesDict.Add(PlayerResource.GemName, 0);
            }
        }

        costGems = DataBaseManager.instance.GetSumOfTransactionGems();
    }

    /** 保存玩家资源　*/
    private void SaveResources() {
        //根据数据库状态决定操作
        bool needCloseDB = !DataBaseManager.IsDBOpened;
        if (needCloseDB) {
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePlayerResource(playerReceourcesDict);
            DataBaseManager.instance.CloseDB();
        }
        else {
            DataBaseManager.instance.SavePlayerResource(playerReceourcesDict);
        }
    }

    public int GetCoins() {
        if (playerReceourcesDict.ContainsKey(PlayerResource.coinName)) {
            return playerReceourcesDict[PlayerResource.coinName];
        }

        // A missing key is logged and reported as 0 rather than thrown.
        OutLog.Instance.LogError("playerReceourcesDict not have key " + PlayerResource.coinName);
        return 0;
    }

    public int GetGems() {
        if (playerReceourcesDict.ContainsKey(PlayerResource.GemName)) {
            return playerReceourcesDict[PlayerResource.GemName];
        }
        OutLog.Instance.LogError("playerReceourcesDict not have key " + PlayerResource.GemName);
        return 0;
    }

    public int getItemCount(StoreType type) {
        // Looks up the enum member's name and quietly returns 0 when that entry is absent.
        string name = Enum.GetName(typeof(StoreType), type);
        if (playerReceourcesDict.ContainsKey(name)) {
            return playerReceourcesDict[name];
        }
        return 0;
    }

    #endregion

    #region 获得选中的TransformID

    /// <summary>
    /// 获得选中的TransformID
    /// 
    /// </summary>
    public void LoadSelectTransformID() {
        // Leaves selectedTransformID unchanged if nothing was ever saved.
        if (PlayerPrefs.HasKey(Const.SELECT_TRANSFORM_ID)) {
            this.selectedTransformID = PlayerPrefs.GetInt(Const.SELECT_TRANSFORM_ID);
        }
    }

    /** 设置默认的transform  */
    public void SetDefaultTransform() {
        // Writes the same ID to memory and to PlayerPrefs, so a later LoadSelectTransformID
        // restores it.
        this.selectedTransformID = 10400;
        PlayerPrefs.SetInt(Const.SELECT_TRANSFORM_ID, 10400);
    }

    #endregion

    #region 加载玩家解锁的transform　

    /// <summary>
    /// 加载玩家已经解锁的transfrom
    /// </summary>
    public void LoadAllTransforms() {
        //加载变形碎片
        if (PlayerPrefs.HasKey(Const.SELECT_TRANSFORM_ID)) {
            // The selected ID is re-read on every call, even when the transform list is already
            // loaded.
            this.selectedTransformID = PlayerPrefs.GetInt(Const.SELECT_TRANSFORM_ID);
        }

        if (isLoadTransform) {
            return;
        }

        if (transformTable == null) {
            transformTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
        }

        if (monsterTable == null) {
            monsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
        }
        //遍历已收集的朋友
        foreach (DBCollectedAllyData currentAlly in CollectedAllyManager.GetCollectedAllyDic().Values) {
            // Allies whose monster is unknown to the table are skipped, and only TransformMonster
            // entries become transforms.
            Monster currentMonster = monsterTable.GetMonsterByid(currentAlly.monsterID);
            if (currentMonster == null) continue;
            if (currentMonster.monsterType == MonsterType.TransformMonster) {
                TransFormTemplate transform =
                    transformTable.GetTransformMonsterID(currentAlly.monsterID);
                //将monster的各种属性，加载进transform对象中
                transform.level = 1;
                transform.spriteName = currentMonster.spriteName;
                transform.atlasName = currentMonster.atlasName;

                // Dictionary.Add throws if the key already exists.
                allTransformDic.Add(transform.monsterID, transform);
            }
        }

        isLoadTransform = true;
    }

    #endregion

    #region 加载收集过的朋友　

    public HashSet<int> GetIdentifyAlly() {
        return identifyAlly;
    }

    #endregion

    #region 加载已经发现的monsters

    public void LoadIdentifyMonsters() {
        if (identifyMonsters == null) {
            // The database call returns the seen-monster set and fills identifyAlly through its
            // out parameter, so both are refreshed together.
            identifyMonsters = DataBaseManager.instance.
                GetAllMonsterHadSeen(out identifyAlly);
        }
        else {
            // The old set is cleared and then replaced by the newly returned one.
            identifyMonsters.Clear();
            identifyMonsters = DataBaseManager.instance.
                GetAllMonsterHadSeen(out identifyAlly);
        }
    }

    /// <summary>
    /// 第一次发现这个monster时保存数据
    /// </summary>
    /// <param name="monsterID"></param>
    public void IdentifyNewMonster(int monsterID, bool needOpenDB = true) {
        // Requires LoadIdentifyMonsters to have run first. Already-known IDs are ignored, so each
        // monster is stored and queued for display only once.
        if (!identifyMonsters.Contains(monsterID)) {
            identifyMonsters.Add(monsterID);
            // Follows the same open-only-if-closed pattern as SaveResources.
            bool needCloseDB = !DataBaseManager.IsDBOpened;
            if (needCloseDB) {
                //打开数据库，存储发现的Monsters
                DataBaseManager.instance.OpenDB();
            }
            Debug.Log("--------------IdentifyNewMonster 1--------------");
            DataBaseManager.instance.InsertNewIdentifyMonster(monsterID);
            if (needCloseDB) {
                DataBaseManager.instance.CloseDB();
            }
            //添加至需要展示的词典中
            RewardManager.Instance.newAllyIDs.Add(monsterID);
        }
    }

    /// <summary>
    /// 是否已经发现了这个monster
    /// </summary>
    /// <returns><c>true</c>, if had identify the monster was hased, 
    /// <c>false</c> otherwise.</returns>
    /// <param name="monsterID">Monster identifier.</param>
    public bool HasIdentifyTheMonster(int monsterID) {
        // Uses only the in-memory set, with no database read.
        return identifyMonsters.Contains(monsterID);
    }

    public HashSet<int> GetAllIdentifyMonsters() {
        return identifyMonsters;
    }

    public bool IsNeedDisplay(int monsterID) {
        // Returns false for an unknown monster, for a CannotBeSeen monster, or for any exception,
        // which is logged with the ID.
        try {
            MonsterTable monsterTable = (MonsterTable)Configurations.Instance
                    .GetTabelByTabelType(ConfigType.MonsterTable);

            Monster monster = monsterTable.GetMonsterByid(monsterID);
            if (monster == null) {
                return false;
            }
            if (monster.monsterType
                == MonsterType.CannotBeSeen) {
                return false;
            }
            return true;
        }
        catch (Exception error) {
            OutLog.Instance.LogError(error.ToString()
                + "IsNeedDisplay,monsterID:" + monsterID);
            return false;
        }
    }

    #endregion

    #region zhuanchang

    #region 是不是第一次进入case

    public bool IsFTUE {
        get {
            // The getter returns false regardless of what is stored.
            return false;
        }
        set {
            OutLog.Instance.Log("set IsFTUE" + value);
            // The incoming value is only logged; 0 is always written under Const.IsFTUE.
            isFTUE = false;
            PlayerPrefs.SetInt(Const.IsFTUE, isFTUE ? 1 : 0);
        }
    }
    private bool isFTUE;

    #endregion

    #endregion

    public static TempleData Instance {
        get {
            // Created on first access with empty collections; the load methods must still be
            // called to fill them.
            if (instance == null) {
                instance = new TempleData();
            }
            return instance;
        }
    }
    private static TempleData instance;

    public static void ToNULL() {
        // Drops the current object, so the next Instance access builds a fresh one and all loaded
        // state must be loaded again.
        instance = null;
    }

    internal string getProductID(StoreType storeType) {
        return string.Empty;
    }

    public void PopupStoreView(GameObject go, StoreType type) {
    }
}
