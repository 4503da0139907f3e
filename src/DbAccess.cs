using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

/// <summary>
/// SQL helper over one SQLite connection, opened by the constructor on a connection string such
/// as "URI=file:/path/userData.db" and held until CloseSqlConnection. A DbAccess made with no
/// arguments has no connection, and closing it does nothing.
/// </summary>
public class DbAccess
{
	private SqliteConnection dbConnection;

	// Readers handed out by ExecuteQuery, and their commands, stay until the connection closes.
	private List<SqliteDataReader> readers = new List<SqliteDataReader>();
	private List<SqliteCommand> commands = new List<SqliteCommand>();

	public DbAccess()
	{
	}

	/// <summary>
	/// version, when given, is the provider's "Version" key of the connection string (3 for the
	/// SQLite 3 file format); null leaves the connection string as it is.
	/// </summary>
	public DbAccess(string connectionString, string version)
	{
		if (!string.IsNullOrEmpty(version))
		{
			connectionString = connectionString + ";Version=" + version;
		}

		dbConnection = new SqliteConnection(connectionString);
		dbConnection.Open();
	}

	public void CloseSqlConnection()
	{
		foreach (SqliteDataReader reader in readers)
		{
			reader.Dispose();
		}
		readers.Clear();
		foreach (SqliteCommand command in commands)
		{
			command.Dispose();
		}
		commands.Clear();

		if (dbConnection != null)
		{
			dbConnection.Close();
			dbConnection.Dispose();
			dbConnection = null;
		}
	}

	/// <summary>
	/// Runs the SQL and returns its reader; a statement that returns no rows has already run when
	/// this returns. values, if any, are bound in order to the names @p0, @p1, ... in the text.
	/// </summary>
	public SqliteDataReader ExecuteQuery(string sqlQuery, params object[] values)
	{
		if (dbConnection == null)
		{
			throw new InvalidOperationException("DbAccess: the connection is closed");
		}

		// The command stays undisposed while its reader is in use: disposing it would close the reader.
		SqliteCommand command = dbConnection.CreateCommand();
		commands.Add(command);
		command.CommandText = sqlQuery;
		if (values != null)
		{
			for (int i = 0; i < values.Length; i++)
			{
				command.Parameters.AddWithValue("@p" + i, values[i]);
			}
		}

		SqliteDataReader reader = command.ExecuteReader();
		readers.Add(reader);
		return reader;
	}

	/// <summary>
	/// CREATE TABLE name (col[0] colType[0], col[1] colType[1], ...).
	/// </summary>
	public SqliteDataReader CreateTable(string name, string[] col, string[] colType)
	{
		if (col.Length != colType.Length)
		{
			throw new ArgumentException("DbAccess.CreateTable: columns and types differ in number");
		}

		StringBuilder query = new StringBuilder("CREATE TABLE " + name + " (" + col[0] + " " + colType[0]);
		for (int i = 1; i < col.Length; i++)
		{
			query.Append(", " + col[i] + " " + colType[i]);
		}
		query.Append(")");

		return ExecuteQuery(query.ToString());
	}

	/// <summary>
	/// INSERT INTO tableName (cols...) VALUES (values...). Each value is an SQL literal as the
	/// callers write it: numbers as they are, strings already in single quotes with their own
	/// quotes doubled (GameManager.checkExistGateDatabase).
	/// </summary>
	public SqliteDataReader InsertIntoSpecific(string tableName, string[] cols, string[] values)
	{
		if (cols.Length != values.Length)
		{
			throw new ArgumentException("DbAccess.InsertIntoSpecific: columns and values differ in number");
		}

		string query = "INSERT INTO " + tableName + " (" + string.Join(", ", cols) + ") VALUES (" +
			string.Join(", ", values) + ")";

		return ExecuteQuery(query);
	}

	/// <summary>
	/// UPDATE tableName SET cols[i] = colsvalues[i] ... WHERE selectkey = selectvalue, the values
	/// bound as parameters (a column's type turns "5" into the number 5).
	/// </summary>
	public SqliteDataReader UpdateInto(string tableName, string[] cols, string[] colsvalues, string selectkey, string selectvalue)
	{
		if (cols.Length != colsvalues.Length)
		{
			throw new ArgumentException("DbAccess.UpdateInto: columns and values differ in number");
		}

		object[] values = new object[cols.Length + 1];
		StringBuilder query = new StringBuilder("UPDATE " + tableName + " SET ");
		for (int i = 0; i < cols.Length; i++)
		{
			if (i > 0)
			{
				query.Append(", ");
			}
			query.Append(cols[i] + " = @p" + i);
			values[i] = colsvalues[i];
		}
		query.Append(" WHERE " + selectkey + " = @p" + cols.Length);
		values[cols.Length] = selectvalue;

		return ExecuteQuery(query.ToString(), values);
	}

	/// <summary>
	/// DELETE FROM tableName WHERE cols[0] = colsvalues[0] AND ..., the values bound as parameters.
	/// </summary>
	public SqliteDataReader Delete(string tableName, string[] cols, string[] colsvalues)
	{
		if (cols.Length != colsvalues.Length)
		{
			throw new ArgumentException("DbAccess.Delete: columns and values differ in number");
		}

		StringBuilder query = new StringBuilder("DELETE FROM " + tableName + " WHERE ");
		for (int i = 0; i < cols.Length; i++)
		{
			if (i > 0)
			{
				query.Append(" AND ");
			}
			query.Append(cols[i] + " = @p" + i);
		}

		return ExecuteQuery(query.ToString(), colsvalues);
	}
}
