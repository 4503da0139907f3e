using UnityEngine;
using System.Collections;

/// <summary>
/// The 3D part of the lucky draw screen: the silver and gold stick cups. A draw fades the cup of
/// its colour in and shakes it; when the shake ends the controller shows the rewards.
/// </summary>
public class LuckyDraw3DCtrl : MonoBehaviour
{
	[SerializeField]
	private LuckyDrawController csMainCtrl;
	[SerializeField]
	private LuckyDrawQianTongCtrl csQianTongCtrl;

	public void StartShake(LuckyDrawColor color)
	{
		StopCoroutine("DoShake");
		StartCoroutine("DoShake", color);
	}

	IEnumerator DoShake(LuckyDrawColor color)
	{
		ShowQianTong(color, true);
		csQianTongCtrl.csFadeAnim.PlayAnim(true, false);
		while (csQianTongCtrl.csFadeAnim.IsInFade())
		{
			yield return null;
		}

		csMainCtrl.PlayAudio(0);
		csQianTongCtrl.Shake(color);
		yield return null;
		while (csQianTongCtrl.IsShaking(color))
		{
			yield return null;
		}

		csMainCtrl.OnShakeComplete();
	}

	public void ShowQianTong(LuckyDrawColor color, bool show)
	{
		csQianTongCtrl.ShowQianTong(color, show);
	}

	/// <summary>
	/// Stops a shake under way and hides both cups.
	/// </summary>
	public void Clear3D()
	{
		StopCoroutine("DoShake");
		ShowQianTong(LuckyDrawColor.Gold, false);
		ShowQianTong(LuckyDrawColor.Silver, false);
	}
}
