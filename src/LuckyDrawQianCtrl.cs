/*
 * Shows the tube's sticks for one color: each qians entry is active only when the colors entry at
 * the same index equals the given color.
 */
using UnityEngine;

/// <summary>
/// 签筒里的签
/// </summary>
public class LuckyDrawQianCtrl : MonoBehaviour 
{
	#region MyRegion
	[SerializeField]
	int[] colors;
	[SerializeField]
	GameObject[] qians;
	#endregion

	public void SetColor(int color)
	{
		for (int i = 0; i < colors.Length; i ++)
		{
			qians[i].SetActive(colors[i] == color);
		}
	}
}
