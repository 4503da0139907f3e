using UnityEngine;

/// <summary>
/// 控制技能图标上发光效果的显示
/// </summary>
public class SkillBtnEffectCtrl : MonoBehaviour
{
	public GameObject roundGlow;
	public GameObject flashGlow;

	[SerializeField]
	private string flashAnimName = "FlashGlow";

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A and S are keyboard hooks for showing and hiding the glows in the editor.
		if (Input.GetKeyDown(KeyCode.A))
		{
			ShowRoundGlow(true);

			PlayFlashGlow();
		}

		if (Input.GetKeyDown(KeyCode.S))
		{
			ShowRoundGlow(false);
		}
	}

	public void ShowRoundGlow(bool show)
	{
		roundGlow.SetActive(show);
	}

	public void PlayFlashGlow()
	{
		// Stopping first restarts the animation from the start if it is already playing; the fixed
		// name ignores flashAnimName.
		flashGlow.animation.Stop("FlashGlow");
		flashGlow.animation.Play("FlashGlow");
	}

}
