using UnityEngine;

/// <summary>
/// A message dialog with a title, a text and one OK button. Used on its own in a screen (shown
/// with SetActive) or as a modal view of the PopupLayer, and inside LoadingAndMask as the
/// dialog shown when the wait runs out.
/// </summary>
public class SimpleDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel label_Title;
	[SerializeField]
	private UILabel label_Content;
	[SerializeField]
	private GameObject gobj_ButtonOK;

	/// <summary>
	/// Called once the dialog has closed on OK.
	/// </summary>
	public ViewCloseCallback closeDialogViewDelegate;

	void Start ()
	{
		UIEventListener.Get(gobj_ButtonOK).onClick += OnButtonClick;
	}

	public void SetContent(string title, string content)
	{
		label_Title.text = title;
		label_Content.text = content;
	}

	/// <summary>
	/// A dialog inside the PopupLayer closes the modal view on top (itself, or the mask holding
	/// it); one placed in a screen is only hidden, so the screen can show it again.
	/// </summary>
	void OnButtonClick(GameObject go)
	{
		if (NGUITools.FindInParents<PopupLayer>(gameObject) != null)
		{
			PopupLayer.Instance.ClosePopupModelView();
		}
		else
		{
			gameObject.SetActive(false);
		}

		if (closeDialogViewDelegate != null)
		{
			closeDialogViewDelegate();
		}
	}
}
