/*
 * Lets the user edit a profile list (name plus command line), a tool list (name plus file path)
 * and a default directory held in a shared Items object, then write them to an XML file through
 * FileManager.saveToXml. Each list box mirrors a pair of parallel ArrayLists in Items, so every
 * add, modify, remove or move changes the list box and both lists at the same index. Handlers set
 * the modified flag on each change. Save writes and clears the flag, and Close asks whether to
 * save while the flag is set.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace x264Gui
{
	public class Edit : Form
	{
		#region View
		TabControl tabSettings;
		TabPage mainSettings;
		TabPage profileSettings;
		Button saveButton;
		Button exitButton;
		Button selectPathDir;
		Button selectfileTool;
		TextBox profileCmd;
		TextBox profileName;
		TextBox toolsPath;
		TextBox toolsName;
		Label profileCmdL;
		Label profileNameL;
		Label toolPathL;
		Label toolsNameL;
		ListBox profileList;
		ListBox toolsList;
		TextBox directoryTextBox;
		Label profilesLabel;
		Label toolsLabel;
		Label dirLabel;
		Button addButton;
		Button removeButton;
		Button applyButton;
		Button moveDownProfile;
		Button moveUpProfile;
		Button removeToolButton;
		Button addToolButton;
		Button modifyTool;
		Button moveDownTools;
		Button moveUpTools;
		LinkLabel openX264Help;
		LinkLabel openMeWikix264;
		#endregion
		#region Designer
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds both tab pages and wires every click, selection and Delete-key handler. Layout is
		/// suspended while controls are added and resumed at the end, so positions are computed
		/// once. The equal minimum and maximum sizes keep the window from being resized.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Edit));
			this.tabSettings = new TabControl();
			this.profileSettings = new TabPage();
			this.openMeWikix264 = new LinkLabel();
			this.openX264Help = new LinkLabel();
			this.moveDownProfile = new Button();
			this.moveUpProfile = new Button();
			this.addButton = new Button();
			this.profilesLabel = new Label();
			this.profileList = new ListBox();
			this.applyButton = new Button();
			this.profileNameL = new Label();
			this.removeButton = new Button();
			this.profileName = new TextBox();
			this.profileCmdL = new Label();
			this.profileCmd = new TextBox();
			this.mainSettings = new TabPage();
			this.moveDownTools = new Button();
			this.moveUpTools = new Button();
			this.removeToolButton = new Button();
			this.addToolButton = new Button();
			this.modifyTool = new Button();
			this.selectPathDir = new Button();
			this.selectfileTool = new Button();
			this.toolsPath = new TextBox();
			this.toolsName = new TextBox();
			this.toolPathL = new Label();
			this.toolsNameL = new Label();
			this.toolsList = new ListBox();
			this.directoryTextBox = new TextBox();
			this.toolsLabel = new Label();
			this.dirLabel = new Label();
			this.saveButton = new Button();
			this.exitButton = new Button();
			this.tabSettings.SuspendLayout();
			this.profileSettings.SuspendLayout();
			this.mainSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabSettings
			// 
			this.tabSettings.Controls.Add(this.profileSettings);
			this.tabSettings.Controls.Add(this.mainSettings);
			this.tabSettings.Location = new Point(12, 12);
			this.tabSettings.Name = "tabSettings";
			this.tabSettings.SelectedIndex = 0;
			this.tabSettings.Size = new Size(610, 372);
			this.tabSettings.TabIndex = 0;
			// 
			// profileSettings
			// 
			this.profileSettings.Controls.Add(this.openMeWikix264);
			this.profileSettings.Controls.Add(this.openX264Help);
			this.profileSettings.Controls.Add(this.moveDownProfile);
			this.profileSettings.Controls.Add(this.moveUpProfile);
			this.profileSettings.Controls.Add(this.addButton);
			this.profileSettings.Controls.Add(this.profilesLabel);
			this.profileSettings.Controls.Add(this.profileList);
			this.profileSettings.Controls.Add(this.applyButton);
			this.profileSettings.Controls.Add(this.profileNameL);
			this.profileSettings.Controls.Add(this.removeButton);
			this.profileSettings.Controls.Add(this.profileName);
			this.profileSettings.Controls.Add(this.profileCmdL);
			this.profileSettings.Controls.Add(this.profileCmd);
			this.profileSettings.Location = new Point(4, 22);
			this.profileSettings.Name = "profileSettings";
			this.profileSettings.Padding = new Padding(3);
			this.profileSettings.Size = new Size(602, 346);
			this.profileSettings.TabIndex = 1;
			this.profileSettings.Text = "Profiles";
			this.profileSettings.UseVisualStyleBackColor = true;
			// 
			// openMeWikix264
			// 
			this.openMeWikix264.AutoSize = true;
			this.openMeWikix264.Location = new Point(213, 326);
			this.openMeWikix264.Name = "openMeWikix264";
			this.openMeWikix264.Size = new Size(174, 13);
			this.openMeWikix264.TabIndex = 22;
			this.openMeWikix264.TabStop = true;
			this.openMeWikix264.Text = "More infos on MeWiki (MeGUI wiki)";
			this.openMeWikix264.LinkClicked += new LinkLabelLinkClickedEventHandler(this.openMeWikix264_LinkClicked);
			// 
			// openX264Help
			// 
			this.openX264Help.AutoSize = true;
			this.openX264Help.Location = new Point(213, 305);
			this.openX264Help.Name = "openX264Help";
			this.openX264Help.Size = new Size(156, 13);
			this.openX264Help.TabIndex = 21;
			this.openX264Help.TabStop = true;
			this.openX264Help.Text = "Open x264 command reference";
			this.openX264Help.LinkClicked += new LinkLabelLinkClickedEventHandler(this.openX264Help_LinkClicked);
			// 
			// moveDownProfile
			// 
			this.moveDownProfile.Image = ((Image)(resources.GetObject("moveDownProfile.Image")));
			this.moveDownProfile.Location = new Point(216, 234);
			this.moveDownProfile.Name = "moveDownProfile";
			this.moveDownProfile.Size = new Size(31, 18);
			this.moveDownProfile.TabIndex = 20;
			this.moveDownProfile.UseVisualStyleBackColor = true;
			this.moveDownProfile.Click += new EventHandler(this.moveDownProfile_Click);
			// 
			// moveUpProfile
			// 
			this.moveUpProfile.Image = ((Image)(resources.GetObject("moveUpProfile.Image")));
			this.moveUpProfile.Location = new Point(216, 210);
			this.moveUpProfile.Name = "moveUpProfile";
			this.moveUpProfile.Size = new Size(31, 18);
			this.moveUpProfile.TabIndex = 19;
			this.moveUpProfile.UseVisualStyleBackColor = true;
			this.moveUpProfile.Click += new EventHandler(this.moveUpProfile_Click);
			// 
			// addButton
			// 
			this.addButton.Location = new Point(443, 168);
			this.addButton.Name = "addButton";
			this.addButton.Size = new Size(75, 23);
			this.addButton.TabIndex = 18;
			this.addButton.Text = "Add";
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new EventHandler(this.addButton_Click);
			// 
			// profilesLabel
			// 
			this.profilesLabel.AutoSize = true;
			this.profilesLabel.Location = new Point(6, 7);
			this.profilesLabel.Name = "profilesLabel";
			this.profilesLabel.Size = new Size(41, 13);
			this.profilesLabel.TabIndex = 2;
			this.profilesLabel.Text = "Profiles";
			// 
			// profileList
			// 
			this.profileList.FormattingEnabled = true;
			this.profileList.Location = new Point(9, 23);
			this.profileList.Name = "profileList";
			this.profileList.Size = new Size(201, 316);
			this.profileList.TabIndex = 5;
			this.profileList.SelectedIndexChanged += new EventHandler(this.profileList_SelectedIndexChanged);
			this.profileList.KeyDown += new KeyEventHandler(this.profileList_KeyDown);
			// 
			// applyButton
			// 
			this.applyButton.Location = new Point(216, 168);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new Size(75, 23);
			this.applyButton.TabIndex = 16;
			this.applyButton.Text = "Modify";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new EventHandler(this.applyButton_Click);
			// 
			// profileNameL
			// 
			this.profileNameL.AutoSize = true;
			this.profileNameL.Location = new Point(213, 23);
			this.profileNameL.Name = "profileNameL";
			this.profileNameL.Size = new Size(35, 13);
			this.profileNameL.TabIndex = 8;
			this.profileNameL.Text = "Name";
			// 
			// removeButton
			// 
			this.removeButton.Location = new Point(524, 168);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new Size(75, 23);
			this.removeButton.TabIndex = 17;
			this.removeButton.Text = "Remove";
			this.removeButton.UseVisualStyleBackColor = true;
			this.removeButton.Click += new EventHandler(this.removeButton_Click);
			// 
			// profileName
			// 
			this.profileName.Location = new Point(216, 39);
			this.profileName.Name = "profileName";
			this.profileName.Size = new Size(380, 20);
			this.profileName.TabIndex = 12;
			// 
			// profileCmdL
			// 
			this.profileCmdL.AutoSize = true;
			this.profileCmdL.Location = new Point(213, 62);
			this.profileCmdL.Name = "profileCmdL";
			this.profileCmdL.Size = new Size(54, 13);
			this.profileCmdL.TabIndex = 9;
			this.profileCmdL.Text = "Command";
			// 
			// profileCmd
			// 
			this.profileCmd.Location = new Point(216, 78);
			this.profileCmd.Multiline = true;
			this.profileCmd.Name = "profileCmd";
			this.profileCmd.Size = new Size(380, 84);
			this.profileCmd.TabIndex = 13;
			// 
			// mainSettings
			// 
			this.mainSettings.Controls.Add(this.moveDownTools);
			this.mainSettings.Controls.Add(this.moveUpTools);
			this.mainSettings.Controls.Add(this.removeToolButton);
			this.mainSettings.Controls.Add(this.addToolButton);
			this.mainSettings.Controls.Add(this.modifyTool);
			this.mainSettings.Controls.Add(this.selectPathDir);
			this.mainSettings.Controls.Add(this.selectfileTool);
			this.mainSettings.Controls.Add(this.toolsPath);
			this.mainSettings.Controls.Add(this.toolsName);
			this.mainSettings.Controls.Add(this.toolPathL);
			this.mainSettings.Controls.Add(this.toolsNameL);
			this.mainSettings.Controls.Add(this.toolsList);
			this.mainSettings.Controls.Add(this.directoryTextBox);
			this.mainSettings.Controls.Add(this.toolsLabel);
			this.mainSettings.Controls.Add(this.dirLabel);
			this.mainSettings.Location = new Point(4, 22);
			this.mainSettings.Name = "mainSettings";
			this.mainSettings.Padding = new Padding(3);
			this.mainSettings.Size = new Size(602, 346);
			this.mainSettings.TabIndex = 0;
			this.mainSettings.Text = "Others";
			this.mainSettings.UseVisualStyleBackColor = true;
			// 
			// moveDownTools
			// 
			this.moveDownTools.Image = ((Image)(resources.GetObject("moveDownTools.Image")));
			this.moveDownTools.Location = new Point(216, 234);
			this.moveDownTools.Name = "moveDownTools";
			this.moveDownTools.Size = new Size(31, 18);
			this.moveDownTools.TabIndex = 20;
			this.moveDownTools.UseVisualStyleBackColor = true;
			this.moveDownTools.Click += new EventHandler(this.moveDownTools_Click);
			// 
			// moveUpTools
			// 
			this.moveUpTools.Image = ((Image)(resources.GetObject("moveUpTools.Image")));
			this.moveUpTools.Location = new Point(216, 210);
			this.moveUpTools.Name = "moveUpTools";
			this.moveUpTools.Size = new Size(31, 18);
			this.moveUpTools.TabIndex = 19;
			this.moveUpTools.UseVisualStyleBackColor = true;
			this.moveUpTools.Click += new EventHandler(this.moveUpTools_Click);
			// 
			// removeToolButton
			// 
			this.removeToolButton.Location = new Point(521, 153);
			this.removeToolButton.Name = "removeToolButton";
			this.removeToolButton.Size = new Size(75, 23);
			this.removeToolButton.TabIndex = 18;
			this.removeToolButton.Text = "Remove";
			this.removeToolButton.UseVisualStyleBackColor = true;
			this.removeToolButton.Click += new EventHandler(this.removeToolButton_Click);
			// 
			// addToolButton
			// 
			this.addToolButton.Location = new Point(440, 153);
			this.addToolButton.Name = "addToolButton";
			this.addToolButton.Size = new Size(75, 23);
			this.addToolButton.TabIndex = 17;
			this.addToolButton.Text = "Add";
			this.addToolButton.UseVisualStyleBackColor = true;
			this.addToolButton.Click += new EventHandler(this.addToolButton_Click);
			// 
			// modifyTool
			// 
			this.modifyTool.Location = new Point(217, 153);
			this.modifyTool.Name = "modifyTool";
			this.modifyTool.Size = new Size(75, 23);
			this.modifyTool.TabIndex = 16;
			this.modifyTool.Text = "Modify";
			this.modifyTool.UseVisualStyleBackColor = true;
			this.modifyTool.Click += new EventHandler(this.modifyTool_Click);
			// 
			// selectPathDir
			// 
			this.selectPathDir.Location = new Point(521, 23);
			this.selectPathDir.Name = "selectPathDir";
			this.selectPathDir.Size = new Size(75, 20);
			this.selectPathDir.TabIndex = 15;
			this.selectPathDir.Text = "Select Path";
			this.selectPathDir.UseVisualStyleBackColor = true;
			this.selectPathDir.Click += new EventHandler(this.selectPathDir_Click);
			// 
			// selectfileTool
			// 
			this.selectfileTool.Location = new Point(521, 127);
			this.selectfileTool.Name = "selectfileTool";
			this.selectfileTool.Size = new Size(75, 20);
			this.selectfileTool.TabIndex = 14;
			this.selectfileTool.Text = "Select File";
			this.selectfileTool.UseVisualStyleBackColor = true;
			this.selectfileTool.Click += new EventHandler(this.selectPathTool_Click);
			// 
			// toolsPath
			// 
			this.toolsPath.Location = new Point(217, 127);
			this.toolsPath.Name = "toolsPath";
			this.toolsPath.ReadOnly = true;
			this.toolsPath.Size = new Size(298, 20);
			this.toolsPath.TabIndex = 11;
			// 
			// toolsName
			// 
			this.toolsName.Location = new Point(217, 88);
			this.toolsName.Name = "toolsName";
			this.toolsName.Size = new Size(379, 20);
			this.toolsName.TabIndex = 10;
			// 
			// toolPathL
			// 
			this.toolPathL.AutoSize = true;
			this.toolPathL.Location = new Point(214, 111);
			this.toolPathL.Name = "toolPathL";
			this.toolPathL.Size = new Size(29, 13);
			this.toolPathL.TabIndex = 7;
			this.toolPathL.Text = "Path";
			// 
			// toolsNameL
			// 
			this.toolsNameL.AutoSize = true;
			this.toolsNameL.Location = new Point(214, 72);
			this.toolsNameL.Name = "toolsNameL";
			this.toolsNameL.Size = new Size(35, 13);
			this.toolsNameL.TabIndex = 6;
			this.toolsNameL.Text = "Name";
			// 
			// toolsList
			// 
			this.toolsList.FormattingEnabled = true;
			this.toolsList.Location = new Point(9, 72);
			this.toolsList.Name = "toolsList";
			this.toolsList.Size = new Size(201, 264);
			this.toolsList.TabIndex = 4;
			this.toolsList.SelectedIndexChanged += new EventHandler(this.toolsList_SelectedIndexChanged);
			this.toolsList.KeyDown += new KeyEventHandler(this.toolsList_KeyDown);
			// 
			// directoryTextBox
			// 
			this.directoryTextBox.Location = new Point(9, 23);
			this.directoryTextBox.Name = "directoryTextBox";
			this.directoryTextBox.ReadOnly = true;
			this.directoryTextBox.Size = new Size(505, 20);
			this.directoryTextBox.TabIndex = 3;
			// 
			// toolsLabel
			// 
			this.toolsLabel.AutoSize = true;
			this.toolsLabel.Location = new Point(6, 56);
			this.toolsLabel.Name = "toolsLabel";
			this.toolsLabel.Size = new Size(33, 13);
			this.toolsLabel.TabIndex = 1;
			this.toolsLabel.Text = "Tools";
			// 
			// dirLabel
			// 
			this.dirLabel.AutoSize = true;
			this.dirLabel.Location = new Point(6, 7);
			this.dirLabel.Name = "dirLabel";
			this.dirLabel.Size = new Size(86, 13);
			this.dirLabel.TabIndex = 0;
			this.dirLabel.Text = "Default Directory";
			// 
			// saveButton
			// 
			this.saveButton.Location = new Point(466, 390);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new Size(75, 23);
			this.saveButton.TabIndex = 1;
			this.saveButton.Text = "Save";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new EventHandler(this.saveButton_Click);
			// 
			// exitButton
			// 
			this.exitButton.Location = new Point(547, 390);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new Size(75, 23);
			this.exitButton.TabIndex = 2;
			this.exitButton.Text = "Close";
			this.exitButton.UseVisualStyleBackColor = true;
			this.exitButton.Click += new EventHandler(this.exitButton_Click);
			// 
			// Edit
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(634, 412);
			this.Controls.Add(this.exitButton);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.tabSettings);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new Size(650, 450);
			this.MinimumSize = new Size(650, 450);
			this.Name = "Edit";
			this.Text = "Settings";
			this.tabSettings.ResumeLayout(false);
			this.profileSettings.ResumeLayout(false);
			this.profileSettings.PerformLayout();
			this.mainSettings.ResumeLayout(false);
			this.mainSettings.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		#region Costructor

		/// <summary>
		/// The ArrayLists inside are edited in place, so the caller's lists change as soon as an
		/// edit is made, before any save.
		/// </summary>
		Items items;
		/// <summary>
		/// True while some edit has not been written to xmlFile; only Save, or Yes on close, clears
		/// it.
		/// </summary>
		bool modified = false;
		string xmlFile;
		string x264Help;

		/// <summary>
		/// InitializeComponent must run first because the following lines use the controls it
		/// creates. An empty help path disables the help link rather than letting a click fail.
		/// </summary>
		public Edit(Items items, string xmlFile, string x264Help)
		{
			InitializeComponent();
			this.items = items;
			this.xmlFile = xmlFile;
			this.x264Help = x264Help;
			if (String.IsNullOrEmpty(x264Help)) openX264Help.Enabled = false;
			loadView();
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			// The link spans the whole label, so any click on its text carries the URL as LinkData
			// to the click handler.
			openMeWikix264.Links.Add(0, openMeWikix264.Text.Length, "http://mewiki.project357.com/wiki/X264_Settings");
		}
		
		/// <summary>
		/// Appends names without clearing the list boxes, so calling it twice would duplicate
		/// entries; reloadView clears them first. List box order matches the Items indexes, which
		/// every handler relies on.
		/// </summary>
		void loadView() {
            directoryTextBox.Text = items.defaultDir;
			toolsList.Items.AddRange(items.toolName.ToArray());
			profileList.Items.AddRange(items.profileName.ToArray());
		}

        void reloadView()
        {
            toolsList.Items.Clear();
            profileList.Items.Clear();
            loadView();
        }
    #endregion

        #region ProfileEvents
        /// <summary>
        /// Copies the selected entry into the edit boxes; an index of -1 (nothing selected, for
        /// example after a reload) leaves the boxes unchanged.
        /// </summary>
        void profileList_SelectedIndexChanged(object sender, EventArgs e) {
			int i = profileList.SelectedIndex;
			if (i != -1) {
				profileName.Text = items.profileName[i].ToString();
				profileCmd.Text = items.profileCmd[i].ToString();
			}
		}
		
		void removeButton_Click(object sender, EventArgs e) {
			removeElementProfile();
		}
			
		/// <summary>
		/// Overwrites the selected entry in both lists and its list box label with the boxes' text.
		/// Nothing happens when no entry is selected, and unlike Add there is no empty-text check.
		/// </summary>
		void applyButton_Click(object sender, EventArgs e) {
			int i = profileList.SelectedIndex;
			if (i != -1) {
				items.profileName[i] = profileName.Text;
				items.profileCmd[i] = profileCmd.Text;
				profileList.Items[i] = profileName.Text;
				modified = true;
			}
		}
		
		/// <summary>
		/// Inserts before the selected entry, or at the top when nothing is selected. For example,
		/// with entry 2 selected the new entry takes index 2 and the old one moves to 3. Both boxes
		/// must be non-empty.
		/// </summary>
		void addButton_Click(object sender, EventArgs e) {
            int i = profileList.SelectedIndex;
            if (i == -1) i = 0;
            if (String.IsNullOrEmpty(profileName.Text) || String.IsNullOrEmpty(profileCmd.Text)) {
                System.Windows.Forms.MessageBox.Show("You need to insert a name and a command in order to save a profile", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            items.profileName.Insert(i, profileName.Text);
            items.profileCmd.Insert(i, profileCmd.Text);
            profileList.Items.Insert(i, profileName.Text);
            modified = true;
        }
		
		void profileList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete) removeElementProfile();
		}
		
		/// <summary>
		/// Clears the boxes, then removes index i from both lists and the list box. Selecting i - 1
		/// afterwards fires SelectedIndexChanged, which refills the boxes: removing entry 3 shows
		/// entry 2. Removing entry 0 leaves the boxes empty.
		/// </summary>
		void removeElementProfile() {
            int i = profileList.SelectedIndex;
            if (i != -1) {
                profileName.Text = "";
                profileCmd.Text = "";
                items.profileName.RemoveAt(i);
                items.profileCmd.RemoveAt(i);
                profileList.Items.RemoveAt(i);
                modified = true;
            }
            if (i > 0) profileList.SelectedIndex = i - 1;
        }
		
		/// <summary>
		/// Moves only when a next entry exists: with 4 profiles, index 3 fails tmp &lt; 3.
		/// Rebuilding the list after the swap drops the selection, so it is set again to follow the
		/// moved entry.
		/// </summary>
		void moveDownProfile_Click(object sender, EventArgs e) {
			int tmp = profileList.SelectedIndex;
			if (tmp < items.profileName.Count - 1 && tmp != -1) {
				modified = true;
				int tmpNext = tmp + 1;
                swap(tmp, tmpNext, items.profileCmd, items.profileName);
				reloadView();
				profileList.SelectedIndex = tmpNext;
                modified = true;
            }
        }

        void moveUpProfile_Click(object sender, EventArgs e) {
            int tmp = profileList.SelectedIndex;
            // tmp > 0 on its own already excludes both the top entry and -1.
            if (tmp > 0 && tmp != -1) {
                modified = true;
                int tmpPrevious = tmp - 1;
                swap(tmp, tmpPrevious, items.profileCmd, items.profileName);
                reloadView();
                profileList.SelectedIndex = tmpPrevious;
                modified = true;
            }
        }
        #endregion
        #region Others
        /// <summary>
        /// Hands the help path to the shell, so it opens with the default program for its file
        /// type. Any failure to start shows the warning instead of throwing.
        /// </summary>
        void openX264Help_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			try {
				ProcessStartInfo startInfo = new ProcessStartInfo();
				startInfo.FileName = x264Help;
				Process.Start(startInfo);
			} catch (Exception) {
				System.Windows.Forms.MessageBox.Show("Help file not found!\nPlease check that the help file is located in x264Gui\nfolder and that its name is \"x264_64_tMod-8bit-all-fullhelp.txt\".", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
        #endregion
        #region Tools Events

		void toolsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			int i = toolsList.SelectedIndex;
			if (i != -1) {
				toolsName.Text = items.toolName[i].ToString();
				toolsPath.Text = items.toolPath[i].ToString();
			}
		}		
		
		/// <summary>
		/// Stores whatever the folder dialog returns straight into Items and the read-only box.
		/// </summary>
		void selectPathDir_Click(object sender, EventArgs e)
		{
			items.defaultDir = IOSelector.openSelectFolderDialog();
			directoryTextBox.Text = items.defaultDir;
			modified = true;
		}
		
		/// <summary>
		/// Fills only the read-only path box; the path reaches Items only through Add or Modify.
		/// </summary>
		void selectPathTool_Click(object sender, EventArgs e) {
			string newPath = IOSelector.openSelectFileDialog();
			toolsPath.Text = newPath;
			modified = true;
		}

        void moveUpTools_Click(object sender, EventArgs e) {
            int tmp = toolsList.SelectedIndex;
            if (tmp > 0 && tmp != -1) {
                modified = true;
                int tmpPrevious = tmp - 1;
                swap(tmp,tmpPrevious, items.toolName, items.toolPath);
                reloadView();
                toolsList.SelectedIndex = tmpPrevious;
                modified = true;
            }
        }
		
		void moveDownTools_Click(object sender, EventArgs e) {
            int tmp = toolsList.SelectedIndex;
            if (tmp < items.toolName.Count - 1 && tmp != -1) {
                modified = true;
                int tmpNext = tmp + 1;
                swap(tmp, tmpNext, items.toolName, items.toolPath);
                reloadView();
                toolsList.SelectedIndex = tmpNext;
                modified = true;
            }
        }

        /// <summary>
        /// Uses the same insertion rule as addButton_Click: before the selection, or at index 0
        /// when nothing is selected.
        /// </summary>
        void addToolButton_Click(object sender, EventArgs e)
        {
            int i = toolsList.SelectedIndex;
            if (i == -1) i = 0;
            if (String.IsNullOrEmpty(toolsName.Text) || String.IsNullOrEmpty(toolsPath.Text)) {
                System.Windows.Forms.MessageBox.Show("You need to select a name and a file in order to add a tool.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            items.toolName.Insert(i, toolsName.Text);
            items.toolPath.Insert(i, toolsPath.Text);
            toolsList.Items.Insert(i, toolsName.Text);
            modified = true;
        }
		
		void removeToolButton_Click(object sender, EventArgs e)
		{
			removeTool();
		}

		/// <summary>Used to remove from the list the selected Tool</summary>
		void removeTool() {
            int i = toolsList.SelectedIndex;
            if (i != -1) {
                toolsName.Text = "";
                toolsPath.Text = "";
                items.toolName.RemoveAt(i);
                items.toolPath.RemoveAt(i);
                toolsList.Items.RemoveAt(i);
                modified = true;
            }
            if (i > 0) toolsList.SelectedIndex = i - 1;
        }
		
		/// <summary>
		/// Replaces the name and path at the selected index in both lists and in the list box;
		/// nothing happens when no tool is selected.
		/// </summary>
		void modifyTool_Click(object sender, EventArgs e) {
			int i = toolsList.SelectedIndex;
			if (i != -1) {
                items.toolName[i] = toolsName.Text;
                items.toolPath[i] = toolsPath.Text;
				toolsList.Items[i] = toolsName.Text;
				modified = true;
			}
		}
		
		void toolsList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete) removeTool();
		}
		#endregion
		#region Save Events
		/// <summary>Used to close the Edit Form</summary>
		void exitButton_Click(object sender, EventArgs e) {
			// Cancel leaves the form open with the changes pending. No closes without writing. Yes
			// writes first, then closes.
			if (modified) {
				switch (System.Windows.Forms.MessageBox.Show("There are some pending changes. \nDo you want to save them?", "Warning!", MessageBoxButtons.YesNoCancel)) {
					case DialogResult.Cancel:
						break;
					case DialogResult.No:
						Close();
						break;
					case DialogResult.Yes:
						FileManager.saveToXml(items, xmlFile);
						modified = false;
						Close();
						break;
				}
			} else Close();
		}
		
		/// <summary>
		/// Writes the current Items without closing the form.
		/// </summary>
		void saveButton_Click(object sender, EventArgs e)
		{
			FileManager.saveToXml(items, xmlFile);
			modified = false;
		}
		#endregion
		
		/// <summary>
		/// Swaps positions i and j in both lists, so each name stays paired with its command or
		/// path. The moved entries are stored back as strings through ToString.
		/// </summary>
		static void swap(int i, int j, ArrayList a, ArrayList b) {
			string  t;
			t = a[i].ToString();
			a[i] = a[j];
			a[j] = t;
			t = b[i].ToString();
			b[i] = b[j];
			b[j] = t;
		}
		#region x264MeWiki
		/// <summary>Used to open the MeWiki page in order to see the correct x264 settings</summary>
		void openMeWikix264_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// LinkData is the address attached in the constructor. Process.Start hands it to the
			// shell, which opens it in the default handler, and no exception is caught here.
			Process.Start(e.Link.LinkData.ToString());
		}
        #endregion
    }
}
