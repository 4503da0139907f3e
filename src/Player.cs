/*
 * Singleton profile holding a name, avatar icon name and message. SavePlayerData writes all three
 * to PlayerPrefs under Const keys, then calls Broadcasting.
 */
using UnityEngine;

public class Player
{	
	public string name;
	public string avataIconName;
	public string message;
	
	public delegate void PlayerDataChangeDelegate();
	public PlayerDataChangeDelegate dataChange;
	
	private Player()
	{	
	}
	public static readonly Player instance = new Player();
		
	private void Broadcasting () 
	{
	}
	
	public void SavePlayerData()
	{
		PlayerPrefs.SetString(Const.PlayerName, name);
		PlayerPrefs.SetString(Const.PlayerAvatar, avataIconName);
		PlayerPrefs.SetString(Const.playerMessage,message);
		Broadcasting();
	}

}
