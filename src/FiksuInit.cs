/*
 * Passes the inspector-set application ID, debug flag and product identifiers to Fiksu.Initialize
 * once on Awake, then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FiksuInit : MonoBehaviour
{
	public string ITunesApplicationID;
	public bool DebugModeEnabled;
	public string[] ProductIdentifiers;
	
	void Awake()
	{
		var debugInfo = new Dictionary<string, object>();
        debugInfo.Add(Fiksu.ITunesApplicationIDKey, ITunesApplicationID);
        debugInfo.Add(Fiksu.DebugModeEnabledKey, DebugModeEnabled);
        debugInfo.Add(Fiksu.ProductIdentifiersKey, ProductIdentifiers);
        Fiksu.Initialize(debugInfo);
		
		Destroy(gameObject);
	}
}
