/*
 * Runs the main window that talks to a USB serial ignition device: it streams live readings to a
 * dashboard panel and reads, stores, imports and exports ignition timing curves. Once the window
 * is shown, discovery starts; a discovered device with a matching description is connected, and a
 * 250 ms watchdog timer starts. While text arrives, OnDataReceived splits it into tokens for the
 * dashboard. When the text stops for 2000 ms, the watchdog asks the device for its settings and
 * then enables settings and import. Curve reads and stores unhook OnDataReceived, so the device's
 * reply is not parsed as dashboard data. Completion, failure, timeout or disconnect hooks it back
 * on, and device callbacks are moved to the UI thread with BeginInvoke.
 */
#region using

using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Collections.Generic;
using System.Windows.Forms;
using _cynoza;
using _123Connection;
using _lanbeTo;
using _pelmeRio;
using _pelmeRio.Tune;

using FullScreenMode;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Timer = System.Timers.Timer;

#endregion

namespace _galreLin
{
    public class TuneWindow : Form
    {
        /// <summary>
        /// Created only when the driver version check returns -1; kept in a field so its
        /// DialogResult and DoNotShowAgain can be read after ShowDialog returns.
        /// </summary>
        private _lanbeTo.DetectDriverInstallationDialog mDetectDriverInstallationDialog;
        
        /// <summary>
        /// Shared by every window instance. It is created in the static constructor, started by the
        /// instance constructor when logging is enabled, and handed to LoggingDialog.
        /// </summary>
        public static _pelmeRio.LogWriter TuneLogger;

        /// <summary>
        /// Every device operation goes through this one connection: discovery, connect, disconnect,
        /// writes and the data, connect and error events. The curve reader/writer and the debug
        /// form get the same instance.
        /// </summary>
        private readonly DeviceConnection _deviceConnection;
        /// <summary>
        /// Holds the characters received since the last accepted separator. Because it survives
        /// between OnDataReceived calls, a token split across two chunks, such as "12" then "00 ",
        /// is joined into "1200".
        /// </summary>
        private string _currentData = "";
        /// <summary>
        /// Reads settings from the device and raises SettingsReadEvent or SettingsReadFailureEvent.
        /// After a success, its Version and NrCylinders fields supply the version text.
        /// </summary>
        private readonly TuneSettings _tuneSettings = new TuneSettings();

        /// <summary>
        /// Built over the same connection. Its read events are subscribed only for the length of
        /// one read, in OnCurvesPanelReadIgnitionTimingEvent.
        /// </summary>
        private readonly CurveReaderWriter _curveReaderWriter;

        private readonly FullScreen _fullScreen;
        private System.Windows.Forms.Screen _screen;
        /// <summary>
        /// Null when no device is connected; set in OnDeviceConnected and cleared in
        /// OnDeviceDisconnected. It decides whether discovery connects, whether keys and files are
        /// sent, and whether closing waits for a disconnect.
        /// </summary>
        private Device _connectedDevice;
        private int mNrDeviceInterference;

        /// <summary>
        /// Static and overwritten per discovered device: 38400 for one description and 19200 for
        /// the others. The static constructor starts it at 19200.
        /// </summary>
        private static int _baudRate;
        private const byte _latency = 16;

        private TuneWindowSettings _windowSettings;
        /// <summary>
        /// A new timer is created on each normal connect and disposed on disconnect. Its Elapsed
        /// handler runs on a thread-pool thread.
        /// </summary>
        private Timer _checkNoDataReceivedTimer;
        /// <summary>
        /// Polls the window size every 200 ms. Its handler runs on a thread-pool thread, which is
        /// why ResizeDashboard marshals with BeginInvoke.
        /// </summary>
        private readonly Timer _resizeTimer;
        /// <summary>
        /// The size the resize timer last acted on. A different Size on the next tick triggers one
        /// ResizeDashboard call.
        /// </summary>
        private Size _lastSize;
        /// <summary>
        /// Milliseconds without any received chunk after which the watchdog treats the engine as
        /// stopped.
        /// </summary>
        private const int _noDataTimeOut = 2000;

        /// <summary>
        /// Set when closing while a device is connected. OnDeviceDisconnected then calls
        /// Application.Exit once the disconnect has been handled.
        /// </summary>
        private bool _exitRequested;
        /// <summary>
        /// Read by the watchdog together with _settingsRead and _readingSettings; while set, the
        /// watchdog starts no new settings read.
        /// </summary>
        private bool _failureReadingSettings;
        /// <summary>
        /// True after a successful settings read. While true, the watchdog does not read the
        /// settings again; disconnect and ClearSettings reset it.
        /// </summary>
        private bool _settingsRead;
        /// <summary>
        /// True from building a store file until the send finishes, times out or the device
        /// disconnects. While true, OnDataReceived is unhooked and AcceptImportFile refuses.
        /// </summary>
        private bool _storingCurves;
        /// <summary>
        /// Declared with the other read-state flags but not set or read anywhere in this code.
        /// </summary>
        private bool _waitForStartReadingSettings;
        /// <summary>
        /// True while a settings read is in progress. OnDataReceived then only updates the
        /// timestamp, so the settings reply is not parsed as dashboard tokens.
        /// </summary>
        private bool _readingSettings;
        /// <summary>
        /// Mirrors the last value passed to EnableSettings. OnDataReceived clears it when a full
        /// token arrives, and the watchdog sets it again after silence.
        /// </summary>
        private bool _enableSettings;
        /// <summary>
        /// While true, discovery connects even though a device is recorded, the next connect only
        /// records the device, and the disconnect and watchdog handling is skipped.
        /// </summary>
        private bool _deviceIOError;

        /// <summary>
        /// These three hold the geometry to restore when leaving fullscreen. Closing while in
        /// fullscreen also saves them instead of the fullscreen bounds.
        /// </summary>
        private Size _lastSizeBeforeFullscreen;
        private Point _lastLocationBeforeFullscreen;
        private FormWindowState _lastWindowStateBeforeFullscreen;

        /// <summary>
        /// Written from the data callback on each chunk and read by the watchdog on a pool thread.
        /// </summary>
        private DateTime _lastTimeDataReceived;

        /// <summary>
        /// Receives key events from the window. It is either the dashboard or the curves panel and
        /// changes together with the control in mDockPanel.
        /// </summary>
        private BasePanel _activePanel;

        private readonly TuneDashboardPanel _dashboardPanel = new TuneDashboardPanel();
        private readonly TuneCurvesPanel _curvesPanel = new TuneCurvesPanel();

        private bool _showingDebugPanel;
        /// <summary>
        /// Only valid while _showingDebugPanel is true. Ctrl+F3 creates it and OnDebugPanelClosed
        /// releases it.
        /// </summary>
        private DebugForm _debugPanel;

        /// <summary>
        /// Sends a text file to the connected device and reports finished or timeout through
        /// events. Both outcomes are handled on the UI thread.
        /// </summary>
        private readonly TextFileSender _textFileSender = new TextFileSender();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip mMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem mFileMenu;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem meterUnitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mMetricMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mImperialMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullscreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tuningToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableTuningToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem advanceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem retardToolStripMenuItem;
        private System.Windows.Forms.Panel mDockPanel;
        private System.Windows.Forms.ToolStripMenuItem releaseNotesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _importFromFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _exportToFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mCheckForUpdateMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mSetRPMIntervalMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mEnableRPMStopwatch;
        private _lanbeTo.CloseButton2 mBtClose;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem mLoggingMenuItem;
        
        public TuneWindow()
        {
            InitializeComponent();

            try
            {
                // Reload followed by reading one setting makes a corrupt user config fail here,
                // inside the try, instead of at a later settings access.
                Properties.Settings.Default.Reload();
                // need to use one setting to check if loading will throw an exception
                if (Properties.Settings.Default.metricOrImperial)
                {
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The ConfigurationException may be the exception thrown or its inner
                    // exception. Its Filename is the user config file; deleting it lets the second
                    // Reload fall back to default settings.
                    string filename = (ex.InnerException as ConfigurationException ?? ex as ConfigurationException).Filename;
                    MessageBox.Show(
                        "123\\Tune has detected that your user settings file has become corrupted. This may be due to a crash or improper exiting of the program. 123\\Tune must reset your user settings in order to continue.\n\nClick OK to reset your user settings and continue.",
                        "User settings corrupted", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    File.Delete(filename);
                    Properties.Settings.Default.Reload();
                }
                catch (Exception ex2)
                {
                }
            }
            
            // The fullscreen helper is bound to this form. FullScreen(bool), the key handlers and
            // closing query IsFullScreen on it.
            _fullScreen = new FullScreen(this);

            KeyUp += OnTuneWindowKeyUp;

            // Drag and drop accepts a single file as an import; both handlers check
            // AcceptImportFile first.
            AllowDrop = true;
            DragEnter += OnDragEnter;
            DragDrop += OnDragDrop;

            // Window settings load before the units menu and panels read them.
            // ShowMetricOrImperialMenu writes the unit choice back into this object.
            _windowSettings = TuneWindowSettings.Load();
            ShowMetricOrImperialMenu(_windowSettings.MetricOrImperial);

            // The panels swap through these events, and the curves panel's store and read requests
            // are routed to the device.
            _dashboardPanel.ShowCurvesPressedEvent += OnShowCurvesPressed;
            _curvesPanel.ShowDashboardPressedEvent += OnShowIgnitionTiming;
            _curvesPanel.StoreIgnitionTimingEvent += OnCurvesPanelStoreCurveEvent;
            _curvesPanel.ReadIgnitionTimingEvent += OnCurvesPanelReadIgnitionTimingEvent;

            // The dashboard starts as the only panel in mDockPanel. The show-curves and
            // show-dashboard handlers swap it for the curves panel.
            mDockPanel.Controls.Add(_dashboardPanel);

            _textFileSender.FinishedSendingTextFileEvent += OnFinishedSendingTextFileEvent;
            _textFileSender.SendTextFileEvent += OnSendTextFileEvent;
            _textFileSender.TimeoutSendingTextFileEvent += OnTimeoutSendingTextFileEvent;

            DetectScreenSize();

            // SetModel runs after ResetModel, so the curves panel receives the model the dashboard
            // holds after the reset.
            _dashboardPanel.ResetModel();
            _dashboardPanel.WindowSettings = _windowSettings;
            _curvesPanel.WindowSettings = _windowSettings;

            _curvesPanel.SetModel(_dashboardPanel.Model);
            // Settings and tuning start disabled. Connection, the watchdog and live data switch
            // them later.
            EnableSettings(false);
            EnableTuning(false);

            // Only devices of the type given to SetFilterDevices are reported. Each handler below
            // re-invokes itself on the UI thread when raised elsewhere.
            _deviceConnection = new _landeVel.FtdiDeviceConnection();
            _deviceConnection.SetFilterDevices(new DeviceType[] {DeviceType.OpenPort});
            _deviceConnection.DataReceivedEvent += OnDataReceived;
            _deviceConnection.DeviceConnectedEvent += OnDeviceConnected;
            _deviceConnection.DeviceDisconnectedEvent += OnDeviceDisconnected;
            _deviceConnection.DeviceDiscoveredEvent += OnDeviceDiscovered;
            _deviceConnection.DeviceUnpluggedEvent += OnDeviceUnplugged;
            _deviceConnection.DeviceErrorEvent += OnDeviceError;

            // The curve reader/writer shares this connection, which is why reads unhook
            // OnDataReceived while they run.
            _curveReaderWriter = new CurveReaderWriter(_deviceConnection);

            _tuneSettings.SettingsReadEvent += OnSettingsRead;
            _tuneSettings.SettingsReadFailureEvent += OnSettingsReadFailure;

            Text = DeviceName + " - version " + Version;

            // Width 0 means no stored geometry. The default is two thirds of the working area wide
            // and four fifths high, centred horizontally and an eighth down; for example, a
            // 1920x1040 working area gives 1280x832 at (320,130).
            if (_windowSettings.WindowSize.Width == 0)
            {
                Rectangle workingArea = Screen.FromControl(this).WorkingArea;
                _windowSettings.WindowSize = new Size((2*workingArea.Width)/3, (4*workingArea.Height)/5);
                _windowSettings.WindowLocation = new Point(workingArea.Width/2 - _windowSettings.WindowSize.Width/2, workingArea.Height/8);
            }
            
            Size = _windowSettings.WindowSize;
            Location = _windowSettings.WindowLocation;
            WindowState = _windowSettings.WindowState;

            // The restore geometry starts as the stored geometry. FullScreen(true) just below then
            // records the same values, because Size, Location and WindowState were just set from
            // them.
            _lastSizeBeforeFullscreen = _windowSettings.WindowSize;
            _lastLocationBeforeFullscreen = _windowSettings.WindowLocation;
            _lastWindowStateBeforeFullscreen = _windowSettings.WindowState;
            
            // Starting _lastSize at the stored size keeps the first resize-timer tick from
            // resizing again when nothing changed.
            _lastSize = _windowSettings.WindowSize;

            FullScreen(_windowSettings.Fullscreen);

            ResizeDashboard(Size);

            // Logging starts only when enabled in user settings. UpdateConnectionLog writes only
            // to an open debug panel, so this line goes nowhere at startup.
            if (Properties.Settings.Default.logEnabled)
            {
                TuneLogger.StartLogging(Properties.Settings.Default.logDirectory, Properties.Settings.Default.logFilename, Properties.Settings.Default.logClearFileStartup);
                UpdateConnectionLog("Running 123\\Tune version " + Version);
            }

            // The RPM stopwatch flag and its min/max range come from user settings. The menu check
            // mark is kept in step with the dashboard.
            _dashboardPanel.EnableRPMTiming(Properties.Settings.Default.enableRPMTiming);
            mEnableRPMStopwatch.Checked = Properties.Settings.Default.enableRPMTiming;

            _dashboardPanel.SetMinMaxRPMStopWatch(Properties.Settings.Default.minRPMTiming, Properties.Settings.Default.maxRPMTiming);
            
            
            _resizeTimer = new Timer();
            _resizeTimer.Interval = 200;
            _resizeTimer.Elapsed += ResizeTimerElapsed;
            _resizeTimer.Start();

            // The dashboard starts active, matching the control added to mDockPanel above.
            _activePanel = _dashboardPanel;
            _dashboardPanel.Showing = true;

            // Export stays disabled until a timing has been read from the device or imported from
            // a file.
            _exportToFileMenuItem.Enabled = false;

            _dashboardPanel.Location = new Point(Size.Width / 2 - _dashboardPanel.Width / 2, 0);

            BringToFront();
            
            // try open file from commandline
            string[] commandLineArgs = System.Environment.GetCommandLineArgs();
            // Exactly one argument after the program path is treated as a file to import.
            // ImportFile still refuses it while live data or an operation is in progress.
            if (commandLineArgs.Length == 2)
            {
                if (File.Exists(commandLineArgs[1]))
                {
                    ImportFile(commandLineArgs[1]);
                }
            }
        }

        /// <summary>
        /// Effect is left at its default unless import is allowed and exactly one file is dragged,
        /// so other drags show the no-drop cursor.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (!AcceptImportFile)
            {
                return;
            }

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // we only accept only a single file drop
                if (((string[])e.Data.GetData(DataFormats.FileDrop)).Length == 1)
                {
                    e.Effect = DragDropEffects.All;
                }
            }
        }

        /// <summary>
        /// The checks are repeated on drop because the import state can change between DragEnter
        /// and DragDrop.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (!AcceptImportFile)
            {
                return;
            }

            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            // we only accept only a single file drop
            if (files.Length != 1)
            {
                return;
            }

            ImportFile(files[0]);
        }

        /// <summary>
        /// Runs once before any instance exists, so TuneLogger is available to the instance
        /// constructor.
        /// </summary>
        static TuneWindow()
        {
            TuneLogger = new _pelmeRio.LogWriter();
            _baudRate = 19200;
            DeviceName = "123\\Tune";
        }

        /// <summary>
        /// The base handler runs first, then two messages are added. WM_SHOWME from NativeMethods
        /// brings this window forward. A maximize command stores the current size and location as
        /// the restore target with state Normal, so leaving fullscreen after a maximize returns to
        /// the un-maximized window.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == NativeMethods.WM_SHOWME)
            {
                ShowMe();
            }
            if (m.Msg == NativeMethods.WM_SYSCOMMAND)
            {
                if (m.WParam == new IntPtr(NativeMethods.SC_MAXIMIZE))
                {
                    _lastSizeBeforeFullscreen = Size;
                    _lastLocationBeforeFullscreen = Location;
                    _lastWindowStateBeforeFullscreen = FormWindowState.Normal;
                }
            }
        }

        private void ShowMe()
        {
            // A minimized window is restored first, because raising a minimized window would not
            // make it visible.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }

            // get our current "TopMost" value (ours will always be false though)
            bool top = TopMost;

            // make our form jump to the top of everything
            TopMost = true;

            // set it back to whatever it was
            TopMost = top;
        }

        /// <summary>
        /// Unhooking lets the closed form be released; the next Ctrl+F3 creates a new one.
        /// </summary>
        private void OnDebugPanelClosed(object sender, FormClosedEventArgs e)
        {
            _debugPanel.FormClosed -= OnDebugPanelClosed;
            _showingDebugPanel = false;
        }

        public static string Version
        {
            get
            {
                AssemblyName thisAssemblyName = Assembly.GetExecutingAssembly().GetName();
                return thisAssemblyName.Version.Major + "." + thisAssemblyName.Version.Minor + "." + thisAssemblyName.Version.Build;
            }
        }

        public static string DeviceName { get; set; }

        #region DebugFunctionality

        /// <summary>
        /// Text is dropped, not buffered, when no debug panel is open.
        /// </summary>
        private void UpdateConnectionLog(string pText)
        {
            if (_showingDebugPanel)
            {
                _debugPanel.AppendConnectionText(pText);
            }
        }

        private void OnDeviceDebugMessageEvent(string pMessage)
        {
            UpdateConnectionLog(pMessage);
        }
        #endregion

        #region Curves

        private delegate void IgnitionTimingInvoker(IgnitionTiming pIgnitionTiming);

        /// <summary>
        /// Live parsing is unhooked so the curve reply is not split into dashboard tokens. The two
        /// result events are subscribed for this one read, and both result handlers undo all three
        /// subscriptions.
        /// </summary>
        private void OnCurvesPanelReadIgnitionTimingEvent(int pId)
        {
            _deviceConnection.DataReceivedEvent -= OnDataReceived;
            _curveReaderWriter.IgnitionTimingReadEvent += OnIgnitionTimingReadEvent;
            _curveReaderWriter.IgnitionTimingReadingFailedEvent += OnIgnitionTimingReadingFailedEvent;

            _curveReaderWriter.ReadCurve(pId);
        }

        /// <summary>
        /// Restores live parsing and drops the read subscriptions on the UI thread.
        /// OnDeviceDisconnected also calls it directly after cancelling a read.
        /// </summary>
        private void OnIgnitionTimingReadingFailedEvent()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(OnIgnitionTimingReadingFailedEvent));
                return;
            }
            _deviceConnection.DataReceivedEvent += OnDataReceived;

            _curveReaderWriter.IgnitionTimingReadEvent -= OnIgnitionTimingReadEvent;
            _curveReaderWriter.IgnitionTimingReadingFailedEvent -= OnIgnitionTimingReadingFailedEvent;
            _curvesPanel.RetrievingCurve = false;
        }

        /// <summary>
        /// Performs the same cleanup as a failure, then shows the timing. Description is cleared
        /// because a timing read from the device carries no file description, and export becomes
        /// possible.
        /// </summary>
        private void OnIgnitionTimingReadEvent(IgnitionTiming pIgnitionTiming)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new IgnitionTimingInvoker(OnIgnitionTimingReadEvent), new object[] {pIgnitionTiming});
                return;
            }

            _deviceConnection.DataReceivedEvent += OnDataReceived;
            _curveReaderWriter.IgnitionTimingReadEvent -= OnIgnitionTimingReadEvent;
            _curveReaderWriter.IgnitionTimingReadingFailedEvent -= OnIgnitionTimingReadingFailedEvent;

            _curvesPanel.Description = null;

            _curvesPanel.DisplayIgnitionTiming(pIgnitionTiming);
            _exportToFileMenuItem.Enabled = true;
        }

        /// <summary>
        /// Converts a timing into the device's text format and sends it as a file. The format is an
        /// MA line and a VA line with 4-digit zero-padded values, then one line per point, with a
        /// blank line after each curve. For example, curve id 1 with an advance point of 2500 rpm
        /// at 12.5 degrees gives "&lt;1;2500;12.5&gt;", and a vacuum point of 40 at 5 degrees gives
        /// "&lt;1;P040;05.0&gt;".
        /// </summary>
        private void OnCurvesPanelStoreCurveEvent(IgnitionTiming pIgnitionTiming)
        {
            // Setting the flag before unhooking makes AcceptImportFile refuse imports for the
            // whole send.
            _storingCurves = true;
            _deviceConnection.DataReceivedEvent -= OnDataReceived;

            StringBuilder text = new StringBuilder();

            text.AppendLine("MA" + pIgnitionTiming.Id + "=" + pIgnitionTiming.MaxRPM.ToString().PadLeft(4, '0'));
            text.AppendLine("VA" + pIgnitionTiming.Id + "=" + pIgnitionTiming.StartVacuumRPM.ToString().PadLeft(4, '0'));

            List<Curve> curves = new List<Curve>();
            curves.Add(pIgnitionTiming.AdvanceCurve);
            curves.Add(pIgnitionTiming.VacuumCurve);

            foreach (Curve curve in curves)
            {
                for (int i = 0; i < curve.Points.Count; i++)
                {
                    CurvePoint point = curve.Points[i];
                    string rpm = "";
                    string degrees = "";
                    int id = pIgnitionTiming.Id;

                    if (curve.Type == CurveType.Advance)
                    {
                        // Advance points use the RPM padded to 4 digits; vacuum points use the
                        // vacuum value padded to 3 digits and prefixed with P.
                        rpm = point.RPM.ToString().PadLeft(4, '0');
                    }
                    if (curve.Type == CurveType.Vacuum)
                    {
                        rpm = point.Vacuum.ToString().PadLeft(3, '0');
                        rpm = "P" + rpm;
                    }

                    // The degree field has no sign, so a negative value is written as its
                    // magnitude; for example, -3.0 is written "03.0".
                    double value = point.Degrees < 0 ? -point.Degrees : point.Degrees;
                    degrees = string.Format(CultureInfo.InvariantCulture, "{0:00.0}", value);

                    // Any value equal to zero, including a negative zero, is written as the fixed
                    // text "00.0".
                    if (value == 0)
                    {
                        degrees = "00.0";
                    }

                    text.AppendLine("<" + id + ";" + rpm + ";" + degrees + ">");
                }
                // The blank line separates the advance block from the vacuum block.
                text.AppendLine("");
            }
            string data = text.ToString();
            // The same temp file name is reused and overwritten by each store.
            string tempFilename = Path.GetTempPath() + "\\123TUNEtemp.txt";
            File.WriteAllText(tempFilename, data);
            FileInfo fileInfo = new FileInfo(tempFilename);

            // The file goes through the same path as other file sends, which sends only while a
            // device is connected.
            OnSendTextFileEvent(fileInfo);
        }

        /// <summary>
        /// Without a connected device nothing is sent and no finished or timeout event follows.
        /// </summary>
        private void OnSendTextFileEvent(FileInfo pFile)
        {
            if (_connectedDevice != null)
            {
                _textFileSender.Send(pFile, pFile.Name, _connectedDevice);
            }
        }

        private delegate void FileInvoker(FileInfo pFile);

        /// <summary>
        /// Acts only when the send was a curve store started here. It restores live parsing,
        /// re-enables import and reports success to the panel.
        /// </summary>
        private void OnFinishedSendingTextFileEvent(FileInfo fileInfo)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FileInvoker(OnFinishedSendingTextFileEvent), new object[] { fileInfo });
                return;
            }

            if (_storingCurves)
            {
                _deviceConnection.DataReceivedEvent += OnDataReceived;
                _storingCurves = false;
                _importFromFileMenuItem.Enabled = true;

                _curvesPanel.FinishedStoringIgnitionTiming(true);
            }
        }

        /// <summary>
        /// Performs the same cleanup as a finished send but reports failure to the panel.
        /// </summary>
        private void OnTimeoutSendingTextFileEvent(FileInfo file)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FileInvoker(OnTimeoutSendingTextFileEvent), new object[] { file });
                return;
            }

            if (_storingCurves)
            {
                _deviceConnection.DataReceivedEvent += OnDataReceived;
                _storingCurves = false;
                _importFromFileMenuItem.Enabled = true;

                _curvesPanel.FinishedStoringIgnitionTiming(false);
            }
        }
        #endregion

        #region DeviceCallbacks
        private delegate void DeviceErrorInvoker(_123Connection.Device pDevice, string pMessage);

        /// <summary>
        /// The error box is shown on the UI thread and blocks it until dismissed.
        /// </summary>
        private void OnDeviceError(Device device, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceErrorInvoker(OnDeviceError), new object[] {device, message});
                return;
            }


            UpdateConnectionLog("Device error : " + device.SerialNumber);
            MessageBox.Show(message, "Device Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private delegate void DeviceInvoker(Device pDevice);

        /// <summary>
        /// Only devices whose description matches one of the listed names are connected, a
        /// "123\TUNE2" description at 38400 baud and the others at 19200.
        /// </summary>
        private void OnDeviceDiscovered(Device device)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceDiscovered), new object[] {device});
                return;
            }

            UpdateConnectionLog("Device discovered : " + device.SerialNumber);

            if (device.Description == "GALRELIN" || device.Description == "123 TUNE" || device.Description == "123\\TUNE" || device.Description == "123\\TUNE2")
            {
                _baudRate = device.Description == "123\\TUNE2" ? 38400 : 19200;

                // A matching device is connected only when none is recorded or the I/O-error flag
                // is set, so a second matching device found while connected is not connected.
                if (_deviceIOError || _connectedDevice == null)
                {
                    _deviceConnection.Connect(device, _baudRate, _latency, true);
                }
            }
        }

        /// <summary>
        /// Tears down only when the disconnected device is the recorded one. Steps: stop the
        /// watchdog, reset readings, clear the settings flags, end an interrupted read or store,
        /// reset both panels and menus, forget the device, then restart discovery.
        /// </summary>
        private void OnDeviceDisconnected(Device device)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceDisconnected), new object[] {device});
                return;
            }

            UpdateConnectionLog("TuneWindow : Device disconnected : ");
            
            if (!_deviceIOError)
            {
                if (device == _connectedDevice)
                {
                    // Unhooking before Dispose keeps later ticks from reaching
                    // CheckNoDataReceived.
                    _checkNoDataReceivedTimer.Elapsed -= CheckNoDataReceived;
                    _checkNoDataReceivedTimer.Dispose();
 
                    _dashboardPanel.ResetModel();
                    _dashboardPanel.StopTiming();

                    _failureReadingSettings = false;
                    _readingSettings = false;
                    _settingsRead = false;
                    // A read or store the unplug cut off ends here, and live data is parsed again.
                    if (_curvesPanel.RetrievingCurve)
                    {
                        _curveReaderWriter.CancelReading();
                        OnIgnitionTimingReadingFailedEvent();
                    }
                    if (_storingCurves)
                    {
                        _deviceConnection.DataReceivedEvent += OnDataReceived;
                        _storingCurves = false;
                    }
                    
                    _dashboardPanel.Disconnect();
                    _curvesPanel.Disconnect();
                    // The panel drops its timing, so there is nothing left to export.
                    _exportToFileMenuItem.Enabled = false;

                    EnableSettings(false);
                    EnableTuning(false);
                    _connectedDevice = null;

                    ClearSettings();
                    EnableImportMenu(true);

                    // Discovery restarts so the same or another device can be connected again.
                    StartDiscovering();
                }
            }


            // Checked even when no teardown happened, so a close request finishes once the
            // disconnect it asked for arrives.
            if (_exitRequested)
            {
                Application.Exit();
            }
        }

        private delegate void DriverInstalledInvoker();


        /// <summary>
        /// Only logs; the teardown for a lost device is done in OnDeviceDisconnected.
        /// </summary>
        private void OnDeviceUnplugged(_123Connection.Device device)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceUnplugged), new object[] {device});
                return;
            }
            UpdateConnectionLog("TuneWindow : Device unplugged : " + device.SerialNumber);
        }

        /// <summary>
        /// After an I/O error, a reconnect only records the device and clears the flag, keeping the
        /// existing watchdog and panel state. Otherwise the panels connect and a fresh 250 ms
        /// watchdog starts.
        /// </summary>
        private void OnDeviceConnected(Device pDevice)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceConnected), new object[] {pDevice});
                return;
            }

            UpdateConnectionLog("Device connected : " + pDevice.SerialNumber);

            if (_deviceIOError)
            {
                _deviceIOError = false;
                _connectedDevice = pDevice;
                return;
            }

            _dashboardPanel.Connect();
            _curvesPanel.Connect();

            _connectedDevice = pDevice;
            // Resetting the timestamp gives the device 2000 ms to start sending before the
            // watchdog treats it as silent and reads settings.
            _lastTimeDataReceived = DateTime.Now;

            _checkNoDataReceivedTimer = new Timer();
            _checkNoDataReceivedTimer.Interval = 250;
            _checkNoDataReceivedTimer.Elapsed += CheckNoDataReceived;
            _checkNoDataReceivedTimer.Start();

            // Settings and tuning stay off; the watchdog or live data decides what to enable.
            EnableSettings(false);
            EnableTuning(false);
        }
        #endregion

        /// <summary>
        /// Clearing _settingsRead makes the next silent watchdog tick read the settings again.
        /// </summary>
        private void ClearSettings()
        {
            _settingsRead = false;
            
            _dashboardPanel.SetVersion("");
            _curvesPanel.SetVersion("");
        }

        private delegate void BoolInvoker(bool pBool);
     
        /// <summary>
        /// Only records the flag, on the UI thread. The watchdog and OnDataReceived read it; no
        /// control is changed here.
        /// </summary>
        private void EnableSettings(bool enable)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableSettings), new object[] { enable });
                return;
            }
            _enableSettings = enable;
        }

        /// <summary>
        /// The three Tuning menu items that send single characters follow live data: OnDataReceived
        /// enables them and the watchdog disables them.
        /// </summary>
        private void EnableTuning(bool enable)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableTuning), new object[] { enable });
                return;
            }

            enableTuningToolStripMenuItem.Enabled = enable;
            advanceToolStripMenuItem.Enabled = enable;
            retardToolStripMenuItem.Enabled = enable;
        }

        private delegate void TimerInvoker(object sender, ElapsedEventArgs e);

        /// <summary>
        /// Runs every 250 ms on a pool thread, so silence is noticed between 2000 and 2250 ms after
        /// the last chunk. Each silent tick resets readings and disables tuning. If no settings
        /// have been read and no read is running, a read starts. Otherwise settings and import are
        /// enabled once, while _enableSettings is false.
        /// </summary>
        private void CheckNoDataReceived(object sender, ElapsedEventArgs args)
        {
            if (DateTime.Now.Subtract(_lastTimeDataReceived).TotalMilliseconds > _noDataTimeOut)
            {
                if (!_deviceIOError)
                {
                    _dashboardPanel.ResetModel();
                    _dashboardPanel.StopTiming();
                    _curvesPanel.EngineRunning = false;

                    EnableTuning(false);

                    if (!_settingsRead && !_failureReadingSettings && !_readingSettings)
                    {
                        UpdateConnectionLog("CheckNoDataReceived: Detected no data received and no settings yet retrieved: get settings");
                        EnableImportMenu(false);
                        ReadSettings();
                    }
                    else
                    {
                        if (!_enableSettings)
                        {
                            UpdateConnectionLog("CheckNoDataReceived: enable settings");
                            EnableSettings(true);
                            EnableImportMenu(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a device. Setting _readingSettings before the request makes
        /// OnDataReceived ignore the reply text.
        /// </summary>
        private void ReadSettings()
        {
            if (_connectedDevice != null)
            {
                UpdateConnectionLog("Start reading settings");

                _readingSettings = true;
                _curvesPanel.ReadingSettings = true;
                EnableSettings(false);
                _tuneSettings.ReadSettings(_deviceConnection, _connectedDevice);
            }
        }

        private delegate void SettingsReadInvoker(Device pDevice, TuneSettings pSettings);

        /// <summary>
        /// The version text is built from the _tuneSettings fields, not from pSettings, which is
        /// only logged. For example, version "3.2" with 4 cylinders shows "3.2-4".
        /// </summary>
        private void OnSettingsRead(Device pDevice, EngineSettings pSettings)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SettingsReadInvoker(OnSettingsRead), new object[] { pDevice, pSettings});
                return;
            }

            UpdateConnectionLog("Settings read successfully: " + pSettings.Version);

            _readingSettings = false;
            _curvesPanel.ReadingSettings = false;
            _failureReadingSettings = false;
            _settingsRead = true;

            _dashboardPanel.SetVersion(_tuneSettings.Version + "-" + _tuneSettings.NrCylinders);
            _curvesPanel.SetVersion(_tuneSettings.Version + "-" + _tuneSettings.NrCylinders);
            
            EnableSettings(true);
            EnableImportMenu(true);
        }

        /// <summary>
        /// Leaves _settingsRead and _readingSettings false with _failureReadingSettings unchanged,
        /// so the next silent watchdog tick starts another read.
        /// </summary>
        private void OnSettingsReadFailure(Device pDevice, EngineSettings pSettings)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SettingsReadInvoker(OnSettingsReadFailure), new object[] { pDevice, pSettings });
                return;
            }

            UpdateConnectionLog("Failure retrieving settings");

            _readingSettings = false;
            _curvesPanel.ReadingSettings = false;
            _settingsRead = false;
            EnableImportMenu(true);
            EnableSettings(true);
        }

        /// <summary>
        /// Swaps the panel in mDockPanel and sets both tab buttons to index 1, so whichever panel
        /// is shown has its curves tab selected.
        /// </summary>
        private void OnShowCurvesPressed()
        {
            _activePanel = _curvesPanel;
            _curvesPanel.Showing = true;
            _dashboardPanel.Showing = false;

            mDockPanel.Controls.Remove(_dashboardPanel);
            mDockPanel.Controls.Add(_curvesPanel);

            _curvesPanel.PanelsTabButton.SelectedTabIndex = 1;
            _dashboardPanel.PanelsTabButton.SelectedTabIndex = 1;
            
            _curvesPanel.Invalidate();
            _curvesPanel.Focus();
        }

        /// <summary>
        /// The reverse swap, with both tab buttons set to index 0.
        /// </summary>
        private void OnShowIgnitionTiming()
        {
            _activePanel = _dashboardPanel;
            _curvesPanel.Showing = false;
            _dashboardPanel.Showing = true;

            mDockPanel.Controls.Remove(_curvesPanel);
            mDockPanel.Controls.Add(_dashboardPanel);

            _curvesPanel.PanelsTabButton.SelectedTabIndex = 0;
            _dashboardPanel.PanelsTabButton.SelectedTabIndex = 0;
            _dashboardPanel.Focus();
        }

        private void EnableImportMenu(bool enable)
        {
            // can be called from secondary threads.
            if(InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableImportMenu), new object[] { enable });
                return;
            }
            _importFromFileMenuItem.Enabled = enable;
        }

        /// <summary>
        /// Runs on the thread that raises DataReceivedEvent. The timestamp is updated even during a
        /// settings read, which keeps the watchdog from treating that time as silence.
        /// </summary>
        private void OnDataReceived(byte[] data)
        {
            string text = Encoding.ASCII.GetString(data);
            _lastTimeDataReceived = DateTime.Now;

            if (!_readingSettings)
            {
                // Import is disabled while live data flows. AcceptImportFile refuses for the same
                // reason once EngineRunning is set just below.
                if (_importFromFileMenuItem.Enabled)
                {
                    EnableImportMenu(false);
                }

                if (!_curvesPanel.EngineRunning)
                {
                    _curvesPanel.EngineRunning = true;
                }

                // Called for each chunk; it is marshalled to the UI thread when raised elsewhere.
                EnableTuning(true);

                if (_showingDebugPanel)
                {
                    _debugPanel.AppendText(text);
                }

                foreach (char ch in text)
                {
                    switch (ch)
                    {
                        case (char) 0x07:
                            {
                                // A bell character is echoed to the console as a bell, not added
                                // to the token.
                                Console.WriteLine ("\a");
                                break;
                            }
                        case (char) 0x08:
                            // ignore backspace
                            break;
                        case (char) 0x0c:
                            // ignore form feed
                            break;
                        case (char) 0x0d:
                        case ' ':
                            // A carriage return or space ends a token only when at least 3
                            // characters are pending. A shorter token keeps the separator and
                            // keeps growing; for example, "ab " stays pending as "ab ", while
                            // "1200 " sends "1200".
                            if (_currentData.Length >= 3)
                            {
                                // The first complete token after a silence disables settings
                                // again.
                                if (_enableSettings)
                                {
                                    EnableSettings(false);
                                }
                                _dashboardPanel.ProcessData(_currentData);
                                _currentData = "";

                                // Only a carriage return, not a space, marks the end of a reading
                                // for the log.
                                if (ch == (char) 0x0d && Properties.Settings.Default.logEnabled)
                                {
                                    _dashboardPanel.LogDataUpdate();
                                }
                            }
                            else
                            {
                                _currentData += ch;
                            }
                            break;
                        default:
                            _currentData += ch;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Treating every key as an input key stops WinForms from using arrows and Tab for focus
        /// navigation before the key handlers see them.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        private void OnFullscreenMenuItemClick(object sender, EventArgs args)
        {
            FullScreen(!_fullScreen.IsFullScreen());
        }

        /// <summary>
        /// Geometry is captured before entering fullscreen and restored after leaving it, in the
        /// order size, location, state. The menu is hidden and the close button appears on hover
        /// only in fullscreen, and the panels are fitted to the new dock panel size.
        /// </summary>
        private void FullScreen(bool fullScreen)
        {
            if (fullScreen)
            {
                _lastSizeBeforeFullscreen = Size;
                _lastLocationBeforeFullscreen = Location;
                _lastWindowStateBeforeFullscreen = WindowState;
            }

            _fullScreen.ShowFullScreen(fullScreen);

            if (!fullScreen)
            {
                mMenuStrip.Visible = true;

                Size = _lastSizeBeforeFullscreen;
                Location = _lastLocationBeforeFullscreen;
                WindowState = _lastWindowStateBeforeFullscreen;

                ResizeDashboard(mDockPanel.Size);
            }

            if (fullScreen)
            {
                mMenuStrip.Visible = false;
                ResizeDashboard(mDockPanel.Size);
            }

            mBtClose.ShowWhenMouseOver = fullScreen;
            BringToFront();
        }

        private void OnTuneWindowKeyPress(object sender, KeyPressEventArgs args)
        {

        }

        /// <summary>
        /// Key releases go only to the active panel.
        /// </summary>
        private void OnTuneWindowKeyUp(object sender, KeyEventArgs args)
        {
            _activePanel.OnKeyUpEvent(args);
        }

        /// <summary>
        /// Escape only leaves fullscreen; Alt+Enter and F11 toggle it. F8 toggles the stopwatch and
        /// saves the setting immediately, and Ctrl+F3 opens a single debug form. Every key is then
        /// passed to the active panel.
        /// </summary>
        private void OnTuneWindowKeyDown(object sender, KeyEventArgs args)
        {
            if (args.KeyCode == Keys.Escape && _fullScreen.IsFullScreen())
            {
                FullScreen(false);
            }
            else if ((args.Alt && args.KeyCode == Keys.Return) || (args.KeyCode == Keys.F11))
            {
                FullScreen(!_fullScreen.IsFullScreen());
            }

            if (args.KeyCode == Keys.F8)
            {
                mEnableRPMStopwatch.Checked = !mEnableRPMStopwatch.Checked;
                Properties.Settings.Default.enableRPMTiming = mEnableRPMStopwatch.Checked;
                Properties.Settings.Default.Save();
                _dashboardPanel.EnableRPMTiming(Properties.Settings.Default.enableRPMTiming);
            }

            if (args.Control && args.KeyCode == Keys.F3)
            {
                if (!_showingDebugPanel)
                {
                    _debugPanel = new DebugForm(_deviceConnection) ;
                    _debugPanel.FormClosed += OnDebugPanelClosed;
                    _debugPanel.Show();
                    _showingDebugPanel = true;
                }
                else
                {
                    _debugPanel.BringToFront();
                }
            }

            _activePanel.OnKeyDownEvent(args, args.Shift);

            // Letter keys A-Z and digit keys the dashboard panel leaves unhandled are sent to the
            // device as single lowercase characters. KeyValue gives the uppercase key code, hence
            // ToLower.
            // These are the same characters the Tuning menu commands send.
            if (_activePanel == _dashboardPanel && !args.Handled)
            {
                if (_connectedDevice != null)
                {
                    // For example, pressing A gives KeyValue 65, 'A', and sends "a"; the top-row 5
                    // key gives '5' and sends "5".
                    char c = (char) args.KeyValue;
                    if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                    {
                        string text = (((char) args.KeyValue).ToString()).ToLower();
                        _deviceConnection.Write(text);
                    }
                }
            }
        }

        /// <summary>
        /// Arrow keys are sent to the active panel here and consumed by returning true, so they
        /// never reach the KeyDown handler. Shift is read from the modifier bits of keyData.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool shift = ((keyData & Keys.Shift) != 0);
            KeyEventArgs args = new KeyEventArgs(keyData);

            if (args.KeyCode == Keys.Right || args.KeyCode == Keys.Up || args.KeyCode == Keys.Left ||
                args.KeyCode == Keys.Down)
            {
                _activePanel.OnKeyDownEvent(args, shift);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private delegate void ClosingInvoker(object pSender, FormClosingEventArgs pArgs);

        /// <summary>
        /// Saves window geometry, stops the resize timer and exits. Quit and the close button call
        /// it directly with null arguments. With a device connected, the exit is deferred until
        /// OnDeviceDisconnected sees _exitRequested.
        /// </summary>
        private void OnTuneWindowFormClosing(object pSender, FormClosingEventArgs pE)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClosingInvoker(OnTuneWindowFormClosing), new object[]{pSender, pE});
                return;
            }

            _deviceConnection.StopDiscovering();

            if (_fullScreen.IsFullScreen())
            {
                // In fullscreen, the geometry from before fullscreen is saved, so the next start
                // restores a normal window.
                _windowSettings.WindowSize = _lastSizeBeforeFullscreen;
                _windowSettings.WindowLocation = _lastLocationBeforeFullscreen;
                _windowSettings.WindowState = _lastWindowStateBeforeFullscreen;
            }
            else
            {
                _windowSettings.WindowSize = Size;
                _windowSettings.WindowLocation = Location;

                // Minimized is saved as Normal so the next start does not open minimized; any
                // other state is saved as Maximized.
                if (WindowState == FormWindowState.Minimized || WindowState == FormWindowState.Normal)
                {
                    _windowSettings.WindowState = FormWindowState.Normal;
                }
                else
                {
                    _windowSettings.WindowState = FormWindowState.Maximized;
                }
            }

            _windowSettings.Fullscreen = _fullScreen.IsFullScreen();

            // Settings are written by the parser and then saved by the settings object, in this
            // order.
            TuneWindowSettingsParser.WriteSettings(_windowSettings);
            _windowSettings.Save();

            if (_resizeTimer != null)
            {
                _resizeTimer.Elapsed -= ResizeTimerElapsed;
                _resizeTimer.Stop();
            }

            if (_connectedDevice != null)
            {
                _exitRequested = true;
                _deviceConnection.Disconnect(_connectedDevice, false, null);
            }
            else
            {
                Application.Exit();
            }
        }

        private void OnTuneWindowLocationChanged(object pSender, EventArgs pE)
        {
        }

        private void DetectScreenSize()
        {
            _screen = Screen.FromPoint(Location);
        }

        private delegate void ResizeInvoker(Size pSize);

        /// <summary>
        /// Fits an 800x600 (4:3) area into mDockPanel, keeping its shape and centring it. For
        /// example, a 1600x800 dock panel is wider than 4:3, so the factor is 800/600 and the
        /// panels become 1067x800 at (266,0). Both panels get the same size and location, so
        /// swapping them does not move the view.
        /// </summary>
        private void ResizeDashboard(Size pSize)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ResizeInvoker(ResizeDashboard), new object[]{pSize});
                return;
            }

            float scaleRatio = 4.0f / 3.0f;
            Size newSize = mDockPanel.Size;

            float scaleFactor = 1.0f;
            if ((float)mDockPanel.Width / (float)mDockPanel.Height  > scaleRatio)
            {
                scaleFactor = mDockPanel.Height / 600.0f;
            }
            if ((float)mDockPanel.Width / (float)mDockPanel.Height <= scaleRatio)
            {
                scaleFactor = mDockPanel.Width / 800.0f;
            }

            newSize = new Size((int)Math.Round(scaleFactor * 800), (int)Math.Round(scaleFactor * 600));
            int px = (mDockPanel.Width - newSize.Width) / 2;
            int py = (mDockPanel.Height - newSize.Height) / 2;
            Point newPoint= new Point(px, py);
            _dashboardPanel.Resize(newSize);
            _curvesPanel.Resize(newSize);
            _dashboardPanel.Location = newPoint;
            _curvesPanel.Location = newPoint;
        }

        /// <summary>
        /// Reads Size from a pool thread and compares it with the last size handled. Only a change
        /// causes a resize, which ResizeDashboard moves to the UI thread.
        /// </summary>
        void ResizeTimerElapsed(object pSender, ElapsedEventArgs pE)
        {
            if (_lastSize != Size)
            {
                _lastSize = Size;
                ResizeDashboard(_lastSize);
            }
        }

        private void quitToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            // Quitting goes through the closing handler so geometry is saved and a connected
            // device is disconnected before exit.
            OnTuneWindowFormClosing(null, null);
        }

        private void OnMetricMenuItemClick(object pSender, EventArgs pE)
        {
            ShowMetricOrImperialMenu(false);
        }

        private void OnImperialMenuItemClick(object pSender, EventArgs pE)
        {
            ShowMetricOrImperialMenu(true);
        }

        /// <summary>
        /// false selects metric and true selects imperial, as the two click handlers pass. The
        /// choice is stored in window settings, which are saved on close.
        /// </summary>
        private void ShowMetricOrImperialMenu(bool pMetricOrImperial)
        {
            _windowSettings.MetricOrImperial = pMetricOrImperial;
            mImperialMenuItem.Checked = pMetricOrImperial;
            mMetricMenuItem.Checked = !pMetricOrImperial;
            _dashboardPanel.ShowMetricOrImperial(pMetricOrImperial);
            _curvesPanel.ShowMetricOrImperial(pMetricOrImperial);
        }

        /// <summary>
        /// Sends the same single-character commands that unhandled letter keys on the dashboard
        /// send.
        /// </summary>
        private void enableTuningToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            if (_deviceConnection != null)
            {
                _deviceConnection.Write("t");
            }
        }

        private void advanceToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            if (_deviceConnection != null)
            {
                _deviceConnection.Write("a");
            }
        }

        private void retardToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            if (_deviceConnection != null)
            {
                _deviceConnection.Write("r");
            }
        }

        private void releaseNotesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the file by relative name through the shell, so it is looked up relative to
            // the current working directory.
            Process.Start("ReleaseNotes.txt");
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutWindow aboutWindow = new AboutWindow();
            aboutWindow.SetVersion(Version);
            aboutWindow.Show(this);
        }

        private void OnImportFromFileMenuItemClick(object sender, EventArgs e)
        {
            // The dialog gets the active curve id and the curve reader/writer, the same inputs
            // ImportFile passes to the XML conversion.
            ImportFromFileDialog importDialog = new ImportFromFileDialog(_curvesPanel.ActiveCurveId, _curveReaderWriter);
            
            if (importDialog.ShowDialog() == DialogResult.OK)
            {
                ImportFile(importDialog.FileName);
            }
        }

        /// <summary>
        /// Refused while the engine is sending live data, a store is in progress or settings are
        /// being read, any of which could replace the displayed timing mid-operation.
        /// </summary>
        public bool AcceptImportFile
        {
            get
            {
                if (_curvesPanel.EngineRunning || _storingCurves || _readingSettings)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns silently when the file is missing or import is refused. An unreadable XML file
        /// only logs. A readable one is converted into the active curve slot, shown on the curves
        /// panel, and its description is kept for a later export.
        /// </summary>
        public void ImportFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            if (!AcceptImportFile)
            {
                return;
            }

            var xmlImportExport = new XMLImportExport("xsd.TuneXML.xsd");
            Tune tune = xmlImportExport.ReadXmlFile(path);

            if (tune == null)
            {
                UpdateConnectionLog("Error loading XML file");
                return;
            }

            IgnitionTiming ignition = xmlImportExport.ConvertTuneToIgnitionTiming(_curveReaderWriter, _curvesPanel.ActiveCurveId, tune);

            if (this._activePanel != _curvesPanel)
            {
                OnShowCurvesPressed();
            }

            _curvesPanel.Description = tune.Description;
            _curvesPanel.DisplayIgnitionTiming(ignition);

            _exportToFileMenuItem.Enabled = true;
        }

        /// <summary>
        /// Builds a description, from the panel's or from the last-used values, and always stamps
        /// DateModified with the current time. Cancelling either dialog leaves the panel and the
        /// saved values unchanged. After a file is chosen, the description is stored, the last-used
        /// values are saved and the timing is written as XML.
        /// </summary>
        private void OnExportToFileMenuItemClick(object sender, EventArgs e)
        {
            Description desc = _curvesPanel.Description;

            if (desc == null)
            {
                desc = new Description();
                desc.Author = Properties.Settings.Default.lastUsedAuthor;
                desc.Brand = Properties.Settings.Default.lastUsedBrand;
                desc.Model = Properties.Settings.Default.lastUsedModel;
                desc.Engine = Properties.Settings.Default.lastUsedEngine;
                desc.Comments = Properties.Settings.Default.lastUsedComments;
                desc.DateModified = DateTime.Now;
            }

            desc.DateModified = DateTime.Now;

            CarDescriptionDialog descriptionDialog = new CarDescriptionDialog();
            descriptionDialog.SetDescription(desc);
            if (descriptionDialog.ShowDialog() == DialogResult.OK)
            {
                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.Filter = "galreLin File (*.123)|*.123";
                saveFile.InitialDirectory = Properties.Settings.Default.importDirectory;
                saveFile.FileName = Properties.Settings.Default.lastUsedExportFile;
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    _curvesPanel.Description = descriptionDialog.GetDescription();

                    Properties.Settings.Default.lastUsedAuthor = _curvesPanel.Description.Author;
                    Properties.Settings.Default.lastUsedBrand = _curvesPanel.Description.Brand;
                    Properties.Settings.Default.lastUsedModel = _curvesPanel.Description.Model;
                    Properties.Settings.Default.lastUsedEngine = _curvesPanel.Description.Engine;
                    Properties.Settings.Default.lastUsedComments = _curvesPanel.Description.Comments;

                    FileInfo fileInfo = new FileInfo(saveFile.FileName);
                    Properties.Settings.Default.lastUsedExportFile = fileInfo.Name;

                    Properties.Settings.Default.Save();

                    string filename = saveFile.FileName;
                    IgnitionTiming ignitionTiming = _curvesPanel.IgnitionTiming;

                    Tune tune = new Tune();
                    tune.Description = descriptionDialog.GetDescription();
                    AdvanceCurve advanceCurveData = new AdvanceCurve();
                    tune.IgnitionCurves = new IgnitionCurves();
                    tune.IgnitionCurves.AdvanceCurve = advanceCurveData;
                    advanceCurveData.MaxRPM = ignitionTiming.MaxRPM;
                    var points = new List<AdvancePoint>();
                    for (int i = 0; i < ignitionTiming.AdvanceCurve.Points.Count; i++)
                    {
                        CurvePoint point = ignitionTiming.AdvanceCurve.Points[i];
                        AdvancePoint advancePoint = new AdvancePoint();
                        // RPM is cast to int, and degrees are cut to one decimal with Truncate
                        // instead of rounded.
                        advancePoint.RPM = (int)point.RPM;
                        advancePoint.AdvanceDegrees = Truncate((float)point.Degrees, 1);
                        points.Add(advancePoint);
                    }
                    advanceCurveData.AdvancePoint = points.ToArray();

                    VacuumCurve vacuumCurveData = new VacuumCurve();
                    tune.IgnitionCurves.VacuumCurve = vacuumCurveData;

                    // StartMAP is filled from StartVacuumRPM as is, with no conversion.
                    vacuumCurveData.StartMAP = ignitionTiming.StartVacuumRPM;
                    var vacuumPoints = new List<VacuumPoint>();
                    for (int i = 0; i < ignitionTiming.VacuumCurve.Points.Count; i++)
                    {
                        CurvePoint point = ignitionTiming.VacuumCurve.Points[i];
                        VacuumPoint vacPoint = new VacuumPoint();
                        // The vacuum value is cast to int and written as kP.
                        vacPoint.kP = (int) point.Vacuum;
                        vacPoint.VacuumDegrees = Truncate((float) point.Degrees, 1);
                        vacuumPoints.Add(vacPoint);
                    }
                    vacuumCurveData.VacuumPoint = vacuumPoints.ToArray();

                    var xmlImportExport = new XMLImportExport("xsd.TuneXML.xsd");

                    xmlImportExport.WriteXmlFile(filename, tune);
                }

            }
        }

        /// <summary>
        /// Cuts toward zero instead of rounding. With one digit, 12.57 gives 12.5 and -3.46 gives
        /// -3.4. The value is cut in decimal as it is shown, so 4.1f (4.0999999) stays 4.1.
        /// </summary>
        private static float Truncate(float value, int digits)
        {
            // The multiplier and value are converted to decimal before truncating; for example,
            // digits 1 gives 10, and 12.57 becomes 125.7, then 125, then 12.5.
            decimal mult = (decimal)Math.Pow(10.0, digits);
            decimal result = Math.Truncate(mult * (decimal)value) / mult;
            return (float) result;
        }

        private void OnCheckForUpdateMenuItemClick(object sender, EventArgs e)
        {
            // Passes the version URL from user settings and the current version string to the
            // update check.
            CheckForUpdates.CheckNewerAvailable(this, Properties.Settings.Default.versionUrl, Version);
        }

        private void OnExportToPDFMenuItemClick(object sender, EventArgs e)
        {
            _curvesPanel.PrintToPdf();
        }

        private void OnLoggingMenuItemClick(object sender, EventArgs e)
        {
            // The dialog receives the shared static logger, so changes made there apply to the
            // logging started in the constructor.
            LoggingDialog loggingDialog = new LoggingDialog(TuneLogger);
            loggingDialog.ShowDialog();
        }

        /// <summary>
        /// New min and max values are applied to the dashboard and saved only on OK; cancelling
        /// changes nothing.
        /// </summary>
        private void OnSetRPMIntervalMenuItemClick(object sender, EventArgs e)
        {
            RPMIntervalDialog rpmIntervalDialog = new RPMIntervalDialog();
            rpmIntervalDialog.SetInterval(Properties.Settings.Default.minRPMTiming, Properties.Settings.Default.maxRPMTiming);
            if (rpmIntervalDialog.ShowDialog() == DialogResult.OK)
            {
                Properties.Settings.Default.minRPMTiming = rpmIntervalDialog.Min;
                Properties.Settings.Default.maxRPMTiming = rpmIntervalDialog.Max;
                _dashboardPanel.SetMinMaxRPMStopWatch(Properties.Settings.Default.minRPMTiming, Properties.Settings.Default.maxRPMTiming);
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Follows the same steps as the F8 key handler: flip the check mark, save the setting,
        /// apply it to the dashboard.
        /// </summary>
        private void OnEnableRPMStopwatchClick(object sender, EventArgs e)
        {
            mEnableRPMStopwatch.Checked = !mEnableRPMStopwatch.Checked;
            Properties.Settings.Default.enableRPMTiming = mEnableRPMStopwatch.Checked;
            Properties.Settings.Default.Save();
            _dashboardPanel.EnableRPMTiming(Properties.Settings.Default.enableRPMTiming);
        }

        private void OnBtCloseClick(object sender, EventArgs e)
        {
            // ShowWhenMouseOver is true only in fullscreen, because FullScreen(bool) sets it, so
            // outside fullscreen the button does nothing.
            if (mBtClose.ShowWhenMouseOver)
            {
                OnTuneWindowFormClosing(null, null);
            }
        }


        private void OnTuneWindowShown(object sender, EventArgs e)
        {
            // Discovery starts only after the window is shown, so a driver dialog opened from here
            // appears over it.
            StartDiscovering();
        }

        private void StartDiscovering()
        {
            // A driver version of -1 routes to the driver dialog instead of starting discovery
            // directly.
            if (_deviceConnection.GetDriverVersion() == -1)
            {
                ShowDeviceInstallationDialogDoWork();
                return;
            }
            _deviceConnection.StartDiscovering(false, false);
        }

        private void ShowDeviceInstallationDialogDoWork()
        {
            // With detection disabled, the method returns before the dialog and before discovery
            // starts.
            if (Properties.Settings.Default.disableUsbDriverDetection)
            {
                return;
            }

            mDetectDriverInstallationDialog = new DetectDriverInstallationDialog();
            mDetectDriverInstallationDialog.BringToFront();
            mDetectDriverInstallationDialog.TopMost = true;
            mDetectDriverInstallationDialog.ShowDialog();
            
            // Cancel takes the closing path. OK saves the don't-show-again choice and starts
            // discovery. Any other result does neither.
            if (mDetectDriverInstallationDialog.DialogResult == DialogResult.Cancel)
            {
                OnFormClosing(null);
                return;
            }
            if (mDetectDriverInstallationDialog.DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.disableUsbDriverDetection = mDetectDriverInstallationDialog.DoNotShowAgain;
                Properties.Settings.Default.Save();

                _deviceConnection.StartDiscovering(false, false);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TuneWindow));
            this.mMenuStrip = new System.Windows.Forms.MenuStrip();
            this.mFileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._importFromFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._exportToFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mLoggingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.meterUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mMetricMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mImperialMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullscreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tuningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableTuningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.retardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mEnableRPMStopwatch = new System.Windows.Forms.ToolStripMenuItem();
            this.mSetRPMIntervalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.releaseNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCheckForUpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mDockPanel = new System.Windows.Forms.Panel();
            this.mBtClose = new _lanbeTo.CloseButton2();
            this.mMenuStrip.SuspendLayout();
            this.mDockPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mMenuStrip
            // 
            this.mMenuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.mMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mFileMenu,
            this.settingsToolStripMenuItem,
            this.tuningToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.mMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mMenuStrip.Name = "mMenuStrip";
            this.mMenuStrip.Padding = new System.Windows.Forms.Padding(12, 4, 0, 4);
            this.mMenuStrip.Size = new System.Drawing.Size(2016, 46);
            this.mMenuStrip.TabIndex = 2;
            this.mMenuStrip.Text = "menuStrip1";
            // 
            // mFileMenu
            // 
            this.mFileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._importFromFileMenuItem,
            this._exportToFileMenuItem,
            this.toolStripSeparator3,
            this.mLoggingMenuItem,
            this.toolStripSeparator2,
            this.quitToolStripMenuItem});
            this.mFileMenu.Name = "mFileMenu";
            this.mFileMenu.Size = new System.Drawing.Size(64, 38);
            this.mFileMenu.Text = "File";
            // 
            // _importFromFileMenuItem
            // 
            this._importFromFileMenuItem.Name = "_importFromFileMenuItem";
            this._importFromFileMenuItem.Size = new System.Drawing.Size(292, 38);
            this._importFromFileMenuItem.Text = "Import from File";
            this._importFromFileMenuItem.Click += new System.EventHandler(this.OnImportFromFileMenuItemClick);
            // 
            // _exportToFileMenuItem
            // 
            this._exportToFileMenuItem.Name = "_exportToFileMenuItem";
            this._exportToFileMenuItem.Size = new System.Drawing.Size(292, 38);
            this._exportToFileMenuItem.Text = "Export to File";
            this._exportToFileMenuItem.Click += new System.EventHandler(this.OnExportToFileMenuItemClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(289, 6);
            // 
            // mLoggingMenuItem
            // 
            this.mLoggingMenuItem.Name = "mLoggingMenuItem";
            this.mLoggingMenuItem.Size = new System.Drawing.Size(292, 38);
            this.mLoggingMenuItem.Text = "Logging Options";
            this.mLoggingMenuItem.Click += new System.EventHandler(this.OnLoggingMenuItemClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(289, 6);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(292, 38);
            this.quitToolStripMenuItem.Text = "Exit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.meterUnitsToolStripMenuItem,
            this.fullscreenToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(78, 38);
            this.settingsToolStripMenuItem.Text = "View";
            // 
            // meterUnitsToolStripMenuItem
            // 
            this.meterUnitsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mMetricMenuItem,
            this.mImperialMenuItem});
            this.meterUnitsToolStripMenuItem.Name = "meterUnitsToolStripMenuItem";
            this.meterUnitsToolStripMenuItem.Size = new System.Drawing.Size(274, 38);
            this.meterUnitsToolStripMenuItem.Text = "Meter units";
            // 
            // mMetricMenuItem
            // 
            this.mMetricMenuItem.Checked = true;
            this.mMetricMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mMetricMenuItem.Name = "mMetricMenuItem";
            this.mMetricMenuItem.Size = new System.Drawing.Size(200, 38);
            this.mMetricMenuItem.Text = "Metric";
            this.mMetricMenuItem.Click += new System.EventHandler(this.OnMetricMenuItemClick);
            // 
            // mImperialMenuItem
            // 
            this.mImperialMenuItem.Name = "mImperialMenuItem";
            this.mImperialMenuItem.Size = new System.Drawing.Size(200, 38);
            this.mImperialMenuItem.Text = "Imperial";
            this.mImperialMenuItem.Click += new System.EventHandler(this.OnImperialMenuItemClick);
            // 
            // fullscreenToolStripMenuItem
            // 
            this.fullscreenToolStripMenuItem.Name = "fullscreenToolStripMenuItem";
            this.fullscreenToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.fullscreenToolStripMenuItem.Size = new System.Drawing.Size(274, 38);
            this.fullscreenToolStripMenuItem.Text = "Fullscreen";
            this.fullscreenToolStripMenuItem.Click += new System.EventHandler(this.OnFullscreenMenuItemClick);
            // 
            // tuningToolStripMenuItem
            // 
            this.tuningToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableTuningToolStripMenuItem,
            this.advanceToolStripMenuItem,
            this.retardToolStripMenuItem,
            this.toolStripSeparator1,
            this.mEnableRPMStopwatch,
            this.mSetRPMIntervalMenuItem});
            this.tuningToolStripMenuItem.Name = "tuningToolStripMenuItem";
            this.tuningToolStripMenuItem.Size = new System.Drawing.Size(102, 38);
            this.tuningToolStripMenuItem.Text = "Tuning";
            // 
            // enableTuningToolStripMenuItem
            // 
            this.enableTuningToolStripMenuItem.Name = "enableTuningToolStripMenuItem";
            this.enableTuningToolStripMenuItem.ShortcutKeyDisplayString = "T";
            this.enableTuningToolStripMenuItem.Size = new System.Drawing.Size(405, 38);
            this.enableTuningToolStripMenuItem.Text = "Enable Tuning";
            this.enableTuningToolStripMenuItem.Click += new System.EventHandler(this.enableTuningToolStripMenuItem_Click);
            // 
            // advanceToolStripMenuItem
            // 
            this.advanceToolStripMenuItem.Name = "advanceToolStripMenuItem";
            this.advanceToolStripMenuItem.ShortcutKeyDisplayString = "A";
            this.advanceToolStripMenuItem.Size = new System.Drawing.Size(405, 38);
            this.advanceToolStripMenuItem.Text = "Advance";
            this.advanceToolStripMenuItem.Click += new System.EventHandler(this.advanceToolStripMenuItem_Click);
            // 
            // retardToolStripMenuItem
            // 
            this.retardToolStripMenuItem.Name = "retardToolStripMenuItem";
            this.retardToolStripMenuItem.ShortcutKeyDisplayString = "R";
            this.retardToolStripMenuItem.Size = new System.Drawing.Size(405, 38);
            this.retardToolStripMenuItem.Text = "Retard";
            this.retardToolStripMenuItem.Click += new System.EventHandler(this.retardToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(402, 6);
            // 
            // mEnableRPMStopwatch
            // 
            this.mEnableRPMStopwatch.Name = "mEnableRPMStopwatch";
            this.mEnableRPMStopwatch.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.mEnableRPMStopwatch.Size = new System.Drawing.Size(405, 38);
            this.mEnableRPMStopwatch.Text = "Enable RPM stopwatch";
            this.mEnableRPMStopwatch.Click += new System.EventHandler(this.OnEnableRPMStopwatchClick);
            // 
            // mSetRPMIntervalMenuItem
            // 
            this.mSetRPMIntervalMenuItem.Name = "mSetRPMIntervalMenuItem";
            this.mSetRPMIntervalMenuItem.Size = new System.Drawing.Size(405, 38);
            this.mSetRPMIntervalMenuItem.Text = "Set RPM stopwatch interval";
            this.mSetRPMIntervalMenuItem.Click += new System.EventHandler(this.OnSetRPMIntervalMenuItemClick);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.releaseNotesToolStripMenuItem,
            this.mCheckForUpdateMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(77, 38);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(356, 38);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // releaseNotesToolStripMenuItem
            // 
            this.releaseNotesToolStripMenuItem.Name = "releaseNotesToolStripMenuItem";
            this.releaseNotesToolStripMenuItem.Size = new System.Drawing.Size(356, 38);
            this.releaseNotesToolStripMenuItem.Text = "Release Notes";
            this.releaseNotesToolStripMenuItem.Click += new System.EventHandler(this.releaseNotesToolStripMenuItem_Click);
            // 
            // mCheckForUpdateMenuItem
            // 
            this.mCheckForUpdateMenuItem.Name = "mCheckForUpdateMenuItem";
            this.mCheckForUpdateMenuItem.Size = new System.Drawing.Size(356, 38);
            this.mCheckForUpdateMenuItem.Text = "Check for New Version";
            this.mCheckForUpdateMenuItem.Click += new System.EventHandler(this.OnCheckForUpdateMenuItemClick);
            // 
            // mDockPanel
            // 
            this.mDockPanel.BackColor = System.Drawing.Color.Black;
            this.mDockPanel.Controls.Add(this.mBtClose);
            this.mDockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDockPanel.Location = new System.Drawing.Point(0, 46);
            this.mDockPanel.Margin = new System.Windows.Forms.Padding(6);
            this.mDockPanel.Name = "mDockPanel";
            this.mDockPanel.Size = new System.Drawing.Size(2016, 1035);
            this.mDockPanel.TabIndex = 3;
            // 
            // mBtClose
            // 
            this.mBtClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mBtClose.BackColor = System.Drawing.Color.Black;
            this.mBtClose.ForeColor = System.Drawing.Color.White;
            this.mBtClose.Location = new System.Drawing.Point(1950, 6);
            this.mBtClose.Margin = new System.Windows.Forms.Padding(6);
            this.mBtClose.Name = "mBtClose";
            this.mBtClose.ShowWhenMouseOver = true;
            this.mBtClose.Size = new System.Drawing.Size(60, 58);
            this.mBtClose.TabIndex = 0;
            this.mBtClose.Click += new System.EventHandler(this.OnBtCloseClick);
            // 
            // TuneWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(2016, 1081);
            this.Controls.Add(this.mDockPanel);
            this.Controls.Add(this.mMenuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MinimumSize = new System.Drawing.Size(1474, 1050);
            this.Name = "TuneWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "123\\Tune";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnTuneWindowFormClosing);
            this.Shown += new System.EventHandler(this.OnTuneWindowShown);
            this.LocationChanged += new System.EventHandler(this.OnTuneWindowLocationChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTuneWindowKeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTuneWindowKeyPress);
            this.mMenuStrip.ResumeLayout(false);
            this.mMenuStrip.PerformLayout();
            this.mDockPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
