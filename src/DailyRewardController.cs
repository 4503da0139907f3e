/*
 * Runs a daily login reward panel. InitDailyRewardPanel takes the period's end time, a login day
 * index and whether the server was reached. It builds a state for each day from the reward table,
 * then creates or reuses one view per reward. It then starts a scroll-positioning coroutine and a
 * once-per-second countdown that rebuilds the panel when the end time passes. Pressing Get sends
 * request 10002, and a successful callback grants the reward through SaveReward, which queues
 * display entries that the popup and the OK button step through until the queue is empty.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using DeJson;

public class DailyRewardController : MonoBehaviour
{
    //服务器维护
    public GameObject serverMaintenanceDialog;
    public UIButton closeServerMaintenanceDialogButton;

    //获得奖励显示
    public Transform dailyRewardViewPrefab;
    public UIScrollBar uiScrollBar;
    public UIScrollView uiScrollView;
    public UIGrid uiGrid;
    public UILabel rewardContentLabel;
    public UISprite rewardSprite;
    public GameObject getButton;
    public GameObject rewardPopUpPanel;
    public UILabel remainTimeLabel;
    public SimpleDialog connectServerFailDialog;
    public GameObject connectServerFailTipsLabel;

    /// <summary>
    /// Views persist across repeated InitDailyRewardPanel calls; index i always pairs with reward i
    /// of the table.
    /// </summary>
    private List<DailyRewardView> dailyRewardViewList = new List<DailyRewardView>();
    /// <summary>
    /// The front entry is what the popup shows: RefreshRewardContentUI peeks it and Button_OK
    /// dequeues it.
    /// </summary>
    private Queue<RewardUIData> rewardUIDataQueue = new Queue<RewardUIData>();

    //DailyRWState = 0已领取 1可领 -1 unable

    DailyReward canGotDailyReward;//返回可领取的dailyReward
    /// <summary>
    /// One entry per reward in the table, rebuilt from scratch by RefreshDailyRewardState on every
    /// panel init.
    /// </summary>
    private int[] dailyRewardState;
    private DateTime endTime;
    /// <summary>
    /// Day index to claim next; wrapped to 0 in InitDailyRewardPanel when the server reports the
    /// last day.
    /// </summary>
    private int login_day;

    private TimeSpan remainTime;
    /// <summary>
    /// Keeps CalculateTime looping while false; set true once the end time has passed.
    /// </summary>
    private bool isCanGet = false;
    private bool isConnectServer = false;
    /// <summary>
    /// Index of the claimable reward, sent as the day field in the analytics payload.
    /// </summary>
    private int day;
    private DailyRewardTable dailyRewardTable;


    void Start()
    {

    }

    IEnumerator CalculateTime()
    {
        while (!isCanGet)
        {
            // Compared against the local clock, so endTime is measured in local time.
            remainTime = endTime.Subtract(DateTime.Now);
            if (remainTime.TotalSeconds > 0)
            {

                // The countdown group is shown and Get hidden only on the first tick that finds
                // the group inactive, not every second.
                if (!remainTimeLabel.transform.parent.gameObject.activeSelf)
                {
                    remainTimeLabel.transform.parent.gameObject.SetActive(true);
                    getButton.SetActive(false);
                }

                // Milliseconds are dropped; e.g. 1 d 2 h 3 min 4 s gives 86400 + 7200 + 180 + 4 =
                // 93784 seconds.
                int remaintimes_int = remainTime.Days * 24 * 60 * 60 + remainTime.Hours * 60 * 60 + remainTime.Minutes * 60 + remainTime.Seconds;
                remainTimeLabel.text = UISupport.GetTimeString(remaintimes_int);
            }
            else
            {
                isCanGet = true;
                remainTimeLabel.transform.parent.gameObject.SetActive(false);
                getButton.SetActive(true);
                dailyRewardState[login_day] = 1;
                // The nested init starts a fresh CalculateTime, which sees isCanGet true and ends
                // at once; this loop ends after its next one-second wait.
                InitDailyRewardPanel(endTime, login_day, isConnectServer);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    void RefreshDailyRewardState()
    {
        // Every day starts as -1; only days before login_day and possibly login_day itself are
        // raised.
        dailyRewardState = new int[dailyRewardTable.GetAllDailyRewards().Count];

        for (int i = 0; i < dailyRewardState.Length; i++)
        {
            dailyRewardState[i] = -1;
        }

        // E.g. login_day 3 with 7 rewards gives [0,0,0,-1,-1,-1,-1], and index 3 becomes 1 below
        // if the end time is reached.
        if (login_day < dailyRewardState.Length)
        {
            for (int i = 0; i < login_day; i++)
            {
                dailyRewardState[i] = 0;
            }
        }

        if (endTime.Subtract(DateTime.Now).TotalSeconds <= 0)
        {
            dailyRewardState[login_day] = 1;
        }
    }

    /// <summary>
    /// Called from outside and again by CalculateTime; repeated calls reuse the existing views and
    /// start both coroutines again.
    /// </summary>
    public void InitDailyRewardPanel(DateTime endTime, int login_day, bool isConnectServer)
    {
        //服务器维护时，弹出态
        if (ServerManager.serverStatus == ServerStatus.Maintenance)
        {
            // The maintenance dialog's close button closes all model views.
            EventDelegate.Add(closeServerMaintenanceDialogButton.onClick, CloseServerMaintenanceDialogButtonOnClick);
            serverMaintenanceDialog.SetActive(true);
        }

        this.isConnectServer = isConnectServer;
        // Get is visible only when connected, and the connection tip is its inverse.
        getButton.SetActive(isConnectServer);
        connectServerFailTipsLabel.SetActive(!isConnectServer);

        dailyRewardTable = (DailyRewardTable)Configurations.Instance.GetTabelByTabelType(ConfigType.DailyReward);

        this.endTime = endTime;

        //如果服务端登录时间判断为最大天数，则领取第一天，否则则领取服务端的相应天数
        this.login_day = login_day == dailyRewardTable.GetAllDailyRewards().Count ? 0 : login_day;

        // Must follow the assignments above, since it reads the table, endTime and login_day.
        RefreshDailyRewardState();

        List<DailyReward> dailyRewardList = dailyRewardTable.GetAllDailyRewards();
        for (int i = 0; i < dailyRewardList.Count; i++)
        {
            // Views are only instantiated while fewer exist than rewards, so later calls just
            // restyle the same views.
            if (dailyRewardViewList.Count < dailyRewardList.Count)
            {
                Transform T = Instantiate(dailyRewardViewPrefab, Vector3.zero, Quaternion.identity) as Transform;
                T.name = "DailyRewardView_" + i;
                // Local rotation and scale are reset after reparenting so the view matches the
                // grid's space.
                T.parent = uiGrid.transform;
                T.localEulerAngles = Vector3.zero;
                T.localScale = Vector3.one;

                DailyRewardView dailyReward = T.GetComponent<DailyRewardView>();
                dailyRewardViewList.Add(dailyReward);
            }

            if (dailyRewardState[i] == 0)
            {
                dailyRewardViewList[i].HadGot(dailyRewardList[i]);
            }
            else if (dailyRewardState[i] == 1)
            {
                // Only index login_day can hold 1, so day and canGotDailyReward both refer to that
                // reward.
                day = i;
                dailyRewardViewList[i].CanGot(dailyRewardList[i]);
                canGotDailyReward = dailyRewardList[i];
            }
            else if (dailyRewardState[i] == -1)
            {
                dailyRewardViewList[i].CannotGot(dailyRewardList[i]);
            }
        }
        StartCoroutine(LaterResetScrollViewPosition());
        StartCoroutine(CalculateTime());
    }

    /// <summary>
    /// Measures the scroll bar value for one cell height, then scrolls so the row holding login_day
    /// is in view.
    /// </summary>
    IEnumerator LaterResetScrollViewPosition()
    {
        uiGrid.repositionNow = true;
        // Waits one frame so the grid reposition requested above has been applied before
        // measuring.
        yield return null;
        uiScrollView.ResetPosition();
        // Scrolling by one cell and reading the bar gives the bar value per row; the next reset
        // undoes the move.
        uiScrollView.MoveRelative(new Vector3(0, uiGrid.cellHeight, 0));
        float moveScrollBarUnit = uiScrollBar.value;
        uiScrollView.ResetPosition();

        //取得对话框中列的值给下个对话框使用
        int sumLine = uiGrid.maxPerLine + 1;
        int remainder1 = dailyRewardViewList.Count % sumLine;
        // Rounds up: e.g. 7 views with maxPerLine 2 gives sumLine 3, remainder 1, so column = 7 /
        // 3 + 1 = 3.
        int column = remainder1 == 0 ? dailyRewardViewList.Count / (uiGrid.maxPerLine + 1) : dailyRewardViewList.Count / (uiGrid.maxPerLine + 1) + 1;

        //计算出对话框显示中的当前行
        int remainder2 = login_day + 1 <= column ? 0 : (login_day + 1) % column;
        // Also rounds up: e.g. login_day 4 and column 3 gives 5 % 3 = 2, so row = 5 / 3 + 1 = 2,
        // and the bar is set to one unit.
        int row = remainder2 > 0 ? (login_day + 1) / column + 1 : (login_day + 1) / column;

        uiScrollBar.value = (row-1) * moveScrollBarUnit;
    }

    /// <summary>
    /// 保存Reward并创建相应的UI数据
    /// </summary>
    /// <param name="reward"></param>
    private void SaveReward(DailyReward reward)
    {
        // 在这里需要弹出界面，显示奖励获得 
        DataBaseManager.instance.OpenDB();
        // One branch per reward type; each grants the item and queues one display entry between
        // OpenDB and CloseDB.
        if (reward.type == DailyRewardType.Coin)
        {
            TempleData.Instance.AddResource(StoreType.Coin, reward.itemValue);
            RewardUIData rewardUIData = new RewardUIData(reward.itemValue + " " + TextLocalization.GetText("UI_Daily_Reward_Coin_String")
                , "OutGmameUIAtlas", "temple-img26");
            rewardUIDataQueue.Enqueue(rewardUIData);

            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("st1", "ECO");
                dic.Add("st2", "SC_SOURCE");

                // The payer flag comes from whether any gems have been spent.
                dic.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
                dic.Add("v", reward.itemID.ToString());

                // Here day goes into the JSON as a number; the Gem branch writes it as a quoted
                // string.
                string s = "{\"eco_type\":\"DailyRward\",\"day\":" + day + "}";

                dic.Add("data", s);

                string token = "DailyRward";
                // The analytics event sits in a try block, so a failure is only logged and the
                // grant and login save still happen.
                KontagentBinding.customEvent(token,dic);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }

        }
        else if (reward.type == DailyRewardType.Gem)
        {
            TempleData.Instance.RewardGem(reward.itemValue,"DailyReward");
            RewardUIData rewardUIData = new RewardUIData(reward.itemValue + " " + TextLocalization.GetText("UI_Daily_Reward_Gems_String")
                , "OutGmameUIAtlas", "temple-img25");
            rewardUIDataQueue.Enqueue(rewardUIData);

            try
            {

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("st1", "ECO");
                dic.Add("st2", "HC_SOURCE");

                dic.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
                dic.Add("v", reward.itemID.ToString());

                string s = "{\"eco_type\":\"DailyRward\",\"day\":\"" + day + "\"}";

                dic.Add("data", s);

                string token = "DailyRward";
                KontagentBinding.customEvent(token,dic);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else if (reward.type == DailyRewardType.AllyCard)
        {
            MonsterTable monsterTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
            Monster monster = monsterTable.GetMonsterByid(reward.itemID);
            // The collected count is raised in memory, and only the added amount goes to
            // CollectedMonster.
            monster.collectNum = monster.collectNum + reward.itemValue;
            Dictionary<int, int> cardDic = new Dictionary<int, int>();
            cardDic.Add(monster.monsterID, reward.itemValue);
            DataBaseManager.instance.CollectedMonster(cardDic);
            RewardUIData rewardUIData = new RewardUIData(monster.name + "  X  " + reward.itemValue, monster.atlasName, monster.spriteName);
            rewardUIDataQueue.Enqueue(rewardUIData);
        }
        else if (reward.type == DailyRewardType.Bomb)
        {
            BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
            Bomb bomb = bombTable.GetBombByID(reward.itemID);
            // The in-memory count is raised first, and the new total is what gets saved.
            bomb.own += reward.itemValue;
            DataBaseManager.instance.SaveBombData(bomb.bombID, bomb.own);
            RewardUIData rewardUIData = new RewardUIData(TextLocalization.GetText(bomb.bombName) + "  X  " + reward.itemValue, bomb.bombAtlasName, bomb.bombSpriteName);
            rewardUIDataQueue.Enqueue(rewardUIData);
        }
        else if (reward.type == DailyRewardType.Potion)
        {
            PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
            potionTable.AddPotion(reward.itemID, reward.itemValue);
            Potion potion = potionTable.GetPotionByID(reward.itemID);
            RewardUIData rewardUIData = new RewardUIData(TextLocalization.GetText(potion.potionName) + "  X  " + reward.itemValue, potion.potionAtlasName, potion.potionSpriteName);
            rewardUIDataQueue.Enqueue(rewardUIData);

            // After a potion is added, managers reporting "Shake" refresh their new-item markers.
            ShowNewmanager[] mshownewsm = FindObjectsOfType<ShowNewmanager>();
            foreach (ShowNewmanager smanager in mshownewsm)
            {
                if (smanager.ShowNewMag() == "Shake")
                {
                    smanager.shownews.RefreshNewPoint();
                }
            }
        }

        //如果此时是系列日下的最后一天，则重置数据库
        if (dailyRewardTable.dataTimeList.Count == 7)
        {
            // Login data is cleared when the table's dataTimeList holds exactly 7 entries, before
            // this claim is saved.
            DataBaseManager.instance.DelateLoginData();
        }
        // Records the claimed day with the current time, then reloads the last login data before
        // closing the DB.
        DataBaseManager.instance.SaveLoginData(reward.day, DateTime.Now);
        DataBaseManager.instance.LoadLastLoginData();
        DataBaseManager.instance.CloseDB();

    }

    private void RefreshRewardContentUI()
    {
        // Peek rather than Dequeue: the entry stays queued until Button_OK removes it.
        RewardUIData rewardUIData = rewardUIDataQueue.Peek();
        rewardContentLabel.text = rewardUIData.content;
        rewardSprite.atlas = UISupport.GetAtlasByName(rewardUIData.atlasName);
        rewardSprite.spriteName = rewardUIData.spriteName;
        rewardSprite.MakePixelPerfect();

        TweenScale scale = rewardPopUpPanel.GetComponentInChildren<TweenScale>();
        scale.enabled = true;
        scale.PlayForward();
        // Unhooks itself from onFinished so each reverse tween triggers exactly one refresh.
        EventDelegate.Remove(scale.onFinished, RefreshRewardContentUI);
    }

    /// <summary>
    /// 获取奖励的服务端回调函数
    /// </summary>
    /// <param name="status"></param>
    /// <param name="text"></param>
    private void GetDailyRewardCallback(string status, string text)
    {
        // A null status is ServerManager's success; any other status hides Get and shows the connection tip.
        if (status == null)
        {
            Deserializer des = new Deserializer();
            msg.to.GetDailyRewardToMsg to = des.Deserialize<msg.to.GetDailyRewardToMsg>(text);

            // Slot 2 of day_data is used as the item id and slot 3 as the amount; a value of 0 or
            // less leaves the panel unchanged.
            if (to.data.day_data[2] > 0)
            {
                // Overwrites the table entry's id and amount in place, while the reward type still
                // comes from the table.
                canGotDailyReward.itemID = to.data.day_data[2];
                canGotDailyReward.itemValue = to.data.day_data[3];
                SaveReward(canGotDailyReward);
                isCanGet = false;
                rewardPopUpPanel.SetActive(true);

                getButton.SetActive(false);
                RefreshRewardContentUI();
            }
        }
        //请求失败时
        else
        {
            getButton.SetActive(false);
            connectServerFailTipsLabel.SetActive(true);
        }
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name: Get, Close or Button_OK.
    /// </summary>
    void ButtonClick(GameObject button)
    {
        if (button.name == "Get")
        {
            // The offline check happens before any request, so no call is made without a network.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                getButton.SetActive(false);
                connectServerFailTipsLabel.SetActive(true);
            }
            else
            {
                getButton.SetActive(true);
                connectServerFailTipsLabel.SetActive(false);

                msg.from.GetDailyRewardFromMsg from = new msg.from.GetDailyRewardFromMsg();
                from.coop = "appstore";
                string json = DeJson.Serializer.Serialize(from);
                ServerManager.Instance.GET(10002, json, GetDailyRewardCallback);
                // The collider is disabled once the request is sent, so further taps are ignored;
                // nothing in this class re-enables it.
                button.GetComponent<BoxCollider>().enabled = false;
            }
        }
        else if (button.name == "Close")
        {
            // CheckRewards is broadcast before the popup closes.
            Messenger.Broadcast("CheckRewards");
            PopupLayer.Instance.ClosePopupModelView();
            WorldMap_NewUnlockTipsMgr worldMapUnLock = FindObjectOfType<WorldMap_NewUnlockTipsMgr>();
            if (worldMapUnLock != null)
            {
                worldMapUnLock.ShowNewUnlock();
            }
        }
        else if (button.name == "Button_OK")
        {
            // Drops the entry just shown; if more remain, the reverse tween's finish calls
            // RefreshRewardContentUI to show the next one.
            rewardUIDataQueue.Dequeue();
            if (rewardUIDataQueue.Count > 0)
            {
                TweenScale scale = rewardPopUpPanel.GetComponentInChildren<TweenScale>();
                scale.enabled = true;
                scale.PlayReverse();
                EventDelegate.Add(scale.onFinished, RefreshRewardContentUI);
            }
            else
            {
                Messenger.Broadcast("CheckRewards");
                PopupLayer.Instance.ClosePopupModelView();
                // Like the Close branch, ShowNewUnlock runs only when the world map unlock manager
                // exists in the scene.
                WorldMap_NewUnlockTipsMgr worldMapUnLock = FindObjectOfType<WorldMap_NewUnlockTipsMgr>();
                if (worldMapUnLock != null)
                {
                    worldMapUnLock.ShowNewUnlock();
                }
            }
        }
    }

    private void CloseServerMaintenanceDialogButtonOnClick()
    {
        PopupLayer.Instance.CloseAllModelViews();
    }

    /// <summary>
    /// Text, atlas name and sprite name for one queued popup entry.
    /// </summary>
    private class RewardUIData
    {
        public string content;
        public string atlasName;
        public string spriteName;

        public RewardUIData(string content, string atlasName, string spriteName)
        {
            this.content = content;
            this.atlasName = atlasName;
            this.spriteName = spriteName;
        }
    }
}
