/*
 * Manages a SQLite user-data file under Application.persistentDataPath. It builds a default
 * database from a base64 text resource and installs it as the user database on first run, when the
 * file is missing or after a failed check, and on update merges old user rows into the new schema.
 * Each row carries a hash of its other column values plus macAddress in a trailing sig column;
 * CheckSig and SetSig verify or rewrite these for a whole database, and the CheckRowSig overloads
 * check single rows. GetDBInfo reads the table and column layout into DB_TableData and
 * DB_FieldData objects, which the schema comparison, import and signing steps all work from. An
 * InitUserData_ method, ReCalculationSig or ResetUserDataDB must run first, since these set the
 * paths, macAddress and userDataDBInfo that later calls rely on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;

public class UserDataUpdater : MonoBehaviour
{
	/// <summary>
	/// Backing field for instance, created lazily on first access.
	/// </summary>
	private static UserDataUpdater ins;
	/// <summary>
	/// When false, CheckSig and both CheckRowSig overloads report success without hashing; SetSig
	/// still writes signatures.
	/// </summary>
	public static bool useSig = true;
	public static UserDataUpdater instance
	{
		get
		{
			if(ins == null)
			{
				// AddComponent runs Awake at once on this new active object, so dbPath is set
				// before the instance is returned; Start later marks it DontDestroyOnLoad so it
				// survives scene loads.
				GameObject go = new GameObject("UserDataUpdater");
				ins = go.AddComponent<UserDataUpdater>();
			}
			
			return ins;
		}
	}
	
	/// <summary>
	/// Stored in PlayerPrefs under UserDataInit as 1 or 0, so it persists across launches; reads
	/// false when the key is absent. The init methods clear it before the user file is replaced or
	/// merged.
	/// </summary>
	public bool initDBComplete
	{
		get
		{
			if (PlayerPrefs.HasKey("UserDataInit") && PlayerPrefs.GetInt("UserDataInit") == 1)
			{
				return true;
			}
			
			return false;
			
		}
		set
		{
			PlayerPrefs.SetInt("UserDataInit", value == true ? 1 : 0);
		}
	}
	
	/// <summary>
	/// Directory with a trailing slash, set in Awake. File calls use dbPath plus a file name, while
	/// DbAccess connection strings also put dbPathPrefix in front.
	/// </summary>
	private string dbPath;
	
	/// <summary>
	/// Layout of the user database after the last init call; null while an init method is running.
	/// </summary>
	public DB_Data userDataDBInfo = null;
	
	/// <summary>
	/// Appended to each row's concatenated values before hashing, so a signature made with one
	/// value fails a check made with another.
	/// </summary>
	private string macAddress;
	
	public bool isCheckSigFailed = false;
	
	private string dbUserFileName = "userData.db";
	private string dbDefFileName = "userDataDef.db";
	/// <summary>
	/// Resources path of the TextAsset holding the base64 text of the default SQLite file.
	/// </summary>
	private string textFilePathName = "DefaultDB/DefaultUserData";
	
	/// <summary>
	/// Replaced by URI=file: in Awake, before any connection is opened.
	/// </summary>
	private string dbPathPrefix = "Data Source=";
	
	/// <summary>
	/// Layouts of the existing user file and the freshly built default file, compared and merged
	/// during an update.
	/// </summary>
	private DB_Data dbDataUser = new DB_Data();
	private DB_Data dbDataDef = new DB_Data();
	
	private DbAccess dbAccessUser = new DbAccess();
	private DbAccess dbAccessDef = new DbAccess();
	
	/// <summary>
	/// Scratch query text and reader shared across methods; each use overwrites them.
	/// </summary>
	private string strQuery;
	private SqliteDataReader dbReader = null;
	
	/// <summary>
	/// Tracks whether usable user data is present during an init call; each method resets it at
	/// entry and then decides.
	/// </summary>
	private bool userDataExist = true;
	
	void Awake()
	{
		dbPath = Application.persistentDataPath + @"/";
		
		dbPathPrefix = "URI=file:";
	}
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Builds a new default database and copies it over userData.db. userDataExist is forced false
	/// just below, so the copy block always runs and any existing user file is overwritten.
	/// </summary>
	public void InitUserData_FirstInstallGame(string macAddr)
	{
		userDataExist = true;
		
		userDataDBInfo = null;
		initDBComplete = false;
		
		macAddress = macAddr;
		
		userDataExist = false;
		
		OutLog.Instance.Log("生成 默认数据库 文件");
		CreateDefaultDB();
		
		OutLog.Instance.Log("打开 默认数据库 ");
		dbAccessDef.CloseSqlConnection();
		dbAccessDef = new DbAccess(dbPathPrefix + dbPath + dbDefFileName, null);
		
		OutLog.Instance.Log("获取 默认数据库 信息");
		dbDataDef = GetDBInfo(dbPathPrefix + dbPath + dbDefFileName);
		
		if (!userDataExist)
		{
			initDBComplete = false;
			OutLog.Instance.Log("将 默认数据库 改名为 用户数据库");
			// Both connections are closed first so neither file is held open while it is copied.
			dbAccessUser.CloseSqlConnection();
			dbAccessDef.CloseSqlConnection();
			userDataExist = true;
			File.Copy(dbPath + dbDefFileName, dbPath + dbUserFileName,true);
			OutLog.Instance.Log("将 默认数据库 改名为 用户数据库 结束");
		}
		
		// Reads the default file's layout; after the copy it has the same content as userData.db.
		userDataDBInfo = GetDBInfo(dbPathPrefix + dbPath + dbDefFileName);
	}
	
	/// <summary>
	/// Update path: verify the old user file, build a fresh default, then either keep the old file,
	/// merge its rows into the new schema, or replace it with the default when it is missing or
	/// fails verification.
	/// </summary>
	public void InitUserData_FirstUpdateGame(string macAddr)
	{
		userDataExist = true;
		
		userDataDBInfo = null;
		
		initDBComplete = true;
		
		macAddress = macAddr;
		
		if (File.Exists(dbPath + dbUserFileName))
		{
			userDataExist = true;
			
			OutLog.Instance.Log("连接 用户数据库");
			dbAccessUser.CloseSqlConnection();
			dbAccessUser = new DbAccess(dbPathPrefix + dbPath + dbUserFileName, null);
			
			OutLog.Instance.Log("获取 用户数据库 信息");
			dbDataUser = GetDBInfo(dbPathPrefix + dbPath + dbUserFileName);
			
			dbDataUser.dbFullPath = dbPathPrefix + dbPath + dbUserFileName;
			
			// Counts tables whose last column is the sig field; zero means the old file has no
			// signatures at all.
			int tempNum = GetSigFieldNum(dbDataUser, Const.SigFieldName);
			bool tempSig;
			
			if (tempNum > 0)
			{
				tempSig = CheckSig(dbDataUser, Const.SigFieldName);
			}
			else
			{
				tempSig = false;
			}
			
			// A file with no sig columns, or with any row whose hash does not match, is copied
			// aside under the current time in yyyy-MM-dd_HH-mm-ss form plus _CheckSigError, then
			// treated as missing so it is overwritten below.
			if (tempNum == 0 || tempSig == false)
			{
				Debug.LogWarning("游戏升级前数据库是加密版本，但校验失败，删除数据库");
				
				dbAccessUser.CloseSqlConnection();
				userDataExist = false;
				File.Copy(dbPath + dbUserFileName, dbPath + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_CheckSigError", true);
			}
			else
			{
				userDataExist = true;
				Debug.LogWarning("游戏升级前数据库是加密版本，且校验成功");
			}
		}
		else
		{
			Debug.LogWarning("不存在数据库文件");
			userDataExist = false;
		}
		
		OutLog.Instance.Log("生成 默认数据库 文件");
		CreateDefaultDB();
		
		OutLog.Instance.Log("打开 默认数据库 ");
		dbAccessDef.CloseSqlConnection();
		dbAccessDef = new DbAccess(dbPathPrefix + dbPath + dbDefFileName, null);
		
		OutLog.Instance.Log("获取 默认数据库 信息");
		dbDataDef = GetDBInfo(dbPathPrefix + dbPath + dbDefFileName);
		
		// No usable user file: the default becomes the user database and the stored UUID_Type key
		// is dropped.
		if (!userDataExist)
		{
			initDBComplete = false;
			OutLog.Instance.Log("将 默认数据库 改名为 用户数据库");
			dbAccessUser.CloseSqlConnection();
			dbAccessDef.CloseSqlConnection();
			userDataExist = true;
			File.Copy(dbPath + dbDefFileName, dbPath + dbUserFileName, true);
			OutLog.Instance.Log("将 默认数据库 改名为 用户数据库 结束");
			
			if (PlayerPrefs.HasKey("UUID_Type"))
			{
				PlayerPrefs.DeleteKey("UUID_Type");
			}
		}
		else
		{
			initDBComplete = true;
			
			// Same table and column names: the user file is kept as is and the default copy
			// discarded; a failed delete only logs a warning.
			if (IsDBEqual(dbDataUser, dbDataDef))
			{
				OutLog.Instance.Log("数据库 结构匹配，继续使用原数据库");
				dbAccessDef.CloseSqlConnection();
				try
				{
					File.Delete(dbPath + dbDefFileName);
				}
				catch (Exception)
				{
					Debug.LogWarning("Delete userDataDef.db file failed !");
				}
			}
			else
			{
				// Schema changed: copy the old rows into the default file, re-sign every row for
				// macAddress, back up the old file as a timestamped _UpdateBackUp copy, overwrite
				// userData.db with the merged file, then seed newly added tables. Signing comes
				// before the copy so the installed file already carries matching hashes.
				initDBComplete = false;
				OutLog.Instance.Log("数据库 结构不匹配，导入数据到新数据库");
				ImportDBData(dbDataUser, dbDataDef, dbAccessUser, dbAccessDef);
				initDBComplete = true;
				
				OutLog.Instance.Log("设置签名到 新数据库");
				SetSig(dbDataDef, dbAccessDef, Const.SigFieldName);
				
				dbAccessDef.CloseSqlConnection();
				dbAccessUser.CloseSqlConnection();
				
				OutLog.Instance.Log("旧数据库 备份 - " + dbPath + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_UpdateBackUp");
				File.Copy(dbPath + dbUserFileName, dbPath + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_UpdateBackUp", true);
				
				OutLog.Instance.Log("新数据库 替换 旧数据库");
				File.Copy(dbPath + dbDefFileName, dbPath + dbUserFileName, true);
				
				OutLog.Instance.Log("查找新增的数据表并初始化");
				// Both layouts were read before the merge, so tables present only in dbDataDef are
				// the newly added ones.
				InitTablesForDBUpdate(dbDataUser,dbDataDef);
				
			}
		}
		
		userDataDBInfo = GetDBInfo(dbPathPrefix + dbPath + dbUserFileName);

	}

    /// <summary>
    /// Rewrites the sig column of every row in the existing userData.db using macAddr, and does
    /// nothing when the file is missing. SetSig leaves the file untouched if any table lacks a
    /// trailing sig column.
    /// </summary>
    public void ReCalculationSig(string macAddr)
    {
        userDataExist = true;

        userDataDBInfo = null;

        initDBComplete = true;

        macAddress = macAddr;

        if (File.Exists(dbPath + dbUserFileName))
        {
            userDataExist = true;
        }
        else
        {
            Debug.LogWarning("不存在数据库文件");
            userDataExist = false;
        }

        if (userDataExist)
        {
            OutLog.Instance.Log("连接 用户数据库");
            dbAccessUser.CloseSqlConnection();
            dbAccessUser = new DbAccess(dbPathPrefix + dbPath + dbUserFileName, null);

            OutLog.Instance.Log("获取 用户数据库 信息");
            dbDataUser = GetDBInfo(dbPathPrefix + dbPath + dbUserFileName);

            dbDataUser.dbFullPath = dbPathPrefix + dbPath + dbUserFileName;

            OutLog.Instance.Log("设置签名到 新数据库");
            
			SetSig(dbDataUser, dbAccessUser, Const.SigFieldName);
            
			dbAccessUser.CloseSqlConnection();
        }
    }

    /// <summary>
    /// Unconditionally replaces userData.db with a freshly built default and leaves initDBComplete
    /// false; macAddress and userDataDBInfo are not changed.
    /// </summary>
    public void ResetUserDataDB()
    {
        OutLog.Instance.Log("生成 默认数据库 文件");
        CreateDefaultDB();

        OutLog.Instance.Log("打开 默认数据库 ");
        dbAccessDef.CloseSqlConnection();
        dbAccessDef = new DbAccess(dbPathPrefix + dbPath + dbDefFileName, null);

        OutLog.Instance.Log("获取 默认数据库 信息");
        dbDataDef = GetDBInfo(dbPathPrefix + dbPath + dbDefFileName);


        initDBComplete = false;
        OutLog.Instance.Log("将 默认数据库 改名为 用户数据库");
        dbAccessUser.CloseSqlConnection();
        dbAccessDef.CloseSqlConnection();
        userDataExist = true;
        File.Copy(dbPath + dbDefFileName, dbPath + dbUserFileName, true);
        OutLog.Instance.Log("将 默认数据库 改名为 用户数据库 结束");
    }
	
	/// <summary>
	/// Keeps an existing userData.db without checking signatures; only when the file is missing is
	/// a default built and installed, and UUID_Type dropped.
	/// </summary>
	public void InitUserData_ContinueGame(string macAddr)
	{
		userDataExist = true;
		
		userDataDBInfo = null;
		
		macAddress = macAddr;
		
		if (File.Exists(dbPath + dbUserFileName))
		{
			userDataExist = true;
		}
		else
		{
			Debug.LogWarning("不存在数据库文件");
			userDataExist = false;
		}
		
		if (!userDataExist)
		{
			initDBComplete = false;
			OutLog.Instance.Log("生成 默认数据库 文件");
			CreateDefaultDB();
			OutLog.Instance.Log("将 默认数据库 改名为 用户数据库");
			File.Copy(dbPath + dbDefFileName, dbPath + dbUserFileName, true);
			
			if (PlayerPrefs.HasKey("UUID_Type"))
			{
				PlayerPrefs.DeleteKey("UUID_Type");
			}
		}
		
		dbAccessUser.CloseSqlConnection();
		dbAccessDef.CloseSqlConnection();
		
		userDataDBInfo = GetDBInfo(dbPathPrefix + dbPath + dbUserFileName);
	}
	
	/// <summary>
	/// Backs up any existing user file under a timestamped _CheckSigError name, then always
	/// regenerates userData.db from the default, since userDataExist ends false on both branches.
	/// </summary>
	public void InitUserData_SigError(string macAddr)
	{
		userDataExist = true;
		
		userDataDBInfo = null;
		
		macAddress = macAddr;
		
		if (File.Exists(dbPath + dbUserFileName))
		{
			Debug.LogWarning("备份 userData.db");
			File.Copy(dbPath + dbUserFileName, dbPath + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_CheckSigError", true);
			userDataExist = false;
		}
		else
		{
			Debug.LogWarning("找不到 userData.db 文件，无法备份");
			userDataExist = false;
		}
		
		if (!userDataExist)
		{
			initDBComplete = false;
			OutLog.Instance.Log("生成 默认数据库 文件");
			CreateDefaultDB();
			OutLog.Instance.Log("将 默认数据库 改名为 用户数据库");
			File.Copy(dbPath + dbDefFileName, dbPath + dbUserFileName, true);
			
			if (PlayerPrefs.HasKey("UUID_Type"))
			{
				PlayerPrefs.DeleteKey("UUID_Type");
			}
		}
		
		dbAccessUser.CloseSqlConnection();
		dbAccessDef.CloseSqlConnection();
		
		// The layout is read from the default file, which matches the user file just copied from
		// it.
		userDataDBInfo = GetDBInfo(dbPathPrefix + dbPath + dbDefFileName);
	}
	
	/// <summary>
	/// Thin wrapper over File.Move, which throws if pathDest already exists.
	/// </summary>
	private void RenameFile(string pathSrc, string pathDest)
	{
		File.Move(pathSrc, pathDest);
	}
	
	/// <summary>
	/// Decodes the resource text from base64 into raw SQLite bytes, writes them to temp.db, copies
	/// that over userDataDef.db and deletes temp.db, then adds the two Endless tables through fresh
	/// connections to the default file.
	/// </summary>
	private void CreateDefaultDB()
	{
		TextAsset temp = Resources.Load(textFilePathName, typeof(TextAsset)) as TextAsset;
		byte[] dbBytes = new byte[temp.bytes.Length];
		// The resource bytes are first read as text with Encoding.Default, then base64-decoded.
		dbBytes = System.Convert.FromBase64String(Encoding.Default.GetString(temp.bytes));
		
		string tempName = "temp.db";
		
		FileStream fs = File.OpenWrite(dbPath + tempName);
		fs.Write(dbBytes, 0, dbBytes.Length);
		fs.Close();
		
		File.Copy(dbPath + tempName, dbPath + dbDefFileName, true);
		File.Delete(dbPath + tempName);

		createEndlessTable();
		createEndlessTowerTable();
	}

	/// <summary>
	/// The column list ends with sig, so GetSigFieldNum counts this table and CheckSig and SetSig
	/// treat it like every other signed table.
	/// </summary>
	private void createEndlessTable()
	{
		dbAccessDef.CloseSqlConnection();
		dbAccessDef = new DbAccess(dbPathPrefix + dbPath + dbDefFileName, null);

		dbAccessDef.CreateTable("EndlessTable", new string[] { 
			"gateID",   
			"gateName",
			"waveIndex", 
			"score", 
			"realWaveDelay", 
			"maxWaveDelay", 
			"killCount",
			"achievement_wave",
			"achievement_score",
			"achievement_finish",
			"orbValue",
			"reviveCount",
			"lotusNum",
			"sig"}, new string[] {
			"int", 
			"string", 
			"int", 
			"int", 
			"double", 
			"double",
			"int",
			"int",
			"int",
			"int",
			"int",
			"int",
			"int",
			"VARCHAR"}); 
		dbAccessDef.CloseSqlConnection();
	}

	/// <summary>
	/// Follows the same trailing sig rule as EndlessTable, but as raw SQL: CREATE TABLE
	/// EndlessTowerTable (gateID int, towerOrdinal int, isBuild int, towerTypeID int, towerLevel
	/// int, sig VARCHAR).
	/// </summary>
	private void createEndlessTowerTable()
    {
        dbAccessDef.CloseSqlConnection();
        dbAccessDef = new DbAccess(dbPathPrefix + dbPath + dbDefFileName, null);


          string sqliteEndlessTower = string.Format("CREATE TABLE {0} ("
                + "{1} int, {2} int, {3} int, {4} int, {5} int, {6} VARCHAR)",
                "EndlessTowerTable", 
                "gateID", 
                "towerOrdinal", 
                "isBuild", 
                "towerTypeID",
                "towerLevel",
                "sig");

        dbAccessDef.ExecuteQuery(sqliteEndlessTower);
        dbAccessDef.CloseSqlConnection();
    }
	
	private DB_Data GetDBInfo(string fullPath)
	{
		DbAccess da = new DbAccess(fullPath, null);
		
		DB_Data dbData = new DB_Data();
		
		dbData.dbFullPath = fullPath;
		
		List<string> tableNameList = new List<string>();
		
		// All tables sorted by name; sqlite_sequence, which SQLite keeps for AUTOINCREMENT, is
		// skipped so it never enters comparison, import or signing.
		strQuery = "SELECT name FROM sqlite_master WHERE type='table' ORDER BY name";
		dbReader = da.ExecuteQuery(strQuery);
		while(dbReader.Read())
		{
			if(dbReader.GetString(0) != "sqlite_sequence")
			{
				tableNameList.Add(dbReader.GetString(0));
			}
		}
		da.CloseSqlConnection();
		
		da = new DbAccess(fullPath, null);
		
		foreach(string tableName in tableNameList)
		{
			DB_TableData tableData = new DB_TableData();
			
			tableData.tableName = tableName;
			
			// table_info rows give the column name at index 1, notnull at 3 and pk at 5; pk is
			// nonzero for each column of the primary key.
			strQuery = string.Format("PRAGMA table_info([{0}])", tableName);
	        dbReader = da.ExecuteQuery(strQuery);
	        while (dbReader.Read())
	        {
	         	DB_FieldData fieldData = new DB_FieldData();
	         	fieldData.fieldName = dbReader.GetString(1);
				fieldData.notNull = dbReader.GetInt32(3) == 0 ? false : true;
				fieldData.isPrimaryKey = dbReader.GetInt32(5) == 0 ? false : true;
				
				tableData.fields.Add(fieldData);
	        }
			
			// Types come from a select * reader, whose column i matches the i-th table_info row
			// because both follow the table's declared column order.
			strQuery = string.Format("select * from {0}", tableName);
	        dbReader = da.ExecuteQuery(strQuery);
			for (int i = 0; i < dbReader.FieldCount; i++)
			{
				tableData.fields[i].fieldType = dbReader.GetFieldType(i);
			}
			
			dbData.tables.Add(tableData);
		}
		
		da.CloseSqlConnection();
		
		Debug.LogWarning("Query DB Complete !");
		
		return dbData;
	}
	
	/// <summary>
	/// Counts tables whose last column is named sigName; a table with no columns is not counted.
	/// With three tables of which two end in sig, this returns 2.
	/// </summary>
	private int GetSigFieldNum(DB_Data dbData, string sigName)
	{
		int num = 0;
		
		foreach(DB_TableData tableData in dbData.tables)
		{
			if(tableData.fields.Count > 0 && 
				tableData.fields[tableData.fields.Count - 1].fieldName == sigName)
			{
				num++;
			}
		}
		
		return num;
	}
	
	/// <summary>
	/// Copies every row of each source table that also exists by name in the destination, through
	/// insert statements on dbAccessDest; source tables absent from the destination are skipped.
	/// </summary>
	private void ImportDBData(DB_Data dbDataSrc, DB_Data dbDataDest, DbAccess dbAccessSrc, DbAccess dbAccessDest)
	{
		foreach(DB_TableData tableDataSrc in dbDataSrc.tables)
		{
			DB_TableData tableDataDest = null;
			foreach(DB_TableData temp in dbDataDest.tables)
			{
				if(temp.tableName == tableDataSrc.tableName)
				{
					tableDataDest = temp;
					break;
				}
			}
			
			if(tableDataDest != null)
            {
                // fieldFilter[i] is true when source column i also exists by name in the
                // destination table; dropped columns are left out, and columns that are new in the
                // destination get their defaults because they are omitted from the insert.
                bool[] fieldFilter = new bool[tableDataSrc.fields.Count];
                for (int i = 0; i < tableDataSrc.fields.Count; i++)
                {
                    bool tempExist = false;
                    foreach (DB_FieldData temp in tableDataDest.fields)
                    {
                        if (tableDataSrc.fields[i].fieldName == temp.fieldName)
                        {
                            tempExist = true;
                            break;
                        }
                    }
                    fieldFilter[i] = tempExist;
                }

                strQuery = string.Format("select * from {0}", tableDataSrc.tableName);
                SqliteDataReader reader;
                reader = dbAccessSrc.ExecuteQuery(strQuery);
                while (reader.Read())
                {
                    string fieldNames = string.Empty;
                    string fieldValues = string.Empty;

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (fieldFilter[i])
                        {
                            if (fieldNames.Length == 0)
                            {
                                fieldNames = tableDataSrc.fields[i].fieldName;
                            }
                            else
                            {
                                fieldNames = fieldNames + ", " + tableDataSrc.fields[i].fieldName;
                            }

                            if (fieldValues.Length == 0)
                            {
                                if (reader.IsDBNull(i))
                                {
                                    fieldValues = "NULL";
                                }
                                else
                                {
                                    // Values are sent as quoted text with single quotes doubled,
                                    // and DB nulls as NULL, so a row (7, O'Neil) becomes values
                                    // ('7', 'O''Neil').
                                    fieldValues = "'" + reader.GetValue(i).ToString().Replace("'", "''") + "'";
                                }

                            }
                            else
                            {
                                if (reader.IsDBNull(i))
                                {
                                    fieldValues = fieldValues + ", NULL";
                                }
                                else
                                {
                                    fieldValues = fieldValues + ", '" + reader.GetValue(i).ToString().Replace("'", "''") + "'";
                                }
                            }
                        }
                    }

                    // A row with no shared columns produces no insert. Source sig values are
                    // copied unchanged; the caller re-signs afterwards.
                    if (fieldNames.Length > 0)
                    {
                        SqliteDataReader reader2;
                        strQuery = string.Format("insert into {0} ({1}) values ({2})",
                                                 tableDataDest.tableName, fieldNames, fieldValues);
                        reader2 = dbAccessDest.ExecuteQuery(strQuery);
                    }

                }
			}
		}
	}
	
	/// <summary>
	/// Rebuilds playerResourcesTabel with resourceName as primary key: rename, create, copy both
	/// columns, drop. The rename must come first to free the name, and the copy must finish before
	/// restemp is dropped.
	/// </summary>
	private void RepairResourceTable(DbAccess dbAccess)
	{
		strQuery = string.Format("ALTER TABLE playerResourcesTabel RENAME TO restemp");
		dbAccess.ExecuteQuery(strQuery);
		
		strQuery = string.Format("CREATE TABLE playerResourcesTabel(resourceName VARCHAR PRIMARY KEY, resourceValue INT)");
		dbAccess.ExecuteQuery(strQuery);
		
		strQuery = string.Format("INSERT INTO playerResourcesTabel (resourceName, resourceValue) SELECT resourceName, resourceValue FROM restemp");
		dbAccess.ExecuteQuery(strQuery);
		
		strQuery = string.Format("DROP TABLE restemp");
		dbAccess.ExecuteQuery(strQuery);
	}
	
	/// <summary>
	/// Verifies every row of every table against CalcSig with the current macAddress, stopping at
	/// the first failure; on a failed row the connection is closed before returning.
	/// </summary>
	private bool CheckSig(DB_Data dbData, string sigFieldName)
    {
        if (!useSig)
            return true;

		// Every table must end with the sig column; a single unsigned table fails the whole
		// database.
		if (GetSigFieldNum(dbData, sigFieldName) < dbData.tables.Count)
		{
			Debug.LogWarning("部分表没有 sig 字段");
			return false;
		}
		
		DbAccess dbAccess = new DbAccess(dbData.dbFullPath, null);
		
		SqliteDataReader reader;
		List<object> tempList = new List<object>();
		
		foreach (DB_TableData tableData in dbData.tables)
		{
			strQuery = string.Format("select * from {0}", tableData.tableName);
			reader = dbAccess.ExecuteQuery(strQuery);
			while(reader.Read())
		    {
				// A row with NULL in its sig column fails immediately.
				if(reader.IsDBNull(reader.FieldCount - 1))
				{
					print("222 - " + tableData.tableName);
					dbAccess.CloseSqlConnection();
					return false;
				}
				
				tempList.Clear();
				
				// The hash input is every column except the last, in column order.
				for(int i = 0; i < reader.FieldCount - 1; i++)
				{
					tempList.Add(reader.GetValue(i));
				}
				
				if(CalcSig(tempList, macAddress) != reader.GetString(reader.FieldCount - 1))
				{
					print("Error - " + CalcSig(tempList, macAddress) + " - " + reader.GetString(reader.FieldCount - 1));
					dbAccess.CloseSqlConnection();
					return false;
				}
			}
		}
		
		dbAccess.CloseSqlConnection();
		
		return true;
	}
	
	/// <summary>
	/// Concatenates ToString of each non-null value with no separator, appends macAddr, and hashes
	/// the result with SHA1CALC.GetSha1. For values 3 and abc with macAddr M, the hashed string is
	/// 3abcM.
	/// </summary>
	private string CalcSig(List<object> valueList, string macAddr)
	{
		string sha1 = string.Empty;
		
		foreach(object temp in valueList)
		{
			if(temp != null)
			{
				sha1 += temp.ToString();
			}
		}
		
		sha1 += macAddr;
		
		sha1 = SHA1CALC.GetSha1(sha1);
		
		return sha1;
	}
	
	/// <summary>
	/// Compares table counts, then looks up each table of dbData1 by name in dbData2 and checks
	/// that the field counts are equal and that every field name is found. Column order, types,
	/// notNull and key flags are ignored, so A(x,y,sig) equals A(y,x,sig), while an added column
	/// makes the counts differ.
	/// </summary>
	private bool IsDBEqual(DB_Data dbData1, DB_Data dbData2)
	{
		if(dbData1.tables.Count != dbData2.tables.Count)
		{
			return false;
		}
        OutLog.Instance.Log("table counts " + dbData1.tables.Count + " / " + dbData2.tables.Count);

        bool result1 = false;
		bool result2 = false;
		for(int i = 0; i < dbData1.tables.Count; i++)
		{
			result1 = false;
			for(int j = 0; j < dbData2.tables.Count; j++)
			{
				if(dbData1.tables[i].tableName == dbData2.tables[j].tableName)
				{
					result1 = true;
					
					DB_TableData table1 = dbData1.tables[i];
					DB_TableData table2 = dbData2.tables[j];
					
					if(table1.fields.Count != table2.fields.Count)
					{
						return false;
					}
					
					for(int m = 0; m < table1.fields.Count; m++)
					{
						result2 = false;
						
						for(int n = 0; n < table2.fields.Count; n++)
						{
							if(table1.fields[m].fieldName == table2.fields[n].fieldName)
							{
								result2 = true;
								break;
							}
						}
						
						if(!result2)
						{
							return false;
						}
					}
					
					break;
				}
			}
			
			if(!result1)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Rewrites the sig of every row through dbAccess, which must be open on the file that dbData
	/// describes. It returns false without writing if any table lacks the trailing sig column.
	/// </summary>
	private bool SetSig(DB_Data dbData, DbAccess dbAccess, string sigFieldName)
	{
		if (GetSigFieldNum(dbData, sigFieldName) < dbData.tables.Count)
		{
			return false;
		}
		
		SqliteDataReader reader;
		List<object> tempList = new List<object>();
		List<int> primaryKeyIndex = new List<int>();
		
		foreach (DB_TableData tableData in dbData.tables)
		{
			strQuery = string.Format("select * from {0}", tableData.tableName);
			reader = dbAccess.ExecuteQuery(strQuery);
			
			primaryKeyIndex.Clear();
			// Primary-key column positions from the layout. The where clause uses all of them, and
			// each table needs at least one because primaryKeyIndex[0] is read.
			for(int i = 0; i < tableData.fields.Count; i++)
			{
				if(tableData.fields[i].isPrimaryKey)
				{
					primaryKeyIndex.Add(i);
				}
			}
			
			while(reader.Read())
		    {
				tempList.Clear();
				for(int i = 0; i < reader.FieldCount - 1; i++)
				{
					tempList.Add(reader.GetValue(i));
				}
				
				// For table t keyed by id = 5 this yields update t set sig = 'H' where id = '5'; a
				// composite key adds an and clause for each further key column.
				strQuery = string.Format("update {0} set {1} = '{2}' where {3} = '{4}'", tableData.tableName, 
					sigFieldName, CalcSig(tempList, macAddress),
					tableData.fields[primaryKeyIndex[0]].fieldName, reader.GetValue(primaryKeyIndex[0]).ToString().Replace("'", "''"));
				
				for(int i = 1; i < primaryKeyIndex.Count; i++)
				{
					strQuery += string.Format(" and {0} = '{1}'", tableData.fields[primaryKeyIndex[i]].fieldName,
						reader.GetValue(primaryKeyIndex[i]).ToString().Replace("'", "''"));
				}
					
				dbAccess.ExecuteQuery(strQuery);
			}
		}
		
		OutLog.Instance.Log("Set Sig in DB Complete !");
		
		return true;
	}
	
	/// <summary>
	/// Reads only the first row from reader, which advances it, and hashes all columns but the last
	/// plus uid in the same way as CalcSig; returns null when the reader has no rows.
	/// </summary>
	public string CalcSigString(SqliteDataReader reader, string uid)
	{
		string sha1 = null;
		
		while (reader.Read())
		{
			sha1 = string.Empty;
			
			for (int i = 0; i < reader.FieldCount - 1; i++)
			{
				sha1 += reader.GetValue(i).ToString();
			}
			sha1 += uid;
			
			sha1 = SHA1CALC.GetSha1(sha1);
			
			break;
		}
		
		return sha1;
	}
	
	/// <summary>
	/// The last array element is the stored sig; the rest are concatenated with uid and hashed. An
	/// empty or null array logs an error and fails.
	/// </summary>
	public bool CheckRowSig(object[] values, string uid)
    {
        if (!useSig)
            return true;
		
		if(values == null || values.Length == 0)
		{
			OutLog.Instance.LogError("Check row sig error : value array is empty !");
			return false;
		}
		
		string sha1 = string.Empty;
		
		for(int i = 0; i < values.Length - 1; i++)
		{
			sha1 += values[i].ToString();
		}
		sha1 += uid;
		
		sha1 = SHA1CALC.GetSha1(sha1);
		
		if(sha1.Equals(values[values.Length - 1]))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Expects the reader to be positioned on a row already, since it never calls Read; on a
	/// mismatch it logs both hashes and the hashed input string.
	/// </summary>
	public bool CheckRowSig(SqliteDataReader reader, string uid)
	{
        if (!useSig)
            return true;
		
		if(reader == null || reader.FieldCount == 0)
		{
			OutLog.Instance.LogError("Check row sig error : empty data");
			return false;
		}
		
		string sha1 = string.Empty;
		string sha1Last = string.Empty;
			
		for (int i = 0; i < reader.FieldCount - 1; i++)
		{
			sha1 += reader.GetValue(i).ToString();
		}
		sha1 += uid;
		
		sha1Last = SHA1CALC.GetSha1(sha1);
		
		if (sha1Last.Equals(reader.GetValue(reader.FieldCount - 1)))
		{
			return true;
		}
		else
		{
			OutLog.Instance.LogError("Check row sig error : sig not match ! " + sha1Last + " != " +
				reader.GetValue(reader.FieldCount - 1));
			
			OutLog.Instance.LogError("Check row sig error : rowInfo =  ! " + sha1);
			
			return false;
		}
	}
	
	/// <summary>
	/// Calls DataAnalysisManager.Instance.OnDbReset with the table name, sets the SigError
	/// PlayerPrefs flag and isCheckSigFailed, drops UUID_Type, then loads the SigCheckError scene.
	/// </summary>
	public void JumpToSigErrorScene(string tablename)
    {
        DataAnalysisManager.Instance.OnDbReset(tablename);

        MKGUILog.Instance.PrintLog("SigError    frame count = " + Time.frameCount, Color.red);

        PlayerPrefs.SetInt("SigError", 1);
		OutLog.Instance.LogError("Jump back to scene [SigCheckError]");
        isCheckSigFailed = true;
		
		if (PlayerPrefs.HasKey("UUID_Type"))
		{
			PlayerPrefs.DeleteKey("UUID_Type");
		}
		
		Application.LoadLevel("SigCheckError");
	}

    //把我们配置的和我们文本的md5进行对比
    public void JumpTableMD5Error(string tableName ,string tableTest)
    {
        // A table name missing from TableMD5Comfig.tableMD5Dic is handled like a mismatch and also
        // loads TableMD5ErrorScene.
        if (TableMD5Comfig.tableMD5Dic.ContainsKey(tableName))
        {
            if (TableMD5Comfig.tableMD5Dic[tableName] != FileChecksum.Calc_String_MD5(tableTest))
            {
                Debug.LogError("-------------------------------------TableMD5Comfig md5 is not equal to text md5---------------------------------tableName is :" + tableName);
                Application.LoadLevel("TableMD5ErrorScene");
            }
        }
        else
        {
            Debug.LogError("your tabelName is not in the TableMD5Comfig tableMD5Dic, please check you table md5 !" + tableName);
            Application.LoadLevel("TableMD5ErrorScene");
        }
    }
	/*
	 * 更新数据库之后，new db 与 since update table之间对比，然后找出新增的table并，初始化
	 */ 
	
	public void InitTablesForDBUpdate(DB_Data dbDataUser,DB_Data dbDataDef){
		// Uses DataBaseManager's own connection, opened here and closed after the loop; only
		// playerPotionTable and EnergyTable get seed data, and any other new table is left as
		// created.
		DataBaseManager.instance.OpenDB();
		
		foreach(DB_TableData tableDataDef in dbDataDef.tables){
			bool tableIsExist = false;
			foreach(DB_TableData tableDataUser in dbDataUser.tables){
				if(tableDataDef.tableName == tableDataUser.tableName){
					tableIsExist = true;
					break;
				}
			}
			if(!tableIsExist){
				switch(tableDataDef.tableName){
					case "playerPotionTable":
						DataBaseManager.instance.InitPotionData();
						break;
					case "EnergyTable":
						DataBaseManager.instance.InitEnergyData();
						break;
				}
			}
		}
		DataBaseManager.instance.CloseDB();
	}
}

/// <summary>
/// Layout of one table as read by GetDBInfo; fields follow the table's column order, so in a signed
/// table the last entry is the sig column.
/// </summary>
public class DB_TableData
{
	public string tableName;

	public List<DB_FieldData> fields = new List<DB_FieldData>();

	public List<DB_RowData> rows = new List<DB_RowData>();	
}

public class DB_FieldData
{
	public string fieldName;
	
	/// <summary>
	/// Set from the select * reader's column type in GetDBInfo.
	/// </summary>
	public Type fieldType;

	public bool notNull;	
	
	public bool isPrimaryKey;
}

public class DB_RowData
{
	public List<object> dataList = new List<object>();
}
