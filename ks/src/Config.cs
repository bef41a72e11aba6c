/*
 * Holds the user settings with their defaults. They are saved and loaded through the Toolkit
 * Serializable base under the ".cfg" name, and a load that throws yields a fresh default instance
 * instead.
 */
using System;

using Toolkit;

namespace ks
{
	/// <summary>
	/// アプリケーションのユーザー設定。シリアライズされます。
	/// </summary>
	[Serializable]
	public class Config : Serializable, ICloneable
	{
		// これ以下にメンバを定義してください。
		public string OpenFileName = "Explorer.exe";
		public string OpenParameter1 = "/select,";
		public string OpenParameter2 = "";
		public int OpenParameterType;
		public int SearchHistoryMax = 30;
		public bool ShowInTaskbar = true;
		public bool SearchLimit;
		public int SearchLimitCount = 100;
		public Toolkit.Updater.Data.UpdateConfig UpdateConfig = new Toolkit.Updater.Data.UpdateConfig();

		// コンストラクタ
		public Config()
		{
		}

		// 設定ファイルを保存する
		public void Serialize()
		{
			this.Serialize(".cfg");
		}

		// 設定ファイルを読み込む
		public static Config Deserialize()
		{
			try
			{
				return Serializable.Deserialize<Config>(".cfg");
			}
			catch
			{
				return new Config();
			}
		}

		/// <summary>
		/// MemberwiseClone is shallow, so a copy shares the same UpdateConfig object with the
		/// original; the string and value fields need no deeper copy.
		/// </summary>
		new public Config Clone()
		{
			return (Config)base.MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}

}
