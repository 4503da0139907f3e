/*
 * Keeps at most one child TempItemButton highlighted. Start caches the child buttons, ItemOnPress
 * highlights the pressed one and clears the rest, and ItemButtonRelease restores the highlight
 * from the button name stored in TempleData.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleButtonComtroller : MonoBehaviour {

	private List<TempItemButton> templeButtonList = new List<TempItemButton>();
	// Use this for initialization
	void Start () {
		Link ();
	}
	
	void Link() {
		templeButtonList.Clear();
		// Only buttons present when Link runs are cached; buttons added later are ignored until
		// Link runs again.
		TempItemButton[] templeButtons = GetComponentsInChildren<TempItemButton>();
		foreach (TempItemButton tempButton in templeButtons) {
			templeButtonList.Add(tempButton);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void ItemOnPress(GameObject button) {
		OutLog.Instance.Log("ItemOnPress");
		TempItemButton ib = button.GetComponent<TempItemButton>();
		foreach (TempItemButton item in templeButtonList) {
			if (item == ib) {
				item.IsHightLight(true);
			}else{
				item.IsHightLight(false);
			}
		}
	}

	void ItemButtonRelease() {
		string name = TempleData.Instance.lastButtonName;

		foreach (TempItemButton item in templeButtonList) {
			if (item.name.Equals(name)) {
				item.IsHightLight(true);
			}else{
				item.IsHightLight(false);
			}
		}
	}
}
