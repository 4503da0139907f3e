/*
 * Shows one friend in a pray-partner picker: the name, the avatar, and one of four status panels.
 * InitFiriendView picks the panel from the player's use_status. In the cooldown state it starts a
 * coroutine that, once a second, reads the remaining time from PrayManager's shared dictionary
 * until the time runs out. Selection and deselection go through the parent
 * SelectFriendsPrayViewCtl, which Start finds. Paying to clear the cooldown sends a server
 * request. On success it spends coins, zeroes the cooldown in both the shared entry and the local
 * player, and resets the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendView : MonoBehaviour
{
	/// <summary>
	/// Indexed by status: 0 normal, 1 selected, 2 in use, 3 cooldown. DisableAllStatusUI hides them
	/// all before one is shown.
	/// </summary>
	public GameObject[] allStatusUIs;
	public UILabel inUseStatusRemainTimeLabel;
	public UILabel cdStatusRemainTimeLabel;
	public UILabel cdStatusCostCoinLabel;
	public UIButton dischargePrayPlayerCDCallButton;
	public UILabel name;
	public UITexture picture;
	
	public UISprite icon;
	FriendViewStatus viewStatus;
	
	SelectFriendsPrayViewCtl selectFriendsView;
	
	PrayPlayer  player;
	
	public Texture defaultIcon;
	DateTime endTime;
	TimeSpan remainTimeTS;
	
	public FriendView ()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{
		name.enabled = true;
		selectFriendsView = NGUITools.FindInParents<SelectFriendsPrayViewCtl>(this.gameObject);
	}
	
	void DisableAllStatusUI ()
	{
		foreach (var i in allStatusUIs) {
			i.SetActive (false);
		}
	}
	
	IEnumerator ComputingRemainTime ()
	{
		DateTime tmpNow = DateTime.Now;
		// This first end time only seeds the loop check. Each pass rebuilds it from the current
		// shared remainTime, so later changes to that value are picked up.
		endTime = tmpNow.AddSeconds(PrayManager.Instance.prayPlayersDic [player.id].remainTime);
		
		remainTimeTS = endTime.Subtract(DateTime.Now); 
		while(remainTimeTS.TotalSeconds > 0){
			endTime = DateTime.Now.AddSeconds(PrayManager.Instance.prayPlayersDic [player.id].remainTime);
			remainTimeTS = endTime.Subtract(DateTime.Now); 
			// Stops early once the shared entry reports the friend free again, for example after
			// DischargePrayPlayerCDCallBack sets use_status to 0.
			if(PrayManager.Instance.prayPlayersDic [player.id].use_status == 0)
			{
				break;
			}
			if(player.use_status == 2)
			{
				// Counts whole seconds left, days included; 1 day 2 h 3 min 4 s gives 93784.
				int cdtime = remainTimeTS.Days * 24 * 60 * 60 + remainTimeTS.Hours * 60 * 60 + remainTimeTS.Minutes * 60 + remainTimeTS.Seconds;
				// Both branches write the time and the coin cost remainTime × 1000 / 3600, so 1800
				// gives 500. The else branch first switches to the cooldown panel if another panel
				// was showing.
				if(allStatusUIs[3].activeSelf )
				{
					this.cdStatusRemainTimeLabel.text = UISupport.GetTimeString(cdtime);
					//确保这个时候的解冻货币是最新的
					this.cdStatusCostCoinLabel.text = (PrayManager.Instance.prayPlayersDic [player.id].remainTime * 1000/3600).ToString();
				}
				else
				{
					DisableAllStatusUI();
					allStatusUIs[3].SetActive (true);
					
					this.cdStatusRemainTimeLabel.text = UISupport.GetTimeString(cdtime);
					this.cdStatusCostCoinLabel.text = (PrayManager.Instance.prayPlayersDic [player.id].remainTime * 1000/3600).ToString();
				}
			}
			
			yield return new WaitForSeconds (1.0f);
		}
		if(!allStatusUIs[1].activeSelf)//在他被选中之前计时结束，将他倍设为初始状态
		{
			viewStatus = FriendViewStatus.Normal;
			DisableAllStatusUI();
			allStatusUIs[0].SetActive (true);
			AudioManager.Instance.Play ("UI_HeroPage_SpeedUp",false,string.Empty,-1);
		}
	}
	
	public	void InitFiriendView (PrayPlayer player)
	{
		this.player = player;
		
		// Names longer than 7 characters are cut to 5 plus "..", so "abcdefghij" shows as
		// "abcde..".
		if(player.name.Length > 7)
		{
			name.text = player.name.Substring(0,5) + "..";
		}
		else
		{
			name.text = player.name;
		}
		
		// A picUrl longer than 30 characters is treated as an address and downloaded into picture.
		// A shorter one is used as a sprite name for icon.
		if (player.picUrl.Length > 30) {
			icon.enabled = false;
			picture.enabled = true;
			StartCoroutine(LoadPicture(player.picUrl));
		} else {
			icon.enabled = true;
			picture.enabled = false;
			
			icon.spriteName = player.picUrl;
		}




		// use_status 1 shows the in-use panel and 2 shows the cooldown panel with a live
		// countdown. Any other value shows the normal panel.
		if(player.use_status == 1)
		{
			viewStatus = FriendViewStatus.InUse;
			DisableAllStatusUI();
			allStatusUIs[2].SetActive (true);
		}
		else if(player.use_status == 2)
		{
			viewStatus = FriendViewStatus.CD;
			DisableAllStatusUI();
			allStatusUIs[3].SetActive (true);
			StartCoroutine(ComputingRemainTime());
		}
		else
		{
			DisableAllStatusUI();
			allStatusUIs[0].SetActive (true);
			viewStatus = FriendViewStatus.Normal;
		}
		
		
	}

	IEnumerator LoadPicture (string pictureUrl)
	{
		// GIF addresses are not downloaded, so the picture stays blank. On a download error the
		// texture is left unchanged.
		if (!(pictureUrl.EndsWith ("gif") || pictureUrl.EndsWith ("GIF"))) {
			WWW www = new WWW (pictureUrl);
			yield return www;
			if (www.error == null) {
				picture.mainTexture = www.texture;
			}
		}
	}
	
	public void SelectThisPlayer ()
	{
		// The parent decides whether the selection is accepted; the selected panel is shown only
		// when it returns true.
		if(selectFriendsView.SelectPlayer (player))
		{
			viewStatus = FriendViewStatus.Selected;
			DisableAllStatusUI();
			allStatusUIs[1].SetActive (true);
		}
	}
	
	void CancelPlayer ()
	{
		viewStatus = FriendViewStatus.Normal;
		DisableAllStatusUI();
		allStatusUIs[0].SetActive (true);
		selectFriendsView.DeselectPlayer(player);
	}
	
	//to modify global data
	void DischargeCD ()
	{
		// The coin check parses the cost shown on the label, so the label must hold a number
		// written by ComputingRemainTime.
		if(TempleData.Instance.IsEnoughResource(StoreType.Coin,int.Parse(this.cdStatusCostCoinLabel.text)))//scoin
		{
			
			// The button stays disabled until the end of the callback re-enables it, so a second
			// request can't be sent while one is pending.
			dischargePrayPlayerCDCallButton.isEnabled = false;
			
			msg.from.DischargePrayPlayerCDFromMsg discargeCDFromMsg = new msg.from.DischargePrayPlayerCDFromMsg();
			
			discargeCDFromMsg.friend_id = player.id;
			
			string msgContent = DeJson.Serializer.Serialize (discargeCDFromMsg, false);
			ServerManager.Instance.GET (10007, msgContent, DischargePrayPlayerCDCallBack);
		}
		else
		{
			PopupNotEnoughDialog.ShowDialog(ResourceType.Coin,null);
		}
	}
	
	void DischargePrayPlayerCDCallBack (string status, string text)
	{
		// A null status with a non-empty body counts as a reply. Otherwise only the button is
		// re-enabled.
		if (status == null && text != string.Empty) {
			DeJson.Deserializer deJsonToken = new DeJson.Deserializer ();
			msg.to.DischargePrayPlayerCDToMsg msgToObj = deJsonToken.Deserialize<msg.to.DischargePrayPlayerCDToMsg> (text);
			
			if (msgToObj.data.ret == 1) {
				
				try {
					// Coins are deducted locally using the amount in the reply. If that deduction
					// fails, the not-enough dialog for gems is shown instead.
					if (TempleData.Instance.CostResource(StoreType.Coin, msgToObj.data.gold))
					{
						// Clearing both the shared entry and the local player lets
						// ComputingRemainTime's loop exit on its next pass.
						PrayManager.Instance.prayPlayersDic [player.id].remainTime = 0;
						player.remainTime = 0;
						
						PrayManager.Instance.prayPlayersDic [player.id].use_status = 0;
						player.use_status = 0;
						
						viewStatus = FriendViewStatus.Normal;
						DisableAllStatusUI();
						allStatusUIs[0].SetActive (true);

						selectFriendsView.DeselectPlayer (player);
						AudioManager.Instance.Play ("UI_HeroPage_SpeedUp",false,string.Empty,-1);
						PrayManager.Instance.UpdatePrayData();

						 try {

						// Sends an analytics event for the coins spent. Any failure here is only
						// logged and does not undo the clearing above.
						Dictionary<string,string> argsDic = new Dictionary<string,string>();
						argsDic.Add("st1","ECO");
						argsDic.Add("st2","SC_SINK");
						argsDic.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER" : "PAYER");
						argsDic.Add("v", msgToObj.data.gold.ToString());
						LevelConfigTable levelTable = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
						argsDic.Add("l",levelTable.maxUnlockMapLevel.ToString());
						
						string data = "{\"eco_type\":\"ClearFriendCD\"}";
						argsDic.Add("data", data);
						string topicID = "ClearFriendCD";
			
							KontagentBinding.customEvent(topicID, argsDic);
						
						}
						catch(Exception e)
						{
							Debug.Log(e.ToString());
						}
					}
					else
					{
						PopupNotEnoughDialog.ShowDialog(ResourceType.Gem,null);
					}
				} catch (Exception) {
				}
			}
		}
			
		dischargePrayPlayerCDCallButton.isEnabled = true;
	}
}
