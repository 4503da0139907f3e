/*
 * Drives the monster catalogue screen. It fills a grid of three-monster cells, ordering monsters
 * the player has identified ahead of the rest, and shows the selected monster's stats, symbols and
 * a rotatable 3D model. Start wires the model's click and drag, loads the config tables, and
 * builds the grid. Selecting a cell rebuilds the detail panel; the panel branches on monster type
 * to show ally-tower, transformation, boss or plain information. Get and buy actions change
 * collect counts or the compound flag and write them to the database through OpenDB/CloseDB pairs.
 * Gem purchases pass through a confirmation dialog that calls back into BuyIt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MonsterViewController : MonoBehaviour
{
    public Transform modelParent;
    public UIGrid monsterGrid;

    /// <summary>
    /// Row cells found under this object; each row holds three monster slots.
    /// </summary>
    private MonsterCellView[] monsterCellViewList;
    /// <summary>
    /// Monster table contents keyed by monster ID; SortAllMonsterDic rebuilds it in display order.
    /// </summary>
    private Dictionary<int, Monster> allMonster;
    private AllyTowerTable allyTowerTable;

    private TransformTable transformTable;
    /// <summary>
    /// Guards the child-cell lookup so it runs once, even though the table lookups above it run on
    /// every call.
    /// </summary>
    private bool hasGetLink = false;
    public MonsterView selectedMonsterView;

    public UILabel name;
    public UILabel description;
    public UILabel remander;

    public UISprite hpIconSprite;
    public UISprite hpSlotASprite;
    public UISprite hpSlotBSprite;
    public UISprite dmgIconSprite;
    public UISprite dmgSlotASprite;
    public UISprite dmgSlotBsprite;
    public UISprite spdIconSprite;
    public UISprite typeIconSprite;

    public UILabel hpValueLabel;
    public UILabel dmgValueLabel;
    public UILabel spdValueLabel;
    public UILabel typeValueLabel;

    public UILabel costGemsLabel;
    public UISprite buyButtonBg;
    public UILabel buyText;

    public GameObject GetItButton;
    public UISprite costTypeSprite;
    public UILabel costLabel;
    public GameObject popUpAnchor;

    public GameObject symbo_ally;
    public UISprite numBGSprite;
    public UILabel symbo_allyLabel;
    public UILabel YouOwn;

    /// <summary>
    /// Collider that receives taps and drags on the displayed model.
    /// </summary>
    [SerializeField]
    private GameObject gobj_ModelCollider;

    private CharacterAnimTable animTable;
    private Transform modelchangerotate;
    private Animation modeAnimation;

    public UISprite sprite_CostIcon;


    public Symbol_PopupCtrl csSymbolInfoDlg;
    public Symbol_IconCtrl[] csSymbolIcons;

    /// <summary>
    /// During the first-time tutorial, turns off the scroll view so the list cannot be scrolled.
    /// </summary>
    void GetLink()
    {
        if (TempleData.Instance.IsFTUE)
        {
            UIScrollView uisv = GetComponentInChildren<UIScrollView>();
            uisv.enabled = false;
        }
        allyTowerTable =(AllyTowerTable) Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable);
        transformTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
        allMonster = ((MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable)).GetAllMonster();
        if (hasGetLink)
        {
            return;
        }
        monsterCellViewList =(MonsterCellView[])GetComponentsInChildren<MonsterCellView>();
        hasGetLink = true;

    }

    void BuyAllyTowe() 
    { 
    }

    /// <summary>
    /// Lays visible monsters out three per row, then hides every slot left over.
    /// </summary>
    void InitView()
    {

        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.CloseDB();
        SortAllMonsterDic();
        int j = 0;
        foreach (int k in allMonster.Keys)
        {
            Monster temp = allMonster[k];
            // Monsters of type CannotBeSeen take no slot, so j counts only the ones actually
            // placed.
            if (temp.monsterType == MonsterType.CannotBeSeen)
            {
                continue;
            }

            // Slot position comes from the running count. For example, j = 7 gives row 7 / 3 = 2
            // and position 7 % 3 = 1.
            int rowIndex = j / 3;
            int rowOffest = j % 3;
            monsterCellViewList[rowIndex].InitMonsterView(rowOffest,0,temp);
            j++;
        }
        // Continues from the first empty slot to the last slot of the last row (Length * 3) and
        // hides each one.
        for (; j < monsterCellViewList.Length * 3; j++)
        {
            int rowIndex = j / 3;
            int rowOffest = j % 3;

            // An error while hiding is logged and ends the loop, so the remaining slots stay as
            // they were.
            try
            {
                monsterCellViewList[rowIndex].HideView(rowOffest);
            }
            catch (Exception e)
            {
                OutLog.Instance.LogError(e.ToString());
                break;
            }
        }
    }

    /// <summary>
    /// Splits monsters into identified (or Pig type, always counted as identified) and
    /// unidentified, orders the identified ones, then refills allMonster with the identified
    /// entries first, followed by the rest. IDs and monsters live in parallel lists, so every swap
    /// must move both at the same index.
    /// </summary>
    void SortAllMonsterDic()
    {
        List<int> onlyCanSeeMonsterIDsList=new List<int>();
        List<Monster> onlyCanSeeMonsterList= new List<Monster>();
        List<int> canNotseeMonsterIDsList=new List<int>();
        List<Monster> canNotseeMonsterList= new List<Monster>();
        
        foreach (int monsterID in allMonster.Keys)
        {
            Monster temp = allMonster[monsterID];
            if(TempleData.Instance.HasIdentifyTheMonster(temp.monsterID)||temp.monsterType==MonsterType.Pig)
            {
                onlyCanSeeMonsterIDsList.Add(monsterID);
                onlyCanSeeMonsterList.Add(temp);
            }else
            {
                canNotseeMonsterIDsList.Add(monsterID);
                canNotseeMonsterList.Add(temp);
            }
        }
        
        Monster tempMonster;
        int tempKey;
        // Finds the run of neighbouring entries that share entry i's rarity and sorts only that
        // run. Rarity groups are not merged with each other.
        for (int i = 0; i < onlyCanSeeMonsterList.Count; i++)
        {
            int begin = i; 
            int end = i;
            for (int j = i+1; j < onlyCanSeeMonsterList.Count;j++) 
            { 
                if (onlyCanSeeMonsterList[i].Rarity != onlyCanSeeMonsterList[j].Rarity)
                {
                    // On a rarity change, i is set to j-1 so the outer loop's i++ starts the next
                    // run at j.
                    i = j-1; 
                    break;
                }
                else
                {
                    end = j;
                    i = j;
                } 
            } 
            
            // Exchange sort within the run, by monster ID from highest to lowest. For example, IDs
            // 4, 9, 6 of equal rarity become 9, 6, 4.
            for (int l = begin; l <= end; l++) 
            { 
                for (int m = l + 1; m <= end; m++) 
                { 
                    if (onlyCanSeeMonsterList[l].monsterID < onlyCanSeeMonsterList[m].monsterID) 
                    { 
                        tempMonster = onlyCanSeeMonsterList[l]; 
                        onlyCanSeeMonsterList[l] = onlyCanSeeMonsterList[m]; 
                        onlyCanSeeMonsterList[m] = tempMonster; 
                        tempKey = onlyCanSeeMonsterIDsList[l]; 
                        onlyCanSeeMonsterIDsList[l] = onlyCanSeeMonsterIDsList[m]; 
                        onlyCanSeeMonsterIDsList[m] = tempKey; 
                    } 
                } 
            }
        }
        
            // Clearing and re-adding keeps the same dictionary instance, with the identified
            // entries added before the unidentified ones.
            allMonster.Clear();
            
            for (int i = 0; i < onlyCanSeeMonsterList.Count; i++)
            {
                allMonster.Add(onlyCanSeeMonsterIDsList[i],onlyCanSeeMonsterList[i]);                
            }
            for (int i = 0; i < canNotseeMonsterList.Count; i++)
            {
                allMonster.Add(canNotseeMonsterIDsList[i],canNotseeMonsterList[i]);
            }
    } 

    /// <summary>
    /// The config tables must be loaded before InitView, which reads allMonster and the cell list.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(gobj_ModelCollider).onClick = OnModelClick;
        UIEventListener.Get(gobj_ModelCollider).onDrag = OnModelDrag;

        animTable =(CharacterAnimTable) Configurations.Instance.GetTabelByTabelType(ConfigType.CharacterAnimTable);
        GetLink();
        InitView();

        foreach (Symbol_IconCtrl op in csSymbolIcons)
        {
            op.onSymbolPress = OnSymbolIconPress;
        }
    }

    void Update()
    {
    }

   
    /// <summary>
    /// Starts a random delay before a special animation when none is pending, and returns to idle
    /// once the current clip stops.
    /// </summary>
    private void PlaySpecialAnimation()
    {
        if (modeAnimation == null)
        {
            return;
        }
        if (!isPlayingSpecialAnimation && modeAnimation != null)
        {
            // Integer Random.Range excludes its upper bound, so the first delay is 2 to 4 seconds
            // and later ones are 6 to 11.
            float time = isFirstSpecialAnimation ? UnityEngine.Random.Range(2, 5) : UnityEngine.Random.Range(6, 12);
            isFirstSpecialAnimation = false;
            StartCoroutine(playSAnimation(time));
            isPlayingSpecialAnimation = true;
        }

        if (!modeAnimation.isPlaying)
        {
            modeAnimation.CrossFade("idle", 0.2f);
            isPlayingSpecialAnimation = false;
        }
    }

    /// <summary>
    /// Set while a delayed special animation is pending; cleared when the model returns to idle or
    /// a new model is loaded.
    /// </summary>
    private bool isPlayingSpecialAnimation = false;
    /// <summary>
    /// Set by the gem confirmation callback so that the following BuyIt call actually spends the
    /// gems.
    /// </summary>
    private bool isGemConfirmed = false;
    private bool isFirstSpecialAnimation = true;
    private IEnumerator playSAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        if (modeAnimation != null && isPlayingSpecialAnimation)
        {
        }
    }

    /// <summary>
    /// Grid cell click: fills the detail panel, then tells the cell which monster is current.
    /// </summary>
    void MonsterButtonClick(GameObject monsterGO)
    {
        MonsterView monsterView = monsterGO.GetComponent<MonsterView>();
        RefreshMonsterData(monsterView);
        monsterView.getcurrentmonster(monsterView.currentmonsterID);

    }
    /// <summary>
    /// A click on a cell with no monster, or on the cell already selected, leaves the panel as it
    /// is.
    /// </summary>
    public void RefreshMonsterData(MonsterView monsterView)
    {
        Monster monster = monsterView.GetMonster();
        if (monster == null)
        {
            return;
        }
        if (selectedMonsterView == monsterView)
        {
            return;
        }
        // Clears the old highlight before moving the selection to the new cell.
        if (selectedMonsterView != null)
        {
            selectedMonsterView.SetIsSelected(false);
        }
        selectedMonsterView = monsterView;
        selectedMonsterView.SetIsSelected(true);
        DataBaseManager.instance.OpenDB();
        // Removes the previous model before a new one is added under the same parent.
        foreach (Transform trans in modelParent)
        {
            Destroy(trans.gameObject);
        }

        name.text = TextLocalization.GetText(monster.name);
        description.text = TextLocalization.GetText(monster.Description);

        // Each stat icon is shown or hidden on its own, depending on whether the monster defines
        // that symbol.
        SetSymbols(hpIconSprite, monster.HP_Symbols);
        SetSymbols(hpSlotASprite, monster.HP_SlotA_Symbols);
        SetSymbols(hpSlotBSprite, monster.HP_SlotB_Symbols);
        SetSymbols(dmgIconSprite, monster.Dmg_Symbols);
        SetSymbols(dmgSlotASprite, monster.Dmg_SlotA_Symbols);
        SetSymbols(dmgSlotBsprite, monster.Dmg_SlotB_Symbols);
        SetSymbols(spdIconSprite, monster.Spd_Icon_Symbols);
        SetSymbols(typeIconSprite, monster.Type_Icon_Symbols);

        

        hpValueLabel.text = monster.HP_Value;
        dmgValueLabel.text = monster.Dmg_Value;
        spdValueLabel.text = TextLocalization.GetText(monster.Spd_Value);
        typeValueLabel.text = TextLocalization.GetText(monster.Type_Value);

        // Each monster type sets its own visibility for the ally badge, owned-count background,
        // "You own" label and Get button. Branches that leave a widget untouched keep whatever the
        // previously selected monster set.
        if (monster.monsterType == MonsterType.TowerMonster)
        {
            symbo_ally.SetActive(true);
            symbo_ally.GetComponent<UISprite>().spriteName = "hero-img32";
            InitAllyTowerMonsterInfo(monsterView);
            numBGSprite.enabled = true;
            symbo_allyLabel.enabled = true;
            YouOwn.enabled = true;
            symbo_allyLabel.text = TextLocalization.GetText("UI_Ally_Desc_Ally_String");
        }
        else if (monster.monsterType == MonsterType.TransformMonster)
        {
            symbo_ally.SetActive(true);
            symbo_ally.GetComponent<UISprite>().spriteName = "hero-img31";
            InitTransformMonsterInfo(monsterView);

            numBGSprite.enabled = true;
            symbo_allyLabel.enabled = true;
            YouOwn.enabled = false;
            symbo_allyLabel.text = TextLocalization.GetText("UI_Ally_Desc_Transformation_String");

            // The transformation branch switches the count background off again, after enabling it
            // a few lines earlier.
            numBGSprite.enabled = false;
            remander.text = string.Empty;
            GetItButton.SetActive(false);
        }
        else if (monster.monsterType == MonsterType.Pig)
        {
            symbo_ally.SetActive(false);
            GetItButton.SetActive(false);
            YouOwn.enabled = false;

            remander.text = string.Empty;
            numBGSprite.enabled = false;

            symbo_allyLabel.enabled = false;
        }
        else if (monster.monsterType == MonsterType.HeroMonster)
        {
            symbo_ally.SetActive(true);
            symbo_ally.GetComponent<UISprite>().spriteName = "hero-img99";
            GetItButton.SetActive(false);
            YouOwn.enabled = false;
            numBGSprite.enabled = false;
            remander.text = string.Empty;

            symbo_allyLabel.enabled = true;
            symbo_allyLabel.text = TextLocalization.GetText("UI_Ally_Desc_Boss_String");
        }
        else if (monster.monsterType == MonsterType.OnlySee)
        {
            symbo_ally.SetActive(false);
            GetItButton.SetActive(false);
            YouOwn.enabled = false;
            numBGSprite.enabled = false;
            remander.text = string.Empty;
            symbo_allyLabel.enabled = false;
        }
        else
        {
            numBGSprite.enabled = false;
            symbo_ally.SetActive(false);
            YouOwn.enabled = false;

            symbo_allyLabel.enabled = false;
        }

        

        // When no model prefab exists for the ID, the error is logged and the old model stays
        // removed, so the stage is left empty.
        Transform model = UnitManager.GetModelPrefabeOfUnit(monster.modelID);

        if (model == null)
        {
            OutLog.Instance.LogError("model == null monster.modelID  " + monster.modelID);
        }
        else
        {
            // The new model is parented, scaled from ModelScaleTable, centred, set to idle and
            // tilted to 270 degrees on X. It is also stored for the drag and click handlers.
            Transform modelGO =(Transform)Instantiate(model) as Transform;
            
            modelGO.parent = modelParent;
            modelchangerotate = modelGO;
            modelGO.localScale = ((ModelScaleTable)Configurations.Instance.GetTabelByTabelType(ConfigType.ModelScaleTable)).GetModelScaleByTableID(monster.modelID);
            modelGO.localPosition = new Vector3(0, 0, 0);
            modelGO.GetComponent<Animation>().Play("idle");
            modeAnimation = modelGO.GetComponent<Animation>();
            isPlayingSpecialAnimation = false;
            modelGO.localRotation = Quaternion.Euler(270, 0, 0);
        }
    }
    
    /// <summary>
    /// A null symbol or an SID of -1 means the monster has no such symbol, so the sprite is hidden.
    /// Otherwise the atlas is loaded from Resources under Const.AtlasPath, and the icon is chosen
    /// by name.
    /// </summary>
    private void SetSymbols(UISprite sprite, Symbols sym)
    {
        if (sym == null || sym.SID == -1)
        {
            sprite.enabled = false;
            return;
        }
        sprite.enabled = true;
        sprite.atlas = Resources.Load(Const.AtlasPath + sym.Atlas, typeof(UIAtlas)) as UIAtlas;
        sprite.spriteName = sym.IconName;
        
    }
    
    /// <summary>
    /// Shows the owned count, the buy label and the price for an ally tower. If no tower is
    /// configured for the monster, the price fields keep their previous values.
    /// </summary>
    private void InitAllyTowerMonsterInfo(MonsterView monsterView)
    {
        Monster monster = monsterView.GetMonster();

        remander.text = monster.collectNum.ToString();
        if (TempleData.Instance.IsFTUE)
        {
        }
        buyText.text = TextLocalization.GetText("UI_Ally_Btn_Buy_String");
        AllyTower allyTower = allyTowerTable.GetAllyTowerByMonsterID(monster.monsterID);
        if (allyTower == null)
        {
            OutLog.Instance.LogError("allyTower == null,monster id " + monster.monsterID);
            return;
        }
        int cost = allyTower.costNum;
        costLabel.text = cost.ToString();
        GetItButton.SetActive(false);

        // costType is compared with the enum name as a string; anything other than "Coin" shows
        // the gem icon.
        if (allyTower.costType == StoreType.Coin.ToString())
        { sprite_CostIcon.spriteName = "mapcoin"; }
        else
        { sprite_CostIcon.spriteName = "mapgem"; }
    }

    /// <summary>
    /// Shows either the compounded state or progress as "collected / needed". The Get button is
    /// enabled only when the collected count reaches the needed count.
    /// </summary>
    private void InitTransformMonsterInfo(MonsterView monsterView)
    {
        Monster monster = monsterView.GetMonster();

        TransFormTemplate transform = transformTable.GetTransformMonsterID(monster.monsterID);
        if (transform == null)
        {
            OutLog.Instance.LogError("tran == null monster id :"+monster.monsterID);
            return;
        }

        if (transform.isCompounded)
        {
            remander.text = "Had Compound";
            GetItButton.SetActive(false);
        }
        else
        {
            int allenemiespawned = 0;

            
            remander.text = string.Format("{0} / {1}", monster.collectNum, allenemiespawned);
            if (allenemiespawned <= monster.collectNum)
            {
                GetItButton.SetActive(true);
            }
            else
            {
                costTypeSprite.spriteName = "temple-img20";
                buyButtonBg.spriteName = "hero-buttom03";
                buyText.text = "Collected now";
                GetItButton.SetActive(false);
            }

        }
    }

    /// <summary>
    /// For an ally tower, adds one to the in-memory count and records one collected copy in the
    /// database. For a transformation, marks the template compounded and saves that.
    /// </summary>
    private void GitIt()
    {
        Monster monster = selectedMonsterView.GetMonster();
        if (monster.monsterType == MonsterType.TowerMonster)
        {
            monster.collectNum += 1;

            Dictionary<int, int> collectdMonster = new Dictionary<int, int>();

            collectdMonster.Add(monster.monsterID, 1);

            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.CollectedMonster(collectdMonster);
            DataBaseManager.instance.CloseDB();
            remander.text =monster.collectNum.ToString();
        }
        else if (monster.monsterType == MonsterType.TransformMonster)
        {
            TransFormTemplate transform= transformTable.GetTransformMonsterID(monster.monsterID);
            if (transform == null)
            {
                OutLog.Instance.LogError("tran == null");
                return;
            }

            transform.isCompounded = true;
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.CompoundTransform(transform.id);
            DataBaseManager.instance.CloseDB();
            remander.text = "had compound";

            
        }
    }

    /// <summary>
    /// Ally towers are bought with gems or coins according to their config; transformations cost a
    /// fixed 10 gems and are marked compounded when paid for. A shortfall opens the
    /// not-enough-resource dialog.
    /// </summary>
    private void BuyIt()
    {
        Monster monster = selectedMonsterView.GetMonster();

        if (monster.monsterType == MonsterType.TowerMonster)
        {
            AllyTower allyTower = allyTowerTable.GetAllyTowerByMonsterID(monster.monsterID);
           
            int cost = allyTower.costNum;


            // Gem purchases need two passes through this method: the first shows a confirmation
            // dialog, and OnCostGemConfirm sets isGemConfirmed and calls BuyIt again to spend.
            if (allyTower.costType == StoreType.Gem.ToString())
            {
                if (TempleData.Instance.IsEnoughResource(StoreType.Gem, cost))
                {
                    if (isGemConfirmed)
                    {
                        // The flag is cleared before spending, so each confirmation pays for one
                        // purchase only.
                        isGemConfirmed = false;
                        TempleData.Instance.CostResource(StoreType.Gem, allyTower.costNum);
                        allyTower.Num++;
                        monster.collectNum++;

                        Dictionary<int, int> collectdMonster = new Dictionary<int, int>();

                        collectdMonster.Add(monster.monsterID, 1);

                        DataBaseManager.instance.OpenDB();
                        DataBaseManager.instance.CollectedMonster(collectdMonster);
                        DataBaseManager.instance.CloseDB();
                        selectedMonsterView.RefreshNum();
                        remander.text = monster.collectNum.ToString();
                    }
                    else
                    {
                        Popup_UseGemConfirmDlg.PopupDialog(cost, "purchase it", OnCostGemConfirm);
                    }
                }
                else
                {
                    if (popUpAnchor == null)
                    {
                        popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
                    }
                    PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
                }
            }
            else
            {
                // For coins, CostResource both checks the balance and deducts it; true means the
                // payment went through.
                if (TempleData.Instance.CostResource(StoreType.Coin, cost))
                {
                    monster.collectNum++;

                    Dictionary<int, int> collectdMonster = new Dictionary<int, int>();

                    collectdMonster.Add(monster.monsterID, 1);

                    DataBaseManager.instance.OpenDB();
                    DataBaseManager.instance.CollectedMonster(collectdMonster);
                    DataBaseManager.instance.CloseDB();
                    selectedMonsterView.RefreshNum();
                    remander.text = monster.collectNum.ToString();
                }
                else
                {
                    if (popUpAnchor == null)
                    {
                        popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
                    }
                    PopupNotEnoughDialog.ShowDialog(ResourceType.Coin, null);
                     
                }

            }
        }
        else if (monster.monsterType == MonsterType.TransformMonster)
        {
            TransFormTemplate transform = transformTable.GetTransformMonsterID(monster.monsterID);
            if (transform == null)
            {
                OutLog.Instance.LogError("tran == null");
                return;
            }
            OutLog.Instance.Log("TransFormTemplate no cost"+transform.ToString());
          
            int cost = 10;
            if (TempleData.Instance.CostResource(StoreType.Gem, cost))
            {
                transform.isCompounded= true ;
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.CompoundTransform(transform.id);
                DataBaseManager.instance.CloseDB();
                remander.text = "had compound";
            }
            else
            {
                if (popUpAnchor == null)
                {
                    popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
                }
                // Besides the not-enough dialog, the store view prefab is created, and an IAP
                // click event is sent. Analytics failures are logged and do not stop the flow.
                GameObject storeGO = (GameObject)Instantiate(Resources.Load(Const.StorePath + Const.StoreViewName)) as GameObject;
                PopupNotEnoughDialog.ShowDialog(ResourceType.Gem,null);

                try
                {
                    Dictionary<string, string> paraCollection=new Dictionary<string,string>();

                    paraCollection.Add("st1","IAP" );
                    paraCollection.Add( "st2","IAP_ADD_CURRENCY_CLICKED" );
                   KontagentBinding.customEvent( this.GetType().Name,paraCollection);
                }
                catch(Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
        }
    }
    /// <summary>
    /// Callback of the gem confirmation dialog; declining leaves isGemConfirmed false, so nothing
    /// is spent.
    /// </summary>
    public void OnCostGemConfirm(bool isOK)
    {
        if (isOK)
        {
            isGemConfirmed = true;
            BuyIt();
        }
    }

    /// <summary>
    /// Makes the first child view whose monster has the given ID the selected view, without
    /// updating the highlight or the panel.
    /// </summary>
    private void LinkDefaultMonsterView(int monsterID)
    {
        OutLog.Instance.Log("default monster id:" + monsterID);
        MonsterView[] monsterviews = (MonsterView[])GetComponentsInChildren<MonsterView>();

        foreach (MonsterView mv in monsterviews)
        {
            if (mv.GetMonster() != null )
            {
                if (mv.GetMonster().monsterID == monsterID)
                {
                    selectedMonsterView = mv;
                    break;
                }
            }
        }
    }

    private void HideBuyButton()
    {
        costGemsLabel.text = string.Empty;
    }

    private void ShowBuyButton(int cost)
    {
        costGemsLabel.text = cost.ToString();
    }

    private void RefreshProgressInfo()
    {
    }


    private void DelegateOldContent()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Plays a random animation set for the selected monster. The first clip cross-fades in, and
    /// later clips are queued after it. Clips missing from the model are logged and skipped.
    /// </summary>
    public void OnModelClick(GameObject go){
        CharacterAnim anim= animTable.GetRandomAnim(selectedMonsterView.GetMonster().monsterID);
        if (anim == null) { return; }
        string[] animNames=anim.animNames;
        for (int i = 0; i < animNames.Length; i++)
        {


            if (modeAnimation[animNames[i]] != null)
            {
                // Layer 10 sets these clips above clips on lower layers, such as the default idle.
                modeAnimation[animNames[i]].layer = 10;
                modeAnimation[animNames[i]].wrapMode = !anim.isLoop ? WrapMode.Once : WrapMode.Loop;
                if (i == 0)
                {
                    modeAnimation.CrossFade(animNames[i], 0.1f);
                }
                else
                {
                    modeAnimation.CrossFadeQueued(animNames[i], 0.2f);
                }
            }
            else
            {
                Debug.LogWarning(animNames[i]);
            }
        
        }
        
    }

    /// <summary>
    /// Turns the model around its up axis against the horizontal drag, at 45 degrees per unit of
    /// drag per second of frame time.
    /// </summary>
    public void OnModelDrag(GameObject go,Vector2 delta){
       
        modelchangerotate.Rotate(Vector3.up, -delta.x * 45f * Time.deltaTime);
    }

    /// <summary>
    /// The info dialog's visibility follows the press state. The symbol content is set only on
    /// press-down, taken from the slot matching the pressed icon.
    /// </summary>
    public void OnSymbolIconPress(SymbolTypeEnum symbolType , bool pressDowm)
    {
        
        Monster tempMonster = selectedMonsterView.GetMonster();
        csSymbolInfoDlg.ShowDialog(pressDowm);

        if (pressDowm)
        {
            switch (symbolType)
            {
                case SymbolTypeEnum.Type:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.Type_Icon_Symbols);
                    break;
                case SymbolTypeEnum.Damage:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.Dmg_Symbols);
                    break;
                case SymbolTypeEnum.HP:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.HP_Symbols);
                    break;
                case SymbolTypeEnum.Speed:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.Spd_Icon_Symbols);
                    break;
                case SymbolTypeEnum.Damage_Slot1:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.Dmg_SlotA_Symbols);
                    break;
                case SymbolTypeEnum.Damage_Slot2:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.Dmg_SlotB_Symbols);
                    break;
                case SymbolTypeEnum.HP_Slot1:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.HP_SlotA_Symbols);
                    break;
                case SymbolTypeEnum.HP_Slot2:
                    csSymbolInfoDlg.SetSymbolInfo(tempMonster.HP_SlotB_Symbols);
                    break;
            }
        }
    }
}
