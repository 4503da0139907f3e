/*
 * Loads the store item table from a tab-separated text resource into StoreItem records and answers
 * lookups by position ID, IAP ID or tab. Each row is kept twice: a live copy in allItemDic and
 * itemList that callers such as RefreshItem or the store dialog may change, and a separate default
 * copy in allItemDicDef and defItemList that keeps the loaded values. LoadTable must run before
 * any lookup, and running it again replaces all four collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


/// <summary>
/// A plain record for one store row. Its fields map to the table's columns in order, except the
/// currency fields and priceString, which are not read from the file.
/// </summary>
public class StoreItem 
{
	public StoreItem(){}
	
	
	public int positionID;
	public int tab;
	public string itemType;
	public int itemID;
	public string itemName;
	public string itemDesc;
	public string itemSpriteName;
	public int itemNum;
	public string costName;
	public float costNum;
	public string IAPID;
	public string costSpriteName;
	
	public int itemMore;
	public int costOff;
	public int originalCost;
	public string saleLabel;
	
	public string currencyCode;
	public string currencySymbol;
	
	public bool isFirstIAPBonus;  //这个Golds 项目  能不能显示 first pay bonus  这个字段将在设置界面  自动设置.

	public int FirstIAPBonus;  // 这个Golds 能得到的 first bonus 的数量.

	public string priceString;  // 加上currencyCode 和 currencySymbol  的priceSting
}


public class StoreItemListTable 
{	
	string	tableName = Const.StoreItemListTableName;
	public Dictionary<int, StoreItem> allItemDic = new Dictionary<int, StoreItem>();
	public List<StoreItem> itemList = new List<StoreItem>();
	
	public List<StoreItem> defItemList = new List<StoreItem>();
	public Dictionary<int, StoreItem> allItemDicDef = new Dictionary<int, StoreItem>();
	
	public Dictionary<int, StoreItem> GetStoreItemDic() {
		return allItemDic;
	}
	
	public List<StoreItem> GetStoreItemList() {
		return itemList;
	}
	
	public List<StoreItem> GetDefStoreItemList() {
		return defItemList;
	}
	
	/// <summary>
	/// Returns null for an unknown position ID instead of throwing.
	/// </summary>
	public StoreItem GetStoreItem(int positionID) {
		if (!allItemDic.ContainsKey(positionID))
			return null;
		return allItemDic[positionID];
	}
	
	/// <summary>
	/// Scans the live items in turn and returns the first with that IAPID, or null if none has it.
	/// </summary>
	public StoreItem GetStoreItemByIAPID(string iapID)
	{
		foreach(StoreItem i in allItemDic.Values)
		{
			if(i.IAPID == iapID) return i;
		}
		
		return null;
	}
	
	public StoreItem GetStoreItemDefaultByIAPID(string iapID)
	{
		foreach(StoreItem i in allItemDicDef.Values)
		{
			if(i.IAPID == iapID) return i;
		}
		
		return null;
	}
	
	public StoreItem GetStoreItemDef(int positionID) {
		if (!allItemDicDef.ContainsKey(positionID))
			return null;
		return allItemDicDef[positionID];
	}
	
	/// <summary>
	/// Keeps file order, because it reads itemList rather than the dictionary.
	/// </summary>
	public List<StoreItem> GetTabItems(int tabID) {
		List<StoreItem> items = new List<StoreItem>();
		foreach (StoreItem item in itemList) {
			if (item.tab == tabID)
				items.Add(item);
		}
		return items;
	}
	
	/// <summary>
	/// Updates only the live copy with the store price and currency, so the default copy keeps the
	/// table price. Returns false for an unknown position.
	/// </summary>
	public bool RefreshItem(int positionID, StoreKitProduct skProduct){
		StoreItem item = GetStoreItem(positionID);
		if (item == null)
			return false;
		
		item.costNum = float.Parse(skProduct.price);
		item.currencyCode = skProduct.currencyCode;
		item.currencySymbol = skProduct.currencySymbol;
		return true;
	}
	
	public void LoadTable() {
		
		// Cleared first so a reload neither keeps nor duplicates earlier rows.
		itemList.Clear();
		defItemList.Clear();
		allItemDic.Clear();
		allItemDicDef.Clear();
		
		string tableFile = Const.TextTableConfigPath + tableName;
		UnityEngine.Object o = Resources.Load(tableFile, typeof(TextAsset));
		
		TextAsset tableAsset = (TextAsset)o;

		string text = tableAsset.text;
		UserDataUpdater.instance.JumpTableMD5Error(tableName, text);
		
		using (StringReader sr = new StringReader(text)) {
			string line = null;
			// The first line is a header and is skipped.
			bool bNeedSkipFirstLine = true;
			while ((line = sr.ReadLine()) != null) {
				if (bNeedSkipFirstLine) {
					bNeedSkipFirstLine = false;
					continue;
				}
				
				StoreItem item = new StoreItem();
				StoreItem itemDefault = new StoreItem();
				try {
					// Columns are read by index from 0 to 17, so a line with fewer than 18 fields
					// throws and that row is dropped.
					string[] items = line.Split(new string[] { "\t" }, StringSplitOptions.None);
					
					item.positionID = int.Parse(items[0]);
					item.tab = int.Parse(items[1]);
					item.itemType = items[2];
					
					item.itemID = int.Parse(items[3]);
					item.itemName = items[4];
					item.itemDesc = items[5];
					item.itemSpriteName = items[6];
					item.itemNum = int.Parse(items[7]);
					item.costName = items[8];
					item.costNum = float.Parse(items[9]);
					item.IAPID = items[10];
					
					item.costSpriteName = items[11];
					
					item.itemMore = int.Parse(items[12]);
					item.costOff = int.Parse(items[13]);
					item.originalCost = int.Parse(items[14]);
					item.saleLabel = items[15];
					// Any value other than "0", including an empty field, turns the bonus flag on;
					// an empty bonus count reads as 0.
					item.isFirstIAPBonus = items[16] == "0" ? false : true;
					item.FirstIAPBonus = int.Parse(items[17] != string.Empty ? items[17] : "0");
					
					// A duplicate position ID throws here, so that row is logged and left out of
					// every collection.
					allItemDic.Add(item.positionID, item);
					itemList.Add(item);
					
					// Copied field by field into a separate object, so later edits to the live
					// item do not reach the default.
					itemDefault.positionID = item.positionID;
					itemDefault.tab = item.tab;
					itemDefault.itemType = item.itemType;
					
					itemDefault.itemID = item.itemID;
					itemDefault.itemName = item.itemName;
					itemDefault.itemDesc = item.itemDesc;
					itemDefault.itemSpriteName = item.itemSpriteName;
					itemDefault.itemNum = item.itemNum;
					itemDefault.costName = item.costName;
					itemDefault.costNum = item.costNum;
					itemDefault.IAPID = item.IAPID;
					
					itemDefault.costSpriteName = item.costSpriteName;
					
					itemDefault.itemMore = item.itemMore;
					itemDefault.costOff = item.costOff;
					itemDefault.originalCost = item.originalCost;
					itemDefault.saleLabel = item.saleLabel;
					
					itemDefault.isFirstIAPBonus = item.isFirstIAPBonus;
					itemDefault.FirstIAPBonus = item.FirstIAPBonus;
					
					allItemDicDef.Add(itemDefault.positionID, itemDefault);
					defItemList.Add(itemDefault);
				}
				catch (Exception e) {
					Debug.LogError(tableName + " has exception " + item.itemName + " - " + e);
					OutLog.Instance.LogError(tableName + " has exception " +  item.itemName + " - " + e);
				}
			}
		}
	}
}
