/*
 * Connects the friends panel to the game server. It polls for friend invitations about every five
 * seconds and turns each one into a message with an accept/decline callback. Button clicks are
 * routed to save, invite, mail and friend-list requests. Start must cache the panel objects and
 * player info first, since every request uses baseInfo.playerUUID. Server callbacks receive a
 * status string that is null on success, with the response text alongside.
 */
using UnityEngine;
using LitJson;

public class NetPanelControoler : MonoBehaviour
{
	private MessageController messageController;
	private ServerManager serverManager;
	private PlayerBaseInfo baseInfo;
	
	private UILabel inviteeLabel;
	
	private FriendListController friendListController;
	
	
	/// <summary>
	/// Time of the last invitation poll; Update compares against it to space requests more than
	/// five seconds apart.
	/// </summary>
	private float lastCheckTime;
	// Use this for initialization
	void Start ()
	{
		GameObject obj = GameObject.Find ("Friends");
		// Creates the Friends panel only if the scene lacks one, parenting it under Anchor at unit
		// scale with an x offset of 10.
		if (obj == null) {
			obj = (GameObject)Instantiate (Resources.Load ("Profabs/Friends"));
			obj.transform.parent = GameObject.Find ("Anchor").transform;
			obj.transform.localScale = new Vector3 (1, 1, 1);
			obj.transform.localPosition = new Vector3 (10, 0, 0);
		}
		
		friendListController = obj.GetComponent<FriendListController> ();
		
		// These lookups need MessagePanel and InviteeLabel to exist in the scene, since
		// GameObject.Find returns null otherwise.
		messageController = GameObject.Find ("MessagePanel").GetComponent<MessageController> ();
		serverManager = ServerManager.Instance;
		baseInfo = NetPlayer.Instance.GetPlayerBaseInfo ();
		
		inviteeLabel = GameObject.Find ("InviteeLabel").GetComponent<UILabel> ();
		
		this.lastCheckTime = Time.time;
	}
	private void Update ()
	{
		// After a start at t=0, the first poll runs at the first frame past t=5, then the timer
		// resets to that frame's time.
		if ((Time.time - this.lastCheckTime) > 5.0f) {
			this.ReceiveInvitations ();
			this.lastCheckTime = Time.time;
		}
	}
	private void ReceiveInvitations ()
	{
		serverManager.GetInvitations (baseInfo.playerUUID, new ServerManager.ServerResponseDelegete (this.ReceiveInvitationDelegete));
	}
	
	private void buttonOnClick (GameObject button)
	{
		if (button.name.Equals ("PostButton")) {
			string cardInfo = "1,1,2,1,1,1,1,3,2,1";
			// Sends a fixed card string for the player and only logs the server response.
			serverManager.POSTSaveCard (baseInfo.playerUUID, cardInfo, new ServerManager.ServerResponseDelegete (this.ShowServiceStatus));
		} else if (button.name.Equals ("AddButton")) {
			string playeruuid = baseInfo.playerUUID;
			// The invitee is whatever text the label holds when AddButton is clicked.
			string inviteeName = inviteeLabel.text;
			OutLog.Instance.Log ("inviteeName:" + inviteeName);
			serverManager.POSTinvite (playeruuid, inviteeName, new ServerManager.ServerResponseDelegete (this.AddFriendDelegete));
		} else if (button.name.Equals ("MailButton")) {
			messageController.ShowMessage ();
		} else if (button.name.Equals ("RefreshButton")) {
			string uuid = baseInfo.playerUUID;
			serverManager.GetFriendList (uuid, new ServerManager.ServerResponseDelegete (this.GetFriendListDelegete));
		}
	}
	
	private void GetFriendListDelegete (string status, string text)
	{
		// A null status means success; the friend list is rebuilt only if text is also non-null.
		if (null == status) {
			OutLog.Instance.Log ("status:OK," + "text:" + text);
			if (null != text) {
				this.InitFriendList (text);
			}
		} else {
			OutLog.Instance.Log ("status:" + status + "," + "text:" + text);
		}
		
	}
	
	private void InitFriendList (string jsonData)
	{
		friendListController.InitFriendList (jsonData);
	}
	
	private void AddFriendDelegete (string status, string text)
	{
		if (null == status) {
			OutLog.Instance.Log ("status:OK," + "text:" + text);
		} else {
			OutLog.Instance.Log ("status:" + status + "," + "text:" + text);
		}
	}
	
	private void ShowServiceStatus (string status, string text)
	{
		
		if (null == status) {
			OutLog.Instance.Log ("status:OK," + "text:" + text);
		} else {
			OutLog.Instance.Log ("status:" + status + "," + "text:" + text);
		}
	}
	
	private void ReceiveInvitationDelegete (string status, string text)
	{
		
		if (null == status) {
			// Expects text to be a JSON array; each element becomes one InvitationMessage, and an
			// empty array adds nothing.
			JsonData item = JsonMapper.ToObject (text);
			Debug.Log (item.IsArray + "     " + item.Count);
			
			for (int i = 0; i < item.Count; i++) {
				InvitationMessage im = new InvitationMessage ();
				im.title = "Add your as friend";
				im.contants = item [i] ["inviter_nickname"] + " inviter your!";
				// Concatenating with string.Empty turns each JsonData value into its string form.
				im.id = item [i] ["id"] + string.Empty;
				im.inviter_udid = item [i] ["inviter_udid"] + string.Empty;
				im.invitee_udid = item [i] ["invitee_udid"] + string.Empty;
				im.inviter_nickname = item [i] ["inviter_nickname"] + string.Empty;
				im.invitee_nickname = item [i] ["invitee_nickname"] + string.Empty;
				// The player's accept or decline choice on this message comes back through
				// ActionInvitationDelegate.
				im.ms_delegate = ActionInvitationDelegate;
				
				
				messageController.AddMessage (im);
			}
		} else {
			OutLog.Instance.Log ("status:" + status + "," + "text:" + text);
		}
	}
	
	private void ActionInvitationDelegate (Message message, MessageStatus status)
	{
		InvitationMessage inviMessage = (InvitationMessage)message;
		Debug.Log (inviMessage.contants + status);
		// Maps the player's choice to the server reply: 1 for MessageStatus.OK, -1 for any other
		// status.
		int reply = 0;
		if (status == MessageStatus.OK) {
			reply = 1;
		} else {
			reply = -1;
		}
		
		serverManager.POSTDisposeInvite (inviMessage.id, 
                                         inviMessage.invitee_udid, 
                                         reply, 
                                         ShowServiceStatus);
		
	}
}
