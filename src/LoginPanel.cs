/*
 * Takes a nickname from the label and trims it. A non-empty value is stored as both nickname and
 * UUID, in the player info and in PlayerPrefs. The panel then reports success through
 * loginDelegate without making any request.
 */
using UnityEngine;

public class LoginPanel : MonoBehaviour
{
	public UILabel nickNameInput;
	bool enable;

	public delegate void LoginDelegate (bool success);

	public LoginDelegate loginDelegate;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public bool isEnabled {
		get {
			return enable;
		}
		// Setting true clears the nickname text; setting false does nothing here.
		set {
			if (value) {
				if (nickNameInput)
					nickNameInput.text = string.Empty;
			}

		}
	}

	void OnButtonClick (GameObject go)
	{
		if (go.name.Equals ("LoginButton")) {
			string nickName = nickNameInput.text;
			nickName = nickName.Trim ();
			// A name that is blank after trimming is only logged, and the panel stays as it is.
			if (nickName.Length > 0) {
				PlayerBaseInfo playerBaseInfo = NetPlayer.Instance.GetPlayerBaseInfo ();
				playerBaseInfo.playerNickName = nickName;
				playerBaseInfo.playerUUID = nickName;
				PlayerPrefs.SetString ("playerNickName", nickName);
				PlayerPrefs.SetString ("uuid", nickName);
				isEnabled = false;
				// Called directly with a null status and empty text to finish login locally.
				// LoginNetDelegate only logs the text and then calls loginDelegate with true.
				LoginNetDelegate (null, string.Empty);
				
				
			} else {
				OutLog.Instance.LogError ("nick name length not > 0 -->" + nickName);
			}
		}

	}

	void LoginNetDelegate (string status, string text)
	{
	
		OutLog.Instance.Log ("LoginNetDelegate" + text);
		if (loginDelegate != null)
			loginDelegate (true);

	}
}
