using UnityEngine;

/// <summary>
/// A skill button of the selected tower: the skill's icon, its cost, and a cover that empties as
/// the cooldown runs out; the button takes clicks once the cooldown is over.
/// </summary>
public class SkillButtonController : MonoBehaviour
{
	[SerializeField]
	private UIButton csUIButton;
	[SerializeField]
	private UISprite sprite_Icon;
	[SerializeField]
	private UISprite sprite_CDCover;
	[SerializeField]
	private UILabel label_Cost;

	private float curCD;
	private float maxCD;

	/// <summary>
	/// cd is the time left of the cooldown, totalDuration its whole length.
	/// </summary>
	public void SetupBtn(string spriteName, float cost, float cd, float totalDuration)
	{
		sprite_Icon.spriteName = spriteName;
		sprite_CDCover.spriteName = spriteName;
		label_Cost.text = cost.ToString();
		curCD = cd;
		maxCD = totalDuration;
		ShowCD();
	}

	void Update ()
	{
		if (curCD > 0f)
		{
			curCD = Mathf.Max(0f, curCD - Time.deltaTime);
			ShowCD();
		}
	}

	void ShowCD()
	{
		sprite_CDCover.fillAmount = (curCD > 0f && maxCD > 0f) ? curCD / maxCD : 0f;
		csUIButton.isEnabled = curCD <= 0f;
	}
}
