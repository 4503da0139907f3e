using UnityEngine;

/// <summary>
/// The tutorial's tip about an item (scroll, key, ore, soul stone, or the closing tip), shown as
/// a modal view; OK closes it.
/// </summary>
public class TutorialItemTipUIController : MonoBehaviour
{
	/// <summary>
	/// One tip per TutorilTipType, in the order of the enum.
	/// </summary>
	[SerializeField]
	private GameObject[] tipNodes;
	[SerializeField]
	private GameObject gobj_ButtonOK;

	void Start ()
	{
		UIEventListener.Get(gobj_ButtonOK).onClick += OnButtonClick;
	}

	public void ShowItemTipByTipType(TutorilTipType type)
	{
		for (int i = 0; i < tipNodes.Length; i++)
		{
			tipNodes[i].SetActive(i == (int)type);
		}
	}

	void OnButtonClick(GameObject go)
	{
		PopupLayer.Instance.ClosePopupModelView();
	}
}
