/*
 * In the scene named "Level_tuto", disables this object's sphere collider and clears the static
 * tower_b, which is shared by every instance. The coroutine then re-enables the collider once
 * other code sets tower_b back to true.
 */
using UnityEngine;
using System.Collections;

public class TowerOpenClose : MonoBehaviour
{
	private string nowLevelName;
	public static bool tower_b = true;

	void Start()
	{

		nowLevelName = Application.loadedLevelName;

		if (nowLevelName == "Level_tuto")
		{
			gameObject.GetComponent<SphereCollider>().enabled = false;
			tower_b = false;
			StartCoroutine(TowerFunState());
		}
	}

	void Update()
	{

	}

	IEnumerator TowerFunState()
	{
		while (!tower_b)
		{
			yield return null;
		}
		gameObject.GetComponent<SphereCollider>().enabled = true;
	}
}
