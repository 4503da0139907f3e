/*
 * Drives the hero ability panel: it fills tabs and an ability item pool from config tables, shows
 * the chosen ability's details and cost buttons, and starts coin training or gem and potion
 * purchases. Start sorts the tab cells and gives them type IDs. Setting hero refreshes the tabs
 * and re-selects the current tab, which rebuilds the items through updateSubItems and then selects
 * one. Selecting an item fills the labels, picks a TrainStatus through setupButtonStatus, swaps
 * the preview model or weapon and refreshes the red-dot markers. Gem purchases run twice: the
 * first call opens a confirm dialog, and its callback sets a flag and calls again to spend.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HeroAbilityController : MonoBehaviour {
	
	public UILabel 					abilityName;
	public UILabel 					abiLeveltext;
	public UILabel 					discriptionText;
	public UILabel 					abilityStatusTitle;
	public UILabel 					abilityStatusValue;
	public GameObject				buttonEquip;
	public GameObject				buttonSpare;
	public AbilityButton			trainAbilityButton;
	public AbilityButton			finishedNowButton;
	public GameObject		 		UpgradeText;
	public TrainingProgress			progress;
	public TransFormController 		transformControler;

	public Transform				AbilityTabContainer;
	public Transform				subAbilityContainer;
	
	/// <summary>
	/// Hidden at the start of every setupButtonStatus call; nothing in this class shows it again.
	/// </summary>
	[SerializeField]private GameObject	UnlockBubbleObj;
	
	public GameObject				transformwindow;
	public GameObject				tranformopenbt;

	public Transform				scrolltrans;
	
	/// <summary>
	/// Sorted in Start so that index i lines up with the i-th ability type ID from
	/// HeroAbilityTable.
	/// </summary>
	AbilityTabCell[] tabList;
	/// <summary>
	/// Fixed pool of item views found under subAbilityContainer. Abilities beyond the pool size are
	/// not shown, and unused slots are deactivated.
	/// </summary>
	AbilityItem[] abilityItems;
	
	HeroAbilityTable abilityTable;
	TransformTable transformTable;
	
	UIGrid abilityItemGridContainer;
	
	public UILabel  buttonEquipLabel;

	public Transform modelParent;
	/// <summary>
	/// Last weapon ability ID sent to HeroWeaponCtrl. SetHeroPreview applies it again after it
	/// rebuilds the model, so a weapon preview survives a model swap.
	/// </summary>
	private int mWeaponID_Preview = 0;
	
	/// <summary>
	/// Red-dot markers. RefreshTransNewPoints hides all four and then shows them again as a chain
	/// of nested conditions.
	/// </summary>
	[SerializeField]private GameObject gobj_TransNew_Hero;
	[SerializeField]private GameObject gobj_TransNew_Tab;
	[SerializeField]private GameObject gobj_TransNew_Skill;
	[SerializeField]private GameObject gobj_TransNew_SelectBtn;	
	
	private int[]	distypeid = new int[]{4};
	
	private ResourcesView resourcesView;
	/// <summary>
	/// Transform template ID saved in PlayerPrefs. It is read again each time the transform panel
	/// closes.
	/// </summary>
	private int transformID;

	void Awake()
	{
		// Looked up once in Awake, so the item and training handlers can use it without searching
		// the scene each time.
		resourcesView = FindObjectOfType(typeof(ResourcesView)) as ResourcesView;	
	}

	// Use this for initialization
	void Start () 
	{
		transformTable = Configurations.Instance.GetTabelByTabelType(ConfigType.TransformTable) as TransformTable;
		
		tabList = AbilityTabContainer.GetComponentsInChildren<AbilityTabCell>();
		abilityItems = subAbilityContainer.GetComponentsInChildren<AbilityItem>();
		
		// 初始化三个Tab的id值
		abilityTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable) as HeroAbilityTable;
		abilityItemGridContainer = subAbilityContainer.GetComponentInChildren<UIGrid>();
		int[] abilityTypeIDs = abilityTable.GetAbilityTypeIDs();
		
		// Array.Sort needs AbilityTabCell to be comparable. GetAbilityTypeIDs must return at least
		// as many IDs as there are tab cells, or the loop below indexes past its end.
		Array.Sort(tabList);
		for(int i=0; i<tabList.Length; i++)
		{
			tabList[i].typeID = abilityTypeIDs[i];
		}
		
		// Default button layout before any ability is selected. selectTabHandler and
		// setupButtonStatus change it later.
		trainAbilityButton.gameObject.SetActive(true);
		UpgradeText.SetActive(true);
		finishedNowButton.gameObject.SetActive(false);
		progress.gameObject.SetActive(false);
		
		buttonSpare.SetActive(false);
		
		// The handler is subscribed and then also called once, so transformID is loaded at start.
		// If no hero has been assigned yet, updateSubItems returns false at once and only the ID
		// load has an effect.
		transformControler.onPanelClosed += checkTransformIDChanage;
		checkTransformIDChanage();
		
		// 第四个Tab做了十，点击时不响应，设为灰色
		if (tabList.Length > 3) 
		{
			tabList[3].labelTxt = "Coming";
			bool enabled = false;
			tabList[3].GetComponent<UIButton>().isEnabled = enabled;
		}
		
		abilityStatusValue.text = string.Empty;
		
		// 为避免再HeroLevel页，点HeroSkill按钮的异常情况，调用此方法
		PopupLayer.Instance.CloseAllModelViews();
	}

	void checkTransformIDChanage()
	{
		// PlayerPrefs.GetInt returns 0 when the key has never been saved. After this the item list
		// is rebuilt so transform abilities show the new template.
		transformID = PlayerPrefs.GetInt(Const.SELECT_TRANSFORM_ID);
		updateSubItems();
	}
	
	
	// 刷新_hero的所有Tab数据
	public void refreshAbilityTypeStatus()
	{
		// Gives each tab the current hero and lets it recompute its own status display.
		foreach(AbilityTabCell tabCell in tabList)
		{
			tabCell.hero = hero;
			tabCell.refrshStatus();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Polls the training progress every frame while isTrainning is set.
		TrainUpdating();
	}
	
	HeroBase _hero;
	/// <summary>
	/// Setting the hero refreshes every tab and then re-selects the tab at _currentTabindex. This
	/// rebuilds the item list and selects an item. tabList must already be filled by Start.
	/// </summary>
	public HeroBase hero
	{
		get{return _hero;}
		set
		{
			_hero = value;
			
			refreshAbilityTypeStatus();
			
			selectTabHandler(tabList[_currentTabindex].gameObject);
		}
	}
	
    public void initUI(HeroBase hero)
    {
        this.hero = hero;
    }

	/// <summary>
	/// Indices into tabList and abilityItems. They are shared by the selection handlers,
	/// updateSubItems and RefreshTransNewPoints.
	/// </summary>
	int _currentTabindex=0;
	int _currentItemsindex=0;
	/// <summary>
	/// Collects the hero's abilities whose type matches the current tab and shows them in the item
	/// pool. It returns true only when at least one ability matched. Each abilityDic entry is
	/// looked up at its learnedLevel, and entries with no table row are skipped. The selected index
	/// is clamped to the last shown item. Example: index 5 with 3 matches gives newIndex 2, and
	/// item 5 is deselected.
	/// </summary>
	bool updateSubItems()
	{
		if(hero == null) return false;
		
		List<HeroAbility> heroAbilityList = new List<HeroAbility>();
		int abilityTypeId = tabList[_currentTabindex].typeID;
        
		foreach(KeyValuePair<int,HeroAbilityInfo> kvp in hero.abilityDic)
		{
            HeroAbility heroAblity = abilityTable.GetHeroAbilityByIDandLevel(kvp.Value.heroAbilityID, kvp.Value.learnedLevel);
			if(heroAblity != null && heroAblity.type == abilityTypeId)
			{
				// Attaches the player's progress record to the table entry. setData and later code
				// read info.learnedLevel, isUnlock, isEquiped and isFTUE from it.
				heroAblity.info = kvp.Value;
				heroAbilityList.Add(heroAblity);
			}
		}
		
		// Scrolling is enabled only when there are more than four items.
		subAbilityContainer.GetComponent<UIScrollView>().enabled = heroAbilityList.Count > 4 ? true : false;
		if(heroAbilityList.Count == 0)
		{
			for(int i=0; i<abilityItems.Length; i++)
			{
                abilityItems[i].gameObject.SetActive(false);
			}
			// The index can point past the pool, so it is bounds-checked before deselecting.
			if(_currentItemsindex < abilityItems.Length)
				abilityItems[_currentItemsindex].selected = false;
			return false;
		}
					
		for(int i=0; i<abilityItems.Length; i++)
		{
			if(i < heroAbilityList.Count)
			{
				abilityItems[i].gameObject.SetActive(true);
				// Transform abilities get the template for the saved transformID. All other
				// abilities get null.
				if(transformTable.isTransfromAbility(heroAbilityList[i].heroAbilityID)) {
					TransFormTemplate transformTemp = transformTable.GetTransformByID(transformID);
					abilityItems[i].setData(heroAbilityList[i], transformTemp);
				} else {
					abilityItems[i].setData(heroAbilityList[i], null);
				}
			}
			else
			{
                abilityItems[i].gameObject.SetActive(false);
			}
		}
		if(abilityItemGridContainer != null)
		{
			// Asks the grid to lay out again, because some items were just activated or hidden.
			abilityItemGridContainer.repositionNow = true;
		}
		int newIndex = Mathf.Min(heroAbilityList.Count-1, _currentItemsindex);
		if(_currentItemsindex != newIndex)
		{
            if (_currentItemsindex < abilityItems.Length)
                abilityItems[_currentItemsindex].selected = false;
			
			_currentItemsindex = newIndex;
		}
		
		return  true;
	}
	
    /// <summary>
    /// Moves the tab selection to sender and rebuilds the item list for that tab. sender must be
    /// one of the tab cells: Array.IndexOf returns -1 otherwise, and tabList[-1] throws.
    /// </summary>
    void selectTabHandler(GameObject sender)
    {
        if(_currentTabindex < tabList.Length)
            tabList[_currentTabindex].selected = false;
		
        int found = Array.IndexOf(tabList, sender.GetComponent<AbilityTabCell>());
        _currentTabindex = found;
        tabList[_currentTabindex].selected = true;
		
		if(transformControler != null)
		{
			transformControler.gameObject.SetActive(false);					// 参数非法进入资源界面时后使得人物移动效果超出界面错误，故在这里限制
		}
		
		// 初始化能力数据：0）若此Tab下有英雄能力则显示第一个能力，1）没有则不显示能力，显示此Tab提示文本，2）不能再进入此界面，弹出提示
        if(updateSubItems())
        {
            // After a rebuild, _currentItemsindex is clamped to a shown item, so the matching item
            // is selected and its details filled in.
            _selectAbilityItemHandler(abilityItems[_currentItemsindex].gameObject);
        }
        else 
		{
			// The tab has no abilities, so the index resets and every detail label and action
			// button is cleared.
			_currentItemsindex = 0;
			discriptionText.text = string.Empty;
			abilityName.text = string.Empty;
			abiLeveltext.text = string.Empty;
			progress.gameObject.SetActive(false);
            trainAbilityButton.gameObject.SetActive(false);
			UpgradeText.SetActive(false);
			finishedNowButton.gameObject.SetActive(false);
			abilityStatusTitle.text = string.Empty;
			abilityStatusValue.text = string.Empty;
			buttonEquip.SetActive(false);
			buttonSpare.SetActive(false);
		}
    }
	
	/// <summary>
	/// Click path for an item. It does what _selectAbilityItemHandler does, then records the FTUE
	/// flag and lowers the new-ability count. The direct selection path used after a tab change
	/// skips both.
	/// </summary>
	private void selectAbilityItemHandler(GameObject sender)
	{
		// Reads the item's new badge as it was at the moment of the click.
		bool newicon			=	sender.GetComponent<AbilityItem>().newIcon.activeSelf;
		
		_selectAbilityItemHandler(sender);
		
		// Abilities not yet marked FTUE are written back with isFTUE set, through
		// unableFuteAbility.
		if( !_crrentAbilityInfo.info.isFTUE ){
			unableFuteAbility();
		}
		if(newicon){		//如果被选中的能力拥有new标签就减少计数
			HeroShowNew heroshow	=	new HeroShowNew();
			heroshow.UpHeroNewController();
		}
	}
	
    HeroAbility _crrentAbilityInfo;
    public HeroAbility currentAbility
    {
        get {return _crrentAbilityInfo; }
    }
    HeroAbility nextLevelheroAbility;
    /// <summary>
    /// Selects the item that sent the click and loads its current and next level entries from
    /// HeroAbilityTable. It fills the description, name and level labels. It then chooses the
    /// button state: InTrainning if TrainingManager holds a training for this ability, otherwise
    /// CanTrainning if unlocked, otherwise LockedStatus. Last, it updates the preview model, the
    /// red dots and the resource bar.
    /// </summary>
    private	void _selectAbilityItemHandler(GameObject sender)
    {
        if(_currentItemsindex < abilityItems.Length)
            abilityItems[_currentItemsindex].selected = false;

        // As in selectTabHandler, sender must belong to abilityItems or the index becomes -1.
        int found = Array.IndexOf(abilityItems, sender.GetComponent<AbilityItem>());
		
		OutLog.Instance.Log("selectAbilityItemHandler:" + found);
        _currentItemsindex = found;
        abilityItems[_currentItemsindex].selected = true;

		if(abilityItems[_currentItemsindex].abilityID == 14)
		{
			tranformopenbt.SetActive(true);
		}else{
			tranformopenbt.SetActive(false);
		}
		
		tranformopenbt.gameObject.SetActive(transformTable.isTransfromAbility(abilityItems[_currentItemsindex].abilityID));
		
        // 设置能力等级显示状态
        _crrentAbilityInfo = abilityTable.GetHeroAbilityByIDandLevel(abilityItems[found].abilityID, abilityItems[found].abilityLevel);
        nextLevelheroAbility = abilityTable.GetHeroAbilityByIDandLevel(abilityItems[found].abilityID, abilityItems[found].abilityLevel+1);
		
        // When a next-level description exists, it is added after a blank line.
        if(_crrentAbilityInfo.DescreptionNext != null)
        {
            discriptionText.text = TextLocalization.GetText(_crrentAbilityInfo.Descreption) + "\n\n" + TextLocalization.GetText(_crrentAbilityInfo.DescreptionNext);
        }
        else
        {
            discriptionText.text = TextLocalization.GetText(_crrentAbilityInfo.Descreption);
        }

        abilityName.text = TextLocalization.GetText(_crrentAbilityInfo.Name);
        // A learnedLevel of zero or less shows the not-owned text. Otherwise the label reads as
        // "Level" text plus abilityLevel " / " max_AbilityLevel, for example "3 / 10".
        if(_crrentAbilityInfo.info.learnedLevel <= 0)
            abiLeveltext.text = TextLocalization.GetText("UI_Hero_Skill_Desc_Not_Have_String");
        else
            abiLeveltext.text = TextLocalization.GetText("UI_Hero_Desc_Level_String") + _crrentAbilityInfo.abilityLevel + " / " +_crrentAbilityInfo.max_AbilityLevel;
		
		TrainingAbility training = TrainingManager.Instance.getTrainingByID(_crrentAbilityInfo.heroAbilityID);
		// Equip is offered only on tabs with typeID above 1, for abilities that are learned and
		// not yet equipped.
		buttonEquip.SetActive((tabList[_currentTabindex].typeID>1)&&(_crrentAbilityInfo.info.learnedLevel>0)&&(!_crrentAbilityInfo.info.isEquiped));
		
		if(training != null)
		{
			setupButtonStatus((int)TrainStatus.InTrainning);
		}
		else
		{
			if(_crrentAbilityInfo.info.isUnlock)
			{
				setupButtonStatus((int)TrainStatus.CanTrainning);
			}
			else
			{
				setupButtonStatus((int)TrainStatus.LockedStatus);
			}
		}
		
		int abilityId = abilityItems[_currentItemsindex].abilityID;
		SetHeroPreview(abilityId);
		
		RefreshTransNewPoints();
		
		resourcesView.ShowResourceByType(ShowResourceType.Hero);
    }
	
	
	
	#region training functions
	bool isTrainning = false;
	/// <summary>
	/// Each frame while a training is active, the progress bar gets the latest training record. The
	/// flag clears when the training is gone or the progress object is hidden, and polling stops
	/// until a status sets it again.
	/// </summary>
	private void TrainUpdating()
	{
		if(isTrainning)
		{
			TrainingAbility training = TrainingManager.Instance.getTrainingByID(_crrentAbilityInfo.heroAbilityID);
			if(training != null && progress.gameObject.active)
			{
				progress.setData(training, _crrentAbilityInfo);
			}
			else
			{
				isTrainning = false;
				
			}
		}
	}
	
	/// <summary>
	/// Equips the current ability only if it is learned and not yet equipped. The change is written
	/// into HeroTable, and the parent NewHeroViewController is told to refresh. sender is not read,
	/// so the training paths call it with null.
	/// </summary>
	private void OnEquipHandler(GameObject sender)
	{
		if(_crrentAbilityInfo.info.learnedLevel <= 0)
		{
			return;
		}
		
		OutLog.Instance.Log("OnEquipHandler");
		if(!_crrentAbilityInfo.info.isEquiped)
		{
			// 修改数据库的Equip状态：因改动较小，直接配置数据Table，不走TrainManager
			HeroTable heroTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;
			heroTable.addHeroEquip(hero.heroTowerID, _crrentAbilityInfo.heroAbilityID, true);
			
			// 刷新UI显示
			NewHeroViewController heroViewController = NGUITools.FindInParents<NewHeroViewController>(gameObject);
			heroViewController.onTrainChangeHandler(null);
		}
	}
	
	/// <summary>
	/// Builds a new training record for the current hero and ability and hands it to
	/// TrainingManager. StartTime is the local time as a string from DateTime.ToString. Exceptions
	/// are logged and not rethrown, so OnTrainingHandler goes on with its UI updates either way.
	/// </summary>
	private void addNewTrainingAbility(int abilityID, int newLevel, int timecost)
	{
		TrainingAbility trainStart = new TrainingAbility();
		trainStart.heroID = hero.heroTowerID;
		trainStart.AbilityID = abilityID;
		trainStart.level = newLevel;
		trainStart.isUnlock = _crrentAbilityInfo.info.isUnlock;
		trainStart.isFUTE = _crrentAbilityInfo.info.isFTUE;
		DateTime time = DateTime.Now;
		trainStart.StartTime = time.ToString();
		trainStart.costTime = timecost;			//训练时间，从配置表读取
		trainStart.isComplated = false;
		trainStart.isNotification = false;
		trainStart.abilityName = _crrentAbilityInfo.Name;
		
		try
		{
			OutLog.Instance.Log("newTrainAbility:"+trainStart.level);
			TrainingManager.Instance.TrainNewAbility(trainStart);
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
	
	#region SpeedUp probelm
	public HeroAbilityPopup heroAbilityPopUp ;
	
	/// <summary>
	/// Unsubscribes first, so each popup opening delivers at most one completion. It then finishes
	/// the training, stops progress polling and plays the level-up effect if one is in the scene.
	/// </summary>
	private void onSpeedUpFinishHandler(int abilityID)
	{
		heroAbilityPopUp.onSpeedUpFinishCallback -=onSpeedUpFinishHandler;
		TrainingManager.Instance.FinishTrain(abilityID);
		isTrainning = false;
		
		LevelUpEffect levelEffect = FindObjectOfType(typeof(LevelUpEffect)) as LevelUpEffect;
		if(levelEffect!=null)
		{
			levelEffect.PlayEffect();
		}
	}
	#endregion SpeedUp problem
	
	public object popUpAnchor=null;
	/// <summary>
	/// Starts coin training for the next level. A skill (type 1) with a full training queue opens
	/// the speed-up popup instead. If CostResource takes the coins, the training is queued, the
	/// items are rebuilt, the progress bar resets, two analytics events are sent, and weapons or
	/// armor (types 2 and 3) are equipped. If the coins are short, the not-enough-coin dialog
	/// appears.
	/// </summary>
	private void OnTrainingHandler(GameObject abilityButton)
	{
		if(_crrentAbilityInfo==null)
		{
			OutLog.Instance.Log("heroAbilityInfo == null");
			return;
		}
		
		AudioManager.Instance.Play("UI_HeroPage_Train");
		
		if(_crrentAbilityInfo.type == 1 && !TrainingManager.Instance.canTraining())
		{
			heroAbilityPopUp.gameObject.SetActive(true);
			heroAbilityPopUp.onSpeedUpFinishCallback +=onSpeedUpFinishHandler;
			heroAbilityPopUp.InitByAbilityID(TrainingManager.Instance.trainingAbility);
			
			OutLog.Instance.Log("the training queue is Full!");
			
			return ;
		}
		
		int abilityID = _crrentAbilityInfo.heroAbilityID;
		int newLevel = _crrentAbilityInfo.abilityLevel + 1;
		if(TempleData.Instance.CostResource(StoreType.Coin, _crrentAbilityInfo.trainCoin))
		{
			addNewTrainingAbility(abilityID, newLevel, _crrentAbilityInfo.trainTime);
			updateSubItems();
			
			isTrainning = true;
			
			// The "v" attribute is GetCoins() minus trainCoin. For example, 500 and 120 give
			// "380".
			int coinNum = TempleData.Instance.GetCoins();
			coinNum -= _crrentAbilityInfo.trainCoin;
			
			{
				isTrainning = true;
				progress.gameObject.SetActive(true);
				progress.reSet();
				
				if(_crrentAbilityInfo.type == 1) {
					setupButtonStatus((int)TrainStatus.InTrainning);
				}
			}
			
			try{
				Dictionary<string, string> attr 			=	new Dictionary<string, string>();
				attr.Add("st1", "ECO");
				attr.Add("st2", "SC_SINK");
				attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");
				LevelConfigTable _tempLevelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
				int maxLevel	=	_tempLevelConfig.maxUnlockMapLevel;
				attr.Add("l", maxLevel.ToString());
				attr.Add("v", coinNum.ToString());
				// Type 1 maps to "skill", 2 to "weapon", and any other value to "armor".
				string equipType	=	_crrentAbilityInfo.type==1?"skill":_crrentAbilityInfo.type==2?"weapon":"armor";
				string eventData	=	"{\"eco_type\":\"BuyAbility\",\"abilityID\":" + abilityID + ",\"newLevelID\":" + newLevel + ",\"abilityType\":\"" + equipType + "\"}";
				attr.Add("data", eventData);
				string eventType	=	"BuyAbility_" + abilityID + "_" + newLevel;
				
				KontagentBinding.customEvent(eventType, attr);
			}
			catch(Exception e)
			{
				Debug.Log(e.ToString());
			}
			
			if(_crrentAbilityInfo.type == 2 || _crrentAbilityInfo.type == 3)
			{
				OnEquipHandler(null);
			}
			
			//武器升级
			try{
				Dictionary<string, string> attr 			=	new Dictionary<string, string>();
				attr.Add("st1", "ECO");
				attr.Add("st2", "HC_SINK");
				attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");
				attr.Add("v", _crrentAbilityInfo.trainCoin.ToString());	
				// This event reports the level held in _crrentAbilityInfo, not abilityLevel + 1 as
				// the BuyAbility event does.
				string eventData	=	"{\"eco_type\":\"UpgradeEquipment\",\"equipmentID\":"+_crrentAbilityInfo.heroAbilityID.ToString()+",\"newLevel\":"+_crrentAbilityInfo.abilityLevel.ToString()+"}";
				attr.Add("data", eventData);
				string eventType	=	"UpgradeSkill"+_crrentAbilityInfo.heroAbilityID+"_"+_crrentAbilityInfo.abilityLevel;
				
				KontagentBinding.customEvent(eventType, attr);

			}
			catch(Exception e)
			{
				Debug.Log(e.ToString());
			}
			
		}
		else 		// 弹出购买金币的界面
		{
			if(popUpAnchor == null)
			{
				popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
			}
			
			// 修改为金币不足弹框
			PopupNotEnoughDialog.ShowDialog(ResourceType.Coin);
		}
	}
	
	/// <summary>
	/// Turns the train button's collider back on one second after a level-up disabled it while its
	/// sound played.
	/// </summary>
	private IEnumerator soundTimeC(){
		yield return new WaitForSeconds(1f);
		trainAbilityButton.gameObject.GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// The finish button's action depends on the status last recorded by setupButtonStatus.
	/// InTrainning pays the speed-up gem cost shown on the button. LockedStatus and GemStatus use
	/// the potion with ID 9002 when enough are owned. Otherwise they offer to buy the shortfall
	/// with gems, at (upLvGems - own) * costGem. For example, 5 needed, 2 owned and costGem 10
	/// gives 30 gems. Weapons and armor are then equipped.
	/// </summary>
	private void OnFinishedTrain(GameObject button)
	{
		AbilityButton sonAbilityButton=button.GetComponent<AbilityButton>();
		if(_currStatus == (int)TrainStatus.InTrainning)
		{
			// The cost label was written by setupButtonStatus as a whole number, and int.Parse
			// depends on that.
			int cost = int.Parse(sonAbilityButton.cost.text);
			speedUpHandler(cost);			
		}
		else if(_currStatus == (int)TrainStatus.LockedStatus)
		{
			PotionTable potionTable = (PotionTable)(Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable));
			Potion potion = potionTable.GetPotionByID(9002);
			
			if(potion.own >= _crrentAbilityInfo.upLvGems)
			{
				potionTable.SavePotion(potion.potionID, potion.own - _crrentAbilityInfo.upLvGems, true);
				resourcesView.scrollLabel.text=potion.own.ToString();
				TrainingManager.Instance.UpLevelAbiltiyByGems(hero.heroTowerID, 
					_crrentAbilityInfo.heroAbilityID, 
					_crrentAbilityInfo.abilityLevel + 1, 
					_crrentAbilityInfo.info.isUnlock, 
					_crrentAbilityInfo.info.isFTUE,
					true 
					);
				
				NewHeroViewController heroViewController = NGUITools.FindInParents<NewHeroViewController>(gameObject);
				heroViewController.onTrainChangeHandler(null);
				UIPlaySound playSound = trainAbilityButton.gameObject.GetComponent<UIPlaySound>();
				playSound.enabled=(true);
			    playSound.Play();
				trainAbilityButton.gameObject.GetComponent<BoxCollider>().enabled=false;
				StartCoroutine(soundTimeC());
				LevelUpEffect levelEffect = FindObjectOfType(typeof(LevelUpEffect)) as LevelUpEffect;
				
				//add Kontagent Data Analysis
				try{
					Dictionary<string, string> attr 			=	new Dictionary<string, string>();
					attr.Add("st1", "ECO");
					attr.Add("st2", "HC_SINK");
					attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");
					attr.Add("v", _crrentAbilityInfo.upLvGems.ToString());
					LevelConfigTable _tempLevelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
				 	int maxLevel	=	_tempLevelConfig.maxUnlockMapLevel;
					string eventData	=	"{\"latest_map_id\":" + maxLevel + ",\"skillID\":" + _crrentAbilityInfo.heroAbilityID + ",\"newLevel\":" + _crrentAbilityInfo.abilityLevel.ToString() +  "}";
					attr.Add("data", eventData);
					string eventType	=	"UseScroll"+_crrentAbilityInfo.heroAbilityID + "_" + _crrentAbilityInfo.abilityLevel;
					KontagentBinding.customEvent(eventType, attr);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
				}
				
				DataAnalysisManager.Instance.OnUpgradeSkill(_crrentAbilityInfo.heroAbilityID, _crrentAbilityInfo.abilityLevel);
				
				if(levelEffect!=null)
				{
					levelEffect.PlayEffect();
				}
			}
			else
			{
				// A confirmed purchase goes to unlockAbilityByGemsbool and then to
				// unlockAbilityByGems.
				Popup_UseGemConfirmDlg.PopupDialog((int)((_crrentAbilityInfo.upLvGems - potion.own)*(potion).costGem), "level up", unlockAbilityByGemsbool);
			}
			
			// In the locked branch the new-ability count is updated whether or not anything was
			// paid.
			HeroShowNew heroshow	=	new HeroShowNew();
			heroshow.UpHeroNewController();
		}
		else if(_currStatus == (int)TrainStatus.GemStatus)
		{
			PotionTable potionTable = (PotionTable)(Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable));
			Potion potion = potionTable.GetPotionByID(9002);
			
			if(potion.own >= _crrentAbilityInfo.upLvGems)
			{
				potionTable.SavePotion(potion.potionID, potion.own - _crrentAbilityInfo.upLvGems, true);
				TrainingManager.Instance.UpLevelAbiltiyByGems(hero.heroTowerID, 
					_crrentAbilityInfo.heroAbilityID, 
					_crrentAbilityInfo.abilityLevel + 1, 
					_crrentAbilityInfo.info.isUnlock, 
					_crrentAbilityInfo.info.isFTUE,
					true 
					);
				
				NewHeroViewController heroViewController = NGUITools.FindInParents<NewHeroViewController>(gameObject);
				heroViewController.onTrainChangeHandler(null);
				UIPlaySound playSound = trainAbilityButton.gameObject.GetComponent<UIPlaySound>();
				playSound.enabled=(true);
			    playSound.Play();
				trainAbilityButton.gameObject.GetComponent<BoxCollider>().enabled=false;
				StartCoroutine(soundTimeC());
				LevelUpEffect levelEffect = FindObjectOfType(typeof(LevelUpEffect)) as LevelUpEffect;
				
				//add Kontagent Data Analysis
				try{
					Dictionary<string, string> attr 			=	new Dictionary<string, string>();
					attr.Add("st1", "ECO");
					attr.Add("st2", "HC_SINK");
					attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");//新手？付费玩家
					attr.Add("v", _crrentAbilityInfo.upLvGems.ToString());
					LevelConfigTable _tempLevelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
				 	int maxLevel	=	_tempLevelConfig.maxUnlockMapLevel;
					string eventData	=	"{\"latest_map_id\":" + maxLevel + ",\"skillID\":" + _crrentAbilityInfo.heroAbilityID + ",\"newLevel\":" + _crrentAbilityInfo.abilityLevel.ToString() +  "}";
					attr.Add("data", eventData);
					string eventType	=	"UseScroll"+_crrentAbilityInfo.heroAbilityID + "_" + _crrentAbilityInfo.abilityLevel;
					KontagentBinding.customEvent(eventType, attr);
				}
				catch(Exception e)
				{
					Debug.Log(e.ToString());
				}
				
				if(levelEffect!=null)
				{
					levelEffect.PlayEffect();
				}
			}
			else
			{
				// A confirmed purchase goes to OnGemLevelUpConfirm and then to upLevelByGems.
				Popup_UseGemConfirmDlg.PopupDialog((int)((_crrentAbilityInfo.upLvGems - potion.own)*(potion).costGem), "level up", OnGemLevelUpConfirm);

			}
		}
		
		if(_crrentAbilityInfo.type == 2 || _crrentAbilityInfo.type == 3)
		{
			OnEquipHandler(null);
		}
		
		resourcesView.ShowResourceByType(ShowResourceType.Hero);
		
	}
	/// <summary>
	/// Two-pass state for the speed-up: the cost is kept from the first call, and the flag is set
	/// by the dialog's OK so the second call spends.
	/// </summary>
	private bool gemSpeedUpConfirm = false;
	private int gemSpeedUpCost = 0;
	
	/// <summary>
	/// Speed-up with gems. With enough gems and no confirmation yet, it stores the cost and opens
	/// the dialog. OnGemSpeedUpConfirm then sets the flag and calls again. On that pass the flag is
	/// cleared before spending, so a failed CostResource does not leave it set. After the gems are
	/// taken, the training finishes and an analytics event is sent.
	/// </summary>
	private void speedUpHandler(int bostCost)
	{
		if(TempleData.Instance.IsEnoughResource(StoreType.Gem, bostCost))
		{
			if (gemSpeedUpConfirm)
			{	
				gemSpeedUpConfirm = false;
				if(TempleData.Instance.CostResource(StoreType.Gem, bostCost)){
					TrainingManager.Instance.FinishTrain(_crrentAbilityInfo.heroAbilityID);
					isTrainning = false;
					
					try{
						Dictionary<string, string> attr 			=	new Dictionary<string, string>();
						attr.Add("st1", "ECO");
						attr.Add("st2", "HC_SINK");
						attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");
						LevelConfigTable _tempLevelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
						int maxLevel	=	_tempLevelConfig.maxUnlockMapLevel;
						attr.Add("l", maxLevel.ToString());
						attr.Add("v", bostCost.ToString());
						string equipType	=	_crrentAbilityInfo.type==1?"skill":_crrentAbilityInfo.type==2?"weapon":"armor";
						string eventData	=	"{\"eco_type\":\"SkipTraining\",\"abilityID\":" + _crrentAbilityInfo.heroAbilityID + ",\"newLevelID\":" + _crrentAbilityInfo.abilityLevel + ",\"abilityType\":\"" + equipType + "\"}";
						attr.Add("data", eventData);
						string eventType	=	"SkipTraining" + "_" + _crrentAbilityInfo.heroAbilityID + "_" + _crrentAbilityInfo.abilityLevel;
						
						KontagentBinding.customEvent(eventType, attr);
					} catch (Exception e){
						Debug.Log(e);
					}
				}
			}
			else
			{   
				gemSpeedUpCost = bostCost;
				
				Popup_UseGemConfirmDlg.PopupDialog(bostCost, "finish it", OnGemSpeedUpConfirm);
			}
		}
		else 		// 钻石不足
		{
			// 修改为不足弹框
			PopupNotEnoughDialog.ShowDialog(ResourceType.Gem);
		}
	}
	
	private void OnGemSpeedUpConfirm(bool isOK)
	{
		if (isOK == true)
		{
			gemSpeedUpConfirm = true;
			speedUpHandler(gemSpeedUpCost);
		}
	}
		
	////////////////////////gemunlock//////////////////////////////////
	private bool gemUnlockAbilityConfirm = false;
	/// <summary>
	/// Covers the potion shortfall with gems and unlocks the ability. Every path into it in this
	/// file starts from a shortfall branch in OnFinishedTrain. After the gems are spent, the potion
	/// count is saved as 0 and the abilityDic entry is marked unlocked. The database row is written
	/// with learnedLevel abilityLevel + 1, isUnlock and isFTUE, inside an OpenDB/CloseDB pair, and
	/// the parent view is refreshed.
	/// </summary>
	private void unlockAbilityByGems()
	{
		PotionTable potionTable = (PotionTable)(Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable));
		Potion potion = potionTable.GetPotionByID(9002);
		
		int payGems = 0; 
		// Below level 1, the price comes from the table row at the ability's current ID and level.
		// Otherwise it uses _crrentAbilityInfo.upLvGems.
		if(_crrentAbilityInfo.abilityLevel < 1)
		{
			HeroAbility ability  = abilityTable.GetHeroAbilityByIDandLevel(_crrentAbilityInfo.heroAbilityID, _crrentAbilityInfo.abilityLevel);
			payGems = (int)((ability.upLvGems - potion.own)*(potion).costGem);
		}
		else
		{
			payGems = (int)((_crrentAbilityInfo.upLvGems - potion.own) * (potion).costGem);
		}
		if(TempleData.Instance.IsEnoughResource(StoreType.Gem, payGems))
		{
			if (gemUnlockAbilityConfirm)
			{
				gemUnlockAbilityConfirm = false;
				if(TempleData.Instance.CostResource(StoreType.Gem, payGems))
				{
					potionTable.SavePotion(potion.potionID, 0, true);
					
					LevelUpEffect levelEffect = FindObjectOfType(typeof(LevelUpEffect)) as LevelUpEffect;
					if(levelEffect!=null)
					{
						levelEffect.PlayEffect();
						
					}
					UIPlaySound playSound = trainAbilityButton.gameObject.GetComponent<UIPlaySound>();
					playSound.enabled=(true);
		   			playSound.Play();
					trainAbilityButton.gameObject.GetComponent<BoxCollider>().enabled=false;
					StartCoroutine(soundTimeC());
					
					HeroAbilityInfo heroAbilityInfo;
					// The database write and view refresh happen only if the hero's dictionary
					// holds this ability. The gem charge and potion reset above happen either way.
					if(hero.abilityDic.TryGetValue(_crrentAbilityInfo.heroAbilityID, out heroAbilityInfo))
					{
						heroAbilityInfo.isUnlock = true;

						DataBaseManager.HeroAbilityLevel _ability = new DataBaseManager.HeroAbilityLevel();
						
						_ability.heroID 		= hero.heroTowerID;
						_ability.AbilityID 		= _crrentAbilityInfo.heroAbilityID;
						_ability.learnedLevel 	= _crrentAbilityInfo.abilityLevel + 1;
						_ability.isUnlock		= true;
						_ability.isFTUE 		= true;
						
						DataBaseManager.instance.OpenDB();
						DataBaseManager.instance.UpgradeHeroAbility(_ability);
						DataBaseManager.instance.CloseDB();
						
						
						
						// refresh button status
						NewHeroViewController heroViewController = NGUITools.FindInParents<NewHeroViewController>(gameObject);
						heroViewController.onTrainChangeHandler(null);
					}
					
					//add Kontagent Data Analysis
					try{
						Dictionary<string, string> attr 			=	new Dictionary<string, string>();
						attr.Add("st1", "ECO");
						attr.Add("st2", "HC_SINK");
						attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");
						LevelConfigTable _tempLevelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
						int maxLevel	=	_tempLevelConfig.maxUnlockMapLevel;
						
						attr.Add("l", maxLevel.ToString());
						attr.Add("v", payGems.ToString());
						string equipType	=	_crrentAbilityInfo.type==1?"skill":_crrentAbilityInfo.type==2?"weapon":"armor";
						string eventData	=	"{\"eco_type\":\"UnlockAbility\",\"abilityID\":" + _crrentAbilityInfo.heroAbilityID + ",\"abilityType\":\"" + equipType + "\"}";
						attr.Add("data", eventData);
						string eventType	=	"UnlockAbility_" + _crrentAbilityInfo.heroAbilityID ;
						
						KontagentBinding.customEvent(eventType, attr);
					}
					catch(Exception e)
					{
						Debug.Log(e.ToString());
					}
				}
			}
			else 
			{
				Popup_UseGemConfirmDlg.PopupDialog(payGems, "unlock it", OnGemUnlockAbilityConfirm);
			}
		}
		else 
		{
			PopupNotEnoughDialog.ShowDialog(ResourceType.Gem);
		}
		
	}
	
	/// <summary>
	/// The new-ability marker is updated even when the dialog is cancelled.
	/// </summary>
	private void OnGemUnlockAbilityConfirm(bool isOK)
	{
		if (isOK == true)
		{
			gemUnlockAbilityConfirm = true;
			unlockAbilityByGems();	
		}
		
		//当能力解锁的时候，new标志消失
		HeroShowNew heroshow	=	new HeroShowNew();		
		heroshow.UpHeroNewController();	
	}
	/////////////////////////uplevel////////////////////////////////////
	
	private bool isGemLevelUpConfirm = false;
	/// <summary>
	/// Same price and two-pass confirm pattern as unlockAbilityByGems, but for a level-up. The
	/// potion count is saved as 0 and TrainingManager raises the level by one. The parent view
	/// refreshes, the sound plays with the collider paused, the effect runs and a BuyAbility event
	/// is sent. The resource bar is refreshed on every path.
	/// </summary>
	private void upLevelByGems()
	{
		PotionTable potionTable = (PotionTable)(Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable));
		Potion potion = potionTable.GetPotionByID(9002);
		int payGems = 0; 
		if(_crrentAbilityInfo.abilityLevel < 1)
		{
			HeroAbility ability  = abilityTable.GetHeroAbilityByIDandLevel(_crrentAbilityInfo.heroAbilityID, _crrentAbilityInfo.abilityLevel);
			payGems = (int)((ability.upLvGems - potion.own)*(potion).costGem);
		}
		else
		{
			payGems = (int)((_crrentAbilityInfo.upLvGems - potion.own) * (potion).costGem);
		}
		if(TempleData.Instance.IsEnoughResource(StoreType.Gem, payGems))
		{
			if (isGemLevelUpConfirm)
			{
				isGemLevelUpConfirm = false;
				if(TempleData.Instance.CostResource(StoreType.Gem, payGems))
				{
					potionTable.SavePotion(potion.potionID, 0, true);
					TrainingManager.Instance.UpLevelAbiltiyByGems(hero.heroTowerID, 
						_crrentAbilityInfo.heroAbilityID, 
						_crrentAbilityInfo.abilityLevel + 1, 
						_crrentAbilityInfo.info.isUnlock, 
						_crrentAbilityInfo.info.isFTUE,
						true 
						);
					
					NewHeroViewController heroViewController = NGUITools.FindInParents<NewHeroViewController>(gameObject);
					heroViewController.onTrainChangeHandler(null);
					UIPlaySound playSound = trainAbilityButton.gameObject.GetComponent<UIPlaySound>();
				playSound.enabled=(true);
			    playSound.Play();
				trainAbilityButton.gameObject.GetComponent<BoxCollider>().enabled=false;
				StartCoroutine(soundTimeC());
					LevelUpEffect levelEffect = FindObjectOfType(typeof(LevelUpEffect)) as LevelUpEffect;
					if(levelEffect!=null)
					{
						levelEffect.PlayEffect();
					}
					//add Kontagent Data Analysis
					try{
						Dictionary<string, string> attr 			=	new Dictionary<string, string>();
						attr.Add("st1", "ECO");
						attr.Add("st2", "HC_SINK");
						attr.Add("st3", TempleData.Instance.GetCostGems()<=0?"NONPAYER":"PAYER");
						LevelConfigTable _tempLevelConfig = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
						int maxLevel	=	_tempLevelConfig.maxUnlockMapLevel;
						attr.Add("l", maxLevel.ToString());
						attr.Add("v", payGems.ToString());
						string equipType	=	_crrentAbilityInfo.type==1?"skill":_crrentAbilityInfo.type==2?"weapon":"armor";
						int abilityID		=	_crrentAbilityInfo.heroAbilityID;
						int newLevel		=	_crrentAbilityInfo.abilityLevel + 1;
						string eventData	=	"{\"eco_type\":\"BuyAbility\",\"abilityID\":" + abilityID + ",\"newLevelID\":" + newLevel + ",\"abilityType\":\"" + equipType + "\"}";
						attr.Add("data", eventData);
						string eventType	=	"BuyAbility_" + abilityID + "_" + newLevel;
						KontagentBinding.customEvent(eventType, attr);
					}
					catch(Exception e)
					{
						Debug.Log(e.ToString());
					}
				}
			}
			else
			{
				Popup_UseGemConfirmDlg.PopupDialog(payGems, "level up", OnGemLevelUpConfirm);
			}
		}
		else 
		{
			PopupNotEnoughDialog.ShowDialog(ResourceType.Gem);
		}
		
		resourcesView.ShowResourceByType(ShowResourceType.Hero);
	}
	private void OnGemLevelUpConfirm(bool isOK)
	{
		if (isOK == true)
		{
			isGemLevelUpConfirm = true;
			upLevelByGems();	
		}
	}

	/// <summary>
	/// Confirm callback used by OnFinishedTrain's locked branch. Unlike OnGemUnlockAbilityConfirm,
	/// it leaves the new-ability marker alone.
	/// </summary>
	private void unlockAbilityByGemsbool(bool isOK)
	{
		if (isOK == true)
		{
			gemUnlockAbilityConfirm = true;
			unlockAbilityByGems();	
		}
	}
	//////////////////popupmenu//////////////////////
	
	private void  unableFuteAbility() {
		if(_crrentAbilityInfo.info.isUnlock == false) {
			return;
		}
		DataBaseManager.HeroAbilityLevel _ability = new DataBaseManager.HeroAbilityLevel();
		
		_ability.heroID 		= hero.heroTowerID;
		_ability.AbilityID 		= _crrentAbilityInfo.heroAbilityID;
		_ability.learnedLevel 	= _crrentAbilityInfo.abilityLevel;
		_ability.isUnlock		= true;
		_ability.isFTUE 		= true;
		
		DataBaseManager.instance.OpenDB();
		DataBaseManager.instance.UpgradeHeroAbility(_ability);
		DataBaseManager.instance.CloseDB();
		
		NewHeroViewController heroViewController = NGUITools.FindInParents<NewHeroViewController>(gameObject);
		heroViewController.onTrainChangeHandler(null);
	}
	
	
	/// <summary>
	/// Loads the store prefab from Resources and shows it as a modal view through PopupLayer. It
	/// opens on the gem store and sends an analytics event named after this class.
	/// </summary>
	private void popupStoreView()
	{
		if(popUpAnchor == null)
		{
			popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
		}
		
		GameObject storeViewObj = UnityEngine.Object.Instantiate(Resources.Load(Const.StorePath + Const.StoreViewName)) as GameObject;
		PopupLayer.Instance.PopupModelView( NGUITools.FindInParents<UICamera>(gameObject), storeViewObj.transform, true);
		StoreView storeView = storeViewObj.GetComponent<StoreView>();
		storeView.ChangeToStore(StoreType.Gem);
		
		//add Kontagent Data Analysis
		try{
			Dictionary<string, string> attr 			=	new Dictionary<string, string>();
			attr.Add("st1", "IAP");
			attr.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
			KontagentBinding.customEvent(GetType().Name, attr);
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
		
	}
	
	#endregion
	
	/// <summary>
	/// Maps type IDs 1 to 4 to display names. Any other value falls back to "Skill".
	/// </summary>
	private string GetAbilityTypeName(int typeid)
	{
		string TypeName = "Skill";
		switch(typeid)
		{
			case 1:TypeName="Skill";break;
			case 2:TypeName="Weapon";break;
			case 3:TypeName="Armor";break;
			case 4:TypeName="Charm";break;
		}
		return TypeName;
	}
	
	private int _currStatus;		//当前的状态
	/// <summary>
	/// Shows the buttons and labels for one TrainStatus and records it in _currStatus for
	/// OnFinishedTrain. An ability at or above its max level hides every control and returns before
	/// _currStatus is assigned, so the previous status stays recorded.
	/// </summary>
	private void setupButtonStatus(int status)
	{
		UnlockBubbleObj.SetActive(false);
		
		if(_crrentAbilityInfo!=null&&_crrentAbilityInfo.abilityLevel >= _crrentAbilityInfo.max_AbilityLevel)
		{
			progress.gameObject.SetActive(false);
			trainAbilityButton.gameObject.SetActive(false);
			UpgradeText.SetActive(false);
			finishedNowButton.gameObject.SetActive(false);
			abilityStatusTitle.text = string.Empty;
			abilityStatusValue.text = string.Empty;
			return;
		}
		
		_currStatus = status;
		switch((TrainStatus)status)
		{
			case TrainStatus.CanTrainning:
			{
				progress.gameObject.SetActive(false);
				trainAbilityButton.gameObject.SetActive(true);
				UpgradeText.SetActive(true);
				finishedNowButton.gameObject.SetActive(true);
				
				if(_crrentAbilityInfo.trainTime > 0f)
				{
						TimeSpan timeSpan = new TimeSpan(0, 0, (int)_crrentAbilityInfo.trainTime);
				}
				else
				{
					abilityStatusTitle.text = string.Empty;
				}
				
				trainAbilityButton.cost.text = _crrentAbilityInfo.trainCoin.ToString();
							
							
				// An ability with a gem price goes on into GemStatus. That overwrites _currStatus
				// and the finish button's cost, and leaves the coin train button visible.
				if(_crrentAbilityInfo.upLvGems > 0)
				{
					setupButtonStatus((int)TrainStatus.GemStatus);
				}
					
			}break;
			case TrainStatus.InTrainning:
			{
				// Turns on per-frame polling in TrainUpdating for the active training.
				isTrainning = true;
				progress.gameObject.SetActive(true);
				progress.freeLabel.enabled = false;
				progress.finishedCostGemsLable.enabled = true;
				finishedNowButton.gameObject.SetActive(true);
				// Gems left to pay shrink with progress and never go below 1. bostCost 100 at
				// slider 0.25 gives 75, and at slider 0.999 the value 0 becomes 1.
				finishedNowButton.cost.text = Mathf.Max(1, (int)(_crrentAbilityInfo.bostCost*(1f-progress.progressBar.sliderValue))).ToString();
			}break;
			case TrainStatus.LockedStatus:
			{
				progress.gameObject.SetActive(false);
				progress.freeLabel.enabled = false;
				progress.finishedCostGemsLable.enabled = true;
			
				trainAbilityButton.gameObject.SetActive(true);
				UpgradeText.SetActive(true);
				finishedNowButton.gameObject.SetActive(true);
				// Costs in the locked state come from the table row at the current ID and level.
				HeroAbility heroAbility = abilityTable.GetHeroAbilityByIDandLevel(_crrentAbilityInfo.heroAbilityID,_crrentAbilityInfo.abilityLevel);
			
				trainAbilityButton.cost.text = heroAbility.trainCoin.ToString();
				
				finishedNowButton.cost.text = heroAbility.upLvGems.ToString();

			}break;
			case TrainStatus.GemStatus:
			{
				progress.gameObject.SetActive(false);
				progress.freeLabel.enabled = false;
				progress.finishedCostGemsLable.enabled = true;
			
				finishedNowButton.gameObject.SetActive(true);
			
				finishedNowButton.cost.text = _crrentAbilityInfo.upLvGems.ToString();
			}break;
		}
	}
	

	
	public void ontransformbt()
	{
		transformwindow.SetActive(true);
		scrolltrans.localPosition = new Vector3(131,scrolltrans.position.y,scrolltrans.position.z);
	}
	
	/// <summary>
	/// When the panel is destroyed, HeroTable is asked to update the hero abilities.
	/// </summary>
	void OnDestroy()
	{
		HeroTable heroTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;
		heroTable.UpdateHeroAbility(true);
	}

	/// <summary>
	/// Updates the hero preview for two bands of ability IDs. IDs 2106–2108, 2206–2208, 2306–2308
	/// and 2406–2408 rebuild the whole model under modelParent and keep its rotation. IDs
	/// 2101–2105, 2201–2205, 2301–2305 and 2401–2405 only swap the weapon and remember its ID.
	/// Other IDs change nothing. The rebuild band needs a matching key in equip2unitvisualDict, or
	/// the indexer throws.
	/// </summary>
	private void SetHeroPreview(int abilityID)
	{
		if(( abilityID> 2105 && abilityID <2109 
			|| abilityID >2205 && abilityID < 2209
			|| abilityID > 2305 && abilityID < 2309
			|| abilityID > 2405 && abilityID < 2409))
		{
			// 记录当前人物的旋转角度
			var rot = Quaternion.Euler(270, 0, 0);
			// Without an existing model, the rotation defaults to Euler (270, 0, 0).
			if (modelParent.childCount > 0)
			{
				rot = modelParent.GetChild(0).localRotation;
			}
			// Destroy takes effect at the end of the frame, so iterating the children while
			// destroying them is allowed. The old model is still present during this frame.
			foreach(Transform t in modelParent)
			{
				Destroy(t.gameObject);
			}
				
			HeroTable heroTable = Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable) as HeroTable;
			heroTable.LoadHeroEquipVisualData();
			Transform prefab = UnitManager.GetModelPrefabeOfVisual(heroTable.equip2unitvisualDict[abilityID]);
			Transform go = (Instantiate(prefab)) as Transform;
			go.parent = modelParent;
			go.localPosition = new Vector3(0, 0, 0);
			// The hero with heroTowerID 4 plays "idle_stand" at scale 40 and hides its
			// LutosController. All other heroes play "idle" at scale 50.
			if(hero.heroTowerID == 4)
			{
				go.GetComponent<Animation>().Play("idle_stand");
				go.localScale = new Vector3(40, 40, 40);
				go.GetComponent<LutosController>().Show(false);
			}
			else
			{
				go.GetComponent<Animation>().Play("idle");
				go.localScale = new Vector3(50, 50, 50);
			}
			Animation anima = go.GetComponent<Animation>();
			
			go.localRotation = rot;
				
			HeroInfoController hic = FindObjectOfType(typeof(HeroInfoController)) as HeroInfoController;
			hic.SetModel(go);
			
			HeroWeaponCtrl heroWeaponCtrl = hic.GetHeroTransform().GetComponent<HeroWeaponCtrl>(); 
			if(heroWeaponCtrl != null)
			{
				// The last previewed weapon is applied to the new model.
				heroWeaponCtrl.UpdateWeapon(mWeaponID_Preview);
			}
		}
		else if(( abilityID> 2100 && abilityID <2106 
			|| abilityID >2200 && abilityID < 2206
			|| abilityID > 2300 && abilityID < 2306
			|| abilityID > 2400 && abilityID < 2406))
		{
			HeroInfoController hic = FindObjectOfType(typeof(HeroInfoController)) as HeroInfoController;
			HeroWeaponCtrl heroWeaponCtrl = hic.GetHeroTransform().GetComponent<HeroWeaponCtrl>(); 
			if(heroWeaponCtrl != null)
			{
				heroWeaponCtrl.UpdateWeapon(abilityID);
			}
			
			mWeaponID_Preview = abilityID;
		}
	}
	
	
	// 小红点更新
	public void RefreshTransNewPoints()
	{
		// Markers form a chain. The hero marker shows when the transform controller counts new
		// points. The tab marker also needs modelID 10100, the skill marker also needs the first
		// tab, and the select button marker also needs item index 3.
		gobj_TransNew_Hero.SetActive(false);
		gobj_TransNew_Tab.SetActive(false);
		gobj_TransNew_Skill.SetActive(false);
		gobj_TransNew_SelectBtn.SetActive(false);
		
		if(TransFormController.GetNewPointsCount() > 0)
		{
			gobj_TransNew_Hero.SetActive(true);
			
			if(hero != null && hero.modelID == 10100)
			{
				gobj_TransNew_Tab.SetActive(true);
				
				if(_currentTabindex == 0)
				{
					gobj_TransNew_Skill.SetActive(true);
					
					if(_currentItemsindex == 3)
					{
						gobj_TransNew_SelectBtn.SetActive(true);
					}
				}
			}
		}
	}
}
