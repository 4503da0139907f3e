using UnityEngine;

/// <summary>
/// A hero button of the level UI: a click marks it selected (and the level UI picks the hero by
/// the button's name through its message); DeSelect clears the mark.
/// </summary>
public class SelectHeroButton : MonoBehaviour
{
	public GameObject selectedMark;

	void OnClick()
	{
		selectedMark.SetActive(true);
	}

	public void DeSelect()
	{
		selectedMark.SetActive(false);
	}
}
