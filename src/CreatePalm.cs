/*
 * Waits until UnitManager.IsInited before building a SkillCaster that holds skill 10600.
 * ReleaseSkill casts it and spawns palmVFX as a child, so Start must have finished before
 * ReleaseSkill is called.
 */
using UnityEngine;
using System.Collections;

public class CreatePalm : MonoBehaviour
{
	private SkillCaster skillCaster;

	[SerializeField]
	private Transform palmVFX;

	public int AvalibleCount = 1;

	private IEnumerator Start()
	{
		while (!UnitManager.IsInited)
		{
			yield return null;
		}
		skillCaster = new SkillCaster();
		skillCaster.AddSpecSkill(10600);

	}

	public void ReleaseSkill()
	{
		skillCaster.UseSkill(0, Vector3.zero);

		Transform palm = (Transform)Instantiate(palmVFX, transform.position, transform.rotation);
		palm.parent = transform;
	}

}
