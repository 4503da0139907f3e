/*
 * Lets the player enter a name. Register copies non-empty input from nameInput to Player.instance,
 * saves it and closes the view; CloseRegisterView closes without saving.
 */
using UnityEngine;

public class RegisterView : MonoBehaviour {
    public UIInput nameInput;
    public UIInput messageInput;

    public UISprite avatarSprite;
    public UILabel nameLabel;

    Player player;

    // Use this for initialization
    void Start ()
    {
        InitView();
    }

    void InitView()
    {
        player = Player.instance;
    }

    // Update is called once per frame
    void Update () {
	
	}

    void CloseRegisterView() 
    {
        Destroy(this.gameObject);
    }

    void Register() 
    {   
        string name = nameInput.text;
        // Empty input only logs and keeps the view open; a whitespace-only name passes this check.
        if (name.Length == 0) {
            OutLog.Instance.Log("name.Length == 0");
            return;
        }

        player.name = name;
        player.SavePlayerData();

        Destroy(this.gameObject);
    }
}
