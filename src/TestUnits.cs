/*
 * Spawns the hero units one frame after start, stores them on LevelManager, and places each at its
 * Inspector position, facing 180 degrees in idle. Unit 100 is always created; units 110 and 120
 * are created only when WorldMapManager reports their selection flag.
 */
using UnityEngine;
using System.Collections;

public class TestUnits : MonoBehaviour
{
	public Vector3 wuKongPosition = new Vector3(-4.076172f, 0, -6.090512f);
	public Vector3 sandyPosition = new Vector3(8.693359f, 0, -4.35f);
	public Vector3 pigsyPosition = new Vector3(6.693359f, 0, -4.3504f);

	private IEnumerator Start()
	{
		// The one-frame wait lets the other Start methods in the scene run before any unit is
		// created.
		yield return null;
		LevelManager.Instance.Wukong = UnitManager.CreateUnit(100);
		LevelManager.Instance.Wukong.Position = wuKongPosition;
		// TargetPos is also set to the spawn point, so the unit's target matches where it stands.
		LevelManager.Instance.Wukong.props.SetProp(UnitProperty.TargetPos, wuKongPosition, false);
		LevelManager.Instance.Wukong.Rotation = new Vector3(0, 180, 0);
		LevelManager.Instance.Wukong.Animation = "idle";
		
		if (WorldMapManager.Instance.IsShaSelect)	
		{
			LevelManager.Instance.Sandy = UnitManager.CreateUnit(110);
			LevelManager.Instance.Sandy.Position = sandyPosition;
			LevelManager.Instance.Sandy.props.SetProp(UnitProperty.TargetPos, sandyPosition, false);
			LevelManager.Instance.Sandy.Rotation = new Vector3(0, 180, 0);
			LevelManager.Instance.Sandy.Animation = "idle";
		}
	
		if (WorldMapManager.Instance.IsZhuSelect)	
		{
			LevelManager.Instance.Pigsy = UnitManager.CreateUnit(120);
			LevelManager.Instance.Pigsy.Position = pigsyPosition;
			LevelManager.Instance.Pigsy.props.SetProp(UnitProperty.TargetPos, pigsyPosition, false);
			LevelManager.Instance.Pigsy.Rotation = new Vector3(0, 180, 0);
			LevelManager.Instance.Pigsy.Animation = "idle";
		}
	}
		
}
