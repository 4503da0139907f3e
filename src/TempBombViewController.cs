/*
 * Fills the bomb store grid and then syncs the player's prayer friends with the game server. Start
 * creates one BombView1 cell per bomb in the bomb table and registers each cell in
 * PrayManager.bombView1List. It then calls InitBombViewData, which shows a loading mask and builds
 * a friend list: the fixed "MK" NPC first, followed by Facebook friends, unlocked monsters, or
 * nothing extra, depending on the cooperator ID and the Facebook login state. AddPlatform merges
 * that list into PrayManager.prayPlayersDic and sends request 10003. When that reply has ret 1,
 * request 10004 is sent, and its reply fills in per-friend data and the four cell timers before
 * the loading mask is closed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using msg;
using msg.from;
using msg.to;
using DeJson;

/// <summary>
/// 这个脚本的实现思路：
/// 1.从bombtable中获取表了和寺庙有关的信息
/// 2.根据信息实例化一个寺庙的预设体
/// </summary>
public class TempBombViewController : MonoBehaviour 
{

	#region 寺庙和信仰共有的属性
	/// <summary>
	/// Table that receives every bomb cell; Start sets repositionNow after the last cell is added.
	/// </summary>
	public UITable grid;
	public UILabel testLabel;

	//菩萨观音的Gameobject
	public GameObject guanyin;
	#endregion
	/// <summary>
	/// Error dialog inside the loading-mask popup, prepared with the localized cannot-connect title
	/// and text each time InitBombViewData runs.
	/// </summary>
	SimpleDialog connectFailSimpleDialog;

	#region 定义链接FB服务器的变量
	/// <summary>
	/// Stored by InitBombViewData and read only in SelectPrayInfoCallBack, which runs after two
	/// server round trips, to decide whether to open the friend selection view.
	/// </summary>
	private bool isBtClick;
	#endregion
	void Start()
	{
		
		// Cells are created in whatever order the dictionary enumerates its keys, and each key is
		// looked up again through GetBombByID.
		BombTable bombTable = Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable) as BombTable;
		Dictionary<int, Bomb> bombDictionary = bombTable.GetAllBombs();
		foreach(int key in bombDictionary.Keys)
		{
			Bomb bomb = bombTable.GetBombByID (key);
			CreateBombStoreCell(bomb);
		}
		// Every cell was placed at local origin, so the table is asked to lay its children out
		// again on its next update.
		grid.repositionNow = true;
		// Runs after the loop so that bombView1List already holds the cells that
		// SelectPrayInfoCallBack later indexes from 0 to 3.
		InitBombViewData();
	}

	/// <summary>
	/// Destroys the whole GameObject this controller sits on, together with its children, including
	/// the created cells.
	/// </summary>
	void DelegateOldContent()
	{
		Destroy(this.gameObject);
	}

	#region 定义一个类
	/// <summary>
	/// These nested classes mirror the JSON shape
	/// {"data":[{"id","name","picture":{"data":{"url"}}}]} so that DeJson can map it; their field
	/// names must match the JSON keys.
	/// </summary>
	private class FacbookFriend_
	{
		//记录FB返回的Json数据
		public FacebookFriendData[]data;
	}
	private class FacebookFriendData{
		//记录id和名字
		public string id;
		public string name;
		public FacebookFriendPic picture;
	}
	private class FacebookFriendPic{
		public FacebookFriendUrl data;
	}
	private class FacebookFriendUrl{
		//记录url
		public string url;
	}
	#endregion
	#region 初始化普通数据
	/// <summary>
	/// Pass BtClick as true to open the friend selection view once the server data has arrived;
	/// Start calls this with false.
	/// </summary>
	public void InitBombViewData(bool BtClick = false)
	{
		isBtClick = BtClick;
		// The loading-and-mask prefab is shown as a modal popup; SelectPrayInfoCallBack, or the
		// maintenance branch of AddPlatform, is what closes it.
		GameObject tempObj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.LoadingAndMask)) as GameObject;
		UICamera uiCamera = NGUITools.FindInParents<UICamera> (base.gameObject);
		PopupLayer.Instance.PopupModelView(uiCamera,tempObj.transform);
		connectFailSimpleDialog = tempObj.GetComponent<LoadingAndMask>().simpleDialog.GetComponent<SimpleDialog>();
		connectFailSimpleDialog.SetContent(TextLocalization.GetText("UI_Genaric_Title_Error_String"),TextLocalization.GetText("UI_Genaric_Desc_Cant_Connect_String"));
		// Cooperator IDs "3" and "7" build the friend list from monsters; every other ID goes
		// through Facebook.
		if(ServerManager.cooperatorID == "3" || ServerManager.cooperatorID == "7")
			InitTrex();
		else
			InitFacebook();

	}

	#region 创建一个寺庙的按钮的方法
	/// <summary>
	/// Creates one store cell for a bomb, adds it to the shared view list, and initializes it with
	/// this controller.
	/// </summary>
	private void CreateBombStoreCell(Bomb bomb)
	{
		GameObject cell = Instantiate(Resources.Load(Const.templeCellPath + Const.BombStoreCellName)) as GameObject;
		// Reparenting keeps the world transform, so scale and local position are reset afterwards
		// to sit the cell cleanly inside the table.
		cell.transform.parent = grid.transform;
		cell.transform.localScale = new Vector3(1,1,1);
		cell.transform.localPosition = new Vector3(0,0,0);
		BombView1 bombview = cell.GetComponent<BombView1>();
		PrayManager.Instance.bombView1List.Add(bombview);
		bombview.InitDefaultView(bomb,this);
	}
	#endregion

	public void InitFacebook()
	{
		OutLog.Instance.Log("^^^^^^^^^^^^^FB.isloggein^^^^^^^^^^^^^^^^^^" + FB.IsLoggedIn + "end^^^^^^^^^^^^^");
		if(FB.IsLoggedIn)
		{
			// Graph API path that asks for the friends of the logged-in user with only their id,
			// name and picture fields.
			string fqlQuery = "me/friends?fields=id,name,picture";
			OutLog.Instance.Log("^^^^^^^^^^^^^^^^^InitFacebookfqlQuery信息^^^^^^^^^^^^^^^^^^:" + fqlQuery);
			FB.API ( fqlQuery, HttpMethod.GET, GetFriendsCallback );
		}
		else
		{
			// Without a Facebook login, only the NPC is reported, under user id "trex" with type
			// "trex".
			List<PrayPlayer> tempPrayPlayers = new List<PrayPlayer>();
			
			tempPrayPlayers.Add(GetPrayPlayerOfNPC());
			
			AddPlatform(tempPrayPlayers, "appstore", "trex", "trex");
		}
	}

	/// <summary>
	/// On success, turns the Facebook friend JSON into PrayPlayers placed after the NPC and reports
	/// them under the Facebook user id; on error, shows a modal dialog whose close loads the
	/// WorldMap scene.
	/// </summary>
	public void GetFriendsCallback(FBResult result)
	{
		OutLog.Instance.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^^result^^^^^^^^^^^^^^^^^^^^^:" + result.Text + "end^^^^^^^^^^^^^^^^^");
		OutLog.Instance.Log("^^^^^^^^^^^^^^^^^^^^^^^^^result.error^^^^^^^^^^^^:" +result.Error + "end^^^^^^^^^^^^^^");
		if (result.Error == null) {
			Deserializer d = new Deserializer();
			FacbookFriend_ temFri = d.Deserialize<FacbookFriend_>(result.Text);
			List<PrayPlayer> tempPrayPlayers = new List<PrayPlayer>();

			tempPrayPlayers.Add(GetPrayPlayerOfNPC());

			// Each friend's picture URL is read from the nested picture.data.url object.
			for (int i=0; i<temFri.data.Length; i++) {
				PrayPlayer temFriend = new PrayPlayer();
				temFriend.id = temFri.data[i].id;
				temFriend.name = temFri.data[i].name;
				temFriend.picUrl = temFri.data[i].picture.data.url;
				tempPrayPlayers.Add(temFriend);
			}
			AddPlatform(tempPrayPlayers,"appstore",FB.UserId,"facebook");
			
		} else {

			GameObject dialogObject = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.SimpleDialogName)) as GameObject;
			UICamera uiCamera = NGUITools.FindInParents<UICamera> (gameObject);
			PopupLayer.Instance.PopupModelView (uiCamera, dialogObject.transform);
			SimpleDialog dialog = dialogObject.GetComponent<SimpleDialog> ();
			dialog.closeDialogViewDelegate = BackToWorldMap;
			dialog.SetContent ("CONNECTION FAILURE","Cannot connect to Facebook. Please check your network and try again.");

		}
	}
	private void BackToWorldMap()
	{
		Application.LoadLevel ("WorldMap");
	}
    #endregion

	/// <summary>
	/// Adds every hero or transform monster whose UnlocksAtMap is strictly below maxUnlockMapLevel;
	/// for example, with a max of 5, a monster unlocking at 4 is included and one unlocking at 5 is
	/// not.
	/// </summary>
	private void InitTrex()
	{
		Dictionary<int,Monster> tempMonsterList = (Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable) as MonsterTable).GetAllMonster();
		int maxUnlockMapLevel = (Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable).maxUnlockMapLevel;
		List<PrayPlayer> tempPrayPlayers = new List<PrayPlayer>();
		
		tempPrayPlayers.Add(GetPrayPlayerOfNPC());
		
		foreach (Monster tempMst in tempMonsterList.Values) {
			if(tempMst.monsterType == MonsterType.HeroMonster
			   || tempMst.monsterType == MonsterType.TransformMonster
			   ){
				if(tempMst.UnlocksAtMap < maxUnlockMapLevel)
				{
					PrayPlayer temFriend = new PrayPlayer();
					// Monster entries use the monster ID as their id, the localized name, and a
					// sprite name in picUrl rather than a web address.
					temFriend.id = tempMst.monsterID.ToString();
					temFriend.name = TextLocalization.GetText(tempMst.name);
					temFriend.picUrl = tempMst.spriteName;
					tempPrayPlayers.Add(temFriend);	
				}
			}
		}
		AddPlatform(tempPrayPlayers,"appstore","trex","trex");
		
	}

	//得到信仰系统的NPC
	private PrayPlayer GetPrayPlayerOfNPC()
	{
		// The NPC always has the fixed id "MK" and is the first entry of every list sent to
		// AddPlatform.
		PrayPlayer npcPrayPlalyer =new PrayPlayer();
		npcPrayPlalyer.id = "MK";
		npcPrayPlalyer.name = "MK";
		npcPrayPlalyer.picUrl = "hero-img21a";
		return npcPrayPlalyer;
	}

	//完成将朋友数据传到服务器的功能
	private void AddPlatform(List<PrayPlayer> tempPrayPlayerList,string coop,string userID,string userType)
	{
		//在字典中对不在好友列表中的好友进行标记
		foreach(PrayPlayer tempPrayPlayer in PrayManager.Instance.prayPlayersDic.Values)
		{
			// All known players are first marked 0, and the loop below marks 1 on every id in the
			// new list, so flag 0 afterwards means the player was not in this list; no entries are
			// removed from the dictionary.
			tempPrayPlayer.flag = 0;
		}
		int index = 0;
		// The message array is sized to the list count, and index fills each slot once, in list
		// order.
		AddPlatformFromMsg addPlatformFromMsg = new AddPlatformFromMsg(tempPrayPlayerList.Count);
		foreach(PrayPlayer tempPrayPlayer in tempPrayPlayerList)
		{
			// A repeated id only sets the flag on the existing entry instead of adding it again,
			// but it still takes its own slot in the message.
			if(PrayManager.Instance.prayPlayersDic.ContainsKey(tempPrayPlayer.id))
				PrayManager.Instance.prayPlayersDic[tempPrayPlayer.id].flag = 1;
			else
			{
				PrayPlayer tempPrayPlayer2 = new PrayPlayer();
				tempPrayPlayer2.id = tempPrayPlayer.id;
				tempPrayPlayer2.name = tempPrayPlayer.name;
				tempPrayPlayer2.picUrl = tempPrayPlayer.picUrl;
				tempPrayPlayer2.flag = 1;
                
				PrayManager.Instance.prayPlayersDic.Add(tempPrayPlayer2.id,tempPrayPlayer2);
			}
			addPlatformFromMsg.user_friend_ids[index] = new AddPlatformFromMsgUserFriendIds();
			addPlatformFromMsg.user_friend_ids[index].friend_id = tempPrayPlayer.id;
			addPlatformFromMsg.user_friend_ids[index].friend_name = tempPrayPlayer.name;
			index ++;
		}
		// Only the Normal status sends request 10003; Maintenance closes the loading popup and
		// shows an error dialog, and any other status takes neither branch.
		if(ServerManager.serverStatus == ServerStatus.Normal)
		{
			//向网站发起请求
			addPlatformFromMsg.coop = coop;
			addPlatformFromMsg.user_id = userID;
			addPlatformFromMsg.user_type = userType;
			
			string addPlatformFromMsgJsonData = Serializer.Serialize(addPlatformFromMsg);
			
			Debug.Log("-----------------addPlatformFromMsg Serializer Serialize is addPlatformFromMsgJsonData is:" + addPlatformFromMsgJsonData + "------------");
			ServerManager.Instance.GET(10003,addPlatformFromMsgJsonData,AddPlatformFromMsgCallback);
		}
		else if(ServerManager.serverStatus == ServerStatus.Maintenance)
		{
			PopupLayer.Instance.ClosePopupModelView();

			GameObject proObj = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.SimpleDialogName)) as GameObject;
			UICamera uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
			PopupLayer.Instance.PopupModelView(uiCamera,proObj.transform);
			SimpleDialog sDialog = proObj.GetComponent<SimpleDialog>();
			sDialog.closeDialogViewDelegate = PopupLayer.Instance.CloseAllModelViews;
			sDialog.SetContent(TextLocalization.GetText("UI_Genaric_Title_Error_String"),TextLocalization.GetText("UI_Genaric_Title_Error_String"));
		}
		
	}
	//发送添加好友等信息后得到服务器返回的json数据
	private void AddPlatformFromMsgCallback(string status,string text)
	{
		// A null status with non-empty text is handled as a reply; in any other case this method
		// does nothing, including closing the loading popup.
		if(status == null && text != string.Empty)
		{
			Debug.Log("-------------------AddPlatformFromMsgCallback text is: " + text + "----------------------");
			Deserializer d = new Deserializer();
			AddPlatformToMsg addPlatformToMsg = d.Deserialize<AddPlatformToMsg>(text);
			
			//我们进一步要发送查询的的请求
			if(addPlatformToMsg.data.ret == 1)
			{
				// A ret of 1 triggers request 10004 with a newly constructed SelectPrayFromMsg and
				// no fields set by this code.
				SelectPrayFromMsg selectPrayFromMsg = new SelectPrayFromMsg();
				
				string selectPrayFromMsgJsonData = Serializer.Serialize(selectPrayFromMsg);
				ServerManager.Instance.GET(10004,selectPrayFromMsgJsonData,SelectPrayInfoCallBack);
			}
		}
	}
	
	//得到选择信仰信息之后的回掉函数
	private void SelectPrayInfoCallBack(string status,string text)
	{
		// Applies the 10004 reply to the shared prayer state, then closes the loading popup and
		// shows the first-visit tip.
		if(status == null && text != string.Empty)
		{
			Debug.Log("---------------------------SelectPrayInfoCallBack text is: " + text + "--------------------");

			//执行到这代表用户开始进入游戏玩
			Notification.CancelByType(5);
			
			List<PrayPlayer> used = new List<PrayPlayer>();
			List<PrayPlayer> notUse = new List<PrayPlayer>();
			List<PrayPlayer> notAdd = new List<PrayPlayer>();
			List<PrayPlayer> lockList = new List<PrayPlayer>();
			Dictionary<string,object> json = null;
            SelectPrayToMsg selectPrayToMsg = null;
			// A reply that fails to deserialize becomes null, which takes the else branch and
			// zeroes all four cell timers.
			try
			{
				Deserializer d = new Deserializer();
				selectPrayToMsg = d.Deserialize<SelectPrayToMsg>(text);
			}
			catch(Exception)
			{
				selectPrayToMsg = null;
			}

            if (selectPrayToMsg != null)
            {
				try
				{
	                // Known ids get their name, type, bomb type, use status and timer overwritten;
	                // unknown ids are added only when use_status is 1 or Facebook is not logged
	                // in, with the placeholder picUrl "ReplacementPrayPlayer".
	                foreach (SelectPrayDataFriends tempPrayPlayer in selectPrayToMsg.data.friends)
	                {
	                    if (PrayManager.Instance.prayPlayersDic.ContainsKey(tempPrayPlayer.friend_id)) 
						{
	                        PrayManager.Instance.prayPlayersDic[tempPrayPlayer.friend_id].id = tempPrayPlayer.friend_id;
	                        PrayManager.Instance.prayPlayersDic[tempPrayPlayer.friend_id].name = tempPrayPlayer.friend_name;
	                        PrayManager.Instance.prayPlayersDic[tempPrayPlayer.friend_id].friend_type = tempPrayPlayer.friend_type;
	                        PrayManager.Instance.prayPlayersDic[tempPrayPlayer.friend_id].bomb_type = tempPrayPlayer.bomb_type;
	                        PrayManager.Instance.prayPlayersDic[tempPrayPlayer.friend_id].use_status = tempPrayPlayer.use_status;
	                        PrayManager.Instance.prayPlayersDic[tempPrayPlayer.friend_id].remainTime = tempPrayPlayer.timers;
						}
	                    else
	                    {
							if (tempPrayPlayer.use_status == 1 || ! FB.IsLoggedIn)
							{
								PrayPlayer tempPrayPlayer2 = new PrayPlayer();
								tempPrayPlayer2.id = tempPrayPlayer.friend_id;
								tempPrayPlayer2.name = tempPrayPlayer.friend_name;
								tempPrayPlayer2.picUrl = "ReplacementPrayPlayer";
								tempPrayPlayer2.friend_type = tempPrayPlayer.friend_type;
								tempPrayPlayer2.bomb_type = tempPrayPlayer.bomb_type;
								tempPrayPlayer2.use_status = tempPrayPlayer.use_status;
								tempPrayPlayer2.remainTime = tempPrayPlayer.timers;
								PrayManager.Instance.prayPlayersDic.Add(tempPrayPlayer2.id,tempPrayPlayer2);
							}
	                    }
	                }
					// Cells 0 to 3 take bomb_type1 to bomb_type4 in creation order; any exception
					// in this block is swallowed and skips every update after it.
					PrayManager.Instance.bombView1List[0].remainTime = selectPrayToMsg.data.praying_times.bomb_type1;
					PrayManager.Instance.bombView1List[1].remainTime = selectPrayToMsg.data.praying_times.bomb_type2;
					PrayManager.Instance.bombView1List[2].remainTime = selectPrayToMsg.data.praying_times.bomb_type3;
					PrayManager.Instance.bombView1List[3].remainTime = selectPrayToMsg.data.praying_times.bomb_type4;
				}
				catch(Exception){

				}
            }
			else
			{
				PrayManager.Instance.bombView1List[0].remainTime = 0;
				PrayManager.Instance.bombView1List[1].remainTime = 0;
				PrayManager.Instance.bombView1List[2].remainTime = 0;
				PrayManager.Instance.bombView1List[3].remainTime = 0;
			}

            // PrayManager refreshes from the updated dictionary before the loading popup is
            // closed.
            PrayManager.Instance.UpdatePrayData();

            //最关键的消失读取菊花的代码
            PopupLayer.Instance.ClosePopupModelView();
			// Opens the friend selection view through BombView1's static viewCs.
			if(isBtClick)
				BombView1.viewCs.OpenSelectFriendsView();
			
			// PlayerPrefs.GetInt returns 0 for a missing key, so the tutorial tip appears only on
			// the first entry and is then recorded as shown.
			if (PlayerPrefs.GetInt("IsFirstEnterTemple") == 0)
			{
				StandaloneView.CreateStandAloneDialog (null, TextLocalization.GetText("Tuto_BombPraying_Tips_Action"));
				PlayerPrefs.SetInt("IsFirstEnterTemple", 1);
			}
		}
	}
	
}
