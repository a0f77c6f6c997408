/*
 * Reads an Access (Jet OLE DB) database file into ADO.NET tables. GetTableNames lists the user
 * tables from the connection's schema. GetDatabaseTables calls it first, then opens its own
 * connection and loads every listed table into a new DataSet. GetTable loads a single named table.
 * All three methods build the same connection string and reuse the shared connection, command,
 * reader and table fields, so each call overwrites what the previous call left there.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;

namespace PDF_Convert
{
	class MsAccess
	{
		DataSet ds = new DataSet();
		DataTable dt = new DataTable();
		OleDbConnection connection = null;
		OleDbCommand command= null;
		OleDbDataReader dr = null;
		string connString = "";
		string query =  "";


		public DataSet GetDatabaseTables(string file,string pwd,out ArrayList tableList)
		{
			ds	= new DataSet();

			try
			{
				tableList	= GetTableNames(file,pwd);

				// An empty password connects as the admin user with a blank password; any other
				// value is passed as the Jet database password.
				if(pwd=="")
				{
					connString= "Provider=Microsoft.Jet.OLEDB.4.0; Data Source="+file + "; User Id=admin; Password=;";
				}
				else
				{
					connString= "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + file + ";Jet OLEDB:Database Password=" + pwd + ";";
				}

				connection = new OleDbConnection(connString);
				try
				{
					connection.Open();
				}
				catch(Exception ex)
				{
					throw ex;
				}

				try
				{
					foreach(object o in tableList)
					{
						// Doubling "]" keeps a name valid inside brackets, e.g. the name a]b
						// becomes [a]]b].
						query                             =     "Select * from [" + o.ToString().Replace("]", "]]") + "]";
						command                           =     new OleDbCommand(query,connection);
						dr							      =     command.ExecuteReader();
						dt                                =     new DataTable();
						dt.Load(dr);
						// Tables are added in tableList order, so ds.Tables[i] holds the rows of
						// tableList[i].
						ds.Tables.Add(dt);
						dr.Close();
					}
				}
				catch(Exception ex)
				{
					connection.Close();
					throw ex;
				}

				try
				{
					// The check skips Close when the connection is already closed.
					if(connection.State != ConnectionState.Closed)
						connection.Close();
				}
				catch(Exception ex)
				{
					throw ex;
				}

			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				try
				{
					dr = null;
					connection = null;
				}
				catch(Exception)
				{

				}
	
			}
			return ds;
		}

		public DataTable GetTable(string file,string pwd,string tableName)
		{
		
			if(pwd=="")
			{
				connString= "Provider=Microsoft.Jet.OLEDB.4.0; Data Source="+file + "; User Id=admin; Password=;";
			}
			else
			{
				connString= "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + file + ";Jet OLEDB:Database Password=" + pwd + ";";
			}

			connection = new OleDbConnection(connString);
			
			try
			{
				connection.Open();
			}
			catch(Exception ex)
			{
				throw ex;
			}

			try
			{
				query                             =     "Select * from [" + (tableName == null ? null : tableName.Replace("]", "]]")) + "]";
				command                           =     new OleDbCommand(query,connection);
				dr							      =     command.ExecuteReader();
				dt                                =     new DataTable();
				dt.Load(dr);
				dr.Close();
			}
			catch(Exception ex)
			{
				connection.Close();
				throw ex;
			}

			
			try
			{
				connection.Close();
			}
			catch(Exception ex)
			{
				throw ex;
			}
			
			return dt;

		}

		public ArrayList GetTableNames(string file,string pwd)
		{
			ArrayList tables               =    new ArrayList();	
			
			if(pwd=="")
			{
				connString= "Provider=Microsoft.Jet.OLEDB.4.0; Data Source="+file + "; User Id=admin; Password=;";
				}
			else
			{
					connString= "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + file + ";Jet OLEDB:Database Password=" + pwd + ";";
			}
			
			connection                     =    new OleDbConnection(connString);

			// The four restrictions are catalog, schema, table name and table type; only the type
			// is set, so all names are listed but only entries of type "Table" are returned.
			string[] restricts             =    new string[4]{null,null,null,"Table"};

			try
			{
				connection.Open();
			}
			catch(Exception ex)
			{
				throw ex;
			}

			try
			{
				DataTable userTable        =    connection.GetSchema("Tables", restricts);

				// Column 2 of the OLE DB Tables schema row is TABLE_NAME.
				for(int ctr=0;ctr<userTable.Rows.Count;ctr++)
					tables.Add(userTable.Rows[ctr][2].ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}
		
			try
			{
				connection.Close();
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return tables;
		}



	}
}
