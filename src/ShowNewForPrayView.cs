/*
 * On Start, shows newGO if any of four end times stored in PlayerPrefs, under CollectBomb0EndTime
 * through CollectBomb3EndTime, has already passed.
 */
using UnityEngine;
using System;

public class ShowNewForPrayView : MonoBehaviour 
{
    public GameObject newGO = null;
    
    // Use this for initialization
    void Start () 
    {
        for(int i = 0; i < 4; i++)
        {
            string str = PlayerPrefs.GetString(string.Format("CollectBomb{0}EndTime", i));
            
            // An empty string means that slot has no stored time. The first time already reached
            // activates newGO and ends the loop, and newGO is never hidden here.
            if (str != string.Empty)
            {
                DateTime canCollectDateTime = DateTime.Parse(str);                
                DateTime nowDateTime = DateTime.Now;
                
                if (canCollectDateTime.CompareTo(nowDateTime) <= 0)
                {
                    newGO.SetActive(true);
                    break;
                }
            }
        }
    }
}
