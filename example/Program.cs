using System;
using System.Collections;
using System.Data;

namespace PDF_Convert
{
	// Prints a table of an Access database, or all of them: FILE [PASSWORD [TABLE]].
	class Program
	{
		static void Main(string[] args)
		{
			MsAccess access = new MsAccess();
			string pwd = args.Length > 1 ? args[1] : "";
			if(args.Length > 2)
			{
				Print(access.GetTable(args[0], pwd, args[2]));
				return;
			}
			ArrayList tableList;
			DataSet ds = access.GetDatabaseTables(args[0], pwd, out tableList);
			for(int i = 0; i < tableList.Count; i++)
			{
				Console.WriteLine(tableList[i]);
				Print(ds.Tables[i]);
			}
		}

		static void Print(DataTable table)
		{
			foreach(DataRow row in table.Rows)
				Console.WriteLine(string.Join("\t", row.ItemArray));
		}
	}
}
