/*
 * Runs the transformation selection panel. On Start it loads every compounded transform from
 * TransformTable into the child TransFormItem slots, hooks up the model collider and symbol icons,
 * and marks new slots. The first Update while the panel is active calls refreshData, which
 * re-marks the equipped slot from PlayerPrefs and calls showTransInfo. That fills the title,
 * stats, symbol sprites, the buy or equip button and, optionally, a spawned 3D model. Buying
 * spends gems or coins through TempleData and then equips through onEquipClickHandler, which saves
 * the ID and calls closeView. The equipped ID and the seen flags live in PlayerPrefs, which
 * TransFormItem also uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TransFormController : MonoBehaviour {
    public ViewCloseCallback onPanelClosed;
    private TransFormItem[] itemlist;
    /// <summary>
    /// Makes Update run refreshData once per activation; OnDisable and closeView clear it.
    /// </summary>
    private bool updatedData;
#pragma warning disable
    private TransFormTemplate[] transformDataList;
    private int currentTransformID;

    public AbilityButton unlockUpButton;
    public UIButton equipButton;

    public UILabel transTitle, transDesc;
    public UILabel transHP, transDamage, transBlock, transSpeed;

#pragma warning restore
    /// <summary>
    /// Prefix for PlayerPrefs keys that mark a slot index as seen. While the key is missing, the
    /// slot still counts as new.
    /// </summary>
    public static string transformNewString = "Transform_New_";

	void Start () {
		updatedData = false;
		transTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
		transformDataList = transTable.GetAllCompoundedTransform().ToArray();

        itemlist = GetComponentsInChildren<TransFormItem>();

        unlockUpButton.gameObject.SetActive(false);
        equipButton.gameObject.SetActive(false);
        currentSelectIdx = 0;
        // Slots are matched to data by position, so slot i shows transformDataList[i]. Surplus
        // slots get null, which disables their clicks.
        for (int i = 0; i < itemlist.Length; i++)
        {
            if (i < transformDataList.Length)
            {
                itemlist[i].setData(transformDataList[i]);
               

            }
            else
            {
                itemlist[i].setData(null);
            }
            

            itemlist[i].index = i;

        }
        UIEventListener.Get(gobj_ModelCollider).onClick = this.OnModelClick;
        UIEventListener.Get(gobj_ModelCollider).onDrag = this.OnModelDrag;
        animTable = Configurations.Instance.GetTabelByTabelType(ConfigType.CharacterAnimTable) as CharacterAnimTable;

        foreach (var iter in csSymbolIcons)
        {
            iter.onSymbolPress = this.OnSymbolIconPress;
        }

        // The one-time tip shows only when more than one transform is unlocked by map progress.
        // After that, the mere presence of the stored key suppresses it, whatever its value.
        if (!PlayerPrefs.HasKey("First_Tip_Transform") && (GetUnlockedTransformCount() > 1))
        {
            StandaloneView.CreateStandAloneDialog(null, TextLocalization.GetText("Tuto_Transformation_Tips_Action"));
            PlayerPrefs.SetInt("First_Tip_Transform", 0);
        }

        // The flags are indexed by slot position, matching the index each item got above.
        bool[] transformNewData = GetNewPointsData();

        for (int i = 0; i < transformNewData.Length; i++)
        {
            itemlist[i].newicon_gb.SetActive(transformNewData[i]);
        }




	}

    /// <summary>
    /// Destroys the spawned preview model. transformnewicon is set to 0 only when no entry of
    /// alltransnew is active. The method then hides the panel and asks HeroAbilityController to
    /// refresh its new badges.
    /// </summary>
    public void onclosebt()
    {
       new_int = 0;

       foreach (Transform child in trans3Dparent)
        {
            GameObject.Destroy(child.gameObject);
        }

        for (int i = 0; i < alltransnew.Length; i++)
        {
            if (alltransnew[i].activeSelf)
            {
                new_int++;
            }
        }

        if (new_int > 0)
        {
          
        }
        else
        {

             PlayerPrefs.SetInt("transformnewicon", 0);
        }

            this.gameObject.SetActive(false);
            GameObject.FindObjectOfType<HeroAbilityController>().RefreshTransNewPoints();
    }

    void Update()
    {
        // On the first frame the panel is active, refreshes with a model spawn and hides the hero
        // view's own model and training effect; OnDisable shows them again.
        if (this.gameObject.activeSelf && !updatedData)
        {
            this.refreshData(true);
            var HeroViewControllerTansform = this.gameObject.FindInParents<NewHeroViewController>();

            HeroViewControllerTansform.heroInfoController.modelParent.gameObject.SetActive(false);

            HeroViewControllerTansform.heroInfoController.trainEffect.SetActive(false);
        }
        // Pressing A logs the highest unlocked map level as an error-level message.
        if (Input.GetKeyDown(KeyCode.A))
        {
            var levelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;

            var i = levelConfig.maxUnlockMapLevel;

            OutLog.Instance.LogError(i.ToString());
        }

   }

    /// <summary>
    /// Rebuilds every slot's state, and transbool decides whether showTransInfo also spawns a new
    /// 3D model. The equipped slot is found by comparing each slot's transformID with the saved ID,
    /// which PlayerPrefs.GetInt returns as 0 when unset.
    /// </summary>
    public void refreshData(bool transbool)
    {
        currentTransformID = PlayerPrefs.GetInt(Const.SELECT_TRANSFORM_ID);
        for (int i = 0; i < itemlist.Length; i++)
        {
            if (i < transformDataList.Length)
            {
                itemlist[i].setData(transformDataList[i]);
                if (itemlist[i].transformID == currentTransformID) {
                    itemlist[i].equiped = true;
                } 
            }
            else
            {
                itemlist[i].setData(null);
            }
        }
        updatedData = true;

        if (transbool)
        {
            showTransInfo(itemlist[currentSelectIdx],true);
        }
        else
        {
            showTransInfo(itemlist[currentSelectIdx],false);
        }

    }

    TransFormTemplate _currentData;
    /// <summary>
    /// Fills the detail side for one slot and records it in currentSelectIdx and _currentData,
    /// which the click, equip and symbol handlers read later. An empty slot returns at once.
    /// </summary>
    public void showTransInfo(TransFormItem item,bool transbool)
    {
        if (item.data == null)
            return;

        // The old highlight is cleared before the index moves to the new item.
        if (currentSelectIdx >= 0 && currentSelectIdx < itemlist.Length)
        {
            itemlist[currentSelectIdx].selected = false;
        }

		currentSelectIdx = Array.IndexOf<TransFormItem>(itemlist, item);

		TransFormTemplate currentData = item.data;
		_currentData = currentData;

        transTitle.text = TextLocalization.GetText(currentData.name);
        transDesc.text = TextLocalization.GetText(currentData.description);

        item.selected = true;
		// An owned transform shows the equip button, which is disabled and captioned Selected when
		// that transform is already equipped. Any other transform shows the buy button with its
		// price and a gem or coin icon chosen from costType.
		if (currentData.isCompounded) {
			unlockUpButton.gameObject.SetActive(false);
			equipButton.gameObject.SetActive(true);
			equipButton.isEnabled = (currentTransformID != currentData.id);
			UILabel buttonText = equipButton.GetComponentInChildren<UILabel> ();
            if (buttonText != null)
            {
                buttonText.text = currentTransformID == currentData.id ? TextLocalization.GetText("UI_FB_Btn_Selected_String") : TextLocalization.GetText("UI_FB_Btn_Select_String");
            }

		} else {
			unlockUpButton.gameObject.SetActive(true);
			equipButton.gameObject.SetActive(false);

            unlockUpButton.title.text = TextLocalization.GetText("UI_Ally_Btn_Buy_String");

            sprite_ButtonCostIcon.spriteName = _currentData.costType == "Gem" ? "mapgem" : "mapcoin";
            unlockUpButton.cost.text = _currentData.costPrice.ToString();
            
		}

        transDamage.text = currentData.Dmg_Value.ToString();
        transBlock.text = currentData.Block_Value.ToString();
        // Speed is shown as a localisation key rather than a number, unlike damage and block.
        transSpeed.text = TextLocalization.GetText(currentData.Spd_Value);

        // The model is placed at trans3Dparent's position, scaled by the template's trans_x,
        // trans_y and trans_z, turned 150 degrees about Y and started on its idle clip. With
        // transbool false, the existing model is left as it is.
        if (transbool)
        {
            Transform mt = UnitManager.GetModelPrefabeOfUnit(currentData.monsterID);

            Transform spawnTS = Instantiate(mt, trans3Dparent.position, Quaternion.identity) as Transform;
            spawnTS.parent = trans3Dparent;

            spawnTS.localScale = new Vector3(currentData.trans_x, currentData.trans_y, currentData.trans_z);

            spawnTS.rotation = Quaternion.Euler(0, 150, 0);

            monster3DID = currentData.monsterID;
            mostermodel_TS = spawnTS;
            modeAnimation = spawnTS.GetComponent<Animation>();
            modeAnimation.Play("idle");
        }


        sprite_Dmg.atlas = UISupport.GetAtlasByName(currentData.Dmg_Symbols.Atlas);
		sprite_Dmg.spriteName = currentData.Dmg_Symbols.IconName;

        sprite_Block.atlas = UISupport.GetAtlasByName(currentData.Block_Symbols.Atlas);
        sprite_Block.spriteName = currentData.Block_Symbols.IconName;

        sprite_Speed.atlas = UISupport.GetAtlasByName(currentData.Spd_Symbols.Atlas);
        sprite_Speed.spriteName = currentData.Spd_Symbols.IconName;

        // The slot symbols are optional, and a null entry hides that sprite so no stale icon stays
        // visible.
        if (currentData.Dmg_SlotA_Symbols != null)
        {
            sprite_DmgSlotA.enabled = true;
            sprite_DmgSlotA.atlas = UISupport.GetAtlasByName(currentData.Dmg_SlotA_Symbols.Atlas);
            sprite_DmgSlotA.spriteName = currentData.Dmg_SlotA_Symbols.IconName;
        }
        else
        {
            sprite_DmgSlotA.enabled = false;
        }

        if (currentData.Dmg_SlotB_Symbols != null)
        {
            sprite_DmgSlotB.enabled = true;
            sprite_DmgSlotB.atlas = UISupport.GetAtlasByName(currentData.Dmg_SlotB_Symbols.Atlas);
            sprite_DmgSlotB.spriteName = currentData.Dmg_SlotB_Symbols.IconName;
        }
        else
        {
            sprite_DmgSlotB.enabled = false;
        }

        // An owned transform hides the lock tip and stops here.
        if (transformDataList[currentSelectIdx].isCompounded)
        {
            gobj_TransLockedTip.SetActive(false);
            return;
        }

        var levelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;

        var i = levelConfig.maxUnlockMapLevel;

        // Buying needs maxUnlockMapLevel above unlockLevel, and the tip shows unlockLevel + 1 as
        // the level to reach. For example, unlockLevel 4 with max 4 hides the buy button and the
        // tip reads 5.
        if (transformDataList[currentSelectIdx].unlockLevel >= i)
        {
            btn_TransUnlock.SetActive(false);
            gobj_TransLockedTip.SetActive(true);
            label_TransTip.text = TextLocalization.GetText("UI_Transform_Unlock_At_String",transformDataList[currentSelectIdx].unlockLevel + 1);
        }
        else
        {
            btn_TransUnlock.SetActive(true);
            gobj_TransLockedTip.SetActive(false);
        }
    }

    /// <summary>
    /// Saves the shown transform as equipped. closeView then refreshes the slots without spawning a
    /// model and fires onPanelClosed.
    /// </summary>
    void onEquipClickHandler(GameObject sender) {
		PlayerPrefs.SetInt(Const.SELECT_TRANSFORM_ID, _currentData.id);
        closeView();
	}

    /// <summary>
    /// Set by the confirmation dialog so the next call goes ahead with the gem purchase; it is
    /// cleared before anything is spent.
    /// </summary>
    bool isUnlockTransformConfirmed = false;
    void onUnlockClickhandler(GameObject sender)
    {
        int upPrice = _currentData.costPrice;
        // A gem purchase takes two passes. The first call opens a confirmation dialog, and
        // OnUnlockTransformConfirm calls back in with the flag set to spend.
        if (_currentData.costType == "Gem")
        {
            if (TempleData.Instance.IsEnoughResource(StoreType.Gem, upPrice))
            {
                if (isUnlockTransformConfirmed == true)
                {
                    isUnlockTransformConfirmed = false;

                    if (TempleData.Instance.CostResource(StoreType.Gem, upPrice))
                    {
                        var title = string.Format(ConstText.getValueByKey("UseGemUI_Title_Transform"));
                        var msg = string.Format(ConstText.getValueByKey("UseGemUI_Desc_Transform"), _currentData.name);

                        AudioManager.Instance.Play("UI_HeroPage_SpeedUp", false);
                        // After buyTransfrom, the detail view is redrawn without a new model and
                        // the slot's lock overlay is cleared.
                        transTable.buyTransfrom(_currentData.id);

                        showTransInfo(itemlist[currentSelectIdx], false);
                        itemlist[currentSelectIdx].unlocked = true;

                        // Analytics errors are logged and swallowed, so the equip below still
                        // runs.
                        try
                        {
                            Dictionary<string, string> paraDict = new Dictionary<string, string>();
                            paraDict.Add("st1", "ECO");
                            paraDict.Add("st2", "HC_SINK");
                            // Payer status comes from GetCostGems, where zero or less gives
                            // NONPAYER.
                            paraDict.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
							var levelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
							paraDict.Add("l", levelConfig.maxUnlockMapLevel.ToString());
                            paraDict.Add("v", upPrice.ToString());
							string extraData = "{\"eco_type\":\"BuyTrans\",\"transformationID\":\"" + _currentData.id + "\"}";
                            paraDict.Add("data", extraData);
							string campaignid = "BuyTrans_" + _currentData.id.ToString();
							KontagentBinding.customEvent(campaignid, paraDict);
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.ToString());
                        }

                        // Buying equips the transform at once and closes the view.
                        onEquipClickHandler(null);

                        DataAnalysisManager.Instance.OnItemPurchase("Trans_" + _currentData.id.ToString() , 1 , upPrice);
                    }
                }
                else
                {
                    Popup_UseGemConfirmDlg.PopupDialog(upPrice, "Unlock it", OnUnlockTransformConfirm);
                }          
            }
            else
            {
                // With too few gems, this shows the shortage dialog and logs an IAP click event
                // named after this class.
                PopupNotEnoughDialog.ShowDialog(ResourceType.Gem);

                try
                {
                    Dictionary<string, string> paraDict = new Dictionary<string, string>();
                    paraDict.Add("st1", "IAP");
                    paraDict.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
                    KontagentBinding.customEvent(this.GetType().Name, paraDict);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
        }
        else if (_currentData.costType == "Coin")
        {
            // A coin purchase skips the confirmation dialog and, unlike the gem path, sends no
            // DataAnalysisManager purchase record.
            if (TempleData.Instance.IsEnoughResource(StoreType.Coin, upPrice))
            {
                if (TempleData.Instance.CostResource(StoreType.Coin, upPrice))
                {
                    var title = string.Format(ConstText.getValueByKey("UseGemUI_Title_Transform"));
                    var msg = string.Format(ConstText.getValueByKey("UseGemUI_Desc_Transform"), _currentData.name);

                    AudioManager.Instance.Play("UI_HeroPage_SpeedUp", false);
                    transTable.buyTransfrom(_currentData.id);

                    showTransInfo(itemlist[currentSelectIdx], false);
                    itemlist[currentSelectIdx].unlocked = true;

                    try
                    {
                        Dictionary<string, string> paraDict = new Dictionary<string, string>();
                        paraDict.Add("st1", "ECO");
                        paraDict.Add("st2", "HC_SINK");
                        paraDict.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
						var levelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
						paraDict.Add("l", levelConfig.maxUnlockMapLevel.ToString());
                        paraDict.Add("v", upPrice.ToString());
						string extraData = "{\"eco_type\":\"BuyTrans\",\"transformationID\":\"" + _currentData.id + "\"}";
                        paraDict.Add("data", extraData);
						string campaignid = "BuyTrans_" + _currentData.id.ToString();
						KontagentBinding.customEvent(campaignid, paraDict);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                    }

                    onEquipClickHandler(null);

                }
            }

            else
            {
                PopupNotEnoughDialog.ShowDialog(ResourceType.Coin);

                try
                {
                    Dictionary<string, string> paraDict = new Dictionary<string, string>();
                    paraDict.Add("st1", "IAP");
                    paraDict.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
                    KontagentBinding.customEvent(this.GetType().Name, paraDict);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Callback for the gem confirmation dialog. Cancelling leaves the flag false, so nothing is
    /// spent.
    /// </summary>
    private void OnUnlockTransformConfirm(bool isOK)
    {
        if (isOK)
        {
            isUnlockTransformConfirmed = true;

            this.onUnlockClickhandler(null);
        }
    }

    public void closeView() {
        updatedData = false;
        this.refreshData(false);
        if (onPanelClosed != null) {
            onPanelClosed();
        }
    }

    /// <summary>
    /// Clears updatedData so the next activation refreshes again. It also restores the hero view's
    /// model and training effect that Update hid.
    /// </summary>
    void OnDisable()
    {
        updatedData = false;
        var HeroViewControllerTansform = this.gameObject.FindInParents<NewHeroViewController>();

        HeroViewControllerTansform.heroInfoController.modelParent.gameObject.SetActive(true);

        HeroViewControllerTansform.heroInfoController.trainEffect.SetActive(true);
    }

    /// <summary>
    /// Plays a random animation set for the shown monster. The first clip cross-fades in over 0.1 s
    /// and the rest queue with 0.2 s fades, all on layer 10 so they take priority over idle.
    /// Missing clips are logged and skipped.
    /// </summary>
    private void OnModelClick(GameObject go)
    {
        CharacterAnim anim = animTable.GetRandomAnim(monster3DID);
        if (anim == null)
        {
            return;
        }
        string[] animName = anim.animNames;
        for (int i = 0; i < animName.Length; i++)
        {
            if (modeAnimation[animName[i]] != null)
            {
                modeAnimation[animName[i]].layer = 10;
                modeAnimation[animName[i]].wrapMode = anim.isLoop ? WrapMode.Loop : WrapMode.ClampForever;
                if (i == 0)
                {
                    modeAnimation.CrossFade(animName[i], 0.1f);
                }
                else
                {
                    modeAnimation.CrossFadeQueued(animName[i], 0.2f);
                }
            }
            else
            {
                Debug.LogWarning(animName[i]);
            }
        }
    }

    private void OnModelDrag(GameObject go, Vector2 delta)
    {
        // Turns the model about Y against the horizontal drag, at 45 degrees per unit of delta per
        // second scaled by frame time. For example, a drag of 10 at 0.02 s gives -9 degrees.
        mostermodel_TS.Rotate(Vector3.up, -delta.x * 45 * Time.deltaTime);
    }

    /// <summary>
    /// The popup shows while the icon is pressed and hides on release, and only a press loads the
    /// matching symbol of the current transform.
    /// </summary>
    public void OnSymbolIconPress(SymbolTypeEnum symbolType, bool pressDowm)
    {
        csSymbolInfoDlg.ShowDialog(pressDowm);
        if (!pressDowm)
        {
            return;
        }

        switch (symbolType)
        {
            case SymbolTypeEnum.Damage:
                csSymbolInfoDlg.SetSymbolInfo(_currentData.Dmg_Symbols);
                break;
            case SymbolTypeEnum.Block:
                csSymbolInfoDlg.SetSymbolInfo(_currentData.Block_Symbols);
                break;
            case SymbolTypeEnum.Speed:
                csSymbolInfoDlg.SetSymbolInfo(_currentData.Spd_Symbols);
                break;
            case SymbolTypeEnum.Damage_Slot1:
                csSymbolInfoDlg.SetSymbolInfo(_currentData.Dmg_SlotA_Symbols);
                break;
            case SymbolTypeEnum.Damage_Slot2:
                csSymbolInfoDlg.SetSymbolInfo(_currentData.Dmg_SlotB_Symbols);
                break;
        }
    }

    /// <summary>
    /// Counts compounded transforms whose unlockLevel is below the highest unlocked map level. For
    /// example, unlock levels 0, 2 and 5 with a max of 3 give 2.
    /// </summary>
    public static int GetUnlockedTransformCount()
    {
        var levelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;   

        var levelCount = levelConfig.maxUnlockMapLevel;

        TransformTable transTable = (TransformTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable);
		List<TransFormTemplate> transformDataList = transTable.GetAllCompoundedTransform ();

        int result = 0;

		for (int i = 0; i < transformDataList.Count; i++)
        {
            if (transformDataList[i].unlockLevel < levelCount)
            {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Slot 0 never counts as new. Each slot from 1 to count-1 is new while its transformNewString
    /// key is missing. For example, a count of 3 with only slot 1 seen gives true for slot 2 alone.
    /// </summary>
    public static bool[] GetNewPointsData()
    {
        bool[] newData = new bool[8];

        newData[0] = false;
        for (int i = 1; i < GetUnlockedTransformCount() ; i++)
        {
            if (!PlayerPrefs.HasKey(transformNewString + i.ToString()))
            {
                newData[i] = true;
            }
            else
            {
                newData[i] = false;
            }
        }

        return newData;
    }

    /// <summary>
    /// Applies the same rule as GetNewPointsData but returns only the number of new slots.
    /// </summary>
    public static int GetNewPointsCount()
    {
        int result = 0;

        for (int i = 1; i < GetUnlockedTransformCount(); i++)
        {
            if (!PlayerPrefs.HasKey(transformNewString + i.ToString()))
            {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Index into itemlist of the slot shown in detail. It also indexes transformDataList, since
    /// slots and data share positions.
    /// </summary>
    private int currentSelectIdx;

    public GameObject[] alltransnew;

    int new_int;

    public UISprite sprite_Dmg;
    public UISprite sprite_Block;
    public UISprite sprite_Speed;
    public UISprite sprite_DmgSlotA;
    public UISprite sprite_DmgSlotB;

    [SerializeField]
    private UnityEngine.GameObject btn_TransUnlock;

    [SerializeField]
    private UnityEngine.GameObject gobj_TransLockedTip;
    [SerializeField]
    private UILabel label_TransTip;

    private TransformTable transTable;

    /// <summary>
    /// Parent of the spawned preview model; onclosebt destroys all its children.
    /// </summary>
    public Transform trans3Dparent;
#pragma warning restore

    /// <summary>
    /// Set in showTransInfo only when a model is spawned, and the drag and click handlers act on
    /// it.
    /// </summary>
    private Transform mostermodel_TS;
    public GameObject gobj_ModelCollider;

    private CharacterAnimTable animTable;
    private Animation modeAnimation;
    private int monster3DID;

    #region NEW !!!!
    [SerializeField]
    private UISprite sprite_ButtonCostIcon;

    public Symbol_PopupCtrl csSymbolInfoDlg;
    public Symbol_IconCtrl[] csSymbolIcons;
    #endregion
}
