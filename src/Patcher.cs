/*
 * Lets the user pick an old file, a new file and an output folder. It then runs xdelta3 in a
 * console to encode their difference into that folder, and places both xdelta3 binaries and a
 * batch script that applies the patch beside the result. The three selections live in static
 * fields, so they outlast one Patcher instance and PatchCreation reads them directly.
 * PatchCreation does not wait for the encoder, so the copies and the script are written while the
 * console may still be running.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace x264Gui
{
	
	public class Patcher : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox OldFile;
		private System.Windows.Forms.TextBox NewFile;
		private System.Windows.Forms.TextBox PatchFolder;
		private System.Windows.Forms.Button SelectOldFile;
		private System.Windows.Forms.Button SelectNewFile;
		private System.Windows.Forms.Button SelectPatchFolder;
		private System.Windows.Forms.Button StartPatchCreation;
		private System.Windows.Forms.Label patchHelper;
		private System.Windows.Forms.Button closePatcher;
		
		/// <summary>
		/// Set by the Select*_Click handlers from IOSelector and read only by PatchCreation; each
		/// stays empty until it is chosen.
		/// </summary>
		private static string oldFile = "";
		private static string newFile = "";
		private static string patchFolder = "";
		/// <summary>
		/// Folder of the bundled xdelta3 binaries with a trailing separator, so a binary name can
		/// be appended directly.
		/// </summary>
		private static string xdelta3 = Path.Combine(Application.StartupPath, "tools", "xdelta3") + Path.DirectorySeparatorChar;
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Patcher));
			this.OldFile = new System.Windows.Forms.TextBox();
			this.NewFile = new System.Windows.Forms.TextBox();
			this.PatchFolder = new System.Windows.Forms.TextBox();
			this.SelectOldFile = new System.Windows.Forms.Button();
			this.SelectNewFile = new System.Windows.Forms.Button();
			this.SelectPatchFolder = new System.Windows.Forms.Button();
			this.StartPatchCreation = new System.Windows.Forms.Button();
			this.patchHelper = new System.Windows.Forms.Label();
			this.closePatcher = new System.Windows.Forms.Button();
			this.SuspendLayout();

			// OldFile
			this.OldFile.Location = new System.Drawing.Point(12, 50);
			this.OldFile.Name = "OldFile";
			this.OldFile.ReadOnly = true;
			this.OldFile.Size = new System.Drawing.Size(415, 20);
			this.OldFile.TabIndex = 0;

			// NewFile
			this.NewFile.Location = new System.Drawing.Point(12, 76);
			this.NewFile.Name = "NewFile";
			this.NewFile.ReadOnly = true;
			this.NewFile.Size = new System.Drawing.Size(415, 20);
			this.NewFile.TabIndex = 1;

			// PatchFolder
			this.PatchFolder.Location = new System.Drawing.Point(12, 102);
			this.PatchFolder.Name = "PatchFolder";
			this.PatchFolder.ReadOnly = true;
			this.PatchFolder.Size = new System.Drawing.Size(415, 20);
			this.PatchFolder.TabIndex = 2;

			// SelectOldFile
			this.SelectOldFile.Location = new System.Drawing.Point(433, 50);
			this.SelectOldFile.Name = "SelectOldFile";
			this.SelectOldFile.Size = new System.Drawing.Size(93, 20);
			this.SelectOldFile.TabIndex = 3;
			this.SelectOldFile.Text = "Old File";
			this.SelectOldFile.UseVisualStyleBackColor = true;
			this.SelectOldFile.Click += new System.EventHandler(this.SelectOldFile_Click);

			// SelectNewFile
			this.SelectNewFile.Location = new System.Drawing.Point(433, 76);
			this.SelectNewFile.Name = "SelectNewFile";
			this.SelectNewFile.Size = new System.Drawing.Size(93, 20);
			this.SelectNewFile.TabIndex = 4;
			this.SelectNewFile.Text = "New (Proper) File";
			this.SelectNewFile.UseVisualStyleBackColor = true;
			this.SelectNewFile.Click += new System.EventHandler(this.SelectNewFile_Click);

			// SelectPatchFolder
			this.SelectPatchFolder.Location = new System.Drawing.Point(433, 102);
			this.SelectPatchFolder.Name = "SelectPatchFolder";
			this.SelectPatchFolder.Size = new System.Drawing.Size(93, 20);
			this.SelectPatchFolder.TabIndex = 5;
			this.SelectPatchFolder.Text = "Patch Folder";
			this.SelectPatchFolder.UseVisualStyleBackColor = true;
			this.SelectPatchFolder.Click += new System.EventHandler(this.SelectPatchFolder_Click);

			// StartPatchCreation
			this.StartPatchCreation.Location = new System.Drawing.Point(433, 150);
			this.StartPatchCreation.Name = "StartPatchCreation";
			this.StartPatchCreation.Size = new System.Drawing.Size(93, 20);
			this.StartPatchCreation.TabIndex = 6;
			this.StartPatchCreation.Text = "Create patch";
			this.StartPatchCreation.UseVisualStyleBackColor = true;
			this.StartPatchCreation.Click += new System.EventHandler(this.StartPatchCreation_Click);

			// patchHelper
			this.patchHelper.AutoSize = true;
			this.patchHelper.Location = new System.Drawing.Point(12, 8);
			this.patchHelper.Name = "patchHelper";
			this.patchHelper.Size = new System.Drawing.Size(508, 39);
			this.patchHelper.TabIndex = 7;
			this.patchHelper.Text = resources.GetString("patchHelper.Text");

			// closePatcher
			this.closePatcher.Location = new System.Drawing.Point(12, 150);
			this.closePatcher.Name = "closePatcher";
			this.closePatcher.Size = new System.Drawing.Size(75, 20);
			this.closePatcher.TabIndex = 8;
			this.closePatcher.Text = "Close";
			this.closePatcher.UseVisualStyleBackColor = true;
			this.closePatcher.Click += new System.EventHandler(this.closePatcher_Click);

			// Patcher
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(534, 182);
			this.Controls.Add(this.closePatcher);
			this.Controls.Add(this.patchHelper);
			this.Controls.Add(this.StartPatchCreation);
			this.Controls.Add(this.SelectPatchFolder);
			this.Controls.Add(this.SelectNewFile);
			this.Controls.Add(this.SelectOldFile);
			this.Controls.Add(this.PatchFolder);
			this.Controls.Add(this.NewFile);
			this.Controls.Add(this.OldFile);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(550, 220);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(550, 220);
			this.Name = "Patcher";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Patcher";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.ComponentModel.IContainer components = null;
		
		public Patcher()
		{
			InitializeComponent();
		}

		private void SelectOldFile_Click(object sender, System.EventArgs e)
		{
			oldFile = IOSelector.patcher_selectOLD();
			OldFile.Text = oldFile;
		}

		private void SelectNewFile_Click(object sender, System.EventArgs e)
		{
			newFile = IOSelector.patcher_selectNEW();
			NewFile.Text = newFile;
		}

		private void SelectPatchFolder_Click(object sender, System.EventArgs e)
		{
			patchFolder = IOSelector.patcher_selectPatchFolder();
			PatchFolder.Text = patchFolder;
		}

		private void StartPatchCreation_Click(object sender, System.EventArgs e)
		{
			PatchCreation();
		}

		private void closePatcher_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private static void PatchCreation()
		{
			try
			{
				Boolean system64Bit = Environment.Is64BitOperatingSystem;

			    ProcessStartInfo pcInfo = new ProcessStartInfo();
				pcInfo.FileName = "cmd.exe";
				// The console starts in xdelta3's folder and finds it there by its bare name, so a
				// space in that folder's path never reaches the command line.
				pcInfo.WorkingDirectory = xdelta3;
				string commandToExecute;
				// Both names come from the folder's last segment: for a patchFolder of D:\p\ep01,
				// the diff is D:\p\ep01\ep01.vcdiff and the script is D:\p\ep01\ep01.bat.
				string outPath = patchFolder + "\\" + Path.GetFileName(patchFolder) + ".vcdiff";
				string winScriptPath = patchFolder + "\\" + Path.GetFileName(patchFolder);
				
				DialogResult res;
				// Answering No returns before anything is started or copied; Yes deletes the
				// existing diff before encoding.
				if (File.Exists(outPath))
				{
					res = MessageBox.Show("The patch file already exists, do you want to overwrite it?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
					if (res == DialogResult.Yes)
						File.Delete(outPath);
					else
						return;
				}

				Process process;
				// The binary is chosen by the bitness of the operating system, not that of the
				// running process.
				if (system64Bit)
				{
					commandToExecute = "xdelta3_64b.exe -e -v -s \"" + oldFile.Trim() + "\" \"" + newFile.Trim() + "\" \"" + outPath.Trim() + "\"";
					// /k keeps the console open after xdelta3 ends so its verbose output stays
					// visible. The process handle is released at once, without waiting for the
					// encoder.
					pcInfo.Arguments = "/k" + commandToExecute;
					process = Process.Start(pcInfo);
					process.Dispose();
				}
				else
				{
					commandToExecute = "xdelta3_32b.exe -e -v -s \"" + oldFile.Trim() + "\" \"" + newFile.Trim() + "\" \"" + outPath.Trim() + "\"";
					pcInfo.Arguments = "/k" + commandToExecute;
					process = Process.Start(pcInfo);
					process.Dispose();
				}
	
				File.Copy(xdelta3 + "xdelta3_64b.exe", patchFolder + "\\xdelta3_64b.exe", true);
				File.Copy(xdelta3 + "xdelta3_32b.exe", patchFolder + "\\xdelta3_32b.exe", true);
				// The script receives bare file names rather than full paths, so it looks for them
				// in the folder it is run from.
				FileManager.createWinScript(winScriptPath + ".bat", Path.GetFileName(oldFile), Path.GetFileName(newFile), Path.GetFileName(patchFolder) + ".vcdiff");
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
