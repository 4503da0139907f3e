/*
 * Keeps an achievement's definition together with its progress. Progress is stored in PlayerPrefs
 * under mPrefsKey as a one-letter state code followed by the current value. UpdateData records
 * progress, raises onComplete the first time the target is reached, and saves. ReadDataFromPrefs
 * restores the stored state, or resets it when nothing is stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementData 
{
	public int id;
	public string type;
	public string name;
    public string description;
	public AchievementResetTime resetTime;
    public AchievementObjectType objectType;
    public AchievementActionType actionType;
    public float targetValue;
    public float defaultValue;

    public List<AchievementCondition> conditions = new List<AchievementCondition>() ;

    public bool isCompleted;
    public bool isReceived;
    public float currentValue;
    public string rewardType;
    public string rewardQuantity;

    public string mPrefsKey;
    public intDelegate onComplete;
	
	public AchievementData()
    {

    }
	
    public virtual void Reset()
    {
        isCompleted = false;
        isReceived = false;
		currentValue = defaultValue;
    }
	
	/// <summary>
	/// Writes "C" plus the value when completed and "A" plus the value otherwise, so a value of 4
	/// in progress is stored as "A4".
	/// </summary>
	private void Save ()
	{
		if(isCompleted)
		{
			PlayerPrefs.SetString(mPrefsKey,"C"+currentValue);
		}
		else
		{
			PlayerPrefs.SetString(mPrefsKey,"A"+currentValue);
		}
	}
	
	public void ReadDataFromPrefs()
	{
		if(PlayerPrefs.HasKey(mPrefsKey) == false)
		{
			Reset();
		}
		else
		{
			string codeData = PlayerPrefs.GetString(mPrefsKey);
			// A leading 'R' or 'C' marks the achievement completed, and the rest of the string is
			// parsed as the value.
			isCompleted = (codeData[0] == 'R' || codeData[0] == 'C');
			currentValue = float.Parse(codeData.Substring(1));
		}
	}
    public void UpdateData(float newValue)
    {
        currentValue = newValue;
        // This method only sets completion and never clears it. With a target of 10, an update to
        // 12 raises onComplete(id), and a later update to 5 keeps isCompleted true and saves "C5".
        if (isCompleted == false && newValue >= targetValue)
        {
            isCompleted = true;
            if(onComplete != null)
            {
                onComplete(id);
            }
        }

        Save();
    }

    public void SaveRewardReceive()
    {
        AchievementTable at = Configurations.Instance.GetTabelByTabelType(ConfigType.AchievementTable) as AchievementTable;
        at.SaveReceiveData();
    }
}
