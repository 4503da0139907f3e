/*
 * In-level HUD that persists across scene loads, found as "LevelUI" or loaded from resources. Its
 * static events broadcast pause, retry, special skill use, hero selection, and level entry and
 * exit to subscribers. Much depends on whether the loaded scene's name starts with "Level": only
 * then are the UI camera, palm skill counter and pause buttons set up. The win and lost panels are
 * shown by moving them to the origin and hidden by moving them to y 4000.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
    

	public GameObject winPanel;
	public GameObject lostPanel;

	RewardViewController winViewController;
	RewardViewController lostViewController;

	public delegate void GamePauseEventHandler(bool pause);
	public static event GamePauseEventHandler gamePauseEvent;

	public delegate void GameRetryEventHandler();
	public static event GameRetryEventHandler gameRetryEvent;

	public delegate void SpecialSkillEventHandler(string buttonName);
	public static event SpecialSkillEventHandler specialSkillEvent;

	public delegate void SelectedHeroEventHandler(HeroType hero);
	public static event SelectedHeroEventHandler seleceHero;

	public delegate void VoidEventHander();
    public static event VoidEventHander enterLevelEvent;
	public static event VoidEventHander exitLevelEvent;


	public List<GameObject> heroButtonsList;
	public List<SelectHeroButton> heroButtonViewList;
	
	public BloodViewController bloodViewController;

	public UIButton palmButton;
	public UISprite palmButtonSprite;
	public UILabel  palmNumLabel;
	/// <summary>
	/// Palm skill uses left in this level; 3 are granted when the player owns special skill 1 or
	/// buys it.
	/// </summary>
	int tempPalmNum = 0;

	public UISprite avatar;

	public LevelDescriptionView levelDescriptionView;

	public NormalModelView normalModelView;

	public GameObject pauseButton1;
	public GameObject pauseButton2;

	public GameObject cameraGo;


	/// <summary>
	/// Highlighted sprite while uses remain; the normal sprite when none remain.
	/// </summary>
	private string palmHightLightSpriteName = "map1-icon6";
	private string palmnormalLightSpriteName = "skill55";
	// Use this for initialization
	void Start () {
		// Outside level scenes the camera is turned off, if one is assigned.
		if (Application.loadedLevelName.StartsWith("Level")) {
			GetLink();
            cameraGo.SetActive(true);
		} else if(cameraGo!=null){
            cameraGo.SetActive(false);
        }
		DontDestroyOnLoad(gameObject);
	}

	void LinkInGameDelegate(){
		bloodViewController.RegistDelegate ();
	}

	public void ShowLevelTarget(){
		levelDescriptionView.Display (true);
	}

	void GetLink(){
		// An unassigned camera is taken from the first UICamera among the children.
		if (cameraGo == null) {
			cameraGo = GetComponentInChildren<UICamera>().gameObject;
		}


		if (Application.loadedLevelName.StartsWith("Level")) {
			cameraGo.SetActive(true);
			levelDescriptionView.Display(true);
		}
		else{
			cameraGo.SetActive(false);
		}
		
		// Reward controllers are cached once from the two panels.
		if (winViewController == null) {
			winViewController = winPanel.GetComponent<RewardViewController>();
		}
		if (lostViewController == null) {
			lostViewController = lostPanel.GetComponent<RewardViewController>();
		}
	}

	/// <summary>
	/// Clears the health views and their delegates before telling subscribers that the level is
	/// left.
	/// </summary>
	public void ExitLevelScene(){
		bloodViewController.ClearnAllHPViewAndDelegate ();
		if (exitLevelEvent != null) {
			exitLevelEvent();
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void GamePause(){
		if (gamePauseEvent != null) {
			gamePauseEvent(true);
		}
	}

	/// <summary>
	/// Button names MK, PG and SD map to the three heroes; nothing is raised without subscribers.
	/// </summary>
	void SelectHero(GameObject button){
		if (seleceHero != null) {
			if(button.name.Equals("MK")){
				seleceHero(HeroType.MonkeyKing);
			}else if(button.name.Equals("PG")){
				seleceHero(HeroType.Pigsy);
			}else if(button.name.Equals("SD")){
				seleceHero(HeroType.Sandy);
			}
		}
	}

	void GamePlay(){
		if (gamePauseEvent != null) {
			gamePauseEvent(false
			               );
		}
	}

	//商店按钮 点击者回调
	void ClickModelView(bool yes){
		// Callback of the purchase view: a yes grants 3 palm uses and highlights the button, while
		// a no changes nothing.
		if (yes) {
			tempPalmNum = 3;
			palmNumLabel.text = tempPalmNum.ToString();
			palmButtonSprite.spriteName = palmHightLightSpriteName;
		}
	}

	//点击了按钮
	public void ButtonClick(GameObject go){
		// "Palm" spends one use while any remain. For example, at 3 a press leaves 2 and keeps the
		// highlight; at 1 a press leaves 0, clears the label and restores the normal sprite. With
		// no uses left, the purchase view opens, the game is paused and ClickModelView becomes its
		// callback.
		if (go.name.Equals("Palm")) {
			if(tempPalmNum>0){
				//宝剑数量减一, 大招数量减一
				NetPlayer.Instance.RemoveSpecialSkill(1);
				//调用检查并释放技能的方法
				specialSkillEvent(go.name);
				//宝剑数量减一
				tempPalmNum--;
				if(tempPalmNum >0){
					palmNumLabel.text = tempPalmNum.ToString();
					palmButtonSprite.spriteName = palmHightLightSpriteName;
				}else{
					palmNumLabel.text = string.Empty;
					palmButtonSprite.spriteName = palmnormalLightSpriteName;
				}

			}else{
				//弹出购买界面
				//购买的话就加(全部大招)
				normalModelView.ShowModelView(true);

				GameManager.Instance.Paused = true;
				OutLog.Instance.Log(""+palmButtonSprite.spriteName);
				normalModelView.modelViewDelegate = ClickModelView;
			}
		}else if(go.name.Equals("Test1")||go.name.Equals("Test2")||go.name.Equals("Test3")||go.name.Equals("Test4")){
        }else if(go.name.StartsWith("Description")){
			// "Description" buttons close the level description and unpause the game.
			levelDescriptionView.Display(false);
			GameManager.Instance.Paused = false;
		}
	}
	
	//重来
	public void RetryButtonClick(){
		if (gameRetryEvent != null) {
			gameRetryEvent();
		}
	}

	/// <summary>
	/// Relinks if the win panel has been lost. A null reward shows the win panel with no data. A
	/// win also calls LevelPass(1) before filling the win panel.
	/// </summary>
	public void ShowReward(Reward reward = null){
		if (winPanel==null) {
			OutLog.Instance.Log("re link");
			GetLink();
		}

		if (reward == null) {
			OutLog.Instance.Log("reward == null");
			winPanel.transform.localPosition = new Vector3(0,0,0);
			lostPanel.transform.localPosition = new Vector3(0,4000,0);
			return;
        }


        if (reward.isWin)
        {
            //返回地图
            WorldMapManager.Instance.LevelPass(1);
			winPanel.transform.localPosition = new Vector3(0,0,0);
			lostPanel.transform.localPosition = new Vector3(0,4000,0);
			winViewController.ShowPanel(reward);
		} else {
			winPanel.transform.localPosition = new Vector3(0,4000,0);
			lostPanel.transform.localPosition = new Vector3(0,0,0);
			lostViewController.ShowPanel(reward);
		}
	}

	/// <summary>
	/// GetLink runs first so the camera and reward controllers exist; then the buttons are reset
	/// and old reward panels hidden. In a level, health delegates are registered, enterLevelEvent
	/// is raised, and uiStyle 1 picks the first pause button while any other value picks the
	/// second.
	/// </summary>
	public void InitAndGetlink(){
		GetLink ();
		InitHeroButtons ();
		ClearOldUI ();

		if (Application.loadedLevelName.StartsWith("Level")) {
			LinkInGameDelegate();

            if(enterLevelEvent!=null){
                enterLevelEvent();
            }

			if (WorldMapManager.uiStyle == 1) {
				pauseButton1.SetActive(true);
				pauseButton2.SetActive(false);
			} else {
				pauseButton1.SetActive(false);
				pauseButton2.SetActive(true);
			}
		}
	}

	/// <summary>
	/// uiStyle 1 uses the map1 icon set and any other value the map2 set; the avatar is shown even
	/// for a hero not matched here.
	/// </summary>
	public void SelectHero(HeroType hero){
		if (hero == HeroType.MonkeyKing) {
			if(WorldMapManager.uiStyle ==1){
				avatar.spriteName = "map1-icon3";
			}else{
				avatar.spriteName = "map2-icon3";
			}
		}else if(hero == HeroType.Pigsy){
			if(WorldMapManager.uiStyle ==1){
				avatar.spriteName = "map1-icon4";
			}else{
				avatar.spriteName = "map2-icon4";
			}
		}else if(hero == HeroType.Sandy){
			if(WorldMapManager.uiStyle ==1){
				avatar.spriteName = "map1-icon5";
			}else{
				avatar.spriteName = "map2-icon5";
			}
		}
		avatar.enabled = true;

		OutLog.Instance.Log ("SelectHero" + hero);
	}

    public void ChangeAvatar(string avatarName)
    {
        avatar.spriteName = avatarName;
        avatar.enabled = true;
    }

	public void HideAvatar(){
		avatar.enabled = false;
	}

	public void CancelSelectHero(){
		avatar.enabled = false;
	}

	void InitHeroButtons(){
		// Loops over the count of heroButtonsList but reads heroButtonViewList, so the second list
		// must be at least as long.
		for (int i=0; i<heroButtonsList.Count; i++) {
			SelectHeroButton button = heroButtonViewList[i];
			if (button != null) {
				button.DeSelect();
			}
		}

		if (Application.loadedLevelName.StartsWith ("Level")) {

			List<int> numList =  NetPlayer.Instance.GetAllSpecialSkills();
			if(numList.Contains(1)){
				tempPalmNum = 3;
				palmNumLabel.text = tempPalmNum.ToString();
				palmButtonSprite.spriteName = palmHightLightSpriteName;
			}else{
				palmButtonSprite.spriteName = "skill55";
				palmNumLabel.text = string.Empty;
			}
		} else {
			// Outside levels the hero buttons are hidden.
			foreach(GameObject go in heroButtonsList){
				go.SetActive(false);
			}
		}
	}

	void ClearOldUI(){
		winPanel.transform.localPosition = new Vector3(0,4000,0);
		lostPanel.transform.localPosition = new Vector3(0,4000,0);
	}

	public void InitUIManagerByLevel(string levelName){
		cameraGo.SetActive (true);
	}

	private static UIManager instance;
	public static UIManager Instance{
		get{
			// Looks up "LevelUI" first and instantiates the HUD only when none exists; its own
			// Start keeps it across scenes.
			if (instance == null) {
				GameObject go = GameObject.Find("LevelUI");
				if(go == null){
					OutLog.Instance.Log("####################");
					go = Instantiate(Resources.Load("Profabs/UI/LevelUI")) as GameObject;
					go.name = "LevelUI";
				}
				instance = go.GetComponent<UIManager>();
			}
			return instance;
		}
	}

	void PressedOnUI(){
	}
}
