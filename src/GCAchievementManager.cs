/*
 * Keeps the set of Game Center achievements the player has obtained and persists it in PlayerPrefs
 * as the enum's integer values joined by '#'. When the local user is signed in, it reports every
 * obtained achievement to Game Center. The list starts empty until LoadAchievements reads the
 * saved set.
 */
using UnityEngine;
using System.Collections.Generic;


public class GCAchievementManager : MonoBehaviour 
{
    const string GCAchievementKey = "GameCenter_Achievement";
    
    static GCAchievementManager _instance;

    List<GCAchievementEnum> haveGCAchievements = new List<GCAchievementEnum>();

    bool isSubmitted = false;


    public static GCAchievementManager Instance
    {
        get
        {
            // Created lazily through SingletonParent on first access.
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(GCAchievementManager))
                    as GCAchievementManager;
                
            }
            return _instance;
        }
    }
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void SaveAchievements()
    {
        // Obtained values 3 and 7 are saved as "3#7", and an empty list saves an empty string.
        string saveString = string.Empty;

        for (int i = 0; i < haveGCAchievements.Count; i++)
        {
            if (i == 0)
            {
                saveString = ((int)haveGCAchievements[i]).ToString();
                
            }
            else
            {
                saveString += "#";
                saveString += ((int)haveGCAchievements[i]).ToString();
            }
        }
        PlayerPrefs.SetString(GCAchievementKey, saveString);
    }

    public void LoadAchievements()
    {
        haveGCAchievements.Clear();
        string savaData = PlayerPrefs.GetString(GCAchievementKey, string.Empty);

        // An empty stored string leaves the list empty. Otherwise each '#'-separated part is
        // parsed as an enum value.
        if (savaData.Length > 0)
        {
            string[] loadAchievements = savaData.Split('#');
            for (int i = 0; i < loadAchievements.Length; i++)
            {
                int achievementsID = int.Parse(loadAchievements[i]);
                haveGCAchievements.Add((GCAchievementEnum)achievementsID);
            }
        }
    }

    public bool IsAchievementObtained(GCAchievementEnum achievement)
    {
        return haveGCAchievements.Contains(achievement);
    }

    public bool GetAchievement(GCAchievementEnum achievement)
    {
        // Returns true and saves the list only the first time an achievement is obtained; repeats
        // return false without saving.
        if (!IsAchievementObtained(achievement))
        {
            haveGCAchievements.Add(achievement);
            SaveAchievements();

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool SubmitToGameCenter()
    {
        if (Social.localUser.authenticated)
        {
            foreach (GCAchievementEnum _achievement in haveGCAchievements)
            {
                // Each achievement is reported at 100 percent progress, using the enum member's
                // name as its identifier.
                Social.ReportProgress(_achievement.ToString(), 100, this.OnReportProgressReturn);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    void OnReportProgressReturn(bool success)
    {
    }
    
}
