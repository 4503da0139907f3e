/*
 * Tracks the player's regenerating energy mainly through one timestamp: the moment energy will be
 * full again. LateUpdate compares that timestamp with the clock to derive the current count, the
 * seconds to the next point and the seconds to full, and fires onEnergyAdd when the count rises.
 * Spending, refilling and granting energy mostly move the timestamp, then save it with the owned
 * count through DataBaseManager. InitEnergyMgr must run first: it loads the Energy entry and
 * enables updates, and the methods that use that entry throw NullReferenceException before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnergyManager : MonoBehaviour 
{
    /// <summary>
    /// Key of the energy entry read from EnergyTable and saved through DataBaseManager.
    /// </summary>
    public static int id = 5001;

    private static EnergyManager ins;

	public bool isFull;		//體力已補滿
	public int num;			//剩餘體力數
	public int max;			//體力上限
	public int SecondsRemain;	//下次回復體力的剩餘時間 (s)
	public int SecondsRemainAll;	//體力全部回復的剩餘時間 (s)
	public int price;		//購入體力的價格 (鑽石)
	public int regen;		//回復一次體力的時間 (s)

    //體力增加的回呼函式
    public voidDelegate onEnergyAdd;

	//體力功能是否開啟
	private bool energyEnabled = false;

    private Energy energy;

    public static EnergyManager Instance
    {
        get
        {
            if (ins == null)
            {
               // Created on first access on its own GameObject, which survives scene loads.
               GameObject EnergyManager_OBJ = new GameObject("EnergyManager");
               DontDestroyOnLoad(EnergyManager_OBJ);
               ins = EnergyManager_OBJ.AddComponent<EnergyManager>();
            }

            return ins;
        }
    }

    /// <summary>
    /// Timestamps are kept as yyyyMMddHHmmss strings, so they have whole-second precision and carry
    /// no time zone. StringToDateTime reverses the format and throws FormatException on any other
    /// string.
    /// </summary>
    public static string DateTimeToString(System.DateTime dt)
    {
        return dt.ToString("yyyyMMddHHmmss");
    }

    public static System.DateTime StringToDateTime(string s)
    {
		return System.DateTime.ParseExact (s, "yyyyMMddHHmmss", null);
	}

	// Use this for initialization
	void Start () {                             //初始化

	}

	// Update is called once per frame
	void Update () {

	}

	public void AddAllEnergy()
	{
		System.DateTime d = StringToDateTime(energy.timestamp);
		// Moves the full-at time back by regen × max seconds (300 × 5 = 1500, for example), which
		// normally puts it at or before now so the next LateUpdate reports full. energy.own is
		// saved unchanged, and LateUpdate recalculates it.
		d = d.AddSeconds(energy.regen * -energy.max);

		energy.timestamp = DateTimeToString (d);
		DataBaseManager.instance.OpenDB();
		DataBaseManager.instance.SaveEnergyData(id, energy.own, energy.timestamp);
		DataBaseManager.instance.CloseDB();
	}

	void LateUpdate() 
	{
		if (!energyEnabled)                      //如果體力關著的話，不更新
		{
			return;
		}
        
        System.DateTime d = StringToDateTime(energy.timestamp);     //現在步數的時戳
       
		// A full-at time that has already passed means energy is full.
		if (d.CompareTo(System.DateTime.Now) <= 0)      // 過了一段時間
		{
			num = energy.max;
			SecondsRemain = 0;
			SecondsRemainAll = 0;
			isFull = true;
		}
		else
		{
			System.TimeSpan ts = d - System.DateTime.Now;
			// Seconds of energy regained so far are full capacity in seconds minus what is still
			// missing. With max 5, regen 300 and full-at 700 s from now, this gives 1500 − 700 =
			// 800, so num becomes 800 / 300 = 2.
			int num2 = (energy.max * energy.regen) - Mathf.CeilToInt((float)ts.TotalSeconds);
			// A negative value means the full-at time lies more than max × regen seconds ahead,
			// for example after the device clock moves backward. In that case the timer restarts
			// from empty at now + max × regen and the overshoot is reported.
			if (num2 < 0)
			{
                int num22 = num2;
				num2 = 0;
				d = System.DateTime.Now;
                d = d.AddSeconds(energy.regen * energy.max);
                energy.timestamp = DateTimeToString(d);
                energy.own = 0;


                // Any failure while gathering or sending this event is only logged and does not
                // stop the reset.
                try
                {
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add("st1", "MISC");
					dic.Add("st2", "ENERGY");
					// Payer status depends on whether any gems have been spent. "l" carries the
					// highest unlocked map level and "v" the negative overshoot in seconds.
					dic.Add("st3", TempleData.Instance.GetCostGems() <= 0 ? "NONPAYER":"PAYER");

					LevelConfigTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig) as LevelConfigTable;
					dic.Add("l", table.maxUnlockMapLevel.ToString());

					dic.Add("v", num22.ToString());
					string jsonString = "ENERGY_BACKWARD";
					KontagentBinding.customEvent(jsonString, dic);

                }
                catch(System.Exception e)
                {
                    Debug.Log(e.ToString());
                }

                // Only overshoots beyond 10 seconds also reach DataAnalysisManager.
                if (num22 < -10)
                {
                    DataAnalysisManager.Instance.OnEnergyBackward(num22);
                }

			}

			// Integer division drops the partly regenerated point, and a clamped num2 of 0 gives
			// 0.
			num = num2 / energy.regen;
			// Takes the ceiling of the remaining time minus one, modulo regen. With 700 s left and
			// regen 300, this gives 699 % 300 = 99 s to the next point.
			SecondsRemain = (Mathf.CeilToInt((float)ts.TotalSeconds) - 1) % energy.regen;
			// Adds one regen period for each missing point after the next one: with max 5 and num
			// 2, 99 + 300 × 2 = 699. This uses the max field copied in InitEnergyMgr, not
			// energy.max.
			SecondsRemainAll = SecondsRemain + (energy.regen * ((max - num) - 1));
			isFull = false;
		}
		// A rise above the stored count goes through EnergyAdd so onEnergyAdd fires. energy.own is
		// then set to num in every case, including when the count drops.
		if (num > energy.own)										//體力增加
		{
			EnergyAdd(num - energy.own);
		}
		energy.own = num;
	}

	//增加體力
	private void EnergyAdd(int addNum)
	{
		Debug.LogWarning("+++++++++++++++++++++++++++");
		// Caps the stored count at energy.max, so own 4 plus 3 with max 5 gives 5.
		energy.own = energy.own + addNum >= energy.max ? energy.max : energy.own + addNum;
		num = energy.own;
		isFull = energy.own == energy.max ? true : false;
		
		//派送訊息
		if (onEnergyAdd != null)
		{
			onEnergyAdd();
		}

	}

	public void Refill()
	{
		int energyAddNum = energy.max - energy.own;
		// A full-at time of now makes the next LateUpdate report full energy.
		energy.timestamp = DateTimeToString(System.DateTime.Now);
		energy.own = energy.max;

        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveEnergyData(id, energy.own, energy.timestamp);
        DataBaseManager.instance.CloseDB();

        Notification.CancelByType(6);
	}

	public void SetEnergy(int num)
	{
		System.DateTime d = StringToDateTime(energy.timestamp);
		// Each granted point moves the full-at time back by one regen period: 2 points at regen
		// 300 move it 600 s earlier. The count itself is updated by LateUpdate, and this parameter
		// hides the num field.
		d = d.AddSeconds(energy.regen * -num);
		Debug.LogWarning(energy.timestamp + "   *   " + DateTimeToString(d));
        energy.timestamp = DateTimeToString(d);
        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveEnergyData(id, energy.own, energy.timestamp);
        DataBaseManager.instance.CloseDB();

        Notification.CancelByType(6);
    }
		
	public bool EnergyUse()
	{
		Debug.LogWarning("Use - " + energy.own);
		//吃光存儲的體力前
		if (energy.own <= 0)
		{
			//存儲體力不足
			return false;
		}
		//吃之前滿格
		if (energy.own == energy.max)
		{
			
			// When energy is full, the stored full-at time may lie far in the past, so it restarts
			// from now. Otherwise adding one regen period below could leave it still in the past,
			// and the spent point would not register.
			energy.timestamp = DateTimeToString (System.DateTime.Now);
		}
		//吃體力
		energy.own --;
		//之後加體力
		System.DateTime d = StringToDateTime(energy.timestamp);
		// Spending one point pushes full-at one regen period later. For a full bar with max 5 and
		// regen 300, full-at becomes now + 300, so LateUpdate computes (1500 − 300) / 300 = 4.
		d = d.AddSeconds(energy.regen);
		energy.timestamp = DateTimeToString (d);

        DataBaseManager.instance.OpenDB();
        DataBaseManager.instance.SaveEnergyData(id, energy.own, energy.timestamp);
        DataBaseManager.instance.CloseDB();

        Notification.CancelByType(6);
        // Reschedules notification type 6 using SecondsRemainAll from the last LateUpdate, taken
        // before this spend, plus one regen period.
        Notification.AddNotificationByType(6, SecondsRemainAll + energy.regen);

		return true;
	}

	public void InitEnergyMgr()                  //接口初始化
	{
		// Enabling first lets LateUpdate start recalculating from the energy entry loaded below.
		energyEnabled = true;                    //開啟體力功能

		EnergyTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.EnergyTable) as EnergyTable;
		energy = table.GetEnergyByID(id);                                       //從設定表取得體力資料
		max = energy.max;                        //體力的上限
		price = energy.price;			         //體力補滿的單價
		regen = energy.regen;                    //回復一次體力的秒數

		//玩家第一次使用體力
		if (energy.timestamp == string.Empty)
		{
			// An empty timestamp marks a player who has never used energy, so they start full with
			// full-at set to now, and this is saved at once.
			energy.timestamp = EnergyManager.DateTimeToString(System.DateTime.Now);
			energy.own = energy.max;
			DataBaseManager.instance.OpenDB();
			DataBaseManager.instance.SaveEnergyData(id, energy.own, energy.timestamp);
			DataBaseManager.instance.CloseDB();
		}
		else
		{
            System.DateTime d = StringToDateTime(energy.timestamp);     //現在步數的時戳
			System.TimeSpan ts = d - System.DateTime.Now;
			if (d.CompareTo(System.DateTime.Now) <= 0)      // 過了一段時間
			{
				energy.own = energy.max;
			}
			else
			{
				// Same derivation as LateUpdate: full-at 700 s from now with max 5 and regen 300
				// gives own 2.
				int num2 = (energy.max * energy.regen) - Mathf.CeilToInt((float)ts.TotalSeconds);
				energy.own = num2 / energy.regen;
			}

		}
	}
	
	public int GetGemsNeed()
	{
		// Cost of the missing points: max 5, num 2 and price 10 give 30 gems. It reads the num
		// field that LateUpdate keeps current.
		return (max - num) * price;
	}

	public void ShowEnergyRefill(UICamera camera, bool isPlayerOpen)
    {
		// Nothing opens when energy is already full.
		if (num >= max)
		{
			return;
		}
        GameObject energyDetailPopup = Instantiate(Resources.Load(Const.EnergyPrefabPathName, typeof(GameObject))) as GameObject;
        EnergyRefillDialog energyRefillDlg = energyDetailPopup.GetComponent<EnergyRefillDialog>();
        // isPlayerOpen selects which localized description the dialog shows.
        energyRefillDlg.SetDlgState(isPlayerOpen);
        PopupLayer.Instance.PopupModelView(camera, energyDetailPopup.transform, true);
    }

	public int GetEnergyOwn()
	{
		return energy.own;
	}
}
