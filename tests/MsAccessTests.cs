using System;
using System.Collections;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace PDF_Convert
{
	public class MsAccessTests
	{
		MsAccess access = new MsAccess();

		// Two tables, made in the reverse of their names' order, a view and SQLite's system table sqlite_sequence.
		static string Create(string pwd, string sql = "")
		{
			string file = Guid.NewGuid() + ".db";
			using(SqliteConnection connection = new SqliteConnection("Data Source=" + file + ";Password=" + pwd))
			{
				connection.Open();
				new SqliteCommand("CREATE TABLE toys (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT); INSERT INTO toys (name) VALUES ('ball'), ('kite');"
					+ "CREATE TABLE pens (colour TEXT); INSERT INTO pens VALUES ('red'); CREATE VIEW kites AS SELECT * FROM toys;" + sql, connection).ExecuteNonQuery();
			}
			return file;
		}

		// Whether the process still has the file open once SQLite's pool lets go of closed connections.
		static bool IsOpen(string file)
		{
			SqliteConnection.ClearAllPools();
			foreach(string fd in Directory.EnumerateFiles("/proc/self/fd"))
				if(new FileInfo(fd).LinkTarget == Path.GetFullPath(file))
					return true;
			return false;
		}

		[Fact]
		public void GetTableNamesLeavesOutViewsAndSystemTables()
		{
			Assert.Equal(new object[] { "pens", "toys" }, access.GetTableNames(Create(""), "").ToArray());
		}

		[Fact]
		public void GetTableReadsTheRows()
		{
			DataTable table = access.GetTable(Create(""), "", "toys");
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal("kite", table.Rows[1]["name"]);
		}

		[Fact]
		public void GetDatabaseTablesFollowsTheOrderOfTheList()
		{
			ArrayList tableList;
			DataSet ds = access.GetDatabaseTables(Create(""), "", out tableList);
			Assert.Equal(new object[] { "pens", "toys" }, tableList.ToArray());
			Assert.Equal("red", ds.Tables[0].Rows[0]["colour"]);
			Assert.Equal(2, ds.Tables[1].Rows.Count);
			// DataTable cannot load a key that differs only in case.
			string file = Create("", "CREATE TABLE cars (name TEXT PRIMARY KEY); INSERT INTO cars VALUES ('Mini'), ('mini');");
			Assert.Throws<ConstraintException>(() => access.GetDatabaseTables(file, "", out tableList));
			Assert.False(IsOpen(file));
		}

		[Fact]
		public void PasswordOpensTheDatabaseAndAWrongOrEmptyOneFails()
		{
			string file = Create("secret");
			ArrayList tableList;
			Assert.Equal(2, access.GetDatabaseTables(file, "secret", out tableList).Tables[1].Rows.Count);
			Assert.Throws<SqliteException>(() => access.GetTable(file, "wrong", "toys"));
			Assert.Throws<SqliteException>(() => access.GetTableNames(file, ""));
		}

		[Fact]
		public void MissingTableOrFileFails()
		{
			string file = Create("");
			Assert.Throws<SqliteException>(() => access.GetTable(file, "", "cars"));
			Assert.False(IsOpen(file));
			Assert.Throws<SqliteException>(() => access.GetTableNames("missing.db", ""));
		}
	}
}
