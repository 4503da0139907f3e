/*
 * Drives a popup for picking friends to pray. On start it lays out a cell for each pray player
 * whose flag is 1, and for cooperator IDs other than 3 and 7 it also shows a Facebook invite or a
 * login prompt. Cells call SelectPlayer and DeselectPlayer, which keep a dictionary of chosen
 * players capped at five together with the bomb view's current pray players. InitSelectFriendView
 * must run before any selection, because both methods and the title read selectBombView. StartPary
 * sends the chosen friends to the server as request 10005, and SetPrayCallBack copies the returned
 * remaining time into the bomb view, PlayerPrefs and PrayManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectFriendsPrayViewCtl : MonoBehaviour {
    public UIScrollView uiScrollView;        
    public UILabel titleLabel;
    private BombView1 selectBombView;
    /// <summary>
    /// Keyed by PrayPlayer.id, so a player can be chosen only once; InitSelectFriendView clears it
    /// each time it binds a bomb view.
    /// </summary>
    private Dictionary<string, PrayPlayer> selectPlayerDic = new Dictionary<string, PrayPlayer>();
    public UIButton startPrayButton;
    public GameObject tipsForLoginSocialPlatformLabel;
    public GameObject loginFacebookUI;    
    public GameObject invitFacebookFriendsUI;

    string FriendSelectorTitle = string.Empty;
    string FriendSelectorMessage = "胡闹西游全新上线，快来玩这款的游戏吧，很好玩哦～";
    string FriendSelectorFilters = "[\"app_users\",\"app_non_users\"]";
    string FriendSelectorData = "{}";
    /// <summary>
    /// An empty exclude-ID string or max string means no value, so CallAppRequestAsFriendSelector
    /// leaves excludeIds or maxRecipients null.
    /// </summary>
    string FriendSelectorExcludeIds = string.Empty;
    string FriendSelectorMax = string.Empty;
    private BombTable bombTable;

    public void Start()
    {
        bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
        SortAndShowUI();

        // Stays disabled until SelectPlayer accepts a first player.
        startPrayButton.isEnabled = false;
    }

    void SortAndShowUI()
    {
        // x is the grid row and y the column; cells fill four columns left to right and then wrap
        // to the next row.
        int x = 0;
        int y = 0;      
        int totals = 0;     
        // Position of the first cell. cellHigh is negative, so each new row sits 250 units lower:
        // row 1, column 2 lands at (-260 + 350, 140 - 250) = (90, -110).
        float localPositionX = -260;
        float localPositionY = 140;
        float cellWidth = 175;
        float cellHigh = -250;

        if (ServerManager.cooperatorID != "3" 
            && ServerManager.cooperatorID != "7") //其他平台需要对应平台登录功能
        {
            if (FB.IsLoggedIn)
            {
                invitFacebookFriendsUI.SetActive(true); 
            }else
            {
                tipsForLoginSocialPlatformLabel.SetActive(true);
                loginFacebookUI.SetActive(true);
            }

            // On these platforms the invite or login UI takes the first slot, so friend cells
            // start in column 1.
            y++;
        }

        int friendNum = 0;
        foreach (PrayPlayer tempData in PrayManager.Instance.prayPlayersList)
        {
            // Only players with flag 1 get a cell, and friendNum counts them for the scroll
            // decision below.
            if(tempData.flag == 1)
            {
                friendNum++;
                Transform tempCell = InstantiateFriend(tempData);
                tempCell.localPosition = new Vector3(localPositionX + cellWidth * y, localPositionY + cellHigh * x, 0);

                if (y == 1 && x == 0)
                {
                    UIButton selectFriendToggle = tempCell.GetComponentInChildren<UIButton>();
                    if (selectFriendToggle != null)
                    {
                        GameObject selectFriend = selectFriendToggle.gameObject;                        
                    }
                }
                
                y++;
                if (y == 4)
                {
                    x ++;
                    y = 0;
                }
            }

        }        

        uiScrollView.ResetPosition();
        // Scrolling is enabled only when more than four friend cells were placed.
        uiScrollView.enabled = (friendNum<=4)?false:true ;
    }

    Transform InstantiateFriend(PrayPlayer player)
    {
        // Each cell is a new instance of the PrayFriend prefab under the scroll view, with zero
        // position and unit scale; SortAndShowUI then sets its grid position.
        Transform tempCell = Instantiate(Resources.Load(Const.templeCellPath + Const.PrayFriend, typeof(Transform))) as Transform;
        tempCell.parent = uiScrollView.transform;
        tempCell.localPosition = new Vector3(0f, 0f, 0f);
        tempCell.localScale = new Vector3(1f, 1f, 1f);
        tempCell.GetComponent<FriendView>().InitFiriendView(player);
        return tempCell;
    }

    /*
     * 登录Facebook       
     */
    public void LoginFacebook()
    {
        // Login is a chain: FB.Init calls OnInitComplete, which opens a loading mask and calls
        // FB.Login, and FB.Login passes its result to LoginCallback.
        FB.Init(OnInitComplete, null, null);
    }

    void OnInitComplete()
    {
        GameObject obj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.LoadingAndMask)) as GameObject;
        UICamera Camera = NGUITools.FindInParents<UICamera>(gameObject);
        PopupLayer.Instance.PopupModelView(Camera, obj.transform, true);
        LoadingAndMask loadingAndMask = obj.GetComponent<LoadingAndMask>();
        // The loading mask's duration is set to 60, and its dialog is filled in advance with a
        // localized cannot-connect message.
        loadingAndMask.duration = 60;
        loadingAndMask.simpleDialog.GetComponent<SimpleDialog>().SetContent(TextLocalization.GetText("UI_Genaric_Title_Error_String"),
                                                                            TextLocalization.GetText("UI_Genaric_Desc_Cant_Connect_String"));
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        FB.Login("email,publish_actions,public_profile,user_friends", LoginCallback);
    }

    void LoginCallback(FBResult result)     //登陆成功后响应
    {
        // On error a modal dialog is shown, and closing it calls CloseAll, which closes all modal
        // views through PopupLayer.
        if (result.Error != null)
        {
            GameObject obj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.SimpleDialogName)) as GameObject;
            UICamera Camera = NGUITools.FindInParents<UICamera>(gameObject);
            PopupLayer.Instance.PopupModelView(Camera, obj.transform, true);
            SimpleDialog simpleDialog = obj.GetComponent<SimpleDialog>();
            simpleDialog.closeDialogViewDelegate = CloseAll;
            simpleDialog.SetContent("CONNECTION FAILURE",
                                                    "Cannot connect to Facebook. Please check your network and try again.");
        }            
        else
        {
            // On success the modal views opened during login are closed and TempBombViewController
            // rebuilds its bomb data, so one must be present in the scene.
            loginFacebookUI.SetActive(false);
            PopupLayer.Instance.CloseAllModelViews();

            TempBombViewController bombViewController = FindObjectOfType<TempBombViewController>();
            bombViewController.InitBombViewData(true);
        }
    }

    /*
     * 关闭整个模态窗口
     */
    void CloseAll()
    {
        PopupLayer.Instance.CloseAllModelViews();
    }

    public void CallAppRequestAsFriendSelector()
    {
        // A FriendSelectorMax that cannot be parsed is logged and leaves maxRecipients null, and
        // the request still goes ahead.
        int? maxRecipients = null;
        if (FriendSelectorMax != string.Empty)
        {
            try
            {
                maxRecipients = int.Parse(FriendSelectorMax);
            }
            catch (System.Exception e)
            {
                OutLog.Instance.Log(e.ToString());
            }
        }

        string[] excludeIds = (FriendSelectorExcludeIds == string.Empty) ? null : FriendSelectorExcludeIds.Split(',');
        List<object> filters = null;
        // If the filter string cannot be deserialized, a generic exception is thrown and no
        // request is sent.
        if (!string.IsNullOrEmpty(FriendSelectorFilters))
        {
            try
            {
                filters = Facebook.MiniJSON.Json.Deserialize(FriendSelectorFilters) as List<object>;
            }
            catch
            {
                throw new System.Exception("JSON Parse error");
            }
        }

        FB.AppRequest(
            "MK is amazing, Come Come Come!",
            null,
            null,
            null,
            null,
            string.Empty,
            "Invite Friends Play with me",
            InviteFriendsCallback
        );
    }

    void InviteFriendsCallback(FBResult result)
    {

    }

    public bool SelectPlayer(PrayPlayer tempPrayPlayer)
    {
        // A player is refused if already chosen, or if new picks plus existing pray players would
        // go past five; with 3 current pray players, only 2 more can be added.
        if (!selectPlayerDic.ContainsKey(tempPrayPlayer.id)
            && (selectPlayerDic.Count + selectBombView.currentPrayPlayersList.Count) < 5)
        {
            startPrayButton.isEnabled = true;
            selectPlayerDic.Add(tempPrayPlayer.id, tempPrayPlayer);
            titleLabel.text = string.Format(TextLocalization.GetText("UI_Social_Title_Select_String", selectPlayerDic.Count + selectBombView.currentPrayPlayersList.Count));
            // The result tells the caller whether the selection took effect.
            return true;
        }
        return false;

    }

    public void DeselectPlayer(PrayPlayer tempPrayPlayer)
    {
        if (selectPlayerDic.ContainsKey(tempPrayPlayer.id))
        {
            selectPlayerDic.Remove(tempPrayPlayer.id);
            titleLabel.text = string.Format(TextLocalization.GetText("UI_Social_Title_Select_String", selectPlayerDic.Count + selectBombView.currentPrayPlayersList.Count));
            // Removing the last new pick disables the start button, since StartPary sends nothing
            // when the dictionary is empty.
            if (selectPlayerDic.Count < 1)
            {
                startPrayButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// 初始化祭拜社交界面，被祭拜的对象的信息
    /// </summary>
    public void InitSelectFriendView(BombView1 currentBombView)
    {
        // Binding a bomb view starts a fresh selection, and the title at once shows how many pray
        // players the view already has.
        selectBombView = currentBombView;
        selectPlayerDic.Clear();
        titleLabel.text = string.Format(TextLocalization.GetText("UI_Social_Title_Select_String", selectPlayerDic.Count + selectBombView.currentPrayPlayersList.Count));
    }
    private void StartPary()
    {
        int friendsNum = selectPlayerDic.Count ;
		// With no friend chosen, nothing is sent and the button is left as it is.
		if (friendsNum>0) {

            // Disabled while the request is pending; SetPrayCallBack enables it again whatever the
            // outcome.
            startPrayButton.isEnabled = false;
           BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
            // The bomb's table index is sent as bomb_type for the request and for each friend
            // entry. SetPrayCallBack subtracts one from it to address per-bomb storage, so index 1
            // maps to slot 0.
            int tempbombType = bombTable.GetIndexByBombID( selectBombView.bombID);
            // friendsNum goes to the constructor, and the loop below writes exactly friendsNum
            // entries, indices 0 through friendsNum - 1, in dictionary order.
            msg.from.SetPrayFromMsg msg = new msg.from.SetPrayFromMsg(friendsNum);
            msg.bomb_type = tempbombType;

            // Cooperator IDs 3 and 7 send a fixed user type and ID; every other platform
            // identifies the user by the Facebook user ID.
            if(ServerManager.cooperatorID == "3"
                 || ServerManager.cooperatorID == "7")
            {

                msg.user_type = "trex";
                msg.user_id = "trex";
            }else{
            
                msg.user_type = "facebook";
                msg.user_id = FB.UserId;
            }

            int i = 0;
            foreach (PrayPlayer temp in selectPlayerDic.Values)
            {
                msg.user_friend_ids[i] = new msg.from.SetPrayFromMsgPrayInfo();
                msg.user_friend_ids[i].bomb_type = tempbombType;
                msg.user_friend_ids[i].friend_id = temp.id;
                msg.user_friend_ids[i].friend_type = temp.friend_type;
                i++;
            }         
			               
            string sendMsg = DeJson.Serializer.Serialize(msg, false);
            // ServerManager.GET sends the serialized message as request 10005, and SetPrayCallBack
            // receives the status and the response text.
            ServerManager.Instance.GET(10005, sendMsg, SetPrayCallBack);
            
		}	        
    }

    
    private void SetPrayCallBack(string status, string text)
    {
        // A null status is treated as success. Any other status skips the updates, but the button
        // is still enabled and the popup still closed.
        if (status == null)
        {
            msg.to.SetPrayToMsg msg = null;
            try
            {
                DeJson.Deserializer dj = new DeJson.Deserializer();
                msg = dj.Deserialize<msg.to.SetPrayToMsg>(text);
            }
            catch (System.Exception)
            {
                // Response text that cannot be deserialized leaves msg null, so nothing is
                // updated.
                msg = null;
            }
            if (msg != null)
            {
                BombTable bombTable = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
                int tempbombType = bombTable.GetIndexByBombID(selectBombView.bombID);
                //祭拜相关数据
                try
                {
                    selectBombView.remainTime = msg.data.remaining_time;
                    // The end time is stored under a key built from the zero-based bomb slot, so
                    // index 2 gives CollectBomb1EndTime; the value is the current time plus the
                    // remaining seconds.
                    PlayerPrefs.SetString("CollectBomb" + (tempbombType - 1) + "EndTime", System.DateTime.Now.AddSeconds(selectBombView.remainTime).ToString());
                    PrayManager.Instance.bombView1List[tempbombType - 1].remainTime = msg.data.remaining_time;
                    foreach (PrayPlayer showPlayItem in selectPlayerDic.Values)
                    {
                        PrayManager.Instance.prayPlayersDic[showPlayItem.id].bomb_type = tempbombType;
                        PrayManager.Instance.prayPlayersDic[showPlayItem.id].use_status = 1;
                        // Each prayed-for player is marked as used on this bomb with remainTime 60
                        // * 60 = 3600. If a player is missing from prayPlayersDic, the lookup
                        // throws and the empty catch skips the rest, including UpdatePrayData.
                        PrayManager.Instance.prayPlayersDic[showPlayItem.id].remainTime = 60 * 60;
                        
                    }

                    // Runs only if every update above succeeded.
                    PrayManager.Instance.UpdatePrayData();
                }
                catch (System.Exception)
                {
                }

            }

        }

        startPrayButton.isEnabled = true;
        // Closes the popup view itself, the same call that Close makes.
        PopupLayer.Instance.ClosePopupModelView();
    }

    private void Close()
    {
        PopupLayer.Instance.ClosePopupModelView();
    }    
}
