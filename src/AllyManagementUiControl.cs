/*
 * Runs the ally management screen. It fills a grid of monster cells with ally towers, collected
 * allies first. It shows the selected ally's level, star, stats and upgrade costs. It applies
 * level-ups and star-ups paid with coins, gems, potion 3002 or an external billing call. Start
 * runs GetLink to load the config tables, then InitView sorts allyTowerDic and lays out the cells.
 * Selecting a cell calls RefreshMonsterData with its view, which records curAllyId, nowTableCell
 * and curMonsterDefault. Every upgrade handler changes levelUpAllyTable.allTableDic[curAllyId],
 * saves it with SaveAllyDataToDB and calls RefreshMonsterData again, so each handler needs a
 * selection made first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class AllyManagementUiControl : MonoBehaviour
{

    /// <summary>
    /// Set by RefreshMonsterData to the LevelUpAlly entry of the shown ally. ColorOpenEffect reads
    /// its star to pick the new frame sprite after a star-up fade.
    /// </summary>
    public LevelUpAlly nowTableCell = new LevelUpAlly();

    public UIGrid monsterGrid;

    /// <summary>
    /// One MonsterCellView per grid row, and each row holds three cells. InitView addresses cell n
    /// as row n / 3, column n % 3.
    /// </summary>
    private MonsterCellView[] monsterCellViewList;
    private MonsterTable monsterTable;
    private Dictionary<int, Monster> allMonster;
    private Dictionary<int, AllyTower> allyTowerDic;
    private AllyTowerTable allyTowerTable;
    /// <summary>
    /// Makes GetLink collect the child MonsterCellView components only once, while the config
    /// tables are fetched again on every call.
    /// </summary>
    private bool hasGetLink = false;
    /// <summary>
    /// The monster that the upgrade and symbol handlers act on. It stays null until
    /// RefreshMonsterData runs, so OnSymbolIconPress and the upgrade buttons need a selection
    /// first.
    /// </summary>
    public Monster curMonsterDefault = null;
    /// <summary>
    /// The view that was last passed to RefreshMonsterData. MonsterButtonClick deselects it, and
    /// the 3D model code reads its monster.
    /// </summary>
    private MonsterView monsterViewed;
    public Transform starPlaneFontTrans;
    private LevelUpAllyTable levelUpAllyTable;

    /// <summary>
    /// True while the star panel is slid in. StarBtOnClick flips it and picks the tween direction
    /// from it.
    /// </summary>
    private bool starPanelShowState = false;

    /// <summary>
    /// Key shared by allyTowerDic and levelUpAllyTable.allTableDic for the shown ally. Every
    /// upgrade and save goes through this key.
    /// </summary>
    private int curAllyId;

    public UISprite nowIconSprite;
    public UILabel nowName;
    public UILabel nowLevel;
    public UILabel nowUpdateCoin;
    public UILabel nowAtk;
    public UILabel nowHp;
    public UILabel nowNeedMp;
    public UISprite nowFrameSprite;
    public GameObject nowStarParent;

    public UISprite leftSliderSprite;
    public UISprite rightSliderSprite;
    public GameObject levelByCoinBt;
    public GameObject levelByCoinBtNeedStar;

    public UILabel nowlevel2text;

    public GameObject model3dpanel;
    public Transform modelParent;
    /// <summary>
    /// The instantiated model that OnModelDrag rotates. It is replaced each time init3dModel builds
    /// a model.
    /// </summary>
    private Transform modelchangerotate;
    private Animation modeAnimation;
    /// <summary>
    /// Set when a special animation starts and cleared by PlaySpecialAnimation once the Animation
    /// component stops playing.
    /// </summary>
    private bool isPlayingSpecialAnimation = false;
    private bool isFirstSpecialAnimation = true;
    private CharacterAnimTable animTable;

    public UILabel upStarNeedGem;
    public UILabel upStarNotEnoughGetNum;
    public UILabel curMate;

    public TweenPosition starPanelTween;

    public GameObject gridLevelUp;
    public GameObject gridLevelAndStarMax;
    public Symbol_IconCtrl maxAtkSymbol;
    public Symbol_IconCtrl maxHpSymbol;
    public Symbol_IconCtrl maxMpSymbol;
    public UILabel maxAtkLabel;
    public UILabel maxHpLabel;
    public UILabel maxMplabel;
    public UILabel maxLevelLabel;

    public GameObject levelUpbyCoinBt;
    public GameObject levelUpNotEnoughCoinbt;


    public GameObject fastLevelUpButton;

    public GameObject starPanel;
    public GameObject starUpbyGem;
    public GameObject starUpbyMate;
    public GameObject starUpByCash;

    public UILabel levelCashLabel;
    public UILabel starCashLabel;

    public UISprite curIconSprite;
    public UILabel curLevel;
    public UILabel curAtk;
    public UILabel curAtkPerLevel;
    public UILabel curHp;
    public UILabel curHpPerLevel;
    public UILabel curMp;
    public GameObject curStarParent;
    public UISprite curFrameSprite;
    public UISprite nextIconSprite;
    public UILabel nextLevel;
    public UILabel nextAtk;
    public UILabel nextAtkPerLevel;
    public UILabel nextHp;
    public UILabel nextHpPerLevel;
    public UILabel nextMp;
    public GameObject nextStarParent;

    public UILabel nextlevel2text;
    public UILabel nextInfoAtk;
    public UILabel nextInfoHp;
    public UILabel nextInfoMP;

    public UISprite nextFrameSprite;

    public GameObject starUpFull;

    public UpLevelAndStarEffect upLevelAndStarEffectByStarC;
    public UpLevelAndStarEffect upLevelAndStarEffectByCurStarC;
    public UpLevelAndStarEffect upLevelAndStarEffectByLevelC;

    public GameObject starPanelBt;

    /// <summary>
    /// The selected cell view. The upgrade handlers call RefreshStarAndNumView on it so the cell
    /// shows the new star and level.
    /// </summary>
    private MonsterView curMonsterView;
    private ResourcesView resourcesView;
    private AllyTower curAllyTower;
    /// <summary>
    /// Looked up lazily by scene path in the not-enough-resource branches, before the popup dialog
    /// is shown.
    /// </summary>
    public object popUpAnchor;

    public Symbol_PopupCtrl csSymbolInfoDlg;
    /// <summary>
    /// Each entry gets OnSymbolIconPress in Start. RefreshMonsterData overwrites entries 4 to 6
    /// with the max-panel icons once the ally is at both max star and max level.
    /// </summary>
    public Symbol_IconCtrl[] csSymbolIcons;

    [SerializeField]
    private UISprite sprite_DmgAtk;
    [SerializeField]
    private UISprite sprite_DmgSlotA;
    [SerializeField]
    private UISprite sprite_DmgSlotB;
    [SerializeField]
    private UISprite sprite_HPSlotA;
    [SerializeField]
    private UISprite sprite_HPSlotB;
    [SerializeField]
    private GameObject gobj_ModelCollider;


    /// <summary>
    /// GetLink must run before InitView, because InitView reads allMonster, allyTowerDic and
    /// monsterCellViewList, which only GetLink fills.
    /// </summary>
    void Start()
    {
        resourcesView = Object.FindObjectOfType<ResourcesView>();

        // The invisible collider over the model area forwards its clicks to the random-animation
        // player and its drags to the model rotation.
        UIEventListener.Get(gobj_ModelCollider).onClick = this.OnModelClick;
        UIEventListener.Get(gobj_ModelCollider).onDrag = this.OnModelDrag;

        animTable = Configurations.Instance.GetTabelByTabelType(ConfigType.CharacterAnimTable) as CharacterAnimTable;
        curMonsterDefault = null;
        starPanelShowState = false;
        GetLink();
        InitView();
        foreach (Symbol_IconCtrl symbol in csSymbolIcons)
        {
            symbol.onSymbolPress = OnSymbolIconPress;
        }
        // Only cooperator "7" gets click handlers on the fast level-up and cash star-up buttons
        // and sees prices. For other IDs the price labels are disabled.
        if (ServerManager.cooperatorID == "7")
        {
            UIEventListener.Get(fastLevelUpButton).onClick = OnFastLevelUpButton;
            UIEventListener.Get(starUpByCash).onClick = OnUpStarBtClick;
            PaymentTable paymentTable = Configurations.getTableByTableType<PaymentTable>();
            // Both prices come from PaymentTable and get a yuan sign in front, so changing a
            // payment entry changes the label without a code change.
            levelCashLabel.text = "￥" + paymentTable.getPaymentPrice(PaymentType.AllyUpgrade);
            starCashLabel.text = "￥" + paymentTable.getPaymentPrice(PaymentType.AllyUpStar);
        }
        else
        {
            levelCashLabel.enabled = false;
            starCashLabel.enabled = false;
        }
    }

    void Update()
    {

    }
    #region  获取链接

    /// <summary>
    /// Fetches the LevelUpAlly, AllyTower and Monster tables, and the dictionaries built from them,
    /// from Configurations.
    /// </summary>
    private void GetLink()
    {
        // During FTUE the cell list's scroll view is disabled, so the grid cannot be scrolled.
        if (TempleData.Instance.IsFTUE)
        {
            UIScrollView scroll = GetComponentInChildren<UIScrollView>();
            scroll.enabled = false;
        }

        levelUpAllyTable = (LevelUpAllyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelUpAllyTable);
        allyTowerTable = (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
        monsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
        allMonster = monsterTable.GetAllMonster();
        allyTowerDic = allyTowerTable.GetAllAllyTower();
        // The tables are refreshed above on every call, but the child cell list is gathered only
        // the first time.
        if (hasGetLink)
        {
            return;
        }
        monsterCellViewList = GetComponentsInChildren<MonsterCellView>();
        hasGetLink = true;
    }
    #endregion

    #region  刷新管理界面
    /// <summary>
    /// Sorts allyTowerDic, then fills grid cells in that order and hides every cell left over.
    /// </summary>
    private void InitView()
    {
        // Sorting first matters because cells are filled in the order allyTowerDic enumerates, and
        // SortAllTowerDic rebuilds it by Clear and Add in display order.
        SortAllTowerDic();
        int n = 0;
        // For each ally tower, the monster whose key equals its monsterID takes the next free
        // cell. Monster keys are unique, so each tower fills at most one cell.
        foreach (int keyM in allyTowerDic.Keys)
        {
            foreach (int monsterKey in allMonster.Keys)
            {
                Monster monster = allMonster[monsterKey];
                if (monsterKey == allyTowerDic[keyM].monsterID)
                {
                    // Three cells per row: the fifth placed ally (n = 4) lands in row 1, column 1.
                    int row = n / 3;
                    int column = n % 3;
                    monsterCellViewList[row].InitMonsterView(column, 0f, monster);

                    n++;
                }
            }
        }
        // Hides the rest of the grid. With 4 rows there are 12 slots, so after 7 allies slots 7 to
        // 11 are hidden.
        for (; n < monsterCellViewList.Length * 3; n++)
        {
            int row = n / 3;
            int column = n % 3;
            // If HideView throws for a slot, the error is logged and the hiding stops at that
            // slot.
            try
            {
                monsterCellViewList[row].HideView(column);
            }
            catch (System.Exception e)
            {
                OutLog.Instance.LogError(e.ToString());
                break;
            }
        }
    }

    /// <summary>
    /// Splits the allies into collected and locked groups, orders each group, then rebuilds
    /// allyTowerDic with collected allies first. Two parallel lists keep each dictionary key paired
    /// with its tower through every swap.
    /// </summary>
    private void SortAllTowerDic()
    {
        List<int> allyKeyListSort = new List<int>();
        List<AllyTower> allyTowerSortList = new List<AllyTower>();

        List<int> allyKeyListLock = new List<int>();
        List<AllyTower> allyTowerLockList = new List<AllyTower>();

        foreach (int monsterKey in allMonster.Keys)
        {
            Monster monster = allMonster[monsterKey];

            foreach (int keyM in allyTowerDic.Keys)
            {
                // Entries are taken only when templeEnterID is 4. For any other value both lists
                // stay empty, and allyTowerDic is left empty after the Clear below.
                if (monsterKey == allyTowerDic[keyM].monsterID && TempleData.Instance.templeEnterID == 4)
                {
                    // An ally counts as collected only if its monster passes this visibility test
                    // and CollectedAllyManager reports it as collected. A monster that fails
                    // either check goes to the locked group.
                    if (TempleData.Instance.HasIdentifyTheMonster(monster.monsterID) || monster.monsterType == 0
                        || monster.monsterType == MonsterType.CannotBeSeen || monster.monsterType == MonsterType.TowerMonster)
                    {
                        if (CollectedAllyManager.IsAllyCollectedByMonsterId(monster.monsterID))
                        {
                            allyKeyListSort.Add(keyM);
                            allyTowerSortList.Add(allyTowerDic[keyM]);
                        }
                        else
                        {
                            allyKeyListLock.Add(keyM);
                            allyTowerLockList.Add(allyTowerDic[keyM]);
                        }
                    }
                    else
                    {
                        allyKeyListLock.Add(keyM);
                        allyTowerLockList.Add(allyTowerDic[keyM]);
                    }
                }
            }
        }

        // Bubble sort of the collected allies by the star of their levelUpAllyTable entry, highest
        // first. Equal stars are never swapped, so ties keep their earlier order.
        for (int i = 0; i < allyTowerSortList.Count - 1; i++)
        {
            for (int j = 0; j < allyTowerSortList.Count - i - 1; j++)
            {
                int k1 = allyTowerTable.GetAllyKeyByMonsterID(allyTowerSortList[j].monsterID);
                int k2 = allyTowerTable.GetAllyKeyByMonsterID(allyTowerSortList[j + 1].monsterID);
                LevelUpAlly levelUpAlly1 = levelUpAllyTable.allTableDic[k1];
                LevelUpAlly levelUpAlly2 = levelUpAllyTable.allTableDic[k2];
                int star1 = levelUpAlly1.star;
                int star2 = levelUpAlly2.star;

                if (star1 < star2)//根据星级排序
                {
                    AllyTower temp2 = allyTowerSortList[j];
                    allyTowerSortList[j] = allyTowerSortList[j + 1];
                    allyTowerSortList[j + 1] = temp2;
                    int temp = allyKeyListSort[j];
                    allyKeyListSort[j] = allyKeyListSort[j + 1];
                    allyKeyListSort[j + 1] = temp;
                }
            }
        }

        // Walks runs of equal star in the star-sorted list. Each run from startChange to endChange
        // is then ordered by level.
        for (int i = 0; i < allyTowerSortList.Count; i++)
        {
            int k1 = allyTowerTable.GetAllyKeyByMonsterID(allyTowerSortList[i].monsterID);
            LevelUpAlly levelUpAlly1 = levelUpAllyTable.allTableDic[k1];
            int star1 = levelUpAlly1.star;
            int startChange = i;
            int endChange = i;
            for (int ii = i + 1; ii < allyTowerSortList.Count; ii++)
            {
                int k2 = allyTowerTable.GetAllyKeyByMonsterID(allyTowerSortList[ii].monsterID);
                LevelUpAlly levelUpAlly2 = levelUpAllyTable.allTableDic[k2];
                int star2 = levelUpAlly2.star;

                if (star1 != star2)
                {
                    // Stops the run just before the first different star, so the outer i++ resumes
                    // there. For stars [5,5,3], the run 0..1 is sorted and the next pass starts at
                    // index 2.
                    i = ii - 1;
                    break;
                }
                else
                {
                    endChange = ii;
                    i = ii;
                }
            }
            // Inside one star run, each position is compared with every later one and swapped when
            // it has the lower level, so levels end up in descending order.
            for (int ii = startChange; ii <= endChange; ii++)
            {
                for (int j = ii + 1; j <= endChange; j++)
                {
                    int k3 = allyTowerTable.GetAllyKeyByMonsterID(allyTowerSortList[ii].monsterID);
                    LevelUpAlly levelUpAlly3 = levelUpAllyTable.allTableDic[k3];
                    int level1 = levelUpAlly3.level;
                    int k2 = allyTowerTable.GetAllyKeyByMonsterID(allyTowerSortList[j].monsterID);
                    LevelUpAlly levelUpAlly2 = levelUpAllyTable.allTableDic[k2];
                    int level2 = levelUpAlly2.level;
                    if (level1 < level2)//根据等级排序
                    {
                        AllyTower temp2 = allyTowerSortList[ii];
                        allyTowerSortList[ii] = allyTowerSortList[j];
                        allyTowerSortList[j] = temp2;
                        int temp = allyKeyListSort[ii];
                        allyKeyListSort[ii] = allyKeyListSort[j];
                        allyKeyListSort[j] = temp;
                    }
                }

            }
        }
        // Locked allies are ordered by AllyTower.Rarity, highest first, with the same swap scheme
        // that keeps the key list aligned.
        for (int i = 0; i < allyTowerLockList.Count - 1; i++)
        {
            for (int j = 0; j < allyTowerLockList.Count - i - 1; j++)
            {
                if (allyTowerLockList[j].Rarity < allyTowerLockList[j + 1].Rarity)
	            {
                    AllyTower temp2 = allyTowerLockList[j];
                    allyTowerLockList[j] = allyTowerLockList[j + 1];
                    allyTowerLockList[j + 1] = temp2;
                    int temp = allyKeyListLock[j];
                    allyKeyListLock[j] = allyKeyListLock[j + 1];
                    allyKeyListLock[j + 1] = temp;
                }	 
            }
        }
        // Re-adding the entries in display order is what InitView and the selection lookups depend
        // on. Collected allies come first, then locked ones.
        allyTowerDic.Clear();
        for (int j = 0; j < allyTowerSortList.Count; j++)
        {
            allyTowerDic.Add(allyKeyListSort[j], allyTowerSortList[j]);
        }
        for (int j = 0; j < allyTowerLockList.Count; j++)
        {
            allyTowerDic.Add(allyKeyListLock[j], allyTowerLockList[j]);
        }
    }

    /// <summary>
    /// Shows the chosen ally's current values and its next-level and next-star previews. It is
    /// called on cell selection with a view, and after every upgrade without one. isStarUp adds the
    /// star-up frame fade and star effects.
    /// </summary>
    public void RefreshMonsterData(Monster monster, MonsterView monsterView = null, bool isStarUp = false)
    {

        // Only a selection call replaces the remembered views. Refresh calls after upgrades keep
        // the current ones.
        if (monsterView != null)
        {
            curMonsterView = monsterViewed = monsterView;
        }

        Monster monsterTableCell = monsterTable.GetMonsterByid(monster.monsterID);

        LevelUpAlly levelUpAlly = new LevelUpAlly();
        // Finds the allyTowerDic key whose tower matches this monster. That key selects the
        // LevelUpAlly entry, curAllyId and curAllyTower together.
        foreach (int key in allyTowerDic.Keys)
        {
            if (allyTowerDic[key].monsterID == monster.monsterID)
            {
                levelUpAlly = nowTableCell = levelUpAllyTable.allTableDic[key];

                curAllyId = key;
                curAllyTower = allyTowerTable.GetAllyTowerByID(key);
            }
        }

        int star = levelUpAlly.star;

        // An entry whose star is above maxStar stops the refresh here, before any label changes.
        if (star > levelUpAlly.maxStar)
        {
            return;
        }
        else
        {
            // At max star the next-star column, the right slider and the star-up buttons' group
            // are hidden, and the full-star marker is shown instead.
            if (star == levelUpAlly.maxStar)
            {
                rightSliderSprite.gameObject.SetActive(false);
                starUpFull.SetActive(true);
                nextLevel.transform.parent.gameObject.SetActive(false);
                nextIconSprite.gameObject.SetActive(false);
                starUpbyMate.transform.parent.parent.gameObject.SetActive(false);

            }
            else
            {
                rightSliderSprite.gameObject.SetActive(true);
                // The right slider shrinks as stars rise: star 2 of maxStar 5 gives 150 − 145 ×
                // 0.4 = 92 pixels.
                rightSliderSprite.width = (int)(150 - 145 * ((float)star / (float)levelUpAlly.maxStar));

                starUpFull.SetActive(false);
                nextLevel.transform.parent.gameObject.SetActive(true);
                nextIconSprite.gameObject.SetActive(true);
                starUpbyMate.transform.parent.parent.gameObject.SetActive(true);

            }
            // The slot symbol sprites change only on selection calls, since an upgrade does not
            // change which ally is shown.
            if (monsterView != null)
            {
                SetAllyDataInfo(allyTowerDic[curAllyId]);
            }

        }

        PotionTable potionTable = (PotionTable)Configurations.Instance.
            GetTabelByTabelType(ConfigType.PotionTable);
        Potion soulPotion = potionTable.GetPotionByID(3002);

        // When the monster table has no row for this monster, the slider and symbol updates above
        // stay in place but no labels are refreshed.
        if (monsterTableCell == null)
        {
            return;
        }
        // At the current level cap the coin button is swapped for the star-required button, the
        // fast level-up button is hidden and the next-level preview labels turn grey (174/255).
        if (levelUpAlly.level >= levelUpAlly.curMaxLevel)
        {
            levelByCoinBtNeedStar.SetActive(true);
            levelByCoinBt.SetActive(false);
            fastLevelUpButton.SetActive(false);
            nextlevel2text.color = nextInfoAtk.color = nextInfoMP.color = nextInfoHp.color = new Color(174.0f / 255.0f, 174.0f / 255.0f, 174.0f / 255.0f);
        }
        else
        {
            levelByCoinBtNeedStar.SetActive(false);
            levelByCoinBt.SetActive(true);
            if (ServerManager.cooperatorID == "7")
            {
                fastLevelUpButton.SetActive(true);
            }
            else
	        {
                fastLevelUpButton.SetActive(false);
	        }
            
            nextlevel2text.color = nextInfoAtk.color = nextInfoMP.color = nextInfoHp.color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
        }


        // When both star and level are maxed, the max-values grid replaces the upgrade grid. Icon
        // slots 4 to 6 point at the max panel's symbols, so the damage sprite set below updates
        // that panel.
        if (levelUpAlly.star == levelUpAlly.maxStar && levelUpAlly.level == levelUpAlly.curMaxLevel)
        {
            gridLevelUp.SetActive(false);
            gridLevelAndStarMax.SetActive(true);
            maxLevelLabel.text = TextLocalization.GetText("UI_Generic_Desc_Level_String", levelUpAlly.curMaxLevel);
            csSymbolIcons[4] = maxAtkSymbol;
            csSymbolIcons[5] = maxHpSymbol;
            csSymbolIcons[6] = maxMpSymbol;
        }
        else
        {
		    gridLevelUp.SetActive(true);
            gridLevelAndStarMax.SetActive(false);
        }

        // Stored so that later button handlers can refresh this same monster without a view.
        curMonsterDefault = monster;

        // Takes the UISprite on symbol slot 4 and gives it the monster's damage symbol atlas and
        // icon.
        UISprite DmgAtkSprite = csSymbolIcons[4].gameObject.GetComponent<UISprite>();
        DmgAtkSprite.atlas = UISupport.GetAtlasByName(monster.Dmg_Symbols.Atlas);
        DmgAtkSprite.spriteName = monster.Dmg_Symbols.IconName;

        upLevelAndStarEffectByCurStarC.ShowUpStarView(levelUpAlly.star, isStarUp, 0.3f);
        upLevelAndStarEffectByStarC.ShowUpStarView(levelUpAlly.star, isStarUp);


        // On a star-up the frame keeps its old sprite and starts a fade-out. ColorOpenEffect later
        // swaps in the new rarity frame, while ordinary refreshes set the frame directly.
        if (isStarUp)
        {
            colorState = true;
            StartCoroutine(ColorColseEffect(0.5f, curFrameSprite));
        }
        else
        {
            curFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(levelUpAlly.star);
        }

        // The left slider combines level and star progress: level 10 of 20 at star 2 of 4 gives
        // 138 × 0.5 × 0.5 = 34.5, stored as 34.
        leftSliderSprite.width = (int)(138 * ((float)levelUpAlly.level / (float)levelUpAlly.curMaxLevel * ((float)levelUpAlly.star / levelUpAlly.maxStar)));

        UIAtlas iconAtlas = nowIconSprite.atlas;
        nextIconSprite.atlas = curIconSprite.atlas = nowIconSprite.atlas = iconAtlas;
        nextIconSprite.spriteName = curIconSprite.spriteName = nowIconSprite.spriteName = monsterTableCell.spriteName.ToString();
        nowName.text = TextLocalization.GetText(monsterTableCell.name);

        nowLevel.text = curLevel.text = TextLocalization.GetText("UI_Evolve_Desc_Current_Level_String", levelUpAlly.level, levelUpAlly.curMaxLevel);
        // The coin cost is cast to int before display, so any fraction is dropped.
        nowUpdateCoin.text = ((int)levelUpAlly.curLevelUpCost).ToString();
        nowFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(levelUpAlly.star);
        if (levelUpAlly.star <= levelUpAlly.maxStar)
        {
            nowlevel2text.text = TextLocalization.GetText("UI_Generic_Desc_Level_String", levelUpAlly.level);
        }
        // Only ATK and HP properties feed labels. The "#0" format shows whole numbers, so a value
        // of 12.6 displays as 13.
        for (int i = 0; i < levelUpAlly.propertyList.Count; i++)
        {
            if (levelUpAlly.propertyList[i].type == LevelUpProperty.PropertyType.ATK)
            {
                nowAtk.text = maxAtkLabel.text = levelUpAlly.propertyList[i].value.ToString("#0");
                curAtk.text = TextLocalization.GetText("UI_Evolve_Desc_Total_Atk_String", levelUpAlly.propertyList[i].value.ToString("#0"));
                curAtkPerLevel.text = TextLocalization.GetText("UI_Evolve_Desc_Atk_Per_Lv_String", levelUpAlly.propertyList[i].grow.ToString("#0"));
            }
            else if (levelUpAlly.propertyList[i].type == LevelUpProperty.PropertyType.HP)
            {
                nowHp.text = maxHpLabel.text = levelUpAlly.propertyList[i].value.ToString("#0");
                curHp.text = TextLocalization.GetText("UI_Evolve_Desc_Total_HP_String", levelUpAlly.propertyList[i].value.ToString("#0"));
                curHpPerLevel.text = TextLocalization.GetText("UI_Evolve_Desc_HP_Per_Lv_String", levelUpAlly.propertyList[i].grow.ToString("#0"));
            }
        }
        nowNeedMp.text = maxMplabel.text = levelUpAlly.curBuildCost.ToString();
        curMp.text = TextLocalization.GetText("UI_Evolve_Desc_Orb_Cost_String", levelUpAlly.curBuildCost);
        int nowIsNeedMp = levelUpAlly.curBuildCost;

        curMate.text = TextLocalization.GetText("UI_Evolve_Desc_Need_Part_Enough_String", soulPotion.own, levelUpAlly.curStarUpCost);
        // The star-up can use potions only when enough are owned. Otherwise the shortfall is
        // priced in gems: a cost of 30 with 18 owned and costGem 5 gives 12 to buy for 60 gems.
        bool canUpStar = (soulPotion.own >= levelUpAlly.curStarUpCost);
        if (!canUpStar)
        {
            int numBuy = (int)levelUpAlly.curStarUpCost - soulPotion.own;
            upStarNeedGem.text = (numBuy * soulPotion.costGem).ToString();
            upStarNotEnoughGetNum.text = TextLocalization.GetText("UI_Evolve_Btn_Get_More_Part_String", numBuy);
        }
        starUpbyGem.SetActive(!canUpStar);
        starUpbyMate.SetActive(canUpStar);
        if (ServerManager.cooperatorID == "7")
        {
            starUpByCash.SetActive(true);
        }
        else
        {
            starUpByCash.SetActive(false);
        }
        // The previews are built by moving the stored entry through Upgrade and reading
        // allTableDic[curAllyId] back. Each move is undone by the paired Upgrade calls below,
        // otherwise the next SaveAllyDataToDB would store preview values.
        levelUpAlly.Upgrade(levelUpAlly.level + 1, levelUpAlly.star);


        LevelUpAlly levelUpAllyUpgradeInfoUp = new LevelUpAlly();//按等级升级预览
        // Read back after the level + 1 Upgrade, so the ATK, HP and build cost shown here are the
        // next level's values.
        levelUpAllyUpgradeInfoUp = levelUpAllyTable.allTableDic[curAllyId];
        for (int i = 0; i < levelUpAllyUpgradeInfoUp.propertyList.Count; i++)
        {
            if (levelUpAllyUpgradeInfoUp.propertyList[i].type == LevelUpProperty.PropertyType.ATK)
            {
                nextInfoAtk.text = levelUpAllyUpgradeInfoUp.propertyList[i].value.ToString("#0");
            }
            else if (levelUpAllyUpgradeInfoUp.propertyList[i].type == LevelUpProperty.PropertyType.HP)
            {
                nextInfoHp.text = levelUpAllyUpgradeInfoUp.propertyList[i].value.ToString("#0");
            }
        }
        nextInfoMP.text = levelUpAllyUpgradeInfoUp.curBuildCost.ToString();
        // Undoes the level + 1 preview before the star preview is taken, so the star preview
        // starts from the real level.
        levelUpAllyUpgradeInfoUp.Upgrade(levelUpAllyUpgradeInfoUp.level - 1, levelUpAllyUpgradeInfoUp.star);
        // The star + 1 preview; its values are read through the same table entry below.
        levelUpAlly.Upgrade(levelUpAlly.level, levelUpAlly.star + 1);
        LevelUpAlly levelUpAllyUpgradeInfoStarUp = new LevelUpAlly();//星数级升级预览
        levelUpAllyUpgradeInfoStarUp = levelUpAllyTable.allTableDic[curAllyId];
        nextLevel.text = TextLocalization.GetText("UI_Evolve_Desc_Current_Level_String", levelUpAllyUpgradeInfoStarUp.level, levelUpAllyUpgradeInfoStarUp.curMaxLevel);
        nextFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(levelUpAllyUpgradeInfoStarUp.star);
        for (int i = 0; i < levelUpAllyUpgradeInfoStarUp.propertyList.Count; i++)
        {
            if (levelUpAllyUpgradeInfoStarUp.propertyList[i].type == LevelUpProperty.PropertyType.ATK)
            {
                nextAtk.text = TextLocalization.GetText("UI_Evolve_Desc_Total_Atk_String", levelUpAllyUpgradeInfoStarUp.propertyList[i].value.ToString("#0"));
                nextAtkPerLevel.text = TextLocalization.GetText("UI_Evolve_Desc_Atk_Per_Lv_String", levelUpAllyUpgradeInfoStarUp.propertyList[i].grow.ToString("#0"));
            }
            else if (levelUpAllyUpgradeInfoStarUp.propertyList[i].type == LevelUpProperty.PropertyType.HP)
            {
                nextHp.text = TextLocalization.GetText("UI_Evolve_Desc_Total_HP_String", levelUpAllyUpgradeInfoStarUp.propertyList[i].value.ToString("#0"));
                nextHpPerLevel.text = TextLocalization.GetText("UI_Evolve_Desc_HP_Per_Lv_String", levelUpAllyUpgradeInfoStarUp.propertyList[i].grow.ToString("#0"));
            }
        }
        // Shows the level one above the star preview's level.
        nextlevel2text.text = TextLocalization.GetText("UI_Generic_Desc_Level_String", levelUpAllyUpgradeInfoStarUp.level + 1);
        StarIcoinC(nextStarParent, levelUpAllyUpgradeInfoStarUp.star);
        nextMp.text = TextLocalization.GetText("UI_Evolve_Desc_Orb_Cost_String", levelUpAllyUpgradeInfoStarUp.curBuildCost);

        // Undoes the star + 1 preview, returning the entry to the values this method first read.
        levelUpAllyUpgradeInfoStarUp.Upgrade(levelUpAllyUpgradeInfoStarUp.level, levelUpAllyUpgradeInfoStarUp.star - 1);

        nextStarParent.GetComponent<UITable>().Reposition();
        // Counts the soul label from its current text value up or down to the owned potion count
        // over one second.
        NumberAnimator soulLabelChange = resourcesView.soulLabel.GetComponent<NumberAnimator>();
        soulLabelChange.numberLabel = resourcesView.soulLabel;
        soulLabelChange.StartAnim(int.Parse(resourcesView.soulLabel.text), soulPotion.own, 1.0f);

    }
    #endregion


    /// <summary>
    /// 星级提升面板显示与隐藏
    /// </summary>
    public void StarBtOnClick()
    {
        // Closing plays the tween from x 0 to −460 and keeps the panel object active. Opening
        // activates the panel and tweens back from −460 to 0.
        if (starPanelShowState)
	    {
            starPanelTween.enabled = true;
            starPanelTween.from = new Vector3(0, 0, 0);
            starPanelTween.to = new Vector3(-460, 0, 0);
            starPanelTween.ResetToBeginning();
            starPanelShowState = false;
            starPanelBt.GetComponent<UIButton>().normalSprite = "Btn_Forge";
            // The label text nudges by (−2, +2) on close and (+2, −2) on open, so a full
            // open-close cycle leaves it where it started.
            starPlaneFontTrans.localPosition = new Vector3(starPlaneFontTrans.localPosition.x - 2, starPlaneFontTrans.localPosition.y + 2, starPlaneFontTrans.transform.localPosition.z);
        }  
        else
        {
            starPanel.SetActive(true);
            starPanelTween.enabled = true;
            starPanelTween.from = new Vector3(-460, 0, 0);
            starPanelTween.to = new Vector3(0, 0, 0);
            starPanelTween.ResetToBeginning();
            starPanelShowState = true;
            starPanelBt.GetComponent<UIButton>().normalSprite = "Btn_Forge_Pressed";
            starPlaneFontTrans.localPosition = new Vector3(starPlaneFontTrans.localPosition.x + 2, starPlaneFontTrans.localPosition.y - 2, starPlaneFontTrans.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Handles a click on a grid cell: moves the selection highlight, refreshes the screen for that
    /// cell's monster and closes the 3D view.
    /// </summary>
    private void MonsterButtonClick( GameObject monsterGO)
    {
        MonsterView monsterView = monsterGO.GetComponent<MonsterView>();
        curMonsterView = monsterView;
        // Needs monsterViewed to be set already, which happens when RefreshMonsterData is first
        // called with a view.
        monsterViewed.SetIsSelected(false);
        monsterView.SetIsSelected(true);
        RefreshMonsterData(monsterView.GetMonster(), monsterView);
        // The open model belongs to the previous monster, so the 3D panel is closed when the
        // selection changes.
        if (model3dpanel.activeSelf)
        {
            On3dModelBack();
        }

    }

    /// <summary>
    /// 升级按钮
    /// </summary>
    public void OnUplevelBtClick()
    {
        // Raises the shown ally by one level for coins, saves it and submits an upgrade
        // achievement event.
        UIPlaySound uiPlaySound = levelUpbyCoinBt.GetComponent<UIPlaySound>();
        UpBottomTimeControl bottomCtr = levelUpbyCoinBt.GetComponent<UpBottomTimeControl>();
        // btDown throttles the button: it is cleared after a level-up and given to the
        // UpBtTimeControl(1.3f) coroutine. Until it is true again, clicks return here.
        if (!bottomCtr.btDown) return;
        LevelUpAlly levelUpAlly = new LevelUpAlly();
        levelUpAlly = levelUpAllyTable.allTableDic[curAllyId];
        // A click at the current level cap does nothing.
        if (levelUpAlly.level >= levelUpAlly.curMaxLevel)
        {
            return;
        }
        // Coins are spent before the level changes. If CostResource fails the handler returns with
        // the ally unchanged.
        if (TempleData.Instance.IsEnoughResource(StoreType.Coin, (int)levelUpAlly.curLevelUpCost))
        {
            if (!TempleData.Instance.CostResource(StoreType.Coin, (int)levelUpAlly.curLevelUpCost))
            {
                return;
            }
            uiPlaySound.enabled = true;
            uiPlaySound.Play();
            levelUpbyCoinBt.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            if (popUpAnchor == null)
            {
                popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
            }

            // Not enough coins opens the coin shortage dialog and nothing else changes.
            PopupNotEnoughDialog.ShowDialog(ResourceType.Coin, null);
            return;
        }

        // The level rises, is saved under curAllyId, and the screen and the selected cell are
        // redrawn from the saved entry.
        levelUpAlly.Upgrade(levelUpAlly.level + 1,levelUpAlly.star);

        levelUpAllyTable.SaveAllyDataToDB(curAllyId);

        // No view is passed, so the selection and the slot symbol sprites stay as they are.
        RefreshMonsterData(curMonsterDefault);

        curMonsterView.RefreshStarAndNumView();

        upLevelAndStarEffectByLevelC.ShowUpLevelEffectControl(0.1f);
        bottomCtr.btDown = false;

        StartCoroutine(bottomCtr.UpBtTimeControl(1.3f));
        AchievementCondition condition = new AchievementCondition(AchievementConditionType.ID, levelUpAlly.id.ToString());
        // The achievement conditions carry the ally id and the level read after the upgrade, with
        // a count of one.
        AchievementCondition condition2 = new AchievementCondition(AchievementConditionType.Level, levelUpAlly.level.ToString());
        List<AchievementCondition> conditionsList;
        List<AchievementCondition> conditions = new List<AchievementCondition>();
        conditions.Add(condition);
        conditions.Add(condition2);
        conditionsList = conditions;
        AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, conditionsList,true);
    }

    /// <summary>
    /// 金钱升级到满
    /// </summary>
    /// <param name="go"></param>
    private void OnFastLevelUpButton(GameObject go)
    {
        // With payments switched on, the purchase goes to the billing class for cooperator 7, 8 or
        // 9, and any other ID does nothing. With payments off, the ally is raised to its cap at
        // once.
        if (PayCode.SwitchOnPay)
        {
            if (ServerManager.cooperatorID == "7")
            {
               // The billing call gets this GameObject's name and a method name as strings.
               // Renaming either OnBillingResult_LevelUp or the GameObject breaks the match with
               // the call.
               CmBillingAndroid.Instance.DoBilling(true, true, PayCode.AllyManagementUiControl_FastStarUp_Y, string.Empty, this.gameObject.name, "OnBillingResult_LevelUp");
            }
            else if (ServerManager.cooperatorID == "8")
            {
                UniPayBillingAndroid.Instance.DoBilling(PayCode.AllyManagementUiControl_FastStarUp_L, this.gameObject.name, "OnBillingResult_LevelUp");
            }
            else if (ServerManager.cooperatorID == "9")
            {
               DxBillingAndroid.Instance.DoBilling(PayCode.AllyManagementUiControl_FastStarUp_D,gameObject.name, "OnBillingResult");
            }
        }
        else
        {
            FastLevelUpToTop();
        }
       
    }

    /// <summary>
    /// Receives the billing result string. Only "1" raises the ally to its level cap; any other
    /// result is ignored.
    /// </summary>
    void OnBillingResult_LevelUp(string result)
    {
        if (ServerManager.cooperatorID == "7")
        {
            // For cooperator 7 the result arrives as fields separated by '|', and the second field
            // is the status: "x|1" becomes "1".
            string[] results = result.Split('|');
            result = results[1];
        }
        Debug.Log(ServerManager.cooperatorID + "  BillingResult:" + result);
        switch (result)
        {
            case "1":
                FastLevelUpToTop();
                break;
        }
    }

    /// <summary>
    /// 升级成功后的操作
    /// </summary>
    private void FastLevelUpToTop()
    {
        // Sets the shown ally straight to its current level cap, saves it, redraws the screen and
        // reports the gained levels to the achievement system.
        fastLevelUpButton.GetComponent<UIPlaySound>().Play();

        LevelUpAlly levelUpAlly = new LevelUpAlly();
        levelUpAlly = levelUpAllyTable.allTableDic[curAllyId];
        // The level before the jump, kept so that the achievement count is the number of levels
        // gained.
        int LvStage = levelUpAlly.level;
        levelUpAlly.Upgrade(levelUpAlly.curMaxLevel, levelUpAlly.star);

        levelUpAllyTable.SaveAllyDataToDB(curAllyId);

        RefreshMonsterData(curMonsterDefault);

        curMonsterView.RefreshStarAndNumView();

        upLevelAndStarEffectByLevelC.ShowUpLevelEffectControl(0.1f);

        AchievementCondition condition = new AchievementCondition(AchievementConditionType.ID, levelUpAlly.id.ToString());
        AchievementCondition condition2 = new AchievementCondition(AchievementConditionType.Level, levelUpAlly.level.ToString());
        List<AchievementCondition> conditionsList;
        List<AchievementCondition> conditions = new List<AchievementCondition>();
        conditions.Add(condition);
        conditions.Add(condition2);
        conditionsList = conditions;
        // Levels gained: from level 7 with a cap of 20 the event carries a count of 13.
        AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, levelUpAlly.curMaxLevel - LvStage, conditionsList, true);
    }
    #region  升星
    /// <summary>
    /// 升星
    /// </summary>
    public void OnUpStarBtClick(GameObject obj)
    {
        // All three star buttons share the throttle on starUpbyMate, so a potion star-up also
        // blocks gem and cash clicks until the 2.3 s coroutine re-arms it.
        UpBottomTimeControl bottomCtr = starUpbyMate.GetComponent<UpBottomTimeControl>();
        if (!bottomCtr.btDown) return;
        PotionTable potionTable = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
        Potion soulPotion = potionTable.GetPotionByID(3002);

        LevelUpAlly levelUpAlly = new LevelUpAlly();
        levelUpAlly = levelUpAllyTable.allTableDic[curAllyId];

        // The gem button does not raise the star. It buys exactly the missing potions, so after
        // the refresh canUpStar is true and the potion button appears.
        if (obj == starUpbyGem)
        {
            //购买碎片
            int NeedGetCount,buyGemCount;
            // Gem price of the shortfall: (30 − 18) × 5 = 60 gems for a cost of 30 with 18 owned.
            buyGemCount = (int)(soulPotion.costGem * (levelUpAlly.curStarUpCost - soulPotion.own));
            if (TempleData.Instance.IsEnoughResource(StoreType.Gem, buyGemCount))
            {
                TempleData.Instance.CostResource(StoreType.Gem, buyGemCount);
                NeedGetCount = (int)levelUpAlly.curStarUpCost - soulPotion.own;
                potionTable.AddPotion(3002, NeedGetCount, true);
                RefreshMonsterData(curMonsterDefault);
                curMonsterView.RefreshStarAndNumView();

                AchievementCondition condition = new AchievementCondition(AchievementConditionType.ID, levelUpAlly.id.ToString());
                AchievementCondition condition2 = new AchievementCondition(AchievementConditionType.Star, levelUpAlly.star.ToString());
                List<AchievementCondition> conditionsList;
                List<AchievementCondition> conditions = new List<AchievementCondition>();
                conditions.Add(condition);
                conditions.Add(condition2);
                conditionsList = conditions;
                AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, conditionsList, true);
                // Logs the purchase with a per-potion price of buyGemCount / NeedGetCount, for
                // example 60 / 12 = 5.0.
                DataAnalysisManager.Instance.OnItemPurchase("Soul_" + levelUpAlly.id + "_" + levelUpAlly.star, NeedGetCount, buyGemCount * 1.0 / NeedGetCount);
            }
            else
            {
                if (popUpAnchor == null)
                {
                    popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
                }
                PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
                return;
            }


        }
        else if (obj == starUpbyMate)
        {
            //升星
            potionTable.SavePotion(3002, soulPotion.own - (int)levelUpAlly.curStarUpCost, true);

            // The potion button spends curStarUpCost potions, then raises the star by one and
            // saves. This button is only shown when enough potions are owned, so the saved count
            // does not go below zero.
            levelUpAlly.Upgrade(levelUpAlly.level, levelUpAlly.star + 1);
            levelUpAllyTable.SaveAllyDataToDB(curAllyId);

            RefreshMonsterData(curMonsterDefault, null, true);
            curMonsterView.RefreshStarAndNumView();
            bottomCtr.btDown = false;
            StartCoroutine(bottomCtr.UpBtTimeControl(2.3f));

            UIPlaySound uiPlaySound = starUpbyMate.GetComponent<UIPlaySound>();
            uiPlaySound.enabled = true;
            uiPlaySound.Play();

            DataAnalysisManager.Instance.OnEvolveAlly(levelUpAlly.id,levelUpAlly.star);
        }
        else if (obj.Equals(starUpByCash))
        {
            // The cash button uses the same billing routing as fast level-up, with
            // OnBillingResult_StarUp as the callback name. With payments off it raises the star at
            // once.
            if (PayCode.SwitchOnPay)
            {
                if (ServerManager.cooperatorID == "7")
                {
                    CmBillingAndroid.Instance.DoBilling(true, true, PayCode.AllyManagementUiControl_FastStarUp_Y, string.Empty, this.gameObject.name, "OnBillingResult_StarUp");
                }
                else if (ServerManager.cooperatorID == "8")
                {
                    UniPayBillingAndroid.Instance.DoBilling(PayCode.AllyManagementUiControl_FastStarUp_L, this.gameObject.name, "OnBillingResult_StarUp");
                }
                else if (ServerManager.cooperatorID == "9")
                {
                    DxBillingAndroid.Instance.DoBilling(PayCode.AllyManagementUiControl_FastStarUp_D,gameObject.name, "OnBillingResult");
                }
            }
            else
            {
                FastStarUp();
            }
           
        }
    }

    /// <summary>
    /// Same parsing as OnBillingResult_LevelUp: a "1" status raises the star by one, and any other
    /// status does nothing.
    /// </summary>
    void OnBillingResult_StarUp(string result)
    {
        if (ServerManager.cooperatorID == "7")
        {
            string[] results = result.Split('|');
            result = results[1];
        }
        Debug.Log(ServerManager.cooperatorID + "  BillingResult:" + result);
        switch (result)
        {
            case "1":
                FastStarUp();
                break;
        }
    }

    /// <summary>
    /// Raises the star by one without spending potions or gems, saves it, and runs the star-up
    /// refresh with the frame fade.
    /// </summary>
    private void FastStarUp()
    {
        LevelUpAlly levelUpAlly = levelUpAllyTable.allTableDic[curAllyId];
        levelUpAlly.Upgrade(levelUpAlly.level, levelUpAlly.star + 1);
        levelUpAllyTable.SaveAllyDataToDB(curAllyId);

        RefreshMonsterData(curMonsterDefault, null, true);
        curMonsterView.RefreshStarAndNumView();

        starUpByCash.GetComponent<UIPlaySound>().Play();
    }
    #endregion
    #region  属性详细
    /// <summary>
    /// Shows the symbol detail popup while a symbol icon is held. The symbols come from the tower
    /// of curMonsterDefault, so a monster must already be selected.
    /// </summary>
    public void OnSymbolIconPress(SymbolTypeEnum symbolType, bool pressDowm)
    {
        AllyTower allyTower = allyTowerTable.GetAllyTowerByMonsterID(curMonsterDefault.monsterID);
        // The dialog opens on press and closes on release. Only a press sets the symbol data, and
        // a type not listed below opens the dialog unchanged.
        csSymbolInfoDlg.ShowDialog(pressDowm);
        if (pressDowm)
        {
            if (symbolType == SymbolTypeEnum.Type)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.Type_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.Damage)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.Dmg_symbols);
            }
            else if (symbolType == SymbolTypeEnum.HP)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.HP_symbols);
            }
            else if (symbolType == SymbolTypeEnum.Damage_Slot1)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.Dmg_SlotA_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.Damage_Slot2)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.Dmg_SlotB_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.HP_Slot1)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.HP_SlotA_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.HP_Slot2)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.HP_SlotB_Symbols);
            }
            else if (symbolType == SymbolTypeEnum.Orb)
            {
                csSymbolInfoDlg.SetSymbolInfo(allyTower.Price_Symbols);
            }
        }

    }
    #endregion
    #region  设置属性图标
    /// <summary>
    /// 显示属性图标
    /// </summary>
    private void SetSymbols(UISprite sprite, Symbols sym)
    {
        // A missing symbol or one with SID −1 hides the sprite instead of drawing an icon.
        if (sym == null || sym.SID == -1)
        {
            sprite.enabled = false;
        }
        else
        {
            sprite.enabled = true;
            sprite.atlas = UISupport.GetAtlasByName(sym.Atlas);
            sprite.spriteName = sym.IconName;
        }
    }

    /// <summary>
    /// Refreshes the five slot sprites from the tower's symbols. The sprite_DmgAtk slot shows the
    /// tower's Type symbol.
    /// </summary>
    public void SetAllyDataInfo(AllyTower ally)
    {
        SetSymbols(sprite_DmgSlotA, ally.Dmg_SlotA_Symbols);
        SetSymbols(sprite_DmgAtk, ally.Type_Symbols);
        SetSymbols(sprite_DmgSlotB, ally.Dmg_SlotB_Symbols);
        SetSymbols(sprite_HPSlotA, ally.HP_SlotA_Symbols);
        SetSymbols(sprite_HPSlotB, ally.HP_SlotB_Symbols);
    }
    #endregion
    /// <summary>
    /// 星级对应显示
    /// </summary>
    /// <param name="starNum"></param>
    private void StarIcoinC(GameObject iconPrant, int starNum)
    {
        // Walks the children of iconPrant in transform order and shows the first starNum of them.
        // With five children and starNum 3, children 1 to 3 are shown and 4 to 5 hidden; starNum 0
        // hides all of them.
        int i = 1;
        foreach (Transform t in iconPrant.transform)
        {
            if (i <= starNum)
            {
                t.gameObject.SetActive(true);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
            i++;
        }
    }
    #region  模型展示
    /// <summary>
    /// 3d模型展示
    /// </summary>
    public void On3dModelClick()
    {
        // The panel is activated before init3dModel, so the new model is created under an active
        // parent.
        model3dpanel.SetActive(true);
        init3dModel();
    }

    /// <summary>
    /// 关闭3d模型
    /// </summary>
    public void On3dModelBack()
    {
        // Hides the model panel. The model object stays under modelParent until init3dModel
        // destroys it on the next open.
        model3dpanel.SetActive(false);
    }

    /// <summary>
    /// Replaces any model under modelParent with a new instance of the viewed monster's prefab. It
    /// sets the prefab's scale from ModelScaleTable and starts its idle animation.
    /// </summary>
    private void init3dModel()
    {
        // Destroy takes effect at the end of the frame, so the old model may still exist briefly
        // next to the new one.
        foreach (Transform child in modelParent.transform)
        {
            Destroy(child.gameObject);
        }
        // When no prefab exists for the model ID, the error is logged and the panel is left empty.
        Transform model = UnitManager.GetModelPrefabeOfUnit(monsterViewed.GetMonster().modelID);
        if (model == null)
        {
            OutLog.Instance.LogError("model == null monster.modelID  " + monsterViewed.GetMonster().modelID);
            return;
        }
        Transform modelclone = Instantiate(model) as Transform;
        modelclone.parent = modelParent;
        // Kept so that drags rotate this instance rather than modelParent.
        modelchangerotate = modelclone;
        modelclone.localScale = ((ModelScaleTable)Configurations.Instance.GetTabelByTabelType(
            ConfigType.ModelScaleTable)).GetModelScaleByTableID(monsterViewed.GetMonster()
            .modelID);
        
        modelclone.localPosition = new Vector3(0, 0, 0);
        modelclone.GetComponent<Animation>().Play("idle");
        modeAnimation = modelclone.GetComponent<Animation>();
        isPlayingSpecialAnimation = false;
        // Every model starts rotated 270 degrees about x, whatever the prefab's own rotation.
        modelclone.localRotation = Quaternion.Euler(270, 0, 0);

    }

    /// <summary>
    /// Plays a random animation set for the viewed monster from the character animation table. The
    /// first clip cross-fades in and the rest queue behind it.
    /// </summary>
    public void OnModelClick(GameObject go)
    {
        CharacterAnim character = animTable.GetRandomAnim(monsterViewed.GetMonster().monsterID);
        if (character == null)
        {
            return;
        }
        string[] animnames = character.animNames;
        for (int i = 0; i < animnames.Length; i++)
        {
            if (modeAnimation[animnames[i]] != null)
            {
                // Layer 10 puts these clips above the idle clip, so they override it while they
                // play.
                modeAnimation[animnames[i]].layer = 10;

                if (character.isLoop)
                {
                    modeAnimation[animnames[i]].wrapMode = WrapMode.Loop;
                }
                else
                {
                    modeAnimation[animnames[i]].wrapMode = WrapMode.Once;
                }

                // Only index 0 cross-fades immediately. If the first name has no clip, the next
                // found clip is queued behind the current animation instead.
                if (i == 0)
                {
                    modeAnimation.CrossFade(animnames[i], 0.1f);
                }
                else
                {
                    modeAnimation.CrossFadeQueued(animnames[i], 0.2f);
                }
            }
            else
            {
                // A name with no matching clip on the model is logged and skipped.
                Debug.LogWarning(animnames[i]);
            }
        }
    }

    public void OnModelDrag(GameObject go, Vector2 delta)
    {
        // Turns the model about its local up axis against the horizontal drag: delta.x 10 at a
        // 0.02 s frame turns it by −9 degrees.
        modelchangerotate.Rotate(Vector3.up, -delta.x * 45 * Time.deltaTime);
    }

    /// <summary>
    /// Marks a special animation as started. Once the Animation component has stopped playing, it
    /// cross-fades back to idle and clears the flag.
    /// </summary>
    private void PlaySpecialAnimation()
    {
        if (modeAnimation == null)
        {
            return;
        }
        if (!isPlayingSpecialAnimation && modeAnimation != null)
        {
            float seconds = isFirstSpecialAnimation ? Random.Range(2, 5) : Random.Range(6, 12);
            isFirstSpecialAnimation = false;

            isPlayingSpecialAnimation = true;

        }
        // Nothing is playing, so the model returns to idle and a new special animation may start.
        if (!modeAnimation.isPlaying)
        {
            modeAnimation.CrossFade("idle", 0.2f);
            isPlayingSpecialAnimation = false;
        }
    }

    /// <summary>
    /// Plays the star-up effect, waits time seconds, then fades the frame sprite from alpha 1 to 0.
    /// </summary>
    IEnumerator ColorColseEffect(float time, UISprite sprite)
    {
        upLevelAndStarEffectByCurStarC.ShowUpLevelEffectControl(0.5f);
        yield return new WaitForSeconds(time);
        // If ColorOpenEffect has already run during the wait, colorState is false and the fade-out
        // is skipped, so the new frame is not hidden again.
        if (colorState)
        {
            TweenAlpha spriteT = sprite.transform.GetComponent<TweenAlpha>();
            spriteT.enabled = true;
            spriteT.from = 1;
            spriteT.to = 0;
            spriteT.ResetToBeginning();
        }

    }
    /// <summary>
    /// True from each star-up refresh until ColorOpenEffect swaps in the new frame. It lets the
    /// fade-in happen once and cancels a pending fade-out.
    /// </summary>
    bool colorState = true;
    /// <summary>
    /// Fades the given object back in after a star-up fade-out. It runs only once per star-up
    /// because colorState is cleared here.
    /// </summary>
    public void ColorOpenEffect(GameObject btObj)
    {

        if (colorState)
        {
            // The frame is switched to the new star's rarity before it fades in, using the entry
            // RefreshMonsterData stored in nowTableCell.
            curFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(nowTableCell.star);
            TweenAlpha tweenAlpha = btObj.transform.GetComponent<TweenAlpha>();
            tweenAlpha.enabled = true;
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            tweenAlpha.ResetToBeginning();
            colorState = false;
        }


    }
    #endregion
}
