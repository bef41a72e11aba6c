/*
 * Holds per-user state: search options and history, window position and size, column widths and
 * the last window handle. It is saved under ".dat" and reset to defaults when a load throws. Clone
 * copies the history list and the column array, so edits on a copy leave the original alone.
 */
using System;
using System.Collections.Generic;

using Toolkit;

namespace ks
{
	/// <summary>
	/// アプリケーションのユーザーデータ。シリアライズされます。
	/// </summary>
	[Serializable]
	public class Data : Serializable, ICloneable
	{
		// これ以下にメンバを定義してください。
		public int SearchMethod;
		public List<string> SearchHistory = new List<string>();
		public int SearchTarget = 2;
		public bool IgnoreCase = true;
		public System.Drawing.Point WindowPos = new System.Drawing.Point(128, 256);
		public System.Drawing.Size WindowSize = new System.Drawing.Size(587, 429);
		public int[] ColumnWidths = new int[] { 160, 128, 96, 96 };
		/// <summary>
		/// Read back by Program on "/close" to post WM_CLOSE to the window of an earlier run.
		/// </summary>
		public long WindowHandle;
		public Toolkit.Updater.Data.UpdateRecord UpdateRecord = new Toolkit.Updater.Data.UpdateRecord();

		// コンストラクタ
		public Data()
		{ }

		// データを保存する
		public void Serialize()
		{
			this.Serialize(".dat");
		}

		// データを読み込む
		public static Data Deserialize()
		{
			try
			{
				return Serializable.Deserialize<Data>(".dat");
			}
			catch
			{
				return new Data();
			}
		}

		new public Data Clone()
		{
			Data clone = (Data)base.MemberwiseClone();

			clone.SearchHistory = Toolkit.Utility.Clone(this.SearchHistory);
			clone.ColumnWidths = (int[])this.ColumnWidths.Clone();
			// this.UpdateRecord はコピーしない

			return clone;
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}

}
