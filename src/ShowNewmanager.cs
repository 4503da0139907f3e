using UnityEngine;

/// <summary>
/// Sits on a temple tab button with its "new" badge (shownews); other screens find the tab by
/// its name ("Shake" is the lucky draw's) to refresh the badge.
/// </summary>
public class ShowNewmanager : MonoBehaviour
{
	public shownew shownews;

	public string ShowNewMag()
	{
		return gameObject.name;
	}
}
