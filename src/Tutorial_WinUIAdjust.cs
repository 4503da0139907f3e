/*
 * Hides the key item and moves the scroll item to x = 0 while keeping its y and z.
 */
using UnityEngine;

public class Tutorial_WinUIAdjust : MonoBehaviour
{
	public GameObject gobj_KeyItem;
	public GameObject gobj_ScrollItem;

	public void ExcuteAdjustUI()
	{
		gobj_KeyItem.SetActive(false);

		Transform tf = this.gobj_ScrollItem.transform;
		tf.localPosition = new Vector3(0, tf.localPosition.y, tf.localPosition.z);
	}
}
