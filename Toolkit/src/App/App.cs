/*
 * Shows any exception left uncaught on the Windows Forms UI thread in an error message box, for as
 * long as an Initializer is alive.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Toolkit.App
{
	public static class App
	{
		/// <summary>
		/// アプリケーションの実行全体を囲みます。UI スレッドで捕まらなかった例外をメッセージボックスに表示します。
		/// </summary>
		public class Initializer : IDisposable
		{
			public Initializer()
			{
				Application.ThreadException += OnThreadException;
			}

			public void Dispose()
			{
				Application.ThreadException -= OnThreadException;
			}

			/// <summary>
			/// Static, so the same delegate is added and later removed.
			/// </summary>
			private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
			{
				MessageBox.Show(e.Exception.ToString(), "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
