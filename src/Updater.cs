using System;
using System.Windows.Forms;
using System.Xml;
namespace x264Gui
{
	static class Updater
	{
		/// <summary>
		/// Returns 1 when the GUI needs updating (including a forced update), 2 for a codec-only
		/// update, 0 for none and -1 on any error. 3 cannot be returned, since the GUI case is
		/// checked first.
		/// </summary>
		public static int checkUpdates()
		{
			string x264GuiR;
			string x264CodecR;
			try
			{
				string force="";
				XmlDocument doc = new XmlDocument();
				doc.Load("http://updates-host.example/programs/x264Gui_updates/versions.xml");
				XmlNodeList nodes = doc.SelectNodes("root/remote");
				x264GuiR = nodes.Item(0).Attributes["x264gui"].Value;
				x264CodecR = nodes.Item(0).Attributes["x264_codecs"].Value;
				force = nodes.Item(0).Attributes["force"].Value;
				doc.Load("versions.xml");
				nodes = doc.SelectNodes("root/local");
				string x264GuiV = nodes.Item(0).Attributes["x264gui"].Value;
				string x264CodecV = nodes.Item(0).Attributes["x264_codecs"].Value;

				int lastRevG = 0, lastRevR = 0, lastRevB = 0;
				int revG=0, revR=0, revGT=0, revRT=0, revBT=0;
				int subRevG = 0, subRevR = 0;
				int l;
				for (l = 0; l < x264CodecR.Length; l = l + 1)
				{
					if (x264CodecR.Substring(l, 1) == ":")
					{
						// Codec versions look like "G:R", for example "2200:5" gives 2200 and 5.
						// With no colon, both stay 0.
						lastRevG = int.Parse(x264CodecR.Substring(0, l));
						lastRevR = int.Parse(x264CodecR.Substring(l + 1));
						break;
					}
				}
				for (l = 0; l < x264CodecV.Length; l = l + 1)
				{
					if (x264CodecV.Substring(l, 1) == ":")
					{
						revG = int.Parse(x264CodecV.Substring(0, l));
						revR = int.Parse(x264CodecV.Substring(l + 1));
						break;
					}
				}
				for (l = 0; l < x264GuiR.Length; l = l + 1)
				{
					if (x264GuiR.Substring(l, 1) == ":")
					{
						subRevG = int.Parse(x264GuiR.Substring(0, l));
						// GUI versions look like "G:R:B", and the whole number after the first
						// colon is read, so "1:10:7" gives 1, 10 and 7.
						subRevR = int.Parse(x264GuiR.Substring(l + 1).Split(':')[0]);
						break;
					}
				}
				int s;
				for (s = l + 1; s < x264GuiR.Length; s = s + 1)
				{
					if (x264GuiR.Substring(s, 1) == ":")
					{
						lastRevB = int.Parse(x264GuiR.Substring(s + 1));
						break;
					}
				}
				for (l = 0; l < x264GuiV.Length; l = l + 1)
				{
					if (x264GuiV.Substring(l, 1) == ":")
					{
						revGT = int.Parse(x264GuiV.Substring(0, l));
						revRT = int.Parse(x264GuiV.Substring(l + 1).Split(':')[0]);
						break;
					}
				}
				for (s = l + 1; s < x264GuiV.Length; s = s + 1)
				{
					if (x264GuiV.Substring(s, 1) == ":")
					{
						revBT = int.Parse(x264GuiV.Substring(s + 1));
						break;
					}
				}
				bool avghiUpdateCODEC = false;
				bool avghiUpdateGUI = false;
				// R is compared only when G is equal, so a newer G with an older R still counts as
				// an update and an older G with a newer R does not.
				if (lastRevG > revG)
					avghiUpdateCODEC = true;
				else if (lastRevG == revG && lastRevR > revR)
					avghiUpdateCODEC = true;
				else
					avghiUpdateCODEC = false;

				if (subRevG > revGT)
					avghiUpdateGUI = true;
				else if (subRevG == revGT && subRevR > revRT)
					avghiUpdateGUI = true;
				else if (subRevG == revGT && subRevR == revRT && lastRevB > revBT)
					avghiUpdateGUI = true;

				if (force=="true"&& avghiUpdateGUI == false)
					avghiUpdateGUI = true;
				if (avghiUpdateGUI == true)
					return 1;
				else if ((avghiUpdateCODEC == true) && (avghiUpdateGUI == false))
					return 2;
				else if ((avghiUpdateCODEC == true) && (avghiUpdateGUI == true))
					return 3;
				else
					return 0;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			return -1;
		}
	}
}
