/*
 * Singleton, found or created on first use, that opens the rate-us popup and handles its result.
 * ShowDialog instantiates the prefab, routes its button callback to BtnClickRecv and disables
 * CameraControl. BtnClickRecv closes the popup and saves the current GameVersion under
 * UserReviewVersion for OK and No Thanks. It also notifies the receiver, and on iPhone an OK press
 * opens the URL saved under ItunesAppleUrl.
 */
using UnityEngine;

public class UserRateManager : MonoBehaviour
{
	public delegate void DialogCloseDelegate(UserRateController.ButtonType btnType);
	public DialogCloseDelegate onDialogClose;	

	private const string UserReviewVersionKeyName = "UserReviewVersion";

	private static UserRateManager instance;
	public static UserRateManager Instance
	{
		get
		{
			// An existing object named UserRateManager is reused; only a newly created one is
			// marked DontDestroyOnLoad.
			if (instance == null)
			{
				GameObject go = GameObject.Find("UserRateManager");
				if (go == null)
				{
					go = new GameObject("UserRateManager");
					go.name = "UserRateManager";
					DontDestroyOnLoad(go);
					go.AddComponent<UserRateManager>();
				}
				instance = go.GetComponent<UserRateManager>();
			}
			return instance;
		}
	}

	void Start () 
	{
	}

	private void BtnClickRecv(UserRateController.ButtonType btnType)
	{
		PopupLayer.Instance.ClosePopupModelView();

        if (btnType == UserRateController.ButtonType.Button_NoThanks)
		{
			{
				PlayerPrefs.SetString(UserReviewVersionKeyName, PlayerPrefs.GetString("GameVersion"));
				PlayerPrefs.Save();
			}
		}

		if (onDialogClose != null)
			onDialogClose(btnType);

		// For OK, the receiver runs before the URL opens and before the version is recorded.
		if (btnType == UserRateController.ButtonType.Button_OK)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				Application.OpenURL (PlayerPrefs.GetString("ItunesAppleUrl"));
			
			{
				PlayerPrefs.SetString(UserReviewVersionKeyName, PlayerPrefs.GetString("GameVersion"));
				PlayerPrefs.Save();
			}
		}
	}

	public void ShowDialog(UICamera uiCamera, DialogCloseDelegate receiver, bool hideNoThanksBtn)
	{
		LevelUnlock_RateUs.rateUsState = true;
		GameObject prefIns = Instantiate(Resources.Load(Const.PoupUIPath + Const.UserRateDlgName)) as GameObject;
		PopupLayer.Instance.PopupModelView(uiCamera, prefIns.transform, true);
		UserRateController csURCtrller = prefIns.GetComponent<UserRateController>();
		csURCtrller.onButtonClick = BtnClickRecv;
		csURCtrller.SetNevermoreButton(!hideNoThanksBtn);

		onDialogClose = receiver;

		CameraControl.Instance.enabled = false;
	}

	/// <summary>
	/// Returns false when no record exists. If GameVersion later changes, the old record no longer
	/// matches and this returns false again.
	/// </summary>
	public bool HasAutoPopupRecord()
	{
		string gameVersion = PlayerPrefs.GetString("GameVersion");

		if (!PlayerPrefs.HasKey(UserReviewVersionKeyName))
			return false;

		return (PlayerPrefs.GetString(UserReviewVersionKeyName) == PlayerPrefs.GetString("GameVersion"));
	}

	public void ClearAutoPopupRecord()
	{
		PlayerPrefs.DeleteKey(UserReviewVersionKeyName);
	}
}
