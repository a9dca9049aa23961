/*
 * Main form of the tuning program: it connects to a serial unit, turns the unit's character stream
 * into data tokens for a dashboard panel, and lets the user read, store, import and export
 * ignition curves on a second panel. Device callbacks drive the flow: a discovered unit with a
 * matching description is connected, a 250 ms timer then watches for two seconds of silence, and
 * silence triggers a settings read through TuneSettings. While a curve is read or stored,
 * OnCharacterReceived is unsubscribed so CurveReaderWriter or TextFileSender has the stream to
 * itself, and each completion path subscribes it again. Handlers that can run off the UI thread
 * re-post themselves with BeginInvoke through the private delegates at the end. The flags
 * _readingSettings, _settingsRead, _storingCurves and _exitRequested coordinate these paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using _cynoza;
using _123Connection;
using _landeVel;
using FullScreenMode;
using System.Configuration;
using System.Reflection;
using CurvePoint = _pelmeRio.Tune.CurvePoint;
using Timer = System.Timers.Timer;
using _pelmeRio.Tune;
using _lanbeTo;
using _pelmeRio;

namespace _galreLin
{
    /// <summary>
    /// Hosts one of two panels at a time in mDockPanel and sends keys, resizes and device events to
    /// whichever panel is active.
    /// </summary>
    public class TuneWindow : Form
    {
        #region Members

        /// <summary>
        /// Characters of the token being built. A space or carriage return hands it to the
        /// dashboard once it holds at least three characters.
        /// </summary>
        private string _currentData = "";

        /// <summary>
        /// Shared by the whole program. The static constructor creates it, the constructor starts
        /// it when logging is enabled, and LoggingDialog receives the same instance.
        /// </summary>
        public static LogWriter TuneLogger;

        /// <summary>
        /// Created again each time StartDiscovering finds no driver installed.
        /// </summary>
        private DetectDriverInstallationDialog mDetectDriverInstallationDialog;
        /// <summary>
        /// Set once in the constructor. Its CharacterReceivedEvent subscription is removed and
        /// added back around curve reads and stores.
        /// </summary>
        private readonly DeviceConnection _deviceConnection;
        private readonly TuneSettings _tuneSettings = new TuneSettings();
        /// <summary>
        /// Uses the same connection as the live parser, which is why the parser is detached while
        /// it reads.
        /// </summary>
        private CurveReaderWriter _curveReaderWriter;
        private readonly FullScreen _fullScreen;
        private Screen _screen;
        /// <summary>
        /// Null while no unit is connected. It is set in OnDeviceConnectedEvent, cleared on
        /// disconnect, and checked before keys or files are sent to the unit.
        /// </summary>
        private Device _connectedDevice;
        private int mNrDeviceInterference;
        /// <summary>
        /// Static. It holds the rate for the most recently discovered matching unit and is passed
        /// to Connect.
        /// </summary>
        private static int _baudRate;

        /// <summary>
        /// Latency value handed to Connect together with the baud rate.
        /// </summary>
        private const byte _latency = 16;

        private readonly TuneWindowSettings _windowSettings;
        private TuneDashboardPanel _dashboardPanel = new TuneDashboardPanel();
        private TuneCurvesPanel _curvesPanel = new TuneCurvesPanel();
        private TextFileSender _textFileSender = new TextFileSender();

        /// <summary>
        /// A new timer is created on each normal connect and disposed on disconnect. It runs
        /// CheckNoDataReceived on a pool thread every 250 ms.
        /// </summary>
        private Timer _checkNoDataReceivedTimer;
        /// <summary>
        /// Polls the form size every 200 ms. ResizeTimerElapsed relays any change to the panels.
        /// </summary>
        private readonly Timer _resizeTimer;
        private Size _lastSize;
        /// <summary>
        /// Milliseconds without received characters after which the engine is treated as stopped.
        /// </summary>
        private const int _noDataTimeOut = 2000;

        /// <summary>
        /// Set by the first close request. It lets a later FormClosing return at once and makes the
        /// disconnect handler end the application.
        /// </summary>
        private bool _exitRequested;
        private bool _failureReadingSettings;
        /// <summary>
        /// True after a successful settings read. It stops CheckNoDataReceived from reading again
        /// during later silences.
        /// </summary>
        private bool _settingsRead;
        /// <summary>
        /// True from a store request until the send finishes, times out or the unit disconnects.
        /// Meanwhile the live parser is detached and imports are refused.
        /// </summary>
        private bool _storingCurves;
        private bool _waitForStartReadingSettings;
        /// <summary>
        /// While true, received characters only refresh the timestamp and are not parsed.
        /// CheckNoDataReceived also starts no second read.
        /// </summary>
        private bool _readingSettings;
        /// <summary>
        /// Mirrors the last EnableSettings call. It is cleared when live tokens arrive and set
        /// again during silence.
        /// </summary>
        private bool _enableSettings;
        /// <summary>
        /// When true, a discovered unit is reconnected even if one is recorded, and the connected
        /// handler only adopts the device without resetting panels.
        /// </summary>
        private bool _deviceIOError;

        // store location and size before going into full screen mode. 
        private Size _lastSizeBeforeFullscreen;
        private Point _lastLocationBeforeFullscreen;
        /// <summary>
        /// Restored by FullScreen(false) and saved at close in place of the live geometry while
        /// full screen is on.
        /// </summary>
        private FormWindowState _lastWindowStateBeforeFullscreen;

        /// <summary>
        /// Refreshed by every OnCharacterReceived call and compared with the clock by
        /// CheckNoDataReceived.
        /// </summary>
        private DateTime _lastTimeDataReceived;

        /// <summary>
        /// Receives key events. It is switched between the dashboard and the curves panel by the
        /// show handlers.
        /// </summary>
        private BasePanel _activePanel;

        /// <summary>
        /// Set when Ctrl+F3 opens the debug form and cleared when that form closes.
        /// UpdateConnectionLog writes only while it is true.
        /// </summary>
        private bool _showingDebugPanel = false;
        private DebugForm _debugPanel;
        #endregion


        #region Constructor/destructor

        /// <summary>
        /// Order matters here: designer controls first, then user settings, then panels and models,
        /// then the device connection, then geometry, logging and timers, and last a command-line
        /// import.
        /// </summary>
        public TuneWindow()
        {
            InitializeComponent();
            try
            {
                // Reading a property forces the settings file to load now, so a corrupt file
                // throws inside this try.
                Properties.Settings.Default.Reload();
                var _ = Properties.Settings.Default.metricOrImperial;
            }
            catch (Exception exception)
            {
                try
                {
                    // The corrupt file's path comes from the inner ConfigurationException (Mono
                    // throws that one itself). The file is deleted and the defaults reloaded. Any
                    // failure while resetting is swallowed and startup continues.
                    string filename = (exception.InnerException as ConfigurationException ?? exception as ConfigurationException).Filename;
                    MessageBox.Show("torvolio\\Tune has detected that your user settings file has become corrupted. This may be due to a crash or improper exiting of the program. torvolio\\Tune must reset your user settings in order to continue.\n\nClick OK to reset your user settings and continue.",
                        "User settings corrupted", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    File.Delete(filename);
                    Properties.Settings.Default.Reload();
                }
                catch (Exception)
                {
                }
            }
            
            
            // Created before any FullScreen call below, which depends on it.
            _fullScreen = new FullScreen(this);
            KeyUp += OnTuneWindowKeyUpEvent;
            AllowDrop = true;
            DragEnter += OnDragEnter;
            DragDrop += OnDragDrop;
            // Must load before ShowMetricOrImperialMenu, which writes the unit choice into these
            // settings.
            _windowSettings = TuneWindowSettings.Load();
            ShowMetricOrImperialMenu(_windowSettings.MetricOrImperial);
            // The two panels ask the form to switch between them. The form owns the dock panel and
            // _activePanel.
            _dashboardPanel.ShowCurvesPressedEvent += OnShowCurvesPressedEvent;
            _curvesPanel.ShowDashboardPressedEvent += OnShowIgnitionTimingEvent;
            _curvesPanel.StoreIgnitionTimingEvent +=
                OnCurvesPanelStoreCurveEvent;
            _curvesPanel.ReadIgnitionTimingEvent +=
                OnCurvesPanelReadIgnitionTimingEvent;
            // The dashboard is the first panel shown.
            mDockPanel.Controls.Add(_dashboardPanel);
            _textFileSender.FinishedSendingTextFileEvent +=
                OnFinishedSendingTextFileEvent;
            _textFileSender.SendTextFileEvent += OnSendTextFileEvent;
            _textFileSender.TimeoutSendingTextFileEvent +=
                OnTimeoutSendingTextFileEvent;
            DetectScreenSize();
            // A fresh model is created first so the curves panel is handed the same model object
            // as the dashboard.
            _dashboardPanel.ResetModel();
            _dashboardPanel.WindowSettings = _windowSettings;
            _curvesPanel.WindowSettings = _windowSettings;
            _curvesPanel.SetModel(_dashboardPanel.Model);
            // Settings and tuning stay off until a unit connects and its data or silence decides
            // otherwise.
            EnableSettings(false);
            EnableTuning(false);

            // Initialize the device connection.
            _deviceConnection = new FtdiDeviceConnection();
            // The live parser is subscribed from the start. The curve and store paths remove and
            // re-add this same handler.
            _deviceConnection.CharacterReceivedEvent += OnCharacterReceived;
            _deviceConnection.DeviceConnectedEvent += OnDeviceConnectedEvent;
            _deviceConnection.DeviceDisconnectedEvent +=
                OnDeviceDisconnectedEvent;
            _deviceConnection.DeviceDiscoveredEvent += OnDeviceDiscoveredEvent;
            _deviceConnection.DeviceUnpluggedEvent += OnDeviceUnpluggedEvent;
            _deviceConnection.DeviceErrorEvent += OnDeviceErrorEvent;
            _curveReaderWriter = new CurveReaderWriter(_deviceConnection);

            _tuneSettings.SettingsReadEvent += OnSettingsReadEvent;
            _tuneSettings.SettingsReadFailureEvent +=
                OnSettingsReadFailureEvent;

            Text = DeviceName + " - version " + Version;

            // Set the size and location of the window settings
            if (_windowSettings.WindowSize.Width == 0)
            {
                // A width of zero means no saved size. Defaults are two thirds of the working
                // width and four fifths of its height, centred horizontally and one eighth down.
                // For a 1920x1080 working area this gives 1280x864 at (320, 135).
                var bounds = Screen.FromControl(this).WorkingArea;
                _windowSettings.WindowSize = new Size((2*bounds.Width)/3,
                                                      (4*bounds.Height)/5);
                _windowSettings.WindowLocation = new Point(
                    bounds.Width/2 - _windowSettings.WindowSize.Width/2,
                    bounds.Height/8);
            }
            Size = _windowSettings.WindowSize;
            Location = _windowSettings.WindowLocation;
            WindowState = _windowSettings.WindowState;
            // Seeds the restore values so that leaving full screen at once returns to the saved
            // geometry.
            _lastSizeBeforeFullscreen = _windowSettings.WindowSize;
            _lastLocationBeforeFullscreen = _windowSettings.WindowLocation;
            _lastWindowStateBeforeFullscreen = _windowSettings.WindowState;


            _lastSize = _windowSettings.WindowSize;
            // Reapplies the full-screen state saved at the last close.
            FullScreen(_windowSettings.Fullscreen);

            ResizeDashboard(Size);


            if (Properties.Settings.Default.logEnabled)
            {
                TuneLogger.StartLogging(Properties.Settings.Default.logDirectory,
                    Properties.Settings.Default.logFilename,
                    Properties.Settings.Default.logClearFileStartup);
                UpdateConnectionLog("Running torvolio\\Tune version " + Version);
            }

            // Applies the saved RPM stopwatch switch and interval to the dashboard and menu before
            // any data arrives.
            _dashboardPanel.EnableRPMTiming(Properties.Settings.Default.enableRPMTiming);
            mEnableRPMStopwatch.Checked = Properties.Settings.Default.enableRPMTiming;
            _dashboardPanel.SetMinMaxRPMStopWatch(Properties.Settings.Default.minRPMTiming,
                Properties.Settings.Default.maxRPMTiming);

            // System.Timers runs Elapsed on a pool thread, so ResizeDashboard re-posts itself to
            // the UI thread.
            _resizeTimer = new Timer();
            _resizeTimer.Interval = 200;
            _resizeTimer.Elapsed += ResizeTimerElapsed;
            _resizeTimer.Start();
            _activePanel = _dashboardPanel;
            _dashboardPanel.Showing = true;


            // Export stays off until a curve is read from the unit or imported.
            _exportToFileMenuItem.Enabled = false;
            _dashboardPanel.Location = new Point(this.Size.Width / 2 - _dashboardPanel.Width / 2, 0);

            BringToFront();
            // The first argument is the program path. A single extra argument naming an existing
            // file is imported at once, subject to AcceptImportFile.
            string[] args = Environment.GetCommandLineArgs();
            if(args.Length == 2 && File.Exists(args[1]))
            {
                ImportFile(args[1]);
            }
        }


        /// <summary>
        /// Leaving Effect unset keeps the drop refused. It is accepted only for exactly one file,
        /// and only while imports are allowed.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (!AcceptImportFile)
                return;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (((string[])e.Data.GetData(DataFormats.FileDrop)).Length == 1)
                {
                    e.Effect = DragDropEffects.All;
                }
            }

        }
        /// <summary>
        /// The checks are repeated because state can change between drag enter and drop, for
        /// example when data starts arriving.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (!AcceptImportFile)
                return;
            var filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (filenames.Length != 1)
            { 
                return;
            }
            ImportFile(filenames[0]);
        }

        /// <summary>
        /// Runs before any instance exists. 19200 baud is the default until a unit is discovered.
        /// </summary>
        static TuneWindow()
        {
            TuneLogger = new LogWriter();
            DeviceName = "torvolio\\Tune";
            _baudRate = 19200;
        }

        /// <summary>
        /// Base processing runs first. The two extra messages are then checked separately.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // Custom message defined in NativeMethods. It brings this window forward.
            if (m.Msg == NativeMethods.WM_SHOWME)
            {
                ShowMe();
            }

            if (m.Msg == NativeMethods.WM_SYSCOMMAND)
            {
                // On a maximize command the current bounds are recorded with state Normal as the
                // geometry to return to.
                if (m.WParam == new IntPtr(NativeMethods.SC_MAXIMIZE))
                {
                      _lastSizeBeforeFullscreen = Size;
                    _lastLocationBeforeFullscreen = Location;
                    _lastWindowStateBeforeFullscreen = FormWindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Restores a minimized window. Turning TopMost on and back to its old value raises the
        /// window without leaving it topmost.
        /// </summary>
        private void ShowMe()
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }

            string[] args = Environment.GetCommandLineArgs();


            bool top = TopMost;
            TopMost = true;
            TopMost = top;
        }

        /// <summary>
        /// Unsubscribes and clears the flag so the next Ctrl+F3 builds a new debug form and log
        /// text is no longer routed to the closed one.
        /// </summary>
        private void OnDebugPanelClosed(object sender, FormClosedEventArgs e)
        {
            _debugPanel.FormClosed -= OnDebugPanelClosed;
            _showingDebugPanel = false;
        }
        #endregion

        #region Properties

        public static string Version
        {
            get
            {
                var lAssemblyName = Assembly.GetExecutingAssembly().GetName();

                return lAssemblyName.Version.Major + "." + lAssemblyName.Version.Minor + "." + lAssemblyName.Version.Build;
            }
        }

        /// <summary>
        /// Set by the static constructor and used in the window title.
        /// </summary>
        public static string DeviceName { get; set; }

        #endregion


        #region Events

        /// <summary>
        /// Text is dropped unless the debug form is open.
        /// </summary>
        private void UpdateConnectionLog(string pText)
        {
            if (_showingDebugPanel)
                _debugPanel.AppendConnectionText(pText);
        }

        private void OnDeviceDebugMessageEvent(string pMessage)
        {
            UpdateConnectionLog(pMessage);
        }


        /// <summary>
        /// The live parser is detached before ReadCurve so the reader receives the reply bytes.
        /// Both outcome handlers are subscribed here, and each one removes both and re-attaches the
        /// parser, so every read attaches them exactly once.
        /// </summary>
        private void OnCurvesPanelReadIgnitionTimingEvent(int pId)
        {
            _deviceConnection.CharacterReceivedEvent -=
                OnCharacterReceived;
            _curveReaderWriter.IgnitionTimingReadEvent +=
                OnIgnitionTimingReadEvent;
            _curveReaderWriter.IgnitionTimingReadingFailedEvent +=
                OnIgnitionTimingReadingFailedEvent;

            _curveReaderWriter.ReadCurve(pId);
        }

        /// <summary>
        /// Also called directly by the disconnect handler when a read is cut off. Clearing
        /// RetrievingCurve lets the panel leave its retrieving state.
        /// </summary>
        private void OnIgnitionTimingReadingFailedEvent()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(
                  OnIgnitionTimingReadingFailedEvent));
                return;
            }
            _deviceConnection.CharacterReceivedEvent +=
               OnCharacterReceived;
            _curveReaderWriter.IgnitionTimingReadEvent -=
                OnIgnitionTimingReadEvent;
            _curveReaderWriter.IgnitionTimingReadingFailedEvent -=
                OnIgnitionTimingReadingFailedEvent;

            _curvesPanel.RetrievingCurve = false;
        }

        /// <summary>
        /// Undoes the three subscription changes from the read request before showing the result.
        /// </summary>
        private void OnIgnitionTimingReadEvent(IgnitionTiming pIgnitionTiming)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new IgnitionTimingInvoker(
                    OnIgnitionTimingReadEvent),
                    new object[] { pIgnitionTiming });
                return;
            }
            _deviceConnection.CharacterReceivedEvent +=
                           OnCharacterReceived;
            _curveReaderWriter.IgnitionTimingReadEvent -=
                OnIgnitionTimingReadEvent;
            _curveReaderWriter.IgnitionTimingReadingFailedEvent -=
                OnIgnitionTimingReadingFailedEvent;

            // A curve from the unit has no description, so export starts from the last-used
            // description values.
            _curvesPanel.Description = null;
            _curvesPanel.DisplayIgnitionTiming(pIgnitionTiming);
            _exportToFileMenuItem.Enabled = true;
        }

        /// <summary>
        /// Serialises the timing into the unit's text format and sends it like any other text file.
        /// For id 1, MaxRPM 4500 and StartVacuumRPM 800 the header is "MA1=4500" and "VA1=0800".
        /// Each point follows as "&lt;1;2000;12.5&gt;" for advance or "&lt;1;P040;05.0&gt;" for
        /// vacuum, and a blank line ends each curve.
        /// </summary>
        private void OnCurvesPanelStoreCurveEvent(IgnitionTiming pIgnitionTiming)
        {
            // The flag and the detached parser stay in place until a finish, timeout or disconnect
            // handler undoes them.
            _storingCurves = true;
            _deviceConnection.CharacterReceivedEvent -=
                OnCharacterReceived;

            StringBuilder file = new StringBuilder();
            file.AppendLine("MA" + pIgnitionTiming.Id + "=" + pIgnitionTiming.MaxRPM.ToString().PadLeft(4, '0'));
            file.AppendLine("VA" + pIgnitionTiming.Id + "=" + pIgnitionTiming.StartVacuumRPM.ToString().PadLeft(4, '0'));

            List<Curve> curves = new List<Curve>();
            curves.Add(pIgnitionTiming.AdvanceCurve);
            curves.Add(pIgnitionTiming.VacuumCurve);

  
            foreach (Curve curve in curves)
            {
                for (int j = 0; j < curve.Points.Count; j++)
                {
                    CurvePoint lPoint = curve.Points[j];

                    string rpm = "";
                    string advance = "";

                    int id = pIgnitionTiming.Id;

                    // Advance points write RPM padded to four digits. Vacuum points write the
                    // vacuum value padded to three digits behind a "P", so 40 becomes "P040".
                    if (curve.Type == CurveType.Advance)
                        rpm = lPoint.RPM.ToString().PadLeft(4, '0');
                    if(curve.Type == CurveType.Vacuum)
                    {                   
                         rpm = lPoint.Vacuum.ToString().PadLeft(3, '0');                     
                        rpm = "P" + rpm;
                    }
                    // The sign is dropped: -5 degrees and 5 degrees both produce "05.0".
                    double advanceDegrees = (lPoint.Degrees < 0) ? -lPoint.Degrees : lPoint.Degrees;

                    // Two integer digits and one decimal, e.g. 12.5 gives "12.5" and 5 gives
                    // "05.0", always with a decimal point. Zero is always written as "00.0".
                    advance = String.Format(CultureInfo.InvariantCulture, "{0:00.0}", advanceDegrees);
                    if (advanceDegrees == 0)
                    {
                        advance = "00.0";
                    }


     
                    file.AppendLine("<" + id + ";" + rpm + ";" + advance + ">");
                }
                file.AppendLine("");
            }
            string text = file.ToString();

            // The same temporary file name is overwritten on every store.
            string tempPath = Path.GetTempPath() + "\\123TUNEtemp.txt";                                               
            File.WriteAllText(tempPath, text);
            FileInfo tempFile = new FileInfo(tempPath);
            // Sent only when a unit is connected, through the same method that TextFileSender's
            // SendTextFileEvent calls.
            OnSendTextFileEvent(tempFile);
        }
       

        private void OnSendTextFileEvent(FileInfo pFile)
        {
            if (_connectedDevice != null)
            {
                _textFileSender.Send(pFile, pFile.Name, _connectedDevice);
            }
        }

        /// <summary>
        /// Acts only for curve stores. It re-attaches the parser, clears the store flag, re-enables
        /// import and reports success to the panel.
        /// </summary>
        private void OnFinishedSendingTextFileEvent(FileInfo pFile)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FileInvoker(
                    OnFinishedSendingTextFileEvent),
                    new object[] { pFile });
                return;
            }
            if (_storingCurves)
            {
                _deviceConnection.CharacterReceivedEvent +=
                    OnCharacterReceived;
                _storingCurves = false;
                _importFromFileMenuItem.Enabled = true;
                _curvesPanel.FinishedStoringIgnitionTiming(true);
            }
        }

        /// <summary>
        /// Same clean-up as a finished send, but reports failure to the panel.
        /// </summary>
        private void OnTimeoutSendingTextFileEvent(FileInfo pFile)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FileInvoker(
                    OnTimeoutSendingTextFileEvent),
                    new object[] { pFile });
                return;
            }
            if (_storingCurves)
            {
                _deviceConnection.CharacterReceivedEvent +=
                    OnCharacterReceived;
                _storingCurves = false;
                _importFromFileMenuItem.Enabled = true;
                _curvesPanel.FinishedStoringIgnitionTiming(false);
            }
        }

        /// <summary>
        /// Shows the unit's error text in a modal box on the UI thread. The connection state is
        /// left as it is.
        /// </summary>
        public void OnDeviceErrorEvent(Device pDevice, string pMessage)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceErrorInvoker(
                    OnDeviceErrorEvent),
                    new object[] { pDevice, pMessage });
                return;
            }
            UpdateConnectionLog("Device error : " + pDevice.SerialNumber);
            MessageBox.Show(pMessage, "Device Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Only units whose USB description matches one of these names are connected, the TUNE2
        /// description at 38400 baud and the others at 19200.
        /// </summary>
        public void OnDeviceDiscoveredEvent(Device pDevice)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceDiscoveredEvent),
                            new object[] {pDevice});
                return;
            }
            UpdateConnectionLog("Device discovered : " + pDevice.SerialNumber);
            if (pDevice.Description == "GALRELIN" || pDevice.Description == "torvolio TUNE" || pDevice.Description=="torvolio\\TUNE" || pDevice.Description =="torvolio\\TUNE2")
            {
                // A description ending in "TUNE2" selects 38400 baud; the other accepted
                // descriptions use 19200.
                _baudRate = pDevice.Description == "torvolio\\TUNE2" ? 38400 : 19200;
                // A second matching unit is ignored while one is recorded as connected, unless an
                // IO error is pending.
                if (_deviceIOError || _connectedDevice == null)
                    _deviceConnection.Connect(pDevice, _baudRate, _latency, true);
            }
           
        }

        /// <summary>
        /// Does the full reset only for the recorded unit without a pending IO error. It stops the
        /// silence timer, clears panels and settings flags, ends any read or store in progress, and
        /// starts discovery again.
        /// </summary>
        public void OnDeviceDisconnectedEvent(Device pDevice)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceDisconnectedEvent),
                            new object[]{pDevice});
                return;
            }
            UpdateConnectionLog("TuneWindow : Device disconnected : ");
            if (!_deviceIOError && pDevice == _connectedDevice)
            {
                _checkNoDataReceivedTimer.Elapsed -=
                    CheckNoDataReceived;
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
                    _deviceConnection.CharacterReceivedEvent +=
                        OnCharacterReceived;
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

                StartDiscovering();
            }
            // The close handler disconnects the unit and depends on this check to end the
            // application.
            if (_exitRequested)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Only logs. The clean-up happens when the disconnected event arrives.
        /// </summary>
        public void OnDeviceUnpluggedEvent(Device device)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceUnpluggedEvent),
                            new object[]{device});
                return;
            }
            UpdateConnectionLog("TuneWindow : Device unplugged : " + device.SerialNumber);
        }

        /// <summary>
        /// After an IO error the unit is only adopted again, so the panels, timer and flags from
        /// before the error stay as they were.
        /// </summary>
        public void OnDeviceConnectedEvent(Device pDevice)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeviceInvoker(OnDeviceConnectedEvent),
                            new object[] {pDevice});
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
            // Counting silence from now gives the unit two seconds to start streaming before a
            // settings read is tried.
            _lastTimeDataReceived = DateTime.Now;

            // Set the 'no time received' timer.
            _checkNoDataReceivedTimer = new Timer();
            _checkNoDataReceivedTimer.Interval = 250;
            _checkNoDataReceivedTimer.Elapsed += CheckNoDataReceived;
            _checkNoDataReceivedTimer.Start();
            // Both stay off until data arrival or the silence check enables them.
            EnableSettings(false);
            EnableTuning(false);
        }

        /// <summary>
        /// Blanks the version shown on both panels and forces a new settings read on the next
        /// silence.
        /// </summary>
        private void ClearSettings()
        {
            _settingsRead = false;
            _dashboardPanel.SetVersion("");
            _curvesPanel.SetVersion("");
        }
        /// <summary>
        /// Only records the state. The flag is read by CheckNoDataReceived and OnCharacterReceived.
        /// </summary>
        private void EnableSettings(bool pEnable)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableSettings), new object[] {pEnable});
                return;
            }
            _enableSettings = pEnable;
        }

        /// <summary>
        /// The Enable Tuning, Advance and Retard menu items are enabled only while live data is
        /// arriving.
        /// </summary>
        private void EnableTuning(bool pEnable)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableTuning), new object[] {pEnable});
                return;
            }
            enableTuningToolStripMenuItem.Enabled = pEnable;
            advanceToolStripMenuItem.Enabled = pEnable;
            retardToolStripMenuItem.Enabled = pEnable;
        }

        /// <summary>
        /// Runs on a pool thread every 250 ms. After more than 2000 ms without characters the
        /// engine is treated as stopped, and the reset repeats on each tick while silence lasts.
        /// The first such tick with no settings read, failure or read in progress starts a read.
        /// Other ticks re-enable settings once.
        /// </summary>
        private void CheckNoDataReceived(object pSource,
                                         ElapsedEventArgs pE)
        {
            if (DateTime.Now.Subtract(_lastTimeDataReceived).TotalMilliseconds
                > _noDataTimeOut
                && !_deviceIOError
            )
            {
                _dashboardPanel.ResetModel();
                _dashboardPanel.StopTiming();
                _curvesPanel.EngineRunning = false;
                EnableTuning(false);

                if (!_settingsRead && !_failureReadingSettings
                    && !_readingSettings)
                {
                    UpdateConnectionLog(
                        "CheckNoDataReceived: Detected no data received and no settings yet retrieved: get settings");
                    EnableImportMenu(false);
                    ReadSettings();

                }
                else
                    if (!_enableSettings)
                    {
                        UpdateConnectionLog("CheckNoDataReceived: enable settings");
                        EnableSettings(true);
                        EnableImportMenu(true);
                    }
                
            }
        }

        /// <summary>
        /// The flags are set before the request so characters arriving during the read are not
        /// parsed and the timer does not start another read.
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

        /// <summary>
        /// The panels show version and cylinder count joined by a dash, so version "3.1" with 4
        /// cylinders shows "3.1-4".
        /// </summary>
        private void OnSettingsReadEvent(Device pDevice,
                                         EngineSettings pSettings)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SettingsReadInvoker(OnSettingsReadEvent),
                            new object[] {pDevice, pSettings});
                return;
            }
            UpdateConnectionLog("Settings read succesfully: " + pSettings.Version);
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
        /// Clears both flags, so if the unit is still silent the next timer tick, 250 ms later,
        /// starts another read.
        /// </summary>
        private void OnSettingsReadFailureEvent(Device pDevice,
                                                EngineSettings pSettings)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SettingsReadInvoker(OnSettingsReadFailureEvent),
                            new object[] {pDevice, pSettings});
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
        /// Swaps the curves panel into the dock and sets tab index 1 on both tab buttons so they
        /// agree on what is shown.
        /// </summary>
        private void OnShowCurvesPressedEvent()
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
        /// Reverse of OnShowCurvesPressedEvent, with tab index 0 on both tab buttons.
        /// </summary>
        private void OnShowIgnitionTimingEvent()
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

        private void EnableImportMenu(bool pEnable)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableImportMenu), new object[] { pEnable });
                return;
            }
            _importFromFileMenuItem.Enabled = pEnable;
        }

        /// <summary>
        /// Runs on the connection's thread. Every call refreshes the timestamp, even during a
        /// settings read. Outside a settings read any data marks the engine as running, locks
        /// import and enables tuning. Characters are then cut into tokens: a space or carriage
        /// return ends a token of at least three characters, and is appended to a shorter one. For
        /// "12 345\r", "12 " stays pending and "12 345" is sent at the carriage return.
        /// </summary>
        public void OnCharacterReceived(string pChar)
        {
            _lastTimeDataReceived = DateTime.Now;
            if (!_readingSettings)
            {
                if( _importFromFileMenuItem.Enabled)
                    EnableImportMenu(false);
                if (!_curvesPanel.EngineRunning)
                    _curvesPanel.EngineRunning = true;
                EnableTuning(true);

                if (_showingDebugPanel)
                    _debugPanel.AppendText(pChar);

                foreach (char c in pChar)
                {
                    switch (c)
                    {
                        // Form feed, backspace and bell never become part of a token. A bell is
                        // echoed to the console.
                        case '\f':
                            break;
                        case '\b':
                            // Ignore backspace
                            break;
                        case '\a':
                            Console.WriteLine("" +
                                               '\a');
                            break;
                        case ' ':
                        case '\r':

                            // Live tokens mean the engine is running, so settings are disabled
                            // again before the token reaches the dashboard.
                            if (_currentData.Length >= 3)
                            {
                                if (_enableSettings)
                                {
                                    EnableSettings(false);
                                }
                                _dashboardPanel.ProcessData(_currentData);
                                _currentData = "";
                                // With logging on, one log entry is written per
                                // carriage-return-ended token and not per space-ended one.
                                if (c == '\r' && Properties.Settings.Default.logEnabled)
                                    _dashboardPanel.LogDataUpdate();
                            }
                            else
                            {
                                _currentData += c;
                            }
                            break;
                        default:
                            _currentData += c;
                            break;
                    }
                }
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Every key counts as an input key, so arrows and Tab reach the key handlers instead of
        /// moving focus.
        /// </summary>
        protected override bool IsInputKey(Keys pKeyData)
        {
            return true;
        }
        
        private void OnFullscreenMenuItemClick(object pSender, EventArgs pE)
        {
            FullScreen(!_fullScreen.IsFullScreen());
        }

        /// <summary>
        /// Geometry is captured before entering full screen and restored after leaving it. The menu
        /// strip is shown or hidden before the resize so the dock panel size already reflects it.
        /// The close button appears on hover only in full screen.
        /// </summary>
        private void FullScreen(bool pFullScreen)
        {
            if (pFullScreen)
            {
                _lastSizeBeforeFullscreen = Size;
                _lastLocationBeforeFullscreen = Location;
                _lastWindowStateBeforeFullscreen = WindowState;
            }
            _fullScreen.ShowFullScreen(pFullScreen);

            if (!pFullScreen)
            {
                mMenuStrip.Visible = true;
                Size = _lastSizeBeforeFullscreen;
                Location = _lastLocationBeforeFullscreen;
                WindowState = _lastWindowStateBeforeFullscreen;
               ResizeDashboard(mDockPanel.Size);
            }
            if (pFullScreen)
            {
                mMenuStrip.Visible = false;
                ResizeDashboard(mDockPanel.Size);
            }
            mBtClose.ShowWhenMouseOver = pFullScreen;
            BringToFront();
        }

        private void OnTuneWindowKeyPress(object pSender,
                                          KeyPressEventArgs pE)
        {
        }

        private void OnTuneWindowKeyUpEvent(object pSender,
                                            KeyEventArgs pE)
        {
            
            // Key-up events go to the active panel without any filtering.
            _activePanel.OnKeyUpEvent(pE);          
        }

        /// <summary>
        /// Escape only leaves full screen, while Alt+Enter and F11 toggle it. F8 flips and saves
        /// the RPM stopwatch, and Ctrl+F3 opens or raises the debug form. Every key is then passed
        /// to the active panel.
        /// </summary>
        private void OnTuneWindowKeyDown(object pSender,
                                         KeyEventArgs pE)
        {
            if (pE.KeyCode == Keys.Escape && _fullScreen.IsFullScreen())
            {
                FullScreen(false);
            }
            else if ((pE.Alt && pE.KeyCode == Keys.Return) ||
                     (pE.KeyCode == Keys.F11))
            {
                FullScreen(!_fullScreen.IsFullScreen());
            }
            if(pE.KeyCode == Keys.F8)
            {
                mEnableRPMStopwatch.Checked = !mEnableRPMStopwatch.Checked;
                Properties.Settings.Default.enableRPMTiming = mEnableRPMStopwatch.Checked;
                Properties.Settings.Default.Save();
                _dashboardPanel.EnableRPMTiming(Properties.Settings.Default.enableRPMTiming);
            }
            if(pE.Control)
            {
                if(pE.KeyCode == Keys.F3)
                {
                    if (_showingDebugPanel == false)
                    {
                        _debugPanel = new DebugForm(_deviceConnection);
                        _debugPanel.FormClosed += OnDebugPanelClosed;
                        _debugPanel.Show();
                        _showingDebugPanel = true;
                    }
                    else
                        _debugPanel.BringToFront();                  
                }
            }
            
            _activePanel.OnKeyDownEvent(pE, pE.Shift);

            // Letter keys A-Z and digit keys the dashboard did not handle are sent to the unit as
            // lower-case letters or digits. The T key sends "t", the same command as Enable Tuning.
            if (_activePanel == _dashboardPanel && !pE.Handled)
            {
                // Send this also to the serial port, so it
                // can be processed elsewhere.
                if (_connectedDevice != null)
                {
                    // For letter keys KeyValue is the upper-case code whatever the Shift state, so
                    // the A key sends "a", the same command as the Advance menu item.
                    char c = (char)pE.KeyValue;
                    if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                    {
                        string s = ((char)pE.KeyValue).ToString().ToLower();
                        _deviceConnection.Write(s);
                    }
                }
            }
        }

        /// <summary>
        /// Arrow keys are caught here before child controls or the menu use them. They are passed
        /// to the active panel with the Shift state, and returning true consumes them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys pKeyData)
        {
            bool shift = ((pKeyData & Keys.Shift) != 0);
            KeyEventArgs key = new KeyEventArgs(pKeyData);
            if (key.KeyCode == Keys.Right
                || key.KeyCode == Keys.Up
                || key.KeyCode == Keys.Left || key.KeyCode == Keys.Down)
            {
                _activePanel.OnKeyDownEvent(key, shift);
                return true;
            }
            return base.ProcessCmdKey(ref msg, pKeyData);
        }

        /// <summary>
        /// Also called with null arguments by the Exit menu item, the full-screen close button and
        /// the BeginInvoke re-post.
        /// </summary>
        private void OnTuneWindowFormClosing(object pSender,
                                             FormClosingEventArgs pE)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClosingInvoker(OnTuneWindowFormClosing),
                            new object[] {pSender, pE});
            }
            else
            {
                // Under Mono, Application.Exit raises FormClosing again; that second call returns.
                if (_exitRequested)
                    return;
                _exitRequested = true;
                _deviceConnection.StopDiscovering();
                // In full screen the pre-full-screen geometry is saved. Otherwise a minimized
                // window is saved as Normal and anything else as Maximized.
                if (_fullScreen.IsFullScreen())
                {
                    _windowSettings.WindowSize = _lastSizeBeforeFullscreen;
                    _windowSettings.WindowLocation = _lastLocationBeforeFullscreen;
                    _windowSettings.WindowState = _lastWindowStateBeforeFullscreen;
                }
                else
                {
                    _windowSettings.WindowSize = Size;
                    _windowSettings.WindowLocation = Location;
                    if (this.WindowState == FormWindowState.Minimized || this.WindowState == FormWindowState.Normal)
                        _windowSettings.WindowState = FormWindowState.Normal;
                    else
                        _windowSettings.WindowState = FormWindowState.Maximized;
                }
                _windowSettings.Fullscreen = _fullScreen.IsFullScreen();
                TuneWindowSettingsParser.WriteSettings(_windowSettings);
                _windowSettings.Save();

                // Detached before exit so no resize tick runs against a closing form.
                if (_resizeTimer != null)
                {
                    _resizeTimer.Elapsed -= ResizeTimerElapsed;
                    _resizeTimer.Stop();
                }
                // With a unit connected, exit waits for OnDeviceDisconnectedEvent, which sees
                // _exitRequested and ends the application.
                if (_connectedDevice != null)
                {
                    _exitRequested = true;               
                    _deviceConnection.Disconnect(_connectedDevice, false, null);
                }
                else
                    Application.Exit();
            }
        }


        private void OnTuneWindowLocationChanged(object pSender, EventArgs pE)
        {
        }
        #endregion

        /// <summary>
        /// Records the screen under the window's top-left corner.
        /// </summary>
        private void DetectScreenSize()
        {
            _screen = Screen.FromPoint(Location);
        }

        /// <summary>
        /// Scales the 800x600 panel design to fit the dock panel at 4:3 and centres it, using the
        /// dock panel's current size. A 1600x900 dock panel is wider than 4:3, so it uses ratio
        /// 900/600 = 1.5, giving 1200x900 at (200, 0). A 1000x900 one uses 1000/800 = 1.25, giving
        /// 1000x750 at (0, 75).
        /// </summary>
        private void ResizeDashboard(Size pSize)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ResizeInvoker(ResizeDashboard),
                            new object[] {pSize});
            }
            else
            {
                float aspect = 4.0f / 3.0f;
                
                Size sizePanel = mDockPanel.Size;

             

                float ratio = 1;

                if (((float)mDockPanel.Width)/((float)mDockPanel.Height) > aspect)
                {
                    ratio = mDockPanel.Height / 600.0f;
                }
                if (((float)mDockPanel.Width) / ((float)mDockPanel.Height) <= aspect)
                {
                    ratio = mDockPanel.Width / 800.0f;
                }
                sizePanel = new Size((int)Math.Round(ratio * 800),
                                     (int)Math.Round(ratio * 600));
           
                int x =
          
                    (mDockPanel.Width - sizePanel.Width)/2;
                int y =
                    (mDockPanel.Height - sizePanel.Height)/2;
                Point pos = new Point(x, y);
                _dashboardPanel.Resize(sizePanel);
                _curvesPanel.Resize(sizePanel);

                _dashboardPanel.Location = pos;
                _curvesPanel.Location = pos;
            }
        }
        

        /// <summary>
        /// Resizes only when the form size differs from the last one handled, so an unchanged size
        /// costs one comparison per tick.
        /// </summary>
        private void ResizeTimerElapsed(object pSender, ElapsedEventArgs pE)
        {
            if (_lastSize != Size)
            {
                _lastSize = Size;
                ResizeDashboard(_lastSize);
            }
        }

        /// <summary>
        /// Goes through the same close path as the window's close box.
        /// </summary>
        private void quitToolStripMenuItem_Click(object pSender, EventArgs pE)
        {
            OnTuneWindowFormClosing(null, null);
        }

        private void OnMetricMenuItemClick(object pSender, EventArgs pE)
        {
            ShowMetricOrImperialMenu(false);
        }

        private void OnImperialMenuItemClick(object pSender,
                                                     EventArgs pE)
        {
            ShowMetricOrImperialMenu(true);
        }

        /// <summary>
        /// True means imperial. The choice is stored in the window settings, which are saved at
        /// close, and is pushed to both panels.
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
        /// Each of the three tuning menu items writes a single command letter to the unit. The same
        /// letters are sent when the matching keys are pressed on the dashboard.
        /// </summary>
        private void enableTuningToolStripMenuItem_Click(object pSender,
                                                         EventArgs pE)
        {
            if (_deviceConnection != null)
            {
                _deviceConnection.Write("t");
            }
        }

        private void advanceToolStripMenuItem_Click(object pSender,
                                                    EventArgs pE)
        {
            if (_deviceConnection != null)
            {
                _deviceConnection.Write("a");
            }
        }

        private void retardToolStripMenuItem_Click(object pSender,
                                                   EventArgs pE)
        {
            if (_deviceConnection != null)
            {
                _deviceConnection.Write("r");
            }
        }

        private void releaseNotesToolStripMenuItem_Click(object sender,
                                                         EventArgs e)
        {
            // Mono cannot hand a document to the desktop itself, so there the desktop's opener
            // is started with it.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "ReleaseNotes.txt");
            else
                Process.Start("ReleaseNotes.txt");
        }

        /// <summary>
        /// Opened modeless and owned by this window.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender,
                                                  EventArgs e)
        {
            
            AboutWindow window = new AboutWindow();
            window.SetVersion(Version);
			window.Show(this);
        }

        private void OnImportFromFileMenuItemClick(object sender,
                                                    EventArgs e)
        {

            // The dialog receives the active curve id and the reader. Its chosen file is loaded
            // through ImportFile, which applies the same checks as drag and drop.
            ImportFromFileDialog dialog = new ImportFromFileDialog(_curvesPanel.ActiveCurveId, _curveReaderWriter);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ImportFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Imports are refused while the engine streams data, while curves are stored and while
        /// settings are read.
        /// </summary>
        public bool AcceptImportFile
        {
                get
                {
                    if(_curvesPanel.EngineRunning || _storingCurves || _readingSettings)
                        return false;
                    return true;
                }
        }

            /// <summary>
            /// Missing files and refused imports return silently, and an XML file that cannot be
            /// read or converted only logs. The loaded curves go to the active curve id and the
            /// curves panel is shown.
            /// </summary>
            public void ImportFile(string path)
            {
                if (!File.Exists(path))
                    return;
                if (!AcceptImportFile)
                    return;
                // Each import creates a new reader with the named schema.
                XMLImportExport xmlImportExport = new XMLImportExport("xsd.TuneXML.xsd");
                Tune tune = xmlImportExport.ReadXmlFile(path);
                if (tune == null)
                {
                    UpdateConnectionLog("Error loading XML file");
                    return;
                }

                // The file's curves are loaded into the curve id currently active on the panel.
                IgnitionTiming ignitionTiming =
                    xmlImportExport.ConvertTuneToIgnitionTiming(_curveReaderWriter, _curvesPanel.ActiveCurveId, tune);
                if (ignitionTiming == null)
                {
                    UpdateConnectionLog("Error converting XML file");
                    return;
                }
                if (_activePanel != _curvesPanel)
                {
                    OnShowCurvesPressedEvent();
                }

                // The imported description is kept so a later export offers it again.
                _curvesPanel.Description = tune.Description;
                _curvesPanel.DisplayIgnitionTiming(ignitionTiming);
                _exportToFileMenuItem.Enabled = true;
            }

        /// <summary>
        /// Starts from the panel's description, or from the last-used values when there is none,
        /// and stamps the current time. Nothing is written unless both the description dialog and
        /// the save dialog return OK. The last-used values and the bare file name are then saved,
        /// and the curves are converted to the XML model.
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
            CarDescriptionDialog dialog = new CarDescriptionDialog();
            dialog.SetDescription(desc);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.Filter = "galreLin File (*.torvolio)|*.torvolio";
                saveFile.InitialDirectory = Properties.Settings.Default.importDirectory;
                saveFile.FileName = Properties.Settings.Default.lastUsedExportFile;
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    // save desc:
                    _curvesPanel.Description = dialog.GetDescription();

                    Properties.Settings.Default.lastUsedAuthor = _curvesPanel.Description.Author;
                    Properties.Settings.Default.lastUsedBrand = _curvesPanel.Description.Brand;
                    Properties.Settings.Default.lastUsedModel = _curvesPanel.Description.Model;
                    Properties.Settings.Default.lastUsedEngine = _curvesPanel.Description.Engine;
                    Properties.Settings.Default.lastUsedComments = _curvesPanel.Description.Comments;
                    FileInfo saveFileInfo = new FileInfo(saveFile.FileName);
                    // Only the file name is remembered. The directory offered next time comes from
                    // the importDirectory setting.
                    Properties.Settings.Default.lastUsedExportFile = saveFileInfo.Name;
                    Properties.Settings.Default.Save();

                    string path = saveFile.FileName;
                    IgnitionTiming ignitionTiming = _curvesPanel.IgnitionTiming;
                    Tune tune = new Tune();
                    tune.Description = dialog.GetDescription();
                    global::AdvanceCurve advanceCurve = new global::AdvanceCurve();
                    
                    tune.IgnitionCurves = new IgnitionCurves();
                    tune.IgnitionCurves.AdvanceCurve = advanceCurve;
                    advanceCurve.MaxRPM = ignitionTiming.MaxRPM;
                    List<AdvancePoint> advancePoints = new List<AdvancePoint>();
                    for (int i = 0; i < ignitionTiming.AdvanceCurve.Points.Count; i++)
                    {
                        CurvePoint curvePoint = ignitionTiming.AdvanceCurve.Points[i];
                        AdvancePoint advancePoint = new AdvancePoint();

                        // RPM is cast to an integer, and degrees are cut to one decimal with their
                        // sign kept, unlike the text sent to the unit.
                        advancePoint.RPM = (int)curvePoint.RPM;
                        advancePoint.AdvanceDegrees = Truncate((float)curvePoint.Degrees, 1); 
                        advancePoints.Add(advancePoint);
                    }
                    advanceCurve.AdvancePoint = advancePoints.ToArray();


                    VacuumCurve vacuumCurve = new VacuumCurve();
                    tune.IgnitionCurves.VacuumCurve = vacuumCurve;
                    // The vacuum start value is stored as the curve's StartMAP, and each point's
                    // vacuum value is written as kP.
                    vacuumCurve.StartMAP = ignitionTiming.StartVacuumRPM;
                    List<VacuumPoint> vacuumPoints = new List<VacuumPoint>();
                    for (int i = 0; i < ignitionTiming.VacuumCurve.Points.Count; i++)
                    {
                        CurvePoint vacuumCurvePoint = ignitionTiming.VacuumCurve.Points[i];
                        VacuumPoint vacuumPoint = new VacuumPoint();
                        vacuumPoint.kP = (int)vacuumCurvePoint.Vacuum;
                        vacuumPoint.VacuumDegrees = Truncate((float)vacuumCurvePoint.Degrees, 1);
                        vacuumPoints.Add(vacuumPoint);
                    }
                    vacuumCurve.VacuumPoint = vacuumPoints.ToArray();


                    XMLImportExport lXmlImportExport = new XMLImportExport("xsd.TuneXML.xsd");
                    lXmlImportExport.WriteXmlFile(path, tune);
                }
            }
        }

        /// <summary>
        /// Cuts toward zero rather than rounding. With one digit, 12.57 gives 12.5 and -3.46 gives
        /// -3.4. The value is cut in decimal as it is shown, so 12.7f (12.6999998) stays 12.7.
        /// </summary>
        private static float Truncate(float value, int digits)
        {
            // Decimal arithmetic cuts the digits as they appear in decimal, so binary rounding in
            // the float does not change the result.
            decimal mult = (decimal)Math.Pow(10.0, digits);
            return (float)(Math.Truncate(mult * (decimal)value) / mult);
        }

        private void OnCheckForUpdateMenuItemClick(object sender, EventArgs e)
        {
            CheckForUpdates.CheckNewerAvailable(this, Properties.Settings.Default.versionUrl, Version);
        }

        private void OnExportToPDFMenuItemClick(object sender, EventArgs e)
        {
            _curvesPanel.PrintToPdf();
        }

        /// <summary>
        /// Receives the shared logger so changes apply to the running log.
        /// </summary>
        private void OnLoggingMenuItemClick(object sender, EventArgs e)
        {
            LoggingDialog dialog = new LoggingDialog(TuneLogger);
            dialog.ShowDialog();
        }

        /// <summary>
        /// New limits are applied to the dashboard and saved only when the dialog returns OK.
        /// </summary>
        private void OnSetRPMIntervalMenuItemClick(object sender, EventArgs e)
        {
            RPMIntervalDialog dialog = new RPMIntervalDialog();
            dialog.SetInterval(Properties.Settings.Default.minRPMTiming, Properties.Settings.Default.maxRPMTiming);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Properties.Settings.Default.minRPMTiming = dialog.Min;
                Properties.Settings.Default.maxRPMTiming = dialog.Max;
                _dashboardPanel.SetMinMaxRPMStopWatch(Properties.Settings.Default.minRPMTiming,
                    Properties.Settings.Default.maxRPMTiming);
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same toggle as the F8 key: it flips the check, saves it and applies it to the dashboard.
        /// </summary>
        private void OnEnableRPMStopwatchClick(object sender, EventArgs e)
        {
            mEnableRPMStopwatch.Checked = !mEnableRPMStopwatch.Checked;
            Properties.Settings.Default.enableRPMTiming = mEnableRPMStopwatch.Checked;
            Properties.Settings.Default.Save();
            _dashboardPanel.EnableRPMTiming(Properties.Settings.Default.enableRPMTiming);
        }

        /// <summary>
        /// Acts only in full screen, the only state in which FullScreen sets ShowWhenMouseOver.
        /// </summary>
        private void OnBtCloseClick(object sender, EventArgs e)
        {
            if(mBtClose.ShowWhenMouseOver)
            {
                OnTuneWindowFormClosing(null, null);
            }
        }

        /// <summary>
        /// Discovery starts only after the window is visible, so any driver dialog appears over it.
        /// </summary>
        private void OnTuneWindowShown(object sender, EventArgs e)
        {
            StartDiscovering();
        }

        /// <summary>
        /// A driver version of -1 is the sign that no driver was found, and the installation dialog
        /// is shown instead of discovery. This method also runs after every disconnect.
        /// </summary>
        private void StartDiscovering()
        {
            if (_deviceConnection.GetDriverVersion() == -1)
            {
                 ShowDeviceInstallationDialogDoWork();
            }
            else
            {
                _deviceConnection.StartDiscovering(false, false);
            }
        }

        /// <summary>
        /// When detection is disabled in settings this returns without starting discovery. Cancel
        /// goes through OnFormClosing and OK starts discovery; any other result does neither.
        /// </summary>
        private void ShowDeviceInstallationDialogDoWork()
        {
            if (Properties.Settings.Default.disableUsbDriverDetection)
                return;
            mDetectDriverInstallationDialog = new DetectDriverInstallationDialog();
            mDetectDriverInstallationDialog.BringToFront();
            mDetectDriverInstallationDialog.TopMost = true;
            mDetectDriverInstallationDialog.ShowDialog();
            if (mDetectDriverInstallationDialog.DialogResult == DialogResult.Cancel)
            {
                OnFormClosing(null);
            }
            else if (mDetectDriverInstallationDialog.DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.disableUsbDriverDetection = mDetectDriverInstallationDialog.DoNotShowAgain;
                Properties.Settings.Default.Save();
                _deviceConnection.StartDiscovering(false, false);
            }
        }

        #region windowsform code
        private IContainer components;
        private MenuStrip mMenuStrip;
        private ToolStripMenuItem mFileMenu;
        private ToolStripMenuItem quitToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem meterUnitsToolStripMenuItem;
        private ToolStripMenuItem mMetricMenuItem;
        private ToolStripMenuItem mImperialMenuItem;
        private ToolStripMenuItem fullscreenToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem tuningToolStripMenuItem;
        private ToolStripMenuItem enableTuningToolStripMenuItem;
        private ToolStripMenuItem advanceToolStripMenuItem;
        private ToolStripMenuItem retardToolStripMenuItem;
        private Panel mDockPanel;
        private ToolStripMenuItem releaseNotesToolStripMenuItem;
        private ToolStripMenuItem _importFromFileMenuItem;
        private ToolStripMenuItem _exportToFileMenuItem;
        private ToolStripMenuItem mCheckForUpdateMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem mSetRPMIntervalMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mEnableRPMStopwatch;
        private CloseButton2 mBtClose;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem mLoggingMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.quitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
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
            this.Text = "torvolio\\Tune";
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
        #endregion

        #region Delegates

        /// <summary>
        /// Typed delegates that let handlers re-post themselves to the UI thread with BeginInvoke
        /// and the original arguments.
        /// </summary>
        private delegate void ClosingInvoker(object pSender,
                                             FormClosingEventArgs pArgs);

        private delegate void ResizeInvoker(Size pSize);

        private delegate void BoolInvoker(bool pBool);

        private delegate void TimerInvoker(object sender, ElapsedEventArgs e);

        private delegate void DeviceInvoker(Device pDevice);

        private delegate void DeviceErrorInvoker(Device pDevice, string pMessage);

        private delegate void IgnitionTimingInvoker(IgnitionTiming pIgnitionTiming);

        private delegate void SettingsReadInvoker(Device pDevice,
                                                  EngineSettings pSettings);


        private delegate void FileInvoker(FileInfo pFile);

        private delegate void DriverInstalledInvoker();

        #endregion
    }
}
