/*
 * Drives the hero training screen. InitHeroDate shows the chosen hero's model, reads its level
 * data from NetPlayer and its max level from the hero property table, and rebuilds the skill tree.
 * A training goes through TrainAbility, then a confirmation popup, then, on OK, the timer view.
 * When the timer ends or fast training is chosen, TrainComplate adds the level and rebuilds the
 * screen. Left and Right cycle through the heroes, and the equipment view can replace the skill
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingCntroller : MonoBehaviour {

	public UILabel heroName;
	public UILabel heroLevel;
	public UISprite trainingName;
	public UILabel trainingTime;

	public SkillListGridView skillListGridView;
	public TrainAbilityViewController trainAbiliryVewController;

	public Transform CenterAnchor;

	public GameObject equipPos;
	public GameObject equipGrid;

	BoxCollider[] colliders;

	HeroType selectHero;
	HeroLevelProperty heroProperty;

	//模型
	public GameObject mkModel;
	public GameObject pigModel;
	public GameObject sandyModel;

	//装备
	public EquipmentViewVController equipmentViewController;

	//当前训练
	private AbilityAndLevel trainingAbilityAndLevel;
	// Use this for initialization
	void Start () {
        InitHeroDate(HeroType.MonkeyKing);
	}

	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// For a hero outside the three handled cases, the models and heroProperty keep their previous
	/// state.
	/// </summary>
	public void InitHeroDate(HeroType hero){
		selectHero = hero;

		//model
		if (hero == HeroType.MonkeyKing) {
			mkModel.SetActive(true);
			pigModel.SetActive(false);
			sandyModel.SetActive(false);
			heroProperty = NetPlayer.Instance.GetMonkeyKingProperty();
		} else if (hero == HeroType.Pigsy) {
			mkModel.SetActive(false);
			pigModel.SetActive(true);
			sandyModel.SetActive(false);
			heroProperty = NetPlayer.Instance.GetPigsyProperty();
		} else if (hero == HeroType.Sandy) {
			mkModel.SetActive(false);
			pigModel.SetActive(false);
			sandyModel.SetActive(true);
			heroProperty = NetPlayer.Instance.GetSandyProperty();
		}

		int level = heroProperty.heroLevel;
		string name = hero.ToString();
		heroName.text = name;
		heroLevel.text = "level:" + level;

		HeorProperty heroPropertyTable = (HeorProperty)Resources.Load ("Tables/HeroPropertyTable");
		heroPropertyTable.Init ();

		int maxLevel = heroPropertyTable.GetHeroMaxLevelByHeroType (hero);
		OutLog.Instance.Log ("max level" + maxLevel);
		// The max-level properties are passed along with the current ones, so the skill tree gets
		// both.
		HeroLevelProperty maxProperty = heroPropertyTable.GetHeroPropertyByHeroAndLevel (hero, maxLevel);

		skillListGridView.InitAbilityTree (heroProperty, maxProperty,hero);
		StartCoroutine (skillListGridView.RePosition ());

		// Rebuilding always clears the equipment view, so switching heroes or choosing Skill
		// returns to the skill list.
		equipmentViewController.ClearEquipmentView();
	}

	void ButtonOnClick(GameObject button){

		int heroType = (int)selectHero;
		if (button.gameObject.name.Equals ("ReturnButton")) {
            Application.LoadLevel("Temple");
		}else if(button.gameObject.name.Equals("Left")){
			// Hero types are treated as the integers 1 to 3 and wrap around: Left from 1 gives 0,
			// plus 3 is 3; Right from 3 gives 4, minus 3 is 1.
			int next = heroType -1;
			if(next<1){
				next += 3;
			}
			selectHero = (HeroType)next;
			InitHeroDate(selectHero);
		}else if(button.gameObject.name.Equals("Right")){
			int next = heroType +1;
			if(next >3){
				next -= 3;
			}
			selectHero = (HeroType)next;
			InitHeroDate(selectHero);
		}else if(button.gameObject.name.Equals("EquimentButton")){
			SwichToEquiment();
		}else if(button.gameObject.name.Equals("Skill")){
			SwichToSkill();
		}
	}

	void SwichToEquiment(){
		OutLog.Instance.Log ("SwichToEquiment");
		List<int> purchasedEquipments = NetPlayer.Instance.GetEquimentIDList ();
		List<int> equipedList = heroProperty.equipedIDlist;
		equipmentViewController.InitEquipmentView (purchasedEquipments, equipedList, heroProperty);
		skillListGridView.ClearAll ();
	}

	void SwichToSkill(){
		InitHeroDate (selectHero);
	}

	public void TrainAbility(AbilityAndLevel aal){
		OutLog.Instance.Log ("TrainAbility" + aal.heroAbility +" "+ aal.abilityLevel);
		trainingAbilityAndLevel = aal;
		PopSureTrainPanel ();
	}
	
	void PopSureTrainPanel(){
		// The popup is created under CenterAnchor at z -300 and gets ActionEvent as its callback;
		// only OK starts training.
		GameObject trainPopGO = Instantiate (Resources.Load("Profabs/UI/Train/TrainPopUpPanel")) as GameObject;
		Transform goTransform = trainPopGO.transform;
		goTransform.parent = CenterAnchor;
		goTransform.localPosition = new Vector3 (0, 0, -300);
		goTransform.localScale = new Vector3(1, 1, 1);
		TrainPopController trainPopController = trainPopGO.GetComponent<TrainPopController>();
		trainPopController.InitPopUpPanel (trainingAbilityAndLevel, ActionEvent);
	}

	void ActionEvent(UserActionEnum action){
		if(action == UserActionEnum.OK){
			BegainTrain();
		}
	}

	//开始训练
	void BegainTrain(){
		trainAbiliryVewController.Train (trainingAbilityAndLevel);
		// During training, every BoxCollider under the skill list is disabled except those on
		// objects named "OneSkillList".
		colliders = skillListGridView.gameObject.GetComponentsInChildren<BoxCollider> ();
		foreach(BoxCollider box  in colliders){
			if(!box.gameObject.name.Equals("OneSkillList")){
				box.enabled = false;
			}
		}
	}

	//加速训练
	public void FastTrain(){
		TrainComplate ();
	}

	/// <summary>
	/// Applies the ability level stored by TrainAbility, which must have run first, then rebuilds
	/// the screen.
	/// </summary>
	public void TrainComplate(){
		heroProperty.AddAbilityLevel (trainingAbilityAndLevel);
		InitHeroDate (selectHero);
		StartCoroutine (skillListGridView.RePosition ());
	}
}
