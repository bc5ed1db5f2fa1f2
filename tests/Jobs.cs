/*
 * Drives MainForm through reflection, reading and setting its private fields and calling its event
 * handlers the way clicks would. Each test starts with no settings, queue or tools beside the exe,
 * copies the tools folder from stubs, and clears everything again in Dispose. Modal dialogs and
 * message boxes are handled by a timer that finds the open modal form and acts on it, while
 * WaitFor pumps messages so that process exit events reach the form. Shell scripts written to a
 * temp folder that comes first on PATH let a test see what a launched program did.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using x264Gui;

// Mono's Windows Forms is not made for forms on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	/// <summary>
	/// Each job run through the program's own classes as MainForm joins them. The program keeps its
	/// files beside the exe (Application.StartupPath), so the tests lay them there and clear them.
	/// </summary>
	public class Jobs : IDisposable
	{
		/// <summary>
		/// Reaches private fields and handlers, instance or static.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static readonly string start = Application.StartupPath;
		static readonly string settings = Path.Combine(start, "settings.xml");
		/// <summary>
		/// Four folders up from the test output folder, where the tests expect the stubs folder to
		/// be.
		/// </summary>
		static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
		static readonly string temp = Path.Combine(Path.GetTempPath(), "x264Gui-tests");

		/// <summary>
		/// PATH entries are joined with ':', the separator of Unix-like systems, where these tests
		/// also call cp, chmod and /bin/sh.
		/// </summary>
		static Jobs()
		{
			// Programs the test writes into temp come before the stand-ins of stubs/.
			Environment.SetEnvironmentVariable("PATH", temp + ":" + stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public Jobs()
		{
			// Runs Dispose first so that files left by an earlier test or run do not leak into
			// this one.
			Dispose();
			Directory.CreateDirectory(temp);
			// Every test gets a fresh tools folder beside the exe, which is where
			// addQueueButton_Click builds its x264 path.
			Run("cp", "-r " + Path.Combine(stubs, "tools") + " " + start);
		}

		public void Dispose()
		{
			// File.Delete does not throw on a missing file, but Directory.Delete does, so only the
			// directories are checked first.
			File.Delete(settings);
			File.Delete(Path.Combine(start, "queue.xml"));
			if (Directory.Exists(Path.Combine(start, "tools"))) Directory.Delete(Path.Combine(start, "tools"), true);
			if (Directory.Exists(temp)) Directory.Delete(temp, true);
		}

		static object Get(object form, string name)
		{
			// A wrong name makes GetField return null, and the call fails with
			// NullReferenceException.
			return form.GetType().GetField(name, Any).GetValue(form);
		}

		static void Set(object form, string name, string text)
		{
			((Control)Get(form, name)).Text = text;
		}

		static void Click(object form, string handler, object sender = null)
		{
			// Buttons get a null sender, which their handlers never read; toolItem_Click needs the
			// clicked menu item instead.
			form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { sender, EventArgs.Empty });
		}

		/// <summary>Acts on the next modal form (a dialog or a message box) once it is shown.</summary>
		static System.Windows.Forms.Timer WhenModal(Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			// ShowDialog and MessageBox.Show run their own message loop, which keeps this timer
			// ticking while the call under test is blocked.
			timer.Interval = 100;
			timer.Tick += (s, e) => {
				Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
				if (modal == null) return;
				// Stopped before act, so a modal that act opens next is not handled by this timer.
				timer.Stop();
				act(modal);
			};
			timer.Start();
			return timer;
		}

		/// <summary>Keeps the window's messages going until the condition holds, a minute at most.</summary>
		static bool WaitFor(Func<bool> condition)
		{
			// 600 tries at 100 ms each make the minute; the condition is checked once more after
			// the loop so the result reflects the final state.
			for (int i = 0; i < 600 && !condition(); i++) {
				Application.DoEvents();
				Thread.Sleep(100);
			}
			return condition();
		}

		static int Run(string program, string arguments)
		{
			// Blocks until the program exits; callers use the exit code to tell success.
			Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false });
			process.WaitForExit();
			return process.ExitCode;
		}

		static string Script(string name, string body)
		{
			string path = Path.Combine(temp, name);
			// The #!/bin/sh line and chmod +x make the file run directly, so it can carry any
			// name, even one ending in .exe, and be found through PATH.
			File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
			Run("chmod", "+x " + path);
			return path;
		}

		[Fact]
		public void FirstStartWritesTheDefaultSettings()
		{
			// No settings.xml exists here, so the constructor writes the defaults: C:\ as
			// directory, no profiles and no tools.
			MainForm form = new MainForm(new string[0]);
			Items items = (Items)Get(form, "items");
			Assert.True(File.Exists(settings));
			Assert.Equal("C:\\", items.defaultDir);
			Assert.Empty(items.profileName);
			Assert.Empty(items.toolName);
			form.Dispose();
		}

		[Fact]
		public void ProfilesAndToolsSavedInSettingsComeBack()
		{
			MainForm form = new MainForm(new string[0]);
			// Registered before the click because settingsMenu_Click blocks in ShowDialog; the
			// timer fills and saves the Edit dialog from inside that loop, and closing it lets
			// loadView run.
			WhenModal(edit => {
				Set(edit, "profileName", "fast");
				Set(edit, "profileCmd", "--preset ultrafast");
				Click(edit, "addButton_Click");
				Set(edit, "toolsName", "echo");
				Set(edit, "toolsPath", "/bin/echo");
				Click(edit, "addToolButton_Click");
				Click(edit, "saveButton_Click");
				edit.Close();
			});
			Click(form, "settingsMenu_Click");
			// Read from disk, not from the form, to prove that the save reached the file.
			Items saved = FileManager.loadFromXml(settings);
			Assert.Equal(new object[] { "fast" }, saved.profileName.ToArray());
			Assert.Equal(new object[] { "--preset ultrafast" }, saved.profileCmd.ToArray());
			Assert.Equal(new object[] { "/bin/echo" }, saved.toolPath.ToArray());
			Assert.Equal("echo", ((ToolStripMenuItem)Get(form, "toolsMenu")).DropDownItems[0].Text);
			ComboBox profiles = (ComboBox)Get(form, "profileBox");
			// Setting SelectedIndex raises SelectedIndexChanged, which fills commandBox.
			profiles.SelectedIndex = 0;
			Assert.Equal("--preset ultrafast", ((TextBox)Get(form, "commandBox")).Text);
			form.Dispose();
		}

		[Fact]
		public void ToolsMenuStartsTheToolAtTheSameIndex()
		{
			// Settings are written before the form is built so that the constructor loads both
			// tools.
			Items items = new Items();
			items.defaultDir = temp;
			items.toolName.Add("first");
			items.toolPath.Add(Script("first", "touch " + temp + "/first-ran"));
			items.toolName.Add("second");
			items.toolPath.Add(Script("second", "touch " + temp + "/second-ran"));
			FileManager.saveToXml(items, settings);
			MainForm form = new MainForm(new string[0]);
			// The second menu item is the sender; only the second script may run, which proves the
			// index lookup.
			Click(form, "toolItem_Click", ((ToolStripMenuItem)Get(form, "toolsMenu")).DropDownItems[1]);
			// Process.Start does not wait for the script, hence WaitFor.
			Assert.True(WaitFor(() => File.Exists(Path.Combine(temp, "second-ran"))));
			Assert.False(File.Exists(Path.Combine(temp, "first-ran")));
			form.Dispose();
		}

		[Fact]
		public void QueuedJobLeavesAnH264FileThenTheAfterEncodeActionRuns()
		{
			string input = Path.Combine(temp, "in.y4m");
			string output = Path.Combine(temp, "out.mkv");
			using (FileStream y4m = File.Create(input)) {
				// W16 H16 with C420jpeg means 256 luma bytes plus two 64-byte chroma planes, so
				// each of the five frames below holds 384 bytes after its FRAME line, filled with
				// levels 0, 40, 80, 120 and 160.
				byte[] header = Encoding.ASCII.GetBytes("YUV4MPEG2 W16 H16 F25:1 Ip C420jpeg\n");
				y4m.Write(header, 0, header.Length);
				for (int i = 0; i < 5; i++) {
					y4m.Write(Encoding.ASCII.GetBytes("FRAME\n"), 0, 6);
					y4m.Write(Enumerable.Repeat((byte)(i * 40), 384).ToArray(), 0, 384);
				}
			}
			// A script named shutdown.exe in temp, first on PATH, appends the arguments it gets to
			// temp/shutdown.
			Script("shutdown.exe", "echo \"$@\" >> " + temp + "/shutdown");
			MainForm form = new MainForm(new string[] { input });
			Set(form, "outputBox", output);
			Set(form, "commandBox", "--preset ultrafast");
			((ComboBox)Get(form, "afterEncodeBox")).SelectedItem = "Shutdown";
			Click(form, "addQueueButton_Click");
			// Shown so that the form has a window handle, which SynchronizingObject needs to
			// deliver the Exited event.
			form.Show();
			// The box that offers to stop the shutdown is closed, which lets it go on.
			WhenModal(stop => stop.Close());
			Click(form, "startButton_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(temp, "shutdown"))));
			// V_MPEG4/ISO/AVC is the Matroska codec ID for H.264.
			Assert.Contains("V_MPEG4/ISO/AVC", File.ReadAllText(output));
			Assert.Empty(((ListBox)Get(form, "queueList")).Items);
			Assert.Equal("-s -t 120 -f -c Shutdown\n", File.ReadAllText(Path.Combine(temp, "shutdown")));
			form.Close();
		}

		[Fact]
		public void AddToQueueWithoutAnOutputAddsNoJob()
		{
			MainForm form = new MainForm(new string[] { "/videos/in.avs" });
			// The warning box is closed so the click returns.
			WhenModal(message => message.Close());
			Click(form, "addQueueButton_Click");
			Assert.Empty(((Queue)Get(form, "queue")).queue_com);
			Assert.Empty(((ListBox)Get(form, "queueList")).Items);
			form.Dispose();
		}

		[Fact]
		public void SavedQueueLoadsBackWholeInOrderWithEachCommand()
		{
			// The argument becomes the input of both jobs.
			MainForm form = new MainForm(new string[] { "/videos/in.avs" });
			Set(form, "commandBox", "--crf 20");
			Set(form, "outputBox", "/videos/a.mkv");
			Set(form, "zonesBox", "0,10,b=2");
			Set(form, "qpBox", "/videos/qp.txt");
			Set(form, "subBox", "/videos/a.srt");
			((CheckBox)Get(form, "tenBitCheck")).Checked = true;
			Click(form, "addQueueButton_Click");
			Set(form, "outputBox", "/videos/b.mkv");
			Set(form, "zonesBox", "");
			Set(form, "qpBox", "");
			Set(form, "subBox", "");
			((CheckBox)Get(form, "tenBitCheck")).Checked = false;
			Click(form, "addQueueButton_Click");
			// Saved while both jobs are queued; removing one and loading again proves the file
			// restores both, in order.
			Click(form, "saveQueueButton_Click");
			((ListBox)Get(form, "queueList")).SelectedIndex = 0;
			Click(form, "removeQueueButton_Click");
			Assert.Equal(new object[] { "b.mkv" }, ((ListBox)Get(form, "queueList")).Items.Cast<object>());
			Click(form, "loadQueueButton_Click");
			Queue queue = (Queue)Get(form, "queue");
			string x264 = Path.Combine(start, "tools", "x264");
			Assert.Equal(new object[] { "a.mkv", "b.mkv" }, queue.queue_name.ToArray());
			Assert.Equal(new object[] { "a.mkv", "b.mkv" }, ((ListBox)Get(form, "queueList")).Items.Cast<object>());
			// The first command shows the order zones, qpfile, sub, output, input; the empty boxes
			// of the second add nothing.
			Assert.Equal(new object[] {
				"\"" + x264 + "/x264_64_tMod-10bit-all.exe\" --crf 20 --zones 0,10,b=2 --qpfile \"/videos/qp.txt\" --sub \"/videos/a.srt\" --output \"/videos/a.mkv\" \"/videos/in.avs\"",
				"\"" + x264 + "/x264_64_tMod-8bit-all.exe\" --crf 20 --output \"/videos/b.mkv\" \"/videos/in.avs\"" }, queue.queue_com.ToArray());
			form.Dispose();
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void PatcherLeavesThePatchBothXdelta3BuildsAndTheScript(bool spaceInProgramPath)
		{
			// The program sits beside the tests, where the constructor has laid its tools, or in a
			// folder whose path has a space.
			string program = spaceInProgramPath ? Path.Combine(temp, "x264Gui install") : start;
			// The space checks that paths built from the program folder survive quoting.
			if (spaceInProgramPath)
			{
				Directory.CreateDirectory(program);
				Run("cp", "-r " + Path.Combine(stubs, "tools") + " \"" + program + "\"");
			}
			// Patcher keeps its paths in static fields, so the test sets them and calls
			// PatchCreation directly, without showing the form; this path ends in a slash.
			typeof(Patcher).GetField("xdelta3", Any).SetValue(null, Path.Combine(program, "tools", "xdelta3") + "/");
			string folder = Path.Combine(temp, "ep1");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(temp, "old.mkv"), string.Concat(Enumerable.Repeat("old video ", 500)));
			File.WriteAllText(Path.Combine(temp, "new.mkv"), string.Concat(Enumerable.Repeat("new video ", 500)));
			typeof(Patcher).GetField("oldFile", Any).SetValue(null, Path.Combine(temp, "old.mkv"));
			typeof(Patcher).GetField("newFile", Any).SetValue(null, Path.Combine(temp, "new.mkv"));
			typeof(Patcher).GetField("patchFolder", Any).SetValue(null, folder);
			typeof(Patcher).GetMethod("PatchCreation", Any).Invoke(null, null);
			string patch = Path.Combine(folder, "ep1.vcdiff");
			string back = Path.Combine(temp, "back.mkv");
			// PatchCreation may return before the patch is finished, so the test waits until it
			// exists and decoding it against old.mkv succeeds.
			Assert.True(WaitFor(() => File.Exists(patch) && Run("xdelta3", "-f -d -s " + temp + "/old.mkv " + patch + " " + back) == 0));
			Assert.Equal(File.ReadAllText(Path.Combine(temp, "new.mkv")), File.ReadAllText(back));
			Assert.True(File.Exists(Path.Combine(folder, "xdelta3_32b.exe")));
			Assert.True(File.Exists(Path.Combine(folder, "xdelta3_64b.exe")));
			Assert.Contains("set DIFF=ep1.vcdiff\nset OLD=old.mkv\nset NEW=new.mkv\n", File.ReadAllText(Path.Combine(folder, "ep1.bat")));
		}

		[Theory]
		[InlineData("1:0:0", "3095:0", "1:1:0", "3095:0", "false", 1)]
		[InlineData("1:0:0", "3095:0", "1:0:0", "3095:1", "false", 2)]
		[InlineData("1:0:0", "3095:0", "1:0:0", "3095:0", "false", 0)]
		[InlineData("1:0:0", "3095:0", "1:0:0", "3095:0", "true", 1)]
		[InlineData("1:2", "3095:0", "1:2:3", "3095:0", "false", 1)]
		[InlineData("1:9:0", "3095:0", "1:10:0", "3095:0", "false", 1)]
		public void CheckUpdatesComparesTheRemoteVersionsWithTheLocalOnes(string localGui, string localCodec, string remoteGui, string remoteCodec, string force, int answer)
		{
			// versions.xml is written to the current directory. The rows show parts compared as
			// numbers (1:9:0 is older than 1:10:0), a missing part older than a present one (1:2
			// before 1:2:3), force true giving 1 with equal versions, and a newer codec revision
			// giving 2.
			File.WriteAllText("versions.xml", "<root><local x264gui=\"" + localGui + "\" x264_codecs=\"" + localCodec + "\" /></root>");
			byte[] body = Encoding.UTF8.GetBytes("<root><remote x264gui=\"" + remoteGui + "\" x264_codecs=\"" + remoteCodec + "\" force=\"" + force + "\" /></root>");
			// Port 0 lets the system pick a free port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task.Run(() => {
				using (TcpClient client = listener.AcceptTcpClient()) {
					NetworkStream stream = client.GetStream();
					StreamReader request = new StreamReader(stream);
					// The request headers are read up to the blank line; the HTTP/1.0 answer then
					// ends when the connection closes.
					while (request.ReadLine() != "") { }
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
			});
			// Pointing the default proxy at the listener means that whatever URL Updater requests
			// is answered by the task above.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
			// A warning on an error path is closed, so the check answers -1 instead of waiting.
			using (WhenModal(warning => warning.Close()))
				Assert.Equal(answer, Updater.checkUpdates());
			listener.Stop();
		}
	}
}
