using UnityEngine;

/// <summary>
/// Dragging an ally tower card of the ally tower screen onto a tower slot: while pressed, the
/// card's tower is the one held (SelectTowerName, its monster ID) and the slots widen to catch
/// it; let go over a slot, the tower goes into that slot.
/// </summary>
public class AllyTowerDragView : MonoBehaviour
{
	/// <summary>
	/// The monster ID of the tower last picked up; 0 for none.
	/// </summary>
	public static int SelectTowerName;

	private AllyTowerView towerView;
	private AllyTowerViewController controller;

	void Start ()
	{
		towerView = GetComponent<AllyTowerView>();
		controller = FindObjectOfType<AllyTowerViewController>();
	}

	void OnPress(bool isPressed)
	{
		AllyTower tower = towerView.GetTower();
		if (tower == null)
		{
			return;
		}

		if (isPressed)
		{
			SelectTowerName = tower.monsterID;
			controller.ChangeToDragModel();
			return;
		}

		controller.DragOver();
		GameObject target = UICamera.hoveredObject;
		if (target == null)
		{
			return;
		}
		foreach (BoxCollider slot in controller.allyTowerSlots)
		{
			if (slot != null && slot.gameObject == target)
			{
				controller.SetAllyTowerToSlot(towerView, slot.transform);
				return;
			}
		}
	}
}
