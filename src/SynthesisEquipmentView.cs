using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One piece of equipment made from fragments on the raid screen: a cell per fragment, marked
/// when the player holds it; a click on a missing fragment asks the raid screen for players to
/// take it from.
/// </summary>
public class SynthesisEquipmentView : MonoBehaviour
{
	/// <summary>
	/// The fragment cells in order, each with its Owned mark; cells past the fragment count hide.
	/// </summary>
	public List<GameObject> fragmentCells;

	private Dictionary<GameObject, int> cellFragmentIDs = new Dictionary<GameObject, int>();

	public void InitSynthesisEquipmentViewByEid(int eid)
	{
		EquipMentTable et = (EquipMentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.EquipmentConfig);
		List<Fragment> fragments = et.GetAllFragmentByEquipID(eid);
		List<int> owned = NetPlayer.Instance.GetFragmentIDList();

		cellFragmentIDs.Clear();
		for (int i = 0; i < fragmentCells.Count; i++)
		{
			GameObject cell = fragmentCells[i];
			if (i >= fragments.Count)
			{
				cell.SetActive(false);
				continue;
			}
			cell.SetActive(true);
			int fragmentID = fragments[i].fragmentid;
			cellFragmentIDs[cell] = fragmentID;

			Transform mark = cell.transform.Find("Owned");
			if (mark != null)
			{
				mark.gameObject.SetActive(owned.Contains(fragmentID));
			}
			UIEventListener.Get(cell).onClick = OnFragmentClick;
		}
	}

	void OnFragmentClick(GameObject cell)
	{
		int fragmentID = cellFragmentIDs[cell];
		if (NetPlayer.Instance.GetFragmentIDList().Contains(fragmentID))
		{
			return;
		}
		GemsController gems = NGUITools.FindInParents<GemsController>(gameObject);
		if (gems != null)
		{
			gems.WantRobGem(fragmentID);
		}
	}
}
