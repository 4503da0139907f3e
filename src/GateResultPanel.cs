using UnityEngine;
using System.Collections;

/// <summary>
/// The end panel of a gate run (one for the win after the last chest wave, one for the loss).
/// showPanel starts it; for delay seconds the panel waits (the game holds still while
/// isWaitingShowPanel is true), then it shows.
/// </summary>
public class GateResultPanel : MonoBehaviour
{
	public GameObject gobj_Panel;
	public GameObject gobj_WinTitle;
	public GameObject gobj_LoseTitle;

	public float delay = 1f;

	[HideInInspector]
	public bool isWaitingShowPanel;

	/// <summary>
	/// A second call while waiting does nothing.
	/// </summary>
	public void showPanel(bool isWin)
	{
		if (isWaitingShowPanel)
		{
			return;
		}
		isWaitingShowPanel = true;
		StartCoroutine(DoShowPanel(isWin));
	}

	IEnumerator DoShowPanel(bool isWin)
	{
		yield return new WaitForSeconds(delay);

		gobj_WinTitle.SetActive(isWin);
		gobj_LoseTitle.SetActive(!isWin);
		gobj_Panel.SetActive(true);
		isWaitingShowPanel = false;
	}
}
