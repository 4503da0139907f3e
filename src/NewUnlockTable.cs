/*
 * Loads the tab-separated NewUnlockTable text asset into NewUnlock records and lets callers fetch
 * all of them, or only those with a given itemType. Each data row has ten columns in the order of
 * the NewUnlock fields, and lines starting with // are skipped.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NewUnlock
{
	public int levelID;
	public string itemType;
	public int itemID;
	public int itemLevel;
	public string itemAtlasName;
	public string itemSpriteName;
	public string itemName;
	public string itemDesc;
	public int itemRarity;
	public string itemOwner;
}

public class NewUnlockTable : TableBase
{
	private List<NewUnlock> elementList = new List<NewUnlock>();

	public List<NewUnlock> GetAllElements()
	{
		return elementList;
	}

	public NewUnlock GetDataByID(int keyID)
	{
		return null;
	}

	/// <summary>
	/// Builds a new list on each call using exact, case-sensitive string comparison, so an unknown
	/// type gives an empty list rather than null.
	/// </summary>
	public List<NewUnlock> GetAllByType(string type)
	{
		List<NewUnlock> typeList = new List<NewUnlock>();
		foreach (NewUnlock newUnlock in elementList)
		{
			if (newUnlock.itemType == type)
			{
				typeList.Add(newUnlock);
			}
		}
		return typeList;
	}

	public override void LoadTable()
	{
		tableName = "NewUnlockTable";
		string pathName = Const.TextTableConfigPath + tableName;
		TextAsset asset = (TextAsset)Resources.Load(pathName, typeof(TextAsset));
		string allText = asset.text;
		// The raw text is passed to UserDataUpdater.instance.JumpTableMD5Error before any row is
		// parsed.
		UserDataUpdater.instance.JumpTableMD5Error(tableName, allText);
		using (StringReader reader = new StringReader(allText))
		{
			string line;
			bool isFirstLine = true;
			int count = 0;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.StartsWith("//"))
				{
					continue;
				}
				NewUnlock data = new NewUnlock();
				count++;
				// A row with fewer than ten fields, or with a non-numeric number column, throws
				// and is logged and skipped. The logged itemID is whatever was parsed before the
				// failure, so it is 0 if column 2 was never reached.
				try
				{
					string[] strArray = line.Split(new string[] { @"	" }, System.StringSplitOptions.None);
					isFirstLine = false;
					if (isFirstLine)
					{
						isFirstLine = false;
					}
					else
					{
						data.levelID = int.Parse(strArray[0]);
						data.itemType = strArray[1];
						data.itemID = int.Parse(strArray[2]);
						data.itemLevel = int.Parse(strArray[3]);
						data.itemAtlasName = strArray[4];
						data.itemSpriteName = strArray[5];
						data.itemName = strArray[6];
                        data.itemDesc = strArray[7];
						data.itemRarity = int.Parse(strArray[8]);
						data.itemOwner = strArray[9];

						elementList.Add(data);
					}
				}
				catch
				{
					OutLog.Instance.LogError(tableName + " has exception itemID" + data.itemID);
				}
			}
		}
	}
}
