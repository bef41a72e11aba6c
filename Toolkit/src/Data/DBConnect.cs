/*
 * Wraps an ADO.NET connection that is opened at construction and closed by Dispose. Query builds
 * commands that join whatever transaction Begin last started, and the DBTransaction returned by
 * Begin ends that transaction on Dispose. Queries therefore take part only if they are made inside
 * its using block.
 */
using System;
using System.Data.Common;

namespace Toolkit.Data
{
	/// <summary>
	/// ADO.NET の接続を開いて保持します。Dispose で接続を閉じます。
	/// </summary>
	public class DBConnect : IDisposable
	{
		private readonly DbConnection connection;

		/// <summary>
		/// Held here so Query can attach it to each new command; null when no transaction is open.
		/// </summary>
		private DbTransaction transaction;

		public DBConnect(DbConnection connection)
		{
			this.connection = connection;
			this.connection.Open();
		}

		// SQL を実行するコマンドを作る
		public DBQuery Query(string sql)
		{
			DbCommand command = this.connection.CreateCommand();
			command.CommandText = sql;
			command.Transaction = this.transaction;

			return new DBQuery(command);
		}

		// トランザクションを開始する
		public DBTransaction Begin()
		{
			this.transaction = this.connection.BeginTransaction();

			return new DBTransaction(this);
		}

		public void Dispose()
		{
			this.connection.Dispose();
		}

		/// <summary>
		/// Commit が true なら Dispose でコミットし、そうでなければロールバックします。
		/// </summary>
		public class DBTransaction : IDisposable
		{
			private readonly DBConnect db;

			public bool Commit;

			internal DBTransaction(DBConnect db)
			{
				this.db = db;
			}

			public void Dispose()
			{
				// Commit starts out false, so leaving the block without setting it, as after an
				// exception, rolls back.
				if (this.Commit)
					this.db.transaction.Commit();
				else
					this.db.transaction.Rollback();

				this.db.transaction.Dispose();
				// Cleared so later queries run outside a transaction and Begin can start a new
				// one.
				this.db.transaction = null;
			}
		}
	}

	/// <summary>
	/// 1 つの SQL 文。名前が null のパラメータは ? に順に結び付きます。
	/// </summary>
	public class DBQuery : IDisposable
	{
		private readonly DbCommand command;

		internal DBQuery(DbCommand command)
		{
			this.command = command;
		}

		public void AddParameter(string name, object value)
		{
			DbParameter parameter = this.command.CreateParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			this.command.Parameters.Add(parameter);
		}

		public int Execute()
		{
			return this.command.ExecuteNonQuery();
		}

		// 最初の行の最初の列を返す
		public object GetOne()
		{
			return this.command.ExecuteScalar();
		}

		public DbDataReader GetReader()
		{
			return this.command.ExecuteReader();
		}

		public void Dispose()
		{
			this.command.Dispose();
		}
	}
}
