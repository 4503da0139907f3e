/*
 * Sets up one button whose click closes the application.
 */
using UnityEngine;
using System.Collections;

public class SigErrorSceneMgr : MonoBehaviour 
{
	public GameObject gobj_Button;

	IEnumerator Start()
	{
		// Assigning with = replaces any click handler already set.
		UIEventListener.Get(gobj_Button).onClick = OnButtonQuit;
		yield return 1;
	}

	public void OnButtonQuit(GameObject go)
	{
		UnityEngine.Application.Quit();
	}
}
