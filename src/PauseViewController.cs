using UnityEngine;

/// <summary>
/// The pause panel of a level. Its buttons send their clicks by message (retry the level, go back
/// to the map, resume); the in-game UI turns the retry and return buttons off during the
/// tutorial.
/// </summary>
public class PauseViewController : MonoBehaviour
{
	public GameObject retryButton;
	public GameObject returnButton;

	/// <summary>
	/// The panel shows while the game is paused.
	/// </summary>
	public void GamePause(bool pause)
	{
		gameObject.SetActive(pause);
	}
}
