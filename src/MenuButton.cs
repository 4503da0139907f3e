/*
 * Routes menu clicks by the name of the clicked object. Some names load a scene at once. Others
 * set TempleData.lastButtonName and load the Temple or WorldMap scene asynchronously behind a
 * loading view, and names starting with Level go to the child WorldMapPopUp. LoadLevel starts the
 * async load and creates that view, and Update copies the load progress into its slider each
 * frame.
 */
using UnityEngine;
using System.Collections;

public class MenuButton : MonoBehaviour {

	WorldMapPopUp popPanel;

	public GameObject loadingLocal;
	UISlider prograssBar;

	// Use this for initialization
	void Start () {

		// Found once here; MenuItemOnClick needs it for Level items.
		popPanel = GetComponentInChildren<WorldMapPopUp>();

	}
	
	void OnDestroy()
	{
	}

	/// <summary>
	/// Set by LoadLevel; Update only acts when both this and prograssBar are set.
	/// </summary>
	AsyncOperation async;
	// Update is called once per frame
	void Update () {

		// Unity's async progress stops near 0.9 until the scene activates, so isDone forces the
		// bar to full.
		if (async != null && prograssBar != null) {
			if(async.isDone)
			{
				prograssBar.sliderValue = 1;
			}else
				prograssBar.sliderValue = async.progress;
		}

	}

	void LoadScene(string sceneName)
	{
	   StartCoroutine (LoadLevel (sceneName));
	}

	/// <summary>
	/// prograssBar is found before the first yield, so Update sees both fields set from the next
	/// frame. The view is parented under loadingLocal at local z -100 with unit scale.
	/// </summary>
	IEnumerator LoadLevel(string levelName) { 
		async = Application.LoadLevelAsync (levelName);

		GameObject loadingView = Instantiate(Resources.Load(Const.LoadingPath + Const.loading2Name)) as GameObject;
		prograssBar = loadingView.GetComponentInChildren<UISlider>();

		loadingView.transform.parent = loadingLocal.transform;
		loadingView.transform.localPosition = new Vector3 (0, 0, -100);
		loadingView.transform.localScale = new Vector3 (1, 1, 1);

		// Wait until the level finish loading
		yield return async;

		OutLog.Instance.Log ("Loading complete");

	}
	
	/// <summary>
	/// Branches on exact names or the prefixes Level, cutescene and Train. Application.LoadLevel
	/// takes effect on the next frame, so the lines after it in a branch still run.
	/// </summary>
	void MenuItemOnClick(GameObject item){

		if(item.name.Equals("Play")){
			Application.LoadLevel("WorldMap");
			TempleData.Instance.lastButtonName = null;
		}else if(item.name.StartsWith("Level")){
			popPanel.voidSelectLevel(item.name);
		}else if(item.name.Equals("Temple")){
			Application.LoadLevel("Temple");
			AudioManager.Instance.Play ("UI_Generic_Click");

		}else if(item.name.Equals("Home")){

			LoadScene("WorldMap");
			AudioManager.Instance.Play ("UI_Generic_Close");

			TempleData.Instance.lastButtonName = null;
		}else if(item.name.Equals("AllyTower")){// ally tower
			AudioManager.Instance.Play ("UI_Generic_Click");
			// Set before LoadScene, so the value is already in TempleData when the Temple scene
			// loads.
			TempleData.Instance.lastButtonName = "2Alies";

			LoadScene("Temple");

		}else if(item.name.Equals("Hero")){// hero
			AudioManager.Instance.Play ("UI_Generic_Click");
			TempleData.Instance.lastButtonName = "1Heros";

			LoadScene("Temple");
			
		}else if(item.name.Equals("Store")){// store
			AudioManager.Instance.Play ("UI_Generic_Click");
			TempleData.Instance.lastButtonName = "5Store";

			LoadScene("Temple");
			
		}else if(item.name.Equals("RobGems")){
			Application.LoadLevel(item.name);
			AudioManager.Instance.Play ("UI_Generic_Click");
		}else if(item.name.StartsWith("cutescene")){// cutscene
			Application.LoadLevel(item.name);
			
		}else if(item.name.StartsWith("Train")){
			Application.LoadLevel(item.name);
			AudioManager.Instance.Play ("UI_Generic_Click");
		}else if(item.name.Equals("ForArt")){// ForArt 
			AudioManager.Instance.Play ("UI_Generic_Click");
			Application.LoadLevel(item.name);
		}else if(item.name.Equals("CardBattle")){// CardBattle
			AudioManager.Instance.Play ("UI_Generic_Click");
			TempleData.Instance.lastButtonName = "5RobGems";
			LoadScene("Temple");
		}else if(item.name.Equals("Unit") ||
					item.name.Equals("Template") ||
					item.name.Equals("Shop")
		          ){

		}else if(item.name.Equals("ToWelcome")){// return to welcome
			float x =  GameObject.Find("UI Root (2D)").GetComponentInChildren<UIDragScrollView>().scrollView.transform.localPosition.x;

			Application.LoadLevel("Welcome");

		}else if(item.name.Equals("1_ShowDailyReward_Button")){
			// This item carries its own DailyRewardManager.
			item.GetComponent<DailyRewardManager>().ShowRewardView();
		}
	}
}
