// Stand-in for Mono.Data.Sqlite (the ADO.NET SQLite provider shipped with Unity): SqliteConnection, SqliteCommand
// and SqliteDataReader with the members the game's database code calls, handing on to Microsoft.Data.Sqlite.
// Kept from Mono's provider: its connection strings ("URI=file:path" or "Data Source=path"), a file closed on
// Close, and column types and values that follow the column's declared type ("int" gives Int32, "double" Double).
using System;
using System.Collections.Generic;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    /// <summary>
    /// SqliteConnection rewrites the connection string into Microsoft's form and hands out
    /// SqliteCommand wrappers. Each SqliteCommand wraps a Microsoft command and returns a
    /// SqliteDataReader. The reader's GetFieldType and GetValue look up the column's declared type
    /// name in the table first and fall back to the stored value only when no entry matches.
    /// Parameters and every other member pass straight through to Microsoft.Data.Sqlite.
    /// </summary>
    public class SqliteConnection : IDisposable
    {
        private readonly Ms.SqliteConnection inner;

        public SqliteConnection(string connectionString)
        {
            inner = new Ms.SqliteConnection(ToMicrosoft(connectionString));
        }

        // "URI=file:path" becomes "Data Source=path"; Mono's "Version" has no counterpart; no pooling, so Close
        // lets go of the file as Mono's provider does.
        private static string ToMicrosoft(string connectionString)
        {
            Ms.SqliteConnectionStringBuilder builder = new Ms.SqliteConnectionStringBuilder();
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = part.Substring(0, eq).Trim();
                string value = part.Substring(eq + 1).Trim();
                // A URI value without a file: prefix is taken whole as the path. Keys other than
                // URI and Version go to Microsoft's builder, which throws ArgumentException for a
                // keyword it does not support.
                if (key.Equals("URI", StringComparison.OrdinalIgnoreCase))
                    builder.DataSource = value.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? value.Substring(5) : value;
                else if (!key.Equals("Version", StringComparison.OrdinalIgnoreCase))
                    builder[key] = value;
            }
            builder.Pooling = false;
            return builder.ToString();
        }

        public void Open()
        {
            inner.Open();
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(inner.CreateCommand());
        }
    }

    public class SqliteCommand : IDisposable
    {
        private readonly Ms.SqliteCommand inner;
        private readonly SqliteParameterCollection parameters;

        internal SqliteCommand(Ms.SqliteCommand inner)
        {
            this.inner = inner;
            parameters = new SqliteParameterCollection(inner.Parameters);
        }

        public SqliteParameterCollection Parameters
        {
            get { return parameters; }
        }

        public string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(inner.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return inner.ExecuteNonQuery();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    // The command's parameters: a value bound to a name such as "@p0" in the command text (null is bound as NULL).
    public class SqliteParameterCollection
    {
        private readonly Ms.SqliteParameterCollection inner;

        internal SqliteParameterCollection(Ms.SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        public void AddWithValue(string parameterName, object value)
        {
            inner.AddWithValue(parameterName, value ?? DBNull.Value);
        }
    }

    public class SqliteDataReader : IDisposable
    {
        // Mono's provider maps a column's declared type name to a .NET type; other names go by the stored value.
        private static readonly Dictionary<string, Type> declaredTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "INT", typeof(int) }, { "INT32", typeof(int) },
            { "INTEGER", typeof(long) }, { "BIGINT", typeof(long) }, { "INT64", typeof(long) }, { "COUNTER", typeof(long) },
            { "AUTOINCREMENT", typeof(long) }, { "IDENTITY", typeof(long) },
            { "SMALLINT", typeof(short) }, { "INT16", typeof(short) }, { "TINYINT", typeof(byte) },
            { "BIT", typeof(bool) }, { "BOOL", typeof(bool) }, { "BOOLEAN", typeof(bool) },
            { "REAL", typeof(double) }, { "DOUBLE", typeof(double) }, { "FLOAT", typeof(double) }, { "SINGLE", typeof(float) },
            { "NUMERIC", typeof(decimal) }, { "DECIMAL", typeof(decimal) }, { "MONEY", typeof(decimal) }, { "CURRENCY", typeof(decimal) },
            { "TEXT", typeof(string) }, { "STRING", typeof(string) }, { "VARCHAR", typeof(string) }, { "NVARCHAR", typeof(string) },
            { "CHAR", typeof(string) }, { "NCHAR", typeof(string) }, { "NTEXT", typeof(string) }, { "MEMO", typeof(string) },
            { "NOTE", typeof(string) }, { "LONGTEXT", typeof(string) }, { "LONGCHAR", typeof(string) }, { "LONGVARCHAR", typeof(string) },
            { "VARCHAR2", typeof(string) },
            { "DATE", typeof(DateTime) }, { "DATETIME", typeof(DateTime) }, { "SMALLDATE", typeof(DateTime) }, { "TIME", typeof(DateTime) },
            { "BLOB", typeof(byte[]) }, { "BINARY", typeof(byte[]) }, { "VARBINARY", typeof(byte[]) }, { "IMAGE", typeof(byte[]) },
            { "GUID", typeof(Guid) }, { "UNIQUEIDENTIFIER", typeof(Guid) },
        };

        private readonly Ms.SqliteDataReader inner;

        internal SqliteDataReader(Ms.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public int FieldCount
        {
            get { return inner.FieldCount; }
        }

        public bool Read()
        {
            return inner.Read();
        }

        public int GetOrdinal(string name)
        {
            return inner.GetOrdinal(name);
        }

        public bool IsDBNull(int i)
        {
            return inner.IsDBNull(i);
        }

        public Type GetFieldType(int i)
        {
            Type type;
            if (declaredTypes.TryGetValue(inner.GetDataTypeName(i), out type))
                return type;
            return inner.GetFieldType(i);
        }

        public object GetValue(int i)
        {
            if (inner.IsDBNull(i))
                return DBNull.Value;
            Type type = GetFieldType(i);
            if (type == typeof(int)) return inner.GetInt32(i);
            if (type == typeof(long)) return inner.GetInt64(i);
            if (type == typeof(short)) return inner.GetInt16(i);
            if (type == typeof(byte)) return inner.GetByte(i);
            if (type == typeof(bool)) return inner.GetBoolean(i);
            if (type == typeof(double)) return inner.GetDouble(i);
            if (type == typeof(float)) return inner.GetFloat(i);
            if (type == typeof(decimal)) return inner.GetDecimal(i);
            if (type == typeof(string)) return inner.GetString(i);
            if (type == typeof(DateTime)) return inner.GetDateTime(i);
            if (type == typeof(Guid)) return inner.GetGuid(i);
            return inner.GetValue(i);
        }

        public string GetString(int i)
        {
            return inner.GetString(i);
        }

        public int GetInt32(int i)
        {
            return inner.GetInt32(i);
        }

        public float GetFloat(int i)
        {
            return inner.GetFloat(i);
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
