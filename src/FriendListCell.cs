/*
 * Shows a friend's nickname in a list cell and, when clicked, reports that friend to whichever
 * controller was given. If both controllers are set, the list controller takes priority.
 * SetPlayerData looks up the child label, so it must run before ClearCell.
 */
using UnityEngine;

public class FriendListCell : MonoBehaviour
{
	string friendUUID = string.Empty;
	NetFriend playerData;
	UILabel nickNameLabel;
	FriendListController friendListController;
	FriendViewController freindViewController;

	public FriendListCell ()
	{
	}

	public void SetFriendListController (FriendListController friendListController)
	{
		this.friendListController = friendListController;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}

	void GetLink ()
	{
		nickNameLabel = gameObject.GetComponentInChildren<UILabel> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetPlayerData (NetFriend player)
	{	
		// The label is looked up again on every call, which keeps this safe even if Start has not
		// run yet.
		GetLink ();
		
		this.friendUUID = player.uuid;
		this.playerData = player;
		SetName (player.nickname);
	   
	}

	public void SetFriendViewController (FriendViewController freindViewController)
	{
		this.freindViewController = freindViewController;
	}

	void SetName (string nickName)
	{
		nickNameLabel.text = nickName;
	}

	public void ClearCell ()
	{
		nickNameLabel.text = string.Empty;
		friendUUID = string.Empty;
	}

	void OnClick ()
	{
		OutLog.Instance.Log ("OnClick");
		// A new or cleared cell has an empty UUID, so clicks on it do nothing.
		if (friendUUID.Length > 0) {
			if (friendListController != null) {
				friendListController.Selected (friendUUID);
			} else if (freindViewController != null) {
				freindViewController.ClickNetFriend (playerData);
			}
		}
	}
}
