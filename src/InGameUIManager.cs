/*
 * Drives the in-battle HUD. Each frame, Update polls GameManager, SpawnManager, LevelManager and
 * UnitCommander to refresh gold, the wave count, HP bars and lotus icons. It also detects the
 * switch to game end, builds a Reward, and opens the win panel or the revive prompt. Whenever the
 * selected unit changes, it rebuilds the hero or tower skill buttons. Button handlers turn clicks
 * into skill commands, pauses, speed changes and store popups, and point-targeted hero skills
 * finish through onSelectPointOk. Wave events start the last-wave and boss warning coroutine, and
 * the ad callbacks set the static adRequestState that ShowFyberInterstitialAd reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity can fill the heroIconList array in the inspector; each entry pairs a hero
/// ID with a sprite name.
/// </summary>
[Serializable]
public class HeroIcon
{
	public int heroID;
	public string spirtName = string.Empty;
}

public class InGameUIManager : MonoBehaviour
{
	public UICamera inGameCamera;

	public UILabel goldCountLable;
	public UILabel waveLable;
	public UISprite[] lotuses;
	public UIButton heroIconBtn;
	public UISlider hpBar;
	public HeroSkillButton[] heroSkillBtns;

	public GameObject HPbelow20;

	public UISlider tsHpBar;
	public TweenColor tangsengHitTween;

	public SkillButtonController[] towerSkillBtns;
	public Transform TowerSkillsRoot;

	public HeroIcon[] heroIconList;

	public RewardViewController winPanel;
	public RewardViewController lostPanel;
	public PauseViewController pausePanel;
	
	public Transform doubleSpeedPanel;
	public UIToggle doubleSpeedCB;
	public string usedDoubleSpeed = "NO";
	
	public Animation bossComing;
	public Animation lastWave;
	
	public TSLoseLotus csTSLoseLotus;
	
	public GateResultPanel gateWinResultPanel;
	public GateResultPanel gateLoseResultPanel;
	public DialogPanelController dialogPanel;
	public ChestCountDown chestTimeCountDown;
	/// <summary>
	/// Unit the HUD shows. Update copies it from UnitCommander.Selection and compares the two each
	/// frame to detect a change.
	/// </summary>
	private Unit selection;
	/// <summary>
	/// Most recent selection that passed IsUnitMoveAble. It keeps the hero portrait and HP bar
	/// filled while a tower or nothing is selected.
	/// </summary>
	private Unit lastHeroSelection;
	/// <summary>
	/// GameEnd value from the previous frame, so the end-of-game block runs only on the
	/// false-to-true edge.
	/// </summary>
	private bool gameLastState;
	
	/// <summary>
	/// Starts at -1 so the first frame never counts as TangShen taking a hit.
	/// </summary>
	private float lastTangsengHp = -1;
		
	private SkillAndResourceTable skillandResrouceTable;
	
	/// <summary>
	/// TypeID of the hero skill last clicked; it stays -1 until a hero skill button is used.
	/// </summary>
	public int currentSkillTypeID = -1;
	
	private void Awake()
	{
		skillandResrouceTable =
			(SkillAndResourceTable)
			Configurations.Instance.GetTabelByTabelType(ConfigType.SkillAndResourceTable);
		ShowHeroSkills(false);
		
		SpawnManager.Instance.newWaveEvent += OnNewWaveComing;
	}
	
	/// <summary>
	/// True only when no TutorialManager instance exists.
	/// </summary>
	private bool isVisibleDoubleSpeedTutorial
	{
		get{ 
			bool result = TutorialManager.Instance == null;
			return result;
		}
	}
	
	[SerializeField]
	private LevelUnlock_RateUs csLevelUnlockRateUs;
	
	public static bool indictorBtState = false;
	
	/// <summary>
	/// Last seen GameManager.GamePoint; a drop below it plays the lose-lotus effect in Update.
	/// </summary>
	private int mGamePointRecord = 0;
	public static bool adRequestState = false;//广告请求成功标识
	private void Start()
	{
		// Cleared for each level so a ready ad from a previous level is not counted.
		adRequestState = false;
		// The ad events are wired only when cooperatorID equals "2". OnDestroy removes them under
		// the same test, so the handlers do not stay attached after this component is gone.
		if (ServerManager.cooperatorID == "2"){
			#region Fyber
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialRequestResponseReceived +=OnSPInterstitialResponseReceived;
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialRequestErrorReceived +=OnSPInterstitialErrorReceived;
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialStatusCloseReceived +=OnSPInterstitialStatusCloseReceived;
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialStatusErrorReceived+=OnSPInterstitialStatusErrorReceived;
			
			FyberManagerControl.Instance.requestInterstitialAds();// 请求fyber弹出广告
			
			// Moves this UI root to the same coordinates that the Instance getter assigns.
			transform.position = new Vector3(1000f, 1000f, 0f);
			#endregion
		}
		
		// 数据统计 开始
		DataAnalysisManager.Instance.OnMissionBegin(WorldMapController.selectLevelConfig.levelID, (int)InitLevelInfo.levelModel);
	}
	
	void OnDestroy()
	{
		if (ServerManager.cooperatorID == "2"){
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialRequestResponseReceived -=OnSPInterstitialResponseReceived;
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialRequestErrorReceived -=OnSPInterstitialErrorReceived;
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialStatusCloseReceived -=OnSPInterstitialStatusCloseReceived;
			FyberManagerControl.Instance.sponsorPayPlugin.OnInterstitialStatusErrorReceived-=OnSPInterstitialStatusErrorReceived;
		}
	}
	
	/// <summary>
	/// Opens the pause panel when the app goes to the background during a non-FTUE battle that is
	/// neither paused nor ending. OnPause toggles pause, so these checks keep a background event
	/// from unpausing the game.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (!TempleData.Instance.IsFTUE)
		{
			if (paused && !GameManager.Instance.Paused && !GameManager.Instance.InGameEndProgress)
			{
				OnPause();
			}
		}
	}
	
	private void Update()
	{
		#region hpbar 少于30%的效果
		// The warning tween runs while the hero bar is above 0 and under 0.3, e.g. 0.25. At
		// exactly 0, or at 0.3 and above, the tween is rewound and disabled and the sprite is
		// tinted white again.
		if (hpBar.sliderValue != 0 && hpBar.sliderValue < 0.3f)
		{
			HPbelow20.GetComponent<UITweener>().enabled = true;
		}
		else
		{
			HPbelow20.GetComponent<UITweener>().ResetToBeginning();
			HPbelow20.GetComponent<UITweener>().enabled = false;
			HPbelow20.GetComponent<UISprite>().color = Color.white;
		}
		#endregion
		
		// Runs once, on the frame GameEnd turns true, because gameLastState holds the previous
		// frame's value.
		if (GameManager.Instance.GameEnd && GameManager.Instance.GameEnd != gameLastState)
		{
			LevelUnlock_RateUs.rateUsState = false;
			
			gameReward = new Reward();
			gameReward.isWin = GameManager.Instance.Won;
			gameReward.unitsKillCount = GameManager.Instance.UnitsKillCount;
			if (gameReward.isWin)
			{
				// A win scores totalScore × killScore × battleScore. killScore maps GamePoint g to
				// (1 + g) / 2, so g = 3 gives 2. battleScore falls from 3 toward 1 as
				// realWaveDelay nears maxWaveDelay: a ratio of 0.25 gives 1 + 2 × 0.75 = 2.5. With
				// totalScore 100 the result is (int)(100 × 2 × 2.5) = 500.
				float killScore = (1 + GameManager.Instance.GamePoint) / 2f;

				float battleScore = 1;
			
				// Either delay being 0 skips the division and gives the top battleScore of 3.
				if (SpawnManager.Instance.realWaveDelay == 0 || SpawnManager.Instance.maxWaveDelay == 0)
				{
					battleScore = 3;
				}
				else
				{
					battleScore = 1 + 2 * (float)(1 - SpawnManager.Instance.realWaveDelay / SpawnManager.Instance.maxWaveDelay);
				}
			
				gameReward.score = (int)(GameManager.Instance.totalScore * killScore * battleScore);
			}
			else
			{
				gameReward.score = 0;
			}
			if (gameReward.isWin)
			{
				// A gate-mode win shows no win panel here and returns from Update for this frame,
				// skipping the rest of the refresh.
				if (GameManager.Instance.isGateMode)
				{
					return;
				}
				else
				{
					winPanel.ShowPanel(gameReward);
					// islevelwin is set to 1 here on a win and to 0 in onCloseRevivePanel on a
					// loss.
					PlayerPrefs.SetInt("islevelwin", 1);
					PlayerPrefs.SetInt("checkwuqi", 0);
					AudioManager.Instance.StopPlayByTag("BGM");
					AudioManager.Instance.Play("UI_GameResult_Victory");
				}
			}
			else
			{
				// A loss pauses the BGM instead of stopping it and opens the revive prompt. The
				// lose panel waits for the prompt to call onCloseRevivePanel.
				AudioManager.Instance.PausePlayByTag("BGM");
				ReviveTsUIController.show(lostPanel.transform.parent, onCloseRevivePanel);
			}
		}
		gameLastState = GameManager.Instance.GameEnd;
		// On a selection change, the outgoing unit becomes lastHeroSelection only if it passed
		// IsUnitMoveAble. skiiActive survives only when the new selection is
		// LevelManager.Instance.Wukong; any other selection clears it.
		if (selection != UnitCommander.Selection)
		{
			if (selection != null && IsUnitMoveAble(selection))
				lastHeroSelection = selection;
			selection = UnitCommander.Selection;
			if (selection == LevelManager.Instance.Wukong && UnitCommander.skiiActive)
			{
				UnitCommander.skiiActive = true;
			}
			else
			{
				UnitCommander.skiiActive = false;
			}
			SelectionChanged();
		}
		//龙珠选中在死亡时 不可选
		if (selection != null && selection.LogicState == "dying")
			selection = null;
		// Tower skill buttons follow a selected unit that fails IsUnitMoveAble and are placed at
		// its position through RealWorldPosToUIPos. A dying selection was cleared just above, so
		// the buttons hide for it.
		if(selection != null && !IsUnitMoveAble(selection))
		{
			TowerSkillsRoot.gameObject.SetActive(true);
			TowerSkillsRoot.position = RealWorldPosToUIPos(selection.Position);
		}
		else
		{
			TowerSkillsRoot.gameObject.SetActive(false);
		}
		
		// The hero bar shows the selected movable unit, else the last hero. With neither, it keeps
		// its previous value.
		if (selection != null && IsUnitMoveAble(selection))
		{
			hpBar.sliderValue = selection.HP / selection.MaxHP;
		}
		else
		{
			if (lastHeroSelection != null)
			{
				hpBar.sliderValue = lastHeroSelection.HP / lastHeroSelection.MaxHP;
			}
		}
		
		// Hit feedback fires when TangShen.HP differs from last frame's value and that value was
		// above 0. It does not restart while the tween is still playing. lastTangsengHp is
		// refreshed every frame after the check.
		if (lastTangsengHp > 0 && lastTangsengHp != LevelManager.Instance.TangShen.HP && !tangsengHitTween.enabled)
		{
			tangsengHitTween.ResetToBeginning();
			tangsengHitTween.Play(true);
			AudioManager.Instance.Play("Gameplay_TS_TakeHit");
		}
		lastTangsengHp = LevelManager.Instance.TangShen.HP;
		tsHpBar.sliderValue = LevelManager.Instance.TangShen.HP / LevelManager.Instance.TangShen.MaxHP;
		
		// Gold is cast to int before SetOrbNum, so a change that keeps the truncated value the
		// same does not touch the label.
		SetOrbNum((int)GameManager.Instance.Gold);
		// CurStartedWaveIndex is zero-based. Adding 1 and capping at the wave count means index 4
		// of 10 shows 5 / 10, and an index past the last wave still shows 10 / 10.
		int waveIndex = SpawnManager.Instance.CurStartedWaveIndex + 1;
		int waveMax = SpawnManager.Instance.Waves.Count;
		if (waveIndex > waveMax)
			waveLable.text = TextLocalization.GetText("UI_Genaric_Desc_Wave_String") + waveMax + " / " + waveMax;
		else
			waveLable.text = TextLocalization.GetText("UI_Genaric_Desc_Wave_String") + waveIndex + " / " + waveMax;
		
		// One lotus sprite per whole point of TangShen.MP: an MP of 2.7 truncates to 2, which
		// shows lotuses 0 and 1 and hides the rest.
		for (int i=0; i<lotuses.Length; i++)
		{
			lotuses[i].gameObject.SetActive(i < (int)LevelManager.Instance.TangShen.MP);
		}
		
		//掉莲花的时候，让漫画头缩一下
		if (mGamePointRecord < GameManager.Instance.GamePoint)
		{
			mGamePointRecord = GameManager.Instance.GamePoint;
		}
		else if (mGamePointRecord > GameManager.Instance.GamePoint)
		{
			csTSLoseLotus.PlayLoseLotusEffect();
			mGamePointRecord = GameManager.Instance.GamePoint;
		}
	}
	
	private void OnGUI()
	{
		
	}
	
	/// <summary>
	/// Shows an interstitial only when an ad was reported ready, the selected levelID is above 3
	/// and rateUsState is false. The RemoveAd key must also be missing or hold a value other than
	/// 1. Only the branch without the key clears adRequestState after showing.
	/// </summary>
	public static void ShowFyberInterstitialAd()
	{
		if(PlayerPrefs.HasKey("RemoveAd"))//广告付费检查
    	{
    		if(PlayerPrefs.GetInt("RemoveAd") != 1)//广告付费检查
    		{
				if(adRequestState && WorldMapController.selectLevelConfig.levelID > 3 && !LevelUnlock_RateUs.rateUsState)
				{
					FyberManagerControl.Instance.showInterstitialAd();//显示Fyber广告
    			}
    		}
    	}
    	else//广告付费检查
    	{
			if(adRequestState && WorldMapController.selectLevelConfig.levelID > 3 && !LevelUnlock_RateUs.rateUsState)
			{
				FyberManagerControl.Instance.showInterstitialAd();//显示Fyber广告
				adRequestState = false;
			}
    	}
	}
	
	#region Fyber Ad Call Back
	/// <summary>
	/// Raises the SPI nterstitial response received event.
	/// When this callback gets triggered, a new ad is ready to be show.
	/// </summary>
	/// <param name="adsAvailable">If set to <c>true</c> ads available.</param>
	public void OnSPInterstitialResponseReceived ( bool adsAvailable ) {
		// Marks an ad as ready for ShowFyberInterstitialAd; a false adsAvailable leaves the flag
		// as it was.
		if (adsAvailable == true) {
			adRequestState = true;
			Debug.Log("--------------------///////////////---弹屏广告准备ok-----///////////////------------------");
		}
	}

	/// <summary>
	/// Raises the SPI nterstitial error received event.
	/// </summary>
	/// <param name="errorMessage">Error message.</param>
	public void OnSPInterstitialErrorReceived ( string errorMessage ) {
		Debug.LogError("Fyber requestInterstitialAds Callback OnSPInterstitialErrorReceived Error, ErrorMessage is " + errorMessage);
	}

	/// <summary>
	/// Raises the SPI nterstitial status close received event.
	/// Triggered every time an interstitial gets closed.
	/// </summary>
	/// <param name="closeReason">Close reason.</param>
	public void OnSPInterstitialStatusCloseReceived ( string closeReason ) {
		Debug.Log("--------------------///////////////---弹屏广告is ok-----///////////////------------------");
	}

	/// <summary>
	/// Raises the SPI nterstitial status error received event.
	/// </summary>
	/// <param name="errorMessage">Error message.</param>
	public void OnSPInterstitialStatusErrorReceived ( string errorMessage ) {
		Debug.LogError("Fyber ShowInterstitialAd Callback OnSPInterstitialStatusErrorReceived Error, ErrorMessage is " + errorMessage);
	}
	#endregion
	
	/// <summary>
    /// 重生荼昵界面收到刚注册的那个回调事件时调用此方法
    /// </summary>
    /// <param name="isRevive"> true 玩家选择重生,false  放弃重生</param>
    private void onCloseRevivePanel(bool isRevive)
    {
        // Declining revival ends the level. Gate mode stops the BGM and shows the gate lose panel.
        // Otherwise the normal lose panel gets the Reward built in Update, whose score is 0 for a
        // loss.
        if (!isRevive)
        {
            if (GameManager.Instance.isGateMode)
            {
                AudioManager.Instance.StopPlayByTag("BGM");
                gateLoseResultPanel.showPanel(false);//lose
            }
            else
            {
                lostPanel.ShowPanel(gameReward);

                PlayerPrefs.SetInt("islevelwin", 0);
                AudioManager.Instance.Play("UI_GameResult_Lose");
                Debug.LogError("--------------------------fyber ad is show------------info is:------------adRequestState:"+adRequestState.ToString()+"--------levelID:"+ WorldMapController.selectLevelConfig.levelID.ToString()+"------------rateUsState:"+LevelUnlock_RateUs.rateUsState.ToString());
				Debug.LogError("--------------------------fyber ad is show------------------------");
            }
        }
        else
        {
            // Accepting revival passes 0 to InGame_SpeedSwitch.SetSpeed.
            InGame_SpeedSwitch.instance.SetSpeed(0);//close
        }
    }
	
	/// <summary>
	/// Rebuilds the skill UI for the new selection. A movable unit gets its portrait and hero skill
	/// buttons. Anything else hides the hero skills, keeps the last hero's portrait, and fills the
	/// tower buttons from its cmdSkills by index, hiding buttons beyond the list.
	/// </summary>
	private void SelectionChanged()
	{
		if (selection != null)
		{
			if (IsUnitMoveAble(selection))
			{
				heroIconBtn.tweenTarget.GetComponent<UISprite>().spriteName = GetHeroIconName(selection.TypeID);
				ShowHeroSkills(true);
				SetupHeroskillIcons();
			}
			else
			{
				if (lastHeroSelection != null)
				{
					heroIconBtn.tweenTarget.GetComponent<UISprite>().spriteName = GetHeroIconName(lastHeroSelection.TypeID);
				}
				ShowHeroSkills(false);
				
				// For TangShen and towers, button art is looked up by each skill's TypeID and a
				// button with no table entry is hidden. Other units look it up by the skill's
				// SpawnUnit property and keep the button with an empty sprite name.
				if (selection == LevelManager.Instance.TangShen || selection is Tower)
				{
					List<Skill> cmdList = selection.skillCaster.cmdSkills;
					for (int i = 0; i < towerSkillBtns.Length; i++)
					{
						SkillButtonController skillbtn = towerSkillBtns[i];
						skillbtn.gameObject.SetActive(i < cmdList.Count);
						if (i >= cmdList.Count)
							continue;
						
						Skill skill = cmdList[i];
						SkillAndResource skillres = skillandResrouceTable.GetSkillAndResourceByCmdType(skill.TypeID);
						if (skillres == null)
						{
							skillbtn.gameObject.SetActive(false);
							continue;
						}
						// cd is shown only while the skill has a non-empty LogicState, otherwise
						// 0. totalDuration sums the same two props read with true.
						float cd = skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, false) + skill.props.GetProp<float>(UnitProperty.SkillCDTime, false);
						cd = (skill.LogicState != string.Empty) ? cd : 0;
						float totalDuration = skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, true) + skill.props.GetProp<float>(UnitProperty.SkillCDTime, true);
						skillbtn.SetupBtn(skillres != null ? skillres.spriteName : string.Empty, skill.Cost, cd, totalDuration);
					}
				}
				else
				{
					List<Skill> cmdList = selection.skillCaster.cmdSkills;
					for (int i = 0; i < towerSkillBtns.Length; i++)
					{
						SkillButtonController skillbtn = towerSkillBtns[i];
						skillbtn.gameObject.SetActive(i < cmdList.Count);
						if (i >= cmdList.Count)
							continue;
						
						Skill skill = cmdList[i];
						SkillAndResource skillres = skillandResrouceTable.GetSkillAndResourceByCmdType(skill.props.GetProp<int>(UnitProperty.SpawnUnit, false));
						float cd = skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, false) + skill.props.GetProp<float>(UnitProperty.SkillCDTime, false);
						cd = (skill.LogicState != string.Empty) ? cd : 0;
						float totalDuration = skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, true) + skill.props.GetProp<float>(UnitProperty.SkillCDTime, true);
						skillbtn.SetupBtn(skillres != null ? skillres.spriteName : string.Empty, skill.Cost, cd, totalDuration);
					}
				}
			}
		}
		else
		{
			if (lastHeroSelection != null)
			{
				heroIconBtn.tweenTarget.GetComponent<UISprite>().spriteName = GetHeroIconName(lastHeroSelection.TypeID);
			}
			ShowHeroSkills(false);
		}
	}
	
	/// <summary>
	/// Returns an empty sprite name when the type has no table row.
	/// </summary>
	private string GetHeroIconName(int typeID)
	{
		SkillAndResource skillres = skillandResrouceTable.GetSkillAndResourceByCmdType(typeID);
		return skillres != null ? skillres.spriteName : string.Empty;
	}
	
	private void ShowHeroSkills(bool show)
	{
		foreach (HeroSkillButton btn in heroSkillBtns)
		{
			btn.ShowButton(show);
		}	
		if (!show)
			HeroSkillButton.heroSkillActive = false;
	}
	
	/// <param name="selection">Selection.</param>
	/// <returns> true 是可移动的单位</returns>
	private bool IsUnitMoveAble(Unit selection)
	{
		if (selection == null)
			return false;
		// A unit counts as movable when its first command skill has TypeID 10000.
		// SetupHeroskillIcons skips that entry, and OnHeroSkill offsets by one for it.
		return selection.skillCaster.cmdSkills.Count > 0 && selection.skillCaster.cmdSkills[0].TypeID == 10000;
	}
	
	/// <summary>
	/// 根据技能类别设置相应的技能按钮.   技能图片，目标选取等.
	/// </summary>
	private void SetupHeroskillIcons()
	{
		List<Skill> cmdList = selection.skillCaster.cmdSkills;
		int i = 0;
		int j = 0;
		// Walks cmdSkills with i and the buttons with j, skipping every TypeID 10000 entry. So
		// cmdSkills [10000, A, B] with three buttons sets button 0 to A and button 1 to B, and the
		// trailing loop hides button 2. Skills beyond the last button are ignored.
		while (i < cmdList.Count && j < heroSkillBtns.Length)
		{
			if (cmdList[i].TypeID == 10000)
			{
				i += 1;
				continue;
			}
			Skill skill = cmdList[i];
			SkillAndResource skillres = skillandResrouceTable.GetSkillAndResourceByCmdType(skill.TypeID);
			
			// 获取技能图片.  如果替换了的去替换的技能图片...
			string skillSpriteName = skillres == null ? string.Empty : skillres.spriteName;
			// A skill carrying buff 156 shows the sprite of the skill ID stored as that buff's
			// Value instead of its own.
			if (skill.ContainSkillBuffID(156))
			{
				int replaceSkillID = (int)(BuffResolver.buffDataDict[156].Value);
				skillres = skillandResrouceTable.GetSkillAndResourceByCmdType(replaceSkillID);
				skillSpriteName = skillres == null ? string.Empty : skillres.spriteName;
			}
			heroSkillBtns[j].ShowButton(true);
			float cd = skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, false) + skill.props.GetProp<float>(UnitProperty.SkillCDTime, false);
			cd = (skill.LogicState != string.Empty) ? cd : 0;
			float totalDuration = skill.props.GetProp<float>(UnitProperty.SkillReleaseTime, true) + skill.props.GetProp<float>(UnitProperty.SkillCDTime, true);
			
			// 设置技能资料;  技能mid;技能图片，资料；需要的悟力；技能冷却；技能总共处理时间；
			heroSkillBtns[j].SetupBtn(skill.TypeID, skillSpriteName, skill.Cost, cd, totalDuration);
			i += 1;
			j += 1;
		}
		for (; j < heroSkillBtns.Length; j++)
		{
			heroSkillBtns[j].ShowButton(false);
		}
	}
	
	public static Vector3 RealWorldPosToUIPos(Vector3 pos)
	{
		// Without an active UICamera the result is the origin. Otherwise the isometric position is
		// mapped to screen space and back out through the UI camera, with z set to 0.
		if (UICamera.currentCamera == null)
			return Vector3.zero;
		Vector3 screenPos = IsoUtility.Vec3DToScreen(pos);
		Vector3 UIPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		UIPos.z = 0;
		return UIPos;
	}
	
	public static bool IsPosOnUI(Vector3 pos)
	{
		// pos is a screen position; any collider hit by the ray from the UI camera counts, at
		// unlimited distance.
		Ray ray = UICamera.currentCamera.ScreenPointToRay(pos);
		return (Physics.Raycast(ray.origin, ray.direction, float.PositiveInfinity));
	}
	
	private void OnPause()
	{
		// During a tutorial the retry and return buttons lose their colliders; otherwise they are
		// re-enabled, because the same panel is reused each time.
		if (TutorialManager.Instance != null)
		{
			pausePanel.retryButton.GetComponent<BoxCollider>().enabled = false;
			pausePanel.returnButton.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{	
			pausePanel.retryButton.GetComponent<BoxCollider>().enabled = true;
			pausePanel.returnButton.GetComponent<BoxCollider>().enabled = true;
		}
		
		// Any open StoreDialogMgr popup is destroyed before the pause state changes.
		StoreDialogMgr mgr = FindObjectOfType<StoreDialogMgr>();
		if (mgr != null)
		{
			Destroy(mgr.gameObject);
		}
	
		// Toggles pause, so calling this while paused resumes the game; the panel is then set to
		// match the new state.
		GameManager.Instance.OnPause(!GameManager.Instance.Paused);
		pausePanel.GamePause(GameManager.Instance.Paused);
	}
	
	
	#region 技能
	
	/// <summary>
	/// 英雄技能按钮.
	/// </summary>
	private void OnHeroSkill(GameObject sender)
	{
		// Clicks are ignored while the selected unit's LogicState is swing, stunned or frozen.
		if(UnitCommander.Selection != null)
		{
			string logicState = UnitCommander.Selection.LogicState;
			if(logicState == "swing" || logicState == "stunned" || logicState == "frozen")
			{
				return;
			}
		}
		
		
		// With a point-targeted skill pending, any hero button click acts as a cancel. The wait
		// command is cleared and all click tags hidden, without starting the clicked skill.
		if (UnitCommander.WaitPointCmd != null)	//如果已经有技能..
		{
			UnitCommander.WaitPointCmd = null;
			for (int i = 0; i < heroSkillBtns.Length; i++)
			{
				heroSkillBtns[i].ShowClickTag(waitPointSkill, false);
			}
			return;		
		}
		
		// 此按钮等待....
		skillBtnCtr = sender.GetComponent<HeroSkillButton>();	//技能按钮...
		// The handler is removed before it may be added below, so onSelectPointOk stays subscribed
		// at most once.
		UnitCommander.OnWaitPointCmdExecute -= onSelectPointOk;
		
		for (int i = 0; i < heroSkillBtns.Length; i++)	//循环查询是哪个技能按钮被点击...
		{
			if (heroSkillBtns[i].gameObject == sender)
			{
				// Button i maps to cmdSkills[i + 1]. For a unit passing IsUnitMoveAble, entry 0 is
				// the TypeID 10000 skill that SetupHeroskillIcons leaves without a button.
				Skill skill = selection.skillCaster.cmdSkills[i + 1];	//技能
				currentSkillTypeID = skill.TypeID;		// 当前使用的技能...
				
				if (!skill.NeedPoint)
				{
					// An instant skill enters cooldown only if UseCmd reports success.
					if(selection.skillCaster.UseCmd(skill))
					{
						skillBtnCtr.SkillEnterCD(currentSkillTypeID);
					}
				}
				else
				{
					UnitCommander.WaitPointCmd = skill;		// 等待选取目标点
					UnitCommander.OnWaitPointCmdExecute += onSelectPointOk;	//等待处理技能表现
					waitPointSkill = skill.TypeID;
					
					for (int j = 0; j < heroSkillBtns.Length; j++)
					{
						heroSkillBtns[j].ShowClickTag(waitPointSkill, true);
					}
				}
				return;
			}
		}
		OutLog.Instance.LogError("Cannot find skill index for hero skill btn.");
	}
	/// <summary>
	/// Called through UnitCommander.OnWaitPointCmdExecute. The cooldown starts only when sure is
	/// true, and the click tag is cleared either way.
	/// </summary>
	private void onSelectPointOk(bool sure)
	{
		if (skillBtnCtr != null)
		{
			if (sure)
			{
				skillBtnCtr.SkillEnterCD(waitPointSkill);
			}
			skillBtnCtr.ShowClickTag(waitPointSkill, false);
		}
	}
	
	/// <summary>
	/// Button that started the pending point-targeted skill, and that skill's TypeID;
	/// onSelectPointOk reads both.
	/// </summary>
	private HeroSkillButton skillBtnCtr;
	private int waitPointSkill;
	/// <summary>
	/// 塔手动使用技能。
	/// </summary>
	/// <param name="sender"></param>
	private void OnTowerSkill(object sender)
	{
		// Tower buttons map one-to-one onto cmdSkills by index, unlike hero buttons. The selection
		// field still holds the unit after CancelSelection, since it is reassigned only in Update.
		for (int i = 0; i < towerSkillBtns.Length; i++)
		{
			if (towerSkillBtns[i].gameObject == sender)
			{
				selection.skillCaster.UseCmd(i);
				UnitCommander.CancelSelection();

				// 数据统计 Achievement
				if(selection.typeID == 20000 )
				{
					List<AchievementCondition> conditions;
					AchievementCondition condition = new AchievementCondition(AchievementConditionType.SubType, "Ally");
					List<AchievementCondition> tempConditions = new List<AchievementCondition>();
					tempConditions.Add(condition);
					conditions = tempConditions;
					
					AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Build, 1f, conditions, true);
				}	
				
				return;
			}
		}
		OutLog.Instance.LogError("Cannot find skill index for tower skill btn. ");
	}
	#endregion
	
	private void OnStartWave(object sender)
	{
		SpawnManager.Instance.StartCurrentWave();
	}
	
	#region Double Speed
	
	/// <summary>
	/// usedDoubleSpeed turns from "NO" to "YES" on the first toggle and stays there.
	/// </summary>
	private void OnDoubleSpeed(bool isDoubleSpeed)
	{
		GameManager.Instance.DoubleSpeed(isDoubleSpeed);
		if (usedDoubleSpeed == "NO")
		{
			usedDoubleSpeed = "YES";
		}
	}
	
	private void OnCloseDoubleSpeedPanel()
	{
		doubleSpeedPanel.gameObject.SetActive(false);
		GameManager.Instance.OnPause(false);
	}
	
	/// <summary>
	/// Pauses the game and opens the store prefab from Resources as a popup on this object's child
	/// UICamera, at the Gem tab. onCloseStoreHandler unpauses when the store closes.
	/// </summary>
	private void onGotoStorePanel(GameObject sender)
	{
		doubleSpeedPanel.gameObject.SetActive(false);
		GameManager.Instance.OnPause(true);
		
		GameObject view = Instantiate(Resources.Load(Const.StorePath + Const.StoreViewName)) as GameObject;
		UICamera ui_ca = gameObject.GetComponentInChildren<UICamera>();
		PopupLayer.Instance.PopupModelView(ui_ca, view.transform, true);
		StoreView storeview = view.GetComponent<StoreView>();
		storeview.ChangeToStore(StoreType.Gem);
		storeview.closeStoreViewDelegate += onCloseStoreHandler;
	}
	
	private void onCloseStoreHandler()
	{
		GameManager.Instance.OnPause(false);
	}
	
	#endregion
	
	/// <summary>
	/// Does nothing while a movable unit is already selected. With no remembered hero it selects
	/// LevelManager.Instance.Wukong. Otherwise it reselects the last hero, unless that hero reports
	/// NeedDestroy or its buffResolver is disabled.
	/// </summary>
	private void OnLastHeroClicked(object sender)
	{
		if (UnitCommander.Selection != null && IsUnitMoveAble(UnitCommander.Selection))
			return;
		if (lastHeroSelection == null)
		{
			UnitCommander.Selection = LevelManager.Instance.Wukong;
		}
		else
		{
			if (lastHeroSelection.NeedDestroy())
				return;
			if (!lastHeroSelection.buffResolver.Enabled)
				return;
			UnitCommander.Selection = lastHeroSelection;
		}
	}
	
	/// <summary>
	/// With 10 waves, the warning plays at index 8 in gate mode and at index 9 otherwise.
	/// </summary>
	private void OnNewWaveComing(int index, Wave wave)
	{	
		if(GameManager.Instance.isGateMode)
		{
			if(index == SpawnManager.Instance.Waves.Count - 2 && wave != null)
			{
				bool containBoss = wave.ContainsUnit(LevelManager.Instance.BossID);
				StartCoroutine(LastWaveWarning(containBoss));
			}
		}
		else
		{
			if(index == SpawnManager.Instance.Waves.Count - 1 && wave != null)
			{
				bool containBoss = wave.ContainsUnit(LevelManager.Instance.BossID);
				StartCoroutine(LastWaveWarning(containBoss));
			}
		}
	}
	
	
	/// <summary>
	/// boss将到来提示阶段  .....
	/// </summary>
	/// <param name="hasBoss">此波中是否含有boss</param>
	private IEnumerator LastWaveWarning(bool hasBoss)
	{
		// Plays the last-wave animation and polls each frame until it stops, then hides it. Only
		// when hasBoss does it repeat this for the boss animation.
		lastWave.gameObject.SetActive(true);
		lastWave.Play();
		while(lastWave.isPlaying)
		{
			yield return null;
		}
		lastWave.gameObject.SetActive(false);

		if (!hasBoss)
			yield break;
			
		bossComing.gameObject.SetActive(true);
		bossComing.Play();	
		while(bossComing.isPlaying)
		{
			yield return null;	
		}
		bossComing.gameObject.SetActive(false);

	}
	#region Private
	private Reward gameReward;
	
	private static InGameUIManager instance;
	public static InGameUIManager Instance
	{
		get
		{
			
			// Found lazily with FindObjectOfType and moved to local position (1000, 1000, 0) on
			// first lookup. When no InGameUIManager exists, it logs an error and returns null.
			if (instance == null)
			{
				instance = (InGameUIManager)FindObjectOfType(typeof(InGameUIManager));
				if (instance == null)
					OutLog.Instance.LogError("Cannot find InGameUIManager in current level.");
				else
					instance.transform.localPosition = new Vector3(1000, 1000, 0);
			}
			
			return instance;
		}
	}
	#endregion
	
	//init in game UI manager.
	public static void Init()
	{
		// Instantiates the Profabs/InGameUI prefab at (1000, 0, 0) only when no InGameUIManager
		// exists, so repeated calls add no duplicates.
		UnityEngine.Object o = FindObjectOfType(typeof(InGameUIManager));
		if (o == null)
		{
			Instantiate(
				Resources.Load("Profabs/InGameUI"),
				new Vector3(1000, 0, 0),
				Quaternion.identity);
		}
	}
	
	/// <summary>
	/// orbNum starts at 0, so a first value of 0 leaves the label untouched. A rise replays the
	/// scale tween and tints toward green, a fall tints toward red, and an unchanged value does
	/// nothing.
	/// </summary>
	private int orbNum = 0;
	private void SetOrbNum(int num)
	{
		if (num > orbNum)
		{
			orbNum = num;
			goldCountLable.text = num.ToString();
			TweenScale scaleTween = goldCountLable.GetComponent<TweenScale>();
			scaleTween.ResetToBeginning();
			scaleTween.PlayForward();
			
			TweenColor colorTween = goldCountLable.GetComponent<TweenColor>();
			colorTween.to = new Color32(79, 216, 0, 255);
			colorTween.ResetToBeginning();
			colorTween.PlayForward();
			
		}
		else if (num < orbNum)
		{
			orbNum = num;
			goldCountLable.text = num.ToString();
			TweenScale scaleTween = goldCountLable.GetComponent<TweenScale>();
			scaleTween.ResetToBeginning();
			scaleTween.PlayForward();
			
			TweenColor colorTween = goldCountLable.GetComponent<TweenColor>();
			colorTween.to = new Color32(216, 0, 0, 255);
			colorTween.ResetToBeginning();
			colorTween.PlayForward();
		}
	}

	/// <summary>
	/// True while either gate result panel reports that it is waiting to show.
	/// </summary>
	public bool isWaitingGateResult{
		get {	return gateWinResultPanel.isWaitingShowPanel || gateLoseResultPanel.isWaitingShowPanel; }
	}
}
