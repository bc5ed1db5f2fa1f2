/*
 * Starts the application on a single-threaded apartment thread, as Windows Forms requires, and
 * runs MainForm with the command-line arguments.
 */
using System;
using System.Windows.Forms;

namespace x264Gui
{
	internal sealed class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm(args));
		}
	}
}
