/*
 * Shows one hero equipment entry (weapon or armor) and lets the player raise its level or star.
 * HeroEquipmentInit is the central refresh: it reads the entry for the current hero from the
 * equipment table, fills the current and next-level/next-star labels, bars and buttons, and calls
 * StarUpinfo for the part counts. Every upgrade path (coin level-up, fast level-up, gem or part
 * star-up, paid star-up) changes the table entry, saves it, and then calls HeroEquipmentInit again
 * to redraw. Fields such as curHeroId, ConsumType and heroEquipmentTable are set by
 * HeroEquipmentInit, so it must run before any button handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HeroEquipInfoShowController : MonoBehaviour {
	public UILabel typeName;
	public UISprite nowEquipSprite;
	public UILabel nowEquipName;
	public UILabel Level;
	public UILabel upLevelCoin;
	public UILabel equipInfo;
	public UILabel nextLevelAtk;
	public UILabel nextStarAtk;
	public UISprite nowFrameSprite;

	//星级
	public TweenPosition leftPanelTween;
	public TweenPosition StarPanelTween;
	public UILabel curStarManagerName;
	public UILabel curStarManagerLevel;
	public UISprite curStarManagerSprite;
	public UILabel curStarManagerAdd1;
	public UILabel curStarManagerAdd2;
	public UILabel curStarManagerAdd3;
	public UILabel curStarManagerRating;
	public UISprite curFrameSprite;

	public UILabel nextStarManagerName;
	public UILabel nextStarManagerLevel;
	public UISprite nextStarManagerSprite;
	public UILabel nextStarManagerAdd1;
	public UILabel nextStarManagerAdd2;
	public UILabel nextStarManagerAdd3;
	public UILabel nextStarManagerRating;
	public UISprite nextFrameSprite;
	public GameObject nextStarIcoinP;

	public GameObject levelStarManagerobj;
	public GameObject starManagerUpbyGemBt;
	public GameObject starManagerUpbyMateBt;
	public GameObject starManagerUpbyCashButton; 
	public UILabel starSpeedGems;
	public UILabel needAndHaveStarMate;
	public UILabel starSpeedMateNum;
	public GameObject leveUpBt;
	public GameObject fastLevelUpButton;
	public UILabel  levelCashLabel;
	public UILabel starCashLabel;
	public GameObject leveUpfalseBt;
	//升级条
	public UISprite levelScrollBarleftSprite;
	public UISprite  levelScrollBarrightSprite;

	public Transform starPlaneFontTrans;

	public HeroInfoController HeroInfoControllerCs;
	public GameObject  starManagerObj;

	////升级等级star

	public UpLevelAndStarEffect upLevelAndStarEffectC;
	public UpLevelAndStarEffect upLevelAndStarEffectCur;

	public UpLevelAndStarEffect upLevelEffectC;

	public GameObject StarIsFullObj;

	public GameObject UpStarBtParent;
	/// <summary>
	/// Table cached by HeroEquipmentInit; every click handler reads the current entry from its
	/// allTableDic.
	/// </summary>
	HeroEquipmentTable heroEquipmentTable;
	/// <summary>
	/// Potion id whose count is spent on star-ups; both branches of HeroEquipmentInit set it to the
	/// same value.
	/// </summary>
	int ConsumType;
	int curHeroId;
	/// <summary>
	/// Level and star saved at the top of HeroEquipmentInit; the preview code puts the entry back
	/// to these after its temporary Upgrade calls.
	/// </summary>
	public int curtLevel;
	public int curtStar;
	/// <summary>
	/// True while the star panel is slid open; OnStarBtClick flips it and OnBtClose resets it to
	/// false.
	/// </summary>
	bool animTween;
	public  HeroEquipment nowTableCell; 
	private ResourcesView resourcesView;

	/// <summary>
	/// Set true by a star-up refresh and cleared by ColorOpenEffect, so the frame fade-out and
	/// fade-in each run once per star-up.
	/// </summary>
	private bool colorState = true;
	public object popUpAnchor;

	// Use this for initialization
	private void Awake(){
		// Awake runs before Start and before any click, so StarUpinfo and OnBtClose can use
		// resourcesView.
		resourcesView = FindObjectOfType<ResourcesView>();
	}

	void Start () {
		nowTableCell = new HeroEquipment();
		animTween = false;
		PopupLayer.Instance.CloseAllModelViews ();

		// Click handlers for the fast level-up and cash star-up buttons are only registered when
		// cooperatorID is "7".
		if (ServerManager.cooperatorID == "7") {
			UIEventListener.Get (fastLevelUpButton).onClick = OnFastLevelUpButton;
			UIEventListener.Get (starManagerUpbyCashButton).onClick = OnUpStarBtClick;
		}
	}
	void Update () {
	}

	/// <summary>
	/// UpState is passed on to the star effect views; isStarUp is true only after a star was added
	/// and starts the frame fade. The body is ordered: the cached fields are set first because
	/// StarUpinfo, called partway through, reads heroEquipmentTable and curHeroId.
	/// </summary>
	public void HeroEquipmentInit(int heroID ,bool UpState = true,bool isStarUp = false){
		heroEquipmentTable = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
		HeroEquipment tableCell = new HeroEquipment();
		tableCell= nowTableCell = heroEquipmentTable.allTableDic[heroID];

		curtLevel = tableCell.level;
		curtStar = tableCell.star;
		curHeroId = heroID;
		//热点条设置
		bool levelUpState = tableCell.level <  tableCell.curMaxLevel;
		levelScrollBarrightSprite.gameObject.SetActive(true);
		// At full star the right bar and the whole star-up button group are hidden.
		if(tableCell.maxStar <= tableCell.star)
		{
			levelScrollBarrightSprite.gameObject.SetActive(false);
			starManagerUpbyMateBt.transform.parent.parent.gameObject.SetActive(false);
		}
		else
		{
			// The right bar shrinks as stars rise: star 2 of maxStar 5 gives 186 - 186 * 0.4 =
			// 111.6, cast to 111.
			levelScrollBarrightSprite.width = (int)(186 - 186 * ((float)tableCell.star / (float)tableCell.maxStar));
			starManagerUpbyMateBt.transform.parent.parent.gameObject.SetActive(true);
		}
		// The left bar fills by level fraction times star fraction: level 10 of 20 at star 2 of 5
		// gives 174 * 0.5 * 0.4 = 34.8, cast to 34.
		levelScrollBarleftSprite.width = (int)((174) * ((float)tableCell.level/(float)tableCell.curMaxLevel*((float)tableCell.star/(float)tableCell.maxStar)));
		leveUpBt.SetActive(levelUpState);
		leveUpfalseBt.SetActive(!levelUpState);
		if (ServerManager.cooperatorID == "7") {
			fastLevelUpButton.SetActive(levelUpState);
		} else {
			fastLevelUpButton.SetActive (false);
		}
		PaymentTable pt = Configurations.getTableByTableType<PaymentTable> ();
		// Ids 101 to 199 are treated as weapons; every other id takes the armor texts and prices.
		if (tableCell.id >100 && tableCell.id < 200) {
			typeName.text = TextLocalization.GetText("UI_Hero_Tab_Weapons_String");
			ConsumType = 3001;
			levelCashLabel.text = "￥" + pt.getPaymentPrice(PaymentType.HeroWeaponUpgrade);
			starCashLabel.text = "￥" + pt.getPaymentPrice(PaymentType.HeroWeaponUpStar);
		} 
		else {
			typeName.text = TextLocalization.GetText("UI_Hero_Tab_Armors_String");
			ConsumType = 3001;
			levelCashLabel.text = "￥" + pt.getPaymentPrice(PaymentType.HeroArmorUpgrade);
			starCashLabel.text = "￥" + pt.getPaymentPrice(PaymentType.HeroArmorUpStar);
		}
		StarUpinfo();
		upLevelCoin.text = ((int)tableCell.curLevelUpCost).ToString();
		Level.text = TextLocalization.GetText("UI_Evolve_Desc_Current_Level_String", tableCell.level, tableCell.curMaxLevel);
		UISprite curImageSprite = curStarManagerSprite;

		// Star is treated as 1-based, so star 3 reads index 2 of the sprite and name arrays; a
		// star of 0 would index -1.
		string name = tableCell.equipSript[GetEquipmenSpriteLevelByStar(tableCell.star-1)];
		nowEquipSprite.spriteName = name;
		curImageSprite.spriteName = name;

		UILabel curLabel  = curStarManagerName;
		name = TextLocalization.GetText(tableCell.equipName[tableCell.star-1]);
		nowEquipName.text = name;
		curLabel.text =name;

		UISprite curframe = nowFrameSprite;

		// The frame rarity is one above the star, so star 3 uses rarity 4.
		name = UISupport.GetSpriteNameByRarity(tableCell.star + 1);
		curFrameSprite.spriteName = name;
		curframe.spriteName = name;

		curStarManagerLevel.text = Level.text;
		curStarManagerAdd3.text =TextLocalization.GetText("UI_Evolve_Desc_Level_Cap_String" ,tableCell.curMaxLevel);
		// Rating is level times star, for example level 10 at star 3 gives 30.
		curStarManagerRating.text = TextLocalization.GetText("UI_Evolve_Desc_Rating_String",tableCell.level*tableCell.star);
		upLevelAndStarEffectCur.ShowUpStarView(tableCell.star,UpState,0.3f);
		if(isStarUp){
			colorState = true;
			StartCoroutine(ColorColseEffect(0.5f,curFrameSprite));
		}//退出时颜色变暗
		upLevelAndStarEffectC.ShowUpStarView(tableCell.star,UpState,1.3f);//进入时颜色变暗

		// Weapons take their labels from ATK entries, ids above 200 from HP entries, and id 104
		// also from REGEN entries; when several entries match, the last one in propertyList sets
		// the labels.
		foreach(LevelUpProperty info in tableCell.propertyList){

				if(info.type == LevelUpProperty.PropertyType.ATK  && tableCell.id >100 && tableCell.id < 200)
				{
					curStarManagerAdd1.text = TextLocalization.GetText("UI_Evolve_Desc_Total_Atk_String",info.value);
					curStarManagerAdd2.text =TextLocalization.GetText("UI_Evolve_Desc_Atk_Per_Lv_String",info.grow);
				equipInfo.text = TextLocalization.GetText(tableCell.equipInfo[tableCell.star-1],info.value );
				}
				else if(info.type == LevelUpProperty.PropertyType.HP  && tableCell.id >200)
				{
					curStarManagerAdd1.text =TextLocalization.GetText("UI_Evolve_Desc_Total_HP_String",info.value);
					curStarManagerAdd2.text =  TextLocalization.GetText("UI_Evolve_Desc_HP_Per_Lv_String",info.grow);
				equipInfo.text = TextLocalization.GetText(tableCell.equipInfo[tableCell.star-1],info.value );
				}
				else if(info.type == LevelUpProperty.PropertyType.REGEN  && tableCell.id ==104)
				{
					curStarManagerAdd1.text =TextLocalization.GetText("UI_Evolve_Desc_Total_Regen_String",info.value);
					curStarManagerAdd2.text = TextLocalization.GetText("UI_Evolve_Desc_Regen_Per_Lv_String",info.grow);
				equipInfo.text = TextLocalization.GetText(tableCell.equipInfo[tableCell.star-1],info.value );
				}
			
		}

		// Next-level preview: the entry is raised one level, its property list is read back from
		// the table, and the closing Upgrade(curtLevel, curtStar) returns it to the saved values,
		// so nothing after this block sees the raised level.
		if(tableCell.level <tableCell.curMaxLevel){
			//下等级属性显示
			int tep = tableCell.level+1;
			tableCell.Upgrade(tep,tableCell.star);
			
			HeroEquipmentTable heroEquipmentTable = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
			HeroEquipment tableCellUp = new HeroEquipment();
			tableCellUp= heroEquipmentTable.allTableDic[heroID];
			
			for(int i=0;i<tableCellUp.propertyList.Count;i++){
				if(tableCellUp.propertyList[i].type == LevelUpProperty.PropertyType.ATK  && tableCell.id >100 &&tableCell.id <200){
					
					nextLevelAtk.text = TextLocalization.GetText("UI_Equipment_Desc_Next_Attack_String", tableCellUp.propertyList[i].value);
					
				}else if(tableCellUp.propertyList[i].type == LevelUpProperty.PropertyType.HP  && tableCell.id >200){
					
					nextLevelAtk.text = TextLocalization.GetText("UI_Equipment_Desc_Next_HP_String", tableCellUp.propertyList[i].value);
				}
				else if(tableCellUp.propertyList[i].type == LevelUpProperty.PropertyType.REGEN  && tableCell.id ==104){
					
					nextLevelAtk.text = TextLocalization.GetText("UI_Equipment_Desc_Next_Regen_String", tableCellUp.propertyList[i].value);
				}
				else{
					// Logged once for each property entry that matches none of the branches, which
					// can happen several times per refresh.
					UnityEngine.Debug.LogError("tableCellUp.propertyList[i].type or tableCell.id is error!");
				}
			}
			tableCell.Upgrade(curtLevel,curtStar);
			
		}else{
			nextLevelAtk.text = TextLocalization.GetText("UI_Evolve_Desc_Max_Level_String");
		}
		// Next-star preview uses the same raise, read back and restore steps with star + 1 at the
		// current level.
		if(tableCell.star < tableCell.maxStar){

			UpStarBtParent.SetActive(true);
			//下星级属性显示等级属性
			int tepi = tableCell.star+1;
			tableCell.Upgrade(tableCell.level,tepi);

			HeroEquipmentTable heroEquipmentTable = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
			HeroEquipment tableCellUp = new HeroEquipment();
			tableCellUp= heroEquipmentTable.allTableDic[heroID];
		
			nextStarManagerName.transform.parent.gameObject.SetActive(true);
			StarIsFullObj.SetActive(false);
			nextStarManagerLevel.enabled = true;
			nextStarManagerLevel.text =  TextLocalization.GetText("UI_Evolve_Desc_Current_Level_String" ,tableCellUp.level,tableCellUp.curMaxLevel);
			nextStarManagerAdd3.text = TextLocalization.GetText("UI_Evolve_Desc_Level_Cap_String",tableCellUp.curMaxLevel);
			// Next rating multiplies the previewed star by the current level, for example star 4
			// at level 10 gives 40.
			nextStarManagerRating.text = TextLocalization.GetText("UI_Evolve_Desc_Rating_String",tableCellUp.star*tableCell.level);
			// Lights as many star icons as the previewed star count.
			StarIcoinC(nextStarIcoinP,tableCellUp.star);
			// Asks the UITable to lay out again after icons were switched on or off.
			nextStarIcoinP.GetComponent<UITable>().repositionNow = true;
			nextFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(tableCellUp.star + 1);

			for(int i=0;i<tableCellUp.propertyList.Count;i++){
				if(tableCellUp.propertyList[i].type == LevelUpProperty.PropertyType.ATK  && tableCell.id >100 &&tableCell.id <200){

					nextStarManagerAdd1.text = TextLocalization.GetText("UI_Evolve_Desc_Total_Atk_String",tableCellUp.propertyList[i].value.ToString("#0"));
					nextStarManagerAdd2.text =  TextLocalization.GetText("UI_Evolve_Desc_Atk_Per_Lv_String",tableCellUp.propertyList[i].grow.ToString("#0"));
					nextStarAtk.text = TextLocalization.GetText("UI_Equipment_Desc_Next_Star_Attack_String",tableCellUp.propertyList[i].grow.ToString("#0"));
					nextStarManagerName.text = TextLocalization.GetText(tableCellUp.equipName[GetEquipmenSpriteLevelByStar(tableCell.star-1)]);
					nextStarManagerSprite.spriteName  = tableCellUp.equipSript[tableCell.star-1];
				}else if(tableCellUp.propertyList[i].type == LevelUpProperty.PropertyType.HP  && tableCell.id >200){

					nextStarManagerAdd1.text = TextLocalization.GetText("UI_Evolve_Desc_Total_HP_String",tableCellUp.propertyList[i].value.ToString("#0"));
					nextStarManagerAdd2.text = TextLocalization.GetText("UI_Evolve_Desc_HP_Per_Lv_String",tableCellUp.propertyList[i].grow.ToString("#0"));
					nextStarAtk.text =TextLocalization.GetText("UI_Equipment_Desc_Next_Star_Attack_String",tableCellUp.propertyList[i].grow.ToString("#0"));
					nextStarManagerName.text = TextLocalization.GetText(tableCellUp.equipName[tableCell.star-1]);
					nextStarManagerSprite.spriteName  = tableCellUp.equipSript[GetEquipmenSpriteLevelByStar(tableCell.star-1)];
				}else if(tableCellUp.propertyList[i].type == LevelUpProperty.PropertyType.REGEN  && tableCell.id ==104){

					nextStarManagerAdd1.text = TextLocalization.GetText("UI_Evolve_Desc_Total_Regen_String",tableCellUp.propertyList[i].value.ToString("#0"));
					nextStarAtk.text = TextLocalization.GetText("UI_Equipment_Desc_Next_Star_Attack_String",tableCellUp.propertyList[i].grow.ToString("#0"));
					nextStarManagerAdd2.text =  TextLocalization.GetText("UI_Evolve_Desc_Regen_Per_Lv_String",tableCellUp.propertyList[i].grow.ToString("#0"));
					nextStarManagerName.text = TextLocalization.GetText(tableCellUp.equipName[GetEquipmenSpriteLevelByStar(tableCell.star-1)]);
					nextStarManagerSprite.spriteName  = tableCellUp.equipSript[tableCell.star-1];
				}
				else{
					UnityEngine.Debug.LogError("tableCellUp.propertyList[i].type or tableCell.id is error!");
				}
			}
			tableCell.Upgrade(curtLevel,curtStar);
			
		}else{
			// At full star the next-star panel is hidden and StarIsFullObj shown in its place.
			nextStarAtk.text = TextLocalization.GetText("UI_Evolve_Desc_Max_Star_String");
			nextStarManagerLevel.enabled = false;
			nextStarManagerName.transform.parent.gameObject.SetActive(false);
			StarIsFullObj.SetActive(true);
			UpStarBtParent.SetActive(false);

		}
		if(HeroInfoControllerCs !=null){
			HeroInfoControllerCs.HeroModelEquipInfoC();
		}
		HeroInfoControllerCs.RefreshHeroInfo();
	}

	/// <summary>
	/// Compares owned parts with the current star-up cost and picks the part button or the gem
	/// button. For example, need 10 and own 4 gives a gem price of costGem * 6 and asks for 6 more
	/// parts; with own 12 only the count text is set.
	/// </summary>
	void StarUpinfo(){
		PotionTable potionTable = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
		Potion potion = potionTable.GetPotionByID(ConsumType);
		int need =  (int)heroEquipmentTable.allTableDic[curHeroId].curStarUpCost;
		bool isEnough = potion.own >= need ;
		if(!isEnough){
			needAndHaveStarMate.text = TextLocalization.GetText("UI_Evolve_Desc_Need_Part_Enough_String",potion.own,need);

			starSpeedGems.text = (potion.costGem*(need-potion.own)).ToString();
			starSpeedMateNum.text = TextLocalization.GetText("UI_Evolve_Btn_Get_More_Part_String",need-potion.own);
		}
		else{
			needAndHaveStarMate.text = TextLocalization.GetText("UI_Evolve_Desc_Need_Part_Enough_String",potion.own,need);
		}
		starManagerUpbyMateBt.SetActive(isEnough);
		starManagerUpbyGemBt.SetActive(!isEnough);
		if (ServerManager.cooperatorID == "7") {
			starManagerUpbyCashButton.SetActive (true);
		} else {
			starManagerUpbyCashButton.SetActive (false);
		}
		// Animates the fragment counter from the number now shown to the owned amount; the label
		// text must parse as an integer.
		var numberAnimator = resourcesView.fragmentLabel.GetComponent<NumberAnimator> ();
		numberAnimator.numberLabel = resourcesView.fragmentLabel;
		numberAnimator.StartAnim (int.Parse (resourcesView.fragmentLabel.text), potion.own, 1f);
	}

	/// <summary>
	/// Toggles the star panel: when closed, the left panel slides from x 400 to 165 and the star
	/// panel from 205 to 430; when open, the same moves run backwards. The button sprite and label
	/// offset of 2 are swapped to match.
	/// </summary>
	public void OnStarBtClick(){
		if(animTween){
			leftPanelTween.enabled = true;
			StarPanelTween.enabled = true;
			leftPanelTween.from = new Vector3(165,40,616);
			leftPanelTween.to = new Vector3(400,40,616);
			StarPanelTween.from = new Vector3(430,0,0);
			StarPanelTween.to = new Vector3(205,0,0);
			StarPanelTween.ResetToBeginning();
			leftPanelTween.ResetToBeginning();
			animTween = false;
			starManagerObj.GetComponent<UIButton>().normalSprite = "Btn_Forge";
			starPlaneFontTrans.localPosition = new Vector3(starPlaneFontTrans.localPosition.x-2,starPlaneFontTrans.localPosition.y+2,starPlaneFontTrans.transform.localPosition.z);
		}else{
			levelStarManagerobj.SetActive(true);
			leftPanelTween.enabled = true;
			StarPanelTween.enabled = true;
			leftPanelTween.from = new Vector3(400,42,616);
			leftPanelTween.to = new Vector3(165,42,616);
			StarPanelTween.from = new Vector3(205,0,0);
			StarPanelTween.to = new Vector3(430,0,0);
			StarPanelTween.ResetToBeginning();
			leftPanelTween.ResetToBeginning();
			animTween = true;
			starManagerObj.GetComponent<UIButton>().normalSprite = "Btn_Forge_Pressed";
			starPlaneFontTrans.localPosition = new Vector3(starPlaneFontTrans.localPosition.x+2,starPlaneFontTrans.localPosition.y-2,starPlaneFontTrans.transform.localPosition.z);
			// Marks the part star-up button as ready when the panel opens, so OnUpStarBtClick does
			// not return at its btDown check.
			starManagerUpbyMateBt.GetComponent<UpBottomTimeControl>().btDown = true;

		}
		upLevelAndStarEffectCur.greenFrame.SetActive(false);
	}

	/// <summary>
	/// Coin level-up. btDown acts as a cooldown gate: it is cleared after a level-up and set again
	/// by UpBtTimeControl after 1.3 seconds.
	/// </summary>
	public void OnUplevelBtClick(){
		UIPlaySound leveUpBtUIPlaySound = leveUpBt.GetComponent<UIPlaySound>();
		UpBottomTimeControl  leveUpBtUpBottomTimeControl = leveUpBt.GetComponent<UpBottomTimeControl>();
		if (!leveUpBtUpBottomTimeControl.btDown)
			return;
		leveUpBt.GetComponent<BoxCollider>().enabled = true;

		HeroEquipment tableCell = new HeroEquipment();
		tableCell= heroEquipmentTable.allTableDic[curHeroId];
		// Coins are checked and then spent; if CostResource reports failure nothing else happens,
		// and if coins are short the not-enough dialog opens and the method returns.
		if(TempleData.Instance.IsEnoughResource (StoreType.Coin,(int)tableCell.curLevelUpCost))
		{
			if(!TempleData.Instance.CostResource(StoreType.Coin,(int)tableCell.curLevelUpCost)) return;
			leveUpBtUIPlaySound.enabled = true;
			leveUpBtUIPlaySound.Play();
			leveUpBt.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			if(popUpAnchor == null)
			{
				popUpAnchor = GameObject.Find ("UI Root (2D)/Camera/PopUpAdapter/PopUp");
			}
			PopupNotEnoughDialog.ShowDialog(ResourceType.Coin);
			return;
		}

		// Raise by one, save, then redraw with UpState false before playing the level effect.
		tableCell.Upgrade(tableCell.level+1,tableCell.star);
		heroEquipmentTable.SaveEquipmentDataToDB(curHeroId,true);
		HeroEquipmentInit(curHeroId,false);
		upLevelEffectC.ShowUpLevelEffectControl(0.1f);

		leveUpBtUpBottomTimeControl.btDown = false;
		StartCoroutine(leveUpBtUpBottomTimeControl.UpBtTimeControl(1.3f));

		///add one achievement count
		AchievementCondition condition = new AchievementCondition(AchievementConditionType.ID, tableCell.id.ToString());
		AchievementCondition conditionSub = new AchievementCondition(AchievementConditionType.SubType, "Level");
		List<AchievementCondition> conditions = new List<AchievementCondition>{condition,conditionSub};
		
		AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Equipment, AchievementActionType.Upgrade, 1, conditions, true);


		try
		{
			Dictionary<string,string> eventParam = new Dictionary<string, string>();
			eventParam.Add("st1","ECO");
			eventParam.Add("st2","HC_SINK");
			eventParam.Add("st3",TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
			eventParam.Add("v",tableCell.curLevelUpCost.ToString());
			// Runs after Upgrade, so newLevel and the event id carry the new level: id 101 raised
			// to 6 gives "UpgradeEquipment101_6". Any exception while sending is only logged.
			string data = "{\"eco_type\":\"UpgradeEquipment\",\"equipmentID\":"+tableCell.id+",\"newLevel\":"+tableCell.level+"}";
			eventParam.Add("data", data);
			string eventID = "UpgradeEquipment" + tableCell.id + "_" + tableCell.level;
			KontagentBinding.customEvent(eventID, eventParam);
		}
		catch(System.Exception ex)
		{
			UnityEngine.Debug.Log(ex.ToString());
		}
	}

	void OnFastLevelUpButton(GameObject go){
		FastLevelUpToTop();
	}

	/// <summary>
	/// With pay switched on, the level-up runs only from the billing callback, chosen by
	/// cooperatorID; otherwise it runs right away.
	/// </summary>
	void FastLevelUpToTop(){
		if (PayCode.SwitchOnPay) {
			if (ServerManager.cooperatorID == "7") {
				CmBillingAndroid.Instance.DoBilling(true, true, PayCode.AllyManagementUiControl_FasLevelUp_Y, string.Empty, gameObject.name, "OnBillingResult_LevelUp");
			} else if (ServerManager.cooperatorID == "8") {
				UniPayBillingAndroid.Instance.DoBilling (PayCode.AllyManagementUiControl_FasLevelUp_L, gameObject.name, "OnBillingResult_LevelUp");
			} else if (ServerManager.cooperatorID == "9") {
				DxBillingAndroid.Instance.DoBilling (PayCode.AllyManagementUiControl_FasLevelUp_D, gameObject.name, "OnBillingResult");

			}
		}
		else {			
			LevelUp ();
		}

	}

	/// <summary>
	/// For cooperatorID "7" the result is pipe-separated and the second field is the status, so
	/// "x|1" becomes "1". Only "1" levels up; every other value does nothing.
	/// </summary>
	void OnBillingResult_LevelUp(string result){
		if (ServerManager.cooperatorID == "7") {
			string[] buyResult = result.Split ('|');
			result = buyResult [1];
		}
		Debug.Log (ServerManager.cooperatorID+"  BillingResult:" + result);
		switch (result) {
		case "1":
			LevelUp ();
			break;
		case "2":
		default:
			break;
		}
	}

	/// <summary>
	/// Raises straight to curMaxLevel without spending coins, then saves and redraws.
	/// </summary>
	void LevelUp(){
		fastLevelUpButton.GetComponent<UIPlaySound>().Play();

		HeroEquipment tableCell = new HeroEquipment();
		tableCell = heroEquipmentTable.allTableDic[curHeroId];
		int oldLevel = tableCell.level;
		tableCell.Upgrade (tableCell.curMaxLevel, tableCell.star);
		heroEquipmentTable.SaveEquipmentDataToDB (curHeroId, true);
		HeroEquipmentInit (curHeroId, false);
		upLevelEffectC.ShowUpLevelEffectControl (0.1f);

		//add one achievement count
		AchievementCondition condition = new AchievementCondition (AchievementConditionType.ID, tableCell.id.ToString ());
		AchievementCondition conditionSub = new AchievementCondition (AchievementConditionType.SubType, "Level");
		List<AchievementCondition> conditions = new List<AchievementCondition> {condition,conditionSub};

		// Achievement progress is the number of levels gained: from level 12 to a cap of 20 counts
		// 8.
		AchievementManager.Instance.SubmitAchievementAddEvent (AchievementObjectType.Equipment, AchievementActionType.Upgrade, tableCell.curMaxLevel-oldLevel, conditions, true);
	}


	/// <summary>
	/// Handles the gem, part and cash star-up buttons, telling them apart by the clicked object. It
	/// returns early while the part button's cooldown is not ready or when the entry is already at
	/// maxStar.
	/// </summary>
	public void OnUpStarBtClick(GameObject obj){
		UpBottomTimeControl starManagerUpbyMateBtControl = starManagerUpbyMateBt.GetComponent<UpBottomTimeControl>();
		if( !starManagerUpbyMateBtControl.btDown  )
			return;
		PotionTable potionTable = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
		Potion potion = potionTable.GetPotionByID(ConsumType);
		HeroEquipment tableCell = new HeroEquipment();
		tableCell= heroEquipmentTable.allTableDic[curHeroId];
		if(tableCell.star >= tableCell.maxStar )return;

		if(obj ==starManagerUpbyGemBt){

			// Gems pay only for the missing parts: cost 10, own 4 and costGem 5 give 30 gems.
			int needCost = (int) (potion.costGem*(tableCell.curStarUpCost-potion.own));
			if(TempleData.Instance.IsEnoughResource(StoreType.Gem,needCost))
			{
				TempleData.Instance.CostResource(StoreType.Gem,needCost);
				int needToAdd = (int)tableCell.curStarUpCost - potion.own;
				// This path buys the missing parts but does not raise the star; the redraw then
				// shows the part button, which does the star-up.
				potionTable.AddPotion(3001,needToAdd,true);
				HeroEquipmentInit(curHeroId,false);

				///add one achievement count
				AchievementCondition condition = new AchievementCondition(AchievementConditionType.ID, tableCell.id.ToString());
				AchievementCondition conditionSub = new AchievementCondition(AchievementConditionType.SubType, "Star");
				List<AchievementCondition> conditions = new List<AchievementCondition>{condition,conditionSub};

				AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Equipment, AchievementActionType.Upgrade, 1, conditions, true);

				try
				{
					Dictionary<string,string> eventParam = new Dictionary<string, string>();
					eventParam.Add("st1","ECO");
					eventParam.Add("st2","HC_SINK");
					eventParam.Add("st3",TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
					eventParam.Add("v",needCost.ToString());
					string data = "{\"eco_type\":\"BuyOre\",\"equipmentID\":"+nowTableCell.id+"}";
					eventParam.Add("data", data);
					string eventID = "BuyOre";
					KontagentBinding.customEvent(eventID, eventParam);
				}
				catch(System.Exception ex)
				{
					UnityEngine.Debug.Log(ex.ToString());
				}

				// Reports the purchase with a unit price of gems per part, 30 / 6 = 5 in the
				// example above.
				DataAnalysisManager.Instance.OnItemPurchase("Ore_" + tableCell.id + "_" + tableCell.star, needToAdd, (double)needCost / (double)needToAdd);

			}
			else
			{
				if(popUpAnchor == null)
				{
					popUpAnchor = GameObject.Find ("UI Root (2D)/Camera/PopUpAdapter/PopUp");
				}
				PopupNotEnoughDialog.ShowDialog(ResourceType.Gem);
			}

		}
		else if(obj ==starManagerUpbyMateBt){
			// Part star-up: the cost is taken from the owned parts, the star is raised by one, the
			// entry is saved, and the redraw with isStarUp true starts the frame fade.
			potionTable.SavePotion(ConsumType,potion.own - (int)tableCell.curStarUpCost,true);
			tableCell.Upgrade(tableCell.level,tableCell.star+1);
			heroEquipmentTable.SaveEquipmentDataToDB(curHeroId,true);
			HeroEquipmentInit(curHeroId,true,true);
			
			starManagerUpbyMateBtControl.btDown = false;
			// The part button is locked for 2.3 seconds before it takes another click.
			StartCoroutine(starManagerUpbyMateBtControl.UpBtTimeControl(2.3f));

            UIPlaySound starManagerUpbyMateBtBtPlaySound = starManagerUpbyMateBt.GetComponent<UIPlaySound>();
			starManagerUpbyMateBtBtPlaySound.enabled = true;
			starManagerUpbyMateBtBtPlaySound.Play();

			try
			{
				Dictionary<string,string> eventParam = new Dictionary<string, string>();
				eventParam.Add("st1","ECO");
				eventParam.Add("st2","HC_SINK");
				eventParam.Add("st3",TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
				eventParam.Add("v",tableCell.curStarUpCost.ToString());
				LevelConfigTable LevelConfigData = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
				int latestLevel = LevelConfigData.maxUnlockMapLevel;
				// newLevel here holds the new star count, read after Upgrade.
				string data = "{\"latest_map_id\":"+latestLevel+",\"equipmentID\":"+tableCell.id+",\"newLevel\":"+tableCell.star+"}";
				eventParam.Add("data", data);
				string eventID = "UseOre" + tableCell.id + "_" + tableCell.star;
				KontagentBinding.customEvent(eventID, eventParam);
			}
			catch(System.Exception ex)
			{
				UnityEngine.Debug.Log(ex.ToString());
			}

			DataAnalysisManager.Instance.OnCraftEquipment (tableCell.id, tableCell.star);

		}
		else if (obj.Equals (starManagerUpbyCashButton)) {
			FastStarUp ();
		}

	}
		
	/// <summary>
	/// Same billing switch as FastLevelUpToTop, with the star-up callback; with pay off, StarUp
	/// runs at once.
	/// </summary>
	void FastStarUp(){
		if (PayCode.SwitchOnPay) {
			if (ServerManager.cooperatorID == "7") {
				CmBillingAndroid.Instance.DoBilling(true, true, PayCode.AllyManagementUiControl_FastStarUp_Y, string.Empty, gameObject.name, "OnBillingResult_StarUp");
			} else if (ServerManager.cooperatorID == "8") {
				UniPayBillingAndroid.Instance.DoBilling (PayCode.AllyManagementUiControl_FastStarUp_L, gameObject.name, "OnBillingResult_StarUp");
			} else if (ServerManager.cooperatorID == "9") {
				DxBillingAndroid.Instance.DoBilling (PayCode.AllyManagementUiControl_FastStarUp_D, gameObject.name, "OnBillingResult");

			}
		}
		else {			
			StarUp ();
		}
	}

	/// <summary>
	/// Parses the billing result the same way as OnBillingResult_LevelUp; only "1" adds a star.
	/// </summary>
	void OnBillingResult_StarUp(string result){
		if (ServerManager.cooperatorID == "7") {
			string[] buyResult = result.Split ('|');
			result = buyResult [1];
		}
		Debug.Log (ServerManager.cooperatorID+"  BillingResult:" + result);
		switch (result) {
		case "1":
			StarUp ();	
			break;
		case "2":
		default:
			break;
		}
	}

	/// <summary>
	/// Adds one star without spending parts, then saves and redraws as a star-up.
	/// </summary>
	void StarUp(){
		HeroEquipment tableCell = new HeroEquipment();
		tableCell = heroEquipmentTable.allTableDic[curHeroId];
		tableCell.Upgrade (tableCell.level, tableCell.star + 1);
		heroEquipmentTable.SaveEquipmentDataToDB(curHeroId,true);
		HeroEquipmentInit (curHeroId, true, true);
		starManagerUpbyCashButton.GetComponent<UIPlaySound>().Play();
	}

        //关闭hero装备页面
	public void OnBtClose(){
		// Puts both panels back at fixed closed positions and clears animTween, so the next
		// OnStarBtClick opens the star panel again.
		animTween = false;
		leftPanelTween.transform.localPosition = new Vector3(410,42,616);
		StarPanelTween.transform.localPosition = new Vector3(200,0,0);
		levelStarManagerobj.SetActive(false);
		gameObject.SetActive(false);
		upLevelEffectC.ClosePlaneInitEffect();
		resourcesView.ShowResourceByType(ShowResourceType.Hero);
	}

	public void OnStarInfoShowBt(){
		//show starinfoPop
		levelStarManagerobj.SetActive(true);
	}

	/// <summary>
	/// Maps a zero-based star index straight to the sprite index; callers pass star - 1.
	/// </summary>
	int GetEquipmenSpriteLevelByStar(int starNum){
		return starNum;
	}

	/// <summary>
	/// Children are walked in transform order and the first starNum are shown: starNum 3 with 5
	/// children shows 3 and hides 2.
	/// </summary>
	void StarIcoinC(GameObject  iconPrant,int starNum){
		int i = 1;
		foreach(Transform Child in iconPrant.transform)
		{
			if(i<=starNum){
				Child.gameObject.SetActive(true);
			}
			else{
				Child.gameObject.SetActive(false);
			}
			
			i++;
		}
	}

	/// <summary>
	/// Plays the level effect, waits, then fades the sprite from alpha 1 to 0 only if colorState is
	/// still true, so a ColorOpenEffect during the wait skips the fade-out.
	/// </summary>
	IEnumerator ColorColseEffect(float time,UISprite sprite){
		upLevelAndStarEffectCur.ShowUpLevelEffectControl(0.5f);
		yield return new WaitForSeconds(time);

		if (colorState) {
			TweenAlpha  spriteT = sprite.transform.GetComponent<TweenAlpha>();
			spriteT.enabled = true;
			spriteT.from = 1;
			spriteT.to = 0;
			spriteT.ResetToBeginning();
		}
	}

	/// <summary>
	/// Fades the given object in from alpha 0 to 1 and sets the frame to the rarity of
	/// nowTableCell.star, one below the star + 1 used in HeroEquipmentInit. Clearing colorState
	/// means repeat calls do nothing until the next star-up refresh.
	/// </summary>
	public void ColorOpenEffect(GameObject btObj){
		if (colorState) {
			curFrameSprite.spriteName = UISupport.GetSpriteNameByRarity(nowTableCell.star);
			TweenAlpha  sprite = btObj.transform.GetComponent<TweenAlpha>();
			sprite.enabled = true;
			sprite.from = 0;
			sprite.to = 1;
			sprite.ResetToBeginning();
			colorState = false;
		}
	}
}
