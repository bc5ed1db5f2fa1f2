/*
 * Wraps the Windows Forms open, save and folder-browser dialogs in static helpers that each build
 * a new dialog, show it modally and return the chosen path as a string. No state is kept between
 * calls, so where a method takes a start folder the caller must pass it in each time. Every helper
 * returns an empty string unless the user confirms with OK, so callers tell a cancel from a pick
 * by checking for empty. The open dialogs choose existing files, the save dialogs choose where to
 * write, and the folder helpers return a directory.
 */
using System.Windows.Forms;

namespace x264Gui
{
    static class IOSelector
    {
        /// <summary>
        /// Shows a modal open dialog starting in defaultdirectory. The filter string alternates
        /// label and pattern, so it offers two choices: the supported types first as the default,
        /// then every file. FileName is returned only on OK.
        /// </summary>
        public static string openInputFileDialog(string defaultdirectory)
        {
            string tempname = "";

            OpenFileDialog inputFileDialog = new OpenFileDialog();
            inputFileDialog.InitialDirectory = defaultdirectory;
            inputFileDialog.Title = "Select the Input file";
            inputFileDialog.Filter = "Supported files| *.avs; *.mkv; *.mp4; *.avi; *.flv|All files| *.*";

            if (inputFileDialog.ShowDialog() == DialogResult.OK)
                tempname = inputFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// Save dialog for the encode target. Each label|pattern pair becomes one entry in the type
        /// list, four here with Matroska first. Because the dialog adds the selected extension by
        /// default, typing clip with Matroska selected returns a name ending in .mkv.
        /// </summary>
        public static string openOutputFileDialog(string defaultdirectory)
        {
            string tempname = "";

            SaveFileDialog outputFileDialog = new SaveFileDialog();
            outputFileDialog.InitialDirectory = defaultdirectory;
            outputFileDialog.Title = "Select the Output file";
            outputFileDialog.Filter = "Matroska| *.mkv|Mp4| *.mp4|Flash Video| *.flv|Raw bytestream| *.x264";
            // Both checks are off, so a name in a folder that does not exist yet is accepted. The
            // caller receives the path as typed.
            outputFileDialog.CheckFileExists = false;
            outputFileDialog.CheckPathExists = false;
            if (outputFileDialog.ShowDialog() == DialogResult.OK)
                tempname = outputFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// Picks the path for the stats log. Like the output dialog, it accepts new files and
        /// folders and returns an empty string on cancel.
        /// </summary>
        public static string openStatsFileDialog(string defaultdirectory)
        {
            string tempname = "";

            SaveFileDialog statsFileDialog = new SaveFileDialog();
            statsFileDialog.InitialDirectory = defaultdirectory;
            statsFileDialog.Title = "Select the Stats file";
            statsFileDialog.Filter = "Stats file| *.log";
            statsFileDialog.CheckFileExists = false;
            statsFileDialog.CheckPathExists = false;
            if (statsFileDialog.ShowDialog() == DialogResult.OK)
                tempname = statsFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// Audio picker. The second filter entry lets any file be chosen when its extension is not
        /// listed.
        /// </summary>
        public static string openAudioFileDialog(string defaultdirectory)
        {
            string tempname = "";

            OpenFileDialog audioFileDialog = new OpenFileDialog();
            audioFileDialog.InitialDirectory = defaultdirectory;
            audioFileDialog.Title = "Select the Audio file";
            audioFileDialog.Filter = "Audio files|*.mp3; *.aac; *.flac; *.ogg; *.ac3; *.wav; *.mka; *m4a|All files| *.*";

            if (audioFileDialog.ShowDialog() == DialogResult.OK)
                tempname = audioFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// No Filter is set, so every file in the folder is listed.
        /// </summary>
        public static string openQPFileDialog(string defaultdirectory)
        {
            string tempname = "";

            OpenFileDialog qpFileDialog = new OpenFileDialog();
            qpFileDialog.InitialDirectory = defaultdirectory;
            qpFileDialog.Title = "Select the QP file";

            if (qpFileDialog.ShowDialog() == DialogResult.OK)
                tempname = qpFileDialog.FileName;

            return tempname;
        }
		
		/// <summary>
		/// Same shape as the QP picker: there is no filter, and it returns an empty string unless
		/// the user confirms with OK.
		/// </summary>
		public static string opensubFileDialog(string defaultdirectory)
        {
            string tempname = "";

            OpenFileDialog subFileDialog = new OpenFileDialog();
            subFileDialog.InitialDirectory = defaultdirectory;
            subFileDialog.Title = "Select the sub file";

            if (subFileDialog.ShowDialog() == DialogResult.OK)
                tempname = subFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// Text files are offered first, with all files as the fallback choice.
        /// </summary>
        public static string openTimecodeFileDialog(string defaultdirectory)
        {
            string tempname = "";

            OpenFileDialog timecodeFileDialog = new OpenFileDialog();
            timecodeFileDialog.InitialDirectory = defaultdirectory;
            timecodeFileDialog.Title = "Select the timecode file";
            timecodeFileDialog.Filter = "Txt| *.txt|All files| *.*";

            if (timecodeFileDialog.ShowDialog() == DialogResult.OK)
                tempname = timecodeFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// Takes no start folder, so the dialog opens wherever the system chooses. Executables are
        /// listed first.
        /// </summary>
        public static string openSelectFileDialog()
        {
            string tempname = "";

            OpenFileDialog selectFileDialog = new OpenFileDialog();
            selectFileDialog.Title = "Select the file";
            selectFileDialog.Filter = "Programs| *.exe|All files| *.*";
            if (selectFileDialog.ShowDialog() == DialogResult.OK) 
                tempname = selectFileDialog.FileName;

            return tempname;
        }

        /// <summary>
        /// Returns SelectedPath rather than FileName. No description or start folder is set.
        /// </summary>
        public static string openSelectFolderDialog()
        {
            string tempname = "";

            FolderBrowserDialog selectFolderDialog = new FolderBrowserDialog();
            if (selectFolderDialog.ShowDialog() == DialogResult.OK)
                tempname = selectFolderDialog.SelectedPath;

            return tempname;
        }

        /// <summary>
        /// Pairs with patcher_selectNEW, which uses the same filter but a different title.
        /// </summary>
        public static string patcher_selectOLD()
        {
            string tempname = "";

            OpenFileDialog patcher_oldSelect = new OpenFileDialog();
            patcher_oldSelect.Title = "Select the original file";
            patcher_oldSelect.Filter = "Supported files| *.mkv; *.mp4; *.avi|All files| *.*";
            if (patcher_oldSelect.ShowDialog() == DialogResult.OK)
                tempname = patcher_oldSelect.FileName;

            return tempname;
        }

        public static string patcher_selectNEW()
        {
            string tempname = "";

            OpenFileDialog patcher_newSelect = new OpenFileDialog();
            patcher_newSelect.Filter = "Supported files| *.mkv; *.mp4; *.avi|All files| *.*";
            patcher_newSelect.Title = "Select the new (proper) file";
            if (patcher_newSelect.ShowDialog() == DialogResult.OK)
                tempname = patcher_newSelect.FileName;

            return tempname;
        }

        /// <summary>
        /// The folder picker shows a description as its prompt and returns an empty string on
        /// cancel, like the other helpers.
        /// </summary>
        public static string patcher_selectPatchFolder()
        {
            string tempname = "";

            FolderBrowserDialog patcher_selectPatchFolder = new FolderBrowserDialog();
            patcher_selectPatchFolder.Description = "Select the patch folder";
            if (patcher_selectPatchFolder.ShowDialog() == DialogResult.OK)
                tempname = patcher_selectPatchFolder.SelectedPath;

            return tempname;
        }

    }
}
