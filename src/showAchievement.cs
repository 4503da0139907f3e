/*
 * Once per second, checks whether any achievement in the displayed list is completed and toggles
 * the newpoint object to match. Each achievement type contributes one entry to that list: the
 * first unreceived entry of the type, or the last entry when every entry of the type has been
 * received.
 */
using UnityEngine;
using System.Collections.Generic;

public class showAchievement : MonoBehaviour 
{
	public GameObject newpoint;
	private List<AchievementData> displayAchievementList = new List<AchievementData>();
	private Dictionary<string,int> completeAllAchievement = new Dictionary<string, int>();
	private List<string> achievementTypeList = new List<string>();
	
	// Use this for initialization
	void Start () 
	{
		// Starts immediately and repeats every second by method name, so DisplayPoint must keep
		// that name.
		InvokeRepeating("DisplayPoint",0f,1f);
	}
	
	void DisplayPoint()
	{
		// Type lists are rebuilt on each call, so the per-type counts follow the current
		// achievement list. Received-entry matching uses these counts.
		GetachievementType();
		GetDisplayAchievementList();

		// Stops at the first completed entry with newpoint shown, and each non-completed entry
		// before it sets newpoint hidden. With an empty list, newpoint keeps its last state.
		foreach(AchievementData item in displayAchievementList)
		{
			if(item.isCompleted)
			{
				newpoint.SetActive(true);
				return;
			}
			else
			{
				newpoint.SetActive(false);
			}
		}
	}
	
	private void GetDisplayAchievementList()
	{
		displayAchievementList.Clear();
		int sameCount = 0;
		
		for(int i = 0; i < achievementTypeList.Count; i++)
		{
			sameCount = 0;
			foreach(AchievementData item in AchievementTable.achievementList)
			{			
				if(achievementTypeList[i] == item.type)
				{
					if(item.isReceived)
					{
						sameCount ++;
						// Example: for a type with 3 entries that are all received, the third is
						// added; if the second were unreceived, it would be added instead.
						if(sameCount == completeAllAchievement[item.type])
						{
							displayAchievementList.Add(item);
							break;
						}
					}
					else if(item.isCompleted)
					{
						displayAchievementList.Add(item);
						break;
					}
					else
					{
						displayAchievementList.Add(item);
						break;
					}
				}
			}
		}
	}
	
	private void GetachievementType()
	{
		int value = 0;
		achievementTypeList.Clear();
		completeAllAchievement.Clear();
		// Counts entries per type while keeping the types in first-seen order. Example: types A,
		// B, A give A → 2 and B → 1.
		foreach(AchievementData item in AchievementTable.achievementList)
		{
			if(!achievementTypeList.Contains(item.type))
			{
				value = 1;
				achievementTypeList.Add(item.type);
				completeAllAchievement.Add(item.type,value);
			}
			else
			{
				completeAllAchievement[item.type] = completeAllAchievement[item.type] + 1;
			}
		}
	}
}
