/*
 * Builds the search window from the saved settings. A search reads every row of the Files table in
 * file.db, scores each name with a matcher chosen from the method box, and lists the names that
 * score above zero. Keyword results keep database order, while fuzzy results are sorted by score
 * before the optional count limit is applied. The history, window bounds, column widths and
 * choices are written back through Data and Config when the form closes, and the window handle is
 * saved as soon as it exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Toolkit.Data;

namespace ks
{
	/// <summary>
	/// メインウィンドウ。file.db の Files テーブルをファイル名で検索します。
	/// </summary>
	class MainForm : Form
	{
		private readonly Config config = Config.Deserialize();
		private readonly Data data = Data.Deserialize();

		internal readonly ComboBox searchBox = new ComboBox();
		internal readonly ComboBox methodBox = new ComboBox();
		internal readonly ComboBox targetBox = new ComboBox();
		internal readonly CheckBox ignoreCaseBox = new CheckBox();
		internal readonly ListView resultView = new ListView();

		public MainForm()
		{
			this.Text = "けんさく";
			// Manual placement makes the saved Location take effect instead of a system-chosen
			// position.
			this.StartPosition = FormStartPosition.Manual;
			this.Location = this.data.WindowPos;
			this.Size = this.data.WindowSize;
			this.ShowInTaskbar = this.config.ShowInTaskbar;

			Button searchButton = new Button();
			searchButton.Text = "検索";
			searchButton.Click += (sender, e) => this.Search();

			this.searchBox.Width = 200;
			this.searchBox.Items.AddRange(this.data.SearchHistory.ToArray());
			this.searchBox.KeyDown += this.OnSearchBoxKeyDown;
			this.methodBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.methodBox.Items.AddRange(new object[] { "キーワード", "あいまい" });
			// The saved indexes must lie within the item lists, or setting SelectedIndex throws.
			this.methodBox.SelectedIndex = this.data.SearchMethod;
			this.targetBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.targetBox.Items.AddRange(new object[] { "ファイル", "フォルダ", "両方" });
			this.targetBox.SelectedIndex = this.data.SearchTarget;
			this.ignoreCaseBox.Text = "大文字と小文字を区別しない";
			this.ignoreCaseBox.AutoSize = true;
			this.ignoreCaseBox.Checked = this.data.IgnoreCase;

			string[] columns = { "名前", "フォルダ", "サイズ", "更新日時" };
			for (int i = 0; i < columns.Length; i++)
				this.resultView.Columns.Add(columns[i], this.data.ColumnWidths[i]);
			this.resultView.View = View.Details;
			this.resultView.FullRowSelect = true;
			this.resultView.Dock = DockStyle.Fill;
			this.resultView.ItemActivate += (sender, e) => this.OpenSelected();

			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Top;
			panel.AutoSize = true;
			panel.Controls.AddRange(new Control[] { this.searchBox, searchButton, this.methodBox, this.targetBox, this.ignoreCaseBox });

			this.Controls.Add(this.resultView);
			this.Controls.Add(panel);
		}

		private void OnSearchBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				// Marks Enter as handled so the combo box does not also process the key.
				e.SuppressKeyPress = true;
				this.Search();
			}
		}

		// 検索して結果を一覧に表示する
		internal void Search()
		{
			string text = this.searchBox.Text;
			bool ignoreCase = this.ignoreCaseBox.Checked;
			IMatcher matcher;
			// An empty pattern always uses the keyword matcher, even when the fuzzy method is
			// chosen.
			if (this.methodBox.SelectedIndex == 1 && text.Length > 0)
				matcher = new VagueMatcher(text, ignoreCase);
			else
				matcher = new DefaultMatcher(text, ignoreCase);

			// Recorded before the database is read, so a search that fails is still kept in the
			// history.
			this.AddHistory(text);

			var found = new List<KeyValuePair<int, string[]>>();
			try
			{
				var cb = new System.Data.SQLite.SQLiteConnectionStringBuilder();
				cb.DataSource = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "file.db");
				cb.FailIfMissing = true;
				using (var db = new DBConnect(new System.Data.SQLite.SQLiteConnection(cb.ConnectionString)))
				{
					// Indexed by the target box: 0 keeps files, 1 keeps folders and 2 keeps both.
					// Folders are rows whose Size is -1, which is why -1 is bound to the ? below.
					string[] wheres = { " where Size <> ?", " where Size = ?", "" };
					using (var cmd = db.Query("select Name, Dir, Size, LastUpdate from Files" + wheres[this.targetBox.SelectedIndex]))
					{
						if (this.targetBox.SelectedIndex != 2)
							cmd.AddParameter(null, -1);

						using (var reader = cmd.GetReader())
						{
							while (reader.Read())
							{
								string name = reader.GetString(0);
								int match = matcher.GetMatch(name);
								if (match > 0)
								{
									long size = reader.GetInt64(2);
									// A folder's Size of -1 is shown as an empty size cell.
									found.Add(new KeyValuePair<int, string[]>(match, new[] { name, reader.GetString(1), size == -1 ? "" : size.ToString(), reader.GetString(3) }));
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Nothing is cleared on failure, so the earlier results stay listed.
				MessageBox.Show(this, "file.db を読み込めません。updatedb でフォルダを登録してください。\n" + e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			IEnumerable<KeyValuePair<int, string[]>> rows = found;
			if (matcher.IsBoolean == false)
				rows = rows.OrderByDescending(row => row.Key);
			if (this.config.SearchLimit)
				rows = rows.Take(this.config.SearchLimitCount);

			this.resultView.BeginUpdate();
			this.resultView.Items.Clear();
			foreach (var row in rows)
				this.resultView.Items.Add(new ListViewItem(row.Value));
			this.resultView.EndUpdate();
		}

		// 検索文字列を履歴の先頭に加える
		private void AddHistory(string text)
		{
			if (text.Length == 0)
				return;

			List<string> history = this.data.SearchHistory;
			history.Remove(text);
			history.Insert(0, text);
			// With a maximum of 3 and a history of ghi, def, abc, searching jkl gives jkl, ghi,
			// def, abc, and the range from index 3 removes abc.
			if (history.Count > this.config.SearchHistoryMax)
				history.RemoveRange(this.config.SearchHistoryMax, history.Count - this.config.SearchHistoryMax);

			this.searchBox.Items.Clear();
			this.searchBox.Items.AddRange(history.ToArray());
			this.searchBox.Text = text;
		}

		// 選んだ結果を設定のプログラムで開く
		private void OpenSelected()
		{
			if (this.resultView.SelectedItems.Count == 0)
				return;

			ListViewItem item = this.resultView.SelectedItems[0];
			string dir = item.SubItems[1].Text;
			// OpenParameterType 1 passes only the folder; any other value passes the full path of
			// the item.
			string path = this.config.OpenParameterType == 1 ? dir : Path.Combine(dir, item.Text);
			try
			{
				// The path is quoted so that spaces in it survive, and the two configured
				// parameters surround it. Because UseShellExecute is false, OpenFileName must name
				// an executable rather than a document.
				var info = new ProcessStartInfo(this.config.OpenFileName, this.config.OpenParameter1 + "\"" + path + "\"" + this.config.OpenParameter2);
				info.UseShellExecute = false;
				Process.Start(info);
			}
			catch (Exception e)
			{
				MessageBox.Show(this, this.config.OpenFileName + " を起動できません。\n" + e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// ks /close がこのウィンドウを見つけられるように保存する
			this.data.WindowHandle = (long)this.Handle;
			this.data.Serialize();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// RestoreBounds gives the normal bounds while the window is maximized or minimized, so
			// those are the bounds saved.
			Rectangle bounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
			this.data.WindowPos = bounds.Location;
			this.data.WindowSize = bounds.Size;
			for (int i = 0; i < this.resultView.Columns.Count; i++)
				this.data.ColumnWidths[i] = this.resultView.Columns[i].Width;
			this.data.SearchMethod = this.methodBox.SelectedIndex;
			this.data.SearchTarget = this.targetBox.SelectedIndex;
			this.data.IgnoreCase = this.ignoreCaseBox.Checked;
			this.data.Serialize();
			this.config.Serialize();

			base.OnFormClosed(e);
		}
	}
}
