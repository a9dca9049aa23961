/*
 * Drives three of the main window's dialogs by setting their named controls and pressing their
 * buttons with PerformClick. It then checks what each dialog leaves behind: saved settings and a
 * started or stopped LogWriter, the Min and Max of an RPM interval, and the folder and file list
 * of an import dialog. Controls are looked up by their Name, so renaming one breaks these tests.
 * The logging and import tests change Settings.Default and an environment variable, which the
 * whole process shares.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _galreLin;
using _galreLin.Properties;
using _pelmeRio;
using _pelmeRio.Tune;
using Xunit;

namespace Tune.Tests
{
    /// <summary>
    /// The main window's dialogs, driven through their own controls.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Looks only among the form's direct children, by Name. A missing name yields null, and a
        /// control of another type throws InvalidCastException.
        /// </summary>
        private static T Find<T>(Form pForm, string pName) where T : Control
        {
            return (T)pForm.Controls[pName];
        }

        [Fact]
        public void LoggingDialogOKSavesTheSettingsAndStartsOrStopsTheLogger()
        {
            // CreateDirectory returns a DirectoryInfo, whose FullName is the absolute path the
            // dialog and the settings are compared with.
            string lDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string lPath = Path.Combine(lDirectory, "run.log");
            LogWriter lLogWriter = new LogWriter();
            using (LoggingDialog lDialog = new LoggingDialog(lLogWriter))
            {
                lDialog.Show();
                Find<CheckBox>(lDialog, "mChkLogEnabled").Checked = true;
                Find<TextBox>(lDialog, "mTxtLogDirectory").Text = lDirectory;
                Find<TextBox>(lDialog, "mTxtLogFilename").Text = "run.log";
                Find<CheckBox>(lDialog, "mChkClearFileStartup").Checked = true;
                Find<Button>(lDialog, "mBtOK").PerformClick();
            }
            // OK has started the logger: the file already holds the header, and this unstamped
            // line is appended at its end.
            lLogWriter.LogNoStampLine("first");
            // Reload discards in-memory values and reads the stored ones, so the asserts show that
            // OK saved the settings and did not just set them.
            Settings.Default.Reload();
            Assert.True(Settings.Default.logEnabled);
            Assert.Equal(lDirectory, Settings.Default.logDirectory);
            Assert.Equal("run.log", Settings.Default.logFilename);
            Assert.Contains("TimeStamp;CurveNr;RPM", File.ReadAllText(lPath));
            Assert.EndsWith("first" + System.Environment.NewLine, File.ReadAllText(lPath));

            using (LoggingDialog lDialog = new LoggingDialog(lLogWriter))
            {
                lDialog.Show();
                // A new dialog shows the directory saved by the previous one.
                Assert.Equal(lDirectory, Find<TextBox>(lDialog, "mTxtLogDirectory").Text);
                Find<CheckBox>(lDialog, "mChkLogEnabled").Checked = false;
                Find<Button>(lDialog, "mBtOK").PerformClick();
            }
            // With logging turned off, this line never reaches the file.
            lLogWriter.LogNoStampLine("second");
            Settings.Default.Reload();
            Assert.False(Settings.Default.logEnabled);
            Assert.DoesNotContain("second", File.ReadAllText(lPath));
            Directory.Delete(lDirectory, true);
        }

        [Fact]
        public void RPMIntervalDialogTakesOKOnlyWhileMinIsBelowMax()
        {
            using (RPMIntervalDialog lDialog = new RPMIntervalDialog())
            {
                // With equal min and max, OK leaves DialogResult at None, so the dialog stays
                // open.
                lDialog.SetInterval(3000, 3000);
                lDialog.Show();
                Button lOK = Find<Button>(lDialog, "mBtOK");
                lOK.PerformClick();
                Assert.Equal(DialogResult.None, lDialog.DialogResult);

                // Raising max to 5000 makes the interval valid, and OK returns both values.
                Find<NumericUpDown>(lDialog, "mNumMax").Value = 5000;
                lOK.PerformClick();
                Assert.Equal(DialogResult.OK, lDialog.DialogResult);
                Assert.Equal(3000, lDialog.Min);
                Assert.Equal(5000, lDialog.Max);
            }
        }

        [Fact]
        public void ImportDialogOpensOnTheHomeFolderWhereThereIsNoDesktopAndListsItsTimingFiles()
        {
            // Mono takes the Desktop from XDG_DESKTOP_DIR, here a folder that does not exist.
            System.Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            // An empty importDirectory leaves the dialog to choose its start folder itself.
            Settings.Default.importDirectory = "";
            string lHome = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
            try
            {
                using (ImportFromFileDialog lDialog = new ImportFromFileDialog(1, new CurveReaderWriter(null)))
                {
                    lDialog.Show();
                    // With no Desktop folder, the dialog falls back to the user profile.
                    Assert.Equal(lHome, lDialog.Controls.Find("lblImportDirectory", true).Single().Text);
                    // The expected files are those in home with a .xml, .123 or .torvolio
                    // extension in any letter case. Both sides are sorted by name, so the order of
                    // the list view is not checked.
                    Assert.Equal(new DirectoryInfo(lHome).GetFiles().Where(f => new[] { ".xml", ".123", ".torvolio" }.Contains(f.Extension.ToLower())).Select(f => f.Name).OrderBy(n => n),
                        ((ListView)lDialog.Controls.Find("_filesListView", true).Single()).Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n));

                    // Choose Folder answered with OK before a folder is picked keeps the folder.
                    Timer lTimer = new Timer { Interval = 100 };
                    lTimer.Tick += (pSender, pE) =>
                    {
                        // The folder browser is taken as any other open form that has an OK
                        // button; until it appears, the tick just returns.
                        Form lBrowser = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != lDialog && f.Controls.OfType<Button>().Any(b => b.Text == "OK"));
                        if (lBrowser == null)
                            return;
                        // Disposing the timer stops it, so OK is pressed only once.
                        lTimer.Dispose();
                        lBrowser.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    };
                    lTimer.Start();
                    ((Button)lDialog.Controls.Find("mChooseFolderButton", true).Single()).PerformClick();
                    Assert.Equal(lHome, lDialog.Controls.Find("lblImportDirectory", true).Single().Text);
                }
            }
            finally
            {
                // Clearing the variable in finally keeps it from reaching other tests in the same
                // process.
                System.Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
            }
        }
    }
}
