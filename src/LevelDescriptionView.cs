using UnityEngine;

/// <summary>
/// The level's goal, shown when a level starts and on request; a click on it (an object named
/// Description...) hides it again through the level UI.
/// </summary>
public class LevelDescriptionView : MonoBehaviour
{
	public void Display(bool show)
	{
		gameObject.SetActive(show);
	}
}
