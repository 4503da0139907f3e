/*
 * Labels each entry with a quantity and a type name taken from the gacha table, one table row per
 * label in order. Start fills the labels once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PossableReward : MonoBehaviour
{
	public List<UILabel> labels;
	
	public PossableReward ()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{
		
		InitPossableReward ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void InitPossableReward ()
	{
		GatchaTable gatchaTable = (GatchaTable)Configurations.Instance.GetTabelByTabelType (ConfigType.GatchaTable);
		List<GatchaTemplate> gatchaList = gatchaTable.gatchaDatas;
		// The table must have at least labels.Count rows.
		for (int i = 0; i < labels.Count; i++) {
			GatchaTemplate data = gatchaList [i];
			string labelMessage = null;
			// Coin and Bomb get an "s" when qty isn't 1, so "3 Coins" but "1 Coin". Other types
			// keep their plain name, such as "2 Gems".
			if (data.gatchaType == GatchaType.Coin || data.gatchaType == GatchaType.Bomb) {
				if (data.qty == 1) {
					labelMessage = string.Format ("{0} {1}", data.qty, data.gatchaType.ToString ());
				} else {
					labelMessage = string.Format ("{0} {1}", data.qty, (data.gatchaType.ToString () + "s"));
				}
			} else {
				labelMessage = string.Format ("{0} {1}", data.qty, data.gatchaType.ToString ());
			}
			
			
			labels [i].text = labelMessage;
		}
	}
}
