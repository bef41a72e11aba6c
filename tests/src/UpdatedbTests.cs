/*
 * Runs updatedb.exe against a deleted file.db and checks the sorted stored paths together with the
 * messages it prints. Each test gets a new tree of three files and two nested folders, since xUnit
 * makes a new instance for each test.
 */
using System.IO;

using Xunit;

namespace tests
{
	public class UpdatedbTests
	{
		private readonly string root = Run.Tree("a.txt", "sub/", "sub/b.txt", "sub/deep/", "sub/deep/c.txt");

		public UpdatedbTests()
		{
			File.Delete(Path.Combine(Run.Bin, "file.db"));
		}

		private string[] Paths(params string[] names)
		{
			return System.Array.ConvertAll(names, name => Path.Combine(this.root, name));
		}

		[Fact]
		public void AddsFoldersRecursively()
		{
			Assert.Contains("追加/更新: " + this.root, Run.Updatedb(this.root));
			Assert.Equal(this.Paths("a.txt", "sub", "sub/b.txt", "sub/deep", "sub/deep/c.txt"), Run.Rows());
			// Folders are stored with Size -1, the value the search window filters on.
			Assert.Equal(this.Paths("sub", "sub/deep"), Run.Rows("where Size = -1"));
			// A relative folder is taken from the shell's current directory.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(this.root));
			// /c recreates the database, so getting the same five rows back shows the relative
			// name was resolved.
			Run.Updatedb("/c", Path.GetFileName(this.root));
			Assert.Equal(this.Paths("a.txt", "sub", "sub/b.txt", "sub/deep", "sub/deep/c.txt"), Run.Rows());
		}

		[Fact]
		public void FilesOnlyFoldersOnlyAndTopOnly()
		{
			Run.Updatedb("/f", this.root);
			Assert.Equal(this.Paths("a.txt", "sub/b.txt", "sub/deep/c.txt"), Run.Rows());
			// Each run replaces the rows under the folder, so only the rows from the latest option
			// remain.
			Run.Updatedb("/d", this.root);
			Assert.Equal(this.Paths("sub", "sub/deep"), Run.Rows());
			Run.Updatedb("/t", this.root);
			// /t keeps only the direct children, a.txt and sub.
			Assert.Equal(this.Paths("a.txt", "sub"), Run.Rows());
		}

		[Fact]
		public void SecondRunDropsRemovedFiles()
		{
			Run.Updatedb(this.root);
			File.Delete(Path.Combine(this.root, "sub/b.txt"));
			Run.Updatedb(this.root);
			Assert.Equal(this.Paths("a.txt", "sub", "sub/deep", "sub/deep/c.txt"), Run.Rows());
		}

		[Fact]
		public void RemoveDropsOnlyTheNamedFolder()
		{
			string other = Run.Tree("x.txt");
			Run.Updatedb(this.root, other);
			Assert.Contains("削除: " + this.root, Run.Updatedb("/r", this.root));
			Assert.Equal(new[] { Path.Combine(other, "x.txt") }, Run.Rows());
		}

		[Fact]
		public void CreateRecreatesAnExistingDatabase()
		{
			string other = Run.Tree("x.txt");
			Run.Updatedb(this.root);
			// /c drops the first tree's rows rather than adding to them.
			Run.Updatedb("/c", other);
			Assert.Equal(new[] { Path.Combine(other, "x.txt") }, Run.Rows());
		}

		[Fact]
		public void MissingFolderIsIgnoredAndKeepsItsRows()
		{
			Run.Updatedb(this.root);
			Directory.Move(this.root, this.root + "-moved");
			// The old rows stay, so all five are still counted.
			Assert.Contains("無視: " + this.root, Run.Updatedb(this.root));
			Assert.Equal(5, Run.Rows().Count);
		}

		[Fact]
		public void OptionRulesPrintTheirMessageAndTheUsage()
		{
			Assert.StartsWith("usage: updatedb", Run.Updatedb("/?", this.root));
			Assert.StartsWith("usage: updatedb", Run.Updatedb("/help"));
			Assert.StartsWith("検索対象ディレクトリが指定されていません\nusage: updatedb", Run.Updatedb("/c"));
			Assert.StartsWith("/f と /d は同時に使用出来ません\nusage: updatedb", Run.Updatedb("/f", "/d", this.root));
			Assert.StartsWith("/r と /f, /d, /t は同時に使用出来ません\nusage: updatedb", Run.Updatedb("/r", "/t", this.root));
			// None of the rejected runs creates the database.
			Assert.False(File.Exists(Path.Combine(Run.Bin, "file.db")));
		}
	}
}
