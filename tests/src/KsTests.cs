/*
 * Drives MainForm in-process against a file.db rebuilt before each test from two temp trees
 * holding three files and two folders. It also starts ks.exe as separate processes to check the
 * single-copy rule and the /close option. Deleting the saved data and config first makes each test
 * start from default settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using ks;
using Xunit;

namespace tests
{
	public class KsTests
	{
		private static readonly string dat = Path.Combine(Run.Bin, "ks.dat");
		private static readonly string cfg = Path.Combine(Run.Bin, "ks.cfg");

		public KsTests()
		{
			File.Delete(dat);
			File.Delete(cfg);
			// report.txt is indexed before rpt.doc, so only sorting puts rpt.doc first.
			Run.Updatedb("/c", Run.Tree("report.txt", "report-old.txt", "docs/", "Reports/"), Run.Tree("rpt.doc"));
		}

		/// <summary>
		/// Case is always ignored; the names in the first column are returned in list order.
		/// </summary>
		private static List<string> Search(string text, int method = 0, int target = 2)
		{
			using (MainForm form = new MainForm())
			{
				form.searchBox.Text = text;
				form.methodBox.SelectedIndex = method;
				form.targetBox.SelectedIndex = target;
				form.ignoreCaseBox.Checked = true;
				form.Search();
				return form.resultView.Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
			}
		}

		private static void WaitFor(Func<bool> condition)
		{
			// Polls up to 200 times at 100 ms, about 20 seconds, then asserts once more.
			for (int i = 0; i < 200 && !condition(); i++)
				Thread.Sleep(100);
			Assert.True(condition());
		}

		[Fact]
		public void KeywordSearchLeavesOutMinusWords()
		{
			// report-old.txt is left out by -old, while rpt.doc and docs lack report.
			Assert.Equal(new[] { "report.txt", "Reports" }, Search("REPORT -old").OrderBy(name => name));
		}

		[Fact]
		public void VagueSearchListsTheBestScoreFirst()
		{
			List<string> found = Search("rpt", 1);
			Assert.Equal(new[] { "rpt.doc", "report.txt", "Reports", "report-old.txt" }.OrderBy(name => name), found.OrderBy(name => name));
			Assert.Equal("rpt.doc", found[0]);
		}

		[Fact]
		public void TargetChoosesFilesOrFolders()
		{
			// Target 1 lists only the two folders, 0 the three files, and the default 2 all five.
			Assert.Equal(new[] { "docs", "Reports" }, Search("", 0, 1).OrderBy(name => name.ToLower()));
			Assert.Equal(3, Search("", 0, 0).Count);
			Assert.Equal(5, Search("").Count);
		}

		[Fact]
		public void SearchLimitKeepsAtMostTheCount()
		{
			// Written before the form is made, since MainForm reads its config at construction.
			new Config { SearchLimit = true, SearchLimitCount = 2 }.Serialize();
			Assert.Equal(2, Search("").Count);
		}

		[Fact]
		public void SettingsAreKeptAcrossAClose()
		{
			new Config { SearchHistoryMax = 3 }.Serialize();
			using (MainForm form = new MainForm())
			{
				form.Show();
				// With a maximum of 3, jkl pushes abc out, the second ghi moves to the front, and
				// the empty text is not recorded, which leaves ghi, jkl, def.
				foreach (string text in new[] { "abc", "def", "ghi", "jkl", "ghi", "" })
				{
					form.searchBox.Text = text;
					form.Search();
				}
				form.methodBox.SelectedIndex = 1;
				form.targetBox.SelectedIndex = 0;
				form.ignoreCaseBox.Checked = false;
				form.resultView.Columns[0].Width = 200;
				form.Location = new Point(30, 40);
				form.Close();
			}
			using (MainForm form = new MainForm())
			{
				Assert.Equal(new object[] { "ghi", "jkl", "def" }, form.searchBox.Items.Cast<object>());
				Assert.Equal(new[] { 1, 0 }, new[] { form.methodBox.SelectedIndex, form.targetBox.SelectedIndex });
				Assert.False(form.ignoreCaseBox.Checked);
				Assert.Equal(200, form.resultView.Columns[0].Width);
				Assert.Equal(new Point(30, 40), form.Location);
			}
		}

		[Fact]
		public void SecondCopyExitsWhileTheFirstRuns()
		{
			using (Process first = Run.Start("ks.exe"))
			{
				// The data file appears once the first window exists, so the first copy is running
				// by then.
				WaitFor(() => File.Exists(dat));
				using (Process second = Run.Start("ks.exe"))
					Assert.True(second.WaitForExit(10000));
				Assert.False(first.HasExited);
				first.Kill();
			}
		}

		[Fact]
		public void CloseEndsTheRunningCopyAfterItSavesItsData()
		{
			using (Process first = Run.Start("ks.exe"))
			{
				// A nonzero saved handle means the first window is up and /close can find it.
				WaitFor(() => Data.Deserialize().WindowHandle != 0);
				Run.Start("ks.exe", "/close").WaitForExit();
				Assert.True(first.WaitForExit(20000));
				// The constructor deleted this file, so it exists only because a copy wrote it
				// during the run.
				Assert.True(File.Exists(cfg));
			}

			// The saved window is gone now: /close returns quietly.
			using (Process again = Run.Start("ks.exe", "/close"))
			{
				again.WaitForExit();
				Assert.Equal(0, again.ExitCode);
			}
		}
	}
}
