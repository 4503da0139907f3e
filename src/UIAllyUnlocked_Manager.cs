/*
 * Fills a reward item with the ally's localized name, atlas, sprite and rarity and shows or hides
 * the dialog, and OnButtonClick only hides it.
 */
using UnityEngine;

public class UIAllyUnlocked_Manager : MonoBehaviour
{
	public FeedBackItemCtrl rewardItem;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetData(AllyTower ally)
	{
        RewardItem item = new RewardItem();
        // The ally's name is used as a localization key.
        item.itemName = TextLocalization.GetText(ally.name);
        item.atlasName = ally.atlasName;
        item.spriteName = ally.spriteName;
        item.rarity = ally.Rarity;
        this.rewardItem.SetItem(item);
    }

    public void ShowDialog(bool show)
    {
        this.gameObject.SetActive(show);
    }


    public void OnButtonClick(GameObject go)
    {
        ShowDialog(false);
    }

}
