/*
 * Builds the encoder window and turns its fields into x264 command lines that wait in a queue and
 * run one after another. The constructor loads Items from settings.xml, writing a default file
 * first when it is missing, and loadView fills the Tools menu and the Profile list from the
 * parallel lists in Items. The Settings dialog is handed this same Items object, and loadView runs
 * again when it closes. Add to queue appends a command and its output file name at the same index
 * of queue_com, queue_name and queueList, and every removal keeps those three aligned. Start runs
 * the head job through cmd.exe, and each exit removes that job and starts the next.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace x264Gui
{
	/// <summary>
	/// The main window. It keeps the Items read from settings.xml beside the exe, writing that
	/// file first when it is missing, and hands them to Settings.
	/// </summary>
	public class MainForm : Form
	{
		#region View
		MenuStrip menuBar;
		ToolStripMenuItem settingsMenu;
		ToolStripMenuItem toolsMenu;
		ToolStripMenuItem patcherMenu;
		ToolStripMenuItem updatesMenu;
		ToolStripMenuItem aboutMenu;
		TextBox inputBox;
		TextBox outputBox;
		TextBox statsBox;
		TextBox audioBox;
		TextBox qpBox;
		TextBox subBox;
		TextBox timecodeBox;
		Button inputButton;
		Button outputButton;
		Button statsButton;
		Button audioButton;
		Button qpButton;
		Button subButton;
		Button timecodeButton;
		Label zonesLabel;
		TextBox zonesBox;
		CheckBox tenBitCheck;
		Label profileLabel;
		ComboBox profileBox;
		TextBox commandBox;
		ListBox queueList;
		Button addQueueButton;
		Button removeQueueButton;
		Button saveQueueButton;
		Button loadQueueButton;
		ComboBox afterEncodeBox;
		Button startButton;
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

		private void InitializeComponent()
		{
			this.menuBar = new MenuStrip();
			this.settingsMenu = new ToolStripMenuItem();
			this.toolsMenu = new ToolStripMenuItem();
			this.patcherMenu = new ToolStripMenuItem();
			this.updatesMenu = new ToolStripMenuItem();
			this.aboutMenu = new ToolStripMenuItem();
			this.inputBox = new TextBox();
			this.outputBox = new TextBox();
			this.statsBox = new TextBox();
			this.audioBox = new TextBox();
			this.qpBox = new TextBox();
			this.subBox = new TextBox();
			this.timecodeBox = new TextBox();
			this.inputButton = new Button();
			this.outputButton = new Button();
			this.statsButton = new Button();
			this.audioButton = new Button();
			this.qpButton = new Button();
			this.subButton = new Button();
			this.timecodeButton = new Button();
			this.zonesLabel = new Label();
			this.zonesBox = new TextBox();
			this.tenBitCheck = new CheckBox();
			this.profileLabel = new Label();
			this.profileBox = new ComboBox();
			this.commandBox = new TextBox();
			this.queueList = new ListBox();
			this.addQueueButton = new Button();
			this.removeQueueButton = new Button();
			this.saveQueueButton = new Button();
			this.loadQueueButton = new Button();
			this.afterEncodeBox = new ComboBox();
			this.startButton = new Button();
			this.menuBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuBar
			// 
			this.menuBar.Items.AddRange(new ToolStripItem[] {
				this.settingsMenu,
				this.toolsMenu,
				this.patcherMenu,
				this.updatesMenu,
				this.aboutMenu});
			this.menuBar.Location = new Point(0, 0);
			this.menuBar.Name = "menuBar";
			this.menuBar.Size = new Size(614, 24);
			this.menuBar.TabIndex = 0;
			// 
			// settingsMenu
			// 
			this.settingsMenu.Name = "settingsMenu";
			this.settingsMenu.Text = "Settings";
			this.settingsMenu.Click += new EventHandler(this.settingsMenu_Click);
			// 
			// toolsMenu
			// 
			this.toolsMenu.Name = "toolsMenu";
			this.toolsMenu.Text = "Tools";
			// 
			// patcherMenu
			// 
			this.patcherMenu.Name = "patcherMenu";
			this.patcherMenu.Text = "Patcher";
			this.patcherMenu.Click += new EventHandler(this.patcherMenu_Click);
			// 
			// updatesMenu
			// 
			this.updatesMenu.Name = "updatesMenu";
			this.updatesMenu.Text = "Check for updates";
			this.updatesMenu.Click += new EventHandler(this.updatesMenu_Click);
			// 
			// aboutMenu
			// 
			this.aboutMenu.Name = "aboutMenu";
			this.aboutMenu.Text = "About";
			this.aboutMenu.Click += new EventHandler(this.aboutMenu_Click);
			// 
			// inputBox
			// 
			this.inputBox.Location = new Point(12, 32);
			this.inputBox.Name = "inputBox";
			this.inputBox.ReadOnly = true;
			this.inputBox.Size = new Size(490, 20);
			this.inputBox.TabIndex = 1;
			// 
			// inputButton
			// 
			this.inputButton.Location = new Point(508, 32);
			this.inputButton.Name = "inputButton";
			this.inputButton.Size = new Size(94, 20);
			this.inputButton.TabIndex = 2;
			this.inputButton.Text = "Input";
			this.inputButton.UseVisualStyleBackColor = true;
			this.inputButton.Click += new EventHandler(this.inputButton_Click);
			// 
			// outputBox
			// 
			this.outputBox.Location = new Point(12, 58);
			this.outputBox.Name = "outputBox";
			this.outputBox.ReadOnly = true;
			this.outputBox.Size = new Size(490, 20);
			this.outputBox.TabIndex = 3;
			// 
			// outputButton
			// 
			this.outputButton.Location = new Point(508, 58);
			this.outputButton.Name = "outputButton";
			this.outputButton.Size = new Size(94, 20);
			this.outputButton.TabIndex = 4;
			this.outputButton.Text = "Output";
			this.outputButton.UseVisualStyleBackColor = true;
			this.outputButton.Click += new EventHandler(this.outputButton_Click);
			// 
			// statsBox
			// 
			this.statsBox.Location = new Point(12, 84);
			this.statsBox.Name = "statsBox";
			this.statsBox.ReadOnly = true;
			this.statsBox.Size = new Size(490, 20);
			this.statsBox.TabIndex = 5;
			// 
			// statsButton
			// 
			this.statsButton.Location = new Point(508, 84);
			this.statsButton.Name = "statsButton";
			this.statsButton.Size = new Size(94, 20);
			this.statsButton.TabIndex = 6;
			this.statsButton.Text = "Stats File";
			this.statsButton.UseVisualStyleBackColor = true;
			this.statsButton.Click += new EventHandler(this.statsButton_Click);
			// 
			// audioBox
			// 
			this.audioBox.Location = new Point(12, 110);
			this.audioBox.Name = "audioBox";
			this.audioBox.ReadOnly = true;
			this.audioBox.Size = new Size(490, 20);
			this.audioBox.TabIndex = 7;
			// 
			// audioButton
			// 
			this.audioButton.Location = new Point(508, 110);
			this.audioButton.Name = "audioButton";
			this.audioButton.Size = new Size(94, 20);
			this.audioButton.TabIndex = 8;
			this.audioButton.Text = "Audio File";
			this.audioButton.UseVisualStyleBackColor = true;
			this.audioButton.Click += new EventHandler(this.audioButton_Click);
			// 
			// qpBox
			// 
			this.qpBox.Location = new Point(12, 136);
			this.qpBox.Name = "qpBox";
			this.qpBox.ReadOnly = true;
			this.qpBox.Size = new Size(490, 20);
			this.qpBox.TabIndex = 9;
			// 
			// qpButton
			// 
			this.qpButton.Location = new Point(508, 136);
			this.qpButton.Name = "qpButton";
			this.qpButton.Size = new Size(94, 20);
			this.qpButton.TabIndex = 10;
			this.qpButton.Text = "QP File";
			this.qpButton.UseVisualStyleBackColor = true;
			this.qpButton.Click += new EventHandler(this.qpButton_Click);
			// 
			// subBox
			// 
			this.subBox.Location = new Point(12, 162);
			this.subBox.Name = "subBox";
			this.subBox.ReadOnly = true;
			this.subBox.Size = new Size(490, 20);
			this.subBox.TabIndex = 11;
			// 
			// subButton
			// 
			this.subButton.Location = new Point(508, 162);
			this.subButton.Name = "subButton";
			this.subButton.Size = new Size(94, 20);
			this.subButton.TabIndex = 12;
			this.subButton.Text = "Subtitles";
			this.subButton.UseVisualStyleBackColor = true;
			this.subButton.Click += new EventHandler(this.subButton_Click);
			// 
			// timecodeBox
			// 
			this.timecodeBox.Location = new Point(12, 188);
			this.timecodeBox.Name = "timecodeBox";
			this.timecodeBox.ReadOnly = true;
			this.timecodeBox.Size = new Size(490, 20);
			this.timecodeBox.TabIndex = 13;
			// 
			// timecodeButton
			// 
			this.timecodeButton.Location = new Point(508, 188);
			this.timecodeButton.Name = "timecodeButton";
			this.timecodeButton.Size = new Size(94, 20);
			this.timecodeButton.TabIndex = 14;
			this.timecodeButton.Text = "Timecodes";
			this.timecodeButton.UseVisualStyleBackColor = true;
			this.timecodeButton.Click += new EventHandler(this.timecodeButton_Click);
			// 
			// zonesLabel
			// 
			this.zonesLabel.AutoSize = true;
			this.zonesLabel.Location = new Point(9, 217);
			this.zonesLabel.Name = "zonesLabel";
			this.zonesLabel.Size = new Size(37, 13);
			this.zonesLabel.TabIndex = 15;
			this.zonesLabel.Text = "Zones";
			// 
			// zonesBox
			// 
			this.zonesBox.Location = new Point(55, 214);
			this.zonesBox.Name = "zonesBox";
			this.zonesBox.Size = new Size(447, 20);
			this.zonesBox.TabIndex = 16;
			// 
			// tenBitCheck
			// 
			this.tenBitCheck.AutoSize = true;
			this.tenBitCheck.Location = new Point(508, 216);
			this.tenBitCheck.Name = "tenBitCheck";
			this.tenBitCheck.Size = new Size(50, 17);
			this.tenBitCheck.TabIndex = 17;
			this.tenBitCheck.Text = "10bit";
			this.tenBitCheck.UseVisualStyleBackColor = true;
			// 
			// profileLabel
			// 
			this.profileLabel.AutoSize = true;
			this.profileLabel.Location = new Point(9, 243);
			this.profileLabel.Name = "profileLabel";
			this.profileLabel.Size = new Size(36, 13);
			this.profileLabel.TabIndex = 18;
			this.profileLabel.Text = "Profile";
			// 
			// profileBox
			// 
			this.profileBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.profileBox.FormattingEnabled = true;
			this.profileBox.Location = new Point(55, 240);
			this.profileBox.Name = "profileBox";
			this.profileBox.Size = new Size(547, 21);
			this.profileBox.TabIndex = 19;
			this.profileBox.SelectedIndexChanged += new EventHandler(this.profileBox_SelectedIndexChanged);
			// 
			// commandBox
			// 
			this.commandBox.Location = new Point(12, 267);
			this.commandBox.Multiline = true;
			this.commandBox.Name = "commandBox";
			this.commandBox.Size = new Size(590, 60);
			this.commandBox.TabIndex = 20;
			// 
			// queueList
			// 
			this.queueList.FormattingEnabled = true;
			this.queueList.Location = new Point(12, 335);
			this.queueList.Name = "queueList";
			this.queueList.Size = new Size(490, 147);
			this.queueList.TabIndex = 21;
			// 
			// addQueueButton
			// 
			this.addQueueButton.Location = new Point(508, 335);
			this.addQueueButton.Name = "addQueueButton";
			this.addQueueButton.Size = new Size(94, 20);
			this.addQueueButton.TabIndex = 22;
			this.addQueueButton.Text = "Add to queue";
			this.addQueueButton.UseVisualStyleBackColor = true;
			this.addQueueButton.Click += new EventHandler(this.addQueueButton_Click);
			// 
			// removeQueueButton
			// 
			this.removeQueueButton.Location = new Point(508, 360);
			this.removeQueueButton.Name = "removeQueueButton";
			this.removeQueueButton.Size = new Size(94, 20);
			this.removeQueueButton.TabIndex = 23;
			this.removeQueueButton.Text = "Remove";
			this.removeQueueButton.UseVisualStyleBackColor = true;
			this.removeQueueButton.Click += new EventHandler(this.removeQueueButton_Click);
			// 
			// saveQueueButton
			// 
			this.saveQueueButton.Location = new Point(508, 385);
			this.saveQueueButton.Name = "saveQueueButton";
			this.saveQueueButton.Size = new Size(94, 20);
			this.saveQueueButton.TabIndex = 24;
			this.saveQueueButton.Text = "Save queue";
			this.saveQueueButton.UseVisualStyleBackColor = true;
			this.saveQueueButton.Click += new EventHandler(this.saveQueueButton_Click);
			// 
			// loadQueueButton
			// 
			this.loadQueueButton.Location = new Point(508, 410);
			this.loadQueueButton.Name = "loadQueueButton";
			this.loadQueueButton.Size = new Size(94, 20);
			this.loadQueueButton.TabIndex = 25;
			this.loadQueueButton.Text = "Load queue";
			this.loadQueueButton.UseVisualStyleBackColor = true;
			this.loadQueueButton.Click += new EventHandler(this.loadQueueButton_Click);
			// 
			// afterEncodeBox
			// 
			this.afterEncodeBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.afterEncodeBox.FormattingEnabled = true;
			this.afterEncodeBox.Items.AddRange(new object[] {
				"Do Nothing",
				"Shutdown",
				"Stand-By",
				"Restart"});
			this.afterEncodeBox.Location = new Point(508, 435);
			this.afterEncodeBox.Name = "afterEncodeBox";
			this.afterEncodeBox.Size = new Size(94, 21);
			this.afterEncodeBox.TabIndex = 26;
			// 
			// startButton
			// 
			this.startButton.Location = new Point(508, 462);
			this.startButton.Name = "startButton";
			this.startButton.Size = new Size(94, 20);
			this.startButton.TabIndex = 27;
			this.startButton.Text = "Start";
			this.startButton.UseVisualStyleBackColor = true;
			this.startButton.Click += new EventHandler(this.startButton_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(614, 490);
			this.Controls.Add(this.menuBar);
			this.Controls.Add(this.inputBox);
			this.Controls.Add(this.inputButton);
			this.Controls.Add(this.outputBox);
			this.Controls.Add(this.outputButton);
			this.Controls.Add(this.statsBox);
			this.Controls.Add(this.statsButton);
			this.Controls.Add(this.audioBox);
			this.Controls.Add(this.audioButton);
			this.Controls.Add(this.qpBox);
			this.Controls.Add(this.qpButton);
			this.Controls.Add(this.subBox);
			this.Controls.Add(this.subButton);
			this.Controls.Add(this.timecodeBox);
			this.Controls.Add(this.timecodeButton);
			this.Controls.Add(this.zonesLabel);
			this.Controls.Add(this.zonesBox);
			this.Controls.Add(this.tenBitCheck);
			this.Controls.Add(this.profileLabel);
			this.Controls.Add(this.profileBox);
			this.Controls.Add(this.commandBox);
			this.Controls.Add(this.queueList);
			this.Controls.Add(this.addQueueButton);
			this.Controls.Add(this.removeQueueButton);
			this.Controls.Add(this.saveQueueButton);
			this.Controls.Add(this.loadQueueButton);
			this.Controls.Add(this.afterEncodeBox);
			this.Controls.Add(this.startButton);
			this.MainMenuStrip = this.menuBar;
			this.Name = "MainForm";
			this.Text = "x264Gui";
			this.menuBar.ResumeLayout(false);
			this.menuBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#region Costructor
		/// <summary>
		/// Passed to the Settings dialog as this same object, so whatever it changes shows here
		/// once loadView runs again.
		/// </summary>
		Items items;
		string xmlFile;
		string x264Help;
		/// <summary>
		/// The jobs still to run, in order; the first one is the one running after Start.
		/// </summary>
		Queue queue;
		/// <summary>
		/// Save and Load both use this one fixed path beside the exe; the user picks no file.
		/// </summary>
		string queueFile;

		public MainForm(string[] args)
		{
			InitializeComponent();
			xmlFile = Path.Combine(Application.StartupPath, "settings.xml");
			x264Help = Path.Combine(Application.StartupPath, "x264_64_tMod-8bit-all-fullhelp.txt");
			queueFile = Path.Combine(Application.StartupPath, "queue.xml");
			// Only a missing file is written, so the defaults never replace settings that already
			// exist.
			if (!File.Exists(xmlFile)) FileManager.createXml(xmlFile);
			items = FileManager.loadFromXml(xmlFile);
			// Both lists start empty and must keep the same length, since entry i of each, and
			// item i of queueList, describe the same job.
			queue.queue_com = new ArrayList();
			queue.queue_name = new ArrayList();
			// Only the first argument is used, and only to fill the input box.
			if (args.Length > 0) inputBox.Text = args[0];
			// Index 0 is Do Nothing, so a finished queue triggers no action unless the user picks
			// one.
			afterEncodeBox.SelectedIndex = 0;
			loadView();
		}

		/// <summary>
		/// Rebuilds what the window shows from items, so it is called again after Settings closes.
		/// </summary>
		void loadView() {
			// Cleared first so that calling this again after Settings does not add the tools
			// twice; every item shares one handler, which finds its tool by position.
			toolsMenu.DropDownItems.Clear();
			foreach (object name in items.toolName)
				toolsMenu.DropDownItems.Add(name.ToString(), null, new EventHandler(this.toolItem_Click));
			// The list keeps profileName's order, which lets the selected index look up profileCmd
			// directly.
			profileBox.Items.Clear();
			profileBox.Items.AddRange(items.profileName.ToArray());
		}
		#endregion
		#region Menu Events
		void settingsMenu_Click(object sender, EventArgs e) {
			// ShowDialog blocks until the dialog closes, so loadView below sees whatever the
			// dialog changed in items.
			new Edit(items, xmlFile, x264Help).ShowDialog();
			loadView();
		}

		/// <summary>
		/// The Tools menu is filled from toolName in order, so an item's index is its toolPath index.
		/// </summary>
		void toolItem_Click(object sender, EventArgs e) {
			// Example: with tools first and second, clicking second gives index 1 and starts
			// toolPath[1].
			int i = toolsMenu.DropDownItems.IndexOf((ToolStripItem)sender);
			try {
				// Any failure to start, such as a wrong path, ends in the warning below instead of
				// an exception.
				Process.Start(items.toolPath[i].ToString());
			} catch (Exception) {
				MessageBox.Show("The tool could not be started!\nPlease check its path in Settings.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		void patcherMenu_Click(object sender, EventArgs e) {
			new Patcher().ShowDialog();
		}

		/// <summary>
		/// On -1 Updater has already shown its warning.
		/// </summary>
		void updatesMenu_Click(object sender, EventArgs e) {
			switch (Updater.checkUpdates()) {
				case 1:
					MessageBox.Show("A new version of x264Gui is available.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
				case 2:
					MessageBox.Show("A new x264 build is available.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
				case 0:
					MessageBox.Show("x264Gui and x264 are up to date.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
			}
		}

		/// <summary>
		/// The version and revision are the local ones of versions.xml.
		/// </summary>
		void aboutMenu_Click(object sender, EventArgs e) {
			new About(new string[] {"x264Gui", "Version 1.0.0", "x264Gui developers", "example.org", "3095"}).ShowDialog();
		}
		#endregion
		#region Files Events
		/// <summary>
		/// IOSelector answers "" on cancel, which keeps what the box held.
		/// </summary>
		static void pick(TextBox box, string file) {
			if (file != "") box.Text = file;
		}

		void inputButton_Click(object sender, EventArgs e) {
			pick(inputBox, IOSelector.openInputFileDialog(items.defaultDir));
		}

		void outputButton_Click(object sender, EventArgs e) {
			pick(outputBox, IOSelector.openOutputFileDialog(items.defaultDir));
		}

		void statsButton_Click(object sender, EventArgs e) {
			pick(statsBox, IOSelector.openStatsFileDialog(items.defaultDir));
		}

		void audioButton_Click(object sender, EventArgs e) {
			pick(audioBox, IOSelector.openAudioFileDialog(items.defaultDir));
		}

		void qpButton_Click(object sender, EventArgs e) {
			pick(qpBox, IOSelector.openQPFileDialog(items.defaultDir));
		}

		void subButton_Click(object sender, EventArgs e) {
			pick(subBox, IOSelector.opensubFileDialog(items.defaultDir));
		}

		void timecodeButton_Click(object sender, EventArgs e) {
			pick(timecodeBox, IOSelector.openTimecodeFileDialog(items.defaultDir));
		}

		void profileBox_SelectedIndexChanged(object sender, EventArgs e) {
			int i = profileBox.SelectedIndex;
			// SelectedIndex is -1 after loadView clears the list; picking a profile replaces
			// whatever was typed in commandBox.
			if (i != -1) commandBox.Text = items.profileCmd[i].ToString();
		}
		#endregion
		#region Queue Events
		/// <summary>
		/// An option of the command with its file in quotes, or nothing when no file is given.
		/// </summary>
		static string option(string name, string file) {
			// Example: option("--qpfile", "/videos/qp.txt") gives ` --qpfile "/videos/qp.txt"`
			// with its leading space, while an empty file gives "".
			return file == "" ? "" : " " + name + " \"" + file + "\"";
		}

		void addQueueButton_Click(object sender, EventArgs e) {
			// Both paths are needed because every command ends with --output and the input file.
			if (inputBox.Text == "" || outputBox.Text == "") {
				MessageBox.Show("You need to select an input and an output file in order to add a job.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// The checkbox chooses between two x264 builds kept in tools/x264 beside the exe.
			string x264 = Path.Combine(Application.StartupPath, "tools", "x264", tenBitCheck.Checked ? "x264_64_tMod-10bit-all.exe" : "x264_64_tMod-8bit-all.exe");
			string command = "\"" + x264 + "\" " + commandBox.Text;
			// Zones are passed unquoted, exactly as typed.
			if (zonesBox.Text != "") command += " --zones " + zonesBox.Text;
			command += option("--qpfile", qpBox.Text) + option("--tcfile-in", timecodeBox.Text) + option("--stats", statsBox.Text);
			command += option("--audiofile", audioBox.Text) + option("--sub", subBox.Text);
			// The input goes last as a bare quoted argument. Example: command --crf 20, output
			// /videos/b.mkv and input /videos/in.avs end in `--crf 20 --output "/videos/b.mkv"
			// "/videos/in.avs"`.
			command += option("--output", outputBox.Text) + " \"" + inputBox.Text + "\"";
			queue.queue_com.Add(command);
			// The list shows only the file name, so jobs with the same output name look alike
			// there.
			queue.queue_name.Add(Path.GetFileName(outputBox.Text));
			queueList.Items.Add(Path.GetFileName(outputBox.Text));
		}

		void removeQueueButton_Click(object sender, EventArgs e) {
			// With nothing selected the index is -1 and nothing is removed.
			int i = queueList.SelectedIndex;
			if (i != -1) {
				queue.queue_com.RemoveAt(i);
				queue.queue_name.RemoveAt(i);
				queueList.Items.RemoveAt(i);
			}
		}

		void saveQueueButton_Click(object sender, EventArgs e) {
			QueueManager.saveQueueToXml(queue, queueFile);
		}

		void loadQueueButton_Click(object sender, EventArgs e) {
			// The loaded queue replaces the current one whole, and the list is rebuilt from its
			// names so the three stay aligned.
			queue = QueueManager.restoreQueueFromXml(queueFile);
			queueList.Items.Clear();
			queueList.Items.AddRange(queue.queue_name.ToArray());
		}

		void startButton_Click(object sender, EventArgs e) {
			runNextJob();
		}

		/// <summary>
		/// Starts the first job; its end, raised on the window's thread, removes it and starts the
		/// next, so the window keeps answering. With no job left the after-encode action runs.
		/// </summary>
		void runNextJob() {
			// Reached from Start and after each job exits; if the queue is empty when Start is
			// pressed, the after-encode action runs at once.
			if (queue.queue_com.Count == 0) {
				AfterEncode.afterEncode(afterEncodeBox.Text);
				return;
			}
			Process process = new Process();
			process.StartInfo.FileName = "cmd.exe";
			// cmd needs the outer quotes when the command starts with a quoted path.
			process.StartInfo.Arguments = "/c \"" + queue.queue_com[0] + "\"";
			process.StartInfo.UseShellExecute = false;
			// Without EnableRaisingEvents, Exited never fires; SynchronizingObject makes it run on
			// this window's thread, so the handler can change queueList.
			process.EnableRaisingEvents = true;
			process.SynchronizingObject = this;
			process.Exited += new EventHandler(this.process_Exited);
			process.Start();
		}

		void process_Exited(object sender, EventArgs e) {
			((Process)sender).Dispose();
			// The running job is always index 0, so removing index 0 from all three keeps them
			// aligned; the exit code is not read, so any exit counts as done.
			queue.queue_com.RemoveAt(0);
			queue.queue_name.RemoveAt(0);
			queueList.Items.RemoveAt(0);
			runNextJob();
		}
		#endregion
	}
}
