using UnityEngine;
using System.Collections;

/// <summary>
/// The skill tree of the training screen: one row (OneSkillList, a TrainOneListView) per ability
/// the hero can reach at his top level, each row holding that ability's levels.
/// </summary>
public class SkillListGridView : MonoBehaviour
{
	public UIGrid grid;

	/// <summary>
	/// Rebuilds the rows: nowProperty is what the hero has, maxProperty what he has at his top
	/// level.
	/// </summary>
	public void InitAbilityTree(HeroLevelProperty nowProperty, HeroLevelProperty maxProperty, HeroType hero)
	{
		ClearAll();

		foreach (AbilityAndLevel maxAbilityLevel in maxProperty.abilityAndLevelList)
		{
			GameObject row = Instantiate(Resources.Load("Profabs/UI/Train/OneSkillList")) as GameObject;
			row.name = "OneSkillList";
			row.transform.parent = grid.transform;
			row.transform.localScale = new Vector3(1, 1, 1);
			TrainOneListView rowView = row.GetComponent<TrainOneListView>();
			rowView.InitOneListView(nowProperty, maxAbilityLevel, hero);
		}
	}

	/// <summary>
	/// Lays the rows and their cells out a frame later, once the new objects are in place and the
	/// cleared ones gone.
	/// </summary>
	public IEnumerator RePosition()
	{
		yield return null;

		foreach (TrainOneListView rowView in grid.GetComponentsInChildren<TrainOneListView>())
		{
			rowView.gridScripts.Reposition();
		}
		grid.Reposition();
	}

	public void ClearAll()
	{
		foreach (Transform row in grid.transform)
		{
			Destroy(row.gameObject);
		}
	}
}
