/*
 * Runs a gem-paid lucky draw. A draw button reserves one or five pulls, and a device shake then
 * charges the gems and picks random gatcha templates from the configured table. After a delay the
 * results are shown in a popup. ClickButton moves status into a wait state and records a baseline
 * acceleration, and Update watches for a shake only in those states. GetReward spends the gems,
 * fills gatchaList and starts the coroutine that calls ShowReward, then resets the selection
 * state. So gatchaList, selectNum, status and hadShake are shared between steps, and a draw only
 * happens after a button press has armed it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BallotViewController : MonoBehaviour
{
	/// <summary>
	/// Templates drawn by the last successful GetReward call. It is cleared before each draw and
	/// read by ShowReward, whose prefab choice depends on its count being 1 or 5.
	/// </summary>
	private List<GatchaTemplate> gatchaList = new List<GatchaTemplate>();
	public Animation animation;
	public Transform qiantong;
	public GameObject shakeSprite;
	public BoxCollider collider;
	public GameObject testShakeButton;
	public BallotViewStatus status;
	public GameObject contentView;
	public GameObject contentView5;
	public BallotReward reward;
	private GatchaTable gatchaTable;

	/// <summary>
	/// Set true once a shake is handled, so Update starts only one DelayToShakeTong per armed draw;
	/// cleared when a draw button arms a new one.
	/// </summary>
	private bool hadShake = false;
	/// <summary>
	/// Acceleration magnitude captured when a draw is armed; Update compares live readings against
	/// it rather than against a fixed value.
	/// </summary>
	private float begainMagnitude;
	public GameObject checkedOutlineMark;
	public Transform shake1;
	public Transform shake5;
	/// <summary>
	/// Set to "shake" or "tap" just before GetReward runs, and reported as start_type in the
	/// single-draw analytics event.
	/// </summary>
	private string tapOrShake = string.Empty;
	public float qiantongAnimationTime = 1.0f;
	public float qianDalyTime = 1.0f;
	private int selectNum = 0;			// 保存选中“Ｎ连抽”时，抽的张数

	// Use this for initialization
	void Start ()
	{
		status = BallotViewStatus.Normal;
		// The gatcha table is fetched here because GetReward draws from it on every successful
		// shake.
		gatchaTable = (GatchaTable)Configurations.Instance.GetTabelByTabelType(ConfigType.GatchaTable);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (status == BallotViewStatus.WaitShake1 || status == BallotViewStatus.WaitShake5) {
			// A shake is a change of more than 0.8 in acceleration magnitude from the armed
			// baseline. For example, baseline 1.0 and a reading of 1.9 differ by 0.9 and trigger;
			// a reading of 1.5 does not.
			if (Math.Abs (Input.acceleration.magnitude - begainMagnitude) > 0.8f && !hadShake) {
				hadShake = true;
				StartCoroutine (DelayToShakeTong ());
			}
		}
	}
	
	//点击翻牌按钮和金钱购买按钮
	public void ClickButton (GameObject button)
	{
		if (button.name == "Shake1") {
			if (status == BallotViewStatus.Normal
				|| status == BallotViewStatus.WaitShake1
				|| status == BallotViewStatus.WaitShake5) {
				// Only checks the 20-gem price here. The gems are taken later, in GetReward, when
				// the shake arrives, and the balance is checked again there.
				if (TempleData.Instance.IsEnoughResource (StoreType.Gem, 20)) {
					status = BallotViewStatus.WaitShake1;
					selectNum = 1;
					hadShake = false;
					checkedOutlineMark.gameObject.SetActive (true);						// true
					checkedOutlineMark.transform.position = shake1.position; 			// setPoint
					shakeSprite.SetActive (true);										// true
					testShakeButton.SetActive (true);									// true - test
					begainMagnitude = Input.acceleration.magnitude;						// record
				} else {
					UICamera myUICamera = NGUITools.FindInParents<UICamera> (gameObject);
					StoreManager.Instance.ShowDialog (myUICamera, null, StoreDialogMgr.StoreTabEnum.Gem);
				}
			}
			
		} else if (button.name == "Shake5") {
			if (status == BallotViewStatus.Normal
				|| status == BallotViewStatus.WaitShake1
				|| status == BallotViewStatus.WaitShake5) {
				// Same arming as Shake1 but for five pulls at 80 gems. Pressing either button
				// while already armed re-arms with the new choice and a fresh baseline.
				if (TempleData.Instance.IsEnoughResource (StoreType.Gem, 80)) {
					status = BallotViewStatus.WaitShake5;
					selectNum = 5;
					hadShake = false;
					checkedOutlineMark.gameObject.SetActive (true);
					checkedOutlineMark.transform.position = shake5.position;
					shakeSprite.SetActive (true);
					testShakeButton.SetActive (true);
					begainMagnitude = Input.acceleration.magnitude;
				} else { 	// 金钱不足


					// Without the gems for five pulls, a pending single-pull selection is
					// cancelled before the store opens; Shake1's shortfall branch has no such
					// step.
					if (status == BallotViewStatus.WaitShake1) {
						status = BallotViewStatus.Normal;
						selectNum = 0;
						checkedOutlineMark.SetActive (false);
						hadShake = true;
						shakeSprite.SetActive (false);
						testShakeButton.SetActive (false);
					}

					UICamera myUICamera = NGUITools.FindInParents<UICamera> (gameObject);
					StoreManager.Instance.ShowDialog (myUICamera, null, StoreDialogMgr.StoreTabEnum.Gem);
				}
			}
		} else if (button.name == "OK") {
			// Hides both result views and returns to Normal, so the draw buttons accept input
			// again.
			status = BallotViewStatus.Normal;
			contentView.SetActive (false);
			contentView5.SetActive (false);
		} else if (button.name == "PossibleReards") {
			if (status == BallotViewStatus.Normal) {
			}
		} else if (button.name == "Close") {
			PopupLayer.Instance.ClosePopupModelView ();
		}
	}
	
	/// <summary>
	/// Runs GetReward within the first frame and then yields once; the reward logic does not wait
	/// for the yield.
	/// </summary>
	private IEnumerator DelayToShakeTong ()
	{
		tapOrShake = "shake";
		GetReward ();
		yield return 0;
	}
	
	private void Tap ()
	{
		tapOrShake = "tap";
		GetReward ();
	}
	
	/// <summary>
	/// Charges and draws for whatever selectNum was armed. A successful charge fills gatchaList,
	/// starts the delayed reveal and logs an analytics event; a failed charge opens the
	/// not-enough-gems dialog. With selectNum 0 neither branch runs. In every case the tail resets
	/// the selection, so status is Normal again before the reveal coroutine fires.
	/// </summary>
	private void GetReward ()
	{
		// 一次抽取
		if (selectNum == 1) {

			int costGem = 20;  //1次20个钻石
			// CostResource decides and deducts in one call; the list is cleared only after it
			// succeeds.
			if (TempleData.Instance.CostResource (StoreType.Gem, costGem)) {
				status = BallotViewStatus.ShowReward;
				gatchaList.Clear ();
				GatchaTemplate gatcha = gatchaTable.RandomGetGatcha ();
				gatchaList.Add (gatcha);
			
				// Re-baselines acceleration after the shake that triggered this draw.
				begainMagnitude = Input.acceleration.magnitude;
				StartCoroutine (StopTongAnimationShowQian ());
				collider.enabled = true;
				animation.Play ("idle");

				try {
					Dictionary<string, string> argsDic = new Dictionary<string, string> ();

					argsDic.Add ("st1", "ECO");
					argsDic.Add ("st2", "HC_SINK");
					// st3 marks the player PAYER when GetCostGems is above zero, and NONPAYER at
					// zero or below.
					argsDic.Add ("st3", 
					            (TempleData.Instance.GetCostGems () <= 0)
						? "NONPAYER" : "PAYER");
					LevelConfigTable levelConfigTable 
						= (LevelConfigTable)Configurations.Instance.GetTabelByTabelType (ConfigType.LevelConfig);
					argsDic.Add ("l", levelConfigTable.maxUnlockMapLevel.ToString ());
					argsDic.Add ("v", costGem.ToString ());

					// The data field is a JSON string built by concatenation, so tapOrShake must
					// not contain quote characters.
					string data = "{\"eco_type\":\"GotCha_1\",\"start_type\":\"" + tapOrShake + "\"}";
					argsDic.Add ("data", data);
					string eventName = string.Format ("GotCha_1");

					KontagentBinding.customEvent (eventName, argsDic);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
				}
				
			} else {
				PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
			}

		} else if (selectNum == 5) {						// 五次抽取
			
			// 钻石足够， 开始抽取
			int costGem = 80; // 5次80个钻石
			if (TempleData.Instance.CostResource (StoreType.Gem, costGem)) {
				status = BallotViewStatus.ShowReward;
				gatchaList.Clear ();
				// Each of the five pulls calls RandomGetGatcha independently; nothing here rejects
				// repeated templates.
				for (int i = 0; i < 5; i++) {
					
					GatchaTemplate gatcha = gatchaTable.RandomGetGatcha ();
					gatchaList.Add (gatcha);
					
				}
				
				begainMagnitude = Input.acceleration.magnitude;
				StartCoroutine (StopTongAnimationShowQian ());
				collider.enabled = true;
				animation.Play ("idle");

				try {
					Dictionary<string, string> argsDic = new Dictionary<string, string> ();

					argsDic.Add ("st1", "ECO");
					argsDic.Add ("st2", "HC_SINK");

					argsDic.Add ("st3", 
						(TempleData.Instance.GetCostGems () <= 0)
						? "NONPAYER" : "PAYER");
					LevelConfigTable levelConfigTable 
						= (LevelConfigTable)Configurations.Instance.GetTabelByTabelType (ConfigType.LevelConfig);
					argsDic.Add ("l", levelConfigTable.maxUnlockMapLevel.ToString ());
					argsDic.Add ("v", costGem.ToString ());
					
					string data = "{\"eco_type\":\"GotCha_5\"}";
					argsDic.Add ("data", data);
					string eventName = string.Format ("GotCha_5");

					KontagentBinding.customEvent (eventName, argsDic);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
				}
			} else {
				PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
			}
		}
		
		// 清空原来抽取次数
		status = BallotViewStatus.Normal;
		selectNum = 0;
		checkedOutlineMark.SetActive (false);
		// hadShake true keeps Update from starting another draw until a button re-arms.
		hadShake = true;
		shakeSprite.SetActive (false);
		testShakeButton.SetActive (false);
	}
	
	/// <summary>
	/// Waits qiantongAnimationTime seconds (1 by default) while the "idle" animation plays, then
	/// reveals the drawn templates.
	/// </summary>
	private IEnumerator StopTongAnimationShowQian ()
	{
		yield return new WaitForSeconds (qiantongAnimationTime);
		ShowReward ();
		yield return new WaitForSeconds (0.2f);
	}
	
	void StopQianTongAnimation ()
	{
		OutLog.Instance.Log ("StopQianTongAnimation" + Time.time);
	}
	
	/// <summary>
	/// Picks the one-card or five-card result prefab by gatchaList's count and instantiates it from
	/// Resources. It hands the prefab the drawn list and shows it as a modal popup, then disables
	/// the collider that GetReward enabled.
	/// </summary>
	private void ShowReward ()
	{
		status = BallotViewStatus.Normal;
		
		LuckDrawContentView luckDrawContentView = null;
		string prefabName = null;
		if (gatchaList.Count == 1) {
			prefabName = Const.Reward1Name;
		} else if (gatchaList.Count == 5) {
			prefabName = Const.Reward5Name;
		}

		OutLog.Instance.Log ("prefabName" + prefabName);
		GameObject obj = (Instantiate (Resources.Load (Const.MonetizationPath + prefabName))) as GameObject;
		luckDrawContentView = obj.GetComponent<LuckDrawContentView> ();
		luckDrawContentView.InitLuckDetial (gatchaList);
		OutLog.Instance.Log ("ShowReward" + Time.time);
		PopupLayer.Instance.PopupModelView (NGUITools.FindInParents<UICamera> (gameObject), obj.transform, true);
		collider.enabled = false;
	}
	
	/// <summary>
	/// Opens the store popup on its Gem tab and reports an IAP click event named after this class.
	/// </summary>
	private void ShowGemsNotEnoughView ()
	{
		
		GameObject obj = (GameObject)Instantiate (Resources.Load (Const.StorePath + Const.StoreViewName));
		PopupLayer.Instance.PopupModelView (NGUITools.FindInParents<UICamera> (gameObject), obj.transform, true);
		StoreView view = obj.GetComponent<StoreView> ();
		view.ChangeToStore (StoreType.Gem);

		try {
			Dictionary<string, string> argsDic = new Dictionary<string, string> ();
			argsDic.Add ("st1", "IAP");
			argsDic.Add ("st2", "IAP_ADD_CURRENCY_CLICKED");

			KontagentBinding.customEvent (this.GetType ().Name, argsDic);
		} catch (Exception e) {
			Debug.Log (e.ToString ());
		}
	}
}
/// <summary>
/// ClickButton accepts the draw buttons only in Normal, WaitShake1 or WaitShake5, and Update reacts
/// to shakes only in the two wait states.
/// </summary>
public enum BallotViewStatus
{
	Normal = 0,
	WaitShake1,
	WaitShake5,
	ShowReward,
	FingerDown
}
