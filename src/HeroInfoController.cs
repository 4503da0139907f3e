/*
 * Drives the hero detail panel. DesplayHeroInfo replaces the displayed model with a fresh instance
 * of the chosen hero's model and keeps the old model's rotation. It then fills the stat icons,
 * labels and the weapon and equipment slots from that hero and the equipment table. Each frame,
 * Update toggles the training effect and returns the model to its idle clip once other clips stop.
 * Clicking the model plays a random clip sequence and dragging spins it. A training callback is
 * registered in Start and removed via OnDestroy; it upgrades the shown ability list and plays a
 * level-up effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoController:MonoBehaviour {

    public Transform modelParent;
    public UILabel heroName;

    public HeroBase heroBase;
    public GameObject trainEffect;

    public HeroAbilityList abilityList;

    public UISprite hpicon;
    public UISprite hpslot1icon;
    public UISprite hpslot2icon;

    public UISprite dmgicon;
    public UISprite dmgslot1icon;
    public UISprite dmgslot2icon;

    public UISprite spdIcon;
    public UISprite blockIcon;

    public UILabel hpValueLabel;
    public UILabel dmgValueLabel;
    public UILabel spdValueLabel;
    public UILabel blockValueLabel;
    public UILabel typeValuLable;

    public UIButton weaponSprite;
    public UIButton EquipSprite;
    public GameObject weaponObj;
    public GameObject equipObj;
    public HeroEquipInfoShowController heroEquipinfoSC;

    public UISprite weaponFrameSprite;
    public UISprite equipFrameSprite;

    public GameObject leveUpBt;
	
	/// <summary>
	/// Animation of the current model instance, set when a model is built or supplied through
	/// SetModel; PlaySpecialAnimation skips its work while this is null.
	/// </summary>
	private Animation modeAnimation;
	
	// Special animation fields
	private bool isPlayingSpecialAnimation = false;
	/// <summary>
	/// Makes the first idle wait shorter (3 to 5 seconds) than later ones (8 to 14); cleared once
	/// the first wait starts.
	/// </summary>
	private bool isFirstSpecialAnimation = true; 


    [SerializeField]
    private GameObject gobj_ModelCollider;
    /// <summary>
    /// Instance of the hero model under modelParent; drag rotation and weapon changes act on it.
    /// </summary>
    private Transform tf_Model;
    private CharacterAnimTable animTable;

    [SerializeField]
    private Symbol_PopupCtrl csSymbolInfoDlg;
    [SerializeField]
    private Symbol_IconCtrl[] csSymbolIcons;

    [SerializeField]
    private UISprite sprite_TypeIcon, sprite_HPIcon, sprite_DmgIcon, sprite_BlockIcon, sprite_SpeedIcon;

    /// <summary>
    /// Holds the hero's modelID, such as 10100, not heroTowerID; it selects the weapon and
    /// equipment keys below.
    /// </summary>
    private int nowHeroId;//当前英雄的ID；
    private int heroId1;//武器id
    private int heroId2;//其他装备id

    private ResourcesView resourcesView;//顶部资源条

    void Start() {
		
        // Paired with the unsubscription that OnDestroy triggers, so a destroyed panel stops
        // receiving training callbacks.
        TrainingManager.Instance.trainDelegate += HasAbilityTrainFinished;

        UIEventListener.Get(gobj_ModelCollider).onClick = OnModelClick;
        UIEventListener.Get(gobj_ModelCollider).onDrag = OnModelDrag;

        animTable = Configurations.Instance.GetTabelByTabelType(ConfigType.CharacterAnimTable) as CharacterAnimTable;
        foreach (Symbol_IconCtrl symbol in csSymbolIcons) {
            symbol.onSymbolPress = OnSymbolIconPress;
        }

        resourcesView = GameObject.FindObjectOfType<ResourcesView>();
		
    }

    /// <summary>
    /// Unity calls OnDestroy, not Destroy, so OnDestroy calls this unsubscription.
    /// </summary>
    void Destroy() {
        TrainingManager.Instance.trainDelegate -= HasAbilityTrainFinished;
    }

    void OnDestroy() {
        Destroy();
    }


    void Update() {
        IsHasAbilityIsTraining();
		PlaySpecialAnimation();
    }

    public void InitHeroInfo(HeroBase hero) {
        DesplayHeroInfo(hero);
    }

    void DesplayHeroInfo(HeroBase hero) {
        heroBase = hero;

        Quaternion quat = Quaternion.Euler(270f, 0f, 0f);
        // Keeps the rotation the user gave the old model so the replacement faces the same way;
        // with no model yet it starts at 270 degrees about X.
        if (modelParent.childCount > 0) {
            quat = modelParent.GetChild(0).localRotation;
        }
        foreach (Transform child in modelParent) {
            // With an argument this resolves to Unity's Object.Destroy, not the parameterless
            // Destroy above; Unity removes the objects at the end of the frame.
            Destroy(child.gameObject);
        }
        Debug.Log(hero.heroName);
        nowHeroId = hero.modelID;
        if (heroName != null) {
            // Only these four model IDs set a localized title; any other ID leaves the previous
            // text in the label.
            switch (hero.modelID) {
                case 10100:
                    heroName.text = TextLocalization.GetText("Tuto_Tuto_Hero_Title_MK_Action");
                    break;
                case 10200:
                    heroName.text = TextLocalization.GetText("Tuto_Tuto_Hero_Title_PG_Action");
                    break;
                case 10300:
                    heroName.text = TextLocalization.GetText("Tuto_Tuto_Hero_Title_SD_Action");
                    break;
                case 10500:
                    heroName.text = TextLocalization.GetText("Tuto_Tuto_Hero_Title_TS_Action");
                    break;
            }
        }

        Transform model = hero.GetModelTransform();
        // Without a model the method stops here, so symbols, labels and equipment slots keep the
        // previous hero's values.
        if (model == null) {
            OutLog.Instance.LogError("model == null    heroTowerID," + hero.heroTowerID + "model id:" + hero.GetModelTransform());
            return;
        }

        Transform tf = Instantiate(model) as Transform;
		tf_Model = tf;
		
        tf.parent = modelParent;
        tf.localPosition = new Vector3(0, 0, 0);
		
		// Tower 4 uses the idle_stand clip and scale 40 instead of idle and 50, and its instance
		// must carry a LutosController.
		if (hero.heroTowerID == 4) // This seems to be LUTOS
		{
			tf.GetComponent<Animation>().Play("idle_stand");
			tf.localScale = new Vector3(40f, 40f, 40f);
			
			tf.GetComponent<LutosController>().Show(false);
		}
		else
		{
			tf.GetComponent<Animation>().Play("idle");
			tf.localScale = new Vector3(50f, 50f, 50f);
		}
		
		
		modeAnimation = tf.GetComponent<Animation>();
		
		// Clearing the flag lets the next Update schedule a fresh idle wait for the new model.
		isPlayingSpecialAnimation = false;
		tf.localRotation = quat;
		
        // The cast throws InvalidCastException unless the hero is a MainHero, as does the same
        // cast in OnSymbolIconPress.
        MainHero mainHero = (MainHero)hero;

        this.SetSymbols(hpicon, mainHero.HP_Icon_Symbols);
        this.SetSymbols(dmgicon, mainHero.Dmg_Icon_Symbols);
        this.SetSymbols(spdIcon, mainHero.Spd_Icon_Symbols);
        this.SetSymbols(blockIcon, mainHero.Block_Icon_Symbols);

        spdValueLabel.text = TextLocalization.GetText(mainHero.Spd_Value);
        blockValueLabel.text = mainHero.Block_Value;

        typeValuLable.text = TextLocalization.GetText(mainHero.heroTypeValue);

        sprite_HPIcon.atlas = UISupport.GetAtlasByName(mainHero.HP_Icon_Symbols.Atlas);
        sprite_HPIcon.spriteName = mainHero.HP_Icon_Symbols.IconName;

        // Only the type symbol is checked for null here; when it is missing its sprite is hidden.
        if (mainHero.Type_Icon_Symbols != null) {
            sprite_TypeIcon.enabled = true;
            sprite_TypeIcon.atlas = UISupport.GetAtlasByName(mainHero.Type_Icon_Symbols.Atlas);
            sprite_TypeIcon.spriteName = mainHero.Type_Icon_Symbols.IconName;
        } else {
            sprite_TypeIcon.enabled = false;
        }

        sprite_DmgIcon.atlas = UISupport.GetAtlasByName(mainHero.Dmg_Icon_Symbols.Atlas);
        sprite_DmgIcon.spriteName = mainHero.Dmg_Icon_Symbols.IconName;

        sprite_BlockIcon.atlas = UISupport.GetAtlasByName(mainHero.Block_Icon_Symbols.Atlas);
        sprite_BlockIcon.spriteName = mainHero.Block_Icon_Symbols.IconName;

        sprite_SpeedIcon.atlas = UISupport.GetAtlasByName(mainHero.Spd_Icon_Symbols.Atlas);
        sprite_SpeedIcon.spriteName = mainHero.Spd_Icon_Symbols.IconName;

        // Maps the model ID to the weapon (heroId1) and equipment (heroId2) table keys, e.g. 10300
        // gives 103 and 203; other IDs keep the previous keys.
        switch (nowHeroId) {
            case 10100:
                heroId1 = 101;
                heroId2 = 201;
                break;
            case 10200:
                heroId1 = 102;
                heroId2 = 202;
                break;
            case 10300:
                heroId1 = 103;
                heroId2 = 203;
                break;
            case 10500:
                heroId1 = 104;
                heroId2 = 204;
                break;
        }

        // Needs heroId1 and heroId2 from the switch above to be keys of the equipment table.
        HeroModelEquipInfoC();
    }
	
	private void PlaySpecialAnimation()
	{
		// Schedules an idle wait only when none is pending; the flag stays set until the model
		// stops playing.
		if (!isPlayingSpecialAnimation && modeAnimation != null)
		{
			
			// Integer Random.Range excludes its upper bound, so the first wait is 3 to 5 seconds
			// and later waits are 8 to 14.
			float idleTime = isFirstSpecialAnimation ? UnityEngine.Random.Range(3, 6) : UnityEngine.Random.Range(8, 15);
			isFirstSpecialAnimation = false;
			
			StartCoroutine(playSAnimation(idleTime));
			isPlayingSpecialAnimation = true;	
		}
		
		// When no clip is playing, for example after a WrapMode.Once click sequence ends, the
		// model eases back to idle over 0.5 seconds and the flag is cleared so a new wait is
		// scheduled.
		if (modeAnimation != null && !modeAnimation.isPlaying)
		{
			if (heroBase.heroTowerID == 4)
			{
				modeAnimation.CrossFade("idle_stand", 0.5f);
			}
			else
			{
				modeAnimation.CrossFade("idle", 0.5f);
			}
			
			
			isPlayingSpecialAnimation = false;
		}
	}
	
	
	/// <summary>
	/// Waits the given seconds and then ends without changing any state.
	/// </summary>
	private IEnumerator playSAnimation(float time)
	{
		
		yield return new WaitForSeconds(time);
		
	}
	

    void SetSymbols(UISprite sprite, Symbols sym) {
        // A null symbol or SID -1 hides the sprite; otherwise the atlas is loaded from Resources
        // under Const.AtlasPath plus the symbol's atlas name.
        if (sym == null || sym.SID == -1) {
            sprite.enabled = false;
        } else {
            sprite.enabled = true;
            sprite.atlas = (UIAtlas)(Resources.Load(Const.AtlasPath + sym.Atlas, typeof(UIAtlas)));
            sprite.spriteName = sym.IconName;
        }
    }

    //26 check has any abilty training
    void IsHasAbilityIsTraining() {
        try {
            // Runs every frame, so the effect follows TrainingManager's state; exceptions are
            // logged and swallowed so Update keeps running.
            if (heroBase != null && TrainingManager.Instance.isHeroTraining(heroBase.heroTowerID)) {
                trainEffect.SetActive(true);
            } else {
                trainEffect.SetActive(false);
            }
        } catch (Exception e) {
            OutLog.Instance.LogError(e.ToString()+"desplay hero ability train time on hero view");
        }
    }

    void HasAbilityTrainFinished(TrainingAbility trainAbility) {
        OutLog.Instance.Log("trainAbility finished" + trainAbility.AbilityID);
        // Only the shown hero's ability list is upgraded, but the level-up effect plays for any
        // finished training when a LevelUpEffect exists in the scene.
        if (abilityList != null && trainAbility.heroID == heroBase.heroTowerID) {
            abilityList.AbilityUpgrade(trainAbility.AbilityID);
        }
        LevelUpEffect levelUpEffect = GameObject.FindObjectOfType<LevelUpEffect>();
        if (levelUpEffect != null) {
            levelUpEffect.PlayEffect();
            new AnimationClip();
        }
    }

    void OnModelClick(GameObject go) {
        // Picks a random clip sequence for the model ID; with none, the click is ignored.
        CharacterAnim anim = animTable.GetRandomAnim(heroBase.modelID);
        if (anim == null) {
            return;
        }
        string[] ss = anim.animNames;
        for (int i = 0; i < ss.Length; i++) {
            if (modeAnimation[ss[i]] != null) {
                // Layer 10 puts these clips above the idle clip on the default layer 0, so they
                // override it while playing.
                modeAnimation[ss[i]].layer = 10;
                modeAnimation[ss[i]].wrapMode = anim.isLoop ? WrapMode.Loop : WrapMode.Once;
                // The first clip cross-fades in at once and the rest are queued to play after it
                // in order; names missing from the Animation are logged and skipped.
                if (i == 0) {
                    modeAnimation.CrossFade(ss[i], 0.1f);
                } else {
                    modeAnimation.CrossFadeQueued(ss[i], 0.2f);
                }
            } else {
                Debug.LogWarning(ss[i]);
            }
        }
    }

    void OnModelDrag(GameObject go, Vector2 delta) {
        // Turns the model about its local up axis against the drag, scaled by frame time: a
        // 10-pixel drag at 0.02 s per frame rotates it by -9 degrees.
        tf_Model.Rotate(Vector3.up, -delta.x * 45 * Time.deltaTime);
    }


    #region 切换武器
	
	public void SetHeroWeapon(int weaponID)
	{

        // Comparing as UnityEngine.Object uses Unity's equality, so a destroyed model or
        // controller also counts as null and the call returns.
        if ((UnityEngine.Object)tf_Model == (UnityEngine.Object)null)
            return;

        var weaponCont = tf_Model.GetComponent<HeroWeaponCtrl>();
        if ((UnityEngine.Object)weaponCont == (UnityEngine.Object)null)
            return;

        weaponCont.UpdateWeapon(weaponID);
    }

    public void SetModel(Transform tf)
    {
        tf_Model = tf;
		modeAnimation = tf.animation;
    }
	
	public Transform GetHeroTransform()
	{
		return tf_Model;
	}


    #endregion


    public void OnSymbolIconPress(SymbolTypeEnum symbolType, bool pressDowm) {
        // The dialog is shown while pressed and hidden on release; its content is set only on
        // press.
        csSymbolInfoDlg.ShowDialog(pressDowm);
        MainHero mainHero = (MainHero)heroBase;
        if (pressDowm) {
            if (symbolType == SymbolTypeEnum.HP) {
                csSymbolInfoDlg.SetSymbolInfo(mainHero.HP_Icon_Symbols);
            } else if (symbolType == SymbolTypeEnum.Damage) {
                csSymbolInfoDlg.SetSymbolInfo(mainHero.Dmg_Icon_Symbols);
            } else if (symbolType == SymbolTypeEnum.Block) {
                csSymbolInfoDlg.SetSymbolInfo(mainHero.Block_Icon_Symbols);
            } else if (symbolType == SymbolTypeEnum.Speed) {
                csSymbolInfoDlg.SetSymbolInfo(mainHero.Spd_Icon_Symbols);
            } else if (symbolType == SymbolTypeEnum.Type) {
                csSymbolInfoDlg.SetSymbolInfo(mainHero.Type_Icon_Symbols);
            }
        }
    }

    public void RefreshHeroInfo() {
        // Rebuilds the whole panel, including a new model instance, for the hero already shown.
        DesplayHeroInfo(heroBase);
    }

    #region 顶部跳转

    public void HeroModelEquipInfoC() {
     
        HeroEquipmentTable heroEquipmentTable = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
        HeroEquipment heroEquipment = new HeroEquipment();

        // The dictionary indexer throws KeyNotFoundException if the key is absent.
        heroEquipment = heroEquipmentTable.allTableDic[heroId1];

        // The sprite index is star minus one and the frame rarity is star plus one: a 3-star
        // weapon uses equipSript[2] and rarity 4.
        weaponSprite.normalSprite = heroEquipment.equipSript[GetEquipmenSpriteLevelByStar(heroEquipment.star - 1)];
        weaponFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(heroEquipment.star+1);

 

        // With several property entries, the last ATK or REGEN entry decides the damage label;
        // REGEN shows a dash.
        for (int i = 0; i < heroEquipment.propertyList.Count; i++) {
            if (heroEquipment.propertyList[i].type == LevelUpProperty.PropertyType.ATK) {
                dmgValueLabel.text = heroEquipment.propertyList[i].value.ToString();
            }else if(heroEquipment.propertyList[i].type == LevelUpProperty.PropertyType.REGEN) {
                dmgValueLabel.text = "-";
            }else {
                Debug.LogError("tableCellUp.propertyList[i].type or tableCell.id is error!");
            }
        }

        // Same lookup for the equipment key; only HP entries are expected, and the last one sets
        // the HP label.
        heroEquipment = heroEquipmentTable.allTableDic[heroId2];
        EquipSprite.normalSprite = heroEquipment.equipSript[GetEquipmenSpriteLevelByStar(heroEquipment.star - 1)];
        equipFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(heroEquipment.star + 1);
        for (int i = 0; i < heroEquipment.propertyList.Count; i++) {
            if (heroEquipment.propertyList[i].type == LevelUpProperty.PropertyType.HP) {
                hpValueLabel.text = heroEquipment.propertyList[i].value.ToString();
            } else {
                Debug.LogError("tableCellUp.propertyList[i].type or tableCell.id is error!");
            }
        }



    }

    public void EquipmentOnClick(GameObject obj) {

        // The panel opens for any sender, but it is filled and the resource bar switched only for
        // the weapon or equipment object.
        heroEquipinfoSC.transform.gameObject.SetActive(true);
        if (obj == weaponObj) {
            heroEquipinfoSC.HeroEquipmentInit(heroId1,false,false);
            resourcesView.ShowResourceByType(ShowResourceType.HeroForge);
        } else if (obj == equipObj) {
            heroEquipinfoSC.HeroEquipmentInit(heroId2,false,false);
            resourcesView.ShowResourceByType(ShowResourceType.HeroForge);
        }
        

        // The level-up button is enabled and marked pressed whichever slot was clicked.
        UpBottomTimeControl upBottomTimeControlSc = leveUpBt.GetComponent<UpBottomTimeControl>();
        leveUpBt.GetComponent<BoxCollider>().enabled = true;
        upBottomTimeControlSc.btDown = true;
    }
    //显示数量的装备的星级
    int GetEquipmenSpriteLevelByStar(int starNum) {
        // Returns its input unchanged; callers already subtract one from the star count.
        return starNum;
    }

    #endregion
}
