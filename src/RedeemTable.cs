/*
 * Loads redeem codes from a tab-separated table, mapping each code to the items it grants. It also
 * parses item lists of the form id,count;id,count, which PackageTable uses too. Each parsed item
 * gets a type from fixed IDs or from the potion, bomb and ally tower tables, then an atlas, sprite
 * and rarity from the matching source. Those tables must be loaded through Configurations before
 * parsing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class RedeemItem : RewardItem, IComparable<RedeemItem>
{
	public RedeemItemType itemType;
	
	/// <summary>
	/// Sorts descending by id, then descending by num. This id 5 against item id 9 gives 4, so 9
	/// comes first.
	/// </summary>
	public int CompareTo(RedeemItem item)
	{
		if(this.id != item.id)
		{
			return item.id - this.id;
		}
		else
		{
			return item.num - this.num;
		}
	}
}

public class RedeemGift
{
	public string redeemCode;
	public RedeemItem[] redeemItems;
}

public class RedeemTable : TableBase
{
	const int gemID = 123062;
	const int coinID = 123061;
		
	private Dictionary<string,RedeemGift> redeemGiftDict = new Dictionary<string, RedeemGift>();
		
	public RedeemGift getRedeemGift(string redeemCode)
	{
		if(redeemGiftDict.ContainsKey(redeemCode))
		{
			return redeemGiftDict[redeemCode];
		}
		else
		{
			return null;
		}
	}
	
	public Dictionary<string,RedeemGift> getAllRedeemGift()
	{
		return redeemGiftDict;
	}

	/// <summary>
	/// Skips the header line. A failing row or a repeated code is logged and dropped, and the first
	/// entry is kept.
	/// </summary>
	public override void LoadTable()
	{		
		tableName = "RedeemTable";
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
				
				RedeemGift redeemGift = new RedeemGift();
				try{
					Debug.LogWarning("line " + text);
					string[] columns =text.Split(new string[]{"\t"},System.StringSplitOptions.None);
					redeemGift.redeemCode = columns[0];
					redeemGift.redeemItems = ToRedeemItemArray(columns[1]);
					redeemGiftDict.Add(redeemGift.redeemCode,redeemGift);
				}
				catch{
					Debug.LogError("read redeem data fail");
				}
			}
		}
	}
	
	/// <summary>
	/// Example: "5,2;7,1" yields two items, id 5 count 2 and id 7 count 1. Each segment needs a
	/// comma, so the empty segment left by a trailing semicolon throws when its count is read. A
	/// segment with an empty part gives a null element.
	/// </summary>
	public static RedeemItem[] ToRedeemItemArray(string s)
	{
		string[] items = s.Trim().Split(';');
		RedeemItem[] itemArray = new RedeemItem[items.Length];
		for(int i=0;i<items.Length;i++)
		{
			string[] contentItem = items[i].Trim().Split(',');
			itemArray[i] = parseRedeemContent(contentItem[0],contentItem[1]);
		}
		return itemArray;		
	}
	
	/// <summary>
	/// Checks the fixed IDs first, then the potion, bomb and ally tables in that order. The first
	/// match wins, and an ID found nowhere is logged and typed Unknown.
	/// </summary>
	private static RedeemItemType checkItemType(int itemID)
	{
		if(itemID==gemID)
		{
			return RedeemItemType.Gem;
		}
		else if(itemID==coinID)
		{
			return RedeemItemType.Coin;
		}
		else if(itemID == 3001)
		{
			return RedeemItemType.Soul;
		}
		else if( itemID == 3002)
		{
			return RedeemItemType.Ruby;
		}
		else if(itemID == 2001 || itemID == 2002)
		{
			return RedeemItemType.Pray;
		}
		else
		{
			PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
			if(potionTable.GetPotionByID(itemID) != null)
			{
				return RedeemItemType.Potion;
			}
			
			BombTable bombTable = Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable) as BombTable;
			if(bombTable.GetBombByID(itemID) != null)
			{
				return RedeemItemType.Bomb;
			}
			
			AllyTowerTable allyTable = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
			if(allyTable.GetAllyTowerByID(itemID) != null)
			{
				return RedeemItemType.Ally;
			}
		}
		
		Debug.LogError("can't check itemID type " + itemID);
		
		return RedeemItemType.Unknown;
	}
	
	/// <summary>
	/// Returns null when either part is empty, and int.Parse throws on non-numeric parts. Rarity
	/// starts at 1 and is replaced by a non-zero potion rarity or by the ally tower's rarity.
	/// Unknown items get no atlas or sprite.
	/// </summary>
	public static RedeemItem parseRedeemContent(string itemID_Str,string itemCount_Str)
	{
		if(string.IsNullOrEmpty(itemID_Str) || string.IsNullOrEmpty(itemCount_Str))
		{
			Debug.LogError("empty redeemData: "+ itemID_Str);
			return null;
		}
		
		int itemID= int.Parse(itemID_Str);
		int count = int.Parse(itemCount_Str);	
		
		RedeemItem redeemItem = new RedeemItem();
		redeemItem.id = itemID;
		redeemItem.num = count;
		redeemItem.rarity = 1;
		RedeemItemType type = checkItemType(redeemItem.id);
		redeemItem.itemType = type;
		if(RedeemItemType.Gem == type)
		{
			redeemItem.atlasName = "OutGmameUIAtlas";
			redeemItem.spriteName = "temple-img25";
		}
		else if(RedeemItemType.Coin == type)
		{
			redeemItem.atlasName = "OutGmameUIAtlas";
			redeemItem.spriteName = "temple-img26";
		}
		else if(RedeemItemType.Potion == type || RedeemItemType.Pray == type)
		{
			// Pray items are looked up in the potion table too, and IDs 10511 and 1001 then get
			// fixed shop sprites.
			PotionTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
			Potion potion = table.GetPotionByID(redeemItem.id);
			redeemItem.atlasName = potion.potionAtlasName;
			redeemItem.spriteName = potion.potionSpriteName;
			
			if(redeemItem.id == 10511)
			{
				redeemItem.atlasName = "Shopatlas";
				redeemItem.spriteName = "item_potion01";
			}
			else if(redeemItem.id == 1001)
			{
				redeemItem.atlasName = "Shopatlas";
				redeemItem.spriteName = "item_potion02";
			}
			
			if(potion.rarity != 0)
			{
				redeemItem.rarity = potion.rarity;
			}
		}
		else if(RedeemItemType.Soul == type || RedeemItemType.Ruby == type)
		{
			PotionTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
			Potion potion = table.GetPotionByID(redeemItem.id);
			redeemItem.atlasName = potion.potionAtlasName;
			redeemItem.spriteName = potion.potionSpriteName;
			if(potion.rarity != 0)
			{
				redeemItem.rarity = potion.rarity;
			}
		}
		else if(RedeemItemType.Ally == type)
		{
			AllyTowerTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.AllyTowerTable) as AllyTowerTable;
			AllyTower allyTower = table.GetAllyTowerByID(redeemItem.id);
			redeemItem.rarity = allyTower.Rarity;
			redeemItem.atlasName = allyTower.atlasName;
			redeemItem.spriteName = allyTower.spriteName;
		}
		else if(RedeemItemType.Bomb == type)
		{
			BombTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable) as BombTable;
			Bomb bomb = table.GetBombByID(redeemItem.id);
			redeemItem.atlasName = bomb.bombAtlasName;
			redeemItem.spriteName = bomb.bombSpriteName;
		}
		
		return redeemItem;
	}
}
