/*
 * Keeps the program's settings in an XML file and writes the batch script that applies a patch.
 * loadFromXml and saveToXml go through an Items object whose lists pair up by index: entry i of
 * profileName belongs with entry i of profileCmd, and the same holds for toolName and toolPath.
 * createXml writes a minimal file with only a Configs element, so a later load finds no profiles
 * or tools. Every method shows an exception in a message box instead of throwing it.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace x264Gui
{
	public static class FileManager
	{
		/// <summary>
		/// If any step throws, the message is shown and items is still returned with whatever was
		/// read before the failure, so its lists can be partly filled and defaultDir can be null.
		/// </summary>
		public static Items loadFromXml (string file
		                                 )
		{
			Items items = new Items();
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				XmlNodeList nodes = doc.SelectNodes("/Root/Profile");
				for (int i = 0; i < nodes.Count; i += 1)
				{
					// A node missing its name or command attribute gives a null from
					// Attributes[...], which throws and ends the load at that node.
					items.profileName.Add(nodes.Item(i).Attributes["name"].Value);
					items.profileCmd.Add(nodes.Item(i).Attributes["command"].Value);
				}
				nodes = doc.SelectNodes("/Root/Ext_Util");
				for (int i = 0; i < nodes.Count; i += 1)
				{
					items.toolName.Add(nodes.Item(i).Attributes["name"].Value);
					items.toolPath.Add(nodes.Item(i).Attributes["path"].Value);
				}
				nodes = doc.SelectNodes("/Root/Configs");
				// Only the first Configs element is read. If there is none, Item(0) is null and
				// the load fails here, after the profiles and tools are already filled.
				items.defaultDir = nodes.Item(0).Attributes["def_directory"].Value;
				return items;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			return items;

		}

		/// <summary>
		/// Builds the file from scratch: Configs first, then each profile, then each tool. The loop
		/// counts come from profileName and toolName, so profileCmd and toolPath need at least as
		/// many entries.
		/// </summary>
		public static void saveToXml (Items items, string file
		                              )
		{
			try
			{
				XmlDocument xdoc = new XmlDocument();
				XmlDeclaration dec = xdoc.CreateXmlDeclaration("1.0", Encoding.UTF8.WebName, null);
				xdoc.AppendChild(dec);
				XmlElement root = xdoc.CreateElement("", "Root", "");
				xdoc.AppendChild(root);

				XmlNode configs = xdoc.CreateNode(XmlNodeType.Element, "Configs", null);
				XmlAttribute defDirectory = xdoc.CreateAttribute("def_directory");
				defDirectory.Value = items.defaultDir;
				configs.Attributes.Append(defDirectory);
				root.AppendChild(configs);
				for (int i = 0; i < items.profileName.Count; i += 1)
				{
					XmlNode node = xdoc.CreateNode(XmlNodeType.Element, "Profile", null);
					XmlAttribute att1 = xdoc.CreateAttribute("name");
					// ToString on a null entry throws into the catch, and since Save runs only at
					// the end, the file is left unwritten.
					att1.Value =  items.profileName[i].ToString();
					XmlAttribute att2 = xdoc.CreateAttribute("command");
					att2.Value = items.profileCmd[i].ToString();
					node.Attributes.Append(att1);
					node.Attributes.Append(att2);
					root.AppendChild(node);
				}
				for (int i = 0; i < items.toolName.Count; i += 1)
				{
					XmlNode node = xdoc.CreateNode(XmlNodeType.Element, "Ext_Util", null);
					XmlAttribute att1 = xdoc.CreateAttribute("name");
					att1.Value =  items.toolName[i].ToString();
					XmlAttribute att2 = xdoc.CreateAttribute("path");
					att2.Value = items.toolPath[i].ToString();
					node.Attributes.Append(att1);
					node.Attributes.Append(att2);
					root.AppendChild(node);
				}
				xdoc.Save(file);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Writes a file holding only Configs, with def_directory set to C:\, and replaces any
		/// existing file at strfile.
		/// </summary>
		public static void createXml (string strfile
		                              )
		{
			try
			{
				XmlDocument xdoc = new XmlDocument();
				XmlDeclaration dec = xdoc.CreateXmlDeclaration("1.0", Encoding.UTF8.WebName, null);
				xdoc.AppendChild(dec);

				XmlElement root = xdoc.CreateElement("", "Root", "");
				xdoc.AppendChild(root);

				XmlNode configs = xdoc.CreateNode(XmlNodeType.Element, "Configs", null);
				XmlAttribute defDirectory = xdoc.CreateAttribute("def_directory");
				defDirectory.Value = "C:\\";
				configs.Attributes.Append(defDirectory);

				root.AppendChild(configs);

				xdoc.Save(strfile);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}
		
		/// <summary>
		/// The script picks the 32-bit or 64-bit xdelta3 by PROCESSOR_ARCHITECTURE and decodes with
		/// -d -s, rebuilding NEW from OLD and the diff. The fourth argument is stored in DIFF, so
		/// it must name the diff file. Bare file names are resolved against the folder the script
		/// runs from.
		/// </summary>
		public static void createWinScript(string script, string oldFile, string newFile, string patchFolder
		                              )
		{
			// On exit code 0 the script also checks that NEW exists before reporting success. Any
			// nonzero code prints the same single failure message.
			string writeLine = "@echo off \nsetlocal DISABLEDELAYEDEXPANSION" +
			"\n\nif %PROCESSOR_ARCHITECTURE%==x86 (" +
			"\n  set xdelta3=xdelta3_32b.exe" +
			"\n) else (" +
			"\n  set xdelta3=xdelta3_64b.exe" +
			"\n)" +
			"\n\nset DIFF=" + patchFolder +
			"\nset OLD=" + oldFile +
			"\nset NEW=" + newFile +
			"\n@echo Patching in progress...\n%xdelta3% -d -s \"%OLD%\" \"%DIFF%\" \"%NEW%\"" +
			"\nif %ERRORLEVEL% EQU 0 (" +
			"\n  if EXIST \"%NEW%\" (\n     @echo Patching succesfull, if the new video plays correctly you can delete the old one\n  ) else (\n  @echo Unknown error  )" +
			"\n) else (\n  @echo Patching failed or file exists\n)\npause:exit" +
			"\nendlocal\n";
			
			StreamWriter file;
			try
			{
				// StreamWriter creates the file or overwrites an existing one at script.
				file = new StreamWriter(script);
				file.WriteLine(writeLine);
				file.Close();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}
	}

	/// <summary>
	/// Plain holder shared by loadFromXml and saveToXml; each ArrayList starts empty and is filled
	/// in pairs by index.
	/// </summary>
	public class Items
	{
		public string defaultDir;
		public ArrayList profileName = new ArrayList();
		public ArrayList profileCmd = new ArrayList();
		public ArrayList toolName = new ArrayList();
		public ArrayList toolPath = new ArrayList();
	}
}
