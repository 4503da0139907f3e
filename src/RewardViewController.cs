using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The result panel of a level (one for a win, one for a loss): the score, the stars earned and
/// how many enemies were killed.
/// </summary>
public class RewardViewController : MonoBehaviour
{
	public UILabel scoreLabel;
	public UILabel killCountLabel;
	/// <summary>
	/// The star sprites in order; the first starNum of them show.
	/// </summary>
	public List<UISprite> stars;

	public void ShowPanel(Reward reward)
	{
		gameObject.SetActive(true);

		scoreLabel.text = reward.score.ToString();

		int kills = 0;
		if (reward.unitsKillCount != null)
		{
			foreach (int count in reward.unitsKillCount.Values)
			{
				kills += count;
			}
		}
		killCountLabel.text = kills.ToString();

		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].gameObject.SetActive(i < reward.starNum);
		}
	}
}
