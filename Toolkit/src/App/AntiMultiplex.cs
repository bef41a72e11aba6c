/*
 * Detects a second running copy by locking the first byte of a lock file named after the entry
 * assembly beside the program. The lock lasts until Dispose closes the stream, and SetActive lets
 * a later copy raise the earlier copy's window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Toolkit.Windows;

namespace Toolkit.App
{
	/// <summary>
	/// 2重起動を調べます。プログラムの横のロックファイルを Dispose まで保持します。
	/// </summary>
	public class AntiMultiplex : IDisposable
	{
		private readonly FileStream stream;

		public bool FirstRun;

		public AntiMultiplex()
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Assembly.GetEntryAssembly().GetName().Name + ".lock");
			// ReadWrite sharing lets every copy open the file, so only the byte lock below tells
			// the copies apart.
			this.stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			try
			{
				this.stream.Lock(0, 1);
				this.FirstRun = true;
			}
			catch (IOException)
			{
				// 他のコピーがロックしている
			}
		}

		// 先に起動しているコピーを前面に出す
		public void SetActive()
		{
			Process current = Process.GetCurrentProcess();
			foreach (Process process in Process.GetProcessesByName(current.ProcessName))
			{
				if (process.Id != current.Id && process.MainWindowHandle != IntPtr.Zero)
					Window.SetForegroundWindow(process.MainWindowHandle);
			}
		}

		public void Dispose()
		{
			this.stream.Dispose();
		}
	}
}
