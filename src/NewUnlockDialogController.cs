/*
 * Shows newly unlocked rewards one popup at a time. StartShowUnlockItems turns RewardManager's new
 * hero, ally, skill and equipment lists into RewardItems and enqueues a type code 0–3 for each
 * entry, then shows the first popup. Each OnButtonClick shows the next one. When the item queue
 * runs out, the content and background are hidden and onShowEnd fires; it also fires at once when
 * nothing was queued.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewUnlockDialogController : MonoBehaviour
{
	public FeedBackItemCtrl csItemCtrl;

	public voidDelegate onShowEnd;

	/// <summary>
	/// mTaskType gets one code per list entry. ShowItem dequeues one code each time, but only
	/// mTaskItem's count decides whether anything is left.
	/// </summary>
	private Queue<int> mTaskType = new Queue<int>();
	private Queue<RewardItem> mTaskItem = new Queue<RewardItem>();

	[SerializeField] 
	GameObject gobj_Content;

    [SerializeField]
    GameObject prefabBg;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

	/// <summary>
	/// Returns false without touching either queue once mTaskItem is empty. Otherwise it fills
	/// csItemCtrl with the next item and replays the TweenScale from its start with zero delay.
	/// </summary>
	bool ShowItem()
	{
		if (mTaskItem.Count == 0)
			return false;

		int taskType = mTaskType.Dequeue();

		gobj_Content.SetActive(true);
        prefabBg.SetActive(true);
		csItemCtrl.SetItem(mTaskItem.Dequeue());
		TweenScale scCtrller = gobj_Content.GetComponent<TweenScale>();
		scCtrller.delay = 0;
		scCtrller.ResetToBeginning();
		scCtrller.PlayForward();
		return true;
	}

	/// <summary>
	/// Serves as both the advance button and the first-show call: each press shows the next item,
	/// and the press after the last one closes the dialog.
	/// </summary>
	public void OnButtonClick()
	{
		if (!ShowItem())
		{
			gobj_Content.SetActive(false);
            prefabBg.SetActive(false);
			if (onShowEnd != null)
				onShowEnd();
		}
	}

	public void StartShowUnlockItems()
	{
		// Both queues are cleared first, so a repeated call starts over instead of appending to
		// leftovers.
		mTaskType.Clear();
		mTaskItem.Clear();

		foreach (int heroUnitID in RewardManager.Instance.newHeroIDs)
		{
			mTaskType.Enqueue(0);
			HeroTable csHTable = (HeroTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroTable);
			HeroBase newHeroInfo = csHTable.GetHeroBaseByUnitType(heroUnitID);
			RewardItem newRewardItem = new RewardItem();
			newRewardItem.id = newHeroInfo.modelID;
			newRewardItem.atlasName = newHeroInfo.GetAtlasName();
			newRewardItem.spriteName = newHeroInfo.GetSpriteName();
			newRewardItem.itemName = newHeroInfo.heroName;
			newRewardItem.rarity = 6;
			newRewardItem.num = 0;
		}

		foreach (int allyMonsterID in RewardManager.Instance.newAllyIDs)
		{
			mTaskType.Enqueue(1);
			MonsterTable mTable = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
			Monster newAlly = (Monster)mTable.GetMonsterByid(allyMonsterID);
			RewardItem newRewardItem = new RewardItem();
			newRewardItem.id = newAlly.monsterID;
			newRewardItem.atlasName = newAlly.atlasName;
			newRewardItem.spriteName = newAlly.spriteName;
			newRewardItem.itemName = newAlly.name;
			newRewardItem.rarity = newAlly.Rarity;
			// Allies of type TowerMonster get the ally description text; every other monster type
			// gets the enemy text.
			newRewardItem.itemDesc = TextLocalization.GetText(newAlly.monsterType == MonsterType.TowerMonster ? "UI_Unlock_Desc_Ally_String" : "UI_Unlock_Desc_Enemy_String");
			newRewardItem.num = 0;

			mTaskItem.Enqueue(newRewardItem);
		}

		foreach (NewUnlock newSkill in RewardManager.Instance.newSkills)
		{
			mTaskType.Enqueue(2);
			RewardItem newRewardItem = new RewardItem();
			newRewardItem.id = newSkill.itemID;
			newRewardItem.atlasName = newSkill.itemAtlasName;
			newRewardItem.spriteName = newSkill.itemSpriteName;
			newRewardItem.itemName = newSkill.itemName;
			newRewardItem.rarity = newSkill.itemRarity;
			newRewardItem.itemDesc = TextLocalization.GetText("UI_Hero_Desc_Skill_Unlock_String", TextLocalization.GetText(newSkill.itemOwner));
			newRewardItem.num = 0;
			mTaskItem.Enqueue(newRewardItem);
		}

		foreach (NewUnlock newEquipment in RewardManager.Instance.newEquipments)
		{
			mTaskType.Enqueue(3);
			RewardItem newRewardItem = new RewardItem();
			newRewardItem.id = newEquipment.itemID;
			newRewardItem.atlasName = newEquipment.itemAtlasName;
			newRewardItem.spriteName = newEquipment.itemSpriteName;
			newRewardItem.itemName = newEquipment.itemName;
			newRewardItem.rarity = newEquipment.itemRarity;
			newRewardItem.itemDesc = TextLocalization.GetText("UI_Hero_Desc_Equipment_Unlock_String", TextLocalization.GetText(newEquipment.itemOwner));
			newRewardItem.num = 0;

			mTaskItem.Enqueue(newRewardItem);
		}

		// With nothing queued, the dialog is never shown and onShowEnd is called straight away so
		// the caller can move on.
		if (mTaskItem.Count == 0)
		{
			if (onShowEnd != null)
				onShowEnd();
			return;
		}
		
		OnButtonClick();

		// The tween is enabled here explicitly, in addition to the replay inside ShowItem.
		TweenScale scCtrller = gobj_Content.GetComponent<TweenScale>();
		scCtrller.enabled = true;
		scCtrller.ResetToBeginning();
		scCtrller.PlayForward();
	}
}
