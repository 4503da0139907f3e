using UnityEngine;
using System.Collections;

/// <summary>
/// The loading screen shown while a level loads: the level loads in the background through the
/// engine's asynchronous level load, the bar follows its progress, and the view goes away once
/// the level is in (it may sit in the PopupLayer, which is kept across levels).
/// </summary>
public class LoadingView : MonoBehaviour
{
	public UISlider prograssBar;

	private AsyncOperation async;

	void Update ()
	{
		if (async != null)
		{
			prograssBar.sliderValue = async.isDone ? 1f : async.progress;
		}
	}

	/// <summary>
	/// Loads the level of that build index.
	/// </summary>
	public void LoadLevelbyID(int levelID)
	{
		StartLoad(Application.LoadLevelAsync(levelID));
	}

	public void LoadLevelbyName(string levelName)
	{
		StartLoad(Application.LoadLevelAsync(levelName));
	}

	void StartLoad(AsyncOperation operation)
	{
		async = operation;
		prograssBar.sliderValue = 0f;
		StartCoroutine(WaitLoaded());
	}

	IEnumerator WaitLoaded()
	{
		yield return async;

		OutLog.Instance.Log("Loading complete");
		PopupLayer popupLayer = NGUITools.FindInParents<PopupLayer>(gameObject);
		if (popupLayer != null)
		{
			popupLayer.CloseAllModelViews();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
