using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Toolkit.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	/// <summary>
	/// Runs the built programs beside the tests as a user does, and reads the file.db they share.
	/// </summary>
	static class Run
	{
		public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

		public static Process Start(string exe, params string[] args)
		{
			var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + string.Join(" ", args));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			return Process.Start(info);
		}

		public static string Updatedb(params string[] args)
		{
			using (Process process = Start("updatedb.exe", args))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public static List<string> Rows(string where = "")
		{
			var rows = new List<string>();
			using (var db = new DBConnect(new System.Data.SQLite.SQLiteConnection("Data Source=" + Path.Combine(Bin, "file.db"))))
			using (var cmd = db.Query("select FullPathLc from Files " + where + " order by FullPathLc"))
			using (var reader = cmd.GetReader())
			{
				while (reader.Read())
					rows.Add(reader.GetString(0));
			}
			return rows;
		}

		// A new folder under the temp folder holding the given files; names ending in / are folders.
		public static string Tree(params string[] names)
		{
			string root = Path.Combine(Path.GetTempPath(), "ks-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			foreach (string name in names)
			{
				if (name.EndsWith("/"))
					Directory.CreateDirectory(Path.Combine(root, name));
				else
					File.WriteAllText(Path.Combine(root, name), name);
			}
			return root;
		}
	}
}
