/*
 * Wraps a window handle and calls user32 to post messages to that window or to bring a window to
 * the foreground.
 */
using System;
using System.Runtime.InteropServices;

namespace Toolkit.Windows
{
	/// <summary>
	/// ウィンドウハンドルを包みます。
	/// </summary>
	public class Window
	{
		private readonly IntPtr handle;

		public Window(IntPtr handle)
		{
			this.handle = handle;
		}

		/// <summary>
		/// Queues the message and returns without waiting for the window to handle it.
		/// </summary>
		public bool PostMessage(int msg, IntPtr wParam, IntPtr lParam)
		{
			return PostMessage(this.handle, msg, wParam, lParam);
		}

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		internal static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
