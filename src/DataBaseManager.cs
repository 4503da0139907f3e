using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The player's save data in userData.db under persistentDataPath, the file UserDataUpdater makes
/// from the bundled default. Every table ends with the sig column: each row this class writes is
/// signed with the device's UUID, and each row it reads is checked, a row that fails sending the
/// player to the signature-error scene and being left out of the result.
/// The data calls need the database open: OpenDB and CloseDB are counted, so a nested open and
/// close leaves the outer caller's connection open.
/// </summary>
public partial class DataBaseManager
{
	/// <summary>
	/// One ability of a hero as the save keeps it, keyed by AbilityID.
	/// </summary>
	public class HeroAbilityLevel
	{
		public int heroID;
		public int AbilityID;
		public int learnedLevel;
		public bool isUnlock;
		public bool isFTUE;
	}

	/// <summary>
	/// One hero the player has, with the hero's level.
	/// </summary>
	public class HeroIDAndLevel
	{
		public int heroID;
		public int level;
	}

	private const string dbFileName = "userData.db";

	private const string resourceTable = "playerResourcesTabel";
	private const string transactionTable = "transactionTable";
	private const string monsterTable = "playerMonsterTable";
	private const string monsterSeenTable = "monsterSeenTable";
	private const string collectedAllyTable = "collectedAllyTable";
	private const string heroTable = "playerHeroTable";
	private const string heroAbilityTable = "heroAbilityTable";
	private const string heroEquipmentTable = "heroEquipmentTable";
	private const string transformTable = "playerTransformTable";
	private const string bombTable = "playerBombTable";
	private const string potionTable = "playerPotionTable";
	private const string energyTable = "EnergyTable";
	private const string loginTable = "loginTable";
	private const string orderTable = "orderTable";
	private const string iapTable = "playerIAPTable";
	private const string taskTable = "taskTable";
	private const string redeemCodeTable = "redeemCodeTable";
	private const string extraDataTable = "extraDataTable";
	private const string levelTable = "playerLevelTable";

	/// <summary>
	/// The heroes a new save starts with, at level 1: hero 1, whose abilities the first run sets up.
	/// </summary>
	private static readonly int[] startHeroIDs = { 1 };

	private const string timeFormat = "yyyy-MM-dd HH:mm:ss";

	private static DataBaseManager ins;

	public static DataBaseManager instance
	{
		get
		{
			if (ins == null)
			{
				ins = new DataBaseManager();
			}
			return ins;
		}
	}

	private static int openCount = 0;

	public static bool IsDBOpened
	{
		get { return openCount > 0; }
	}

	private DbAccess dbAccess;

	public void OpenDB()
	{
		if (openCount == 0)
		{
			dbAccess = new DbAccess("URI=file:" + Application.persistentDataPath + "/" + dbFileName, null);
		}
		openCount++;
	}

	/// <summary>
	/// Opens the database like OpenDB and hands out its connection for the caller's own SQL; the
	/// caller closes it with CloseDB.
	/// </summary>
	public DbAccess OpenAndReturnDB()
	{
		OpenDB();
		return dbAccess;
	}

	public void CloseDB()
	{
		if (openCount == 0)
		{
			return;
		}

		openCount--;
		if (openCount == 0)
		{
			dbAccess.CloseSqlConnection();
			dbAccess = null;
		}
	}

	private DbAccess Db
	{
		get
		{
			if (dbAccess == null)
			{
				throw new InvalidOperationException("DataBaseManager: the database is not open (OpenDB first)");
			}
			return dbAccess;
		}
	}

	#region rows: signed writes, checked reads

	private static string KeyWhere(string[] keyCols)
	{
		string where = string.Empty;
		for (int i = 0; i < keyCols.Length; i++)
		{
			where += (i == 0 ? string.Empty : " AND ") + keyCols[i] + " = @p" + i;
		}
		return where;
	}

	/// <summary>
	/// Writes the row whose key is the first keyCount columns, replacing any row with that key,
	/// and signs it.
	/// </summary>
	private void WriteRow(string table, int keyCount, string[] cols, object[] values)
	{
		string names = string.Join(", ", cols);
		string places = string.Empty;
		for (int i = 0; i < cols.Length; i++)
		{
			places += (i == 0 ? string.Empty : ", ") + "@p" + i;
		}
		Db.ExecuteQuery("INSERT OR REPLACE INTO " + table + " (" + names + ") VALUES (" + places + ")", values);

		string[] keyCols = new string[keyCount];
		object[] keyValues = new object[keyCount];
		Array.Copy(cols, keyCols, keyCount);
		Array.Copy(values, keyValues, keyCount);
		SignRow(table, keyCols, keyValues);
	}

	/// <summary>
	/// Sets the sig column of the row with this key to the signature of its other columns, as
	/// UserDataUpdater computes it.
	/// </summary>
	private void SignRow(string table, string[] keyCols, object[] keyValues)
	{
		string where = KeyWhere(keyCols);
		SqliteDataReader reader = Db.ExecuteQuery("SELECT * FROM " + table + " WHERE " + where, keyValues);
		string sig = UserDataUpdater.instance.CalcSigString(reader, UUID.getUUID());
		if (sig == null)
		{
			return;
		}

		object[] values = new object[keyValues.Length + 1];
		Array.Copy(keyValues, values, keyValues.Length);
		values[keyValues.Length] = sig;
		Db.ExecuteQuery("UPDATE " + table + " SET " + Const.SigFieldName + " = @p" + keyValues.Length + " WHERE " + where, values);
	}

	/// <summary>
	/// The rows of "SELECT * FROM table" plus the condition (with its values), each turned into a T
	/// by map. A row whose signature does not match is left out, and the first one sends the
	/// player to the signature-error scene.
	/// </summary>
	private List<T> ReadRows<T>(string table, string condition, object[] values, Func<SqliteDataReader, T> map)
	{
		List<T> rows = new List<T>();
		bool jumped = false;
		SqliteDataReader reader = Db.ExecuteQuery("SELECT * FROM " + table + (condition == null ? string.Empty : " " + condition), values);
		while (reader.Read())
		{
			if (!UserDataUpdater.instance.CheckRowSig(reader, UUID.getUUID()))
			{
				if (!jumped)
				{
					jumped = true;
					UserDataUpdater.instance.JumpToSigErrorScene(table);
				}
				continue;
			}
			rows.Add(map(reader));
		}
		reader.Close();
		return rows;
	}

	private static int Int(SqliteDataReader reader, string column)
	{
		int i = reader.GetOrdinal(column);
		return reader.IsDBNull(i) ? 0 : Convert.ToInt32(reader.GetValue(i));
	}

	private static string Str(SqliteDataReader reader, string column)
	{
		int i = reader.GetOrdinal(column);
		return reader.IsDBNull(i) ? null : reader.GetValue(i).ToString();
	}

	#endregion

	#region player resources and gem purchases

	/// <summary>
	/// Resource name (PlayerResource.coinName, GemName, ...) to value.
	/// </summary>
	public Dictionary<string, int> GetAllResource()
	{
		Dictionary<string, int> resources = new Dictionary<string, int>();
		foreach (KeyValuePair<string, int> row in ReadRows(resourceTable, null, null,
			r => new KeyValuePair<string, int>(Str(r, "resourceName"), Int(r, "resourceValue"))))
		{
			resources[row.Key] = row.Value;
		}
		return resources;
	}

	public void SavePlayerResource(Dictionary<string, int> resources)
	{
		foreach (KeyValuePair<string, int> resource in resources)
		{
			WriteRow(resourceTable, 1, new string[] { "resourceName", "resourceValue" },
				new object[] { resource.Key, resource.Value });
		}
	}

	/// <summary>
	/// Records a purchase of num gems, with the time.
	/// </summary>
	public void BuyGems(int num)
	{
		Db.ExecuteQuery("INSERT INTO " + transactionTable + " (gems, time) VALUES (@p0, @p1)",
			num, DateTime.Now.ToString(timeFormat, System.Globalization.CultureInfo.InvariantCulture));
		SqliteDataReader reader = Db.ExecuteQuery("SELECT last_insert_rowid()");
		reader.Read();
		long id = Convert.ToInt64(reader.GetValue(0));
		reader.Close();
		SignRow(transactionTable, new string[] { "transactionID" }, new object[] { id });
	}

	/// <summary>
	/// The gems of all recorded purchases together.
	/// </summary>
	public int GetSumOfTransactionGems()
	{
		int sum = 0;
		foreach (int gems in ReadRows(transactionTable, null, null, r => Int(r, "gems")))
		{
			sum += gems;
		}
		return sum;
	}

	#endregion

	#region monsters, allies and transforms

	/// <summary>
	/// Adds each count to the monster's collected number: monster ID to how many more.
	/// </summary>
	public void CollectedMonster(Dictionary<int, int> monsterCounts)
	{
		foreach (KeyValuePair<int, int> monster in monsterCounts)
		{
			int collected = 0;
			foreach (int num in ReadRows(monsterTable, "WHERE monsterID = @p0", new object[] { monster.Key }, r => Int(r, "collectNum")))
			{
				collected = num;
			}
			WriteRow(monsterTable, 1, new string[] { "monsterID", "collectNum" },
				new object[] { monster.Key, collected + monster.Value });
		}
	}

	/// <summary>
	/// Monster ID to collected number.
	/// </summary>
	private Dictionary<int, int> GetCollectedMonsters()
	{
		Dictionary<int, int> monsters = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> row in ReadRows(monsterTable, null, null,
			r => new KeyValuePair<int, int>(Int(r, "monsterID"), Int(r, "collectNum"))))
		{
			monsters[row.Key] = row.Value;
		}
		return monsters;
	}

	/// <summary>
	/// Records a first sighting of the monster, not yet viewed (viewState 0); a monster already
	/// seen keeps its row.
	/// </summary>
	public void InsertNewIdentifyMonster(int monsterID)
	{
		if (GetMonsterSeenData(monsterID) != null)
		{
			return;
		}
		WriteRow(monsterSeenTable, 1, new string[] { "monsterID", "viewState" }, new object[] { monsterID, 0 });
	}

	/// <summary>
	/// Null for a monster never seen.
	/// </summary>
	public MonsterSeenInfo GetMonsterSeenData(int monsterID)
	{
		List<MonsterSeenInfo> rows = ReadRows(monsterSeenTable, "WHERE monsterID = @p0", new object[] { monsterID }, ToMonsterSeenInfo);
		return rows.Count > 0 ? rows[0] : null;
	}

	public void SetMonsterSeenData(MonsterSeenInfo info)
	{
		WriteRow(monsterSeenTable, 1, new string[] { "monsterID", "viewState" }, new object[] { info.monsterID, info.viewState });
	}

	/// <summary>
	/// Every monster seen, in monster ID order.
	/// </summary>
	public List<MonsterSeenInfo> GetMonsterSeenDataCollection()
	{
		return ReadRows(monsterSeenTable, "ORDER BY monsterID", null, ToMonsterSeenInfo);
	}

	private static MonsterSeenInfo ToMonsterSeenInfo(SqliteDataReader reader)
	{
		MonsterSeenInfo info = new MonsterSeenInfo();
		info.monsterID = Int(reader, "monsterID");
		info.viewState = Int(reader, "viewState");
		return info;
	}

	/// <summary>
	/// Saves the ally under its allyID, replacing what was saved for it.
	/// </summary>
	public void SaveCollectedAlly(DBCollectedAllyData ally)
	{
		WriteRow(collectedAllyTable, 1, new string[] { "allyID", "monsterID", "collectedNum", "level", "star" },
			new object[] { ally.allyID, ally.monsterID, ally.collectedNum, ally.level, ally.star });
	}

	/// <summary>
	/// The collected allies keyed by allyID.
	/// </summary>
	public Dictionary<int, DBCollectedAllyData> GetCollectedAllyDic()
	{
		Dictionary<int, DBCollectedAllyData> allies = new Dictionary<int, DBCollectedAllyData>();
		foreach (DBCollectedAllyData ally in ReadRows(collectedAllyTable, "ORDER BY allyID", null, r =>
		{
			DBCollectedAllyData data = new DBCollectedAllyData();
			data.allyID = Int(r, "allyID");
			data.monsterID = Int(r, "monsterID");
			data.collectedNum = Int(r, "collectedNum");
			data.level = Int(r, "level");
			data.star = Int(r, "star");
			return data;
		}))
		{
			allies[ally.allyID] = ally;
		}
		return allies;
	}

	/// <summary>
	/// Marks the transform as compounded (owned).
	/// </summary>
	public void CompoundTransform(int transformID)
	{
		WriteRow(transformTable, 1, new string[] { "transformID" }, new object[] { transformID });
	}

	public List<int> GetAllCompoundTransform()
	{
		return ReadRows(transformTable, "ORDER BY transformID", null, r => Int(r, "transformID"));
	}

	#endregion

	#region heroes

	/// <summary>
	/// The heroes the player has, in hero ID order.
	/// </summary>
	public List<HeroIDAndLevel> SelectHeros()
	{
		return ReadRows(heroTable, "ORDER BY heroID", null, r =>
		{
			HeroIDAndLevel hero = new HeroIDAndLevel();
			hero.heroID = Int(r, "heroID");
			hero.level = Int(r, "level");
			return hero;
		});
	}

	/// <summary>
	/// The saved abilities keyed by AbilityID.
	/// </summary>
	public Dictionary<int, HeroAbilityLevel> SelectAbilityLevel()
	{
		Dictionary<int, HeroAbilityLevel> abilities = new Dictionary<int, HeroAbilityLevel>();
		foreach (HeroAbilityLevel ability in ReadRows(heroAbilityTable, "ORDER BY abilityID", null, r =>
		{
			HeroAbilityLevel data = new HeroAbilityLevel();
			data.AbilityID = Int(r, "abilityID");
			data.heroID = Int(r, "heroID");
			data.learnedLevel = Int(r, "learnedLevel");
			data.isUnlock = Int(r, "isUnlock") != 0;
			data.isFTUE = Int(r, "isFTUE") != 0;
			return data;
		}))
		{
			abilities[ability.AbilityID] = ability;
		}
		return abilities;
	}

	/// <summary>
	/// Saves the ability as given, replacing what was saved for its AbilityID.
	/// </summary>
	public void UpgradeHeroAbility(HeroAbilityLevel ability)
	{
		WriteRow(heroAbilityTable, 1, new string[] { "abilityID", "heroID", "learnedLevel", "isUnlock", "isFTUE" },
			new object[] { ability.AbilityID, ability.heroID, ability.learnedLevel, ability.isUnlock ? 1 : 0, ability.isFTUE ? 1 : 0 });
	}

	public void SaveHeroEquipmentData(DBHeroEquipmentData data)
	{
		WriteRow(heroEquipmentTable, 1, new string[] { "id", "level", "star" }, new object[] { data.id, data.level, data.star });
	}

	/// <summary>
	/// The saved level and star of each hero equipment, in ID order.
	/// </summary>
	public List<DBHeroEquipmentData> LoadHeroEquipmentTableData()
	{
		return ReadRows(heroEquipmentTable, "ORDER BY id", null, r =>
		{
			DBHeroEquipmentData data = new DBHeroEquipmentData();
			data.id = Int(r, "id");
			data.level = Int(r, "level");
			data.star = Int(r, "star");
			return data;
		});
	}

	/// <summary>
	/// Run at each start, with the database closed or open: a save with no heroes gets the
	/// starting heroes at level 1. The bundled default has no rows at all, since a row's signature
	/// depends on the device, so the heroes are written here, signed.
	/// </summary>
	public void InitTable2()
	{
		bool needClose = !IsDBOpened;
		if (needClose)
		{
			OpenDB();
		}

		try
		{
			if (SelectHeros().Count == 0)
			{
				foreach (int heroID in startHeroIDs)
				{
					WriteRow(heroTable, 1, new string[] { "heroID", "level" }, new object[] { heroID, 1 });
				}
			}
		}
		finally
		{
			if (needClose)
			{
				CloseDB();
			}
		}
	}

	#endregion

	#region bombs, potions and energy

	public void SaveBombData(int bombID, int own)
	{
		WriteRow(bombTable, 1, new string[] { "bombID", "own" }, new object[] { bombID, own });
	}

	public void SavePotionData(int potionID, int own)
	{
		WriteRow(potionTable, 1, new string[] { "potionID", "own" }, new object[] { potionID, own });
	}

	/// <summary>
	/// timestamp is EnergyManager's full-time text (yyyyMMddHHmmss), empty before the first use.
	/// </summary>
	public void SaveEnergyData(int id, int own, string timestamp)
	{
		WriteRow(energyTable, 1, new string[] { "id", "own", "timestamp" }, new object[] { id, own, timestamp ?? string.Empty });
	}

	/// <summary>
	/// A new save's potions: none owned. A potion with no row is one the player has none of, so
	/// the rows go.
	/// </summary>
	public void InitPotionData()
	{
		Db.ExecuteQuery("DELETE FROM " + potionTable);
	}

	/// <summary>
	/// A new save's energy: not used yet. An energy with no row has not been used (LoadEnergyData
	/// gives it an empty timestamp, which EnergyManager fills on the first use), so the rows go.
	/// </summary>
	public void InitEnergyData()
	{
		Db.ExecuteQuery("DELETE FROM " + energyTable);
	}

	private Dictionary<int, int> ReadOwnCounts(string table, string idColumn)
	{
		Dictionary<int, int> counts = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> row in ReadRows(table, null, null,
			r => new KeyValuePair<int, int>(Int(r, idColumn), Int(r, "own"))))
		{
			counts[row.Key] = row.Value;
		}
		return counts;
	}

	#endregion

	#region levels

	/// <summary>
	/// The best star count won on the level in any mode, 0 when it has none.
	/// </summary>
	public int GetMaxStarAtLevel(int levelID)
	{
		int max = 0;
		foreach (int star in ReadRows(levelTable, "WHERE levelID = @p0", new object[] { levelID }, r => Int(r, "star")))
		{
			max = Math.Max(max, star);
		}
		return max;
	}

	/// <summary>
	/// The result of a level played in a mode: its stars and score, kept with its share state.
	/// </summary>
	public void SaveLevelData(PlayerLevelData data)
	{
		WriteRow(levelTable, 2, new string[] { "levelID", "levelModel", "star", "score", "shareState" },
			new object[] { data.levelID, (int)data.levelModel, data.star, data.score, data.shareState });
	}

	/// <summary>
	/// The scores of every level and mode together.
	/// </summary>
	public int GetTotalScore()
	{
		int total = 0;
		foreach (int score in ReadRows(levelTable, null, null, r => Int(r, "score")))
		{
			total += score;
		}
		return total;
	}

	#endregion

	#region daily login

	/// <summary>
	/// Records the day of the login series claimed, with its time.
	/// </summary>
	public void SaveLoginData(int day, DateTime time)
	{
		WriteRow(loginTable, 1, new string[] { "day", "loginTime" },
			new object[] { day, time.ToString(timeFormat, System.Globalization.CultureInfo.InvariantCulture) });
	}

	/// <summary>
	/// Forgets the login series, so the next claim starts a new one.
	/// </summary>
	public void DelateLoginData()
	{
		Db.ExecuteQuery("DELETE FROM " + loginTable);
	}

	/// <summary>
	/// The claim times of the login series, in day order.
	/// </summary>
	private List<DateTime> GetLoginTimes()
	{
		List<DateTime> times = new List<DateTime>();
		foreach (string time in ReadRows(loginTable, "ORDER BY day", null, r => Str(r, "loginTime")))
		{
			DateTime parsed;
			if (DateTime.TryParseExact(time, timeFormat, System.Globalization.CultureInfo.InvariantCulture,
				System.Globalization.DateTimeStyles.None, out parsed))
			{
				times.Add(parsed);
			}
		}
		return times;
	}

	#endregion

	#region purchases

	/// <summary>
	/// A store order kept until its receipt is settled: idx is the local key, then the receipt
	/// (empty while pending), the server's order ID and the product ID.
	/// </summary>
	public void InsertOrder(string idx, string purchaseData, string orderID, string productID)
	{
		WriteRow(orderTable, 1, new string[] { "idx", "purchaseData", "orderID", "productID" },
			new object[] { idx, purchaseData ?? string.Empty, orderID ?? string.Empty, productID ?? string.Empty });
	}

	/// <summary>
	/// Sets the order's receipt, order ID and product ID; signature, when given, is the store's
	/// signature of the receipt, otherwise the saved one stays.
	/// </summary>
	public void UpdateOrder(string idx, string purchaseData, string orderID, string productID, string signature = null)
	{
		if (signature == null)
		{
			Db.ExecuteQuery("UPDATE " + orderTable + " SET purchaseData = @p1, orderID = @p2, productID = @p3 WHERE idx = @p0",
				idx, purchaseData ?? string.Empty, orderID ?? string.Empty, productID ?? string.Empty);
		}
		else
		{
			Db.ExecuteQuery("UPDATE " + orderTable + " SET purchaseData = @p1, orderID = @p2, productID = @p3, signature = @p4 WHERE idx = @p0",
				idx, purchaseData ?? string.Empty, orderID ?? string.Empty, productID ?? string.Empty, signature);
		}
		SignRow(orderTable, new string[] { "idx" }, new object[] { idx });
	}

	/// <summary>
	/// Every order as [idx, receipt, order ID, product ID, signature], empty strings for missing
	/// values, in idx order.
	/// </summary>
	public string[][] SelectAllOrders()
	{
		return ReadRows(orderTable, "ORDER BY idx", null, r => new string[]
		{
			Str(r, "idx") ?? string.Empty,
			Str(r, "purchaseData") ?? string.Empty,
			Str(r, "orderID") ?? string.Empty,
			Str(r, "productID") ?? string.Empty,
			Str(r, "signature") ?? string.Empty,
		}).ToArray();
	}

	/// <summary>
	/// The store pack at this position and how many times it was bought (0 when never).
	/// </summary>
	public IAPData GetIAPData(int id)
	{
		List<IAPData> rows = ReadRows(iapTable, "WHERE id = @p0", new object[] { id }, ToIAPData);
		if (rows.Count > 0)
		{
			return rows[0];
		}
		IAPData none = new IAPData();
		none.id = id;
		none.count = 0;
		return none;
	}

	/// <summary>
	/// The store packs bought, in position order.
	/// </summary>
	public List<IAPData> GetIAPDataList()
	{
		return ReadRows(iapTable, "ORDER BY id", null, ToIAPData);
	}

	private static IAPData ToIAPData(SqliteDataReader reader)
	{
		IAPData data = new IAPData();
		data.id = Int(reader, "id");
		data.count = Int(reader, "count");
		return data;
	}

	#endregion

	#region tasks, redeem codes and extra data

	/// <summary>
	/// The text saved under the task: 0 is the tutorial's last checkpoint, 1 the sections
	/// unlocked. Empty when nothing is saved.
	/// </summary>
	public string SelectTaskTable(int taskID)
	{
		List<string> rows = ReadRows(taskTable, "WHERE taskID = @p0", new object[] { taskID }, r => Str(r, "taskValue"));
		return rows.Count > 0 && rows[0] != null ? rows[0] : string.Empty;
	}

	public void UpdateTaskTable(int taskID, string value)
	{
		WriteRow(taskTable, 1, new string[] { "taskID", "taskValue" }, new object[] { taskID, value ?? string.Empty });
	}

	/// <summary>
	/// Whether the code (a redeem code, or a one-time package's "Package_N_already_Purchase") was
	/// recorded.
	/// </summary>
	public bool existRedeemCode(string code)
	{
		return ReadRows(redeemCodeTable, "WHERE redeemCode = @p0", new object[] { code }, r => true).Count > 0;
	}

	public void recordRedeemCode(string code)
	{
		WriteRow(redeemCodeTable, 1, new string[] { "redeemCode" }, new object[] { code });
	}

	/// <summary>
	/// The text saved under the ID, null when none.
	/// </summary>
	public string GetExtraData(int id)
	{
		List<string> rows = ReadRows(extraDataTable, "WHERE id = @p0", new object[] { id }, r => Str(r, "data"));
		return rows.Count > 0 ? rows[0] : null;
	}

	public void SaveExtraData(int id, string data)
	{
		WriteRow(extraDataTable, 1, new string[] { "id", "data" }, new object[] { id, data });
	}

	#endregion
}
