/*
 * Runs the entry panel for one gate. From this panel the player arranges collected ally towers
 * into battle slots, buys an extra slot with gems, spends energy to reset the gate's saved wave
 * progress, and starts the level. InitGateEntryPanel must run first. It wires the seven buttons to
 * ButtonClick, reads the gate config, builds the ally list, fills the slots from PlayerPrefs keys
 * "allytower"+index, sorts the list and fills both card managers. A card move is carried by
 * csCardFly. isFlyUp and flyingAlly hold the pending move until OnCardFlyFinished applies it and
 * writes the slots back to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class GateEntryController : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened controller
	/// while that one is alive.
	/// </summary>
	public static GateEntryController instance = null;

    public GameObject changeAllyTowerButton;
    public GameObject unlockAllyTowerButton;

    public GameObject achievementBg;
    /// <summary>
    /// Created in InitGateEntryPanel as a child of achievementBg, from a prefab whose path ends in
    /// the gate id.
    /// </summary>
    GateAchievementPortrait achievementPortrait;

    /// <summary>
    /// Indexed 0 to 2 in the same order as the wave, score and finish achievement values, so it
    /// needs at least three entries.
    /// </summary>
    public GameObject[] achievementCups;

    //Select Tower
    public UITexture mapTexutre;
    public UILabel mapLoadingLabel;
    public UILabel mapNameLabel;
    public UILabel mapDescriptionLabel;
    public UILabel currentWaveNumLabel;
    public UILabel currentScoreNumLabel;

    [HideInInspector]
    int recentWaveIndexNum = 0;
    public UIGrid waveRewardGrid;
    /// <summary>
    /// button
    /// </summary>
    public GameObject closeButton;
    public GameObject resetButton;
    public GameObject nextButton;

    /// <summary>
    /// Confirm Panel
    /// </summary>
    public UIPanel confirmResetPanel;

    public GameObject resetOkButton;
    public GameObject resetCancelButton;

    public UILabel energyNumLabel;


    //CardsManager
    public GateSelectedCardsMgr selectedAllyCardsMgr;
    public GateAllyCardsMgr allyCardsListMgr;


    //AllyDataInfo
    public AllySelect_AllyDataInfo allyDataInfo;

    //Data
    bool isChangingAllyTower = false;

    /// <summary>
    /// Always mSlotsNumDef plus mSlotsNumExtra: 3 by default, 4 once the extra slot is bought. It
    /// bounds the slot loops in InitAllySlots and SaveAllyPrefs.
    /// </summary>
    [HideInInspector]
    public int slotsNum;

    /// <summary>
    /// Read from the PlayerPrefs key Const.NewAllyTowerSlot, which reads as 0 when absent.
    /// OnSlotCostGemConfirm sets it to 1.
    /// </summary>
    [HideInInspector]
    public int mSlotsNumExtra = 0;
    int mSlotsNumDef = 3;

	/// <summary>
	/// Filled by InitAllyCards with the AllyTower objects returned by the table; their selected and
	/// inUse flags are changed in place.
	/// </summary>
	private List<AllyTower> allyTowerList = new List<AllyTower>();
    /// <summary>
    /// One entry per slot, with null for an empty slot; entry i matches the PlayerPrefs key
    /// "allytower"+i.
    /// </summary>
    private List<AllyTower> usedAllyTowerList = new List<AllyTower>();

    AllyTower mSelectedAlly;

    /// <summary>
    /// True when the flying card moves from the list into a slot, false when it leaves a slot; set
    /// before PlayCardFly and read in OnCardFlyFinished.
    /// </summary>
    bool isFlyUp;
    AllyTower flyingAlly;
	
	/// <summary>
	/// Gem price of the extra slot, shown on the unlock button and checked in OnUnlockRequest.
	/// </summary>
	int mUnlockCost = 120;

	public AllySelect_CardFly csCardFly;

    private GateConfig gateConfig;

    /// <summary>
    /// Static, so they outlive this panel; selectedGateName holds the config's Scene and is used
    /// both to load the level and to look up chest waves.
    /// </summary>
    public static int selectedGateID = -1;
	public static string selectedGateName;

    void Start() {
        confirmResetPanel.gameObject.SetActive(false);
        energyNumLabel.text = "1";
    }


	private void Awake () {
		instance = this;
	}
	
	private void OnDestroy () {
		instance = null;
	}
	
	// Update is called once per frame
	private void Update () {
        if (confirmResetPanel.gameObject.activeInHierarchy)
        {
        }
	}

    /// <summary>
    /// The order of steps matters. gateConfig must be set before SelectHeros reads HeroSlots.
    /// slotsNum must be set before InitAllySlots. InitAllyCards must fill allyTowerList before
    /// InitAllySlots matches saved tower ids against it. SortAllyList then moves the slotted towers
    /// to the front.
    /// </summary>
    public void InitGateEntryPanel(int gateID)
    {

        UIEventListener.Get(closeButton).onClick = ButtonClick;
        UIEventListener.Get(changeAllyTowerButton).onClick = ButtonClick;
        UIEventListener.Get(unlockAllyTowerButton).onClick = ButtonClick;
        UIEventListener.Get(resetButton).onClick = ButtonClick;
        UIEventListener.Get(resetOkButton).onClick = ButtonClick;
        UIEventListener.Get(resetCancelButton).onClick = ButtonClick;
        UIEventListener.Get(nextButton).onClick = ButtonClick;

        GateTable gt = Configurations.Instance.GetTabelByTabelType(ConfigType.GateTable) as GateTable;

        gateConfig = gt.GetGateConfigByGateID(gateID);

        selectedGateID = gateID;
        selectedGateName = gateConfig.Scene;

        SelectHeros();
        SetTransformOfMK();

        isChangingAllyTower = false;

        // A missing key gives 0, so a fresh player gets 3 slots.
        mSlotsNumExtra = PlayerPrefs.GetInt(Const.NewAllyTowerSlot);
        slotsNum = mSlotsNumDef + mSlotsNumExtra;

        InitAllyCards();
        InitAllySlots();

        SortAllyList();

        selectedAllyCardsMgr.InitSelectedAllyTower(usedAllyTowerList);

        foreach (GateAllyTowerScript g in selectedAllyCardsMgr.selectedAllyCards)
        {
            UIEventListener.Get(g.allyCard.gameObject).onClick = this.OnMonsterSlotClick;
        }

        // 4 slots means the extra slot was already bought, so the unlock button is hidden;
        // otherwise the button shows the gem price.
        if (slotsNum == 4)
        {
            unlockAllyTowerButton.SetActive(false);
        }
        else
        {
            //Label_Gem_Num
            unlockAllyTowerButton.transform.Find("Label_Gem_Num").GetComponent<UILabel>().text = mUnlockCost.ToString();
        }


        // Both start hidden; they appear only while the player is changing the slots (see
        // ButtonClick).
        allyCardsListMgr.gameObject.SetActive(false);
        allyDataInfo.gameObject.SetActive(false);

        allyCardsListMgr.InitCards(allyTowerList);

        // Needs at least one collected ally that has an ally-tower entry, since an empty list
        // throws here. After sorting, index 0 is the first slotted tower, or else the
        // highest-level one.
        mSelectedAlly = allyTowerList[0];
        mSelectedAlly.selected = true;
        allyCardsListMgr.RefreshCard(mSelectedAlly);
        allyDataInfo.SetAllyDataInfo(mSelectedAlly);

        foreach (GateAllyTowerScript g in allyCardsListMgr.allyCardList)
        {
            UIEventListener.Get(g.allyCard.gameObject).onClick = this.OnAllyCardClick;
        }


        GameManager.checkExistGateDatabase();

        GameObject prefeb = UnityEngine.Resources.Load(string.Format("Profabs/WorldMap/GateAchievement/GateAchievementPortrait_{0}", selectedGateID)) as GameObject;
        achievementPortrait = NGUITools.AddChild(achievementBg, prefeb).GetComponent<GateAchievementPortrait>();
        
        // A value of 0 means that achievement is not earned.
        int achievment_wave = GameManager.readEndlessTableFieldIntValue("achievement_wave");
        int achievment_score = GameManager.readEndlessTableFieldIntValue("achievement_score");
        int achievment_finish = GameManager.readEndlessTableFieldIntValue("achievement_finish");
        int[] values = {achievment_wave, achievment_score, achievment_finish};

        // Stays true only when all three values are nonzero; otherwise the portrait's monster name
        // is hidden.
        bool finished = true;
        for(int i=0; i<3; ++i)
        {
            bool isHighlighted = true; 
            // Earned cups keep full white; unearned ones are drawn at alpha 0.25 and their
            // portrait part is not highlighted.
            Color newColor = new Color(1, 1, 1);
            if(values[i] == 0)
            {
                newColor.a = 0.25f;
                isHighlighted = false;
                finished = false;
            }   
            achievementCups[i].transform.Find("Sprite_Icon").GetComponent<UISprite>().color = newColor;
            
            achievementPortrait.showAchievementPart(i, isHighlighted);
        }
        achievementCups[0].GetComponentInChildren<UILabel>().text = TextLocalization.GetText("Tuto_WaveUnlock_Action", gateConfig.Achievement_Waves);
        achievementCups[1].GetComponentInChildren<UILabel>().text = TextLocalization.GetText("Tuto_ScoreUnlock_Action", gateConfig.Achievement_Score);
        
        if(!finished) 
            achievementPortrait.monsterNameLabel.enabled = false;

        // The UV rect is applied now, while the texture itself arrives later through
        // OnMapTextureLoaded.
        mapTexutre.uvRect = gateConfig.textureUV;
        LoadAssetBundle.Instance.LoadObjectAsyncFromCache("LevelMapTextures", gateConfig.TextureName, this.OnMapTextureLoaded, null);

        mapNameLabel.text = Localization.Get(gateConfig.MapName);
        mapDescriptionLabel.text = Localization.Get(gateConfig.MapDesc);

        refreshGateWaveData();
        showNextReward();
    }

    /// <summary>
    /// Finds the next reward wave after recentWaveIndexNum for this gate and rebuilds the reward
    /// grid with one item per reward. When that wave has no rewards, it returns early and the grid
    /// keeps its old children.
    /// </summary>
    void showNextReward() {
        ChestTable chestTable = Configurations.getTableByTableType<ChestTable>();
        GateChestWaves waveRewards = chestTable.getGateChestWaves(selectedGateName);
        int waveIndex = waveRewards.FindNextRewards(recentWaveIndexNum);

        List<RedeemItem> redeemList = waveRewards.GetWaveRedeemList(waveIndex);
        if (redeemList == null || redeemList.Count == 0) {
            return;
        }

        // Sorts the list in place, by RedeemItem's own ordering.
        redeemList.Sort();

        //remove existing rewards
        foreach (Transform trans in waveRewardGrid.transform) {
            Object.Destroy(trans.gameObject);
        }

        var prefeb = Resources.Load("Profabs/InGame/Reward_Item_InGame") as GameObject;
        foreach (RedeemItem item in redeemList) {
            var go = NGUITools.AddChild(waveRewardGrid.gameObject, prefeb);
            FeedBackItemCtrl rewardCtrl = go.GetComponent<FeedBackItemCtrl>();
            rewardCtrl.SetItem(item);
        }
        waveRewardGrid.Reposition();
        waveRewardGrid.GetComponentInParent<UIScrollView>().ResetPosition();
    }


    /// <summary>
    /// A single handler for all seven buttons; it finds the clicked one by comparing objects and
    /// returns after handling it.
    /// </summary>
    public void ButtonClick(GameObject go)
    {
        if (go.Equals(closeButton))
        {
            PopupLayer.Instance.CloseAllModelViews();
            return;
        }

        // Toggles slot-editing mode. isChangingAllyTower is tested before it is flipped at the
        // end, so the checks here test the old state.
        if (go.Equals(changeAllyTowerButton))
        {
            UILabel label_Data = changeAllyTowerButton.GetComponentInChildren<UILabel>();
            //start edit or stop edit
            if (!isChangingAllyTower)
            {
                label_Data.text = Localization.Get("UI_Welcome_Btn_Confirm_String");
                allyCardsListMgr.gameObject.SetActive(true);
                allyDataInfo.gameObject.SetActive(true);
            }
            else
            {
                label_Data.text = Localization.Get("Tuto_ChangeAlly_Action");
                // Hiding is delayed 0.25 s so the reverse tweens can play before the list and info
                // panel are deactivated.
                Invoke("disableAllyCardList", 0.25f);
            }

            UITweener[] tweeners = selectedAllyCardsMgr.GetComponents<UITweener>();
            foreach (UITweener tween in tweeners)
            {
                if (isChangingAllyTower)
                {
                    tween.PlayReverse();
                }
                else
                {
                    tween.PlayForward();
                }
            }

            float x = 0f;
            if (isChangingAllyTower)
            {
                x = -2000f;
            }

            // Plays forward when entering edit mode and in reverse when leaving it.
            allyCardsListMgr.transform.Find("AllyScrollViewParent").GetComponent<TweenPosition>().Play(!isChangingAllyTower);
            allyDataInfo.GetComponent<TweenPosition>().Play(!isChangingAllyTower);

            isChangingAllyTower = !isChangingAllyTower;

            return;
        }

        if (go.Equals(unlockAllyTowerButton))
        {
            OnUnlockRequest();
            return;
        }

        if (go.Equals(resetButton))
        {
            confirmResetPanel.gameObject.SetActive(true);
            return;
        }

        // Hides the dialog first, then resets only if energy allows (see
        // OnResetCurrentWaveRequest).
        if (go.Equals(resetOkButton))
        {
            confirmResetPanel.gameObject.SetActive(false);
            OnResetCurrentWaveRequest();
            return;
        }

        if (go.Equals(resetCancelButton))
        {
            confirmResetPanel.gameObject.SetActive(false);
            return;
        }

        if (go.Equals(nextButton))
        {
            //Load Gate
            LoadGate(selectedGateName);
            
            return;
        }

    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed hide.
    /// </summary>
    void disableAllyCardList() {
        allyCardsListMgr.gameObject.SetActive(false);
        allyDataInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// For each collected ally that has an ally-tower entry, copies the monster's atlas, sprite and
    /// model onto the tower and clears its flags. Allies with no tower entry are skipped.
    /// </summary>
    void InitAllyCards()
    {
        MonsterTable monsterTalbe = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
        AllyTowerTable allyTowerTable = (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);

        foreach (DBCollectedAllyData allyData in CollectedAllyManager.GetCollectedAllyDic().Values)
        {
            AllyTower allTower = allyTowerTable.GetAllyTowerByMonsterID(allyData.monsterID);
            if (allTower != null)
            {
                Monster m = monsterTalbe.GetMonsterByid(allyData.monsterID);

                allTower.atlasName = m.atlasName;
                allTower.spriteName = m.spriteName;
                allTower.modelID = m.modelID;
                allTower.Num = 1;
                allTower.selected = false;
                allTower.inUse = false;

                allyTowerList.Add(allTower);
            }
        }
    }

    /// <summary>
    /// Builds one entry per slot from PlayerPrefs, where an id of 0 means empty, and marks each
    /// matched tower inUse. If a monster lookup fails it logs and returns at once, so later slots
    /// get no entry.
    /// </summary>
    void InitAllySlots()
    {
        usedAllyTowerList.Clear();
        MonsterTable monsterTalbe = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
        for (int i = 0; i < slotsNum; i++)
        {
            int id = PlayerPrefs.GetInt("allytower" + i);

            usedAllyTowerList.Add(null);
            if (id != 0)
            {
                foreach (AllyTower at in allyTowerList)
                {
                    if (at.towerID == id)
                    {
                        Monster m = monsterTalbe.GetMonsterByid(at.monsterID);

                        if (m == null)
                        {
                            OutLog.Instance.LogError("monster == null, aTower.monsterID" + at.monsterID);
                            return;
                        }

                        usedAllyTowerList[i] = at;
                        at.inUse = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in three passes. First, slotted towers are swapped to the front in slot order, and n
    /// counts them. Second, the rest are selection-sorted by level, highest first. Third, within
    /// each run of equal level, towers are sorted by star, highest first. For example, levels
    /// [2,5,3] after the slotted ones become [5,2,3] and then [5,3,2].
    /// </summary>
    void SortAllyList()
    {
        LevelUpAllyTable levelupAllyTable = (LevelUpAllyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable);
        AllyTowerTable allyTowerTable = (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
        List<AllyTower> list = allyTowerList;

        AllyTower temp;

        //Move already selected towers to the front of the list
        int n = 0;
        for (int i = 0; i < usedAllyTowerList.Count; i++)
        {
            if (usedAllyTowerList[i] != null)
            {
                // The search starts at n because positions before n already hold placed towers.
                for (int j = n; j < list.Count; j++)
                {
                    if (usedAllyTowerList[i] == list[j])
                    {
                        temp = list[j];
                        list[j] = list[n];
                        list[n] = temp;
                        n++;
                        break;
                    }
                }
            }
        }

        //sort tower list according to its level
        int maxkey;
        for (int i = n; i < list.Count - 1; ++i)
        {
            maxkey = i;
            for (int j = i + 1; j < list.Count; ++j)
            {
                int allyTowerKey1 = allyTowerTable.GetAllyKeyByMonsterID(list[maxkey].monsterID);
                int level1 = levelupAllyTable.allTableDic[allyTowerKey1].level;
                int allyTowerKey2 = allyTowerTable.GetAllyKeyByMonsterID(list[j].monsterID);
                int level2 = levelupAllyTable.allTableDic[allyTowerKey2].level;
                if (level1 < level2)
                {
                    maxkey = j;
                }
            }
            if (maxkey != i)
            {
                temp = list[i];
                list[i] = list[maxkey];
                list[maxkey] = temp;
            }
        }

        //sort tower list according to its star if they are in the same level
        for (int m = n; m < list.Count - 1; ++m)
        {
            // Finds the run of equal level starting at m. m is moved to the run's last index, so
            // the outer ++m jumps to the next run. For example, levels [4,4,3] give a run of
            // indices 0 to 1, and stars [1,2] there are swapped to [2,1].
            int allyTowerKey1 = allyTowerTable.GetAllyKeyByMonsterID(list[m].monsterID);
            int level1 = levelupAllyTable.allTableDic[allyTowerKey1].level;
            int maxindex = m;    //max index for the high star in the same level
            int lastindex = m;   //index for the end of a low level
            for (int j = m + 1; j < list.Count; ++j)
            {
                int allyTowerKey2 = allyTowerTable.GetAllyKeyByMonsterID(list[j].monsterID);
                int level2 = levelupAllyTable.allTableDic[allyTowerKey2].level;
                if (level1 != level2)
                {
                    m = j - 1;
                    break;
                }
                else
                {
                    lastindex = j;
                    m = j;
                }
            }

            // An exchange sort: each later tower with more stars is swapped forward, so each run
            // ends up in descending star order.
            for (int i = maxindex; i <= lastindex; ++i)
            {
                for (int j = i + 1; j <= lastindex; ++j)
                {
                    int starKey1 = allyTowerTable.GetAllyKeyByMonsterID(list[i].monsterID);
                    int starKey2 = allyTowerTable.GetAllyKeyByMonsterID(list[j].monsterID);
                    int star1 = levelupAllyTable.allTableDic[starKey1].star;
                    int star2 = levelupAllyTable.allTableDic[starKey2].star;
                    if (star1 < star2)
                    {
                        temp = list[i];
                        list[i] = list[j];
                        list[j] = temp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works only in edit mode and when no card is flying. The tower leaves the slots immediately;
    /// the list card is refreshed and prefs are saved when the fly ends.
    /// </summary>
    public void OnMonsterSlotClick(GameObject go)
    {
        if (!isChangingAllyTower || csCardFly.isFlying)
            return;

        AllyTower aTower = null;
        foreach (GateAllyTowerScript g in selectedAllyCardsMgr.selectedAllyCards)
        {
            if (go.Equals(g.allyCard.gameObject))
            {
                AllySelect_AllyCard aCtrl = g.allyCard;
                aTower = aCtrl.allyTower;
                break;
            }
        }
        if (aTower != null)
        {
            isFlyUp = false;
            flyingAlly = aTower;
            csCardFly.PlayCardFly(aTower,
                                  selectedAllyCardsMgr.GetSelectedCardPosition(aTower),
                                  allyCardsListMgr.GetCardTF(aTower),
                                  OnCardFlyFinished);
            selectedAllyCardsMgr.RemoveSelectedAlly(aTower);
        }
    }

    /// <summary>
    /// A first click selects a card and shows its info. A click on the already selected card moves
    /// it out of the slots if in use, or into them if there is room.
    /// </summary>
    public void OnAllyCardClick(GameObject go)
    {
        AllyTower aTowerClicked = go.GetComponent<AllySelect_AllyCard>().allyTower;

        if (aTowerClicked.selected)//Clicked on Selected one
        {
            if (csCardFly.isFlying)
            {
                return;
            }

            if (aTowerClicked.inUse)//remove from battle list
            {
                isFlyUp = false;
                flyingAlly = aTowerClicked;
                csCardFly.PlayCardFly(aTowerClicked,
                                      selectedAllyCardsMgr.GetSelectedCardPosition(aTowerClicked),
                                      allyCardsListMgr.GetCardTF(aTowerClicked),
                                      OnCardFlyFinished);
                selectedAllyCardsMgr.RemoveSelectedAlly(aTowerClicked);
            }
            else//add to battle list
            {
                // Unlike removal, the tower is added to the slots only in OnCardFlyFinished.
                if (!selectedAllyCardsMgr.IsSlotsFull())
                {
                    isFlyUp = true;
                    flyingAlly = aTowerClicked;
                    csCardFly.PlayCardFly(aTowerClicked,
                                          allyCardsListMgr.GetCardTF(aTowerClicked),
                                          selectedAllyCardsMgr.GetSelectedCardPosition(null),
                                          OnCardFlyFinished);
                }
                else
                {
                    // With all slots full, no card flies and only the full effect is shown.
                    selectedAllyCardsMgr.showFullEffect();
                }
            }

        }
        else //Deselect/Select
        {
            // The previous card is cleared and refreshed first, so only one card shows as
            // selected.
            mSelectedAlly.selected = false;
            allyCardsListMgr.RefreshCard(mSelectedAlly);

            mSelectedAlly = aTowerClicked;
            mSelectedAlly.selected = true;
            allyCardsListMgr.RefreshCard(mSelectedAlly);
            allyDataInfo.SetAllyDataInfo(mSelectedAlly);
        }

    }

    /// <summary>
    /// Applies the pending move, then saves the slots before WorldMapController.LoadTowerConfig
    /// runs.
    /// </summary>
    void OnCardFlyFinished()
    {
        if (isFlyUp)
        {
            selectedAllyCardsMgr.AddSelectedAlly(flyingAlly);
            allyCardsListMgr.RefreshCard(flyingAlly);
        }
        else
        {
            allyCardsListMgr.RefreshCard(flyingAlly);
        }
        SaveAllyPrefs();
        WorldMapController.LoadTowerConfig();
    }

    /// <summary>
    /// Writes one key per slot: the tower id, or 0 if the slot has no tower or its tower is not
    /// inUse. selectedAllyCards needs at least slotsNum entries.
    /// </summary>
    void SaveAllyPrefs()
    {
        AllyTower at;
        for (int i = 0; i < slotsNum; i++)
        {
            at = selectedAllyCardsMgr.selectedAllyCards[i].allyCard.allyTower;
            if (at == null || !at.inUse)
            {
                PlayerPrefs.SetInt("allytower" + i, 0);
            }
            else
            {
                PlayerPrefs.SetInt("allytower" + i, at.towerID);
            }
        }
    }

    /// <summary>
    /// Only checks that the player has enough gems; they are deducted in OnSlotCostGemConfirm, and
    /// only after the player confirms.
    /// </summary>
    void OnUnlockRequest()
    {
        int gems = TempleData.Instance.GetGems();
        if (gems >= mUnlockCost)
        {
            Popup_UseGemConfirmDlg.PopupDialog(mUnlockCost, "Unlock it", OnSlotCostGemConfirm);
        }
        else
        {
            PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
        }
    }

    /// <summary>
    /// The stored flag makes later InitGateEntryPanel calls start with 4 slots and hide the unlock
    /// button.
    /// </summary>
    void OnSlotCostGemConfirm(bool isOK)
    {
        if (isOK)
        {
            TempleData.Instance.CostResource(StoreType.Gem, mUnlockCost);
            unlockAllyTowerButton.SetActive(false);
            mSlotsNumExtra = 1;
            slotsNum = mSlotsNumDef + mSlotsNumExtra;
            PlayerPrefs.SetInt(Const.NewAllyTowerSlot, 1); //save prefs 
        }
    }

    /// <summary>
    /// With energy left, the reset goes ahead without another dialog; otherwise the refill dialog
    /// shows and nothing is reset.
    /// </summary>
    void OnResetCurrentWaveRequest() {
        if (EnergyManager.Instance.GetEnergyOwn() > 0)
        {
            OnResetCurrentWaveConfirm(true);
        }
        else {
            EnergyManager.Instance.ShowEnergyRefill(null,false);
        }
        
    }
    void OnResetCurrentWaveConfirm(bool isOK)
    {
        // Short-circuit order means energy is spent only when isOK is true, and the reset happens
        // only if EnergyUse succeeds. After the reset, the labels and rewards are read again.
        if (isOK && EnergyManager.Instance.EnergyUse())
        {
            resetGateData();
            refreshGateWaveData();
            showNextReward();
        }
        
    }

    /// <summary>
    /// A null or non-Texture2D result is logged and leaves the current texture in place.
    /// </summary>
    private void OnMapTextureLoaded(object o)
    {
        Texture2D outTex = o as Texture2D;
        if (outTex == null)
        {
            OutLog.Instance.LogError("Load mini map asset failed !");
            return;
        }
        mapTexutre.mainTexture = outTex as Texture;
    }

    /// <summary>
    /// A HeroSlots value of 1, 2 or 3 enables that many heroes in order; any other value enables
    /// none. Hero id 4 is always added, so HeroSlots 2 gives [1,2,4].
    /// </summary>
    private void SelectHeros()
    {
        WorldMapManager.Instance.IsWuKongSelect = false;
        WorldMapManager.Instance.IsZhuSelect = false;
        WorldMapManager.Instance.IsShaSelect = false;

        int selectCount = gateConfig.HeroSlots;
        switch (selectCount)
        {
            case 1:
                WorldMapManager.Instance.IsWuKongSelect = true;
                break;
            case 2:
                WorldMapManager.Instance.IsWuKongSelect = true;
                WorldMapManager.Instance.IsZhuSelect = true;
                break;
            case 3:
                WorldMapManager.Instance.IsWuKongSelect = true;
                WorldMapManager.Instance.IsZhuSelect = true;
                WorldMapManager.Instance.IsShaSelect = true;
                break;
        }

        List<int> addedHeros = new List<int>();
        if (WorldMapManager.Instance.IsWuKongSelect)
        {
            addedHeros.Add(1);
        }
        if (WorldMapManager.Instance.IsZhuSelect)
        {
            addedHeros.Add(2);
        }
        if (WorldMapManager.Instance.IsShaSelect)
        {
            addedHeros.Add(3);
        }
        addedHeros.Add(4);
        HeroSkillsManager.addHeroAbilitysForIngame(addedHeros.ToArray());
    }

    void SetTransformOfMK()
    {
        // Transforms must be loaded before selectedTransformID is read.
        TempleData.Instance.LoadAllTransforms();
        HeroSkillsManager.WukongTransform = TempleData.Instance.selectedTransformID;
    }

    /// <summary>
    /// Creates the loading view and starts loading the scene by name. It then closes all popups and
    /// shows the loading view as the only modal.
    /// </summary>
    private void LoadGate(string gateName)
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(Const.LoadingPath + Const.LoadingName)) as GameObject;
        LoadingView lCtrl = go.GetComponent<LoadingView>();
        lCtrl.LoadLevelbyName(gateName);

        PopupLayer.Instance.CloseAllModelViews();
        PopupLayer.Instance.PopupModelView(go.transform);
    }

    //callout from uicontroller component
    public static void resetGateData()
    {
        resetGateWaveData();
        UnitManager.clearAllyTowerInfo();
    }

    private static void resetGateWaveData()
    {
        GameManager.resetGateGameData();
        UnitManager.clearAllyTowerInfo();
    }

    /// <summary>
    /// A stored wave index of 0 becomes -1, so the label shows 0; otherwise a stored 4 shows "5".
    /// </summary>
    private void refreshGateWaveData()
    {
        recentWaveIndexNum = GameManager.readEndlessTableFieldIntValue("waveIndex");
        if (recentWaveIndexNum == 0) //uninit val
        {
            recentWaveIndexNum--;
        }

        currentWaveNumLabel.text = string.Format("{0}", recentWaveIndexNum + 1);
        int score = GameManager.readEndlessTableFieldIntValue("score");
        double realWaveDelay = GameManager.readEndlessTableFieldValue<double>("realWaveDelay");
        double maxWaveDelay = GameManager.readEndlessTableFieldValue<double>("maxWaveDelay");
        // bonus = 1 + 2 × (1 − real/max), or 3 when either delay is 0. For example, real 10 and
        // max 40 give 2.5, and a score of 200 shows as 500. The int cast truncates, and a real
        // delay above the max gives a bonus below 1.
        float rateBonus = 1.0f;
        if (realWaveDelay == 0 || maxWaveDelay == 0) {
            rateBonus = 3.0f;
        } else {
            rateBonus = 1.0f + 2.0f * (float)(1 - realWaveDelay / maxWaveDelay);
        }
        score = (int)(score * rateBonus);
        currentScoreNumLabel.text = score.ToString("D");
    }
}
