/*
 * Entry point that passes the command-line arguments unchanged to ks.Program.Main.
 */
using System;

namespace けんさく 
{	
	public static class Program 
	{
		/// <summary>
		/// Runs the main thread in a single-threaded COM apartment.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			ks.Program.Main(args);
		}
	}
}
