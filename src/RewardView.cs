/*
 * Shows a reward popup with a description and the first item's icon, labels its button according
 * to the description, and announces that it has opened. Clicking announces the close, runs
 * myDelegate and destroys the popup.
 */
using UnityEngine;

public class RewardView : MonoBehaviour
{
	public delegate void RewardViewVoidDelegate ();

	public UILabel descriptionLabel;
	public UISprite lootIconSprite;
	public RewardViewVoidDelegate myDelegate;
	public UILabel okButtonText;
	bool isLink = false;

	public RewardView ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void LinkUIWidget ()
	{
		if (isLink == true)
			return;
		isLink = true;

	}

	public void InitRewardView (PopUpPackage rewardPackage)
	{
		descriptionLabel.text = rewardPackage.description;
		// Only items[0] is shown, so the package must have at least one item. Its atlas is loaded
		// from Resources under Const.AtlasPath.
		lootIconSprite.atlas = (Resources.Load (Const.AtlasPath + rewardPackage.items [0].atlasName, typeof(UIAtlas))) as UIAtlas;
		lootIconSprite.spriteName = rewardPackage.items [0].spriteName;

        // Descriptions starting with "MONSTER" get the collect button text; all others get OK.
        if (rewardPackage.description.StartsWith("MONSTER"))
        {
            okButtonText.text =  TextLocalization.GetText("UI_Daily_Reward_Btn_Collect_String");
        }
        else
        {
            okButtonText.text =TextLocalization.GetText("UI_General_Btn_OK_String");
        }

		EventManager.Instance.dispatchEvent ("Message_onOpenPopupPanel","InGameRewardPanel");
	}

	private void ClickPopUpView ()
	{
		EventManager.Instance.dispatchEvent ("Message_onClosePopup", null);
		if (myDelegate != null) {
			myDelegate ();
		} else {
			OutLog.Instance.LogError ("ClickPopUpView  myDelegate == nil");
		}
		// The popup is destroyed whether or not a delegate was set, and any delegate runs first.
		Destroy (this.gameObject);
		
	}


}
