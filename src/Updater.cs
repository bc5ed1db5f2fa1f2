/*
 * Compares a version file fetched over HTTP with a local versions.xml and returns a code for what
 * needs updating: 1 for the GUI, 2 for the codecs only, 0 for nothing, and -1 after any error
 * shown in a message box. Codec versions are read as "G:R" and GUI versions as "G:R:B", with each
 * part parsed as an integer and compared part by part.
 */
using System;
using System.Windows.Forms;
using System.Xml;
namespace x264Gui
{
	static class Updater
	{
		public static int checkUpdates()
		{
			string remoteGui;
			string remoteCodec;
			try
			{
				string force="";
				XmlDocument doc = new XmlDocument();
				doc.Load("http://updates-host.example/programs/x264Gui_updates/versions.xml");
				XmlNodeList nodes = doc.SelectNodes("root/remote");
				remoteGui = nodes.Item(0).Attributes["x264gui"].Value;
				remoteCodec = nodes.Item(0).Attributes["x264_codecs"].Value;
				// A force value of exactly "true" marks the GUI for update even when its version
				// is not newer.
				force = nodes.Item(0).Attributes["force"].Value;
				// The local file is opened relative to the current working directory.
				doc.Load("versions.xml");
				nodes = doc.SelectNodes("root/local");
				string localGui = nodes.Item(0).Attributes["x264gui"].Value;
				string localCodec = nodes.Item(0).Attributes["x264_codecs"].Value;

				int remoteCodecG = 0, remoteCodecR = 0, remoteGuiB = 0;
				int localCodecG=0, localCodecR=0, localGuiG=0, localGuiR=0, localGuiB=0;
				int remoteGuiG = 0, remoteGuiR = 0;
				int l;
				// Splits at the first colon, so "3:2" gives G 3 and R 2. With no colon both parts
				// stay 0, and a non-numeric part makes int.Parse throw, which ends in the -1
				// return.
				for (l = 0; l < remoteCodec.Length; l = l + 1)
				{
					if (remoteCodec.Substring(l, 1) == ":")
					{
						remoteCodecG = int.Parse(remoteCodec.Substring(0, l));
						remoteCodecR = int.Parse(remoteCodec.Substring(l + 1));
						break;
					}
				}
				for (l = 0; l < localCodec.Length; l = l + 1)
				{
					if (localCodec.Substring(l, 1) == ":")
					{
						localCodecG = int.Parse(localCodec.Substring(0, l));
						localCodecR = int.Parse(localCodec.Substring(l + 1));
						break;
					}
				}
				for (l = 0; l < remoteGui.Length; l = l + 1)
				{
					if (remoteGui.Substring(l, 1) == ":")
					{
						remoteGuiG = int.Parse(remoteGui.Substring(0, l));
						// GUI versions look like "G:R:B", and the whole number after the first
						// colon is read, so "1:10:7" gives 1, 10 and 7.
						remoteGuiR = int.Parse(remoteGui.Substring(l + 1).Split(':')[0]);
						break;
					}
				}
				int s;
				// Starts just past the first colon and reads everything after the second colon as
				// B. For "1:10:7", the first colon is at 1 and the second at 4, giving B 7.
				// Without a first colon, l equals the length and B stays 0.
				for (s = l + 1; s < remoteGui.Length; s = s + 1)
				{
					if (remoteGui.Substring(s, 1) == ":")
					{
						remoteGuiB = int.Parse(remoteGui.Substring(s + 1));
						break;
					}
				}
				for (l = 0; l < localGui.Length; l = l + 1)
				{
					if (localGui.Substring(l, 1) == ":")
					{
						localGuiG = int.Parse(localGui.Substring(0, l));
						localGuiR = int.Parse(localGui.Substring(l + 1).Split(':')[0]);
						break;
					}
				}
				for (s = l + 1; s < localGui.Length; s = s + 1)
				{
					if (localGui.Substring(s, 1) == ":")
					{
						localGuiB = int.Parse(localGui.Substring(s + 1));
						break;
					}
				}
				bool updateCodec = false;
				bool updateGui = false;
				// R is compared only when G is equal, so a newer G with an older R still counts as
				// an update and an older G with a newer R does not.
				if (remoteCodecG > localCodecG)
					updateCodec = true;
				else if (remoteCodecG == localCodecG && remoteCodecR > localCodecR)
					updateCodec = true;
				else
					updateCodec = false;

				// GUI versions compare G, then R, then B, each only when the parts before it are
				// equal. Against local 1:10:7, remote 1:10:8 is an update and remote 1:9:9 is not.
				if (remoteGuiG > localGuiG)
					updateGui = true;
				else if (remoteGuiG == localGuiG && remoteGuiR > localGuiR)
					updateGui = true;
				else if (remoteGuiG == localGuiG && remoteGuiR == localGuiR && remoteGuiB > localGuiB)
					updateGui = true;

				if (force=="true"&& updateGui == false)
					updateGui = true;
				if (updateGui == true)
					return 1;
				else if ((updateCodec == true) && (updateGui == false))
					return 2;
				else if ((updateCodec == true) && (updateGui == true))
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
