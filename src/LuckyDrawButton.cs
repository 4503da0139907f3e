using UnityEngine;

/// <summary>
/// The draw-again button of the lucky draw rewards: it shows what another draw of the same kind
/// costs (how many sticks, and the stick's icon).
/// </summary>
public class LuckyDrawButton : MonoBehaviour
{
	[SerializeField]
	private UILabel label_CostNum;
	[SerializeField]
	private UISprite sprite_CostIcon;

	public void SetButton(int costNum, string costSprite)
	{
		label_CostNum.text = costNum.ToString();
		sprite_CostIcon.spriteName = costSprite;
	}
}
