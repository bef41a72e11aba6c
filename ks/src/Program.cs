/*
 * Entry point. With "/close", it posts WM_CLOSE to the window handle saved by an earlier run and
 * exits, ignoring any failure; this check runs before the duplicate-run test, so it also works
 * while another copy runs. Otherwise a second copy calls SetActive and quits, and the first copy
 * runs MainForm.
 */
using System;
using System.Windows.Forms;

using Toolkit;
using Toolkit.Windows;
using Toolkit.App;

namespace ks
{
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			using (new App.Initializer())
			{
				using (AntiMultiplex m = new AntiMultiplex())
				{
					// 他のコピーを閉じる命令
					foreach (string arg in args)
					{
						if (arg == "/close")
						{
							try
							{
								// 前回終了時のメインウィンドウに終了命令を送信する
								Data data = Data.Deserialize();
								Window window = new Window((IntPtr)data.WindowHandle);

								window.PostMessage(0x10 /*WM_CLOSE*/, IntPtr.Zero, IntPtr.Zero);
							}
							catch
							{
							}

							return;
						}
					}

					// 2重起動でない場合にメインフォームを起動する
					if (m.FirstRun == false)
					{
						m.SetActive();
						return;
					}

					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
					Application.Run(new MainForm());
				}
			}
		}
	}
}
