using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ally slots of the gate entry panel: a fixed row of cards, of which the first slotsNum (as
/// many as InitSelectedAllyTower is given) can hold an ally. A slot is empty when its card has
/// no ally tower.
/// </summary>
public class GateSelectedCardsMgr : MonoBehaviour
{
	public List<GateAllyTowerScript> selectedAllyCards;

	private int slotsNum;

	/// <summary>
	/// usedAllyTowerList has one entry per usable slot, null for an empty one. Slots past it are
	/// hidden.
	/// </summary>
	public void InitSelectedAllyTower(List<AllyTower> usedAllyTowerList)
	{
		slotsNum = Mathf.Min(usedAllyTowerList.Count, selectedAllyCards.Count);
		for (int i = 0; i < selectedAllyCards.Count; i++)
		{
			selectedAllyCards[i].gameObject.SetActive(i < slotsNum);
			if (i < slotsNum && usedAllyTowerList[i] != null)
			{
				SetSlot(i, usedAllyTowerList[i]);
			}
			else
			{
				ClearSlot(i);
			}
		}
	}

	/// <summary>
	/// Into the first empty slot; with every slot taken the ally is dropped.
	/// </summary>
	public void AddSelectedAlly(AllyTower at)
	{
		for (int i = 0; i < slotsNum; i++)
		{
			if (IsSlotEmpty(i))
			{
				SetSlot(i, at);
				return;
			}
		}
	}

	/// <summary>
	/// Matched by towerID; only the first match is cleared.
	/// </summary>
	public void RemoveSelectedAlly(AllyTower at)
	{
		if (at == null)
		{
			return;
		}
		for (int i = 0; i < slotsNum; i++)
		{
			if (!IsSlotEmpty(i) && selectedAllyCards[i].allyCard.allyTower.towerID == at.towerID)
			{
				ClearSlot(i);
				at.inUse = false;
				return;
			}
		}
	}

	/// <summary>
	/// Where a card flies to or from: for null the first empty slot, otherwise the slot holding
	/// the same towerID. Null when there is no such slot.
	/// </summary>
	public Transform GetSelectedCardPosition(AllyTower at)
	{
		for (int i = 0; i < slotsNum; i++)
		{
			if (at == null)
			{
				if (IsSlotEmpty(i))
				{
					return selectedAllyCards[i].transform;
				}
			}
			else if (!IsSlotEmpty(i) && selectedAllyCards[i].allyCard.allyTower.towerID == at.towerID)
			{
				return selectedAllyCards[i].transform;
			}
		}
		return null;
	}

	public bool IsSlotsFull()
	{
		for (int i = 0; i < slotsNum; i++)
		{
			if (IsSlotEmpty(i))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Tells the player every slot is taken: the filled cards play their tweens again.
	/// </summary>
	public void showFullEffect()
	{
		for (int i = 0; i < slotsNum; i++)
		{
			if (IsSlotEmpty(i))
			{
				continue;
			}
			foreach (UITweener tween in selectedAllyCards[i].allyCard.GetComponents<UITweener>())
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}

	bool IsSlotEmpty(int index)
	{
		return selectedAllyCards[index].allyCard.allyTower == null;
	}

	void SetSlot(int index, AllyTower at)
	{
		AllySelect_AllyCard card = selectedAllyCards[index].allyCard;
		card.gameObject.SetActive(true);
		card.SetAllyTower(at);
		at.inUse = true;
	}

	void ClearSlot(int index)
	{
		AllySelect_AllyCard card = selectedAllyCards[index].allyCard;
		card.allyTower = null;
		card.towerID = 0;
		card.gameObject.SetActive(false);
	}
}
