using UnityEngine;

/// <summary>
/// A yes/no modal of the level UI (the offer to buy the special skill): ShowModelView shows or
/// hides it, and a click on yes or no hides it and answers modelViewDelegate.
/// </summary>
public class NormalModelView : MonoBehaviour
{
	public GameObject yesButton;
	public GameObject noButton;

	public boolDelegate modelViewDelegate;

	void Start ()
	{
		UIEventListener.Get(yesButton).onClick += OnButtonClick;
		UIEventListener.Get(noButton).onClick += OnButtonClick;
	}

	public void ShowModelView(bool show)
	{
		gameObject.SetActive(show);
	}

	void OnButtonClick(GameObject go)
	{
		ShowModelView(false);
		if (modelViewDelegate != null)
		{
			modelViewDelegate(go == yesButton);
		}
	}
}
