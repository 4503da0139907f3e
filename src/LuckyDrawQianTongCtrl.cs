/*
 * Shows, hides and shakes the gold and silver tube models, playing the clip named by animName on
 * each tube's Animation component.
 */
using UnityEngine;
/// <summary>
/// 2个签筒的骨骼ctrl
/// </summary>
public class LuckyDrawQianTongCtrl : MonoBehaviour 
{
	public UIFadeAnimation csFadeAnim;

	#region Member
	[SerializeField]
	string animName;
	private Animation mAnimGolden;
	private Animation mAnimSilver;
	#endregion
	
	#region Component
	[SerializeField]
	GameObject gobj_GoldenQianTong;
	[SerializeField]
	GameObject gobj_SilverQianTong;
	#endregion
	
	#region tick
	void Awake()
	{
		// Components are cached here, so Shake and IsShaking rely on Awake having run.
		mAnimGolden = gobj_GoldenQianTong.animation;
		mAnimSilver = gobj_SilverQianTong.animation;
	}
	#endregion
	
	#region util
	public void ShowQianTong(LuckyDrawColor color, bool show)
	{
		if (color == LuckyDrawColor.Gold)
		{
			gobj_GoldenQianTong.SetActive(show);
		}
		else if (color == LuckyDrawColor.Silver)
		{
			gobj_SilverQianTong.SetActive(show);
		}
	}
	
	public void Shake(LuckyDrawColor color)
	{
		if (color == LuckyDrawColor.Gold)
		{
			mAnimGolden.Play(animName);
			// The speed of the clip just started is set to 1.5 times normal, after Play.
			mAnimGolden[animName].speed = 1.5f;
		}
		else if (color == LuckyDrawColor.Silver)
		{
			mAnimSilver.Play(animName);
			mAnimSilver[animName].speed = 1.5f;
		}
	}
	
	public bool IsShaking(LuckyDrawColor color)
	{
		if (color == LuckyDrawColor.Silver)
		{
			return mAnimSilver.IsPlaying(animName);
		}
		else if (color == LuckyDrawColor.Gold)
		{
			return mAnimGolden.IsPlaying(animName);
		}
		
		// A color other than Silver or Gold reports false.
		return false;
	}
	#endregion
}
