// Stand-in for System.Data.OleDb and the Jet 4.0 provider, which run on Windows only: the Data Source
// is an SQLite database file, encrypted with SQLite3MC when it has a database password.
using System.Data.Common;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal SqliteConnection sqlite;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
			jet.ConnectionString = connectionString;
			object password;
			jet.TryGetValue("Jet OLEDB:Database Password", out password);
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = (string)jet["Data Source"];
			builder.Mode = SqliteOpenMode.ReadOnly;
			builder.Password = (string)password ?? "";
			sqlite = new SqliteConnection(builder.ConnectionString);
		}

		public ConnectionState State
		{
			get { return sqlite.State; }
		}

		public void Open()
		{
			sqlite.Open();
		}

		public void Close()
		{
			sqlite.Close();
		}

		// The Tables rowset; each non-null restriction (catalog, schema, name, type) must match.
		public DataTable GetSchema(string collectionName, string[] restrictions)
		{
			SqliteCommand command = new SqliteCommand("SELECT * FROM (SELECT NULL AS TABLE_CATALOG, NULL AS TABLE_SCHEMA, name AS TABLE_NAME, "
				+ "CASE WHEN type = 'view' THEN 'VIEW' WHEN name LIKE 'sqlite!_%' ESCAPE '!' THEN 'SYSTEM TABLE' ELSE 'TABLE' END AS TABLE_TYPE "
				+ "FROM sqlite_master WHERE type IN ('table', 'view')) WHERE ($r0 IS NULL OR TABLE_CATALOG = $r0) AND ($r1 IS NULL OR TABLE_SCHEMA = $r1) "
				+ "AND ($r2 IS NULL OR TABLE_NAME = $r2) AND ($r3 IS NULL OR TABLE_TYPE = $r3 COLLATE NOCASE) ORDER BY TABLE_NAME", sqlite);
			for(int i = 0; i < 4; i++)
				command.Parameters.AddWithValue("$r" + i, (object)restrictions[i] ?? DBNull.Value);
			DataTable table = new DataTable(collectionName);
			table.Load(command.ExecuteReader());
			return table;
		}
	}

	public class OleDbCommand
	{
		SqliteCommand sqlite;

		public OleDbCommand(string query, OleDbConnection connection)
		{
			sqlite = new SqliteCommand(query, connection.sqlite);
		}

		public OleDbDataReader ExecuteReader()
		{
			OleDbDataReader reader = DispatchProxy.Create<OleDbDataReader, OleDbDataReaderProxy>();
			((OleDbDataReaderProxy)reader).reader = sqlite.ExecuteReader();
			return reader;
		}
	}

	// What DataTable.Load and Close need: an IDataReader, whose calls a proxy hands on to SQLite's reader.
	public interface OleDbDataReader : IDataReader
	{
	}

	public class OleDbDataReaderProxy : DispatchProxy
	{
		internal IDataReader reader;

		protected override object Invoke(MethodInfo method, object[] args)
		{
			return method.Invoke(reader, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
