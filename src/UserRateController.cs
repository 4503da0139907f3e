/*
 * Drives the rate-us dialog view. It wires its three buttons to onButtonClick with a ButtonType
 * and loads the pig sprite's atlas from a cached asset bundle. When the mask is dismissed, it
 * swaps the mask for the shown content.
 */
using UnityEngine;

public class UserRateController : MonoBehaviour
{
	public delegate void ButtonClickDelegate(ButtonType btnType);

	public enum ButtonType
	{
		Button_OK,
		Button_Close,
		Button_NoThanks
	}

	[SerializeField] GameObject btn_OK = null;
	[SerializeField] GameObject btn_NextTime = null;
	[SerializeField] GameObject btn_Nevermore = null;
	[SerializeField] GameObject GO_Show;
	[SerializeField] GameObject GO_Mask;
	[SerializeField] private UISprite pigSprite;

	public ButtonClickDelegate onButtonClick;

	private void Start ()
	{
		LoadAssetBundle.Instance.LoadAssetBundleAsyncFromCache("CutSceneAtlas", InitHandler, null);

		UIEventListener.Get(btn_OK).onClick = OnButtonClick;
		UIEventListener.Get(btn_NextTime).onClick = OnButtonClick;
		UIEventListener.Get(btn_Nevermore).onClick = OnButtonClick;
		
	}

	private void InitHandler(AssetBundle ab)
	{
		UIAtlas cutSceneAtlas = ab.Load("CutSceneAtlas", typeof (UIAtlas)) as UIAtlas;
		// Unload(false) frees the bundle but keeps the loaded atlas, which is still assigned on
		// the next line.
		ab.Unload (false);
		pigSprite.atlas = cutSceneAtlas;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Q))
		{
			animation.Play("RateDlgPopup");
		}
	}
	
	/// <summary>
	/// The Next Time button reports Button_Close and Nevermore reports Button_NoThanks. With
	/// onButtonClick null, any click does nothing.
	/// </summary>
	private void OnButtonClick(GameObject go)
	{
		if (go == btn_OK)
		{
			if (onButtonClick != null)
				onButtonClick(ButtonType.Button_OK);
		}
		else if (go == btn_NextTime)
		{
			if (onButtonClick != null)
				onButtonClick(ButtonType.Button_Close);
		}
		else if (go == btn_Nevermore)
		{
			if (onButtonClick != null)
				onButtonClick(ButtonType.Button_NoThanks);
		}			
	}

	public void SetNevermoreButton(bool show)
	{
		btn_Nevermore.SetActive(show);
		// Hiding Nevermore also skips the mask step by showing the content immediately.
		if (!show)
		{
			OnMaskClicked();
		}			
	}

	public void OnMaskClicked()
	{
		GO_Mask.SetActive(false);
        GO_Show.SetActive(true);
	}
}
