using UnityEngine;

/// <summary>
/// The welcome screen's dialog about a newer version, from the server's version check: shown
/// when the answer says there is one (ret 1), with the server's title and text. Update opens the
/// download page (scanning). An update of level 1 or more is required: the dialog has no cancel
/// and stays up; a lower level may be cancelled.
/// </summary>
public class CheckVersionFromServerController : MonoBehaviour
{
	[SerializeField]
	private GameObject gobj_Dialog;
	[SerializeField]
	private UILabel label_Title;
	[SerializeField]
	private UILabel label_Desc;
	[SerializeField]
	private GameObject gobj_ButtonUpdate;
	[SerializeField]
	private GameObject gobj_ButtonCancel;

	private string downloadUrl;
	private bool mustUpdate;

	void Start ()
	{
		UIEventListener.Get(gobj_ButtonUpdate).onClick += OnButtonClick;
		UIEventListener.Get(gobj_ButtonCancel).onClick += OnButtonClick;
	}

	public void ShowDialog(string scanning, string title, string desc, int ret, int update_level)
	{
		if (ret != 1)
		{
			return;
		}
		downloadUrl = scanning;
		mustUpdate = update_level >= 1;

		label_Title.text = title;
		label_Desc.text = desc;
		gobj_ButtonCancel.SetActive(!mustUpdate);
		gobj_Dialog.SetActive(true);
	}

	void OnButtonClick(GameObject go)
	{
		if (go == gobj_ButtonUpdate)
		{
			Application.OpenURL(downloadUrl);
			if (mustUpdate)
			{
				return;
			}
		}
		gobj_Dialog.SetActive(false);
	}
}
