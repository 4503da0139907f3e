using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list of players to pick from (to raid, or to pray with): each cell shows one player, and a
/// click on a cell hands that player to selectDelegate.
/// </summary>
public class FriendViewController : MonoBehaviour
{
	public delegate void SelectFriendDelegate(NetFriend friend);

	public List<FriendListCell> friendCellList;
	public SelectFriendDelegate selectDelegate;

	private FriendTypeEnume friendType;

	public FriendTypeEnume FriendType
	{
		get { return friendType; }
	}

	/// <summary>
	/// Cells past the end of the list are hidden.
	/// </summary>
	public void InitFriendView(List<NetFriend> friendList, FriendTypeEnume type)
	{
		friendType = type;
		for (int i = 0; i < friendCellList.Count; i++)
		{
			FriendListCell cell = friendCellList[i];
			cell.SetFriendViewController(this);
			cell.gameObject.SetActive(i < friendList.Count);
			if (i < friendList.Count)
			{
				cell.SetPlayerData(friendList[i]);
			}
		}
	}

	public void ClickNetFriend(NetFriend friend)
	{
		if (selectDelegate != null)
		{
			selectDelegate(friend);
		}
	}
}
