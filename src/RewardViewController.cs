using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The result panel of a level (one for a win, one for a loss): the score, the stars earned and
/// how many enemies were killed. A win's stars are the lotuses Tang Seng kept (GamePoint, five at
/// most): any star earns the mode's key, five its scroll, as the level entry panel and the map's
/// star rows read them back. A win keeps the level's best result in the save (playerLevelTable),
/// opens the levels it unlocks, gives the coins of the mode's range (rewardCoinRanges) and of each
/// chest left on the field, and plays the victory (winDirector); a loss plays the defeat
/// (loseDirector).
/// </summary>
public class RewardViewController : MonoBehaviour
{
	public UILabel scoreLabel;
	public UILabel killCountLabel;
	/// <summary>
	/// The star sprites in order; the first starNum of them show.
	/// </summary>
	public List<UISprite> stars;
	/// <summary>
	/// Set on the win panel.
	/// </summary>
	public WinDirector winDirector;
	/// <summary>
	/// Set on the lost panel.
	/// </summary>
	public LoseDirector loseDirector;

	public void ShowPanel(Reward reward)
	{
		gameObject.SetActive(true);

		if (reward.isWin)
		{
			reward.starNum = GameManager.Instance.GamePoint;
		}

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

		if (reward.isWin)
		{
			PlayWin(reward);
		}
		else
		{
			// Retry shows outside the tutorial, which keeps the player in the level as the pause
			// panel does.
			loseDirector.StartPlay(TutorialManager.Instance == null);
		}
	}

	void PlayWin(Reward reward)
	{
		LevelConfigTable table = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
		LevelConfig level = table.GetLevelConfigByLevelID(InitLevelInfo.levelID);
		LevelModelType mode = InitLevelInfo.levelModel;

		PlayerLevelData best;
		if (!level.levelDataDic.TryGetValue(mode, out best))
		{
			best = new PlayerLevelData(level.levelID, mode, 0, 0, 0);
		}
		// 2: got before, 1: got now, 0: not got.
		int keyFlag = best.star > 0 ? 2 : (reward.starNum > 0 ? 1 : 0);
		int scrollFlag = best.star == 5 ? 2 : (reward.starNum == 5 ? 1 : 0);
		PlayerLevelData result = new PlayerLevelData(level.levelID, mode, Mathf.Max(best.star, reward.starNum),
			Mathf.Max(best.score, reward.score), best.shareState);

		DataBaseManager.instance.OpenDB();
		DataBaseManager.instance.SaveLevelData(result);
		DataBaseManager.instance.InitLevelConfigPlayerData(ref table);
		TempleData.Instance.levelScore = DataBaseManager.instance.GetTotalScore();
		DataBaseManager.instance.CloseDB();

		string range = level.rewardCoinRanges[(int)mode];
		TempleData.Instance.RewardCoin(DrawCoins(range), "Level");
		WinTreasure[] treasures = winDirector.GetComponentsInChildren<WinTreasure>(true);
		for (int i = 0; i < ChestController.Instance.chestNum && i < treasures.Length; i++)
		{
			treasures[i].rewardCoinsNum = DrawCoins(range);
			TempleData.Instance.RewardCoin(treasures[i].rewardCoinsNum, "Chest");
		}

		winDirector.StartPlay(reward.score, result.score, reward.starNum, keyFlag, scrollFlag, FB.IsLoggedIn);
	}

	/// <summary>
	/// Coins of a range "min-max", doubled while the double coins bought in the store hold.
	/// </summary>
	static int DrawCoins(string range)
	{
		string[] bounds = range.Split('-');
		int coins = Random.Range(int.Parse(bounds[0]), int.Parse(bounds[1]) + 1);
		return StoreDialogMgr.isDoubleCoins ? coins * 2 : coins;
	}
}
