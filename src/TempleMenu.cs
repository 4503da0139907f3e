/*
 * Builds a temple menu from item templates and shows one content panel at a time. InitTempleMenu
 * creates an item per template, routes each item's click to ClickItem, and selects the first item.
 * SelectItem creates the chosen template's content prefab under contentParent and animates it in,
 * animating the previous panel out with a direction flag taken from comparing the two indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleMenu : MonoBehaviour {

	private List<TempleItemTemplate> itemDatas;
	public Transform contentParent;
	public UIGrid grid;
	
	public Transform itemParent;

	private TempleContentAnimation oldTempleCA;	
	/// <summary>
	/// -1 means nothing is selected, so the first SelectItem call always runs; reading
	/// CurrentTempleItem before then would throw on index -1.
	/// </summary>
	private int currentIndex = -1;

	private List<TempleItem> templeItemList = new List<TempleItem>();

	public TempleItem CurrentTempleItem{
		get {
			return templeItemList[currentIndex];
		}
	}

	public void InitTempleMenu(List<TempleItemTemplate> datas) {
		itemDatas = datas;
		int count = 0;
		templeItemList.Clear();
		foreach (TempleItemTemplate itemTemplate in datas) {
			InitItem(itemTemplate,count);
			count ++;		
		}
		grid.repositionNow = true;
		
		if (datas.Count>0) {
			SelectItem(0);
		}else{
			OutLog.Instance.LogError("datas cout <= 0");
		}
	}

	void InitItem(TempleItemTemplate itemTemplate,int index) {
		GameObject temp = Instantiate(Resources.Load(Const.TempleMenuPath + Const.TempItem)) as GameObject;
		Transform tempTransform = temp.transform;
		tempTransform.parent = itemParent;
		tempTransform.localPosition = new Vector3(0f,0f,0f);
		tempTransform.localScale = new Vector3(1f,1f,1f);
		
		TempleItem tempItem = temp.GetComponent<TempleItem>();
		tempItem.InitItemButton(itemTemplate);
		// itemIndex matches the item's list position, which ClickItem and RefreshItemButton rely
		// on to map a click to its template.
		tempItem.itemIndex = index;
		templeItemList.Add(tempItem);
		
		UIButtonMessage buttonMsg = temp.GetComponent<UIButtonMessage>();
		buttonMsg.target = gameObject;	
		buttonMsg.functionName = "ClickItem";
	}
	
	public int CurrentInex{
		get {return currentIndex;}
	}
	void Start () {
		
	}
	
	void Awake(){
	
	}
	// Update is called once per frame
	void Update () {
		
	}

	void ClickItem(GameObject item) {
		if (item.name == "Btn_Close") {
			CloseTemple();
			EventManager.Instance.dispatchEvent("Message_onExitTemple",null);
		}else{			
			TempleItem tempItem = item.GetComponent<TempleItem>();
			int index2 = tempItem.itemIndex;
			SelectItem(index2);
		}	
	}

	void RefreshItemButton( ) {
		foreach (TempleItem item in templeItemList) {
			if (item.itemIndex == currentIndex) {
				item.SelectedStatus(true);
			}else{
				item.SelectedStatus(false);
			}
		}
	}

	void SelectItem(int index) {
		if (currentIndex != index) {
			EventManager.Instance.dispatchEvent("Message_SelectTempleItem",itemDatas[index].itemName);
			// isLift is true when moving to a lower index, such as from 2 to 0, and both the old
			// and the new panel animations receive it.
			bool isLift = currentIndex > index;
			if (oldTempleCA!=null) {
				oldTempleCA.PlayAnimation(false,isLift);
			}
			OutLog.Instance.Log("SelectItem index:"+index);
			GameObject temp = Instantiate(Resources.Load(Const.TempleContantsProfabPath + itemDatas[index].ProfabName)) as GameObject;
			Transform tempTransform = temp.transform;
			tempTransform.parent = contentParent;
			tempTransform.localPosition = new Vector3(0f,0f,0f);
			tempTransform.localScale = new Vector3(1f,1f,1f);
			currentIndex = index;						
			TempleContentAnimation tca = temp.GetComponent<TempleContentAnimation>();
			// A prefab without a TempleContentAnimation gets one added, so every panel can play
			// the animation and become oldTempleCA.
			if (tca==null) {
				tca = temp.AddComponent<TempleContentAnimation>();
			}
			tca.PlayAnimation(true,isLift);
			oldTempleCA = tca;
			RefreshItemButton();
		}
	}
	
	void CloseTemple() {
		Application.LoadLevel("WorldMap");
	}
}
