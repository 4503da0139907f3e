/*
 * A test MonoBehaviour for SQLite user-data databases, where keys pressed in Update load, clear,
 * copy, restructure, sign and verify databases. QueryDBData reads a database into a DB_Data object
 * holding table names, field flags and types, and rows, and the other helpers walk that
 * description. SearchSigField counts a table as signed only when its last column carries the
 * signature name. The S key runs the full path: count signed tables, and if there are none,
 * rebuild playerResourcesTabel, copy mDBData1's rows into mDBData2, write a signature for each row
 * and verify them. The strQuery and dbReader fields are scratch state that every method
 * overwrites.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Mono.Data.Sqlite;

public class TestDB_Main : MonoBehaviour
{
    #region [字段]
    private DbAccess dbAccess1 = null;
    private DbAccess dbAccess2 = null;
    /// <summary>
    /// Shared scratch reader; each query method replaces it, so no method can rely on a reader left
    /// by another.
    /// </summary>
    private SqliteDataReader dbReader = null;
    private string strQuery = null;
    /// <summary>
    /// Path and file names are joined into a connection string, e.g. key A builds "Data
    /// Source=F:/userDataNew.db".
    /// </summary>
    private string mDBPath = "F:/";
    private string mDBName1 = @"userData.db";
    private string mDBName2 = "userDataNew.db";
    /// <summary>
    /// CalcSig appends this to every signature, so SetSig and CheckSig must run with the same value
    /// or every row fails verification.
    /// </summary>
    private string mMacAddr = "MACADDR1";
    List<string> mTableNameList = new List<string>();
    /// <summary>
    /// In the S key flow, mDBData1 is the source to inspect and copy from, and mDBData2 is the
    /// destination that gets signed.
    /// </summary>
    private DB_Data mDBData1 = new DB_Data();
    private DB_Data mDBData2 = new DB_Data();
    #endregion

    #region [boot]
    // Use this for initialization
    void Start() 
    {
        string _s = "11208564" + "afzfe1";
        // Logs whatever SHA1CALC.GetSha1 returns for a fixed concatenated string.
        print(SHA1CALC.GetSha1(_s));
    }
    
    // Update is called once per frame
    void Update()
    {
        #region [按键测试]
        if (Input.GetKeyDown(KeyCode.Q))
        {
            UserDataUpdater.instance.InitUserData_FirstUpdateGame("QQWWEERR");
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            DbAccess dbAccess = new DbAccess("Data Source=" + mDBPath + "userDataNew.db", null);
            DB_Data dbData = QueryDBData("Data Source=" + mDBPath + "userDataNew.db");
            // QueryDBData does not fill in dbFullPath, so it is set here; ClearDB opens its own
            // connection from this value.
            dbData.dbFullPath = "Data Source=" + mDBPath + "userDataNew.db";
            ClearDB(dbData);
            dbAccess.CloseSqlConnection();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            OutLog.Instance.LogError("TickCount 1 = " + Environment.TickCount);

            //看看有没有字段
            int sigFieldCount = SearchSigField(mDBData1, Const.SigFieldName);
            OutLog.Instance.LogError("TickCount 2 = " + Environment.TickCount);
            
            //没有就添加上，然后加密且存成新的db
            if (sigFieldCount == 0)
            {
                Debug.LogWarning("所有表都没有SIG字段，这是个未加密表");
                
                //修复playerResourcesTabel表
                OutLog.Instance.Log("修复表结构");
                // The resource table is rebuilt with a primary key before copying, because SetSig
                // addresses each row it updates through the table's primary key columns.
                RepairResourceTable(mDBData1);
                OutLog.Instance.LogError("TickCount 3 = " + Environment.TickCount);

                //复制表到mDBData2里
                this.ImportDBData(mDBData1, mDBData2);
                OutLog.Instance.LogError("TickCount 4 = " + Environment.TickCount);
                OutLog.Instance.Log("导入数据到加密表结束");

                // SetSig writes nothing and returns false unless every table in mDBData2 already
                // ends with the signature column.
                if (SetSig(mDBData2, Const.SigFieldName) == true)
                {
                    OutLog.Instance.LogError("TickCount 5 = " + Environment.TickCount);
                    OutLog.Instance.Log("初始化签名结束");

                    // CheckSig re-reads the rows from the database file, so it verifies what
                    // SetSig actually stored.
                    if (CheckSig(mDBData2, Const.SigFieldName) == true)//检查签名是否正确
                    {
                        OutLog.Instance.LogError("TickCount 6 = " + Environment.TickCount);
                        Debug.LogWarning("校验签名成功");
                    }
                    else
                    {
                        Debug.LogWarning("校验签名失败");
                    }
                }
                else
                {
                    OutLog.Instance.Log("初始化签名错误");
                }
            }
            else
            {
                if (sigFieldCount == mDBData1.tables.Count)
                {
                    Debug.LogWarning("所有表都有SIG字段，这是个加密表");
                }
                else
                {
                    Debug.LogWarning("只有部分表有SIG字段，该表作废");
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            // D and Z run the same signing call on mDBData2.
            SetSig(mDBData2, "sig");
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            SetSig(mDBData2, "sig");
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            OutLog.Instance.Log("Sig is " + this.CheckSig(mDBData2, "sig"));
        }
        #endregion 
    }
    #endregion

    #region [数据库操作函数管理]

    /// <summary>
    /// 清空数据库指定数据库里所有表的所有数据
    /// </summary>
    /// <param name="dbData"></param>
    private void ClearDB(DB_Data dbData)
    {
        // Table names come from the DB_Data object, not from the file; each table is emptied with
        // DELETE but kept.
        DbAccess dbAccess = new DbAccess(dbData.dbFullPath, null);
        string strSQL = string.Empty;

        foreach (DB_TableData tableData in dbData.tables)
        {
            strSQL = "DELETE from " + tableData.tableName;
            dbAccess.ExecuteQuery(strSQL);
        }
        dbAccess.CloseSqlConnection();
    }
    
    /// <summary>
    /// 查询数据库数据
    /// </summary>
    private DB_Data QueryDBData(string dbFullPath)
    {
        DbAccess dbAccess = new DbAccess(dbFullPath, null);
        DB_Data dbData = new DB_Data();

        string strTemp = string.Empty;
        List<string> tableNameList = new List<string>();
        
        //先查表名
        strQuery = "SELECT name FROM sqlite_master WHERE type='table' ORDER BY name";
        dbReader = dbAccess.ExecuteQuery(strQuery);
        while (dbReader.Read())
        {
            if (dbReader.GetString(0) == "sqlite_sequence")
            {
                continue;
            }
            tableNameList.Add(dbReader.GetString(0));
        }
        
        //再查字段
        foreach (string tableName in tableNameList)
        {
            DB_TableData tableData = new DB_TableData();
            tableData.tableName = tableName;

            //查询列名
            strQuery = string.Format("PRAGMA table_info([{0}])", tableName);
            dbReader = dbAccess.ExecuteQuery(strQuery);
            while (dbReader.Read())
            {
                DB_FieldData fieldData = new DB_FieldData();
                fieldData.fieldName = dbReader.GetString(1);
                fieldData.notNull = (dbReader.GetInt32(3) == 0) ? false : true;
                fieldData.isPrimaryKey = (dbReader.GetInt32(5) == 0) ? false : true;
                tableData.fields.Add(fieldData);
            }
            
            //查数据和类型
            strQuery = string.Format("select * from {0}", tableName);
            dbReader = dbAccess.ExecuteQuery(strQuery);

            //先查字段类型
            for (int i = 0; i < dbReader.FieldCount; i++)
            {
                tableData.fields[i].fieldType = dbReader.GetFieldType(i);
            }
            
            //再查每个字段的数据
            while (dbReader.Read())
            {
                DB_RowData rowData = new DB_RowData();
                for (int i = 0; i < dbReader.FieldCount; i++)
                {
                    // SQL NULL is stored as a C# null, which PrintDBInfo prints as "null" and
                    // CalcSig skips.
                    if (dbReader.IsDBNull(i) == true)
                    {
                        rowData.dataList.Add(null);
                    }
                    else
                    {
                        rowData.dataList.Add(dbReader.GetValue(i));
                    }
                }
                tableData.rows.Add(rowData);
            }
            
            dbData.tables.Add(tableData);
        }
        Debug.LogWarning("Query DB Complete !");
        dbAccess.CloseSqlConnection();
        return dbData;
    }

    /// <summary>
    /// 将所有信息打印出来，包括名称，字段，签名等
    /// </summary>
    /// <param name="dbData"></param>
    private void PrintDBInfo(DB_Data dbData)
    {
        OutLog.Instance.Log("---DB---");
        foreach (DB_TableData tableData in dbData.tables)
        {
            OutLog.Instance.Log("------Table Name = " + tableData.tableName);
            foreach (DB_FieldData fieldData in tableData.fields)
            {
                OutLog.Instance.Log("---------Field Name = " + fieldData.fieldName);
                OutLog.Instance.Log("------------Field type = " + fieldData.fieldType.Name);
                OutLog.Instance.Log("------------Field notNull = " + fieldData.notNull);
                OutLog.Instance.Log("------------Field isPrimaryKey = " + fieldData.isPrimaryKey);
            }
            for (int row = 0; row < tableData.rows.Count; row++)
            {
                OutLog.Instance.Log("---------Row = " + row.ToString());
                foreach (object data in tableData.rows[row].dataList)
                {
                    if (data == null)
                    {
                        OutLog.Instance.Log("------------Row Data = null");
                    }
                    else
                    {
                        OutLog.Instance.Log("------------Row Data = " + data.ToString());
                    }
                }
            }
        }
        Debug.LogWarning("Print DB Complete !");
    }

    /// <summary>
    /// 判断一个名指定的表是否在指定的DB_Data数据对象里
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="dbData"></param>
    /// <returns></returns>
    private bool HasTableInDB(string tableName, DB_Data dbData)
    {
        // Exact, case-sensitive name comparison; the first match returns true.
        foreach (DB_TableData tableData in dbData.tables)
        {
            if (tableData.tableName == tableName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断一个名字是否在指定DB_TableData数据对象的字段里面
    /// </summary>
    /// <param name="fieldName"></param>
    /// <param name="tableData"></param>
    /// <returns></returns>
    private bool HasFieldInTable(string fieldName, DB_TableData tableData)
    {
        foreach (DB_FieldData fieldData in tableData.fields)
        {
            if (fieldData.fieldName == fieldName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 查询在所有表里指定字段的个数
    /// </summary>
    /// <param name="dbData"></param>
    /// <param name="sigName"></param>
    /// <returns></returns>
    private int SearchSigField(DB_Data dbData, string sigName)
    {
        int sigCount = 0;
        foreach (DB_TableData tableData in dbData.tables)
        {
            if (tableData.fields.Count > 0)
            {
                if (tableData.fields[tableData.fields.Count - 1].fieldName == sigName)
                {
                    sigCount += 1;
                }
            }
        }
        return sigCount;
    }

    /// <summary>
    /// 计算签名
    /// </summary>
    /// <param name="valueList"></param>
    /// <param name="macAddr"></param>
    /// <returns></returns>
    private string CalcSig(List<object> valueList, string macAddr)
    {
        // The signature is plain concatenation: values ("gold", 100, null) with a mac value X give
        // "gold100X". A null adds nothing, so a null and an empty string produce the same result.
        string value = string.Empty;
        foreach (object item in valueList)
        {
            if (item == null) continue;
            value += item.ToString();
        }
        value += macAddr;
        return value;
    }

    /// <summary>
    /// 判断两个dbData对象结构是否一致
    /// </summary>
    /// <param name="dbData1"></param>
    /// <param name="dbData2"></param>
    /// <returns></returns>
    private bool IsDBEqual(DB_Data dbData1, DB_Data dbData2)
    {
        // Only names are compared. Table counts and then field counts must match, and each table
        // and field of dbData1 must be found by name in dbData2; order, types and rows are
        // ignored.
        if (dbData1.tables.Count != dbData2.tables.Count) return false;

        bool isFindTable = false;
        bool isFindField = false;
        for (int i = 0; i < dbData1.tables.Count; i++)
        {
            isFindTable = false;

            for (int j = 0; j < dbData2.tables.Count; j++)
            {
                if (dbData1.tables[i].tableName == dbData2.tables[j].tableName)
                {
                    isFindTable = true;
                    DB_TableData tableData1 = dbData1.tables[i];
                    DB_TableData tableData2 = dbData2.tables[j];

                    if (tableData1.fields.Count != tableData2.fields.Count) return false;

                    for (int k = 0; k < tableData1.fields.Count; k++)
                    {
                        isFindField = false;

                        for (int m = 0; m < tableData2.fields.Count; m++)
                        {
                            if (tableData1.fields[k].fieldName == tableData2.fields[m].fieldName)
                            {
                                isFindField = true;
                                break;
                            }
                        }
                        if (isFindField == false) return false;
                    }
                    break;
                }
            }
            if (isFindTable == false) return false;
        }
        return true;
    }
    
    /// <summary>
    /// 判断DB签名是否一致，如果不一致可能已经被篡改
    /// </summary>
    /// <param name="dbData"></param>
    /// <param name="sigFieldName"></param>
    /// <returns></returns>
    private bool CheckSig(DB_Data dbData, string sigFieldName)
    {
        // Verification fails at once unless every table ends with the signature column.
        if (this.SearchSigField(dbData, sigFieldName) < dbData.tables.Count)
        {
            print(111);
            return false;
        }

        DbAccess dbAccess = new DbAccess(dbData.dbFullPath, null);
        List<object> valueList = new List<object>();

        foreach (DB_TableData tableData in dbData.tables)
        {
            strQuery = string.Format("select * from {0}", tableData.tableName);
            dbReader = dbAccess.ExecuteQuery(strQuery);

            while (dbReader.Read())
            {
                // The last column holds the signature, and a NULL there fails the whole check.
                if (dbReader.IsDBNull(dbReader.FieldCount - 1) == true)
                {
                    print("222 - " + tableData.tableName);
                    // The connection is closed before each early return as well as at the end.
                    dbAccess.CloseSqlConnection();
                    return false;
                }

                valueList.Clear();
                // The loop stops before the last column, so the stored signature is not part of
                // its own input, matching SetSig.
                for (int i = 0; i < dbReader.FieldCount - 1; i++)
                {
                    valueList.Add(dbReader.GetValue(i));
                }

                if (this.CalcSig(valueList, mMacAddr) != dbReader.GetString(dbReader.FieldCount - 1))
                {
                    // Logs the recomputed signature next to the stored one.
                    print("Error - " + this.CalcSig(valueList, mMacAddr) + " - " + dbReader.GetString(dbReader.FieldCount - 1));
                    
                    dbAccess.CloseSqlConnection();
                    return false;
                }
            }
        }

        dbAccess.CloseSqlConnection();
        return true;
    }

    /// <summary>
    /// 设置指定db数据对象的数据签名
    /// </summary>
    /// <param name="dbData"></param>
    /// <param name="sigFieldName"></param>
    /// <returns></returns>
    private bool SetSig(DB_Data dbData, string sigFieldName)
    {
        //如果该DB并非所有表都有签名字段，那就退出
        if (this.SearchSigField(dbData, sigFieldName) < dbData.tables.Count) return false;

        DbAccess dbAccess = new DbAccess(dbData.dbFullPath, null);
        List<object> valueList = new List<object>();
        // Rebuilt for each table from the DB_Data field flags; these indices pick the key values
        // that identify the row being updated.
        List<int> primaryKeyIndex = new List<int>();

        foreach (DB_TableData tableData in dbData.tables)
        {
            strQuery = string.Format("select * from {0}", tableData.tableName);
            dbReader = dbAccess.ExecuteQuery(strQuery);
            
            //主键位置
            primaryKeyIndex.Clear();
            for (int i = 0; i < tableData.fields.Count; i++)
            {
                if (tableData.fields[i].isPrimaryKey == true) primaryKeyIndex.Add(i);
            }

            while (dbReader.Read())
            {
                //计算签名
                valueList.Clear();
                // The signature column is excluded here just as in CheckSig, so a value computed
                // here compares equal there as long as the row is unchanged.
                for (int i = 0; i < dbReader.FieldCount - 1; i++)
                {
                    valueList.Add(dbReader.GetValue(i));
                }

                //将计算出来的签名写入新db
                strQuery = string.Format("update {0} set {1} = '{2}' where {3} = '{4}'",
                                         tableData.tableName, sigFieldName, this.CalcSig(valueList, mMacAddr).Replace("'", "''"), tableData.fields[primaryKeyIndex[0]].fieldName, dbReader.GetValue(primaryKeyIndex[0]).ToString().Replace("'", "''"));
                for (int i = 1; i < primaryKeyIndex.Count; i++)
                {
                    // For keys a and b this yields e.g. "update t set sig = '...' where a = '1'
                    // and b = 'x'".
                    strQuery += string.Format(" and {0} = '{1}'", tableData.fields[primaryKeyIndex[i]].fieldName, dbReader.GetValue(primaryKeyIndex[i]).ToString().Replace("'", "''"));
                }

                dbAccess.ExecuteQuery(strQuery);
            }
        }

        dbAccess.CloseSqlConnection();
        OutLog.Instance.Log("Set Sig in DB Complete !");
        return true;
    }

    /// <summary>
    /// 拷贝数据
    /// </summary>
    /// <param name="dbDataSrc"></param>
    /// <param name="dbDataDest"></param>
    private void ImportDBData(DB_Data dbDataSrc, DB_Data dbDataDest)
    {
        // Two connections are used: rows are read from the source database and inserted into the
        // destination database.
        DbAccess dbAccessSrc = new DbAccess(dbDataSrc.dbFullPath, null);
        DbAccess dbAccessDest = new DbAccess(dbDataDest.dbFullPath, null);

        foreach (DB_TableData tableData in dbDataSrc.tables)
        {
            // A source table with no same-named table in the destination is skipped entirely.
            DB_TableData tableDataDest = null;
            foreach (DB_TableData tableData2 in dbDataDest.tables)
            {
                if (tableData2.tableName == tableData.tableName)
                {
                    tableDataDest = tableData2;
                    break;
                }
            }

            //DB有这个表，才进行字段验证
            if (tableDataDest != null)
            {
                // isFieldEqual[i] records whether source column i exists by name in the
                // destination table; only those columns are copied, so extra or missing
                // destination columns are tolerated.
                bool[] isFieldEqual = new bool[tableData.fields.Count];
                for (int i = 0; i < tableData.fields.Count; i++)
                {
                    bool isFind = false;
                    foreach (DB_FieldData fieldData in tableDataDest.fields)
                    {
                        if (tableData.fields[i].fieldName == fieldData.fieldName)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    isFieldEqual[i] = isFind;
                }

                //查询并写新DB
                strQuery = string.Format("select * from {0}", tableData.tableName);
                SqliteDataReader dbReaderSrc = dbAccessSrc.ExecuteQuery(strQuery);

                while (dbReaderSrc.Read())
                {
                    string colNames = string.Empty;
                    string colValues = string.Empty;
                    // Example: source columns (id, name, note) with note missing in the
                    // destination and row (1, "a", null) produce "insert into t (id, name) values
                    // ('1', 'a')". Every value is written as a quoted text literal, except NULL,
                    // which stays unquoted.
                    for (int i = 0; i < dbReaderSrc.FieldCount; i++)
                    {
                        if (isFieldEqual[i] == true)
                        {
                            if (colNames.Length == 0)
                            {
                                colNames = tableData.fields[i].fieldName;
                            }
                            else
                            {
                                colNames += ", " + tableData.fields[i].fieldName;
                            }

                            if (colValues.Length == 0)
                            {
                                if (dbReaderSrc.IsDBNull(i) == true)
                                {
                                    colValues = "NULL";
                                }
                                else
                                {
                                    colValues = "'" + dbReaderSrc.GetValue(i).ToString().Replace("'", "''") + "'";
                                }
                            }
                            else
                            {
                                if (dbReaderSrc.IsDBNull(i) == true)
                                {
                                    colValues += ", NULL";
                                }
                                else
                                {
                                    colValues += ", '" + dbReaderSrc.GetValue(i).ToString().Replace("'", "''") + "'";
                                }
                            }
                        }
                    }

                    // A row is inserted only when at least one column is shared; otherwise it is
                    // skipped.
                    if (colNames.Length > 0)
                    {
                        strQuery = string.Format("insert into {0} ({1}) values ({2})", tableDataDest.tableName, colNames, colValues);
                        SqliteDataReader dbReaderDest = dbAccessDest.ExecuteQuery(strQuery);
                    }
                }
            }
        }
        dbAccessSrc.CloseSqlConnection();
        dbAccessDest.CloseSqlConnection();
    }

    /// <summary>
    /// 修复资源表的结构
    /// </summary>
    /// <param name="dbData"></param>
    private void RepairResourceTable(DB_Data dbData)
    {
        DbAccess dbAccess = new DbAccess(dbData.dbFullPath, null);

        // SQLite's ALTER TABLE cannot add a primary key to an existing column, so the table is
        // renamed, recreated with resourceName as primary key, refilled, and the old copy dropped
        // last so data is removed only after it has been copied. Columns other than resourceName
        // and resourceValue are not carried over.
        strQuery = string.Format("ALTER TABLE playerResourcesTabel RENAME TO restemp");
        dbAccess.ExecuteQuery(strQuery);

        strQuery = string.Format("CREATE TABLE playerResourcesTabel(resourceName VARCHAR PRIMARY KEY, resourceValue INT)");
        dbAccess.ExecuteQuery(strQuery);

        strQuery = string.Format("INSERT INTO playerResourcesTabel (resourceName, resourceValue) SELECT resourceName, resourceValue FROM restemp");
        dbAccess.ExecuteQuery(strQuery);

        strQuery = string.Format("DROP TABLE restemp");
        dbAccess.ExecuteQuery(strQuery);

        dbAccess.CloseSqlConnection();
    }

    private void ChangeDBName(DB_Data dbData, string newName)
    {
    }
    #endregion
}
