using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The equipment page of the training screen: one cell per piece of equipment the player has
/// bought, named by its id, with its Equiped mark on when the hero wears it.
/// </summary>
public class EquipmentViewVController : MonoBehaviour
{
	public UIGrid equipmentGrid;
	public GameObject equipmentCellPrefab;

	public void InitEquipmentView(List<int> purchasedEquipments, List<int> equipedList, HeroLevelProperty heroProperty)
	{
		ClearEquipmentView();

		foreach (int equipmentID in purchasedEquipments)
		{
			GameObject cell = NGUITools.AddChild(equipmentGrid.gameObject, equipmentCellPrefab);
			cell.name = equipmentID.ToString();
			UILabel label = cell.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = equipmentID.ToString();
			}
			Transform mark = cell.transform.Find("Equiped");
			if (mark != null)
			{
				mark.gameObject.SetActive(equipedList.Contains(equipmentID));
			}
		}
		equipmentGrid.Reposition();
	}

	public void ClearEquipmentView()
	{
		// Hidden at once, so a layout before the end of the frame leaves them out.
		foreach (Transform cell in equipmentGrid.transform)
		{
			cell.gameObject.SetActive(false);
			Destroy(cell.gameObject);
		}
	}
}
