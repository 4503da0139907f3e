/*
 * Ignores clicks for delay seconds after Start, then forwards each click to the controller's
 * OnMaskClicked.
 */
using UnityEngine;
using System.Collections;

public class UserRateDlgMask : MonoBehaviour 
{
	public UserRateController csURCtrller;
	public float delay;
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(delay);
		clickFlag = true;
	}
	bool clickFlag;
	void OnClick()
	{
		if (clickFlag)
		{
			csURCtrller.OnMaskClicked();
		}
	}
}
