/*
 * Animates target's x and y scale along two curves over totalTime seconds, one frame per step,
 * then snaps the scale to (1,1,1). The z scale stays 0 until that final snap.
 */
using UnityEngine;
using System.Collections;

public class UserRateDlgPopup : MonoBehaviour 
{
	public Transform target;
	public float totalTime = 1;
	public AnimationCurve curve_ScaleX = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve curve_ScaleY = AnimationCurve.Linear(0, 0, 1, 1);

	IEnumerator Start ()
	{
		float t = 0;
		Vector3 v3Temp = Vector3.zero;
		while (t < totalTime)
		{
			float rate = t / totalTime;

			v3Temp.x = curve_ScaleX.Evaluate(rate);
			v3Temp.y = curve_ScaleY.Evaluate(rate);
			target.localScale = v3Temp;

			t += Time.deltaTime;

			yield return 1;
		}

		target.localScale = new Vector3(1, 1, 1);
	}

}
