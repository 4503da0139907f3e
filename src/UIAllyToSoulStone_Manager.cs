/*
 * Shows an ally card with rarity stars and a soul stone count, and OnButtonClick hides it and
 * fires the callback from SetCloseCallback once.
 */
using UnityEngine;


public class UIAllyToSoulStone_Manager : MonoBehaviour
{
	[SerializeField]
	private FeedBackItemCtrl csAllyMgr;
	[SerializeField]
	private UIAllyToSoulStone_RarityStarsMgr csRarityStarsMgr;

	[SerializeField]
	private UILabel label_SoulStoneNum;

	private voidDelegate onClose;

	public void SetData(AllyTower ally, int soulStoneNum)
	{
		RewardItem item = new RewardItem();
		item.atlasName = ally.atlasName;
		item.spriteName = ally.spriteName;
		item.rarity = ally.Rarity;
		csAllyMgr.SetItem(item);

		csRarityStarsMgr.SetStarNum(ally.Rarity);

		label_SoulStoneNum.text = "1";
	}

	public void ShowDialog(bool show)
	{
		gameObject.SetActive(show);
	}

	public void SetCloseCallback(voidDelegate closeCallback)
	{
		onClose = closeCallback;
	}

	public void OnButtonClick(GameObject go)
	{
		ShowDialog(false);

		if (onClose != null)
		{
			onClose();
			// Cleared after the call, so a second click does nothing until SetCloseCallback is
			// called again.
			onClose = null;
		}
	}
}
