/*
 * Shows the selected hero ability's next-level details and drives its training.
 * InitWantLearnedAbilityInfo, called by HeroAbilityList, picks the in-progress layout or the train
 * or locked layout and sets isTrainning. While that flag is set, Update polls TrainingManager each
 * frame for the bar, the remaining time and the speed-up gem price, and resets the layout once the
 * training is gone. TrainingAbility charges coins and starts a training, refusing while
 * TrainingManager already has one. FinishedTrain charges gems and ends it at once; both show a
 * not-enough dialog when the currency is short.
 */
using UnityEngine;

public class HeroAbilityInfoView : MonoBehaviour {
    public UISprite abilityIcon;
    public UILabel discriptionText;
    public UILabel abilityName;
    public GameObject trainAbilityButton;

    public UISlider progress;
    public UILabel remanderText;
    public GameObject proGO;
    public GameObject rtGO;

    public HeroAbilityList heroAbilityList;
    public UILabel constLabel;

    private HeroAbilityInfo heroAbilityInfo;
    /// <summary>
    /// True while the shown ability is the one in training; Update polls TrainingManager only while
    /// it is set.
    /// </summary>
    private bool isTrainning;
    /// <summary>
    /// Read from Configurations when the component instance is created, so the table has to be
    /// loaded by then.
    /// </summary>
    private HeroAbilityTable heroAbilityTable = (HeroAbilityTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroAbilityTable);
    /// <summary>
    /// Cached result of a scene lookup made the first time a not-enough dialog is shown.
    /// </summary>
    private GameObject popUpAnchor;

    public UILabel trainTimeLable;
    public GameObject trainTimeGo;
    public GameObject finishedNowButton;
    public UILabel finishedCostGemsLable;

    public GameObject popUpPanel;
    public HeroAbilityPopup heroAbilityPopUp;

    public GameObject alertView;
    public UILabel alertLabel;
    /// <summary>
    /// Hero id copied into each new training record; it is stored on every
    /// InitWantLearnedAbilityInfo call, even when the ability info is null.
    /// </summary>
    private int selectHeroID;


    void Start() {
	}
	
	void Update() {
        // Any exception in a frame is only logged, so later frames keep polling.
        try
        {
            if (isTrainning)
            {
                if (TrainingManager.Instance.hasTraining)
                {
                    TrainingAbility trainAbility = TrainingManager.Instance.trainingAbility;
                    progress.sliderValue = trainAbility.process;

                    string remanderTextStr = string.Empty;
                    // Days, hours and minutes are added only when above zero, and seconds are
                    // always shown plus one: 1 h 0 m 5.4 s gives "1h6s", and 0.4 s left gives
                    // "1s".
                    System.TimeSpan remanderTime = trainAbility.remainingTime;

                    if (remanderTime.Days > 0)
                    {
                        remanderTextStr += remanderTime.Days + "d";
                    }

                    if (remanderTime.Hours > 0)
                    {
                        remanderTextStr += remanderTime.Hours + "h";
                    }

                    if (remanderTime.Minutes > 0)
                    {
                        remanderTextStr += remanderTime.Minutes + "m";
                    }

                    remanderTextStr += (remanderTime.Seconds + 1) + "s";

                    remanderText.text = remanderTextStr;

                    finishedCostGemsLable.enabled = true;
                    HeroAbility heroAbility = heroAbilityTable.GetHeroAbilityByIDandLevel(trainAbility.AbilityID, trainAbility.level);
                    // The speed-up price shrinks with progress but never drops below 1: bostCost
                    // 50 at progress 0.3 gives (int)35.0 = 35, and at 0.99 gives (int)0.5 = 0,
                    // raised to 1.
                    finishedCostGemsLable.text = Mathf.Max(1, (int)(heroAbility.bostCost * (1 - progress.sliderValue))).ToString();
                }
                else
                {
                    // 训练完成了
                    proGO.SetActive(false);
                    rtGO.SetActive(false);
                    // The clicked ability view, if there is one, redraws its level sprite and icon
                    // to show the finished level.
                    HeroAbilityView heroAbilityView = heroAbilityList.GetHeroAbilityView();
                    if (heroAbilityView != null)
                    {
                        heroAbilityView.RefreshLevelSpriteAndIcon();
                    }
                    isTrainning = false;
                    finishedNowButton.SetActive(false);
                    finishedCostGemsLable.enabled = false;
                }
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.ToString());
        }
        
	}

    /// <summary>
    /// Only clears the flag, which stops Update from polling; the layout is left as it is.
    /// </summary>
    private void FinishedByPopUpView()
    {
        isTrainning = false;
    }

    private void FinishedTrain(GameObject button)
    {
        AudioManager.Instance.Play("UI_HeroPage_SpeedUp");


        int needGems = 0;
        // The price is read back from the text of a child label named GemsNum; with no such label
        // needGems stays 0, and text that is not a whole number makes int.Parse throw.
        UILabel[] labels = button.GetComponentsInChildren<UILabel>();
        foreach(UILabel label in labels )
        {
            if(label.gameObject.name.Equals("GemsNum"))
            {
                needGems = int.Parse(label.text);
            }
        }
 
        
        
        // CostResource takes the gems only when enough are held; the training then ends at once.
        if (TempleData.Instance.CostResource(StoreType.Gem, needGems))
        {
            // The view switches to the no-progress layout right here instead of waiting for Update
            // to notice the training is gone.
            TrainingManager.Instance.FinishTrain(heroAbilityInfo.heroAbilityID);
            proGO.SetActive(false);
            rtGO.SetActive(false);
            HeroAbilityView heroAbilityView = heroAbilityList.GetHeroAbilityView();
            if (heroAbilityView != null)
            {
                heroAbilityView.RefreshLevelSpriteAndIcon();
            }
            isTrainning = false;
            finishedNowButton.SetActive(false);
        }
        else
        {


            if (popUpAnchor == null)
            {
                popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
            }


            PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);


            // A failure of the analytics event is only logged; the dialog above is already shown
            // either way.
            try
            {
                System.Collections.Generic.Dictionary<string, string> _eventProperties = new System.Collections.Generic.Dictionary<string, string>();
                
                _eventProperties.Add("st1", "IAP");

                _eventProperties.Add("st2", "IAP_ADD_CURRENCY_CLICKED");
                KontagentBinding.customEvent(this.GetType().Name, _eventProperties);

            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }
            

        }

        
    }



    /// <summary>
    /// Writes one ability's learned level through UpgradeHeroAbility. heroID is filled from the
    /// heroAbilityID field of the ability's level-1 table row, and the database is opened and
    /// closed around the single write.
    /// </summary>
    private void SaveToDB(HeroAbilityInfo heroAbilityInfo)
    {
        int heroAbilityID = heroAbilityInfo.heroAbilityID;
        HeroAbility ability1 = heroAbilityTable.GetHeroAbilityByIDandLevel(heroAbilityID, 1);
        int heroID = ability1.heroAbilityID;
        int learnedLevel = heroAbilityInfo.learnedLevel;

        Debug.LogWarning("save level "+learnedLevel);

        global::DataBaseManager.HeroAbilityLevel hal = new global::DataBaseManager.HeroAbilityLevel();
        hal.heroID = heroID;
        hal.AbilityID = heroAbilityID;
        hal.learnedLevel = learnedLevel;

        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.UpgradeHeroAbility(hal);
        DataBaseManager.instance.CloseDB();
        //write to db
    }

    private void TrainingAbility(GameObject abilityButton)
    {
        AudioManager.Instance.Play("UI_HeroPage_Train");

        // If a training already exists, the popup for it opens instead and nothing is charged.
        if(TrainingManager.Instance.hasTraining)
        {
            popUpPanel.SetActive(true);
            heroAbilityPopUp.InitByAbilityID(TrainingManager.Instance.trainingAbility);
            OutLog.Instance.Log("is training " + TrainingManager.Instance.trainingAbility.AbilityID + ",level :" + TrainingManager.Instance.trainingAbility.level);
            return;
        }

        trainAbilityButton.SetActive(false);
        trainTimeLable.enabled = false;
        trainTimeGo.SetActive(false);



        if (heroAbilityInfo == null)
        {
            OutLog.Instance.Log("heroAbilityInfo == null");
            return;
        }

        int ID = heroAbilityInfo.heroAbilityID;
        // Training always targets the level after the learned one: learnedLevel 1 trains the
        // level-2 row, and that row's trainCoin is the price.
        int wannaUpgradeLevel = heroAbilityInfo.learnedLevel + 1;

        HeroAbility heroAbilityNew = heroAbilityTable.GetHeroAbilityByIDandLevel(ID, wannaUpgradeLevel);
        // Coins are taken only when CostResource reports success; otherwise the coin not-enough
        // dialog opens.
        if (TempleData.Instance.CostResource(StoreType.Coin, heroAbilityNew.trainCoin))
        {
            TrainingAbility trainingAbility = new TrainingAbility();
            trainingAbility.AbilityID        = heroAbilityNew.heroAbilityID;
            trainingAbility.heroID             = this.selectHeroID;
            trainingAbility.level               = heroAbilityNew.abilityLevel;
            // Start time is stored in the default string form of the local DateTime, and costTime
            // takes the row's trainTime, which InitWantLearnedAbilityInfo formats as seconds.
            trainingAbility.StartTime       = System.DateTime.Now.ToString();
            trainingAbility.costTime          = heroAbilityNew.trainTime;
            trainingAbility.isComplated     = false;
            trainingAbility.isNotification    = false;

            try
            {
                OutLog.Instance.Log("newTrainAbility:" + trainingAbility.level);
                // A failure to register the training is logged, and the view still switches to the
                // training layout below.
                TrainingManager.Instance.TrainNewAbility(trainingAbility);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }


            
            

            // Setting the flag makes Update start moving the bar, which begins at 0.
            isTrainning = true;

            int curCoins = TempleData.Instance.GetCoins();
            curCoins -= heroAbilityNew.trainCoin;
            isTrainning = true;

            proGO.SetActive(true);
            rtGO.SetActive(true);
            progress.sliderValue = 0;

            finishedNowButton.SetActive(true);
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

    /// <summary>
    /// Sets up the panel for one ability; a null info leaves the panel unchanged apart from the
    /// stored hero id.
    /// </summary>
    public void InitWantLearnedAbilityInfo(int selectHeroid, HeroAbilityInfo heroAbilityInfo)
    {
        this.selectHeroID = selectHeroid;
        if (heroAbilityInfo == null)
        {
            return;
        }

        // First case: this ability is the one in training, so the in-progress layout is shown and
        // Update takes over the bar and time.
        if (TrainingManager.Instance.hasTraining && TrainingManager.Instance.trainingAbility.AbilityID == heroAbilityInfo.heroAbilityID)
        {
            trainAbilityButton.SetActive(false);
            trainTimeLable.enabled = false;
            trainTimeGo.SetActive(false);
            


            isTrainning = true;
            finishedNowButton.SetActive(true);
            finishedCostGemsLable.enabled = true;
            proGO.SetActive(true);
            rtGO.SetActive(true);
            this.heroAbilityInfo = heroAbilityInfo;
            // Level 3 is the cap: learnedLevel 2 shows the level-3 row, and learnedLevel 3 shows
            // level 3 again.
            int level = heroAbilityInfo.learnedLevel == 3 ? 3 : heroAbilityInfo.learnedLevel + 1;
            HeroAbility heroAbility = heroAbilityTable.GetHeroAbilityByIDandLevel(heroAbilityInfo.heroAbilityID, level);

            if (heroAbility == null)
            {
                OutLog.Instance.LogError("heroAbility == null id " + heroAbilityInfo.heroAbilityID + " level " + (heroAbilityInfo.learnedLevel + 1));
                return;
            }
            string spriteName = heroAbility.SpriteName;
            abilityIcon.atlas = Resources.Load(Const.AtlasPath + heroAbility.UiatlasName, typeof(UIAtlas)) as UIAtlas;
            abilityIcon.spriteName = spriteName;
            constLabel.text = heroAbility.trainCoin.ToString();

            if (discriptionText != null)
            {
                discriptionText.text = string.Format(heroAbility.Descreption + "\n" + heroAbility.DescreptionNext);
                abilityName.text = heroAbility.Name;
            }

            return;
        }

        // Second case: no training for this ability, so the flag and speed-up controls are cleared
        // before choosing the train or locked layout.
        isTrainning = false;
        finishedNowButton.SetActive(false);
        finishedCostGemsLable.enabled = false;
        // choose new ability
        if (heroAbilityInfo.learnedLevel < 3 && heroAbilityInfo.learnedLevel < heroAbilityInfo.unlockLevel)
        {
            trainAbilityButton.SetActive(true);
            trainTimeLable.enabled = true;
            trainTimeGo.SetActive(true);

            int ID = heroAbilityInfo.heroAbilityID;
            HeroAbility heroAbility = heroAbilityTable.GetHeroAbilityByIDandLevel(ID, heroAbilityInfo.learnedLevel + 1);
            // trainTime is taken as seconds and zero parts are left out, so 3725 gives "1h2m5s",
            // 3600 gives "1h", and 0 gives an empty label.
            System.TimeSpan time = new System.TimeSpan(0,0,heroAbility.trainTime);

            string remanderTextStr = string.Empty;

            if (time.Days > 0)
            {
                remanderTextStr += time.Days + "d";
            }

            if (time.Hours > 0)
            {
                remanderTextStr += time.Hours + "h";
            }

            if (time.Minutes > 0)
            {
                remanderTextStr += time.Minutes + "m";
            }

            if (time.Seconds > 0)
            {
                remanderTextStr += time.Seconds + "s";
            }

            trainTimeLable.text = remanderTextStr;

            proGO.SetActive(false);
            rtGO.SetActive(false);
            alertView.SetActive(false);
            alertLabel.enabled = false;
        }
        else
        {

            trainAbilityButton.SetActive(false);
            trainTimeLable.enabled = false;
            trainTimeGo.SetActive(false);

            // Below level 3 the alert names the next level, e.g. learnedLevel 1 shows "Locked
            // until reach Level 2"; at level 3 no alert appears.
            if (heroAbilityInfo.learnedLevel != 3)
            {
                alertView.SetActive(true);
                alertLabel.enabled = true;
                alertLabel.text = "Locked until reach Level " + (heroAbilityInfo.learnedLevel + 1);
            }
            else
            {
                alertView.SetActive(false);
                alertLabel.enabled = false;
            }


        }

        // The unlock-all flag on WorldMapManager shows the train button again for any ability
        // below level 3, overriding the unlockLevel check; the alert set above stays as it is.
        if(heroAbilityInfo.learnedLevel < 3 && WorldMapManager.Instance.isClickUnlockAllLevelsButton)
        {
            trainAbilityButton.SetActive(true);
            trainTimeLable.enabled = true;
            trainTimeGo.SetActive(true);
        }

        this.heroAbilityInfo = heroAbilityInfo;
        // The icon, coin price and description shown are those of the next level, capped at 3 as
        // in the training case.
        int currentLevel = heroAbilityInfo.learnedLevel == 3 ? 3 : heroAbilityInfo.learnedLevel + 1;
        HeroAbility heroAbility2 = heroAbilityTable.GetHeroAbilityByIDandLevel(heroAbilityInfo.heroAbilityID, currentLevel);

        if (heroAbility2 == null)
        {
            OutLog.Instance.LogError("heroAbility == null id " + heroAbilityInfo.heroAbilityID + " level " + (heroAbilityInfo.learnedLevel + 1));
            return;
        }
        string spriteName2 = heroAbility2.SpriteName;
        abilityIcon.atlas = Resources.Load(Const.AtlasPath + heroAbility2.UiatlasName, typeof(UIAtlas)) as UIAtlas;
        abilityIcon.spriteName = spriteName2;
        constLabel.text = heroAbility2.trainCoin.ToString();

        if (discriptionText != null)
        {
            discriptionText.text = string.Format(heroAbility2.Descreption + "\n" + heroAbility2.DescreptionNext);
            abilityName.text = heroAbility2.Name;
        }

        // These hides act on the slider's and label's own GameObjects, not on proGO and rtGO.
        progress.gameObject.SetActive(false);
        remanderText.gameObject.SetActive(false);
    }
}
