using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook; 
using msg.to;
using msg.from;
using System.Runtime.InteropServices;

public class WelcomeController : MonoBehaviour
{
    /// <summary>
    /// 游戏开始之前的第一个场景
    /// </summary>
    public string firstLoadScene;

    public Transform loginAnchor;
    public GameObject hasRegeditOB;
    public GameObject NotRegeditOB;
    public Transform popUpAnchor;
    public UILabel nameLabel;
    public UILabel gameVersionLabel;
    public int delaySeconds;
    public AudioSource titleMuseAuidoSource;
    public GameObject startButton;
    public GameObject loadingLab;
    private Player player;
    bool isClickStart = false;
    public static bool isBegainLoadData = false;

    public UISlider progressBar;
    public UILabel progressLabel;

	public GameObject loginFacebookButton;

	private bool isInitSDK = false;

    private static int acint = 1;

    void Start()
    {
        if (ServerManager.cooperatorID == "3")
        {
            Instantiate(Resources.Load("Fiksu"));
            Instantiate(Resources.Load("OffersTestMenu"));
        }

#if UNITY_ANDROID || UNITY_IOS

        ServerManager.Instance.InitCenterServer();

#endif
#if UNITY_ANDROID || UNITY_IOS

        SelectLimitedGiftBagFromMsg limitedGiftBag = new SelectLimitedGiftBagFromMsg();
        limitedGiftBag.version = GameVersionManager.Instance.version;
        limitedGiftBag.coop = "2";
        string limitedGiftBagJson = DeJson.Serializer.Serialize(limitedGiftBag);
        ServerManager.Instance.GET(10010, limitedGiftBagJson, new ServerManager.ServerResponseDelegete(SelectLimitedGiftBagCallback));
#endif

        GameObject prefab = Instantiate(Resources.Load("CloseAppPrefab")) as GameObject;

        gameVersionLabel.text = GameVersionManager.Instance.version;

        StartCoroutine("InitAudioManager");
        CheckVersionFromServer();

        if (ServerManager.cooperatorID != "3" & ServerManager.cooperatorID != "7")
        {
         InitFacebook(TempleData.Instance.configINI);
		}


        InitOther(TempleData.Instance.configINI);

        PlayerPrefs.SetInt("nowplayedlevel", -1);
        PlayerPrefs.SetInt("flaglevel", -1);
        PlayerPrefs.SetInt("islevelwin", 0);

        //每次进游戏第二场仗必须是带盾，到达勾选武器数目关卡需要设定武器状态
        PlayerPrefs.SetInt("checkwuqi", 1);

        startButton.SetActive(false);
    }

   public void SelectLimitedGiftBagCallback(string status, string text){
        Debug.Log("------------------SelectLimitedGiftBagCallback status is :" + status +"text is :"+text + "----------------" );
    }

    IEnumerator InitAudioManager()
    {
        AudioManager.Instance.Init();

        while (!AudioManager.isInit)
            yield return null;

        titleMuseAuidoSource.enabled = AudioManager.Instance.bgMusicEnabled;

        if (titleMuseAuidoSource.enabled)
        {
            titleMuseAuidoSource.clip = AudioManager.Instance.clips["Music_Title"];
            titleMuseAuidoSource.Play();
        }
    }

    int countFrame = 0;
    void Update()
    {
        if (!isBegainLoadData)
            countFrame++;
        if (countFrame == 9)
        {
            Debug.Log("Frame 9 = "+Time.frameCount);
            MKGUILog.Instance.PrintLog("Init UserData    frame count = " + Time.frameCount);
            
            //如果是首次安装游戏
            if (GameVersionManager.Instance.verState == GameVersionManager.RunStateEnum.FirstInstall)
            {
                #region UUID打印日志
                string str = UUID.getUUID();
                if (string.IsNullOrEmpty(str))
                {
                    UID.UDID();
                    OutLog.Instance.Log("----------------------------------1");
                    OutLog.Instance.Log("如果钥匙串没有值，直接给IDFV");
                    OutLog.Instance.Log(UUID.getUUID());
                    OutLog.Instance.Log("----------------------------------2");
                }
                else
                {
                    //处理钥匙串中的值不是IDFV
                    if (str == SystemInfo.deviceUniqueIdentifier)
                    {
                        UID.UpChainID(str + "_0");
                        OutLog.Instance.Log("----------------------------------1");
                        OutLog.Instance.Log("如果钥匙串有值，并和IDFV相等，末尾字段加标识");
                        OutLog.Instance.Log(UUID.getUUID());
                        OutLog.Instance.Log("----------------------------------2");
                    }else
                    {
                        int mForIndex = str.IndexOf("_");
                        if (mForIndex == -1)
                        {
                        UID.UpChainID(SystemInfo.deviceUniqueIdentifier);
                        OutLog.Instance.Log("----------------------------------1");
                        OutLog.Instance.Log("如果钥匙串有值，不和IDFV相等，且没有被加工过，把新的IDFV存入钥匙串");
                        OutLog.Instance.Log(UUID.getUUID());
                        OutLog.Instance.Log("----------------------------------2");
                        }
                        else
                        {
                            string[] mRESplit = str.Split('_');
                            int mReff = int.Parse(mRESplit[1]);
                            mReff++;
                            UID.UpChainID(mRESplit[0] + "_" + mReff);
                        OutLog.Instance.Log("----------------------------------1");
                        OutLog.Instance.Log("如果钥匙串有值，不和IDFV相等，且被加工过，取出原来加的标识符加1");
                        OutLog.Instance.Log(UUID.getUUID());
                        OutLog.Instance.Log("----------------------------------2");
                        }
                    }
                }
                #endregion
                Debug.LogWarning("Init DB first install game");
                UserDataUpdater.instance.InitUserData_FirstInstallGame(UUID.getUUID());

                MKGUILog.Instance.PrintLog("New Install Game Started!", Color.yellow);

                //如果是因为Sig出错重置游戏
                if (PlayerPrefs.HasKey("SigError"))
                {
                    MKGUILog.Instance.PrintLog("Exist key [SigError], delete it", Color.red);
                    PlayerPrefs.DeleteKey("SigError");
                    PlayerPrefs.DeleteKey("LastWorldMapPosition");
                }
            }

            //游戏崩溃重置到start界面
            else if (PlayerPrefs.HasKey("SigError"))
            {
                PlayerPrefs.DeleteKey("SigError");
                PlayerPrefs.DeleteKey("LastWorldMapPosition");
                Debug.LogWarning("Init DB SIG error");

                UserDataUpdater.instance.InitUserData_SigError(UUID.getUUID());
            }
            //非首次安装游戏
            else if (GameVersionManager.Instance.verState == GameVersionManager.RunStateEnum.ContinueGame)
            {
                Debug.LogWarning("Init DB continue game");
                UserDataUpdater.instance.InitUserData_ContinueGame(UUID.getUUID());
            }

            else if(GameVersionManager.Instance.verState == GameVersionManager.RunStateEnum.FirstUpdate)
            {
                Debug.LogWarning("Init DB first update game");

                //首次平常更新
                if (string.IsNullOrEmpty(UID.ChainID()))
                {
                    UID.UDID();

                    UserDataUpdater.instance.ReCalculationSig(UUID.getUUID());

                    Debug.Log("老玩家第一次更新，key串没值");
                    CheckTutorialIsEnd();
                }

                UserDataUpdater.instance.InitUserData_FirstUpdateGame(UUID.getUUID());

                Debug.Log("平常更新，且key串有值");
            }

            OutLog.Instance.Log("welcome_uuid: " + UUID.getUUID());
        }
        if(countFrame == 10)
        {
            startButton.SetActive(true);
        }

        if (!isBegainLoadData & countFrame > 10 & isClickStart)
        {
            StartCoroutine(InitGame());
            isBegainLoadData = true;
        }
        progressBar.sliderValue = PreLoader.instance.LoadingProgress;

        PlayerPrefs.SetString("GameVersion", GameVersionManager.Instance.version);
    }

    IEnumerator InitGame(float timeDelay = 60)
    {
        yield return timeDelay;

        Application.targetFrameRate = 60;

        PreLoader.instance.onComplete += loadAllAserrtComplete;
        Configurations.Instance.Initiliztion();

        PreLoader.instance.loadGlobal();

    }

    
    void ClickButton(GameObject sender)
    {
        if (isClicked)
            return;

        isClicked = true;
        
        sender.SetActive(false);

        StartCoroutine(LoadFirstLevel());
    }

    IEnumerator startLoad()
    {
        yield return 10;

        //预加载Global.unity3d

        PreLoader.instance.loadGlobal();
    }

    bool isClicked = false;

    void loadAllAserrtComplete()
    {
        PreLoader.instance.onComplete -= loadAllAserrtComplete;

        if (TempleData.Instance.IsFTUE)
		{
            TempleData.Instance.SetResource(StoreType.Coin, 30);
            TempleData.Instance.SetResource(StoreType.Gem, 10);
            HeroSkillsManager.addHeroAbilitysForIngame(new int[] { 1 });

		}

		if (!UserDataUpdater.instance.initDBComplete)
		{
			InitGameDefaultData();
			Configurations.Instance.InitPrefsData();		
			UserDataUpdater.instance.initDBComplete = true;

			Debug.LogWarning("初始化货币、盟友塔等");
		}

        StartCoroutine(LoadFirstLevel());
    }

    void InitGameDefaultData()
    {
        DefaultDataTable table = (DefaultDataTable)Configurations.Instance.
         GetTabelByTabelType(ConfigType.DefaultDataTable);

        table.InitDefaultData();
    }

    void LoadingFinished()
    {
        if (!FB.IsLoggedIn && isInitSDK)
        {
            loginFacebookButton.SetActive(true);
		}

        try
        {
            FB.AppEvents.LogEvent("fb_mobile_activate_app");
            GameCenterManager_Original.GetInstance().Start();
        }
        catch (Exception e)
        {
        }

        DoWhenLoadCompleted();
    }

    IEnumerator LoadFirstLevel()
    {
        LoadingFinished();

        yield return 0;
    }

    public void StartButtonOnClick()
    {
        startButton.SetActive(false);
        progressBar.transform.parent.gameObject.SetActive(true);
        isClickStart = true;
        TutorialManager.Instance.Init();
    }

    public void DoWhenLoadCompleted()
    {
		string levelName = firstLoadScene;
        OutLog.Instance.Log("TempleData.Instance.IsFTUE " + TempleData.Instance.IsFTUE + " levelName " + levelName );       

        Application.LoadLevel(levelName);

        if (levelName == "cutescene00")
            KontagentManager.Instance.DoOneTutorialStep("TS02_WEL_ClickStart");


        InitLevelInfo.levelModel = LevelModelType.NormalMode0;

        LevelConfigTable table = (LevelConfigTable)Configurations.Instance.
            GetTabelByTabelType(ConfigType.LevelConfig);

        WorldMapController.selectLevelConfig = table.GetLevelConfigByLevelID(0);

		if (levelName == "cutescene00")
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("st1", "PROG");
                dic.Add("st2", "MAP_START");
                if (InitLevelInfo.levelModel == LevelModelType.ThunderStormMode)
                {
                    dic.Add("st3", "EM_A");
                }
                else if (InitLevelInfo.levelModel == LevelModelType.AllyMode)
                    dic.Add("st3", "EM_B");
                string v = string.Format("");
                dic.Add("l", WorldMapController.selectLevelConfig.levelID.ToString());
                string ex1 = "MAP_START";

                int maxLevel = table.maxUnlockMapLevel;

                string lastMapID = string.Format("\"latest_map_id:{0}\"", maxLevel);
                string currency = string.Format("{{\"coin\":{0}, \"gem\":{1}}}", TempleData.Instance.GetCoins(), TempleData.Instance.GetGems());
                string allies = string.Format("[{0}, {1}, {2}, {3}]", AllyTowerConfiger.AllyTowers[0], AllyTowerConfiger.AllyTowers[1], AllyTowerConfiger.AllyTowers[2],AllyTowerConfiger.AllyTowers[3]);
                string equip = string.Empty;

                HeroTable heroTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);

                bool isFristAbility = true;
                for (int i = 0; i < 4; i++)
                {
                   Dictionary<int, HeroAbilityInfo> dic1= heroTable.GetHeroBaseByHeroID(0).abilityDic;
                   foreach (int keyValue in dic1.Keys)
                   {
                       if (isFristAbility)
                       {
                           isFristAbility = false;
                           equip += "\"" + keyValue + "\":" + dic1[keyValue];
                       }

                       else
                           equip += ",\"" + keyValue + "\":" + dic1[keyValue];
                   }
                }

                string data = string.Format("{0}:{1},{2}:{3},{4}:{5},{6}:{7}",
                        "latest_map_id",lastMapID,"currency" , currency , "allies", allies, "equipments", equip);

                dic.Add("data", data);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
    }

    public CheckVersionFromServerController checkVersionFromServerController;
    public void CheckVersionFromServer()
    {
        ServerManager.Instance.GET(string.Format(ServerManager.updateVersionUrl,
                                  GameVersionManager.Instance.version, ServerManager.cooperatorID, UUID.getUUID(), Application.systemLanguage.ToString()),
                                   new ServerManager.ServerResponseDelegete(CheckVersionFromServerCallback));
    }

    void CheckVersionFromServerCallback(string status, string text)
    {
        if (status == null)
        {
			DeJson.Deserializer UTTdeserliz = new DeJson.Deserializer();
			UpdateVersionToMsg to = UTTdeserliz.Deserialize<UpdateVersionToMsg>(text);
            checkVersionFromServerController.ShowDialog(
                        to.scanning,
                        to.title,
                        to.desc,
                        to.ret,
                        to.update_level);
        }
    }

    void InitFacebook(INIData ini)
    {
        string id = ini.GetStringByKey("FBID","FB").ToString();
        FB.Init(OnInitComplete, id);

    }

    void OnInitComplete()
    {
        FB.PublishInstall(PublishComplete);
    }

	void PublishComplete(FBResult result)
	{
		if (ServerManager.cooperatorID != "3" & ServerManager.cooperatorID != "7" && !FB.IsLoggedIn)
		{
			isInitSDK = true;
		}
	}

	public void LoginFacebookButtonOnClick()
	{
		FB.Login("email,publish_actions,public_profile,user_friends", LoginCallback);
		loginFacebookButton.GetComponent<UIButton>().isEnabled = false;
	}

	void LoginCallback(FBResult result)
	{
		loginFacebookButton.GetComponent<UIButton>().isEnabled = true;

		if (FB.IsLoggedIn)
		{
			loginFacebookButton.SetActive(false);
			StartButtonOnClick();
		}
	}

    void InitOther(INIData ini)
    {
        //初始化度量工具

        KontagentManager.Instance.SectionStart();
        KontagentManager.Instance.AppStart();

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("v_maj",GameVersionManager.Instance.version);
    }

    void CheckTutorialIsEnd()
    {
        DataBaseManager.instance.OpenDB();
        string tempStr = DataBaseManager.instance.SelectTaskTable(0);
        DataBaseManager.instance.CloseDB();
        if (tempStr != "Tutorial_Action_Tap_Confirm_EndTuto")
        {
            UserDataUpdater.instance.ResetUserDataDB();
        }
    }

}
