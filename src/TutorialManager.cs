/*
 * Runs a step-by-step game tutorial as a chain of Unity coroutines, where each step key is the
 * name of a private IEnumerator method in this class. Init builds lookups from the child
 * TutorialActionView components, reads the last saved key from the database and starts that step
 * by name. Each step binds its view through ExecuteActionCommonPartOfBeginning, shows it once its
 * scene, popup or gameplay condition holds, and then waits. Most steps wait until currentActionKey
 * differs from markActionKey, which ExecuteNextTutorialAction or the step itself changes.
 * ExecuteActionCommonPartOfFinish then saves progress, starts the step named by the new key and
 * hides the previous view, or, at lastActionKey, saves and destroys the manager, which the static
 * completion queries read as a null Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
	/// <summary>
	/// Completion flag for the HP potion step only: Tutorial_Action_Tap_HP_Potion resets it to
	/// false on entry and waits for it, and ExecuteNextTutorialAction sets it to true instead of
	/// advancing the key while that step is current.
	/// </summary>
	private bool IsUserHp = false;

	//教程项
	public Transform tutorialActionViewsParentNode;
	/// <summary>
	/// Filled once by Init from the children of tutorialActionViewsParentNode, keyed by each view's
	/// actionKey. ExecuteActionCommonPartOfBeginning reads it with the indexer, so every key a step
	/// can reach must be present or that lookup throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, TutorialActionView> tutorialActionViewDic = new Dictionary<string, TutorialActionView>();
	//教程所控制的场景对象集合（以场景对象的名字作为其标识不是最合理的，但实施起来最方便的一种吧）
	public Dictionary<string, GOInfoForTutorial> gosInfoForTutorialDic = new Dictionary<string, GOInfoForTutorial>();
	//教程首项key值
	public string firstActionKey;
	//教程尾项key值
	public string lastActionKey;
	//当前要执行的任务key值(这个名字对于game中的Monster的CreepType枚举类型所表示的生物命名来说显然不够好，但在整个教程序中是贯穿始终且作用重要的)
	[HideInInspector]
	public string currentActionKey;
	//教程项执行完毕后一定会自动执行下一条Action,为了做到上一步未执行完毕而不要提前执行下一步的教程项时所需要的某种标记key值(Unity3d的Mono开发模式下实在缺乏良好易用的）
	private string markActionKey;
	//当前教程主要提示的视图节点组件
	private TutorialActionView currentTutorialActionView;
	//预制的mask
	public GameObject presetMask;

	//for teching key to Int value
	public Dictionary<string, int> actionKeyToTutorialProcessDic = new Dictionary<string, int>();

	/// <summary>
	/// Cached singleton reference; it is filled lazily by the Instance getter and assigned nowhere
	/// else in this class.
	/// </summary>
	private static TutorialManager instance;
	/// <summary>
	/// Finds the scene's TutorialManager on first use. After ReleaseMemoryForTutorial destroys the
	/// object, Unity's overloaded null comparison makes the cached reference compare equal to null,
	/// so the getter searches again and returns null when no other TutorialManager exists;
	/// IsCompleteAllTutorial relies on that null.
	/// </summary>
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				// FindObjectOfType returns null when no active TutorialManager exists, in which
				// case the search is repeated on every call.
				instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
			}
			return instance;
		}
	}

	// 每帧轮询
	void Update ()
	{
	
	}

	/// <summary>
	/// 初始化这个单例
	/// </summary>
	public void Init ()
	{
		// Keeps the manager alive across scene loads; steps move between the WorldMap scene and
		// the Level_tuto and Level00 levels, and their coroutines all run on this object.
		DontDestroyOnLoad(gameObject);

		int index = 0;
		// Iterates the direct children in hierarchy order, and that order becomes the step index
		// used by GetCurrentTutorialProcessByActionKey, so reordering children changes every
		// progress comparison.
		foreach(Transform trans in tutorialActionViewsParentNode)
		{
			TutorialActionView tav = trans.GetComponent<TutorialActionView>();
			// Every child must carry a TutorialActionView, and action keys must be unique:
			// Dictionary.Add throws ArgumentException on a duplicate, which also means Init can
			// run only once per instance.
			tutorialActionViewDic.Add(tav.actionKey, tav);

			// Children whose keys are A, B and C, in that order, map to 0, 1 and 2.
			actionKeyToTutorialProcessDic.Add(tav.actionKey, index);
			index++;
		}

		DataBaseManager.instance.OpenDB();
		// Row 0 of the task table holds the last key passed to SaveTutorial; the database is
		// opened only around this read.
		currentActionKey = DataBaseManager.instance.SelectTaskTable(0);
		DataBaseManager.instance.CloseDB();
		// A null or empty saved key means no progress was stored, so the tutorial starts at
		// firstActionKey.
		if (string.IsNullOrEmpty(currentActionKey))
		{
			// 缺省设置
			currentActionKey = firstActionKey;
		}
		else
		{
			// A saved lastActionKey means the tutorial already finished, so the manager destroys
			// itself without starting any step; Instance then becomes null and
			// IsCompleteAllTutorial returns true.
			if (currentActionKey == lastActionKey)
			{
				ReleaseMemoryForTutorial();
				return;
			}

		}

		// markActionKey must equal currentActionKey before the step starts, because most steps
		// loop while the two are equal and end once ExecuteNextTutorialAction changes
		// currentActionKey.
		markActionKey = currentActionKey;
		// StartCoroutine with a string looks up the IEnumerator method of that exact name on this
		// MonoBehaviour, so each action key must match one of the Tutorial_Action_ method names
		// below.
		StartCoroutine(currentActionKey);
	}

	/// <summary>
	/// 开场对话介绍游戏目标 Intro Goal
	/// </summary>
	/// <returns>The dialogue introgoal.</returns>
	private IEnumerator Tutorial_Action_Dialogue_introGoal()
	{
		// Guards the one-time setup inside the loop, which runs on the first frame that Level_tuto
		// is loaded with no popup open.
		bool hasBeenInitedForBeginning = false;

		// Binds this step's view and turns the mask on; the mask is hidden straight away and shown
		// again only during the first in-level setup.
		ExecuteActionCommonPartOfBeginning();
		presetMask.SetActive(false);

		while(currentActionKey == markActionKey)
		{
			// Yields before checking, so the scene test runs once per frame, including the first
			// frame after a scene load.
			yield return 0;

			if(IsInLevelByLevelName("Level_tuto"))
			{
				// While any popup is open the step does nothing: the view keeps its current state
				// and no start event is sent.
				if(IsExistAnyPopupUI())
				{
					continue;
				}

				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;

					// The mask stays on through the optional delay and is hidden when the view is
					// first shown below.
					presetMask.SetActive(true);

					// Delays of 0.01 s or less are skipped; for example 1.5 waits 1.5 s before the
					// UI is locked and the view shown.
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}

					//界面隔离禁用
					gosInfoForTutorialDic["InGame_PauseBtn"].GetComponent<UIButton>().isEnabled = false;
					// These indexer lookups throw KeyNotFoundException if the named object is not
					// in gosInfoForTutorialDic. The skill buttons hidden here are activated again
					// in Tutorial_Action_Tap_Mkskill.
					gosInfoForTutorialDic["InGame_SkillButtons"].gameObject.SetActive(false);
					// Both indicators stay active but become invisible and unclickable; later
					// steps switch indicator 1, and then both, back on when needed.
					ExecuteIndicatorShowOrClose("InGame_Indicator_1", false);
					ExecuteIndicatorShowOrClose("InGame_Indicator_2", false);

					//只禁止相机自旋转
					while(CameraControl.Instance == null)
					{
						yield return 0;
					}
					// Only the CameraControl component is disabled, after the loop above has
					// waited frame by frame for it, since its Instance can be null right after the
					// level loads.
					CameraControl.Instance.enabled = false;
				}

				// Showing the view only when it is inactive makes the start event fire once per
				// showing; leaving the level hides the view in the else branch, so coming back
				// shows it and fires the event again.
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);

					//发送到自己写的sdk
					ExecuteTutorialStepStart();

					// close bomb
					BombView.Instance.CloseBombListCheckbox(false);
				}
			}
			else
			{
				// Outside Level_tuto the view is hidden but the step keeps waiting, so it resumes
				// when that level is loaded again.
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		// Reached only after ExecuteNextTutorialAction has changed currentActionKey;
		// ExecuteActionCommonPartOfFinish then starts whichever key was set.
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点沿road路线的aaatriangle的行进路线 Wave 1st
	/// </summary>
	/// <returns>The tap _1stwave.</returns>
	private IEnumerator Tutorial_Action_Tap_1stwave()
	{	
		// Advances on a gameplay condition instead of on ExecuteNextTutorialAction, so this step
		// sets currentActionKey itself once wave 0 has started.
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.gameObject.SetActive(true);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();

		//指示器"1"出现
		ExecuteIndicatorShowOrClose("InGame_Indicator_1", true);

		// IsWaveStartByWaveIndex also requires Level00 or Level_tuto to be loaded, so the loop
		// keeps waiting while any other scene is active.
		while(!IsWaveStartByWaveIndex(0))
		{
			yield return 0;
		}

		// Setting the key before Finish is required: ExecuteActionCommonPartOfFinish copies it
		// into markActionKey and starts that key by name, so an unchanged key would restart this
		// same step.
		currentActionKey = currentTutorialActionView.nextActionKey;

		//指示器"1"消失
		ExecuteIndicatorShowOrClose("InGame_Indicator_1", false);

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}
	
	/// <summary>
	/// 对话介绍魔皇 Intro MK
	/// </summary>
	/// <returns>The dialogue intromk.</returns>
	private IEnumerator Tutorial_Action_Dialogue_introMK()
	{
		// Plain dialogue pattern: show the view after the optional delay, send the start event and
		// wait until ExecuteNextTutorialAction changes the key; this step never pauses the game.
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击MK的图标以选中魔皇，若，魔皇已被选中则点击当前选定位置一次以发动mk技能
	/// </summary>
	/// <returns>The tap select M.</returns>
	private IEnumerator Tutorial_Action_Tap_selectMK()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		// The game is paused while waiting for a selection, and this step returns without
		// unpausing, so the game stays paused until some later OnPause(false) call.
		GameManager.Instance.OnPause(true);
		
		// Any non-null UnitCommander.Selection ends the wait; which unit was selected is not
		// checked.
		while(!IsSelectAnyUnitInGame())
		{
			yield return null;
		}

		currentActionKey = currentTutorialActionView.nextActionKey;

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点移动到1号位 Move To 1st Spot
	/// </summary>
	/// <returns>The tap moveto1stspot.</returns>
	private IEnumerator Tutorial_Action_Tap_moveto1stspot()
	{
		// Expects a unit to be selected already: the wait below dereferences
		// UnitCommander.Selection and its first command skill without checks.
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		//!!!注意此处直接默认只有一个物体可以被选中否则逻辑不成立
		while(UnitCommander.Selection.skillCaster.cmdSkills[0].LogicState == string.Empty)
		{
			// Polls until the first command skill's LogicState becomes any non-empty string.
			yield return null;
		}

		currentActionKey = currentTutorialActionView.nextActionKey;

		// Resumes the game once the command has been issued; this step itself did not pause it.
		GameManager.Instance.OnPause(false);

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点移动到2号位 Move To 2nd Spot
	/// </summary>
	/// <returns>The tap moveto2ndspot.</returns>
	private IEnumerator Tutorial_Action_Tap_moveto2ndspot()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		// Unlike the first move step, this one pauses the game itself before waiting and unpauses
		// after the first command skill reports a non-empty LogicState.
		GameManager.Instance.OnPause(true);

		//!!!注意此处直接默认只有一个物体可以被选中否则逻辑不成立
		while(UnitCommander.Selection.skillCaster.cmdSkills[0].LogicState == string.Empty)
		{
			yield return null;
		}
		
		currentActionKey = currentTutorialActionView.nextActionKey;

		GameManager.Instance.OnPause(false);

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 对话主角移动可以学习，技能栏解锁 HeroMoveMastered
	/// </summary>
	/// <returns>The dialogue heromovemastered.</returns>
	private IEnumerator Tutorial_Action_Dialogue_heromovemastered()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		// Dialogue pattern with the game paused for as long as the view waits for
		// ExecuteNextTutorialAction.
		GameManager.Instance.OnPause(true);


		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		GameManager.Instance.OnPause(false);

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击HP药水 Hp Potion
	/// </summary>
	/// <returns>The tap H.</returns>
	private IEnumerator Tutorial_Action_Tap_HP_Potion()
	{
		// Reset on every entry, so a true value left from an earlier run cannot end the wait below
		// at once.
		IsUserHp = false;

		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		// The view stays hidden and no start event is sent until wave 2 has started.
		while(!IsWaveStartByWaveIndex(2))
		{
			yield return null;
		}
		
		// InitTutorialHp here is paired with ReductionTutorialHp after the tap, bracketing the
		// time the potion prompt is visible.
		PotionManager.Instance.InitTutorialHp();
		// Marks the first position group as completed by a button click; every step that waits on
		// a tapped control sets this same flag.
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);
		InGameUIManager UI= FindObjectOfType<InGameUIManager>();
		// Hides the in-game pause panel of the InGameUIManager found by FindObjectOfType; this
		// throws if none exists in the loaded scene.
		UI.pausePanel.gameObject.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		GameManager.Instance.OnPause(true);

		// For this key ExecuteNextTutorialAction sets IsUserHp instead of changing
		// currentActionKey, so the key is still Tutorial_Action_Tap_HP_Potion after this loop.
		while(!IsUserHp)
		{
			yield return null;
		}

		GameManager.Instance.OnPause(false);
		currentTutorialActionView.gameObject.SetActive(false);
		PotionManager.Instance.ReductionTutorialHp();
		// No Finish is started by this step: the key stays unchanged, and the Tutorial_LevelIsWin
		// loop, which still matches this key, moves the tutorial on when the level is won or left.
		yield return new WaitForSeconds(0.5f);

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

	}

	/// <summary>
	/// 如果胜利则跳转到
	/// </summary>
	/// <returns>The level is win.</returns>
	private IEnumerator Tutorial_LevelIsWin()
	{
		// Started by Tutorial_Action_Tap_Play_1st alongside the in-level steps; it watches the
		// first level from outside the step chain and picks the step the tutorial continues with.
		string gamekey=null;
		// Loops while the current key is one of the four in-level steps, yielding one frame per
		// pass unless one of the breaks fires.
		while(currentActionKey == "Tutorial_Action_Tap_Level00_1stwave" || currentActionKey == "Tutorial_Action_Tap_Mkicon" || currentActionKey == "Tutorial_Action_Tap_Mkskill" || currentActionKey == "Tutorial_Action_Tap_HP_Potion" )
		{
			// A non-null GameManager.Instance is read as still being in the level; a win picks
			// Tutorial_Action_Hero_Intro and sends the fixed first-map win finish event.
			if(GameManager.Instance!=null)
			{
				if(IsGameWon())
				{
					gamekey = "Tutorial_Action_Hero_Intro";
					//发送到自己写的sdk
					ExecuteTutorialStepEnd_Especially("Win_1stMap_Easy_S");
					break;
				}
			}
			else
			{
				//未进入游戏
				gamekey = "Tutorial_Action_Enter_Map1_1st";
				// GameManager.Instance is null here, so the level has been left without a win and
				// the tutorial returns to Tutorial_Action_Enter_Map1_1st to replay it.
				break;
			}
			yield return null;
		}

		// The chosen key is written both as the current key and as the current view's
		// saveActionKey, so ExecuteActionCommonPartOfFinish stores it in the database before
		// starting that step.
		currentActionKey = gamekey;
		currentTutorialActionView.saveActionKey = gamekey;

		// These calls stop the steps by name, matching how ExecuteActionCommonPartOfFinish starts them.
		StopCoroutine("Tutorial_Action_Tap_Level00_1stwave");
		StopCoroutine("Tutorial_Action_Tap_Mkicon");
		StopCoroutine("Tutorial_Action_Tap_Mkskill");
		StopCoroutine("Tutorial_Action_Tap_HP_Potion");
		
		// Finish reads currentTutorialActionView, still the view of the stopped in-level step, so
		// that view is the one hidden one frame after the chosen step starts.
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}
	
	/// <summary>
	/// 指点沿road路线达到出发地点 2nd Wave
	/// </summary>
	/// <returns>The tap _2ndwave.</returns>
	private IEnumerator Tutorial_Action_Tap_2ndwave()
	{
		// Same pattern as the first-wave step but for wave index 1; afterwards both indicators are
		// hidden, including indicator 2, which this step does not show.
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		//指示器"1"出现
		ExecuteIndicatorShowOrClose("InGame_Indicator_1", true);

		currentTutorialActionView.gameObject.SetActive(true);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();

		while(!IsWaveStartByWaveIndex(1))
		{
			yield return null;
		}
		
		currentActionKey = currentTutorialActionView.nextActionKey;

		//指示器"1"消失
		ExecuteIndicatorShowOrClose("InGame_Indicator_1", false);
		ExecuteIndicatorShowOrClose("InGame_Indicator_2", false);

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}


	/// <summary>
	/// 指点魔皇技能 Skill
	/// </summary>
	/// <returns>The tap M.</returns>
	private IEnumerator Tutorial_Action_Tap_Mkskill()
	{
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);
		
		// The delay is split so that the skill buttons reappear 0.1 s before the view: a delay of
		// 1.0 waits 0.9 s, activates the buttons, then waits 0.1 s. With a delay of 0.01 or less
		// the buttons are not activated here.
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime - 0.1f);
			gosInfoForTutorialDic["InGame_SkillButtons"].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		// When the hero skill is not active the step is skipped: the key advances with no view
		// shown and no tracking events sent.
		if(HeroSkillButton.heroSkillActive)
		{
			currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
			currentTutorialActionView.gameObject.SetActive(true);
			InGameUIManager UI= FindObjectOfType<InGameUIManager>();
			UI.pausePanel.gameObject.SetActive(false);
			//发送到自己写的sdk
			ExecuteTutorialStepStart();
			GameManager.Instance.OnPause(true);
			// Waits with the game paused and the pause panel hidden until
			// ExecuteNextTutorialAction advances the key.
			while(currentActionKey == markActionKey)
			{
				yield return null;
			}
			
			GameManager.Instance.OnPause(false);
			
			//发送到自己写的sdk
			ExecuteTutorialStepEnd();
		}
		else
		{
			currentActionKey = currentTutorialActionView.nextActionKey;
		}
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 对话技能掌握，技能栏解锁 SkillMastered
	/// </summary>
	/// <returns>The dialogue heroskillmastered.</returns>
	private IEnumerator Tutorial_Action_Dialogue_heroskillmastered()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		// Waits for wave 2 to be cleared before the delay and the view; both indicators are
		// switched back on here, and the game stays paused until the dialogue is dismissed.
		while(!IsKillAllMonsterInThisWave(2))
		{
			yield return null;
		}
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		ExecuteIndicatorShowOrClose("InGame_Indicator_1", true);
		ExecuteIndicatorShowOrClose("InGame_Indicator_2", true);

		GameManager.Instance.OnPause(true);
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		GameManager.Instance.OnPause(false);

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// Dialogue_intro_Orb
	/// </summary>
	/// <returns>The_intro_ orb.</returns>
	private IEnumerator Tutorial_Action_Dialogue_intro_Orb()
	{
		// Paused dialogue with the same shape as Tutorial_Action_Dialogue_heromovemastered.
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();
		
		GameManager.Instance.OnPause(true);
		
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		
		GameManager.Instance.OnPause(false);
		
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}


	/// <summary>
	/// 指点沿1st spot路线最终可以建造 1st Spot
	/// </summary>
	/// <returns>The tap _1stspot.</returns>
	private IEnumerator Tutorial_Action_Tap_1stspot()
	{
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);

		// Starts only once wave 1 has no creeps left; a null creep array counts as not yet
		// cleared.
		while(!IsKillAllMonsterInThisWave(1))
		{
			yield return null;
		}
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		// Sets the static TowerOpenClose.tower_b flag to true before the view appears; nothing in
		// this class sets it back.
		TowerOpenClose.tower_b = true;
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		GameManager.Instance.OnPause(true);

		// The game stays paused until the selected unit's TypeID equals 20000; only then is it
		// resumed and the key advanced.
		while(!IsSelectUnitByID(20000))
		{
			yield return null;
		}

		GameManager.Instance.OnPause(false);

		currentActionKey = currentTutorialActionView.nextActionKey;

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}


	/// <summary>
	/// 指点小号魔皇，已经选中魔皇则发起一次技能动作 Small M
	/// </summary>
	/// <returns>The tap small M.</returns>
	private IEnumerator Tutorial_Action_Tap_smallMK()
	{
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		// The wait is the inverse of Tutorial_Action_Tap_selectMK: it loops while a unit is
		// selected and advances once UnitCommander.Selection is null, so it ends on the first
		// check if nothing is selected when the view appears.
		while(IsSelectAnyUnitInGame())
		{
			yield return null;
		}

		currentActionKey = currentTutorialActionView.nextActionKey;

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点沿2nd spot路线 2nd Spot
	/// </summary>
	/// <returns>The dialogue introorb.</returns>
	private IEnumerator Tutorial_Action_Tap_2ndspot()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();

		// Same TypeID 20000 selection test as Tutorial_Action_Tap_1stspot, but without pausing the
		// game or waiting for a wave to clear.
		while(!IsSelectUnitByID(20000))
		{
			yield return null;
		}
		
		currentActionKey = currentTutorialActionView.nextActionKey;

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点大号魔皇，已经选中魔皇则发起一次技能动作 Big M
	/// </summary>
	/// <returns>The tap big M.</returns>
	private IEnumerator Tutorial_Action_Tap_bigMK()
	{
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();
		
		// Same deselection wait as Tutorial_Action_Tap_smallMK.
		while(IsSelectAnyUnitInGame())
		{
			yield return null;
		}
		
		currentActionKey = currentTutorialActionView.nextActionKey;

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点确认ty得到魔皇信息 Confirm
	/// </summary>
	/// <returns>The dialogue heroskillmastered.</returns>
	private IEnumerator Tutorial_Action_Tap_Confirm_allyinfo()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();
		
		// Unpaused dialogue that ends only through ExecuteNextTutorialAction.
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点沿3nd spot路线 3nd Spot
	/// </summary>
	/// <returns>The tap _3ndspot.</returns>
	private IEnumerator Tutorial_Action_Tap_3rdwave()
	{
		ExecuteActionCommonPartOfBeginning();
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);

		ExecuteTutorialStepStart();

		while(!IsWaveStartByWaveIndex(2))
		{
			yield return null;
		}

		// Hides its own view before Finish; Finish hides the same object again one frame after the
		// next step starts.
		currentTutorialActionView.gameObject.SetActive(false);
		
		currentActionKey = currentTutorialActionView.nextActionKey;

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击HEROICON头像 MKicon
	/// </summary>
	/// <returns>The tap M.</returns>
	private IEnumerator Tutorial_Action_Tap_Mkicon()
	{
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}

		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);
		InGameUIManager UI= FindObjectOfType<InGameUIManager>();
		UI.pausePanel.gameObject.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		// Waits for ExecuteNextTutorialAction rather than a selection, with the game paused and
		// the pause panel hidden.
		GameManager.Instance.OnPause(true);
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		GameManager.Instance.OnPause(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击炸弹 Bomb
	/// </summary>
	/// <returns>The bomb.</returns>
	private IEnumerator Tutorial_Action_Tap_Bomb()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);

		// Passes true to CloseBombListCheckbox, where the intro step passed false; after the tap,
		// InitTutorialBomb runs once the game has been unpaused.
		BombView.Instance.CloseBombListCheckbox(true);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		GameManager.Instance.OnPause(true);
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		GameManager.Instance.OnPause(false);

		BombView.Instance.InitTutorialBomb();
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}
	
	/// <summary>
	/// 点击tower 防御塔 Palm
	/// </summary>
	/// <returns>The tap palm.</returns>
	private IEnumerator Tutorial_Action_Tap_Palm()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		GameManager.Instance.OnPause(true);
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		// The step keeps running after the tap: the view is hidden and its finish event sent, but
		// the new key is only acted on when Finish runs after the level is won.
		currentTutorialActionView.gameObject.SetActive(false);
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		GameManager.Instance.OnPause(false);

		// Waits unpaused until GameManager reports both GameEnd and Won.
		while(!IsGameWon()) {
			yield return null;
		}
		
		// This start event is the one whose finish Tutorial_Action_Tap_Confirm_Scroll sends, so
		// the pair spans the scene change back to WorldMap.
		ExecuteTutorialStepStart_Especially("Tutorial_Tap_TutoVictory_S");
		
		
		BombManager.InitTutorialBombUp(0.01f);

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 指点确认scroll得到scroll奖励 Confirm
	/// </summary>
	/// <returns>The dialogue heroskillmastered.</returns>
	private IEnumerator Tutorial_Action_Tap_Confirm_Scroll()
	{
		bool hasBeenInitedForBeginning = false;
		ExecuteActionCommonPartOfBeginning();
		presetMask.SetActive(false);
		
		// The loop checks before its first yield, and the one-time block runs on the first frame
		// WorldMap is loaded; there is no popup check, and the block closes all popups itself
		// before opening the scroll tip.
		while(currentActionKey == markActionKey)
		{
			if(IsInLevelByLevelName("WorldMap"))
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;

					PopupLayer.Instance.CloseAllModelViews();
					// ShowItemTipUI pushes the scroll tip as a modal popup, and the tutorial view
					// is shown 0.1 s later.
					ShowItemTipUI(TutorilTipType.Scroll);
					yield return new WaitForSeconds(0.1f);
					currentTutorialActionView.gameObject.SetActive(true);

					// Closes the victory event that Tutorial_Action_Tap_Palm started, then starts
					// this step's own event.
					ExecuteTutorialStepEnd_Especially("Tutorial_Tap_TutoVictory_S");
					ExecuteTutorialStepStart();
					presetMask.SetActive(false);

				}

			yield return 0;

			
		}
		
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 对话介绍主角设定目标，对战国王 Hero Intro
	/// </summary>
	/// <returns>The hero intro.</returns>
	private IEnumerator Tutorial_Action_Hero_Intro()
	{
		//发送到自己写的sdk
		ExecuteTutorialStepEnd_Especially("1stMap_Continue");

		// The fixed 1stMap_Continue finish event above is sent every time this step starts,
		// including a start from a saved key, before the step waits for WorldMap.
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI())
				{
					continue;
				}
				
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}

					PopupLayer.Instance.CloseAllModelViews();
					// Disables dragging of the world map scroll view; the WorldMap steps that
					// follow disable it again on their first pass, and
					// Tutorial_Action_Tap_Chapter_Unlock enables it.
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);

					//发送到自己写的sdk
					ExecuteTutorialStepStart();
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击主角一次，再点击升级一次； Hero Icon
	/// </summary>
	/// <returns>The tap hero icon.</returns>
	private IEnumerator Tutorial_Action_Tap_HeroIcon()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI()) 
				{
					continue;
				}
				
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}

					PopupLayer.Instance.CloseAllModelViews();
					// Here the button-click flag is set after the delay, while Enter_Map1_1st and
					// AllyIcon set it before their delays.
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击眩晕技能学习 2nd Skill
	/// </summary>
	/// <returns>The tap dizzy skill.</returns>
	private IEnumerator Tutorial_Action_Tap_2ndSkill()
	{
		bool hasBeenInitedForBeginning = false;

		ExecuteActionCommonPartOfBeginning();

		// Read once before the loop from the hero table: hero 1, ability 12. The indexer throws
		// KeyNotFoundException if that ability is missing.
		HeroAbilityInfo heroAbilityInfo = GetHeroBaseByHeroID(1).abilityDic[12];
		while(currentActionKey == markActionKey)
		{
			// While the ability is unlearned the view is shown. If it is already learned on entry,
			// the step advances on the first pass without showing the view or sending a start
			// event, but it still sends the finish event.
			if(heroAbilityInfo.learnedLevel < 1)
			{
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);

					//发送到自己写的sdk
					ExecuteTutorialStepStart();

				}
			}
			else
			{
				// Once learnedLevel reaches 1 the step advances itself; ExecuteNextTutorialAction
				// can also end it, since the loop compares keys either way.
				currentActionKey = currentTutorialActionView.nextActionKey;
			}
			
			yield return 0;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 技能的升级 levelup
	/// </summary>
	/// <returns>The tap establishing skill upgrade.</returns>
	private IEnumerator Tutorial_Action_Tap_Scroll_Upgrade()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();

		// Same ability and the same test as Tutorial_Action_Tap_2ndSkill; if learnedLevel is
		// already 1 or more on entry, this step advances on its first pass without showing its
		// view.
		HeroAbilityInfo heroAbilityInfo = GetHeroBaseByHeroID(1).abilityDic[12];

		while(currentActionKey == markActionKey)
		{
			if(heroAbilityInfo.learnedLevel < 1)
			{
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				currentActionKey = currentTutorialActionView.nextActionKey;
			}
			
			yield return 0;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 武器库 Tap Weapon Icon
	/// </summary>
	/// <returns>The tap weapon icon.</returns>
	private IEnumerator Tutorial_Action_Tap_Weapon_Icon()
	{
		// No scene or popup check: the view is shown after the optional delay, with the mask
		// hidden after it.
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);

		presetMask.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();


		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 武器库图标介绍 Weapon Intro
	/// </summary>
	/// <returns>The dialogue_ weapon intro.</returns>
	private IEnumerator Tutorial_Action_Dialogue_WeaponIntro()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 提升装备  Upgrade
	/// </summary>
	/// <returns>The tap upgrade weapon.</returns>
	private IEnumerator Tutorial_Action_Tap_Upgrade_Weapon()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击返回 Back
	/// </summary>
	/// <returns>The tap weapon back.</returns>
	private IEnumerator Tutorial_Action_Tap_Weapon_Back()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 关闭武器库 Tap Weapon Close
	/// </summary>
	/// <returns>The tap weapon close.</returns>
	private IEnumerator Tutorial_Action_Tap_Weapon_Close()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		presetMask.SetActive(false);
		currentTutorialActionView.gameObject.SetActive(true);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();

		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		
		// Once the close tap has advanced the key, the Tutorial_Play_1stMap_Win PlayerPrefs key is
		// set to 1 before the finish event.
		PlayerPrefs.SetInt("Tutorial_Play_1stMap_Win", 1);
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 进入第一关 First Map Victory
	/// </summary>
	private IEnumerator Tutorial_Action_Enter_Map1_1st()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI())
				{
					continue;
				}
				
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;

					// The mask covers the screen through the delay and is hidden when the view
					// appears.
					presetMask.SetActive(true);
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击NEXT按钮 Tap Next
	/// </summary>
	/// <returns>The tap next_1st.</returns>
	private IEnumerator Tutorial_Action_Tap_Next_1st()
	{
		ExecuteActionCommonPartOfBeginning();

		// The button-completion flag is set before the delay, so it is already in place when the
		// view appears.
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 复古魔皇选择介绍img_messageBox02 Select OldMK
	/// </summary>
	/// <returns>The tap dizzy skill.</returns>
	private IEnumerator Tutorial_Action_Select_OldMK()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		while(currentActionKey == markActionKey)
		{
			// Shows the view while the Popup_SelectAllyDialo_3DModel_2 key is absent from
			// gosInfoForTutorialDic and advances once it appears;
			// Tutorial_Action_Tap_Confirm_OldMK uses the opposite test.
			if(!gosInfoForTutorialDic.ContainsKey("Popup_SelectAllyDialo_3DModel_2"))
			{
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				currentActionKey = currentTutorialActionView.nextActionKey;
			}
			
			yield return 0;
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 确认魔皇 Tap Confirm OldMK
	/// </summary>
	/// <returns>The tap dizzy skill.</returns>
	private IEnumerator Tutorial_Action_Tap_Confirm_OldMK()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		while(currentActionKey == markActionKey)
		{
			// Shows the view while the 3D model key is present and advances once it is gone; if
			// the key is absent on entry the step advances on the first pass with no view or start
			// event.
			if(gosInfoForTutorialDic.ContainsKey("Popup_SelectAllyDialo_3DModel_2"))
			{
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				currentActionKey = currentTutorialActionView.nextActionKey;
			}
			
			yield return 0;
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击PLAY按钮 Tap Play
	/// </summary>
	/// <returns>The tap play.</returns>
	private IEnumerator Tutorial_Action_Tap_Play_1st()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		
		// Waits until the Play button's key leaves gosInfoForTutorialDic, then hides the view and
		// closes this step's event before opening the first-map event.
		while(gosInfoForTutorialDic.ContainsKey("Popup_SelectAllyDialog_Play_Button"))
		{
			yield return null;
		}
		
		currentTutorialActionView.gameObject.SetActive(false);
		ExecuteTutorialStepEnd();
		ExecuteTutorialStepStart_Especially("Tutorial_Play_1stMap_Easy_S");
		// 这是玩家与MK打的第一关，不胜利就进入到下一步
		while(currentActionKey == markActionKey)
		{
			// Once Level00 is loaded the key advances, and the 2 s wait runs before the loop sees
			// the new key and exits.
			if(Application.loadedLevelName == "Level00")
			{
				currentActionKey = currentTutorialActionView.nextActionKey;
				yield return new WaitForSeconds(2.0f);
			}
			yield return null;
		}

		// Tutorial_LevelIsWin is started from the IEnumerator directly and runs alongside the
		// in-level steps that Finish starts next; it decides where the tutorial goes when the
		// level ends, won or not.
		StartCoroutine(Tutorial_LevelIsWin());

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 复古魔皇选择介绍 1stwave Level00
	/// </summary>
	/// <returns>The tap level00_1stwave.</returns>
	private IEnumerator Tutorial_Action_Tap_Level00_1stwave()
	{
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);

		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		InGameUIManager UI= FindObjectOfType<InGameUIManager>();
		UI.pausePanel.gameObject.SetActive(false);


		ExecuteTutorialStepStart();

		// The game stays paused, with the pause panel hidden, until wave 0 starts; then the step
		// unpauses and advances itself.
		GameManager.Instance.OnPause(true);

		while(!IsWaveStartByWaveIndex(0))
		{
			yield return null;
		}

		currentActionKey = currentTutorialActionView.nextActionKey;

		GameManager.Instance.OnPause(false);

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");

	}

	/// <summary>
	/// 点击HEROICON头像 AllyIcon
	/// </summary>
	/// <returns>The tap M.</returns>
	private IEnumerator Tutorial_Action_Tap_AllyIcon()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();

		presetMask.SetActive(false);
		
		// WorldMap-gated pattern: waits each frame, skips frames with a popup open, and does its
		// one-time setup on the first clear frame.
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI())
				{
					continue;
				}
				
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;

					presetMask.SetActive(true);
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 对话复古魔皇介绍 AllyIntro
	/// </summary>
	/// <returns>The dialogue AllyIntro.</returns>
	private IEnumerator Tutorial_Action_Dialogue_AllyIntro()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		
		// Unpaused dialogue that ends only through ExecuteNextTutorialAction.
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击魔皇升级  Upgrade
	/// </summary>
	/// <returns>The tap ally upgrade.</returns>
	private IEnumerator Tutorial_Action_Tap_Ally_Upgrade()
	{
		ExecuteActionCommonPartOfBeginning();
		// The button-completion flag is set before the delay, so it is already set when the view
		// appears.
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();


		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击返回 Back
	/// </summary>
	/// <returns>The tap weapon back.</returns>
	private IEnumerator Tutorial_Action_Tap_Ally_Back()
	{
		// Button-completed step with no scene check; it ends when ExecuteNextTutorialAction
		// changes the key.
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();

		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 进入第二关 Second Map Victory
	/// </summary>
	private IEnumerator Tutorial_Action_Enter_Map1_2nd()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		// Same WorldMap-gated shape as Tutorial_Action_Enter_Map1_1st;
		// Tutorial_Action_Tap_Play_2nd sends the tutorial back here when the second map is lost.
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI())
				{
					continue;
				}
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					presetMask.SetActive(true);
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击NEXT按钮 Tap Next
	/// </summary>
	/// <returns>The tap next.</returns>
	private IEnumerator Tutorial_Action_Tap_Next_2nd()
	{
		ExecuteActionCommonPartOfBeginning();

		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepStart();
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}

		//发送到自己写的sdk
		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击PLAY按钮弹出对话框 Tap Play
	/// </summary>
	/// <returns>The tap play.</returns>
	private IEnumerator Tutorial_Action_Tap_Play_2nd()
	{
		ExecuteActionCommonPartOfBeginning();
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepStart();

		while(gosInfoForTutorialDic.ContainsKey("Popup_SelectAllyDialog_Play_Button"))
		{
			yield return null;
		}
		
		currentTutorialActionView.gameObject.SetActive(false);
		ExecuteTutorialStepEnd();
		ExecuteTutorialStepStart_Especially("Tutorial_Play_1stMap_Normal_S");
		// 这是玩家与MK打的第一关，不胜利就进入到下一步
		bool hasEverInGame=false;
		// hasEverInGame latches once Level00 has been seen, so the checks below start only after
		// the level has been entered; before that, a null GameManager on the map does not count as
		// a failure.
		while(currentActionKey == markActionKey)
		{
			//未失败的前题处愿下一个循环之前已经进入过游戏
			// if在游戏里
			if(Application.loadedLevelName == "Level00")
			{
				hasEverInGame=true;
			}
			if(hasEverInGame)
			{
				if(GameManager.Instance!=null)
				{
					if(IsGameWon())
					{
						//游戏已胜利
						currentActionKey = currentTutorialActionView.nextActionKey;
						// A win advances to nextActionKey and overwrites this view's saveActionKey
						// with it, so Finish stores the new key.
						currentTutorialActionView.saveActionKey = currentActionKey;
						//发送到自己写的sdk
						ExecuteTutorialStepEnd_Especially("Tutorial_Play_1stMap_Normal_S");
					}
					
				}
				else
				{
					//游戏已失败，或未进入游戏
					currentActionKey = "Tutorial_Action_Enter_Map1_2nd";
					// A null GameManager.Instance after the level was entered means it was left
					// without a win: the key returns to Tutorial_Action_Enter_Map1_2nd and is
					// saved, so a restart also replays this map. The fail event's wave label comes
					// from PlayerPrefs CurWaveIndex, 0 if unset; for example 3 gives wave_3.
					currentTutorialActionView.saveActionKey = currentActionKey;
					//发送到自己写的sdk
					ExecuteTutorialStepFail_Especially("Tutorial_Play_1stMap_Normal_S","wave_"+PlayerPrefs.GetInt("CurWaveIndex"));
				}
			}
			yield return null;
		}

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击关卡中的任意关卡 Select KeyIntro
	/// </summary>
	/// <returns>The dialogue heroskillmastered.</returns>
	private IEnumerator Tutorial_Action_Tap_Confirm_KeyIntro()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			// Same shape as Tutorial_Action_Tap_Confirm_Scroll but with the key tip: setup runs on
			// the first WorldMap frame, and the mask covers the tip's appearance for 0.1 s.
			if(IsInLevelByLevelName("WorldMap"))
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;

					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
					presetMask.SetActive(true);
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					PopupLayer.Instance.CloseAllModelViews();
					ShowItemTipUI(TutorilTipType.Key);
					yield return new WaitForSeconds(0.1f);
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					ExecuteTutorialStepStart();

					
				}


			yield return 0;
			
			
		}
		
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击cap关卡地图 Chapter View
	/// </summary>
	/// <returns>The tap chapter view.</returns>
	private IEnumerator Tutorial_Action_Tap_Chapter_View()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI()) 
				{
					continue;
				}
				
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					// The mask covers the screen through the optional delay and is hidden when the
					// view appears.
					presetMask.SetActive(true);
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
					
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					
					//发送到自己写的sdk
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击解锁cap地图 Chapter View
	/// </summary>
	/// <returns>The tap dizzy skill.</returns>
	private IEnumerator Tutorial_Action_Tap_Chapter_Unlock()
	{
		ExecuteActionCommonPartOfBeginning();
		
		currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		presetMask.SetActive(false);

		//发送到自己写的sdk
		ExecuteTutorialStepStart();

		// Re-enables the world map scroll view that the earlier WorldMap steps disabled, right
		// after this view appears.
		gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = true;
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 点击大厅幸运转盘按钮 luck turtable
	/// </summary>
	/// <returns> Tap Luck Entry</returns>
	private IEnumerator Tutorial_Action_Tap_Lucky_Entry()
	{
		//发送到自己写的sdk
		ExecuteTutorialStepEnd_Especially("TutoMap_Continue");

		// The fixed TutoMap_Continue finish event above is sent on every start of this step.
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			yield return null;
			
			if(IsInLevelByLevelName("WorldMap"))
			{
				if(IsExistAnyPopupUI())
				{
					continue;
				}
				
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;
					
					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
					
					PopupLayer.Instance.CloseAllModelViews();
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					gosInfoForTutorialDic["WorldMap_ScrollView_Map"].GetComponent<UIScrollView>().enabled = false;
				}
				
				if(!currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					

					//发送到自己写的sdk
					PotionTable  pTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
					// Each time the view is shown, potion 2001 is saved with count 1 inside its
					// own database open and close; because leaving and returning to WorldMap shows
					// the view again, this save can run more than once.
					DataBaseManager.instance.OpenDB();
					pTable.SavePotion(2001, 1, false);
					DataBaseManager.instance.CloseDB();
					ExecuteTutorialStepStart();
					
				}
			}
			else
			{
				if(currentTutorialActionView.gameObject.activeSelf)
				{
					currentTutorialActionView.gameObject.SetActive(false);
				}
			}
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 对话幸运转盘介绍 Lucky Intro
	/// </summary>
	/// <returns>The lucky intro.</returns>
	private IEnumerator Tutorial_Action_Tap_Lucky_Intro()
	{
		ExecuteActionCommonPartOfBeginning();
		
		presetMask.SetActive(false);
		
		if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
		{
			yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
		}
		
		currentTutorialActionView.gameObject.SetActive(true);
		ExecuteTutorialStepStart();
		
		// Unpaused dialogue that ends only through ExecuteNextTutorialAction.
		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// Tap Lucky Shake
	/// </summary>
	/// <returns>The tap lucky shake.</returns>
	private IEnumerator Tutorial_Action_Tap_Lucky_Shake()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		while(currentActionKey == markActionKey)
		{
			// No scene or popup check: the one-time setup runs on the first loop pass, and the
			// view is shown again on any frame it is found inactive, sending the start event each
			// time.
			if(!hasBeenInitedForBeginning)
			{
				hasBeenInitedForBeginning = true;
				
				currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
				
				if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
				{
					yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
				}
			}
			
			if(!currentTutorialActionView.gameObject.activeSelf)
			{
				currentTutorialActionView.gameObject.SetActive(true);
				presetMask.SetActive(false);
				
				//发送到自己写的sdk
				ExecuteTutorialStepStart();

				
			}
			
			yield return 0;
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 是否获得幸运转盘奖励
	/// </summary>
	/// <returns><c>true</c>, if luck reward was gotten, <c>false</c> otherwise.</returns>
	private bool GetLuckReward()
	{
		return LuckyDrawController.Instance.GetRewardMessage();
	}

	/// <summary>
	/// Tap Shake Confirm
	/// </summary>
	/// <returns>The tap shake confirm.</returns>
	private IEnumerator Tutorial_Action_Tap_Shake_Confirm()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();

		// The mask stays on from here until the reward arrives and the view is shown.
		presetMask.SetActive(true);

		// hasBeenInitedForBeginning is always false at this point, so this block runs once on
		// every start of the step.
		if(!hasBeenInitedForBeginning)
		{
			hasBeenInitedForBeginning = true;
			
			currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
			
			if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
			{
				yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
			}
		}

		// Polls LuckyDrawController through GetLuckReward each frame; the view appears only 0.5 s
		// after it first reports true.
		while(!GetLuckReward())
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		if(!currentTutorialActionView.gameObject.activeSelf)
		{
			currentTutorialActionView.gameObject.SetActive(true);
			presetMask.SetActive(false);

			//发送到自己写的sdk
			ExecuteTutorialStepStart();
		}

		while(currentActionKey == markActionKey)
		{
			yield return null;
		}
		
		// Hides its own view before Finish.
		currentTutorialActionView.gameObject.SetActive(false);
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// Tap Close
	/// </summary>
	/// <returns>The tap close.</returns>
	private IEnumerator Tutorial_Action_Tap_Close()
	{
		bool hasBeenInitedForBeginning = false;
		
		ExecuteActionCommonPartOfBeginning();
		while(currentActionKey == markActionKey)
		{
			// Same loop shape as Tutorial_Action_Tap_Lucky_Shake: one-time flag and delay, then
			// the view is shown whenever it is found inactive.
			if(!hasBeenInitedForBeginning)
			{
				hasBeenInitedForBeginning = true;
				
				currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
				
				if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
				{
					yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
				}
			}
			
			if(!currentTutorialActionView.gameObject.activeSelf)
			{
				currentTutorialActionView.gameObject.SetActive(true);
				presetMask.SetActive(false);
				
				//发送到自己写的sdk
				ExecuteTutorialStepStart();
				
			}
			
			yield return 0;
		}
		
		//发送到自己写的sdk
		ExecuteTutorialStepEnd();
		
		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}


	/// <summary>
	/// Tutorial_Action_EndTuto_Mark
	/// </summary>
	/// <returns>The tuto _ individual choice.</returns>
	private IEnumerator Tutorial_Action_EndTuto_Mark()
	{
		bool hasBeenInitedForBeginning = false;
		ExecuteActionCommonPartOfBeginning();
		presetMask.SetActive(false);
		
		while(currentActionKey == markActionKey)
		{
			// The tip setup runs only on WorldMap; the loop yields every frame and ends only
			// through ExecuteNextTutorialAction.
			if(IsInLevelByLevelName("WorldMap"))
				if(!hasBeenInitedForBeginning)
				{
					hasBeenInitedForBeginning = true;

					if(currentTutorialActionView.beforeShowCurrentActionDelayTime > 0.01f)
					{
						yield return new WaitForSeconds(currentTutorialActionView.beforeShowCurrentActionDelayTime);
					}
					presetMask.SetActive(true);
					currentTutorialActionView.positionGroups[0].isUseButtonClickToCompleteThisTutorialAction = true;
					PopupLayer.Instance.CloseAllModelViews();
					ShowItemTipUI(TutorilTipType.End);
					yield return new WaitForSeconds(0.1f);
					currentTutorialActionView.gameObject.SetActive(true);
					presetMask.SetActive(false);
					ExecuteTutorialStepStart();
				}
			
			
			yield return 0;
			
			
		}
		
		// Starter items granted at the end, in the same order as the ids below. For example, with
		// the default arrays potion 2001 gets 3 and bomb 11100 gets 5. Another set of counts is
		// used when isObsaLiaPlatform is true.
		int[] potionArray = new int[]{3, 2, 5, 5};
		int[] bombArray = new int[]{5, 2, 3, 2};
		if(ServerManager.isObsaLiaPlatform)
		{
			potionArray = new int[]{3, 2, 3, 3};
			bombArray = new int[]{2, 2, 2, 2};
		}
		
		// Potion and bomb saves share one database open and close pair, and they run only after
		// the player has dismissed the end tip.
		PotionTable  pTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
		DataBaseManager.instance.OpenDB();
		pTable.SavePotion(2001, potionArray[0], false);
		pTable.SavePotion(2002, potionArray[1], false);
		pTable.SavePotion(10511, potionArray[2], false);
		pTable.SavePotion(1001, potionArray[3], false);

		BombTable tempBombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
		tempBombTable.SaveBomb(11100, bombArray[0], false);
		tempBombTable.SaveBomb(11200, bombArray[1], false);
		tempBombTable.SaveBomb(11300, bombArray[2], false);
		tempBombTable.SaveBomb(11400, bombArray[3], false);
		DataBaseManager.instance.CloseDB();

		// AddAllEnergy runs before the finish event; if this key is lastActionKey, Finish then
		// saves it and destroys the manager.
		EnergyManager.Instance.AddAllEnergy();

		ExecuteTutorialStepEnd();

		StartCoroutine("ExecuteActionCommonPartOfFinish");
	}

	/// <summary>
	/// 按levelName等条件来判断并返回当前是否在“关卡选择地图界面”
	/// </summary>
	/// <returns><c>true</c>, if in level by level name was ised, <c>false</c> otherwise.</returns>
	/// <param name="levelName">Level name.</param>
	private bool IsInLevelByLevelName(string levelName)
	{
		// Compares the exact name of the loaded scene; callers pass WorldMap, Level_tuto or
		// Level00.
		if(Application.loadedLevelName == levelName) 
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 判断当前状态是否有Popup UI存在活着浮在界面的上面
	/// </summary>
	/// <returns><c>true</c>, if exist any popup UIW was ised, <c>false</c> otherwise.</returns>
	private bool IsExistAnyPopupUI()
	{
		// True as soon as any non-null entry of PopupLayer's modelViewList is active in the
		// hierarchy; null entries are skipped, and an empty list gives false.
		foreach(Transform trans in PopupLayer.Instance.modelViewList)
		{
			if(trans != null && trans.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		
		return false;
	}


	/// <summary>
	/// Determines whether this instance is this wave by wave index the specified waveIndex.
	/// </summary>
	/// <returns><c>true</c> if this instance is this wave by wave index the specified waveIndex; otherwise, <c>false</c>.</returns>
	/// <param name="waveIndex">Wave index.</param>
	private bool IsThisWaveByWaveIndex(int waveIndex)
	{
		// True only when SpawnManager's current waveIndex equals the argument exactly.
		if(SpawnManager.Instance.waveIndex == waveIndex)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether this instance is kill all monster in this wave the specified waveIndex.
	/// </summary>
	/// <returns><c>true</c> if this instance is kill all monster in this wave the specified waveIndex; otherwise, <c>false</c>.</returns>
	/// <param name="waveIndex">Wave index.</param>
	private bool IsKillAllMonsterInThisWave(int waveIndex)
	{
		// A null curCreeps array reads as not cleared; only an allocated, empty array means every
		// creep of that wave is gone. The index must be within Waves or the access throws.
		if(SpawnManager.Instance.Waves[waveIndex].curCreeps != null && SpawnManager.Instance.Waves[waveIndex].curCreeps.Length == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether this instance is wave start by wave index the specified waveIndex.
	/// </summary>
	/// <returns><c>true</c> if this instance is wave start by wave index the specified waveIndex; otherwise, <c>false</c>.</returns>
	/// <param name="waveIndex">Wave index.</param>
	private bool IsWaveStartByWaveIndex(int waveIndex)
	{
		// The level name is checked first, so SpawnManager is not touched in other scenes; for
		// example, index 1 on WorldMap gives false without reading Waves.
		if((IsInLevelByLevelName("Level00") || IsInLevelByLevelName("Level_tuto")) && SpawnManager.Instance.Waves[waveIndex].Started)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 判断是否在游戏里，单位是否被选中
	/// </summary>
	/// <returns><c>true</c>, if select any unit in game was ised, <c>false</c> otherwise.</returns>
	private bool IsSelectAnyUnitInGame ()
	{
		// Any non-null selection counts, whatever the unit's type or state.
		if (UnitCommander.Selection != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is select unit by identifier the specified id.
	/// </summary>
	/// <returns><c>true</c> if this instance is select unit by identifier the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	private bool IsSelectUnitByID(int id)
	{
		// The null check comes first, so no selection gives false rather than an exception.
		if(UnitCommander.Selection != null && UnitCommander.Selection.TypeID == id)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Determines whether this instance is select unit by logic state the specified logicState.
	/// </summary>
	/// <returns><c>true</c> if this instance is select unit by logic state the specified logicState; otherwise, <c>false</c>.</returns>
	/// <param name="logicState">Logic state.</param>
	private bool IsSelectUnitByLogicState(string logicState)
	{
		// Requires a non-null UnitCommander.Selection; unlike IsSelectUnitByID there is no null
		// check.
		if(UnitCommander.Selection.LogicState == logicState)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 通过传入的值来控制相应的GameObject的显示或隐藏(也可以说是是否可用)
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	private void ExecuteIndicatorShowOrClose(string key, bool isShow)
	{
		// Unknown keys are ignored. For a known key the indicator's GameObject stays active; its
		// collider, UIButton and UIButtonMessage are toggled, and only children named Background
		// or skIcon change colour, white to show and fully transparent to hide. A registered
		// indicator lacking one of these components throws NullReferenceException.
		if(gosInfoForTutorialDic.ContainsKey(key))
		{
			GOInfoForTutorial goiftIndicator = gosInfoForTutorialDic[key];
			goiftIndicator.GetComponent<BoxCollider>().enabled = isShow;
			goiftIndicator.GetComponent<UIButton>().enabled = isShow;
			goiftIndicator.GetComponent<UIButtonMessage>().enabled = isShow;
			
			foreach(Transform subTrans in goiftIndicator.transform)
			{
				if(subTrans.name == "Background" || subTrans.name == "skIcon")
				{
					subTrans.GetComponent<UISprite>().color = isShow ? Color.white : Color.clear;
				}
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is game won.
	/// </summary>
	/// <returns><c>true</c> if this instance is game won; otherwise, <c>false</c>.</returns>
	private bool IsGameWon()
	{
		// GameManager.Instance must be non-null; true only after the game has ended with a win.
		return (GameManager.Instance.GameEnd && GameManager.Instance.Won);
	}

	/// <summary>
	/// 弹出小教程界面
	/// </summary>
	/// <param name="type">Type.</param>
	private void ShowItemTipUI(TutorilTipType type)
	{
		// Loads the tip prefab from Resources by joining Const.PoupUIPath and
		// Const.TutorialItemTipUIName, sets its tip type, then pushes it through PopupLayer using
		// the UICamera found among this manager's parents.
		GameObject itemTipUI = (GameObject)Instantiate(Resources.Load(Const.PoupUIPath + Const.TutorialItemTipUIName));
		UICamera rootCamera = NGUITools.FindInParents<UICamera>(gameObject);
		Transform itemTipUITrans = itemTipUI.transform;
		TutorialItemTipUIController controller = itemTipUI.GetComponent<TutorialItemTipUIController>();
		controller.ShowItemTipByTipType(type);
		PopupLayer.Instance.PopupModelView(rootCamera, itemTipUITrans, true);
	}

	/// <summary>
	/// 通过传入英雄的ID，返回这个英雄的Base静态信息表
	/// </summary>
	/// <returns>The hero base by hero I.</returns>
	/// <param name="heroID">Hero I.</param>
	private HeroBase GetHeroBaseByHeroID(int heroID)
	{
		// The as cast gives null if the configured table is not a HeroTable, and the next line
		// would then throw.
		HeroTable heroTable  = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;
		HeroBase heroBase = heroTable.GetHeroBaseByHeroID(heroID);
		
		return heroBase;
	}

	/// <summary>
	/// 执行教程项的开始部分处理
	/// </summary>
	private void ExecuteActionCommonPartOfBeginning()
	{
		// Binds currentTutorialActionView to the view for currentActionKey, so each step calls
		// this before touching its view; an unknown key throws KeyNotFoundException and the step
		// stops there.
		currentTutorialActionView = tutorialActionViewDic[currentActionKey];

		presetMask.SetActive(true);
	}

	/// <summary>
	/// 向数据统计发送当前教程项的开始事件
	/// </summary>
	private void ExecuteTutorialStepStart()
	{
		// Sends nothing when the current view has no start tracking id.
		if(!string.IsNullOrEmpty(currentTutorialActionView.startActionTrackingEventID))
		{
			DataAnalysisManager.Instance.OnTutorialStepStart(currentTutorialActionView.startActionTrackingEventID);
		}
	}

	/// <summary>
	/// 向数据统计发送指定的开始事件
	/// </summary>
	/// <param name="startID">Start ID.</param>
	private void ExecuteTutorialStepStart_Especially(string startID)
	{
		// Used for fixed event ids that are not tied to the current view, such as the first-map
		// play events.
		DataAnalysisManager.Instance.OnTutorialStepStart(startID);
	}

	/// <summary>
	/// 向数据统计发送当前教程项的完成事件
	/// </summary>
	private void ExecuteTutorialStepEnd()
	{
		// The guard tests finishActionTrackingEventID; when it is null or empty no finish event is
		// sent.
		if(!string.IsNullOrEmpty(currentTutorialActionView.finishActionTrackingEventID))
		{
			DataAnalysisManager.Instance.OnTutorialStepFinish(currentTutorialActionView.startActionTrackingEventID);
		}
	}

	/// <summary>
	/// 向数据统计发送指定的完成事件
	/// </summary>
	/// <param name="endID">End ID.</param>
	private void ExecuteTutorialStepEnd_Especially(string endID)
	{
		// Used for fixed ids that span steps, such as the victory event started in
		// Tutorial_Action_Tap_Palm and finished in Tutorial_Action_Tap_Confirm_Scroll.
		DataAnalysisManager.Instance.OnTutorialStepFinish(endID);
	}

	/// <summary>
	/// 向数据统计发送指定的失败事件
	/// </summary>
	/// <param name="failID">Fail ID.</param>
	/// <param name="wave">Wave.</param>
	private void ExecuteTutorialStepFail_Especially(string failID, string wave)
	{
		// Only Tutorial_Action_Tap_Play_2nd calls this, passing the wave label built from
		// PlayerPrefs.
		DataAnalysisManager.Instance.OnTutorialStepFail(failID, wave);
	}

	/// <summary>
	/// 执行教程尾部分，明确当前执行的项之后会有怎样的行为
	/// </summary>
	/// <returns></returns>
	private IEnumerator ExecuteActionCommonPartOfFinish()
	{
		// Captured before the next step starts, because that step's
		// ExecuteActionCommonPartOfBeginning replaces currentTutorialActionView with its own view.
		GameObject previousTutorialActionViewGO = currentTutorialActionView.gameObject;

		// Re-arms the loop condition for the new step: from here currentActionKey equals
		// markActionKey until something changes the key again.
		markActionKey = currentActionKey;
		if(currentActionKey != lastActionKey)
		{
			//将教程完成记录进内存保存
			if(!string.IsNullOrEmpty(currentTutorialActionView.saveActionKey))
			{
				// Progress is stored only when the finished view has a non-empty saveActionKey, so
				// after a restart Init resumes from the last key that was saved.
				SaveTutorial(currentTutorialActionView.saveActionKey);
			}

			StartCoroutine(currentActionKey);

			// The one-frame wait lets the next step run up to its first yield before the previous
			// view is hidden.
			yield return null;

			previousTutorialActionViewGO.SetActive(false);
		}
		else
		{
			// At the last key the key itself is saved, so the next Init finds lastActionKey and
			// destroys the manager instead of starting a step.
			SaveTutorial(currentActionKey);
			ReleaseMemoryForTutorial();
		}
	}

	/// <summary>
	/// 当前教程视图完成后，直接执行下一条教程
	/// </summary>
	public void ExecuteNextTutorialAction()
	{
		// Ends the current step when it waits on a key change. For the HP potion step the key is
		// left alone and IsUserHp is set; every other step advances to its view's nextActionKey.
		if(currentActionKey != "Tutorial_Action_Tap_HP_Potion")
		{
			currentActionKey = currentTutorialActionView.nextActionKey;
		}
		else
		{
			IsUserHp = true;
		}
	}

	/// <summary>
	/// 将当前完成的教程信息记录到数据库中，以便下次更深度的教程或教程过程的继续
	/// </summary>
	/// <param name="actionKey">Action key.</param>
	public void SaveTutorial(string actionKey)
	{
		// Row 0 is the same row Init reads, so the last saved key is where the tutorial resumes.
		DataBaseManager.instance.OpenDB();
		DataBaseManager.instance.UpdateTaskTable(0,actionKey);
		DataBaseManager.instance.CloseDB();
	}

	/// <summary>
	/// 释放单例类资源（下次需要时重新去实例并加载教程信息）
	/// </summary>
	private void ReleaseMemoryForTutorial()
	{
		// Destroying the object also stops every coroutine running on it; Instance then reports
		// null unless another TutorialManager exists.
		Destroy(gameObject);
	}

	/// <summary>
	/// Teching the step of a current tutorial by different action key
	/// </summary>
	/// <param name="actionKey"></param>
	public int GetCurrentTutorialProcessByActionKey(string actionKey)
	{
		// Compares positions in child order: -1 when actionKey comes after the current step, 0
		// when it is the current step, 1 when it is earlier. For example, current index 4 and
		// actionKey at index 6 gives -1. Both keys must be in the dictionary or the indexer
		// throws.
		int result = 0;
		
		if(actionKeyToTutorialProcessDic[actionKey] > actionKeyToTutorialProcessDic[currentActionKey])
		{
			result = -1;
		}
		else if(actionKeyToTutorialProcessDic[actionKey] == actionKeyToTutorialProcessDic[currentActionKey])
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		
		return result;
	}
	
	/// <summary>
	/// is game which completed tutorial in game or finished tutorial "tap 2nd wave"
	/// </summary>
	/// <returns></returns>
	public static bool IsCompleteTutorialOfInGame()
	{
		// With no instance the in-game tutorial counts as complete; otherwise it is complete when
		// Tutorial_Action_Tap_2ndwave is the current step or an earlier one, that is, when the
		// comparison gives 0 or 1.
		bool IsComplete = true;
		
		if(Instance != null)
		{
			if(Instance.GetCurrentTutorialProcessByActionKey("Tutorial_Action_Tap_2ndwave") < 0)
			{
				IsComplete = false;
			}
			else
			{
				IsComplete = true;
			}
		}
		
		return IsComplete;
	}

	/// <summary>
	/// is game which completed all tutorial or finished tutorial "end tip"
	/// </summary>
	/// <returns></returns>
	public static bool IsCompleteAllTutorial()
	{
		// The manager exists until the last step finishes or Init finds the saved last key, so a
		// null Instance is read as the whole tutorial being done.
		return (Instance == null);
	}
}
