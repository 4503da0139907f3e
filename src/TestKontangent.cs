/*
 * A test screen routes NGUI button clicks to KontagentBinding calls, choosing the action by the
 * text of the clicked button's child label.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestKontangent : MonoBehaviour {

	public UILabel testLable;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The clicked object needs a UILabel among its children, or t is null. Every branch except
	/// EnterGame copies the label text into testLable before calling the binding. Text that matches
	/// no branch does nothing.
	/// </summary>
	public void ButtonClick (GameObject button)
	{
		UILabel t = button.GetComponentInChildren<UILabel>();

		if(t.text == "StartTrue")
		{
			testLable.text = t.text;
			// The boolean argument is the only difference between the StartTrue and StartFalse
			// branches.
			KontagentBinding.startSession ("YOUR_KONTAGENT_API_KEY", true);
			Dictionary<string, string> parameters = new Dictionary<string, string>();
		}
		else if(t.text == "StartFalse")
		{
			testLable.text = t.text;
			KontagentBinding.startSession ("YOUR_KONTAGENT_API_KEY", false);
			Dictionary<string, string> parameters = new Dictionary<string, string>();
		}
		else if(t.text == "Stop")
		{
			testLable.text = t.text;
			KontagentBinding.stopSession ();
		}
		else if(t.text == "DeviceInfor")
		{
			testLable.text = t.text;
			KontagentBinding.sendDeviceInformation (null);
		}
		else if(t.text == "Debug")
		{
			testLable.text = t.text;
			KontagentBinding.enableDebug ();
		}
		else if(t.text == "StopDebug")
		{
			testLable.text = t.text;
			KontagentBinding.disableDebug ();
		}
		else if(t.text == "CustomEvent")
		{
			testLable.text = t.text;
			// The event is sent as Map02 with four string attributes under the keys st2, st1, l
			// and v.
			Dictionary<string, string> uDef = new Dictionary<string, string> ();
			uDef.Add ("st2", "map_win");
			uDef.Add ("st1", "progression");
			uDef.Add ("l", "10");
			uDef.Add ("v", "9");
			KontagentBinding.customEvent ("Map02", uDef); 
		}
		else if(t.text == "RevenueTracking")
		{
			testLable.text = t.text;
			KontagentBinding.revenueTracking (99, null);
		}
        else if (t.text == "EnterGame")
        {
            // Loads the Welcome scene without updating testLable.
            Application.LoadLevel("Welcome");
        }

	
	}
}
