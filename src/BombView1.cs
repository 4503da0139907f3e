/*
 * Runs one bomb slot on a prayer screen through three states keyed by remainTime: zero lets the
 * player open the friend picker, a positive value shows a countdown with up to five praying seats,
 * and a negative value shows a collect button. PrayManager's refreshBombView event, subscribed in
 * Start and removed in OnDestroy, redraws the slot from a dictionary of players keyed by bomb
 * table index. A coroutine then updates the countdown, progress bar and gem price each second.
 * Collecting, or paying gems to finish early, sends a server request; on success the owned count
 * is raised and saved, a reward dialog opens, and the owning TempBombViewController reloads.
 * InitDefaultView has to run first to bind bombID, bomb and the controller.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using msg.from;
using msg.to;
using DeJson;


public class BombView1 : MonoBehaviour
{
    /// <summary>
    /// Seconds left in the prayer: 0 means idle and negative means ready to collect. Other code
    /// also writes it through PrayManager.Instance.bombView1List, and ComputingRemainTime sets it
    /// to -1.
    /// </summary>
    [HideInInspector]
    public int remainTime;
    /// <summary>
    /// True while ComputingRemainTime runs; RefreshBombView checks it so that only one countdown
    /// coroutine is started. The zero and negative branches clear it.
    /// </summary>
    bool isPraying;

    /// <summary>
    /// Players currently drawn in the seats. Its Count is compared with the incoming dictionary to
    /// decide whether to redraw, and it selects the time_list entry.
    /// </summary>
    public List<PrayPlayer> currentPrayPlayersList = new List<PrayPlayer>();



    #region UI Field
    public GameObject connectServerFailLabel;
    public GameObject openSelectFriendsViewButton;
    public GameObject openSelectFriendsViewLabel;

    public GameObject collectButton;
    public GameObject collectInfoLabel;

    public UISprite cion;

    public GameObject prayingInfoLabel;
    public UISlider prayPrograss;
    public UILabel remanderLabel;
    public GameObject finishButton;
    public UILabel finishLabel;

    public GameObject  seats;

    /// <summary>
    /// endTime is fixed whenever the seats are redrawn; remainTimeTS is recomputed from it on each
    /// tick and ends the countdown loop when it reaches zero.
    /// </summary>
    DateTime endTime;
    TimeSpan remainTimeTS;

    TempBombViewController tempBombViewController;
    public Dictionary<string, FacebookPlayer> prayList;

    public List<UITexture> avatarList;
    public List<UISprite> npcIconList;
    public List<UISprite> addPlayerList;
    public List<UISprite> grayPicList;

    public UISprite lockSprite;

    public GameObject startPrayButton;

    public int bombID;

    public UILabel NameLabel;
    public UILabel DiscriptionLabel;
    public UILabel OwnLabel;
    public Texture defaultTexture;

    GameObject popUpAnchor;

    Bomb bomb;

    public UILabel freeLabel;
    #endregion
    /// <summary>
    /// Denominator of the progress bar; replaced with the table duration when the seats are first
    /// drawn.
    /// </summary>
    int totalTime = 99999;

    /// <summary>
    /// Fetched when the component is created, and fetched again before the reads in
    /// RefreshBombView.
    /// </summary>
    BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);

    public UILabel prayTitle;
    public UILabel prayTotalTime;

    /// <summary>
    /// Static record of the slot that last opened the friend picker.
    /// </summary>
    public static BombView1 viewCs = null;


    void Start()
    {
        PrayManager.Instance.refreshBombView += RefreshBombView;
    }

    void OnDestroy()
    {
        PrayManager.Instance.refreshBombView -= RefreshBombView;
    }

    /// <summary>
    /// Returns at once for a locked bomb, so locked slots never change state here.
    /// </summary>
    void RefreshBombView(Dictionary<int, Dictionary<string, PrayPlayer>> tempBombViewPlayersDic)
    {
        if (lockSprite.enabled == true)
            return;

        if (remainTime > 0)
        {
            DisableAllStatusUI();

            prayPrograss.gameObject.SetActive(true);
            prayingInfoLabel.SetActive(true);
            seats.SetActive(true);

            // The dictionary is keyed by the bomb table index, not by bombID.
            int i = bombTable.GetIndexByBombID(bombID);

            // Seats are redrawn only when the player count changes, so repeated refreshes with the
            // same count leave the avatars and the timer alone.
            if (currentPrayPlayersList.Count != tempBombViewPlayersDic[i].Count)
            {
                // All five seats are cleared before redrawing, so seats freed by a shorter list
                // end up empty.
                for (int j = 0; j < 5; j++)
                {
                    npcIconList[j].gameObject.SetActive(false);
                    avatarList[j].gameObject.SetActive(false);
                }

                int k = 0;

                currentPrayPlayersList.Clear();

                foreach (PrayPlayer prayPlayer in tempBombViewPlayersDic[i].Values)
                {
                    currentPrayPlayersList.Add(prayPlayer);

                    // A picUrl longer than 30 characters, or the replacement marker, goes to
                    // LoadPicture as a web picture; a shorter value is used directly as an NPC
                    // sprite name.
                    if (prayPlayer.picUrl.Length > 30 || prayPlayer.picUrl == "ReplacementPrayPlayer")
                    {
                        StartCoroutine(LoadPicture(avatarList[k], prayPlayer.picUrl));
                    }
                    else
                    {

                        npcIconList[k].gameObject.SetActive(true);

                        npcIconList[k].spriteName = prayPlayer.picUrl;

                    }
                    k++;
                }

                // With all five seats filled, the seats stop taking clicks.
                if (currentPrayPlayersList.Count == 5)
                    seats.GetComponent<UIButtonMessage>().enabled = false;
                else
                    seats.GetComponent<UIButtonMessage>().enabled = true;

                bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);

                // time_list is indexed by player count minus one; for example, three players read
                // time_list[2]. The end time restarts from remainTime, and remainTimeTS is seeded
                // so the coroutine loop can start.
                totalTime = bombTable.GetBombByID(bombID).time_list[currentPrayPlayersList.Count - 1];
                endTime = DateTime.Now.AddSeconds(remainTime);
                remainTimeTS = endTime.Subtract(System.DateTime.Now);

            }

            // Only the first positive refresh schedules the notification and starts the countdown;
            // isPraying blocks any later start.
            if (!isPraying)
            {
                bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
                string name = TextLocalization.GetText(bombTable.GetBombByID(bombID).bombName);
                string txt = TextLocalization.GetText("Notif_Get_Bomb_Desc", name);

                Notification.AddNotification(TextLocalization.GetText("UI_Notifi_Skill_Action_String"), txt, remainTime, 5, -1);
                StartCoroutine(ComputingRemainTime());


            }
        }
        else if (remainTime < 0)
        {
            isPraying = false;
            DisableAllStatusUI();
            collectButton.SetActive(true);
            collectInfoLabel.gameObject.SetActive(true);
        }
        else if (remainTime == 0)
        {
            isPraying = false;
            DisableAllStatusUI();

            openSelectFriendsViewButton.SetActive(true);
            openSelectFriendsViewLabel.SetActive(true);

        }
    }

    /// <summary>
    /// Hides the widgets of every state so each branch can turn on only its own.
    /// </summary>
    void DisableAllStatusUI()
    {
        prayPrograss.gameObject.SetActive(false);
        connectServerFailLabel.SetActive(false);
        prayingInfoLabel.SetActive(false);
        openSelectFriendsViewButton.SetActive(false);
        openSelectFriendsViewLabel.SetActive(false);
        seats.SetActive(false);

        collectButton.SetActive(false);
        collectInfoLabel.SetActive(false);
        prayingInfoLabel.SetActive(false);
    }

    /// <summary>
    /// Reads the gem price back from finishLabel, which the countdown writes, mapping the free text
    /// to 0. It only checks the balance; the gems are taken in DischargeBombCDCallBack after the
    /// server replies. If gems are short, it opens the gem store instead.
    /// </summary>
    void FinishedNow(GameObject button)
    {
        int value;
        if (finishLabel.text == TextLocalization.GetText("UI_Hero_Btn_Free_String"))
            value = 0;
        else
            value = int.Parse(finishLabel.text);

        if (TempleData.Instance.IsEnoughResource(StoreType.Gem, value))
        {
            DischargeBombCDFromMsg ms = new DischargeBombCDFromMsg();
            // The request carries the bomb table index rather than bombID.
            ms.bomb_type = bombTable.GetIndexByBombID(bombID);


            string json = Serializer.Serialize(ms, false);

            ServerManager.Instance.GET(10008, json, DischargeBombCDCallBack);
        }
        else
        {
            UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
            StoreManager.Instance.ShowDialog(uiCamera, null, StoreDialogMgr.StoreTabEnum.Gem);
        }
    }

    /// <summary>
    /// Goes on only with a null status, a non-empty body and ret == 1. The price is read again from
    /// finishLabel at reply time.
    /// </summary>
    void DischargeBombCDCallBack(string status, string text)
    {
        if (status == null && text != string.Empty)
        {
            Deserializer des = new Deserializer();
            DischargeBombCDToMsg ms = des.Deserialize<DischargeBombCDToMsg>(text);

            if (ms.data.ret == 1)
            {
                int value;
                if (finishLabel.text == TextLocalization.GetText("UI_Hero_Btn_Free_String"))
                    value = 0;
                else
                    value = int.Parse(finishLabel.text);
                if (TempleData.Instance.CostResource(StoreType.Gem, value))
                {
                    AudioManager.Instance.Play("UI_HeroPage_SpeedUp", false, string.Empty, -1);

                    DataBaseManager.instance.OpenDB();
                    // own is raised in place, and the raised value is what gets saved.
                    DataBaseManager.instance.SaveBombData(bomb.bombID, bomb.own += 1);
                    DataBaseManager.instance.CloseDB();

                    OwnLabel.text = string.Format(TextLocalization.GetText("UI_Shop_Desc_Have_String") + "\n" + bomb.own);

                    DisableAllStatusUI();

                    openSelectFriendsViewButton.SetActive(true);
                    openSelectFriendsViewLabel.SetActive(true);

                    // Sets remainTime to 0 on the PrayManager list entry at table index minus one,
                    // so the next refresh shows the idle state there.
                    PrayManager.Instance.bombView1List[bombTable.GetIndexByBombID(bombID) - 1].remainTime = 0;


                    // Closing the reward dialog calls InitPray, which clears that entry's seats
                    // and reloads the controller.
                    ShowGetBombDialog();

                    // Analytics only: HC_SINK with the gem value and the highest unlocked map
                    // level. Exceptions are only logged.
                    try
                    {
                        Dictionary<string, string> para = new Dictionary<string, string>();
                        para.Add("st1", "ECO");
                        para.Add("st2", "HC_SINK");

                        if (TempleData.Instance.GetCostGems() <= 0)
                            para.Add("st3", "NONPAYER");
                        else
                            para.Add("st3", "PAYER");

                        para.Add("v", value.ToString());

                        LevelConfigTable levelConfigTable = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
                        int l = levelConfigTable.maxUnlockMapLevel;
                        para.Add("l", l.ToString());

                        string data = "{\"eco_type\":\"SkipPraying\",\"bombID\":" + bombID + "}";
                        para.Add("data", data);

                        string kEvent = "SkipPraying_" + bombID;
                        KontagentBinding.customEvent(kEvent, para);
                    }

                    catch (Exception ex)
                    {
                        Debug.Log(ex.ToString());
                    }
                }
                else
                {

                    PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
                }

            }
        }
    }

    /// <summary>
    /// Opens the store prefab as a modal on the gem tab and sends a click event. popUpAnchor is
    /// found by path once and then kept.
    /// </summary>
    void popupStoreView()
    {

        if (popUpAnchor == null)
        {
            popUpAnchor = GameObject.Find("UI Root (2D)/Camera/PopUpAdapter/PopUp");
        }

        GameObject view = (GameObject)Instantiate(Resources.Load(Const.StorePath + Const.StoreViewName));

        PopupLayer.Instance.PopupModelView(NGUITools.FindInParents<UICamera>(gameObject), view.transform, true);
        StoreView sview = view.GetComponent<StoreView>();
        sview.ChangeToStore(StoreType.Gem);

        try
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("st1", "IAP");
            para.Add("st2", "IAP_ADD_CURRENCY_CLICKED"); 
            
            KontagentBinding.customEvent(GetType().Name, para);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }

    /// <summary>
    /// Sorts PrayManager's player list before the picker opens, records this slot in viewCs, and
    /// hands itself to InitSelectFriendView.
    /// </summary>
    public void OpenSelectFriendsView()
    {
        viewCs = this;

        PrayManager.Instance.SortPrayPlayersList();


        GameObject g = (GameObject)Instantiate(Resources.Load(Const.templeCellPath + Const.SelectFriendCViewName));
        g.transform.localScale = new Vector3(1, 1, 1);
        g.transform.localPosition = new Vector3(0, 0, 0);
        PopupLayer.Instance.PopupModelView(NGUITools.FindInParents<UICamera>(gameObject), g.transform, true);
        SelectFriendsPrayViewCtl selectFriendsViewCtrl = g.GetComponent<SelectFriendsPrayViewCtl>();

        selectFriendsViewCtrl.InitSelectFriendView(this);
    }

    /// <summary>
    /// Disables the collect button until the reply arrives; GetPrayFromMsgCallBack turns it back on
    /// at its end on every path.
    /// </summary>
    void CollectBomb()
    {

        collectButton.GetComponent<UIButton>().isEnabled = false;
        GetPrayFromMsg ms = new GetPrayFromMsg();
        ms.bomb_type = bombTable.GetIndexByBombID(bombID);

        string json = Serializer.Serialize(ms, false);

        ServerManager.Instance.GET(10006, json, GetPrayFromMsgCallBack);

    }

    /// <summary>
    /// On ret == 1 it raises and saves own, stores an end time ten years ahead in PlayerPrefs,
    /// shows the reward dialog and returns the slot to idle. Exceptions while parsing or handling
    /// are swallowed. A non-null status or empty body shows the not-enough-time popup instead.
    /// </summary>
    void GetPrayFromMsgCallBack(string status, string text)
    {
        if (status == null && text != string.Empty)
        {
            GetPrayToMsg ms = null;

            try
            {
                Deserializer des = new Deserializer();
                ms = des.Deserialize<GetPrayToMsg>(text);

                if (ms.data.ret == 1)
                {
                    AudioManager.Instance.Play("UI_HeroPage_SpeedUp", false, string.Empty, -1);

                    DataBaseManager.instance.OpenDB();
                    DataBaseManager.instance.SaveBombData(bomb.bombID, bomb.own += 1);
                    DataBaseManager.instance.CloseDB();

                    OwnLabel.text = string.Format(TextLocalization.GetText("UI_Shop_Desc_Have_String") + bomb.own);

                    BombTable tempBombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
                    int i = tempBombTable.GetIndexByBombID(bomb.bombID);

                    // The key uses table index minus one; for example, index 2 writes
                    // CollectBomb1EndTime.
                    PlayerPrefs.SetString(string.Format("CollectBomb{0}EndTime", i - 1), DateTime.Now.AddYears(10).ToString());

                    ShowGetBombDialog();

                    DisableAllStatusUI();

                    openSelectFriendsViewButton.SetActive(true);

                    openSelectFriendsViewLabel.SetActive(true);
                }
            }
            catch (Exception)
            {
            }


        }
        else
        {

            PopupLayer.Instance.PopUpText(TextLocalization.GetText("UI_Popup_Desc_Time_Not_Enough_String"));

        }

        collectButton.GetComponent<UIButton>().isEnabled = true;
    }


    void ShowGetBombDialog()
    {

        GameObject newSimpleCell = (GameObject)Instantiate(Resources.Load(Const.popUplayerCellPath + Const.NewSimpleDialogName));
        UICamera tempCamera = NGUITools.FindInParents<UICamera>(gameObject);
        PopupLayer.Instance.PopupModelView(tempCamera, newSimpleCell.transform, true);

        NewSimpleDialog newSimpleDialog = newSimpleCell.GetComponent<NewSimpleDialog>();

        newSimpleDialog.SetNewSimpleDialogInfo(TextLocalization.GetText("UI_Social_Title_Collect_String"),
                                                "UI_Rim_Purple", bomb.bombAtlasName, bomb.bombSpriteName, null,
                                                TextLocalization.GetText("UI_Social_Desc_Collect_String", TextLocalization.GetText(bomb.bombName)),
                                                InitPray);


    }

    /// <summary>
    /// Clears the seat list of the PrayManager entry at table index minus one, then has the
    /// controller reload its bomb data.
    /// </summary>
    void InitPray()
    {
        PrayManager.Instance.bombView1List[bombTable.GetIndexByBombID(bombID) - 1].currentPrayPlayersList.Clear();
        tempBombViewController.InitBombViewData(false);
    }

    /// <summary>
    /// Entry point: stores bombID and the controller, then fills the labels, icon and lock state
    /// from the bomb table.
    /// </summary>
    public void InitDefaultView(Bomb bomb, TempBombViewController tempBombViewController)
    {
        this.bombID = bomb.bombID;
        this.tempBombViewController = tempBombViewController;
        InitDefaultView();

    }

    void InitDefaultView()
    {
        BombTable tempBombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
        bomb = tempBombTable.GetBombByID(bombID);

        NameLabel.text = TextLocalization.GetText(bomb.bombName);
        OwnLabel.text = string.Format(TextLocalization.GetText("UI_Shop_Desc_Have_String") + bomb.own);

        finishLabel.text = bomb.costGem.ToString();

        cion.atlas = Resources.Load(Const.AtlasPath + bomb.bombAtlasName, typeof(UIAtlas)) as UIAtlas;
        cion.spriteName = bomb.bombSpriteName;


        // A locked bomb shows unlockAtLevel + 1 as the map to pass; for example, unlockAtLevel 4
        // reads "pass map 5".
        if (BombTable.unlockBombIDSet.Contains(bombID))
        {
            lockSprite.enabled = false;
            DiscriptionLabel.text = TextLocalization.GetText(bomb.bombDiscription);
        }
        else
        {
            lockSprite.enabled = true;
            DiscriptionLabel.text = "locked untill pass map " + (bomb.unlockAtLevel + 1);
        }


        // The friend picker button is enabled only while the server status is ON.
        openSelectFriendsViewButton.GetComponent<UIButton>().isEnabled = ServerManager.serverStatus == ServerManager.CONNECTION_SERVER_STATUS.ON ? true : false;

    }

    /// <summary>
    /// URLs ending in gif or GIF, and the replacement marker, get defaultTexture. Other URLs are
    /// downloaded and shown only when there is no error; otherwise the slot stays hidden.
    /// </summary>
    IEnumerator LoadPicture(UITexture uiTexture, string pictureUrl)
    {

        if (!pictureUrl.EndsWith("gif") && !pictureUrl.EndsWith("GIF") && pictureUrl != "ReplacementPrayPlayer")
        {

            Debug.Log("-----------pictureUrl is:" + pictureUrl + "----------------");

            WWW wwpicInfo = new WWW(pictureUrl);
            yield return wwpicInfo;

            if (wwpicInfo.error == null)
            {
                uiTexture.transform.gameObject.SetActive(true);
                uiTexture.mainTexture = wwpicInfo.texture;
            }
        }

        else
        {
            uiTexture.transform.gameObject.SetActive(true);
            uiTexture.mainTexture = defaultTexture;
        }
    }

    /// <summary>
    /// Waits one frame, then each second recomputes the time left from endTime, sets progress to
    /// elapsed over total, and prices the finish from the table, showing the free text at 0 gems.
    /// For example, a total of 600 with 150 seconds left gives 0.75.
    /// </summary>
    IEnumerator ComputingRemainTime()
    {
        isPraying = true;
        yield return 0;

        while (remainTimeTS.TotalSeconds > 0)
        {
            remainTimeTS = endTime.Subtract(System.DateTime.Now);

            remanderLabel.text = StringUtils.formatTimeSpan(remainTimeTS);

            prayPrograss.sliderValue = (totalTime - (float)remainTimeTS.TotalSeconds) / totalTime;

            int tempCostNum = FinishTimeCostTable.CalcGemValue(Convert.ToInt32(remainTimeTS.TotalSeconds));

            if (tempCostNum == 0)
            {
                finishLabel.text = TextLocalization.GetText("UI_Hero_Btn_Free_String");
            }
            else
            {
                finishLabel.text = tempCostNum.ToString();
            }

            yield return new WaitForSeconds(1f);



        }

        // If the finish path has already returned the slot to idle, the picker button is active
        // and this step is skipped. Otherwise the slot moves to the collect state with remainTime
        // -1, the open popup closes, the seats clear, and the controller reloads one frame later.
        if (openSelectFriendsViewButton.activeSelf == false)
        {
            remainTime = -1;
            DisableAllStatusUI();
            collectButton.SetActive(true);
            collectInfoLabel.gameObject.SetActive(true);
            isPraying = false;
            PopupLayer.Instance.ClosePopupModelView();
            PrayManager.Instance.bombView1List[bombTable.GetIndexByBombID(bombID) - 1].currentPrayPlayersList.Clear();
            yield return 0;
            tempBombViewController.InitBombViewData(false);
        }

    }

    /// <summary>
    /// Saves the current own count without changing it.
    /// </summary>
    void SaveBomb()
    {
        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveBombData(bomb.bombID, bomb.own);
        DataBaseManager.instance.CloseDB();
    }
}
