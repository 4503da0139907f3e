/*
 * Drives the ally-selection screen: it builds the list of collected ally towers, restores which
 * towers sat in the deployment slots from PlayerPrefs, orders the list so slotted towers come
 * first, and hands both lists to the card and slot managers. Clicking the selected card or a
 * filled slot starts a card-fly animation, and the slot change and save happen later in
 * OnCardFlyFinished, so isFlyUp and flyingAlly carry state from the click to that callback. Buying
 * copies with coins or gems, unlocking an extra slot with gems, and the Play button, which in some
 * modes asks the server first, all live here. Play ends in DoEnterGamePlay, which loads the
 * cutscene or the level and sends an analytics event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllySelect_MainCtrl : MonoBehaviour
{
    [SerializeField]
    AllySelect_AllySlotsMgr csSlotsMgr;
    [SerializeField]
    AllySelect_AllyCardsMgr csCardsMgr;
    [SerializeField]
    AllySelect_AllyDataInfo csAllyData;
    [SerializeField]
    AllySelect_SlotUnlock csSlotUnlock;
    [SerializeField]
    GameObject gobj_Button_Close;
    [SerializeField]
    GameObject gobj_Button_Play;
    [SerializeField]
    GameObject gobj_FlyEnergy;
    [SerializeField]
    AllySelect_CardFly csCardFly;
    [SerializeField]
    UILabel label_EnergyNum;

    [HideInInspector]
    public List<AllyTower> allyTowerList = new List<AllyTower>();
    [HideInInspector]
    public List<AllyTower> useallyTowerList = new List<AllyTower>();
    /// <summary>
    /// Usable slot count, set in Start to mSlotsNumDef plus the saved extra, so 3 + 0 = 3 by
    /// default and 3 + 1 = 4 once the extra slot is bought.
    /// </summary>
    public int slotsNum = 3;
    public GameObject tutoMask;

    /// <summary>
    /// Extra slots read from PlayerPrefs; the unlock purchase sets it to 1.
    /// </summary>
    int mSlotsNumExtra = 0;
    int mSlotsNumDef = 3;
    int mSlotsMax = 4;
    /// <summary>
    /// Gem price of the extra slot; checked in OnUnlockRequest, charged in OnSlotCostGemConfirm and
    /// passed to the unlock widget at the end of Start.
    /// </summary>
    int mUnlockCost = 120;

    /// <summary>
    /// Card currently highlighted; Start picks allyTowerList[0], so the list must not be empty when
    /// Start runs or that index throws.
    /// </summary>
    AllyTower mSelectedAlly = null;

    /// <summary>
    /// Set when a fly animation starts and read in OnCardFlyFinished: true means the card flies up
    /// and is added to a slot on arrival; false means it is returning from a slot that was already
    /// cleared.
    /// </summary>
    bool isFlyUp = false;
    AllyTower flyingAlly = null;

    /// <summary>
    /// Tower waiting on the gem confirm dialog, kept here because the dialog callback only receives
    /// a bool.
    /// </summary>
    AllyTower buyAT;

    /// <summary>
    /// Guards Play against repeat presses; cleared when a server request or level entry starts, and
    /// set back by clickStateControl three seconds after the server answers.
    /// </summary>
    bool clickState = true;

    //===============Life Cycle===================

    void Start()
    {
        // The tutorial mask is shown while the in-game tutorial is unfinished; the same check
        // later auto-presses Play.
        if (!TutorialManager.IsCompleteTutorialOfInGame())
        {
            tutoMask.SetActive(true);
        }
        // A missing key reads as 0, so a fresh install gets the default three slots.
        mSlotsNumExtra = PlayerPrefs.GetInt(Const.NewAllyTowerSlot);
        slotsNum = mSlotsNumDef + mSlotsNumExtra;

        // Order matters: slot restore matches IDs against the filled allyTowerList, and
        // SortAllyList needs both lists before they go to the managers.
        InitAllyCards();
        InitAllySlots();
        SortAllyList();

        csCardsMgr.InitCards(allyTowerList);
        csSlotsMgr.InitAllySlots(useallyTowerList);

        // Make the first card the selected one and show its details.
        mSelectedAlly = allyTowerList[0];
        mSelectedAlly.selected = true;
        csCardsMgr.RefreshCard(mSelectedAlly);

        csAllyData.SetAllyDataInfo(mSelectedAlly);

        // An extra slot already bought hides the unlock widget.
        if (mSlotsNumExtra > 0)
            csSlotUnlock.ShowWidget(false);

        // During the tutorial the player does not choose; Play is pressed automatically.
        if (!TutorialManager.IsCompleteTutorialOfInGame())
        {
            OnButtonClick(gobj_Button_Play);
        }

        AllySelect_SlotUnlock.Instance.SetUnlockCost(mUnlockCost);
    }

    void Update()
    {
        // Energy can change while the screen is open, so the label is rewritten every frame.
        label_EnergyNum.text = EnergyManager.Instance.num.ToString();
    }

    //=============Class Function=========================

    void InitAllyCards()
    {
        MonsterTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
        AllyTowerTable aTable = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;

        // Each collected ally with a matching tower entry becomes a card; collected allies without
        // one are skipped. Display data comes from the monster table, and count, selection and
        // in-use flags are reset.
        foreach (DBCollectedAllyData aData in CollectedAllyManager.GetCollectedAllyDic().Values)
        {
            AllyTower aTower = aTable.GetAllyTowerByMonsterID(aData.monsterID);
            if (aTower != null)
            {
                Monster monster = table.GetMonsterByid(aData.monsterID);
                aTower.atlasName = monster.atlasName;
                aTower.spriteName = monster.spriteName;
                aTower.modelID = monster.modelID;
                aTower.Num = 1;
                aTower.selected = false;
                aTower.inUse = false;
                allyTowerList.Add(aTower);
            }
        }
    }

    void InitAllySlots()
    {
        // One entry per slot from keys allytower0, allytower1, and so on; a stored 0 or an ID not
        // in allyTowerList leaves that slot null.
        useallyTowerList.Clear();
        MonsterTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
        for (int i = 0; i < slotsNum; i++)
        {
            int sInt = PlayerPrefs.GetInt("allytower" + i);
            // Null is added first so index i exists before a match is written into it.
            useallyTowerList.Add(null);
            if (sInt != 0)
            {
                foreach (AllyTower aTower in allyTowerList)
                {
                    if (aTower.towerID == sInt)
                    {
                        Monster monster = table.GetMonsterByid(aTower.monsterID);
                        // A tower whose monster is missing logs an error and returns, so slots
                        // after it are never added and the list can end shorter than slotsNum.
                        if (monster == null)
                        {
                            OutLog.Instance.LogError("monster == null, aTower.monsterID" + aTower.monsterID);
                            return;
                        }

                        useallyTowerList[i] = aTower;
                        aTower.inUse = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reorders allyTowerList in place, since atList is the same list: slotted towers first in slot
    /// order, the rest by level descending, and each run of equal level by star descending.
    /// </summary>
    void SortAllyList()
    {
        LevelUpAllyTable lTable = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable) as LevelUpAllyTable;
        AllyTowerTable aTable = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
        List<AllyTower> atList = allyTowerList;
        int allyInSlotNum = 0;
        // Pulls each slotted tower to the front: slots [C, null, A] over list [A, B, C] first
        // swaps C to index 0 giving [C, B, A], then A to index 1 giving [C, A, B]; allyInSlotNum
        // ends at 2, and later passes only touch indexes from there on.
        for (int i = 0; i < useallyTowerList.Count; ++i)
        {
            if (useallyTowerList[i] != null)
            {
                for (int j = allyInSlotNum; j < atList.Count; ++j)
                {
                    if (useallyTowerList[i] == atList[j])
                    {
                        AllyTower at = atList[j];
                        atList[j] = atList[allyInSlotNum];
                        atList[allyInSlotNum] = at;
                        allyInSlotNum++;
                        break;
                    }
                }
            }
        }

        // Selection sort, descending by level, on the unslotted part; each tower's level comes
        // from the level-up table, keyed by the ally key looked up from its monster ID.
        for (int i = allyInSlotNum; i < atList.Count - 1; ++i)
        {
            int index = i;
            for (int j = i + 1; j < atList.Count; ++j)
            {
                int key1 = aTable.GetAllyKeyByMonsterID(atList[index].monsterID);
                int value1 = lTable.allTableDic[key1].level;
                int key2 = aTable.GetAllyKeyByMonsterID(atList[j].monsterID);
                int value2 = lTable.allTableDic[key2].level;
                if (value1 < value2)
                    index = j;
            }
            if (index != i)
            {
                AllyTower at = atList[i];
                atList[i] = atList[index];
                atList[index] = at;
            }
        }

        // Finds the run of equal level starting at i (tempBef to tempAft), moves i to the run's
        // last index so the outer ++i skips past it, then exchange-sorts that run so higher star
        // comes first.
        for (int i = allyInSlotNum; i < atList.Count - 1; ++i)
        {
            int key = aTable.GetAllyKeyByMonsterID(atList[i].monsterID);
            int value = lTable.allTableDic[key].level;
            int tempBef = i;
            int tempAft = i;
            for (int j = i + 1; j < atList.Count; ++j)
            {
                int key2 = aTable.GetAllyKeyByMonsterID(atList[j].monsterID);
                int value2 = lTable.allTableDic[key2].level;
                if (value == value2)
                {
                    tempAft = j;
                }
                else
                {
                    i = j - 1;
                    break;
                }
                i = j;
            }
            for (int j = tempBef; j <= tempAft; ++j)
            {
                for (int k = j + 1; k <= tempAft; ++k)
                {
                    int key1 = aTable.GetAllyKeyByMonsterID(atList[j].monsterID);
                    int key2 = aTable.GetAllyKeyByMonsterID(atList[k].monsterID);
                    int star1 = lTable.allTableDic[key1].star;
                    int star2 = lTable.allTableDic[key2].star;
                    if (star1 < star2)
                    {
                        AllyTower at = atList[j];
                        atList[j] = atList[k];
                        atList[k] = at;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs rarity, currency and cost into one ordered number: rarity 2, cost type Gem, cost 50
    /// gives 2 * 100000000 + 2 * 10000000 + 50 = 220000050; null gives -1.
    /// </summary>
    int GetAllyPrice(AllyTower at)
    {
        if (at == null)
            return -1;

        int a1 = at.Rarity;
        int a2 = (at.costType == "Gem") ? 2 : 1;

        return (a1 * 100000000) + (a2 * 10000000) + at.costNum;
    }

    /// <summary>
    /// Writes the slot manager's contents to the same allytower keys InitAllySlots reads; an empty
    /// slot stores 0, which reads back as empty.
    /// </summary>
    void SaveAllyPrefs()
    {
        for (int i = 0; i < slotsNum; i++)
        {
            AllyTower at = csSlotsMgr.GetAllyInSlot(i);
            if (at == null)
                PlayerPrefs.SetInt("allytower" + i, 0);
            else
                PlayerPrefs.SetInt("allytower" + i, at.towerID);
        }
    }

    //============Callback Function===============

    public void OnMonsterSlotClick(int slotIndex)
    {
        // Ignored while a card is flying, because isFlyUp and flyingAlly track only one animation.
        if (csCardFly.isFlying)
            return;

        print(slotIndex);
        AllyTower at = csSlotsMgr.GetAllyInSlot(slotIndex);
        if (at != null)
        {
            isFlyUp = false;
            flyingAlly = at;
            // The card flies from the slot to its place in the list; the ally leaves the slot at
            // once, while the card refresh and save wait for OnCardFlyFinished.
            csCardFly.PlayCardFly(at, csSlotsMgr.GetSlotPosition(at), csCardsMgr.GetCardTF(at), OnCardFlyFinished);
            csSlotsMgr.RemoveAlly(at);
        }
    }

    /// <summary>
    /// A click on an unselected card only selects it; a click on the selected card moves it into or
    /// out of a slot.
    /// </summary>
    public void OnAllyCardClick(AllyTower at)
    {
        if (at.selected)
        {
            if (csCardFly.isFlying)
                return;

            if (at.inUse)
            {
                isFlyUp = false;
                flyingAlly = at;
                csCardFly.PlayCardFly(at, csSlotsMgr.GetSlotPosition(at), csCardsMgr.GetCardTF(at), OnCardFlyFinished);
                csSlotsMgr.RemoveAlly(at);
            }
            else
            {
                // With every slot taken, a full-slots effect plays instead of the animation; for
                // an ally not yet slotted the end position is queried with null.
                if (!csSlotsMgr.IsSlotsFull())
                {
                    isFlyUp = true;
                    flyingAlly = at;
                    csCardFly.PlayCardFly(at, csCardsMgr.GetCardTF(at), csSlotsMgr.GetSlotPosition(null), OnCardFlyFinished);
                }
                else
                {
                    csSlotsMgr.PlayEffect_SlotsFull();
                }
            }
        }
        else
        {
            // Unselect the old card and refresh both, so only one card shows as selected.
            mSelectedAlly.selected = false;
            csCardsMgr.RefreshCard(mSelectedAlly);

            mSelectedAlly = at;
            mSelectedAlly.selected = true;
            csCardsMgr.RefreshCard(mSelectedAlly);

            csAllyData.SetAllyDataInfo(mSelectedAlly);
        }
    }

    /// <summary>
    /// A card flying up is added to its slot only on arrival; both directions then save, so
    /// PlayerPrefs match the slots after every move.
    /// </summary>
    void OnCardFlyFinished()
    {
        if (isFlyUp)
        {
            csSlotsMgr.AddAlly(flyingAlly);
            csCardsMgr.RefreshCard(flyingAlly);
            csSlotsMgr.PlayEffect_UseAlly(csSlotsMgr.GetAllySlotIndex(flyingAlly));
        }
        else
        {
            csCardsMgr.RefreshCard(flyingAlly);
        }

        SaveAllyPrefs();
    }

    public void OnAllyCardBuyRequest(AllyTower at)
    {
        if (at != null)
        {
            // Gem purchases wait for a confirm dialog and finish in OnAllyCostGemConfirm; coin
            // purchases are charged at once.
            if (at.costType == "Gem")
            {
                buyAT = at;
                int gem = TempleData.Instance.GetGems();
                if (at.costNum <= gem)
                {
                    Popup_UseGemConfirmDlg.PopupDialog(at.costNum, "buy it", OnAllyCostGemConfirm);
                }
                else
                {
                    PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
                }
            }
            else
            {
                int coin = TempleData.Instance.GetCoins();
                if (coin >= at.costNum)
                {
                    TempleData.Instance.CostResource(StoreType.Coin, at.costNum);
                    // A purchase raises the card count and the monster's collect count and records
                    // one more of that monster in the database, opening and closing the DB around
                    // the write.
                    at.Num++;
                    MonsterTable mTable = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
                    Monster monster = mTable.GetMonsterByid(at.monsterID);
                    monster.collectNum++;

                    Dictionary<int, int> mDic = new Dictionary<int, int>();
                    mDic.Add(at.monsterID, 1);
                    DataBaseManager.instance.OpenDB();
                    DataBaseManager.instance.CollectedMonster(mDic);
                    DataBaseManager.instance.CloseDB();

                    csCardsMgr.RefreshCard(at);
                }
                else
                {
                    PopupNotEnoughDialog.ShowDialog(ResourceType.Coin, null);
                }
            }
        }
    }

    /// <summary>
    /// Same bookkeeping as the coin branch, for the tower kept in buyAT; cancelling changes
    /// nothing.
    /// </summary>
    public void OnAllyCostGemConfirm(bool isOK)
    {
        if (isOK)
        {

            TempleData.Instance.CostResource(StoreType.Gem, buyAT.costNum);
            buyAT.Num++;
            MonsterTable mTable = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
            Monster monster = mTable.GetMonsterByid(buyAT.monsterID);
            monster.collectNum++;

            Dictionary<int, int> mDic = new Dictionary<int, int>();
            mDic.Add(buyAT.monsterID, 1);
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.CollectedMonster(mDic);
            DataBaseManager.instance.CloseDB();

            csCardsMgr.RefreshCard(buyAT);
        }
    }

    /// <summary>
    /// The confirm dialog is offered only if gems cover mUnlockCost; otherwise the not-enough-gems
    /// dialog shows.
    /// </summary>
    public void OnUnlockRequest()
    {
        int gem = TempleData.Instance.GetGems();
        if (gem >= mUnlockCost)
        {
            Popup_UseGemConfirmDlg.PopupDialog(mUnlockCost, "Unlock it", OnSlotCostGemConfirm);
        }
        else
        {
            PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
        }
    }

    public void OnSlotCostGemConfirm(bool isOK)
    {
        if (isOK)
        {
            TempleData.Instance.CostResource(StoreType.Gem, mUnlockCost);

            csSlotUnlock.ShowWidget(false);
            // Extra becomes 1, giving 3 + 1 = 4 slots, and is saved under the key Start reads, so
            // the unlock widget stays hidden on later visits.
            mSlotsNumExtra = 1;
            slotsNum = mSlotsNumDef + mSlotsNumExtra;
            PlayerPrefs.SetInt(Const.NewAllyTowerSlot, 1);

            // Report the slot purchase to analytics with its gem price.
            DataAnalysisManager.Instance.OnItemPurchase("AllySlot", 1, mUnlockCost);
        }
    }

    public void OnButtonClick(GameObject btn)
    {
        if (btn == gobj_Button_Close)
        {
            PopupLayer.Instance.ClosePopupModelView();
        }
        else if (btn == gobj_Button_Play)
        {
            // Play needs energy above zero; otherwise the energy refill dialog opens.
            if (EnergyManager.Instance.GetEnergyOwn() > 0)
            {
                // Casual and ally modes ask the server first and continue in EnterLevelCallback;
                // other modes save the slots and enter directly.
                if (InitLevelInfo.levelModel == LevelModelType.Casual || InitLevelInfo.levelModel == LevelModelType.AllyMode)
                {
                    if (clickState)
                    {
                        msg.from.EnterLevelFromMsg enterLevelFromMsg = new msg.from.EnterLevelFromMsg();
                        enterLevelFromMsg.level_number = InitLevelInfo.levelID;
                        // The mode is sent one higher than the enum value, so enum value 0 goes
                        // out as 1.
                        enterLevelFromMsg.mode = (int)InitLevelInfo.levelModel + 1;
                        string jsonData = DeJson.Serializer.Serialize(enterLevelFromMsg, false);
                        Debug.LogError("string jsonData = Serializer.Serialize(enterLevelFromMsg);---jsonData:" + jsonData);
                        ServerManager.Instance.GET(10014, jsonData, EnterLevelCallback);
                        // Blocks further requests until clickStateControl sets it back after the
                        // reply.
                        clickState = false;
                    }
                }
                else if (clickState)
                {
                    SaveAllyPrefs();
                    WorldMapController.LoadTowerConfig();
                    // Entry starts only if spending energy succeeds; if not, clickState stays true
                    // so Play can be tried again.
                    if (EnergyManager.Instance.EnergyUse())
                    {
                        clickState = false;
                        StartCoroutine(DoEnterGamePlay());
                    }
                }
            }
            else
            {
                EnergyManager.Instance.ShowEnergyRefill(null, false);
            }
        }
    }

    /// <summary>
    /// An empty status means the request got an answer and text holds the JSON reply; ret 1 allows
    /// entry, any other ret shows the incorrect-time dialog, and a non-empty status shows the
    /// no-response dialog. Both dialogs close all model views when dismissed.
    /// </summary>
    void EnterLevelCallback(string status, string text)
    {
        // Starts the three-second clickState reset whatever the outcome, so Play becomes usable
        // again after any reply.
        StartCoroutine("clickStateControl");

        Debug.LogError("void EnterLevelCallback(string status, string text)---status:" + status + "---text:" + text);

        if (string.IsNullOrEmpty(status))
        {
            DeJson.Deserializer mDeserializer = new DeJson.Deserializer();
            msg.to.EnterLevelToMsg enterLevelToMsg = mDeserializer.Deserialize<msg.to.EnterLevelToMsg>(text);

            if (enterLevelToMsg.data.ret == 1)
            {
                SaveAllyPrefs();
                WorldMapController.LoadTowerConfig();
                if (EnergyManager.Instance.EnergyUse())
                {
                    StartCoroutine(DoEnterGamePlay());
                }
            }
            else
            {
                GameObject dialogObj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.SimpleDialogName)) as GameObject;
                PopupLayer.Instance.PopupModelView(null, dialogObj.transform, true);
                SimpleDialog simpleDialog = dialogObj.GetComponent<SimpleDialog>();
                simpleDialog.SetContent(TextLocalization.GetText("UI_Server_Title_Time_Incorrect_String"), TextLocalization.GetText("UI_Server_Desc_Time_Incorrect_String"));
                simpleDialog.closeDialogViewDelegate = PopupLayer.Instance.CloseAllModelViews;
            }
        }
        else
        {
            GameObject dialogObj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.SimpleDialogName)) as GameObject;
            PopupLayer.Instance.PopupModelView(null, dialogObj.transform, true);
            SimpleDialog simpleDialog = dialogObj.GetComponent<SimpleDialog>();
            simpleDialog.SetContent(TextLocalization.GetText("UI_Server_Title_Not_Respond_String"), TextLocalization.GetText("UI_Server_Desc_Not_Respond_String"));
            simpleDialog.closeDialogViewDelegate = PopupLayer.Instance.CloseAllModelViews;
        }
    }

    IEnumerator clickStateControl()
    {
        yield return new WaitForSeconds(3f);
        clickState = true;
    }

    /// <summary>
    /// Shows the energy fly effect, waits half a second, loads the cutscene or the chosen level,
    /// then reports a mission-started analytics event.
    /// </summary>
    IEnumerator DoEnterGamePlay()
    {
        gobj_FlyEnergy.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        // With the tutorial unfinished, the first cutscene scene is loaded and this screen object
        // destroyed instead of loading the selected level.
        if (!TutorialManager.IsCompleteTutorialOfInGame())
        {
            Application.LoadLevel("cutescene00");
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            LoadLevel(LevelEntryPanelController.selectLevel);
        }

        // The data field becomes JSON such as {"latest_map_id":12,"currency":{"coin":500,
        // "gem":30},"allies":[a, b, c, d]}, with -1 as the fourth ally when only three are set up;
        // any exception is caught and logged so analytics cannot stop level loading.
        try
        {
            Dictionary<string, string> optionalParams = new Dictionary<string, string>();
            optionalParams.Add("st1", "PROG");
            optionalParams.Add("st2", "MISSION_STARTED");
            optionalParams.Add("st3", "Mode_" + (int)InitLevelInfo.levelModel);

            string jsString = string.Format("");
            optionalParams.Add("l", WorldMapController.selectLevelConfig.levelID.ToString());

            string name = "MISSION_STARTED";
            LevelConfigTable lct = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
            int maxLevel = lct.maxUnlockMapLevel;
            string latest_map_idString = string.Format("\"latest_map_id\":{0}", maxLevel);
            string currency = string.Format("{{\"coin\":{0}, \"gem\":{1}}}", TempleData.Instance.GetCoins(), TempleData.Instance.GetGems());

            string allies = string.Format("[{0}, {1}, {2}, {3}]",
                AllyTowerConfiger.AllyTowers[0],
                AllyTowerConfiger.AllyTowers[1],
                AllyTowerConfiger.AllyTowers[2],
                AllyTowerConfiger.AllyTowers.Count <= 3 ? -1 : AllyTowerConfiger.AllyTowers[3]
                );
            string equipments = string.Empty;
            string dataJson = string.Format("{{{0},\"{1}\":{2},\"{3}\":{4}}}", latest_map_idString, "currency", currency, "allies", allies);
            optionalParams.Add("data", dataJson);
            KontagentBinding.customEvent(name, optionalParams);
        }
        catch (System.Exception e)
        {
            System.Exception rex = e;
            Debug.Log(rex.ToString());
        }
    }
    /// <summary>
    /// Scene names starting with "cutescene" load directly; other levels load through a loading
    /// view made from Resources, which after all model views are closed is shown as the new one.
    /// </summary>
    void LoadLevel(string levelName)
    {
        if (levelName.StartsWith("cutescene"))
        {
            Application.LoadLevel(levelName);
            PopupLayer.Instance.CloseAllModelViews();
            PopupLayer.Instance.CloseAllModelViews();
        }
        else
        {
            GameObject loadingObj = Instantiate(Resources.Load(Const.LoadingPath + Const.LoadingName)) as GameObject;
            LoadingView loadingView = loadingObj.GetComponent<LoadingView>();
            loadingView.LoadLevelbyName(levelName);
            PopupLayer.Instance.CloseAllModelViews();
            PopupLayer.Instance.CloseAllModelViews();
            PopupLayer.Instance.PopupModelView(loadingObj.transform);
        }
    }
}
