using UnityEngine;

/// <summary>
/// A full-screen mask with a loading mark, put up as a modal view while the game waits for the
/// server or a store. Whoever waits closes it (PopupLayer.ClosePopupModelView or
/// CloseAllModelViews); if it is still up after duration seconds, the mark gives way to
/// simpleDialog (a SimpleDialog the waiting script has given its error text), whose OK closes
/// the mask.
/// </summary>
public class LoadingAndMask : MonoBehaviour
{
	public GameObject loadingMark;
	public GameObject simpleDialog;

	/// <summary>
	/// Seconds of waiting before the dialog shows.
	/// </summary>
	public float duration = 60f;

	private float waited;

	void Start ()
	{
		loadingMark.SetActive(true);
		simpleDialog.SetActive(false);
	}

	void Update ()
	{
		if (simpleDialog.activeSelf)
		{
			return;
		}

		waited += Time.deltaTime;
		if (waited >= duration)
		{
			loadingMark.SetActive(false);
			simpleDialog.SetActive(true);
		}
	}
}
