/*
 * Fills each child reward card from the matching gacha entry and logs an analytics event for gem
 * and coin rewards. It then reveals the cards one by one and finally shows the OK button and the
 * light. CloseView closes the popup through the shared popup layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LuckDrawContentView : MonoBehaviour
{
	public GameObject okButton;
	public GameObject light;
	
	GatchaRewardView[] rewardView;
	
	public LuckDrawContentView ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	
	void CloseView ()
	{
		PopupLayer.Instance.ClosePopupModelView ();
	}
	
	public void InitLuckDetial (List<GatchaTemplate> gatchaList)
	{
		// Cards are collected from child components in hierarchy order. gatchaList must have at
		// least as many entries as there are cards; extra entries are ignored.
		rewardView = GetComponentsInChildren<GatchaRewardView> ();
		
		for (int i = 0; i < rewardView.Length; i++) {
			rewardView [i].InitRewardView (gatchaList [i]);
			//add logic analytics
			if (gatchaList [i].gatchaType == GatchaType.Gems) {
				// Gem rewards are logged as HC_SOURCE. The st3 tag is PAYER once any gems have
				// been spent, otherwise NONPAYER. Errors while logging are caught, so they don't
				// stop the card setup.
				try {
					Dictionary<string,string> argsDic = new Dictionary<string,string> ();
					argsDic.Add ("st1", "ECO");
					argsDic.Add ("st2", "HC_SOURCE");
					argsDic.Add ("st3", TempleData.Instance.GetCostGems () <= 0 ? "NONPAYER" : "PAYER");
					LevelConfigTable levelTable = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType (ConfigType.LevelConfig);
					argsDic.Add ("l", levelTable.maxUnlockMapLevel.ToString ());
					argsDic.Add ("v", gatchaList [i].qty.ToString ());
					
					string data = "{\"eco_type\":\"GotCha_1\"}";
					argsDic.Add ("data", data);
					string topicID = "GotCha_1";
					
					KontagentBinding.customEvent (topicID, argsDic);
				
			
				
				} catch (System.Exception e) {
					Debug.Log (e.ToString ());
				}
				
			} else if (gatchaList [i].gatchaType == GatchaType.Coin) {
				// Coin rewards send the same event tagged SC_SOURCE, with v carrying the reward
				// quantity. Other reward types send nothing.
				try {
					Dictionary<string,string> argsDic = new Dictionary<string,string> ();
					argsDic.Add ("st1", "ECO");
					argsDic.Add ("st2", "SC_SOURCE");
					argsDic.Add ("st3", TempleData.Instance.GetCostGems () <= 0 ? "NONPAYER" : "PAYER");
					LevelConfigTable levelTable = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType (ConfigType.LevelConfig);
					argsDic.Add ("l", levelTable.maxUnlockMapLevel.ToString ());
					argsDic.Add ("v", gatchaList [i].qty.ToString ());
					
					string data = "{\"eco_type\":\"GotCha_1\"}";
					argsDic.Add ("data", data);
					string topicID = "GotCha_1";
					
					KontagentBinding.customEvent (topicID, argsDic);
				
			
				
				} catch (System.Exception e) {
					Debug.Log (e.ToString ());
				}
				
			}
			
			
		}
		StartCoroutine (PlayAnimation ());
	}
	
	IEnumerator PlayAnimation ()
	{
		// With n cards, the OK button appears after 1.5 + 0.5 × n seconds; three cards take 3.0 s.
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < rewardView.Length; i++) {
			rewardView [i].ShowCard ();
			yield return new WaitForSeconds (0.5f);
		}
		
		okButton.SetActive (true);
		light.SetActive (true);
	}
}
