/*
 * Holds the draw cost rows loaded from a tab-separated text asset, keyed by draw ID. It answers
 * lookups by draw ID alone or by key ID and draw ID together.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class LuckyDrawCost
{
    public int id;//抽奖id 20011
    public string costType;//消耗类型 Potion
    public int costID;//2011 2012 2013
    public string costSpriteName;
    public int costNum;//消耗数量 1 10
    public int rewardNum;//奖励数量 1 10
}


public class LuckyDrawCostTable : TableBase
{
#region member field
	public Dictionary<int, LuckyDrawCost> allTableDic = new Dictionary<int, LuckyDrawCost>();
#endregion

	/// <summary>
	/// Returns null for an unknown id rather than throwing.
	/// </summary>
	public LuckyDrawCost GetLuckyDrawCostInfo(int id)
	{
		if(allTableDic.ContainsKey(id))
		{
			return allTableDic[id];
		}
		return null;
	}

	/// <summary>
	/// Linear scan over all rows that returns the first row whose costID and id both match, else
	/// null.
	/// </summary>
	public LuckyDrawCost GetCostInfo(int costID, int id)
	{
		foreach(LuckyDrawCost cost in allTableDic.Values)
		{
			if(cost.costID == costID && cost.id == id)
			{
				return cost;
			}
		}
		return null;
	}
	
	#region implmentation of abstract class TableBase
	public override void LoadTable()
	{
		tableName = "LuckyDrawCostTable";
		string path = Const.TextTableConfigPath + tableName;
		TextAsset textAset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		string content = textAset.text;
		
		// The raw text goes to JumpTableMD5Error before any parsing.
		UserDataUpdater.instance.JumpTableMD5Error(tableName, content);
		
		using (StringReader sr = new StringReader(content))
		{
			string strLine;
			bool firstLine = true;
			int lineCount = 0;
			
			while((strLine = sr.ReadLine()) != null)
			{
				//Read comment line
				if (strLine.StartsWith("//")) 
				{
				} 
				else 
				{
					//Create tblItem instance
					LuckyDrawCost tbItem = new LuckyDrawCost();
					//Increse lineCount
					lineCount++;
					// Lines starting with // are skipped. Every other line is parsed as one row of
					// six tab-separated columns: id, costType, costID, costSpriteName, costNum,
					// rewardNum.
					try
					{
						//Split item
						string[] tokens = strLine.Split(new string[]{"\t"}, System.StringSplitOptions.None);
						//Skip first line
						firstLine = false;
						if(firstLine) 
						{
							firstLine = false;
						}
						else 
						{
							//Fill data to tblItem
							tbItem.id = int.Parse(tokens[0]);
							tbItem.costType = tokens[1];
							tbItem.costID = int.Parse(tokens[2]);
							tbItem.costSpriteName = tokens[3];
							tbItem.costNum = int.Parse(tokens[4]);
							tbItem.rewardNum = int.Parse(tokens[5]);
							//Add to allTableDic
							allTableDic.Add(tbItem.id, tbItem);
						}
					}
					catch
					{
						// A bad number, a short line, or a duplicate id (which makes
						// Dictionary.Add throw) lands here. The row is dropped, and the logged id
						// is 0 if the first column itself failed to parse.
						OutLog.Instance.LogError(tableName + " has exception Id" + tbItem.id);
					}
				}
			}
		}
	}
	#endregion
}
