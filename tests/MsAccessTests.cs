/*
 * Checks MsAccess against SQLite files built fresh for each fact by Create, reading them back
 * through GetTableNames, GetTable or GetDatabaseTables and comparing names, row counts and cell
 * values. Bad passwords, missing tables and missing files are all expected to raise
 * SqliteException.
 */
using System;
using System.Collections;
using System.Data;
using Microsoft.Data.Sqlite;
using Xunit;

namespace PDF_Convert
{
	public class MsAccessTests
	{
		MsAccess access = new MsAccess();

		// Two tables, made in the reverse of their names' order, a view and SQLite's system table sqlite_sequence.
		static string Create(string pwd)
		{
			// A new GUID name per call gives each fact its own database.
			string file = Guid.NewGuid() + ".db";
			using(SqliteConnection connection = new SqliteConnection("Data Source=" + file + ";Password=" + pwd))
			{
				connection.Open();
				// AUTOINCREMENT on toys makes SQLite create sqlite_sequence, the system table
				// listings must skip.
				new SqliteCommand("CREATE TABLE toys (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT); INSERT INTO toys (name) VALUES ('ball'), ('kite');"
					+ "CREATE TABLE pens (colour TEXT); INSERT INTO pens VALUES ('red'); CREATE VIEW kites AS SELECT * FROM toys;", connection).ExecuteNonQuery();
			}
			return file;
		}

		[Fact]
		public void GetTableNamesLeavesOutViewsAndSystemTables()
		{
			// Alphabetical order is expected, although toys was created first.
			Assert.Equal(new object[] { "pens", "toys" }, access.GetTableNames(Create(""), "").ToArray());
		}

		[Fact]
		public void GetTableReadsTheRows()
		{
			DataTable table = access.GetTable(Create(""), "", "toys");
			Assert.Equal(2, table.Rows.Count);
			// Rows are expected in insertion order, so index 1 is kite.
			Assert.Equal("kite", table.Rows[1]["name"]);
		}

		[Fact]
		public void GetDatabaseTablesFollowsTheOrderOfTheList()
		{
			ArrayList tableList;
			DataSet ds = access.GetDatabaseTables(Create(""), "", out tableList);
			Assert.Equal(new object[] { "pens", "toys" }, tableList.ToArray());
			// Table 0 lines up with list entry 0, pens.
			Assert.Equal("red", ds.Tables[0].Rows[0]["colour"]);
			Assert.Equal(2, ds.Tables[1].Rows.Count);
		}

		[Fact]
		public void PasswordOpensTheDatabaseAndAWrongOrEmptyOneFails()
		{
			string file = Create("secret");
			ArrayList tableList;
			Assert.Equal(2, access.GetDatabaseTables(file, "secret", out tableList).Tables[1].Rows.Count);
			Assert.Throws<SqliteException>(() => access.GetTable(file, "wrong", "toys"));
			// An empty password must not open an encrypted file.
			Assert.Throws<SqliteException>(() => access.GetTableNames(file, ""));
		}

		[Fact]
		public void MissingTableOrFileFails()
		{
			Assert.Throws<SqliteException>(() => access.GetTable(Create(""), "", "cars"));
			Assert.Throws<SqliteException>(() => access.GetTableNames("missing.db", ""));
		}
	}
}
