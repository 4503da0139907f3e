using UnityEngine;

public class WinScoreHelp : MonoBehaviour 
{
	public GameObject	gobj_HelpButton;
	public GameObject 	gobj_RuleWindow;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get( gobj_HelpButton ).onPress = OnButtonPress;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// The rule window shows only while the help button is held and hides on release.
	/// </summary>
	void OnButtonPress (GameObject go, bool press)
	{
		gobj_RuleWindow.SetActive( press );
	}
}
