/*
 * Reads the tab-separated "Packs" table into PackageItem entries keyed by package ID, each with a
 * StoreItem built for the store's package tab. Lookups return null for IDs that are not loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PackageItem
{
	public int packageID;
	public bool isRepeatPurchase;
	public StoreItem storeItem;
	public RedeemItem[] contentItems;
}
	
public class PackageTable : TableBase
{
	private Dictionary<int,PackageItem> packageDict = new Dictionary<int, PackageItem>();
	public PackageTable()
	{
	}
	
	public Dictionary<int,PackageItem> getPackageDict()
	{
		return packageDict;
	}
	
	public PackageItem getPackageItem(int packageID)
	{
		if(packageDict.ContainsKey(packageID))
		{
			return packageDict[packageID];
		}
		return null;
	}
	
	public StoreItem getStoreItem(int packageID)
	{
		if(packageDict.ContainsKey(packageID))
		{
			return packageDict[packageID].storeItem;
		}
		return null;
	}

	/// <summary>
	/// Skips the header line. A row that fails to parse, or repeats an ID so that Dictionary.Add
	/// throws, is logged and dropped, and the first entry is kept.
	/// </summary>
	public override void LoadTable()
	{		
		tableName = "Packs";
		string filePath = Const.TextTableConfigPath + tableName;
		TextAsset textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
		string textString = textAsset.text;
		UserDataUpdater.instance.JumpTableMD5Error(tableName,textString);
		using (StringReader textReader = new StringReader(textString))
		{
			string text;
			bool firstLine = true;
			while ((text = textReader.ReadLine()) != null) {
			
				if (firstLine) {
					firstLine = false;
					continue;
				}
				
				PackageItem packageItem = new PackageItem();
				try{
					Debug.LogWarning("line " + text);
					string[] columns =text.Split(new string[]{"\t"},System.StringSplitOptions.None);
					packageItem.packageID = int.Parse(columns[0]);
					// Any value other than "0" counts as repeat purchasable.
					packageItem.isRepeatPurchase = (columns[1] == "0") ? false : true;
					packageItem.contentItems = RedeemTable.ToRedeemItemArray(columns[2]);
					
					StoreItem storeItem = new StoreItem();
					storeItem.positionID = packageItem.packageID;
					storeItem.tab = 5;
					storeItem.itemType = "Package";
					// The price columns depend on the cooperator: ID "7" reads columns 3 to 5 with
					// no cost sprite, and others read 6 to 8 with the gem icon.
					if(ServerManager.cooperatorID == "7")
					{
						storeItem.costName = columns[3];
						storeItem.costNum = float.Parse(columns[4]);
						storeItem.costOff = int.Parse(columns[5]);
						storeItem.costSpriteName = string.Empty;
					}
					else
					{
						storeItem.costName = columns[6];
						storeItem.costNum = float.Parse(columns[7]);
						storeItem.costOff = int.Parse(columns[8]);
						storeItem.costSpriteName = "UI_Icon_Gem";
					}
					// Column 10 is not read.
					storeItem.itemDesc = columns[9];
					storeItem.itemSpriteName = "Icon_gift2";
					storeItem.itemName = columns[11];
					storeItem.saleLabel = columns[12];
					packageItem.storeItem = storeItem;
					packageDict.Add(packageItem.packageID,packageItem);
				}
				catch{
					Debug.LogError("read package data fail");
				}
			}
		}
	}
}
