// Stand-in for System.Data.OleDb with the Access database engine. Mono's OleDb throws "not
// implemented" and there is no Access engine here, so these types, compiled into the program,
// take the place of the framework's (warning CS0436) and keep an "Access database" as an SQLite
// file: the one that the connection string's Data Source names. Only the members that the
// program calls are here.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }

    public class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Database;

        public OleDbConnection(string connectionString)
        {
            Database = new SqliteConnection("Data Source=" + DataSourceOf(connectionString));
        }

        /// <summary>
        /// The file that an OLE DB connection string names in its Data Source; a string without
        /// one is refused.
        /// </summary>
        public static string DataSourceOf(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            return ((string)builder["Data Source"]).Trim();
        }

        public void Open()
        {
            Database.Open();
        }

        public void Close()
        {
            Database.Close();
        }

        public void Dispose()
        {
            Database.Dispose();
        }

        /// <summary>
        /// The "Tables" collection: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE, one row a
        /// user table (the only type an SQLite file holds besides its own sqlite_ tables).
        /// </summary>
        public DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (collectionName != "Tables")
            {
                throw new NotSupportedException(collectionName);
            }
            DataTable tables = new DataTable("Tables");
            tables.Columns.Add("TABLE_CATALOG");
            tables.Columns.Add("TABLE_SCHEMA");
            tables.Columns.Add("TABLE_NAME");
            tables.Columns.Add("TABLE_TYPE");
            using (SqliteCommand command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'", Database))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tables.Rows.Add(null, null, reader.GetString(0), "TABLE");
                }
            }
            return tables;
        }

        /// <summary>
        /// The Columns schema rowset of the table named by restrictions[2]: TABLE_NAME,
        /// COLUMN_NAME and ORDINAL_POSITION (from 1), one row a column.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable columns = new DataTable("Columns");
            columns.Columns.Add("TABLE_NAME");
            columns.Columns.Add("COLUMN_NAME");
            columns.Columns.Add("ORDINAL_POSITION", typeof(long));
            using (SqliteCommand command = new SqliteCommand("SELECT name, cid FROM pragma_table_info(?)", Database))
            {
                command.Parameters.Add(new SqliteParameter { Value = restrictions[2] });
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns.Rows.Add(restrictions[2], reader.GetString(0), reader.GetInt64(1) + 1);
                    }
                }
            }
            return columns;
        }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        /// <summary>Adds a positional value; OLE DB binds "?" markers in order, not by name.</summary>
        public void AddWithValue(string parameterName, object value)
        {
            Values.Add(value);
        }

        public void Clear()
        {
            Values.Clear();
        }
    }

    public class OleDbCommand
    {
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = new SqliteCommand(CommandText, Connection.Database))
            {
                foreach (object value in Parameters.Values)
                {
                    command.Parameters.Add(new SqliteParameter { Value = value });
                }
                return command.ExecuteNonQuery();
            }
        }
    }
}
