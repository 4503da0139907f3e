using UnityEngine;

/// <summary>
/// A tip dialog standing alone over the screen (Standalone_Tuto_UI): one text and an OK button,
/// as a modal view of the PopupLayer.
/// </summary>
public class StandaloneView : MonoBehaviour
{
	[SerializeField]
	private UILabel label_Content;
	[SerializeField]
	private GameObject gobj_ButtonOK;

	/// <summary>
	/// Puts the tip up. logicCamera is the screen's UI camera, turned off while the tip is up
	/// (null leaves it on), as PopupLayer.PopupModelView does.
	/// </summary>
	public static StandaloneView CreateStandAloneDialog(UICamera logicCamera, string content)
	{
		GameObject go = Instantiate(Resources.Load(Const.PoupUIPath + Const.StandaloneTutoUIName)) as GameObject;
		PopupLayer.Instance.PopupModelView(logicCamera, go.transform, true);
		StandaloneView view = go.GetComponent<StandaloneView>();
		view.label_Content.text = content;
		return view;
	}

	void Start ()
	{
		UIEventListener.Get(gobj_ButtonOK).onClick += OnButtonClick;
	}

	void OnButtonClick(GameObject go)
	{
		PopupLayer.Instance.ClosePopupModelView();
	}
}
