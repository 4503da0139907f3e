/*
 * Shows a modal "not enough" popup for gems, coins or a custom message and reports the player's
 * choice through onCloseDialog. ShowDialog or ShowCustomDialog loads the prefab, hands it to
 * PopupLayer and then calls SetDialog to fill the label and attach the callback. On OK, a Gem or
 * Coin popup opens the store on the matching tab and reports true only when the store closes. A
 * Custom popup reports true at once, and Cancel reports false.
 */
using UnityEngine;

public class PopupNotEnoughDialog : MonoBehaviour
{
	public boolDelegate onCloseDialog;

	[SerializeField]
	private GameObject gobj_ButtonCancel;
	[SerializeField]
	private GameObject gobj_ButtonOK;

	[SerializeField]
	private UILabel label_Content;

	/// <summary>
	/// Set by SetDialog and read on OK to choose between opening the store and reporting straight
	/// away.
	/// </summary>
	private ResourceType type;

	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(gobj_ButtonOK).onClick += OnButtonClick;
		UIEventListener.Get(gobj_ButtonCancel).onClick += OnButtonClick;
	}

	void OnButtonClick(GameObject go)
	{
		// The popup is closed before any branch, so a click on either button dismisses it even
		// when no callback fires.
		PopupLayer.Instance.ClosePopupModelView();

		if (go == gobj_ButtonOK)
		{
			if (type == ResourceType.Gem)
			{
				StoreManager.Instance.ShowDialog(null, OnStoreClose, StoreDialogMgr.StoreTabEnum.Gem);
			}
			else if (type == ResourceType.Coin)
			{
				StoreManager.Instance.ShowDialog(null, OnStoreClose, StoreDialogMgr.StoreTabEnum.Coin);
			}
			else if (type == ResourceType.Custom)
			{
                if (onCloseDialog != null)
                    onCloseDialog(true);
			}

			return;
		}
        else if (go == gobj_ButtonCancel)
        {
            if (onCloseDialog != null)
                onCloseDialog(false);
        }
	}

	void OnStoreClose()
	{
        if (onCloseDialog != null)
    		onCloseDialog(true);
	}

	/// <summary>
	/// Callbacks are attached with +=, so calling SetDialog again on the same instance adds another
	/// subscriber instead of replacing the first.
	/// </summary>
	private void SetDialog(ResourceType resType, boolDelegate closeCallBack, string textContent = "")
	{
		switch (resType)
		{
		case ResourceType.Gem:
			label_Content.text = TextLocalization.GetText("UI_Genaric_Desc_Need_More_Gem_String");
			onCloseDialog += closeCallBack;
			break;
		case ResourceType.Coin:
			label_Content.text = TextLocalization.GetText("UI_Genaric_Desc_Need_More_Coin_String");
			onCloseDialog += closeCallBack;
			break;
		case ResourceType.Custom:
		default:
			// With an empty textContent the label keeps its prefab text and closeCallBack is not
			// attached, and ShowDialog passes no text, so a Custom popup shown through it never
			// calls back.
			if (textContent != string.Empty)
			{
				// Text that is a localization key is translated, and anything else is shown as
				// given.
				if (Localization.Exists(textContent))
					label_Content.text = TextLocalization.GetText(textContent);
				else
					label_Content.text = textContent;
				onCloseDialog += closeCallBack;
			}
			break;
		}

		this.type = resType;
	}

	public static void ShowDialog(ResourceType resType, boolDelegate closeCallBack = null)
	{
		string path = "Profabs/Generic_Not_Enough_Popup";
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		GameObject dialogGO = Instantiate(prefab) as GameObject;
		dialogGO.AddComponent<UIPanel>().depth = 1900;

		PopupLayer.Instance.PopupModelView(null, dialogGO.transform, false);

		var ctrl = dialogGO.GetComponent<PopupNotEnoughDialog>();
		ctrl.SetDialog(resType, closeCallBack);
	}

	public static void ShowCustomDialog(ResourceType resType, boolDelegate closeCallBack, string localizationKey, string prefabPathString = "Profabs/Generic_Not_Enough_Popup")
	{
		string path = prefabPathString;
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		GameObject dialogGO = Instantiate(prefab) as GameObject;

		PopupLayer.Instance.PopupModelView(null, dialogGO.transform, false);

		var ctrl = dialogGO.GetComponent<PopupNotEnoughDialog>();
		ctrl.SetDialog(resType, closeCallBack, localizationKey);
	}
}
