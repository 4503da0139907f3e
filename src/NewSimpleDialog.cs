using UnityEngine;

/// <summary>
/// A modal dialog of the PopupLayer showing something collected: a title, the item's icon in a
/// rarity rim (a sprite from an atlas, or a picture), a text and an OK button.
/// </summary>
public class NewSimpleDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel label_Title;
	[SerializeField]
	private UISprite sprite_Rim;
	[SerializeField]
	private UISprite sprite_Icon;
	[SerializeField]
	private UITexture texture_Icon;
	[SerializeField]
	private UILabel label_Content;
	[SerializeField]
	private GameObject gobj_ButtonOK;

	private ViewCloseCallback onClose;

	void Start ()
	{
		UIEventListener.Get(gobj_ButtonOK).onClick += OnButtonClick;
	}

	/// <summary>
	/// A picture, when given, is shown instead of the atlas sprite. onCloseCallback (may be
	/// null) runs after OK has closed the dialog.
	/// </summary>
	public void SetNewSimpleDialogInfo(string title, string rimSpriteName, string atlasName, string spriteName,
		Texture picture, string content, ViewCloseCallback onCloseCallback)
	{
		label_Title.text = title;
		sprite_Rim.spriteName = rimSpriteName;

		if (picture != null)
		{
			texture_Icon.mainTexture = picture;
			texture_Icon.gameObject.SetActive(true);
			sprite_Icon.gameObject.SetActive(false);
		}
		else
		{
			sprite_Icon.atlas = UISupport.GetAtlasByName(atlasName);
			sprite_Icon.spriteName = spriteName;
			sprite_Icon.gameObject.SetActive(true);
			texture_Icon.gameObject.SetActive(false);
		}

		label_Content.text = content;
		onClose = onCloseCallback;
	}

	void OnButtonClick(GameObject go)
	{
		PopupLayer.Instance.ClosePopupModelView();

		if (onClose != null)
		{
			onClose();
		}
	}
}
