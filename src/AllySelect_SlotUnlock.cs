using UnityEngine;

/// <summary>
/// The locked extra ally slot of the ally selection dialog, with its gem price; a click asks the
/// dialog to unlock it, and the dialog hides it once unlocked.
/// </summary>
public class AllySelect_SlotUnlock : MonoBehaviour
{
	public static AllySelect_SlotUnlock Instance;

	[SerializeField]
	private AllySelect_MainCtrl csMainCtrl;
	[SerializeField]
	private UILabel label_Cost;
	[SerializeField]
	private GameObject gobj_Button_Unlock;

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		UIEventListener.Get(gobj_Button_Unlock).onClick += OnButtonClick;
	}

	void OnDestroy ()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void SetUnlockCost(int cost)
	{
		label_Cost.text = cost.ToString();
	}

	public void ShowWidget(bool show)
	{
		gameObject.SetActive(show);
	}

	void OnButtonClick(GameObject go)
	{
		csMainCtrl.OnUnlockRequest();
	}
}
