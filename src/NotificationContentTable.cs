/*
 * Loads notification entries from a tab-separated text asset into a list and answers lookups by
 * type and by type plus subtype. LoadTable must run before the queries, which otherwise see an
 * empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class NotificationContent
{
	public int id;
	public int notifType;
	public int notifSubType;
	public int second;
	public string textLocKey;
}

public class NotificationContentTable
{
	string tableName ="NotificationContentTable";

	private List<NotificationContent> notifContentList = new List<NotificationContent>();
	
	public List<NotificationContent> getNotifContentListByType(int type)
	{
		List<NotificationContent> list = new List<NotificationContent>();
		foreach (NotificationContent notifContent in notifContentList)
		{
			if(notifContent.notifType == type)
			{
				list.Add(notifContent);
			}
		}
		return list;
	}
	
	public List<NotificationContent> getNotifContentListByTypeAndSubType(int type,int subType)
	{
		List<NotificationContent> list = new List<NotificationContent>();
		foreach (NotificationContent notifContent in notifContentList)
		{
			if(notifContent.notifType == type && notifContent.notifSubType == subType)
			{
				list.Add(notifContent);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Returns each distinct subtype of the given type once, in order of first appearance.
	/// haveExist stays true while the subtype is not yet in the list. Example: subtypes 2, 1, 2
	/// give [2, 1].
	/// </summary>
	public List<int> getSubTypeListByType(int type)
	{
		List<int> subTypeList = new List<int>();
		List<NotificationContent> list = getNotifContentListByType(type);
		
		foreach (NotificationContent notifContent in list)
		{
			bool haveExist = true;
			foreach(int subType in subTypeList)
			{
				if(notifContent.notifSubType == subType)
				{
					haveExist = false;
					break;
				}
			}
			
			if(haveExist)
			{
				subTypeList.Add(notifContent.notifSubType);
			}
		}
		return subTypeList;
	}
	
	/// <summary>
	/// Each line is split on tabs into id, type, subtype, second and text key. A line that fails to
	/// parse, from too few columns or non-integer fields, is logged with its text and skipped.
	/// Entries are appended, so a second call adds them again.
	/// </summary>
	public void LoadTable ()
	{		
		string filePath = Const.TextTableConfigPath + tableName;
		TextAsset textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
		string textString = textAsset.text;
		UserDataUpdater.instance.JumpTableMD5Error(tableName,textString);
		using (StringReader textReader = new StringReader(textString))
		{
			string text;
			bool firstLine = true;
			while ((text = textReader.ReadLine()) != null) {

				NotificationContent notifContent = new NotificationContent();
				try{
					string[] columns =text.Split(new string[]{"\t"},System.StringSplitOptions.None);
					firstLine = false;
					if (firstLine) {
						firstLine = false;
						continue;
					}
					
					notifContent.id = int.Parse(columns[0]);
					notifContent.notifType = int.Parse(columns[1]);
					notifContent.notifSubType = int.Parse(columns[2]);
					notifContent.second = int.Parse(columns[3]);
					notifContent.textLocKey = columns[4];
					
					notifContentList.Add(notifContent);
				}
				catch{
					OutLog.Instance.LogError(tableName + " has exception at line "  + text);
					continue;
				}
			}
		}
	}
}
