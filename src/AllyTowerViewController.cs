/*
 * Runs the screen where the player picks which ally towers to take into a level, from building the
 * tower list to starting the level. Init runs first: it limits colliders during tutorials, reads
 * the fourth-slot unlock flag, builds the ordered tower list, restores the saved slot choices, and
 * creates one list view per tower. allAllyTower is the list of towers and allyTowerViews holds
 * their views in the same order. selectedTowerLocalList maps each placed tower ID to the slot that
 * holds its 3D model, and selectTowersID holds the selected IDs that drive the views' selection
 * marks. Every place, remove or swap in the slots writes the choices back to PlayerPrefs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

public class AllyTowerViewController : MonoBehaviour
{
    //视图集合
    AllyTowerView[] allyTowerViews;

    //英雄菜单容器脚本
    public Transform ListGrid;

    //友军塔模型
    public List<Transform> towerMondelList;

    //友军塔槽碰撞体
    public List<BoxCollider> allyTowerSlots;

    //进入游戏时的能量飞行效果
    public GameObject obj_FlyEnergy;

    //英雄的定义表
    private AllyTowerTable allAllyTowerTemplate;

    //英雄定义表 -创建视图 界面视图容器集合
    private List<AllyTower> allAllyTower = new List<AllyTower>();

    //选中英雄-友军塔模型集合
    public Dictionary<int, Transform> selectedTowerLocalList = new Dictionary<int, Transform>();

    //选中英雄友军塔列表 towerId
    public HashSet<int> selectTowersID = new HashSet<int>();

    //用于购买第四个英雄槽的界面
    public GameObject buy4thAllyTowerButton;
    public GameObject newAllyTowerSlot;
    /// <summary>
    /// True once the fourth slot has been bought. It raises the slot limit from 3 to 4 in
    /// InitAllyTower and ButtonClick.
    /// </summary>
    private bool isUnlockNewSlot = false;

    /// <summary>
    /// Compares against the static drag selection, so it answers for whichever drag is in progress,
    /// not for this instance.
    /// </summary>
    public static bool IsSelectAllyTower(int monsterID)
    {
        return AllyTowerDragView.SelectTowerName == monsterID;
    }

    /// <summary>
    /// The drag selection is static, so it is reset here; otherwise it would outlive this screen.
    /// </summary>
    private void OnDestroy()
    {
        AllyTowerDragView.SelectTowerName = 0;
    }

    /// <summary>
    /// 修改碰撞体，准备进入拖动模式
    /// </summary>
    public void ChangeToDragModel()
    {
        // Narrows each slot collider from 140 to 20 units on x while a drag is in progress.
        // DragOver puts the width back.
        foreach (BoxCollider item in allyTowerSlots)
        {
            if (item != null)
            {
                item.size = new Vector3(20, 64, 260);
            }
        }
    }

    public void DragOver()
    {
        foreach (BoxCollider item in allyTowerSlots)
        {
            if (item != null)
            {
                item.size = new Vector3(140, 64, 260);
            }
        }
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Order matters: GetLinkViews sets isUnlockNewSlot, which InitAllyTower reads for the slot
    /// count. InitViews needs the finished allAllyTower, and its ReLoadSelectSign needs the IDs
    /// restored into selectTowersID.
    /// </summary>
    void Init()
    {
        InitTutorials();
        selectTowersID.Clear();
        GetLinkViews();
        InitAllyTower();
        InitViews();
    }



    void Update()
    {

    }

    /// <summary>
    /// Cached result of a scene lookup, filled the first time BuyNewAllyTowerSlot cannot pay.
    /// </summary>
    private GameObject popUpAnchor;

    /// <summary>
    /// Clicks the transform.
    /// </summary>
    /// <param name="towerBase">Tower base.</param>
    public void ClickTransform(Transform towerBase)
    {
        // Finds the tower placed in the clicked slot by scanning the dictionary's values. Clicking
        // an empty slot shows nothing.
        foreach (int tID in selectedTowerLocalList.Keys)
        {
            if (selectedTowerLocalList[tID] == towerBase)
            {
                AllyTower tower = allAllyTowerTemplate.GetAllyTowerByID(tID);
                ShowAllyTowerInfo(tower);
            }
        }
    }

    #region 展示英雄信息

    public GameObject towerInfoPanel;

    public UISprite hpIcon;

    public UISprite hpSlot1Icon;

    public UISprite hpSlot2Icon;

    public UISprite dmgIcon;

    public UISprite dmgSlot1Icon;

    public UISprite dmgSlot2Icon;

    public UISprite reLiveIcon;

    public UISprite blockIcon;

    public UISprite priceIcon;

    public UISprite typeIcon;

    public UILabel hpValueLabel;

    public UILabel dmgValueLabel;

    public UILabel reLiveValueLabel;

    public UILabel blockValueLabe;

    public UILabel priceValueLabel;

    public UILabel typeValueLabel;

    /// <summary>
    /// Fills the info panel from the tower's symbol and value fields, localizing only the type
    /// text.
    /// </summary>
    public void ShowAllyTowerInfo(AllyTower tower)
    {
        towerInfoPanel.SetActive(true);

        SetSymbols(hpIcon, tower.HP_symbols);
        SetSymbols(hpSlot1Icon, tower.HP_SlotA_Symbols);
        SetSymbols(hpSlot2Icon, tower.HP_SlotB_Symbols);

        SetSymbols(dmgIcon, tower.Dmg_symbols);
        SetSymbols(dmgSlot1Icon, tower.Dmg_SlotA_Symbols);
        SetSymbols(dmgSlot2Icon, tower.Dmg_SlotB_Symbols);

        SetSymbols(reLiveIcon, tower.Respawn_Symbols);

        SetSymbols(blockIcon, tower.Block_symbols);

        SetSymbols(priceIcon, tower.Price_Symbols);

        SetSymbols(typeIcon, tower.Type_Symbols);

        hpValueLabel.text = tower.HP_Value;

        dmgValueLabel.text = tower.Dmg_Value;

        reLiveValueLabel.text = tower.Respawn_Value;

        priceValueLabel.text = tower.Price_Value;

        blockValueLabe.text = tower.Block_Value;

        typeValueLabel.text = TextLocalization.GetText(tower.Type_Value);

        // Lets every list view mark or unmark itself according to whether it shows this tower ID.
        foreach (AllyTowerView view in allyTowerViews)
        {
            view.IsCurrentSelect(tower.towerID);
        }
    }

    /// <summary>
    /// 设置Sprite符号，加载符号的 图集，设置spriteame
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="sym"></param>
    void SetSymbols(UISprite sprite, Symbols sym)
    {
        //sym -1 时候表示 不显示该符号
        if (sym == null || sym.SID == -1)
        {
            // A null symbol or an SID of -1 hides the sprite instead of showing a blank icon.
            sprite.enabled = false;
        }
        else
        {
            sprite.enabled = true;
            // The atlas is loaded from Resources by joining Const.AtlasPath with the symbol's
            // atlas name.
            sprite.atlas = Resources.Load(Const.AtlasPath + sym.Atlas, typeof(UIAtlas)) as UIAtlas;
            sprite.spriteName = sym.IconName;
        }
    }
    #endregion

    #region  改变 已选塔的位置
    /// <summary>
    /// 改变 已选塔的位置
    /// </summary>
    /// <param name="aTransform"></param>
    /// <param name="anotherTransform"></param>
    public void ChangeAllyTowersPosition(Transform aTransform, Transform anotherTransform)
    {
        // Dropping a slot onto itself changes nothing.
        if (aTransform == anotherTransform)
        {
            return;
        }

        int towerAID = 0;
        int towerBID = 0;

        // Finds the tower IDs in both slots. An empty slot leaves its ID at 0.
        foreach (int tID in selectedTowerLocalList.Keys)
        {
            if (selectedTowerLocalList[tID] == aTransform)
            {
                towerAID = tID;
            }
            if (selectedTowerLocalList[tID] == anotherTransform)
            {
                towerBID = tID;
            }
        }

        // Target slot occupied: the two dictionary entries and the two models are swapped. For
        // example, tower 5 in slot A dropped on tower 7 in slot B ends with 5 in B and 7 in A.
        if(selectedTowerLocalList.ContainsValue(anotherTransform))
        {
            selectedTowerLocalList[towerAID] = anotherTransform;
            selectedTowerLocalList[towerBID] = aTransform;
            Transform ta = null;
            Transform tb = null;
            // The foreach keeps the last child, which is the tower model placed in the slot.
            foreach (Transform tran in aTransform)
            {
                ta = tran;
            }
            foreach (Transform tran in anotherTransform)
            {
                tb = tran;
            }

            // Reparenting keeps world position, so each model is then zeroed to sit at its new
            // slot's origin.
            ta.parent = anotherTransform;
            tb.parent = aTransform;
            ta.localPosition = Vector3.zero;
            tb.localPosition = Vector3.zero;
        }
        else 
        {
            // Target slot empty: the tower's mapping and its model move there, and the source slot
            // is left empty.
            selectedTowerLocalList[towerAID] = anotherTransform;
            Transform ta = null;
            foreach (Transform tran in aTransform)
            {
                ta = tran;
            }
            ta.parent = anotherTransform;
            ta.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 通过 拖动条 选取对于的模型
    /// </summary>
    /// <param name="tran"></param>
    /// <returns></returns>
    public AllyTower GetAllyTowerByTransform(Transform tran)
    {
        // Returns the template of the tower placed in this slot, or null when the slot is empty.
        foreach (int tID in selectedTowerLocalList.Keys)
        {
            if (selectedTowerLocalList[tID] == tran)
            {
                return allAllyTowerTemplate.GetAllyTowerByID(tID);
            }
        }
        return null;
    }

    #endregion

    #region 初始化

    /// <summary>
    /// 新手引导时只保留第一个槽的碰撞体
    /// </summary>
    void InitTutorials()
    {
        if (TempleData.Instance.IsFTUE)
        {
            // During the tutorial every child BoxCollider except the one on 3DModels1 is turned
            // off, so only the first slot takes input.
            BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider boxCollider in colliders)
            {
                boxCollider.enabled = boxCollider.gameObject.name.Equals("3DModels1");
            }
        }
    }

    /// <summary>
    /// 获取初始化视图
    /// </summary>
    void GetLinkViews()
    {
        isUnlockNewSlot = false;

        // PlayerPrefs.GetInt returns 0 for a missing key, so a player who never bought the slot
        // reads as locked. Any nonzero value unlocks it.
        int newslot = PlayerPrefs.GetInt(Const.NewAllyTowerSlot);
        if (newslot == 0)
        {
            isUnlockNewSlot = false;
        }
        else
        {
            isUnlockNewSlot = true;
        }

        // Shows either the buy button or the fourth slot, never both.
        buy4thAllyTowerButton.SetActive(!isUnlockNewSlot);
        newAllyTowerSlot.SetActive(isUnlockNewSlot);
    }

    /// <summary>
    /// 购买第四个AllyTower占位符 
    /// </summary>
    private void BuyNewAllyTowerSlot()
    {
        // Costs 100 gems. CostResource reports whether the gems could be paid.
        int buyNewSlotCost = 100;
        if (TempleData.Instance.CostResource(StoreType.Gem, buyNewSlotCost))
        {
            // The flag is saved at once, so GetLinkViews unlocks the slot the next time the screen
            // opens.
            PlayerPrefs.SetInt(Const.NewAllyTowerSlot, 1);
            this.isUnlockNewSlot = true;
            buy4thAllyTowerButton.SetActive(!isUnlockNewSlot);
            newAllyTowerSlot.SetActive(isUnlockNewSlot);
            // Sends an analytics event with payer status, the highest unlocked map level and the
            // cost. The try/catch only logs failures, so a logging error cannot undo the purchase.
            try
            {
                Dictionary<string, string> categoryParams = new Dictionary<string, string>();
                categoryParams.Add("st1", "ECO");
                categoryParams.Add("st2", "HC_SINK");
                categoryParams.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
                categoryParams.Add("l", (Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable).maxUnlockMapLevel.ToString());
                categoryParams.Add("v", buyNewSlotCost.ToString());
                string dataParams = "{\"eco_type\":\"BuySlot\"}";
                categoryParams.Add("data", dataParams);
                string name = "BuySlot";
                KontagentBinding.customEvent(name, categoryParams);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            if (popUpAnchor == null)
            {
                popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
            }
            // When the gems fall short, a dialog asks for more gems and a separate analytics click
            // event is sent.
            PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
            try
            {
                Dictionary<string, string> categoryParams = new Dictionary<string, string>();
                categoryParams.Add("st1", "IAP");
                categoryParams.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
                KontagentBinding.customEvent(this.GetType().Name, categoryParams);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
    }

    /// <summary>
    /// 初始化 已选 的 友军塔
    /// </summary>
    void InitAllyTower()
    {

        // The list is built in four passes. Passes one and two add default, then identified, tower
        // monsters whose collect count is above 0. Passes three and four add the ones with none
        // collected, so owned towers come first in the list.
        int[] defaultTowerIDs = DefaultData.defaultAllyTowerIDs;

        MonsterTable monsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);

        allAllyTowerTemplate = (AllyTowerTable)Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
        //遍历初始化 英雄的基础信息
        //英雄的 基本信息全部来源于其他相关的配置英雄定义表的信息是文本显示
        foreach (int tid in defaultTowerIDs)
        {
            // The table entry itself is updated with the monster's atlas, sprite, model and
            // collect count, so views built later read these values.
            AllyTower aTower = allAllyTowerTemplate.GetAllyTowerByID(tid);
            Monster m = monsterTable.GetMonsterByid(aTower.monsterID);

            if (m == null)
            {
                OutLog.Instance.LogError("monster == null,defaultTower.monsterID:" + aTower.monsterID);
                continue;
            }

            aTower.atlasName = m.atlasName;
            aTower.spriteName = m.spriteName;
            aTower.Num = m.collectNum;
            aTower.modelID = m.modelID;
            if (aTower.Num > 0)
            {
                allAllyTower.Add(aTower);
            }
        }

        // Monsters the player has identified. Only those of type TowerMonster that have an ally
        // tower entry are added.
        HashSet<int> identifyMonstersID = TempleData.Instance.GetAllIdentifyMonsters();
        if (identifyMonstersID == null)
        {
            OutLog.Instance.LogError("identifyMonstersID == null");
        }

        foreach (int mID in identifyMonstersID)
        {
            Monster m = monsterTable.GetMonsterByid(mID);
            if (m == null)
            {
                OutLog.Instance.LogError("monster == null identifyMonstersID" + mID);
                continue;
            }
            if (m.monsterType == MonsterType.TowerMonster)
            {
                AllyTower aTower = allAllyTowerTemplate.GetAllyTowerByMonsterID(mID);
                if (aTower == null)
                {
                    OutLog.Instance.LogError("allytower == null monsterid" + mID);
                    continue;
                }
                aTower.atlasName = m.atlasName;
                aTower.spriteName = m.spriteName;
                aTower.modelID = m.modelID;
                aTower.Num = m.collectNum;
                // Contains skips towers already added by the default pass, so a tower that is both
                // default and identified appears once.
                if(allAllyTower.Contains(aTower))
                {
                    Debug.LogWarning("contain ally Tower towerID" + aTower.towerID);
                }
                else if (aTower.Num > 0)
                {
                    allAllyTower.Add(aTower);
                }
            }
        }

        //最后添加不可用的  array[]和 list 排序不一样
        foreach (int tid in defaultTowerIDs)
        {
            AllyTower aTower = allAllyTowerTemplate.GetAllyTowerByID(tid);
            Monster m = monsterTable.GetMonsterByid(aTower.monsterID);

            if (m == null)
            {
                OutLog.Instance.LogError("monster == null,defaultTower.monsterID:" + aTower.monsterID);
                continue;
            }

            aTower.atlasName = m.atlasName;
            aTower.spriteName = m.spriteName;
            aTower.Num = m.collectNum;
            aTower.modelID = m.modelID;
            // Counts of 0 or below are added in this pass. The identified pass further down adds
            // only counts of exactly 0.
            if (aTower.Num <= 0)
            {
                allAllyTower.Add(aTower);
            }
        }

        foreach (int mID in identifyMonstersID)
        {
            Monster m = monsterTable.GetMonsterByid(mID);
            if (m == null)
            {
                OutLog.Instance.LogError("monster == null identifyMonstersID" + mID);
                continue;
            }
            if (m.monsterType == MonsterType.TowerMonster)
            {
                AllyTower aTower = allAllyTowerTemplate.GetAllyTowerByMonsterID(mID);
                if (aTower == null)
                {
                    OutLog.Instance.LogError("allytower == null monsterid" + mID);
                    continue;
                }
                aTower.atlasName = m.atlasName;
                aTower.spriteName = m.spriteName;
                aTower.modelID = m.modelID;
                aTower.Num = m.collectNum;
                if (allAllyTower.Contains(aTower))
                {
                    Debug.LogWarning("contain ally Tower towerID" + aTower.towerID);
                }
                else if (aTower.Num == 0)
                {
                    allAllyTower.Add(aTower);
                }
            }
        }

        // Restores saved choices from keys allytower0 to allytower2, or up to allytower3 when the
        // fourth slot is unlocked. A stored 0 means the slot was empty.
        int widthNume = 3;
        if (isUnlockNewSlot)
        {
            widthNume = 4;
        }
        for (int index = 0; index < widthNume; ++index)
        {
            int tid = PlayerPrefs.GetInt("allytower" + index);
            if (tid != 0)
            {
                foreach (AllyTower aTower in allAllyTower)
                {
                    if (aTower.towerID == tid)
                    {
                        Monster m = monsterTable.GetMonsterByid(aTower.monsterID);
                        if (m == null)
                        {
                            OutLog.Instance.LogError("monster == null, aTower.monsterID" + aTower.monsterID);
                            // A missing monster stops restoring the remaining saved slots, not
                            // just this one.
                            return;
                        }
                        if (m.collectNum > 0)
                        {
                            // Only towers still collected are restored. OnlyShowInfo puts each in
                            // the first free slot, so saved slot positions are filled in restore
                            // order.
                            selectTowersID.Add(tid);
                            OnlyShowInfo(aTower);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初始化视图
    /// </summary>
    void InitViews()
    {
        AllyTower firstTower = null;
        int index = 0;
        // The views array matches allAllyTower in length and order.
        allyTowerViews = new AllyTowerView[allAllyTower.Count];
        foreach (AllyTower aTower in allAllyTower)
        {
            // Tower 20100 is the tower whose info the panel shows when the screen opens.
            if (aTower.towerID == 20100)
            {
                firstTower = aTower;
            }
            allyTowerViews[index] = InitAllyTowerView(aTower);
            index++;
        }
        //强制 列表排序
        ListGrid.GetComponent<UIGrid>().repositionNow = true;

        // Marks the list views for the IDs restored by InitAllyTower.
        ReLoadSelectSign();

        //默认展示第一个塔的信息
        ShowAllyTowerInfo(firstTower);
    }

    /// <summary>
    /// 初始化视图
    /// </summary>
    AllyTowerView InitAllyTowerView(AllyTower aTower)
    {
        GameObject viewG = Instantiate(Resources.Load(Const.TempleContantsProfabPath + Const.allyTowerTemplateName)) as GameObject;
        // Setting the parent keeps world scale, so local position and scale are reset to fit under
        // the grid.
        viewG.transform.parent = ListGrid;
        viewG.transform.localPosition = Vector3.zero;
        viewG.transform.localScale = new Vector3(1, 1, 1);
        AllyTowerView view = viewG.GetComponent<AllyTowerView>();
        view.SetAllyTower(aTower);
        return view;
    }
    #endregion

    void LoadLevel(string levelName)
    {
        // Level names starting with cutescene load directly. Others load behind a loading view
        // that is pushed as a popup. Both paths close two popup views first.
        if (levelName.StartsWith("cutescene"))
        {
            Application.LoadLevel(levelName);
            PopupLayer.Instance.ClosePopupModelView();
            PopupLayer.Instance.ClosePopupModelView();
        }
        else
        {
            GameObject loadingInstantiate = Instantiate(Resources.Load(Const.LoadingPath + Const.LoadingName)) as GameObject;
            LoadingView loadingView = loadingInstantiate.GetComponent<LoadingView>();

            loadingView.LoadLevelbyName(levelName);
            PopupLayer.Instance.ClosePopupModelView();
            PopupLayer.Instance.ClosePopupModelView();

            PopupLayer.Instance.PopupModelView(loadingInstantiate.transform);
        }
    }
    
    IEnumerator DoEnterGamePlay()
    {
        UICamera uc = UICamera.mainCamera.GetComponent<UICamera>();
        // Input on the UI camera is off for 0.5 seconds while the energy fly effect plays, then
        // set back to what it was before.
        bool touchEnable = uc.useTouch;
        bool mouseEnable = uc.useMouse;
        uc.useTouch = false;
        uc.useMouse = false;
        
        obj_FlyEnergy.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        
        uc.useTouch = touchEnable ? true : false;
        uc.useMouse = mouseEnable ? true : false;
        // The tower config is loaded before the selected level starts to load.
        WorldMapController.LoadTowerConfig();
        LoadLevel(LevelEntryPanelController.selectLevel);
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
            string currency = string.Format("{{\"coin\":{0}, \"gem\":{1}}}",
                TempleData.Instance.GetCoins(), TempleData.Instance.GetGems()
                );
            // Lists four ally IDs, with -1 in the fourth place when three or fewer are configured.
            string allies = string.Format("[{0}, {1}, {2}, {3}]",
                AllyTowerConfiger.AllyTowers[0], AllyTowerConfiger.AllyTowers[1], AllyTowerConfiger.AllyTowers[2],
                AllyTowerConfiger.AllyTowers.Count <= 3 ? -1 : AllyTowerConfiger.AllyTowers[3]);
            string equipments = string.Empty;
            // Builds JSON such as {"latest_map_id":5,"currency":{"coin":300,
            // "gem":20},"allies":[1, 2, 3, -1]}. Doubled braces are literal braces in
            // string.Format.
            string dataJson = string.Format("{{{0},\"{1}\":{2},\"{3}\":{4}}}",
                latest_map_idString, "currency", currency, "allies", allies
                );
            optionalParams.Add("data", dataJson);
            KontagentBinding.customEvent(name, optionalParams);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    void CloseButton(GameObject button)
    {
        if (button.name == "EnterGameButton")
        {
            // When EnergyUse returns false, the energy refill dialog opens instead of the level
            // starting.
            if (!EnergyManager.Instance.EnergyUse())
            {
                UICamera parentsCamera = NGUITools.FindInParents<UICamera>(this.gameObject);
                EnergyManager.Instance.ShowEnergyRefill(parentsCamera, false);
            }
            else
            {
                StartCoroutine(DoEnterGamePlay());
            }
        }
        else if (button.name == "BackButton")
        {
            PopupLayer.Instance.ClosePopupModelView();
        }
        else if (button.name == "CloseButton")
        {
            PopupLayer.Instance.CloseAllModelViews();
        }
    }

    void ButtonClick(GameObject button)
    {
        AllyTowerView view = button.GetComponent<AllyTowerView>();
        AllyTower aTower = view.GetTower();

        if (aTower == null)
        {
            return;
        }

        // Slot limit is 3, or 4 once the extra slot is unlocked.
        int slotNum = 3;
        if (isUnlockNewSlot)
        {
            slotNum = 4;
        }

        // A list view can be selected only for a default tower or one with a collect count above
        // 0. The tower must not already be placed and a free slot must remain; otherwise the click
        // does nothing.
        if (DefaultData.isDefaultAllyTower(aTower.towerID) || aTower.Num > 0)
        {
            if (selectedTowerLocalList.Count >= slotNum)
            {
            }
            else if (selectedTowerLocalList.ContainsKey(aTower.towerID))
            {
            }
            else
            {
                view.SelectTower();
            }

        }
    }

    /// <summary>
    /// 为一个具体的塔-塔槽设置 友军塔
    /// </summary>
    /// <param name="slot"></param>
    public void SetAllyTowerToSlot(AllyTowerView clickTowerView, Transform slot)
    {
        Debug.LogWarning("SetAllyTowerToSlot");
        AllyTower aTower = clickTowerView.GetTower();
        if (aTower == null)
        {
            return;
        }
        if (DefaultData.isDefaultAllyTower(aTower.towerID) || aTower.Num > 0)
        {
            // A tower that is already placed cannot be placed a second time.
            if (!selectedTowerLocalList.ContainsKey(aTower.towerID))
            {
                if (!selectedTowerLocalList.ContainsValue(slot))
                {
                    //正对槽添加选择战士
                    SelectedAndShowInfo(aTower, slot);

                }
                else
                {
                    // An occupied slot is cleared first, which also saves and refreshes the marks,
                    // so the slot never holds two models.
                    DeSelectTower(slot);
                    SelectedAndShowInfo(aTower, slot);
                }
                // The view is marked selected only when a tower was actually placed.
                clickTowerView.SelectTower();
            }
        }
    }


    /// <summary>
    /// 使用默认 战士设置
    /// </summary>
    /// <param name="aTower"></param>
    private void OnlyShowInfo(AllyTower aTower)
    {
        //find a empty 
        ////给出model展示出来
        try
        {
            // Restores a tower into the first slot in towerMondelList that has no tower. Unlike
            // SelectedAndShowInfo it plays no sound, does not touch selectTowersID and does not
            // save, because InitAllyTower handles the ID itself.
            foreach (Transform towerSlot in towerMondelList)
            {
                if (!selectedTowerLocalList.ContainsValue(towerSlot))
                {

                    Transform prefabs = UnitManager.GetModelPrefabeOfUnit(aTower.modelID);

                    if (prefabs == null)
                    {
                        OutLog.Instance.LogError("model == null ally tower modelID  " + aTower.modelID);
                        return;
                    }
                    Transform model = Instantiate(prefabs) as Transform;

                    model.parent = towerSlot;
                    // The model is shown at 1.2 times the scale given by the model scale table and
                    // rotated 270 degrees on x to face the camera.
                    model.localScale = 1.2f * (Configurations.Instance.GetTabelByTabelType(ConfigType.ModelScaleTable) as ModelScaleTable).GetModelScaleByTableID(aTower.modelID);

                    model.localRotation = Quaternion.Euler(270, 0, 0);
                    model.localPosition = new Vector3(0, 0, 0);

                    // Dictionary.Add throws on a duplicate key, and callers only reach this for
                    // IDs not yet placed. Any exception is caught below and logged.
                    selectedTowerLocalList.Add(aTower.towerID, towerSlot);

                    model.GetComponent<Animation>().Play("idle");
                    return;
                }
            }
        }
        catch (Exception e)
        {
            OutLog.Instance.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 给相应的槽赋值 战士 ： 1-选中槽 2-添加key到已选集合 3-设置信息展示
    /// </summary>
    /// <param name="aTower"></param>
    /// <param name="towerSlot"></param>
    private void SelectedAndShowInfo(AllyTower aTower, Transform towerSlot)
    {
        int index = 0;
        // A null slot takes a free one. Because the loop keeps overwriting, the last free slot in
        // towerMondelList is used.
        if (towerSlot == null)
        {
            foreach (Transform ts in towerMondelList)
            {
                if (!selectedTowerLocalList.ContainsValue(ts))
                {
                    towerSlot = ts;
                }
                index++;

            }
        }
        
        Transform prefabs = UnitManager.GetModelPrefabeOfUnit(aTower.modelID);

        if (prefabs == null)
        {
            OutLog.Instance.LogError("model == null ally tower modelID  " + aTower.modelID);
        }
        AudioManager.Instance.Play("UI_AllyPage_Config_Up", false);
        Transform model = Instantiate(prefabs) as Transform;
        // The model is put on the UI layer. OnlyShowInfo leaves this step out.
        model.gameObject.layer = (int)ObjectLayer.UI;

        model.parent = towerSlot;
        model.localScale = 1.2f * (Configurations.Instance.GetTabelByTabelType(ConfigType.ModelScaleTable) as ModelScaleTable).GetModelScaleByTableID(aTower.modelID);

        model.localRotation = Quaternion.Euler(270, 0, 0);
        model.localPosition = new Vector3(0, 0, 0);

        // Adds the tower to both the slot map and the selected ID set, then saves. Callers make
        // sure the ID is not yet a key.
        selectedTowerLocalList.Add(aTower.towerID, towerSlot);
        selectTowersID.Add(aTower.towerID);

        model.GetComponent<Animation>().Play("idle");

        SaveTowers();
    }

    /// <summary>
    /// 取消一个战士的选择  主要用在：1-切换槽 2-等级不够 3-取消选择对应方格 
    /// </summary>
    /// <param name="towerGO"></param>
    private void DeSelectTower(GameObject towerGO)
    {
        Transform towerTran = null;
        // Uses the first child of the clicked object's grandparent whose name starts with 3DModels
        // as the slot.
        foreach (Transform ts in towerGO.transform.parent.parent)
        {
            if (ts.name.StartsWith("3DModels"))
            {
                towerTran = ts;
                break;
            }
        }
        DeSelectTower(towerTran);
    }

    public void DeSelectTower(Transform towerTran)
    {
        // The sound plays even when the slot is empty.
        AudioManager.Instance.Play("UI_AllyPage_Config_Down", false);
        // Only an occupied slot loses its tower ID from both collections and has its model
        // children destroyed.
        if (selectedTowerLocalList.ContainsValue(towerTran))
        {
            int tid = 0;
            foreach (int tID in selectedTowerLocalList.Keys)
            {
                if (selectedTowerLocalList[tID] == towerTran)
                {
                    tid = tID;
                    break;
                }
            }
            selectTowersID.Remove(tid);
            selectedTowerLocalList.Remove(tid);
            foreach (Transform moduleTran in towerTran)
            {

                Destroy(moduleTran.gameObject);
            }
        }
        // Refreshing the marks and saving also happen for an empty slot.
        ReLoadSelectSign();

        SaveTowers();
    }

    /// <summary>
    /// 保存已选择战士的id 到 setting
    /// </summary>
    private void SaveTowers()
    {
        // Writes the placed IDs to allytower0 and up in the dictionary's enumeration order. For
        // example, two placed towers fill allytower0 and allytower1, and allytower2 and allytower3
        // are set to 0.
        int index = 0;

        foreach (int tid in selectedTowerLocalList.Keys)
        {
            PlayerPrefs.SetInt("allytower" + index, tid);

            OutLog.Instance.Log("save tower id " + tid);
            index++;
        }

        // Clears up to key allytower3 so no stale ID is left behind when fewer towers are placed.
        for (; index < 4; index++)
        {
            PlayerPrefs.SetInt("allytower" + index, 0);
        }
    }

    /// <summary>
    /// 重新加载选择Sign
    /// </summary>
    void ReLoadSelectSign()
    {
        // Each view decides its own selection mark from the shared ID set.
        foreach (AllyTowerView aTowerV in allyTowerViews)
        {
            aTowerV.IsSelect(selectTowersID);
        }
    }

    private void DelegateOldContent()
    {
        Destroy(gameObject);
    }
}
