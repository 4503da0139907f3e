/*
 * Forwards game analytics to the TalkingData SDK through one singleton component. Every reporting
 * method does nothing inside the Unity editor. Outside the editor, it acts only when the platform
 * parsed in InitDataAnalysis is TALKINGDATA, so until that call the platform stays NO and all
 * reports are dropped. InitDataAnalysis opens the SDK session, pausing ends it, resuming reopens
 * it and quitting ends it again. Gameplay code such as EnergyManager and EnergyRefillDialog calls
 * the On... methods, which pass values straight to the SDK or pack them into small dictionaries
 * for custom events.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DataAnalysisManager : MonoBehaviour {

	static private DataAnalysisManager _instance;

	public static DataAnalysisManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// Created lazily through SingletonParent on first access.
				_instance = SingletonParent.Instance.CreateSingleton(typeof(DataAnalysisManager)) as DataAnalysisManager;
			}
			return _instance;
		}
	}

	private DataAnalysisData mDataAnalysisData;

	/// <summary>
	/// Stays NO until InitDataAnalysis parses a platform name, and this default is what turns every
	/// report into a no-op before initialisation.
	/// </summary>
	private DataAnalysisPlatformEnum mDataAnalysisPlatform = DataAnalysisPlatformEnum.NO;

	//----------------------------------------------------------

	private bool _is_push_update = false;

	private bool isEditor = false;

	void Awake()
	{
		// Only fills the slot while it is still empty, so an instance that claimed the singleton
		// earlier is kept.
		if (_instance == null)
		{
			_instance = this;
		}
		
		isEditor = Application.isEditor;

		Debug.Log("DataAnalysis Awake = " + Time.frameCount);
	}

	void Start()
	{
		if (!Application.isEditor)
        {
        }
	}

	void Update()
	{
		if (!Application.isEditor)
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
			}
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (pause)
			{
				// Pausing ends the analytics session; the resume branch below starts it again.
				if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
				{
					_is_push_update = false;
					TalkingDataGA.OnEnd();
				}

			}
			else
			{
				if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
				{
					// Resume reopens the session with the stored app ID and the plain channelId,
					// without the "_Old" suffix InitDataAnalysis may add. The platform check also
					// guarantees mDataAnalysisData is set, because the platform only becomes
					// TALKINGDATA after InitDataAnalysis stores the data.
					TalkingDataGA.OnStart(mDataAnalysisData.appId, mDataAnalysisData.channelId);
					_is_push_update = true;
				}

            }
		}
	}

	void OnApplicationQuit()
	{
		if (Application.isEditor)
		{
		}
		else
		{
			// Quitting closes the session the same way pausing does.
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				_is_push_update = false;
				TalkingDataGA.OnEnd();
			}
		}
	}

	/// <summary>
	/// 初始化分析組件函數
	/// </summary>
	public void InitDataAnalysis(DataAnalysisData data)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			mDataAnalysisData = data;
			// Enum.Parse is case-sensitive here and throws if data.platform is null or names no
			// DataAnalysisPlatformEnum member. In that case the platform keeps its previous value,
			// although the data object has already been stored above.
			mDataAnalysisPlatform = (DataAnalysisPlatformEnum)System.Enum.Parse(typeof(DataAnalysisPlatformEnum), data.platform);

			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string channelID = mDataAnalysisData.channelId;
				// Builds in the FirstUpdate run state report under a separate channel, so channel
				// "abc" becomes "abc_Old". The stored channelId itself is left unchanged.
				if (GameVersionManager.Instance.verState == GameVersionManager.RunStateEnum.FirstUpdate)
				{
					channelID += "_Old";
				}
				TalkingDataGA.OnStart(mDataAnalysisData.appId, channelID);
				_is_push_update = true;
			}

        }
	}

	/// <summary>
	/// 初始化帳號分析
	/// </summary>
	public void InitAccount(string gameVersion)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// The account is keyed by UUID.getUUID(), and SetAccountLevel relies on getting
				// the same ID back to reach this account. The game version is recorded as the
				// server name.
				TDGAAccount talkingDataGAAccount = TDGAAccount.SetAccount(UUID.getUUID());
				talkingDataGAAccount.SetAccountType(AccountType.ANONYMOUS);
				talkingDataGAAccount.SetGameServer(gameVersion);
			}  
		}
	}

    /// <summary>
    /// 更新等級
    /// </summary>
    /// <param name="level"></param>
    public void SetAccountLevel(int level)
    {
        if (Application.isEditor)
        {
        }
        else
        {
            if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
            {
                // Looks the account up again by the same UUID as InitAccount rather than keeping a
                // reference, then records the level.
                TDGAAccount talkingDataGAAccount = TDGAAccount.SetAccount(UUID.getUUID());
                talkingDataGAAccount.SetLevel(level);
            }
        }
    }
	/// <summary>
	/// 金钱交易请求
	/// </summary>
	/// <param name="orderId"></param>
	/// <param name="iapId"></param>
	/// <param name="currencyAmount"></param>
	/// <param name="currencyType"></param>
	/// <param name="virtualCurrencyAmount"></param>
	/// <param name="paymentType"></param>
	public void OnCurrencyChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// OnCurrencyChargeSuccess passes on only the orderId, so both calls for one
				// purchase must use the same ID.
				TDGAVirtualCurrency.OnChargeRequest(orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
			}
		}
	}

	/// <summary>
	/// 金钱交易成功
	/// </summary>
	/// <param name="orderId"></param>
	public void OnCurrencyChargeSuccess(string orderId)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAVirtualCurrency.OnChargeSuccess(orderId);
			}
		}
	}

	/// <summary>
	/// 金钱奖励通知
	/// </summary>
	/// <param name="virtualCurrencyAmount"></param>
	/// <param name="reason"></param>
	public void OnCurrencyReward(double virtualCurrencyAmount, string reason)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAVirtualCurrency.OnReward(virtualCurrencyAmount, reason);
			}
		}
	}

	/// <summary>
	/// 物品购买通知
	/// </summary>
	/// <param name="item"></param>
	/// <param name="itemNumber"></param>
	/// <param name="priceInVirtualCurrency"></param>
	public void OnItemPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// EnergyRefillDialog calls this with the item "Energy", the number of missing
				// energy points and EnergyManager.price.
				TDGAItem.OnPurchase(item, itemNumber, priceInVirtualCurrency);
			}
		}
	}

	/// <summary>
	/// 物品使用通知
	/// </summary>
	/// <param name="item"></param>
	/// <param name="itemNumber"></param>
	public void OnItemUse(string item, int itemNumber)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAItem.OnUse(item, itemNumber);
			}
		}
	}

	/// <summary>
	/// 玩家自定义事件
	/// </summary>
	/// <param name="actionId"></param>
	/// <param name="eventData"></param>
	public void OnCustomEvent(string actionId, Dictionary<string, object> eventData)    
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// ToString on a string returns the same string, so a null actionId throws
				// NullReferenceException here. eventData goes to the SDK as given.
				TalkingDataGA.OnEvent(actionId.ToString(), eventData);
			}
		}
	}

	/// <summary>
	/// 玩家自定义事件
	/// </summary>
	/// <param name="actionId"></param>
	/// <param name="eventDataKey"></param>
	/// <param name="eventDataValue"></param>
	public void OnCustomEvent(string actionId, string eventDataKey, object eventDataValue)    
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = actionId.ToString();
				// Wraps the single key/value pair in a fresh dictionary so callers need not build
				// one. A null eventDataKey makes Add throw ArgumentNullException.
				Dictionary<string, object> temp = new Dictionary<string, object>();
				
				temp.Add(eventDataKey, eventDataValue);
				TalkingDataGA.OnEvent(eventID, temp);
			}
		}
	}

	/// <summary>
	///開始新手教學
	/// </summary>
	/// <param name="stepId"></param>
	public void OnTutorialStepStart(string stepId)
	{
		// IDs longer than 32 characters keep only their last 32, so a 40-character ID loses its
		// first 8. A null stepId throws on Length.
		if (stepId.Length > 32)
		{
			stepId = stepId.Substring(stepId.Length - 32);
			Debug.LogWarning ("stepID Length Over 32");
		}

		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
			}
		}
	}
	/// <summary>
	/// 完成新手教学
	/// </summary>
	/// <param name="stepId"></param>
	public void OnTutorialStepFinish(string stepId)
	{
		// Same 32-character tail truncation as OnTutorialStepStart.
		if (stepId.Length > 32)
		{
			stepId = stepId.Substring(stepId.Length - 32);
			Debug.LogWarning ("stepID Length Over 32");
		}
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// The truncated step ID serves as the event ID and is also sent under the "stepId"
				// key.
				string eventID = stepId;
				Dictionary<string, object> temp = new Dictionary<string, object>();
				
				temp.Add("stepId",stepId);
				TalkingDataGA.OnEvent(eventID, temp);
			}
		}
	}

	/// <summary>
	/// 失败新手教学
	/// </summary>
	/// <param name="stepId"></param>
	/// <param name="reason"></param>
	public void OnTutorialStepFail(string stepId, string reason)
	{
		// Same 32-character tail truncation as OnTutorialStepStart.
		if (stepId.Length > 32)
		{
			stepId = stepId.Substring(stepId.Length - 32);
			Debug.LogWarning ("stepID Length Over 32");
		}
		
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
			}
		}
	}

	/// <summary>
	/// Sends the energy backward event.
	/// </summary>
	public void OnEnergyBackward(int seconds)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = "EnergyBackward";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				// EnergyManager calls this only when its overshoot num22 is below -10, so "Time"
				// then holds a negative number of seconds.
				temp.Add("Time", seconds);
				TalkingDataGA.OnEvent(eventID, temp);
			}
		}
	}

	/// <summary>
	/// Sets the on DB reset.
	/// </summary>
	public void OnDbReset(string tableName = "_Unknown")
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = "DbReset";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				// Callers that give no table name are reported as "_Unknown".
				temp.Add("Table", tableName);
				TalkingDataGA.OnEvent(eventID, temp); 
			}	
		}
	}

	public void OnUpgradeSkill(int skillId, int level)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = "UpgradeSkill";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				// ID and level are joined into one value, so skill 12 at level 3 is sent as
				// "12_3". OnCraftEquipment and OnEvolveAlly use the same pattern with the star
				// count.
				temp.Add("SkillId", skillId + "_" + level);
				TalkingDataGA.OnEvent(eventID, temp);
			}	
		}
	}

	public void OnCraftEquipment(int equipmentId, int star)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = "CraftEquipment";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				temp.Add("EquipmentId", equipmentId + "_" + star);
				TalkingDataGA.OnEvent(eventID, temp);
			}	
		}
	}

	public void OnEvolveAlly(int allyId, int star)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = "EvolveAlly";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				temp.Add("AllyId", allyId + "_" + star);
				TalkingDataGA.OnEvent(eventID, temp);
			}	
		}
	}

	public void OnCollectCoin(int coinQuantity)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				string eventID = "CollectCoin";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				temp.Add("Coin", coinQuantity);
				TalkingDataGA.OnEvent(eventID, temp);
			}	
		}
	}

	/// <summary>
	/// 关卡开始通知
	/// </summary>
	public void OnMissionBegin(int missionId, int modeId)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// The mission name pads missionId to at least two digits: mission 5 in mode 1
				// becomes "Map_05_1" and mission 123 becomes "Map_123_1". OnMissionCompleted and
				// OnMissionFailed build the same name from the same inputs, so the three calls
				// describe one mission.
				TDGAMission.OnBegin("Map_" + missionId.ToString("D2") + "_" + modeId.ToString());
			}
		}
	}
	
	/// <summary>
	/// 关卡完成通知
	/// </summary>
	public void OnMissionCompleted(int missionId, int modeId)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAMission.OnCompleted("Map_" + missionId.ToString("D2") + "_" + modeId.ToString());
			}
		}
	}
	
	/// <summary>
	/// 关卡失败通知
	/// </summary>
	public void OnMissionFailed(int missionId, int modeId, int wave)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// The failure reason is the wave number, so wave 3 gives "Wave_3".
				TDGAMission.OnFailed("Map_" + missionId.ToString("D2") + "_" + modeId.ToString(), "Wave_" + wave.ToString());
			}
		}
	}

	/// <summary>
	/// 二次下载开始
	/// </summary>
	public void OnBundleDownloadBegin(int version)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// Version 7 gives "BundleDownload_07". The begin, completed and failed calls must
				// receive the same version to share one mission name.
				TDGAMission.OnBegin("BundleDownload_" + version.ToString("D2"));
			}
		}
	}

	/// <summary>
	/// 二次下载完成
	/// </summary>
	public void OnBundleDownloadCompleted(int version)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAMission.OnCompleted("BundleDownload_" + version.ToString("D2"));
			}
		}
	}

	/// <summary>
	/// 二次下载失败
	/// </summary>
	public void OnBundleDownloadFailed(int version, string reason)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAMission.OnFailed("BundleDownload_" + version.ToString("D2"), reason);
			}
		}
	}

	/// <summary>
	/// 二次解压开始
	/// </summary>
	public void OnBundleUnzipBegin(int version)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// Unzip progress is reported twice: as a mission named like "BundleUnzip_07" and
				// as a separate custom event with an "Unzip" entry.
				TDGAMission.OnBegin("BundleUnzip_" + version.ToString("D2"));
				string eventID = "BundleUnzipBegin";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				temp.Add("Unzip", "Begin");
				TalkingDataGA.OnEvent(eventID, temp);
			}
		}
	}

	/// <summary>
	///  二次解压完成
	/// </summary>
	public void OnBundleUnzipCompleted(int version)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				TDGAMission.OnCompleted("BundleUnzip_" + version.ToString("D2"));
				string eventID = "BundleUnzipCompleted";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				temp.Add("Unzip", "Completed");
				TalkingDataGA.OnEvent(eventID, temp);
			}
		}
	}

	/// <summary>
	/// 二次解压失败
	/// </summary>
	public void OnBundleUnzipFailed(int version, string reason)
	{
		if (Application.isEditor)
		{
		}
		else
		{
			if (mDataAnalysisPlatform == DataAnalysisPlatformEnum.TALKINGDATA)
			{
				// The failure reason goes both to the mission and, under the "Reason" key, to a
				// custom event.
				TDGAMission.OnFailed("BundleUnzip_" + version.ToString("D2"), reason);
				string eventID = "BundleUnzipCompleted";
				Dictionary<string, object> temp = new Dictionary<string, object>();
				temp.Add("Reason", reason);
				TalkingDataGA.OnEvent(eventID, temp);
			}
		}
	}
}
