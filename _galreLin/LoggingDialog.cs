/*
 * Fills the controls from the four logging settings when the dialog is built; on OK writes them
 * back, saves them and switches the given logger to match. The Browse button replaces the
 * directory text with a picked folder. OK closes the dialog through its DialogResult, after
 * OnOKClick runs.
 */
using System;
using System.Windows.Forms;
using _galreLin.Properties;
using _pelmeRio;

namespace _galreLin
{
    /// <summary>
    /// Edits the logging settings. OK saves them and starts or stops the logger at once; Cancel
    /// changes nothing.
    /// </summary>
    public partial class LoggingDialog : Form
    {
        #region Fields

        /// <summary>
        /// Supplied by the caller; only OnOKClick uses it.
        /// </summary>
        private readonly LogWriter mLogWriter;

        #endregion

        #region Constructor

        public LoggingDialog(LogWriter pLogWriter)
        {
            // Must run first, because it creates the controls that the lines below fill in.
            InitializeComponent();
            mLogWriter = pLogWriter;
            mChkLogEnabled.Checked = Settings.Default.logEnabled;
            mTxtLogDirectory.Text = Settings.Default.logDirectory;
            mTxtLogFilename.Text = Settings.Default.logFilename;
            mChkClearFileStartup.Checked = Settings.Default.logClearFileStartup;
        }

        #endregion

        #region Events

        private void OnBrowseClick(object pSender, EventArgs pE)
        {
            using (FolderBrowserDialog lDialog = new FolderBrowserDialog())
            {
                // The picker opens at the typed directory; if it is cancelled, the box keeps its
                // text.
                lDialog.SelectedPath = mTxtLogDirectory.Text;
                if (lDialog.ShowDialog(this) == DialogResult.OK)
                    mTxtLogDirectory.Text = lDialog.SelectedPath;
            }
        }

        private void OnOKClick(object pSender, EventArgs pE)
        {
            Settings.Default.logEnabled = mChkLogEnabled.Checked;
            Settings.Default.logDirectory = mTxtLogDirectory.Text;
            Settings.Default.logFilename = mTxtLogFilename.Text;
            Settings.Default.logClearFileStartup = mChkClearFileStartup.Checked;
            // Saving comes before the logger call, so the settings are already stored even if
            // StartLogging throws.
            Settings.Default.Save();

            // Passes the controls' values, which are the same values just saved.
            if (mChkLogEnabled.Checked)
                mLogWriter.StartLogging(mTxtLogDirectory.Text, mTxtLogFilename.Text,
                                        mChkClearFileStartup.Checked);
            else
                mLogWriter.StopLogging();
        }

        #endregion
    }
}
