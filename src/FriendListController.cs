/*
 * Lists the player's friends in a fixed set of cells, polls the server for friend invitations
 * every three seconds, and sends add-friend and refresh requests from buttons. Server replies come
 * back through callbacks as (status, text), where a null status means success and text holds JSON.
 * Each pending invitation becomes a message in the MessagePanel's MessageController, and answering
 * it posts accept or reject back to the server. Friend lists are parsed into friendDataDic keyed
 * by uuid, then copied into the cells in key enumeration order. A cell selection is passed on to
 * selectDelegate.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class FriendListController : MonoBehaviour
{
    /// <summary>
    /// Signature of the callback raised when a cell selects a friend.
    /// </summary>
    public delegate void SelectCell(NetFriend friend);

    public List<FriendListCell> friendCellList;
    private Dictionary<string, NetFriend> friendDataDic;
    public SelectCell selectDelegate;
    private UILabel inviteeLabel;


    MessageController messageController;

    /// <summary>
    /// Time of the last invitation poll, compared with Time.time in Update.
    /// </summary>
    float lastCheckTime;


    void Start()
    {
        // Start needs scene objects named MessagePanel and InviteeLabel.
        messageController = GameObject.Find("MessagePanel").GetComponent<MessageController>();
    
        friendDataDic = new Dictionary<string, NetFriend>();
        foreach (FriendListCell cell in friendCellList)
        {
            // Each cell gets a back reference so it can call Selected.
            cell.SetFriendListController(this);
        }
        inviteeLabel = GameObject.Find("InviteeLabel").GetComponent<UILabel>();

        lastCheckTime = Time.time;

    }


    void Update()
    {
        // Polls once per 3 seconds of game time. With the last check at 10.0, the next poll runs
        // on the first frame after 13.0.
        if (Time.time - lastCheckTime > 3f)
        {
            ReceiveInvitations();
            lastCheckTime = Time.time;
        }

    }

    private void ReceiveInvitations()
    {
        PlayerBaseInfo playerBase = NetPlayer.Instance.GetPlayerBaseInfo();
        ServerManager.Instance.GetInvitations(playerBase.playerUUID,
                                              ReceiveInvitationDelegete);
    }

    private void ReceiveInvitationDelegete(string status, string text)
    {
        // A null status is success, and text is then read as a JSON array of invitations.
        if (status == null)
        {
            OutLog.Instance.Log("status:OK,text:" + text);
            JsonData jsonarry = JsonMapper.ToObject(text);
            Debug.Log(jsonarry.IsArray+"     "+jsonarry.Count);
            for (int i = 0; i < jsonarry.Count; i++)
            {
                // Adding string.Empty turns the JSON value into a string. Only entries whose
                // result is "0" become messages, and the others are skipped.
                string result = jsonarry[i]["result"] + string.Empty;
                if (!result.Equals("0"))
                {
                    continue;
                }
                InvitationMessage message = new InvitationMessage();
                message.title = "Add your as friend";
                message.contants = jsonarry[i]["inviter_nickname"]+ " inviter your!";
                message.id = jsonarry[i]["id"] + string.Empty;
                message.inviter_udid = jsonarry[i]["inviter_udid"] + string.Empty;
                message.invitee_udid = jsonarry[i]["invitee_udid"] + string.Empty;
                message.inviter_nickname = jsonarry[i]["inviter_nickname"] + string.Empty;
                message.invitee_nickname = jsonarry[i]["invitee_nickname"] + string.Empty;
                // Answering the message calls back into ActionInvitationDelegate.
                message.ms_delegate = ActionInvitationDelegate;
                messageController.AddMessage(message);
            }

        }
        else
        {
            OutLog.Instance.Log("status:" + status + ",text:" + text);
        }

    }


    void ActionInvitationDelegate(Message message, MessageStatus status)
    {
        InvitationMessage invitionMessage = (InvitationMessage)message;
        Debug.Log(invitionMessage.contants+status);
        // OK is sent as 1 and any other status as -1.
        int statusC = 0;
        if (status == MessageStatus.OK)
        {
            statusC = 1;
        }
        else
        {
            statusC = -1;
        }
        ServerManager.Instance.POSTDisposeInvite(invitionMessage.id,
                                                 invitionMessage.invitee_udid,
                                                 statusC,
                                                 ShowServiceStatus);
    }

    public void InitFriendList(string jsonList)
    {
        JsonData jarray = JsonMapper.ToObject(jsonList);
        // Clearing first makes the new list replace the old one entirely. Both nickname and uuid
        // are set from friend_udid, and Add throws on a repeated friend_udid.
        friendDataDic.Clear();
        for (int i = 0; i < jarray.Count; i++)
        {
            NetFriend netFriend = new NetFriend();
            netFriend.nickname = jarray[i]["friend_udid"] + string.Empty;
            string uuid = jarray[i]["friend_udid"] + string.Empty;
            netFriend.uuid = uuid;
            friendDataDic.Add(uuid, netFriend);
        }
        RefreshList();
    }


    /// <summary>
    /// Keys are copied into a list so cells can be filled by index.
    /// </summary>
    private void RefreshList()
    {
        List<string> friendIDList = new List<string>();
        foreach (string uuid in friendDataDic.Keys)
        {
            friendIDList.Add(uuid);
        }
        for (int i = 0; i < friendIDList.Count; i++)
        {
            NetFriend netFriend = friendDataDic[friendIDList[i]];
            // Friends beyond the cell count are not shown. With 7 friends and 5 cells, all 5 cells
            // are filled.
            if (i < friendCellList.Count)
            {
                friendCellList[i].SetPlayerData(netFriend);
            }
        }
        // Cells left over are cleared. With 2 friends and 5 cells, cells 2 to 4 are cleared.
        if (friendIDList.Count < friendCellList.Count)
        {
            for (int i = friendIDList.Count; i < friendCellList.Count; i++)
            {
               friendCellList[i].ClearCell();
            }
        }
    }

    public void Selected(string uuid)
    {
        // The uuid must be a current key, or the indexer throws KeyNotFoundException.
        NetFriend netFriend = friendDataDic[uuid];
        if (selectDelegate != null)
        {
            selectDelegate(netFriend);
        }
    }


    /// <summary>
    /// Dispatches on the button object's name. AddButton sends an invite to the text shown in
    /// InviteeLabel, and RefreshButton requests the friend list and shows the message panel.
    /// </summary>
    void buttonOnClick(GameObject button)
    {
        if (button.name.Equals("AddButton"))
        {
            string invitor = NetPlayer.Instance.GetPlayerBaseInfo().playerUUID;
            string invitee = inviteeLabel.text;
            OutLog.Instance.Log("inviteeName:" + invitee);
            ServerManager.Instance.POSTinvite(invitor,
                                           invitee,
                                           AddFriendDelegete);
        }
        else if (button.name.Equals("RefreshButton"))
        {

            
            string playerUUID = NetPlayer.Instance.GetPlayerBaseInfo().playerUUID;
            ServerManager.Instance.GetFriendList(playerUUID, GetFriendListDelegete);

            messageController.ShowMessage();
                                              
        }

    }
    private void GetFriendListDelegete(string status, string text)
    {
        if (status == null)
        {
            OutLog.Instance.Log("status:OK,text:" + text);
            // A null text skips the rebuild, so the current cells stay as they are.
            if (text != null)
            {
                InitFriendList(text);
            }
            
        }
        else
        {
            OutLog.Instance.Log("status:" + status + ",text:" + text);
        }

    }

    void AddFriendDelegete(string status, string text)
    {
        if (status == null)
        {
            OutLog.Instance.Log("status:OK,text:" + text);
        }
        else
        {
            OutLog.Instance.Log("status:" + status + ",text:" + text);
        }

    }

    /// <summary>
    /// Only logs the outcome of answering an invitation.
    /// </summary>
    void ShowServiceStatus(string status, string text)
    {
        if (status == null)
        {
            OutLog.Instance.Log("status:OK,text:" + text);
        }
        else
        {
            OutLog.Instance.Log("status:" + status + ",text:" + text);
        }
    }
}

public class NetFriend
{
    public string nickname;
    public string uuid;
    public string cards;
    public int gems1;
    public int gems2;
    public int gems3;
}
