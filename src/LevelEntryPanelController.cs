/*
 * Fills a level's entry panel from a LevelConfig and handles the choice between three normal modes
 * and the hero and ally special modes. InitLevelEntryPanel wires the tab buttons and sets the
 * lock, key and scroll markers from levelDataDic. When NormalMode2 has a record, it asks the
 * server (request 10013) for special-mode cooldowns, and it then clicks the tab after the highest
 * recorded mode. Each tab handler stores its mode in levelModelType, and SetAndShowReward and
 * RefreshCommonUI redraw rewards, best score and monsters for it. The server callback and two
 * countdown coroutines move the special-mode status nodes between locked, offline, countdown and
 * ready.
 */
using UnityEngine;
using System.Collections;
using DeJson;
using msg.to;
using msg.from;
using System.Collections.Generic;

public class LevelEntryPanelController : MonoBehaviour {

	/// <summary>
	/// Mode of the tab last selected; the reward, best-score and start-button code all read it.
	/// </summary>
	LevelModelType levelModelType;
	LevelConfigTable levelConfigTable;
	LevelConfig levelConfig;
	
	/// <summary>
	/// Static, so it keeps the scene name of the level last initialized here after this panel is
	/// gone.
	/// </summary>
	public static string selectLevel = "";
	public UILabel titleLabel;
	public UIScrollView uiScrollView;
	public UIGrid monsterGrid;
	/// <summary>
	/// One view per monster slot. RefreshCommonUI indexes it by position in levelConfig.monstersID,
	/// so it needs at least that many entries.
	/// </summary>
	public LevelIntroductionOfMonsterView[] monstersView;
	public Transform miniMapParent;

	public GameObject nextButton;
	public UILabel nextTipsLabel;
	
	public GameObject closeButton;
	
	public UITexture miniMapTex;
	
	public UILabel levelDesc;

	public GameObject rewardNormalModeNode;
	public FeedBackItemCtrl rewardAllyItem;
	public GameObject getAllyMarkGO;
	public GameObject[] rewardSpecialModeNodes;
	public UILabel[] rewardFragmentpercentageLabels;

	public UILabel bestScoreLabel;
	public UILabel rewardCoinNumLabel;
	
	/// <summary>
	/// Widgets of one normal-mode tab; indices 0 to 2 pair with NormalMode0 to NormalMode2. Each
	/// Get/NotGet pair is shown as opposites: the key once the mode has any star, the scroll only
	/// at 5 stars.
	/// </summary>
	[System.Serializable]
	public class NormalModeCommonPart{
		public GameObject buttonGO;
		
		public GameObject lockNode;

		public GameObject GetKeyGO;
		public GameObject NotGetKeyGO;

		public GameObject GetScrollGO;
		public GameObject NotGetScrollGO;
	}
	
	public NormalModeCommonPart[] normalModeCommonParts;
	
	public GameObject heroModeButton;
	
	public GameObject heroModeLockNode;
	public GameObject heroModeReadyNode;
	public GameObject heroModeCountdownNode;
	public GameObject heroModeOfflineNode;
	public UILabel heroModeRemainTimeLabel;
	
	public GameObject allyModeButton;
	
	public GameObject allyModeLockNode;
	public GameObject allyModeReadyNode;
	public GameObject allyModeCountdownNode;
	public GameObject allyModeOfflineNode;
	public UILabel allyModeRemainTimeLabel;
	
	/// <summary>
	/// Must run before any tab handler, since they all read the levelConfig stored here.
	/// </summary>
	public void InitLevelEntryPanel(LevelConfigTable levelConfigTable, LevelConfig levelConfig){
		EventDelegate.Add(normalModeCommonParts[0].buttonGO.GetComponent<UIButton>().onClick, NormalMode0ButtonOnClick);
		EventDelegate.Add(normalModeCommonParts[1].buttonGO.GetComponent<UIButton>().onClick, NormalMode1ButtonOnClick);
		EventDelegate.Add(normalModeCommonParts[2].buttonGO.GetComponent<UIButton>().onClick, NormalMode2ButtonOnClick);
		EventDelegate.Add(heroModeButton.GetComponent<UIButton>().onClick, HeroModeButtonOnClick);
		EventDelegate.Add(allyModeButton.GetComponent<UIButton>().onClick, AllyModeButtonOnClick);

		this.levelConfigTable = levelConfigTable;
		this.levelConfig = levelConfig;
		// InitLevelInfo carries the level ID; NextButtonOnClick later sets the mode beside it.
		InitLevelInfo.levelID = levelConfig.levelID;
		
		selectLevel = levelConfig.sceneName;
		titleLabel.text = TextLocalization.GetText(levelConfig.name);
		
		// A tab is unlocked by a record for the mode before it: NormalMode1's tab needs
		// NormalMode0 in levelDataDic, and NormalMode2's tab needs NormalMode1. Tab 0 has no lock.
		if(!levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode0)){
			normalModeCommonParts[1].lockNode.SetActive(true);
		}else{
			normalModeCommonParts[1].lockNode.SetActive(false);
		}
		
		if(!levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode1)){
			normalModeCommonParts[2].lockNode.SetActive(true);
		}else{
			normalModeCommonParts[2].lockNode.SetActive(false);
		}
		
		if(levelConfig.isHasHeroModel){
			heroModeButton.SetActive(true);
		}else{
			heroModeButton.SetActive(false);
		}
		
		if(levelConfig.isHasAllyModel){
			allyModeButton.SetActive(true);
		}else{
			allyModeButton.SetActive(false);
		}
		
		int i, stars;
		// Tab i reads the record for enum value i+2, so NormalMode0 must equal 2. Example: 3 stars
		// shows the key and the empty scroll; 5 stars shows both as earned; no record counts as 0
		// stars and shows neither.
		for(i = 0; i < 3; i++){
			stars = 0;
			
			if(levelConfig.levelDataDic.ContainsKey((LevelModelType)(i+2))){
				stars = levelConfig.levelDataDic[(LevelModelType)(i+2)].star;
			}
			
			if(stars > 0){
				if(stars == 5){
					normalModeCommonParts[i].GetScrollGO.SetActive(true);
					normalModeCommonParts[i].NotGetScrollGO.SetActive(false);
				}else{
					normalModeCommonParts[i].GetScrollGO.SetActive(false);
					normalModeCommonParts[i].NotGetScrollGO.SetActive(true);
				}
				
				normalModeCommonParts[i].GetKeyGO.SetActive(true);
				normalModeCommonParts[i].NotGetKeyGO.SetActive(false);
			}else{
				normalModeCommonParts[i].GetKeyGO.SetActive(false);
				normalModeCommonParts[i].NotGetKeyGO.SetActive(true);
				
				normalModeCommonParts[i].GetScrollGO.SetActive(false);
				normalModeCommonParts[i].NotGetScrollGO.SetActive(true);
			}
		}
		
		// Special modes open only after NormalMode2 has a record. Their nodes show offline until
		// SelectLevelInfoCallback replaces them with countdown or ready, based on the server
		// reply.
		if(levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode2)){
			SelectLevelInfoFromMsg selectLevelInfoFromMsg = new SelectLevelInfoFromMsg();
			string jsonData = Serializer.Serialize(selectLevelInfoFromMsg, false);
			Debug.LogError("string jsonData = Serializer.Serialize(selectLevelInfoFromMsg)---" + jsonData);
			ServerManager.Instance.GET(10013, jsonData, SelectLevelInfoCallback);
			
			CloseAllHeroModeNode();
			heroModeOfflineNode.SetActive(true);//offline mode
			
			CloseAllAllyModeNode();
			allyModeOfflineNode.SetActive(true);//offline mode
		}else{
			CloseAllHeroModeNode();
			heroModeLockNode.SetActive(true);//locked mode
			
			CloseAllAllyModeNode();
			allyModeLockNode.SetActive(true);//locked mode
		}
		
		miniMapTex.uvRect = levelConfig.mapTextureUVRect;
		LoadAssetBundle.Instance.LoadObjectAsyncFromCache("LevelMapTextures", levelConfig.mapTextureName, OnMapTextureLoaded);
		
		// Finds the highest recorded mode, starting from AllyMode so an empty dictionary still
		// reaches the AllyMode case. Example: records for NormalMode0 and NormalMode1 give
		// NormalMode1, and the switch opens the NormalMode2 tab, one past the highest record.
		LevelModelType maxModelType = LevelModelType.AllyMode;
		foreach(LevelModelType levelModelType in levelConfig.levelDataDic.Keys){
			maxModelType = (maxModelType <= levelModelType) ? levelModelType : maxModelType;
		}
		
		// While the offline node is showing, NormalMode2 has a record; forcing NormalMode1 here
		// opens the NormalMode2 tab instead of the hero tab.
		if(heroModeOfflineNode.activeSelf){
			maxModelType = LevelModelType.NormalMode1;
		}

		// startsActive marks the matching UIToggle, and the direct handler call fills the panel
		// because no click has happened yet.
		switch(maxModelType){
			case LevelModelType.AllyMode:
				normalModeCommonParts[0].buttonGO.GetComponent<UIToggle>().startsActive = true;
				NormalMode0ButtonOnClick();
				break;
			case LevelModelType.NormalMode0:
				normalModeCommonParts[1].buttonGO.GetComponent<UIToggle>().startsActive = true;
				NormalMode1ButtonOnClick();
				break;
			case LevelModelType.NormalMode1:
				normalModeCommonParts[2].buttonGO.GetComponent<UIToggle>().startsActive = true;
				NormalMode2ButtonOnClick();
				break;
			case LevelModelType.NormalMode2:
				heroModeButton.GetComponent<UIToggle>().startsActive = true;
				HeroModeButtonOnClick();
				break;
		}
	}

	/// <summary>
	/// Runs when request 10013 returns. An empty status is treated as success; any other status
	/// leaves the offline nodes in place. It rewrites the win flags of every level in the table,
	/// then sets this level's status nodes.
	/// </summary>
	void SelectLevelInfoCallback(string status, string text){
		Debug.LogError("void SelectLevelInfoCallback(string status, string text)---status:" + status + "---text:" + text);
		if(string.IsNullOrEmpty(status)){
			Deserializer deserializer = new Deserializer();
			SelectLevelInfoToMsg selectLevelInfoToMsg = deserializer.Deserialize<SelectLevelInfoToMsg>(text);
			
			// Remaining cooldown in seconds, read when the countdown coroutines start.
			levelConfigTable.heroModeCDRemainTime = selectLevelInfoToMsg.data.mode1_time;
			levelConfigTable.allyModeCDRemainTime = selectLevelInfoToMsg.data.mode2_time;
			
			// Clears every flag first, so only the IDs in the reply's mode1 and mode2 lists end up
			// marked as won.
			foreach(LevelConfig _levelConfig in levelConfigTable.alltableDic.Values){
				_levelConfig.hasWinHeroMode = false;
				_levelConfig.hasWinAllyMode = false;
			}

			foreach(int levelID in selectLevelInfoToMsg.data.mode1){
				levelConfigTable.alltableDic[levelID].hasWinHeroMode = true;
			}
			
			foreach(int levelID in selectLevelInfoToMsg.data.mode2){
				levelConfigTable.alltableDic[levelID].hasWinAllyMode = true;
			}
			
			if(levelConfig.hasWinHeroMode){
				CloseAllHeroModeNode();
				heroModeCountdownNode.SetActive(true);
				
				// Stopping by name first keeps a second reply from running two countdowns on the
				// same label.
				StopCoroutine("CalculateHeroModeCountdown");
				StartCoroutine("CalculateHeroModeCountdown");
			}else{
				CloseAllHeroModeNode();
				heroModeReadyNode.SetActive(true);
			}
			
			if(levelConfig.hasWinAllyMode){
				CloseAllAllyModeNode();
				allyModeCountdownNode.SetActive(true);
				
				StopCoroutine("CalculateAllyModeCountdown");
				StartCoroutine("CalculateAllyModeCountdown");
			}else{
				CloseAllAllyModeNode();
				allyModeReadyNode.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Counts down heroModeCDRemainTime seconds against a fixed wall-clock end time, so slow frames
	/// add no drift, and updates the label about once a second. Example: with 0.4 s left it shows
	/// 0, waits one more second, then exits. Afterwards it marks the hero mode ready and reopens
	/// its tab.
	/// </summary>
	IEnumerator CalculateHeroModeCountdown(){
		System.DateTime endTimeDT = System.DateTime.Now.AddSeconds(levelConfigTable.heroModeCDRemainTime);
		System.TimeSpan remainTimeTS = endTimeDT.Subtract(System.DateTime.Now);

		while(remainTimeTS.TotalSeconds > 0){
			remainTimeTS = endTimeDT.Subtract(System.DateTime.Now);
			
			heroModeRemainTimeLabel.text = UISupport.GetTimeString((int)remainTimeTS.TotalSeconds);
			yield return new WaitForSeconds(1);
		}
		
		// Clearing the flag before the handler call lets HeroModeButtonOnClick enable the start
		// button.
		levelConfig.hasWinHeroMode = false;
		CloseAllHeroModeNode();
		heroModeReadyNode.SetActive(true);
		
		HeroModeButtonOnClick();
	}
	
	/// <summary>
	/// Same as the hero countdown, but using allyModeCDRemainTime and the ally nodes.
	/// </summary>
	IEnumerator CalculateAllyModeCountdown(){
		System.DateTime endTimeDT = System.DateTime.Now.AddSeconds(levelConfigTable.allyModeCDRemainTime);
		System.TimeSpan remainTimeTS = endTimeDT.Subtract(System.DateTime.Now);

		while(remainTimeTS.TotalSeconds > 0){
			remainTimeTS = endTimeDT.Subtract(System.DateTime.Now);
			
			allyModeRemainTimeLabel.text = UISupport.GetTimeString((int)remainTimeTS.TotalSeconds);
			yield return new WaitForSeconds(1);
		}
		
		levelConfig.hasWinAllyMode = false;
		CloseAllAllyModeNode();
		allyModeReadyNode.SetActive(true);
		
		AllyModeButtonOnClick();
	}
	
	/// <summary>
	/// Tab 0 has no prerequisite, so the start button always shows.
	/// </summary>
	void NormalMode0ButtonOnClick(){
		nextButton.SetActive(true);
		nextTipsLabel.gameObject.SetActive(false);
		
		levelModelType = LevelModelType.NormalMode0;
		
		levelDesc.text = TextLocalization.GetText(levelConfig.description);

		SetAndShowReward();
		
		RefreshCommonUI();
	}
	
	void NormalMode1ButtonOnClick(){
		nextButton.SetActive(true);
		nextTipsLabel.gameObject.SetActive(false);
		
		levelModelType = LevelModelType.NormalMode1;
		
		levelDesc.text = TextLocalization.GetText(levelConfig.description);
		
		// Without a NormalMode0 record the start button is hidden and the lock tip is shown
		// instead.
		if(!levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode0)){
			nextButton.SetActive(false);
			nextTipsLabel.gameObject.SetActive(true);
			nextTipsLabel.text = TextLocalization.GetText("UI_Mode_Desc_Normal_Lock_String");
		}
		
		SetAndShowReward();

		RefreshCommonUI();
	}
	
	void NormalMode2ButtonOnClick(){
		nextButton.SetActive(true);
		nextTipsLabel.gameObject.SetActive(false);
		
		levelModelType = LevelModelType.NormalMode2;
		
		levelDesc.text = TextLocalization.GetText(levelConfig.description);
		
		if(!levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode1)){
			nextButton.SetActive(false);
			nextTipsLabel.gameObject.SetActive(true);
			nextTipsLabel.text = TextLocalization.GetText("UI_Mode_Desc_Hard_Lock_String");
		}
		
		SetAndShowReward();

		RefreshCommonUI();
	}
	
	/// <summary>
	/// Locked both before NormalMode2 is recorded and while hasWinHeroMode is set. The description
	/// names the hero given by allyModelHeroID; IDs other than 1 to 3 leave the name empty.
	/// </summary>
	void HeroModeButtonOnClick(){
		nextButton.SetActive(true);
		nextTipsLabel.gameObject.SetActive(false);
		
		levelModelType = LevelModelType.HeroMode;
		
		string HeroName = string.Empty;
		switch(levelConfig.allyModelHeroID){
			case 1: HeroName = TextLocalization.GetText("Tuto_Tuto_Hero_Title_MK_Action"); break;
			case 2: HeroName = TextLocalization.GetText("Tuto_Tuto_Hero_Title_PG_Action"); break;
			case 3: HeroName = TextLocalization.GetText("Tuto_Tuto_Hero_Title_SD_Action"); break;
		}
		
		levelDesc.text = TextLocalization.GetText("UI_Mode_Desc_Ally_String", HeroName);
		
		if(!levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode2) || levelConfig.hasWinHeroMode){
			nextButton.SetActive(false);
			nextTipsLabel.gameObject.SetActive(true);
			nextTipsLabel.text = TextLocalization.GetText("UI_Mode_Desc_Extreme_Lock_String");
		}
		
		SetAndShowReward();

		RefreshCommonUI();
		
		// During the countdown, the tip is hidden while the start button stays off, so only the
		// countdown node shows.
		if(heroModeCountdownNode.activeSelf){
			nextTipsLabel.gameObject.SetActive(false);
		}
	}
	
	void AllyModeButtonOnClick(){
		nextButton.SetActive(true);
		nextTipsLabel.gameObject.SetActive(false);
		
		levelModelType = LevelModelType.AllyMode;
		
		levelDesc.text = TextLocalization.GetText("UI_Mode_Desc_MK_String");
		
		// Same gating as the hero tab, using hasWinAllyMode.
		if(!levelConfig.levelDataDic.ContainsKey(LevelModelType.NormalMode2) || levelConfig.hasWinAllyMode){
			nextButton.SetActive(false);
			
			nextTipsLabel.gameObject.SetActive(true);
			nextTipsLabel.text = TextLocalization.GetText("UI_Mode_Desc_Extreme_Lock_String");
		}
		
		SetAndShowReward();

		RefreshCommonUI();
		
		if(allyModeCountdownNode.activeSelf){
			nextTipsLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Normal modes show the ally reward at normalModeCanGainAllyID[mode - 2]. The hero and ally
	/// modes index the special-mode node and label arrays by their enum value, so those two values
	/// must be 0 and 1. The coin text uses the full enum value as its index for every mode.
	/// </summary>
	private void SetAndShowReward(){
		if(levelModelType > LevelModelType.AllyMode){
			rewardNormalModeNode.SetActive(true);
			rewardSpecialModeNodes[0].SetActive(false);
			rewardSpecialModeNodes[1].SetActive(false);
			
			AllyTowerTable allyTowerTable = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
			AllyTower allyTower = allyTowerTable.GetAllyTowerByID(levelConfig.normalModeCanGainAllyID[(int)levelModelType - 2]);
			
			RewardItem rewardItem = new RewardItem();
			rewardItem.atlasName = allyTower.atlasName;
			rewardItem.spriteName = allyTower.spriteName;
			rewardItem.rarity = allyTower.Rarity;
			if(!CollectedAllyManager.IsAllyCollectedByMonsterId(levelConfig.normalModeCanGainAllyID[(int)levelModelType - 2])){
				rewardItem.itemName = string.Empty;
			}
			rewardItem.itemName = TextLocalization.GetText("UI_Level_Entry_Chance_String");
			rewardAllyItem.SetItem(rewardItem);
			rewardAllyItem.ShowNameLabel(true);
			
			// The mark shows when this ally tower is already collected.
			getAllyMarkGO.SetActive(CollectedAllyManager.IsAllyCollectedByAllyId(allyTower.towerID));
		}else{
			rewardNormalModeNode.SetActive(false);
			rewardSpecialModeNodes[0].SetActive(false);
			rewardSpecialModeNodes[1].SetActive(false);
			
			rewardSpecialModeNodes[(int)levelModelType].SetActive(true);
			
			// The probability is a fraction: 0.25 prints as 25%.
			rewardFragmentpercentageLabels[(int)levelModelType].text = levelConfig.soulAndFragmentProbability[(int)levelModelType]*100 + "%";
		}
		
		rewardCoinNumLabel.text = levelConfig.rewardCoinRanges[(int)levelModelType];
		
		// Only a suffix is added; the range text itself is not doubled.
		if(StoreDialogMgr.isDoubleCoins){
			rewardCoinNumLabel.text += "(2x)";
		}
	}
	
	/// <summary>
	/// Clears all four status nodes so each caller can turn on exactly one.
	/// </summary>
	private void CloseAllHeroModeNode(){
		heroModeLockNode.SetActive(false);//close locked
		heroModeReadyNode.SetActive(false);//close ready
		heroModeCountdownNode.SetActive(false);//close countdown
		heroModeOfflineNode.SetActive(false);//close offline
	}
	
	private void CloseAllAllyModeNode(){
		allyModeLockNode.SetActive(false);//close locked
		allyModeReadyNode.SetActive(false);//close ready
		allyModeCountdownNode.SetActive(false);//close countdown
		allyModeOfflineNode.SetActive(false);//close offline
	}
	
	/// <summary>
	/// The best score comes from the current mode's record, or 0 when the mode has none. The first
	/// bossCount monsters are flagged as bosses; for example, bossCount 1 with five monsters flags
	/// only index 0.
	/// </summary>
	private void RefreshCommonUI(){
		bestScoreLabel.text = !levelConfig.levelDataDic.ContainsKey(levelModelType) ? "0" : levelConfig.levelDataDic[levelModelType].score.ToString();

		MonsterTable monsterTable = Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable;
		Monster monster;

		for(int monsterIndex = 0; monsterIndex < levelConfig.monstersID.Length; monsterIndex++){
			monster = monsterTable.GetMonsterByid(levelConfig.monstersID[monsterIndex]);

			monstersView[monsterIndex].gameObject.SetActive(true);
			if(monsterIndex < levelConfig.bossCount){
				monstersView[monsterIndex].SetMonsterInfo(monster.spriteName, UISupport.GetSpriteNameByRarity(monster.Rarity), true);
			}else{
				monstersView[monsterIndex].SetMonsterInfo(monster.spriteName, UISupport.GetSpriteNameByRarity(monster.Rarity), false);
			}
		}

		// The grid re-lays out its children after the activations above. With fewer than four
		// monsters scrolling is turned off, and nothing here turns it back on.
		monsterGrid.repositionNow = true;
		if(levelConfig.monstersID.Length < 4){
			uiScrollView.enabled = false;
		}
	}
	
	/// <summary>
	/// Order matters: SelectHeros sets the WorldMapManager flags that SetSelectHeros reads.
	/// </summary>
	public void NextButtonOnClick(){
		InitLevelInfo.levelModel = levelModelType;

		if(TempleData.Instance.IsFTUE)
			TempleData.Instance.IsFTUE = false;

		SelectHeros();
		SetSelectHeros();
		SetTransformOfMK();
		PopupAllyTowerConfig ();
	}
		
	public void CloseButtonOnClick(){
		PopupLayer.Instance.CloseAllModelViews();
	}
	
	/// <summary>
	/// Resets the three flags. Every mode except AllyMode then selects the first limitSlots heroes
	/// in order 1, 2, 3; AllyMode selects only the hero given by allyModelHeroID. A limitSlots
	/// outside 1 to 3 selects none.
	/// </summary>
	void SelectHeros(){
		WorldMapManager.Instance.IsWuKongSelect = false;
		WorldMapManager.Instance.IsZhuSelect = false;
		WorldMapManager.Instance.IsShaSelect = false;

		int limitSlots = levelConfig.limitSlots;

		if(levelModelType != LevelModelType.AllyMode){
			switch(limitSlots){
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
		}else{
			switch(levelConfig.allyModelHeroID){
				case 1:
					WorldMapManager.Instance.IsWuKongSelect = true;
					break;
				case 2:
					WorldMapManager.Instance.IsZhuSelect = true;
					break;
				case 3:
					WorldMapManager.Instance.IsShaSelect = true;
					break;
			}	
		}
	}
	
	/// <summary>
	/// Turns the flags into hero IDs 1 to 3 and always appends 4. Example: limitSlots 2 gives [1,
	/// 2, 4].
	/// </summary>
	void SetSelectHeros(){
		List<int> heroIDList = new List<int>();

		if(WorldMapManager.Instance.IsWuKongSelect){
			heroIDList.Add(1);
		}
		
		if(WorldMapManager.Instance.IsZhuSelect){
			heroIDList.Add(2);
		}
		
		if(WorldMapManager.Instance.IsShaSelect){
			heroIDList.Add(3);
		}

		heroIDList.Add(4);

		HeroSkillsManager.addHeroAbilitysForIngame(heroIDList.ToArray());
	}

	void SetTransformOfMK()
	{
		// Transforms are loaded before selectedTransformID is read.
		TempleData.Instance.LoadAllTransforms ();
		HeroSkillsManager.WukongTransform = TempleData.Instance.selectedTransformID;
	}

	/// <summary>
	/// Loads the prefab from Resources on each call and passes the new instance to
	/// PopupLayer.PopupModelView.
	/// </summary>
	void PopupAllyTowerConfig(){
		GameObject selectAllyDLG = Instantiate(Resources.Load(Const.TempleContantsProfabPath + Const.SelectAllyDlgName)) as GameObject;
		PopupLayer.Instance.PopupModelView(null, selectAllyDLG.transform, true);
	}

	/// <summary>
	/// Async callback for the mini-map. A null or non-texture result is logged and the texture is
	/// left unchanged; uvRect was already set before the load began.
	/// </summary>
	void OnMapTextureLoaded(object o)
	{
		Texture2D texture = o as Texture2D;
		if(texture == null){
			OutLog.Instance.LogError("Load mini map asset failed !");
			return;
		}
		miniMapTex.mainTexture = texture;
	}
}
