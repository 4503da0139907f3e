using UnityEngine;

/// <summary>
/// One reward as the reward screens show it: the item's icon in the rim of its rarity (with the
/// rarity's shine behind the rarer ones), how many, and its name. The name comes as the caller
/// gives it (callers localize it first).
/// </summary>
public class FeedBackItemCtrl : MonoBehaviour
{
	[SerializeField]
	private UISprite sprite_Icon;
	[SerializeField]
	private UISprite sprite_Rim;
	[SerializeField]
	private UILabel label_Num;
	[SerializeField]
	private UILabel label_Name;
	[SerializeField]
	private Transform tf_Shine;

	private RewardItem mItem;

	public RewardItem item
	{
		get { return mItem; }
	}

	/// <summary>
	/// A count of 0 or less (an unlock rather than a stack) hides the number. The name label keeps
	/// whatever ShowNameLabel last set.
	/// </summary>
	public void SetItem(RewardItem item)
	{
		mItem = item;

		sprite_Icon.atlas = UISupport.GetAtlasByName(item.atlasName);
		sprite_Icon.spriteName = item.spriteName;
		sprite_Rim.spriteName = UISupport.GetSpriteNameByRarity(item.rarity);

		if (item.num > 0)
		{
			label_Num.gameObject.SetActive(true);
			label_Num.text = "x" + item.num;
		}
		else
		{
			label_Num.gameObject.SetActive(false);
		}

		label_Name.text = item.itemName;

		SetShine(item.rarity);
	}

	public void ShowNameLabel(bool show)
	{
		label_Name.gameObject.SetActive(show);
	}

	/// <summary>
	/// The shine of the last item set is replaced; rarities without a shine leave none.
	/// </summary>
	void SetShine(int rarity)
	{
		foreach (Transform child in tf_Shine)
		{
			Destroy(child.gameObject);
		}

		GameObject shinePrefab = UISupport.GetRarityShinePrefab(rarity);
		if (shinePrefab != null)
		{
			NGUITools.AddChild(tf_Shine.gameObject, shinePrefab);
		}
	}
}
