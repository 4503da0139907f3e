/*
 * Asks the server for daily-reward state on start and whenever a "CheckRewards" message is
 * broadcast, and caches each successful reply in PlayerPrefs. After a success it runs a
 * once-per-second countdown that shows the mark object once the reward can be claimed. After a
 * failure the last cached reply fills the reward table, last_time and login_day, but endTime stays
 * at the moment of the reply and no countdown starts. ShowRewardView opens the reward popup and
 * passes it endTime, login_day and isConnectServer, so the popup reflects whatever the latest
 * callback stored.
 */
using UnityEngine;
using System.Collections;
using DeJson;
using msg.to;
using msg.from;
using System;

public class DailyRewardManager : MonoBehaviour
{
	public GameObject mark;
	/// <summary>
	/// Set to true by the countdown once endTime has passed, which also ends that countdown's loop;
	/// each callback resets it to false.
	/// </summary>
	private bool isCanGet;
	
	/// <summary>
	/// Moment the reward becomes claimable: the reply time plus last_time seconds, or just the
	/// reply time when the request failed.
	/// </summary>
	private DateTime endTime;
	private TimeSpan remainTime = new TimeSpan(0);
	/// <summary>
	/// Seconds left until the next claim, as sent by the server.
	/// </summary>
	private int last_time;
	private int login_day;
	private int[][] allData;

	/// <summary>
	/// Set to true by any successful reply; a later failed reply does not clear it.
	/// </summary>
	private bool isConnectServer;

	// Use this for initialization
	void Start ()
	{
		Messenger.AddListener ("CheckRewards",new Callback (CheckRewards));
		CheckRewards();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener ("CheckRewards", new Callback(CheckRewards));
	}

	public void CheckRewards()
	{
		SelectDailyRewardFromMsg selectDailyRewardFromMsg = new SelectDailyRewardFromMsg ();
		selectDailyRewardFromMsg.coop = "appstore";
		string jsonData = Serializer.Serialize(selectDailyRewardFromMsg,false);
		// The reply arrives later in SelectDailyRewardCallback; until then every field keeps its
		// previous value.
		ServerManager.Instance.GET( 10001, jsonData, SelectDailyRewardCallback);
	}

	public void ShowRewardView()
	{
		GameObject rewardViewObj = Instantiate (Resources.Load (Const.WorldMapProfabsPath+Const.dailyRewardName)) as GameObject;
		
		UICamera uiCamera = NGUITools.FindInParents<UICamera> (this.gameObject);
		
		Transform viewTransform = rewardViewObj.transform;
		
		PopupLayer.Instance.PopupModelView (uiCamera, viewTransform, true);
		
		DailyRewardController dailyRewardController = rewardViewObj.GetComponent<DailyRewardController> ();

		//check connet with server
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			dailyRewardController.getButton.SetActive (false);
			dailyRewardController.connectServerFailTipsLabel.SetActive (true);
		}
		// Before the first reply this passes default values, for example a login_day of 0.
		dailyRewardController.InitDailyRewardPanel(endTime,login_day,isConnectServer);
	}


	/// <summary>
	/// A null status means success; any other status falls back to the cached reply. An exception
	/// is only logged, so fields set before the throw keep their new values.
	/// </summary>
	private void SelectDailyRewardCallback( string status, string text )
	{
		try {
			endTime = DateTime.Now;
			isCanGet = false;
			LevelConfigTable levelTable = Configurations.Instance.GetTabelByTabelType (ConfigType.LevelConfig) as LevelConfigTable;
			DailyRewardTable dailyRewardTable = (DailyRewardTable)Configurations.Instance.GetTabelByTabelType (ConfigType.DailyReward) as DailyRewardTable;
			if (status == null) {
				isConnectServer = true;
				// The raw reply is stored so that the failure branch can rebuild the same state
				// offline.
				PlayerPrefs.SetString ("SelectDailyRewardToMsg", text);
				Deserializer selectDailyRewardTableDeserializer = new Deserializer ();				
				SelectDailyRewardToMsg selectDailyRewardTable = selectDailyRewardTableDeserializer.Deserialize<SelectDailyRewardToMsg> (text);
				allData = selectDailyRewardTable.data.all_data;
				dailyRewardTable.SetAllDailyRewards(allData);
				last_time = selectDailyRewardTable.data.last_time;
				login_day = selectDailyRewardTable.data.login_day;

				Notification.CancelByType(3);
				// Any earlier type-3 notification is cancelled first, then a new one is scheduled
				// with last_time.
				Notification.AddNotificationByType(3, last_time);
				
				// Example: a reply at 12:00:00 with last_time 3600 gives an endTime of 13:00:00.
				endTime = endTime.AddSeconds (last_time);
				StartCoroutine (CalculateTime(endTime));
			}else{
				string json = PlayerPrefs.GetString("SelectDailyRewardToMsg");
				if(json != string.Empty)
				{
					Deserializer selectDailyRewardTableDeserializer = new Deserializer ();				
					SelectDailyRewardToMsg selectDailyRewardTable = selectDailyRewardTableDeserializer.Deserialize<SelectDailyRewardToMsg> (json);
					dailyRewardTable.SetAllDailyRewards(selectDailyRewardTable.data.all_data);
					last_time = selectDailyRewardTable.data.last_time;
					login_day = selectDailyRewardTable.data.login_day;
				}
			}
		} catch (Exception ex) {
			OutLog.Instance.Log( "SelectDailyRewardCallback---ex:" + ex );
		}
	}

	/// <summary>
	/// The parameter shadows the endTime field. On the first tick where the remaining time is zero
	/// or negative, the loop sets isCanGet, shows mark and exits, so mark stays visible.
	/// </summary>
	private IEnumerator CalculateTime(DateTime endTime)
	{
		while(!isCanGet)
		{
			remainTime = endTime.Subtract (DateTime.Now);
			if (remainTime.TotalSeconds <= 0) {
				isCanGet = true;
			}else{
				isCanGet = false;
			}
			mark.SetActive(isCanGet);

			yield return new WaitForSeconds(1);
		}
	}
}
