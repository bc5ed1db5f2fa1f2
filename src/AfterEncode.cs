/*
 * Runs the end-of-queue action named by a fixed command string; a string that matches no case does
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace x264Gui
{
	static class AfterEncode
	{
		public static void afterEncode(String command)
		{
			switch (command)
			{
				case "Do Nothing":
					{
						MessageBox.Show("All jobs Done!");
						break;
					}
				case "Shutdown":
					{
						// Schedules a forced shutdown 120 seconds out. The dialog below is the
						// only way to cancel it: OK sends the abort, and Cancel lets the shutdown
						// go ahead.
						Process.Start("shutdown.exe", "-s -t 120 -f -c \"Shutdown\"");
						DialogResult ans = MessageBox.Show("Press \"OK\" to stop the Shutdown", "Stop Shutdown", MessageBoxButtons.OKCancel);
						if (ans == DialogResult.OK)
						{
							Process.Start("shutdown.exe", "-a");
						}
						break;
					}
				case "Stand-By":
					{
						// Suspends with force set, so applications cannot veto it, and with wake
						// events disabled.
						Application.SetSuspendState(PowerState.Suspend, true, true);
						break;
					}
				case "Restart":
					{
						Process.Start("shutdown.exe", "-r -t 120 -f -c \"Restart\"");
						DialogResult ans = MessageBox.Show("Press \"OK\" to stop the Restart", "Stop Restart", MessageBoxButtons.OKCancel);
						if (ans == DialogResult.OK)
						{
							Process.Start("shutdown.exe", "-a");
						}
						break;
					}
			}
		}
	}
}
