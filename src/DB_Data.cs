/*
 * Plain data holder pairing a database file path with a list of its tables.
 */
using UnityEngine;

using System.Collections.Generic;

using Mono.Data.Sqlite;

public class DB_Data
{
	public string dbFullPath;
	public	List<DB_TableData>		tables = new List<DB_TableData>();
};
