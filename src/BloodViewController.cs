using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The HP bars over the units of a level: once registered, every unit that spawns gets a bar
/// (Blood/BloodBar) under this object, kept over the unit and filled by its HP, and loses it when
/// it is destroyed.
/// </summary>
public class BloodViewController : MonoBehaviour
{
	private Dictionary<Unit, UISlider> hpViewDic = new Dictionary<Unit, UISlider>();

	/// <summary>
	/// Registers once; a second call does not add the handlers twice.
	/// </summary>
	public void RegistDelegate()
	{
		UnitManager.SpawnEvent -= OnUnitSpawn;
		UnitManager.DestroyEvent -= OnUnitDestroy;
		UnitManager.SpawnEvent += OnUnitSpawn;
		UnitManager.DestroyEvent += OnUnitDestroy;
	}

	/// <summary>
	/// On leaving the level: every bar goes and no more units are followed.
	/// </summary>
	public void ClearnAllHPViewAndDelegate()
	{
		UnitManager.SpawnEvent -= OnUnitSpawn;
		UnitManager.DestroyEvent -= OnUnitDestroy;

		foreach (UISlider view in hpViewDic.Values)
		{
			if (view != null)
			{
				Destroy(view.gameObject);
			}
		}
		hpViewDic.Clear();
	}

	void OnDestroy()
	{
		UnitManager.SpawnEvent -= OnUnitSpawn;
		UnitManager.DestroyEvent -= OnUnitDestroy;
	}

	void OnUnitSpawn(Unit unit)
	{
		if (hpViewDic.ContainsKey(unit))
		{
			return;
		}
		GameObject prefab = Resources.Load(Const.BloodProfabPath + Const.BloodBarProfabName) as GameObject;
		GameObject view = NGUITools.AddChild(gameObject, prefab);
		UISlider slider = view.GetComponent<UISlider>();
		if (slider == null)
		{
			slider = view.GetComponentInChildren<UISlider>();
		}
		hpViewDic.Add(unit, slider);
		UpdateView(unit, slider);
	}

	void OnUnitDestroy(Unit unit)
	{
		UISlider view;
		if (hpViewDic.TryGetValue(unit, out view))
		{
			hpViewDic.Remove(unit);
			if (view != null)
			{
				Destroy(view.gameObject);
			}
		}
	}

	void LateUpdate()
	{
		foreach (KeyValuePair<Unit, UISlider> pair in hpViewDic)
		{
			UpdateView(pair.Key, pair.Value);
		}
	}

	void UpdateView(Unit unit, UISlider view)
	{
		if (view == null)
		{
			return;
		}
		float maxHP = unit.MaxHP;
		view.sliderValue = maxHP > 0f ? unit.HP / maxHP : 0f;

		// Over the unit on screen, as the in-game UI places its tower skills.
		if (UICamera.currentCamera != null)
		{
			Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(IsoUtility.Vec3DToScreen(unit.Position));
			uiPos.z = 0;
			view.transform.position = uiPos;
		}
	}
}
