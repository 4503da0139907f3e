using System;
using System.Collections.Generic;

/// <summary>
/// The save calls that carry data between the save database and the loaded tables of
/// Configurations (monsters, bombs, potions, energy, daily rewards, levels, hero equipment).
/// </summary>
public partial class DataBaseManager
{
	private const int unlockedSectionsTask = 1;

	/// <summary>
	/// Puts the collected number of each monster into MonsterTable.
	/// </summary>
	public void LoadPlayerDataFromDB()
	{
		MonsterTable table = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
		foreach (KeyValuePair<int, int> collected in GetCollectedMonsters())
		{
			Monster monster = table.GetMonsterByid(collected.Key);
			if (monster != null)
			{
				monster.collectNum = collected.Value;
			}
		}
	}

	/// <summary>
	/// The monsters seen, and (out) those of them that are allies (tower monsters of MonsterTable).
	/// </summary>
	public HashSet<int> GetAllMonsterHadSeen(out HashSet<int> identifyAlly)
	{
		MonsterTable table = (MonsterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.MonsterTable);
		HashSet<int> seen = new HashSet<int>();
		identifyAlly = new HashSet<int>();
		foreach (MonsterSeenInfo info in GetMonsterSeenDataCollection())
		{
			seen.Add(info.monsterID);
			Monster monster = table.GetMonsterByid(info.monsterID);
			if (monster != null && monster.monsterType == MonsterType.TowerMonster)
			{
				identifyAlly.Add(info.monsterID);
			}
		}
		return seen;
	}

	/// <summary>
	/// Sets each bomb's own from the save; a bomb with no saved row keeps its count.
	/// </summary>
	public void LoadBombOwn()
	{
		BombTable table = (BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable);
		Dictionary<int, int> owns = ReadOwnCounts(bombTable, "bombID");
		foreach (Bomb bomb in table.GetAllBombs().Values)
		{
			int own;
			if (owns.TryGetValue(bomb.bombID, out own))
			{
				bomb.own = own;
			}
		}
	}

	public void SaveAllBombDatas(Dictionary<int, Bomb> bombs)
	{
		foreach (Bomb bomb in bombs.Values)
		{
			SaveBombData(bomb.bombID, bomb.own);
		}
	}

	/// <summary>
	/// Sets each potion's own from the save; a potion with no saved row keeps its count.
	/// </summary>
	public void LoadPotionOwn()
	{
		PotionTable table = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
		Dictionary<int, int> owns = ReadOwnCounts(potionTable, "potionID");
		foreach (Potion potion in table.GetAllPotions().Values)
		{
			int own;
			if (owns.TryGetValue(potion.potionID, out own))
			{
				potion.own = own;
			}
		}
	}

	public void SaveAllPotionDatas(Dictionary<int, Potion> potions)
	{
		foreach (Potion potion in potions.Values)
		{
			SavePotionData(potion.potionID, potion.own);
		}
	}

	/// <summary>
	/// Sets each energy's own and timestamp from the save; one with no saved row is not used yet
	/// (own 0, empty timestamp).
	/// </summary>
	public void LoadEnergyData()
	{
		EnergyTable table = (EnergyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.EnergyTable);
		Dictionary<int, Energy> saved = new Dictionary<int, Energy>();
		foreach (Energy row in ReadRows(energyTable, null, null, r =>
		{
			Energy data = new Energy();
			data.id = Int(r, "id");
			data.own = Int(r, "own");
			data.timestamp = Str(r, "timestamp") ?? string.Empty;
			return data;
		}))
		{
			saved[row.id] = row;
		}

		foreach (Energy energy in table.GetAllList())
		{
			Energy row;
			if (saved.TryGetValue(energy.id, out row))
			{
				energy.own = row.own;
				energy.timestamp = row.timestamp;
			}
			else
			{
				energy.own = 0;
				energy.timestamp = string.Empty;
			}
		}
	}

	/// <summary>
	/// Puts the claim times of the login series into DailyRewardTable.dataTimeList, in day order.
	/// </summary>
	public void LoadLastLoginData()
	{
		DailyRewardTable table = (DailyRewardTable)Configurations.Instance.GetTabelByTabelType(ConfigType.DailyReward);
		table.dataTimeList.Clear();
		table.dataTimeList.AddRange(GetLoginTimes());
	}

	/// <summary>
	/// A new save's hero equipment rows: each equipment of HeroEquipmentTable at the level and
	/// star it starts with.
	/// </summary>
	public void FirstCreateInitHeroEquipment()
	{
		HeroEquipmentTable table = (HeroEquipmentTable)Configurations.Instance.GetTabelByTabelType(ConfigType.HeroEquipmentTable);
		foreach (HeroEquipment equipment in table.allTableDic.Values)
		{
			DBHeroEquipmentData data = new DBHeroEquipmentData();
			data.id = equipment.id;
			data.level = equipment.level;
			data.star = equipment.star;
			SaveHeroEquipmentData(data);
		}
	}

	/// <summary>
	/// Puts the player's results into the levels (levelDataDic, by mode), opens the first level
	/// and each level after one whose first normal mode was won, and sets the sections unlocked.
	/// </summary>
	public void InitLevelConfigPlayerData(ref LevelConfigTable levelConfigTable)
	{
		foreach (LevelConfig level in levelConfigTable.alltableDic.Values)
		{
			level.levelDataDic.Clear();
		}

		foreach (PlayerLevelData data in ReadRows(levelTable, null, null, r => new PlayerLevelData(
			Int(r, "levelID"), (LevelModelType)Int(r, "levelModel"), Int(r, "star"), Int(r, "score"), Int(r, "shareState"))))
		{
			LevelConfig level = levelConfigTable.GetLevelConfigByLevelID(data.levelID);
			if (level != null)
			{
				level.levelDataDic[data.levelModel] = data;
			}
		}

		List<int> levelIDs = new List<int>(levelConfigTable.alltableDic.Keys);
		levelIDs.Sort();
		LevelConfigTable.unlockLevelsList.Clear();
		for (int i = 0; i < levelIDs.Count; i++)
		{
			if (i == 0)
			{
				LevelConfigTable.unlockLevelsList.Add(levelIDs[i]);
				continue;
			}

			PlayerLevelData previous;
			if (levelConfigTable.alltableDic[levelIDs[i - 1]].levelDataDic.TryGetValue(LevelModelType.NormalMode0, out previous)
				&& previous.star > 0)
			{
				LevelConfigTable.unlockLevelsList.Add(levelIDs[i]);
			}
			else
			{
				break;
			}
		}

		int sections;
		LevelConfigTable.hasUnlockedSection = int.TryParse(SelectTaskTable(unlockedSectionsTask), out sections) ? sections : 0;
	}
}
