/*
 * Shows two ignition timing charts, each paired with a settings editor, and keeps them, three
 * image buttons and the loaded IgnitionTiming in step. A read starts at a curve button, which
 * raises ReadIgnitionTimingEvent; the timing the host passes to DisplayIgnitionTiming is drawn
 * point by point on a UI-thread timer, and FinishedDisplayCurve then fills the editors. Chart
 * drags are forwarded to the matching editor, editor changes redraw the chart, and chart inserts
 * and deletes change IgnitionTiming and refresh both views. The store button raises
 * StoreIgnitionTimingEvent and leaves the panel busy until FinishedStoringIgnitionTiming is
 * called. Changes to the connection, engine, busy and drawing flags end in DetermineState, which
 * sets which buttons and editors are enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using Dundas.Charting.WinControl;

using _lanbeTo;
using _pelmeRio.Tune;
using _pelmeRio;

namespace _galreLin {
    public class TuneCurvesPanel : BasePanel {
        #region events
        /// <summary>
        /// Raised by the store button with the current IgnitionTiming; the storing flag it sets is
        /// cleared only by FinishedStoringIgnitionTiming, so the host must call that method
        /// whatever the outcome.
        /// </summary>
        public event StoreIgnitionTimingUpdate StoreIgnitionTimingEvent;
        /// <summary>
        /// Raised with 1 or 2 by the curve buttons; RetrievingCurve stays true, keeping the panel
        /// locked, until DisplayIgnitionTiming or the RetrievingCurve setter clears it.
        /// </summary>
        public event ReadIgnitionTiming ReadIgnitionTimingEvent;
        public delegate void StoreIgnitionTimingUpdate(_pelmeRio.Tune.IgnitionTiming pIgnitionTiming);
        public delegate void ReadIgnitionTiming(int pID);
        /// <summary>
        /// Hides the Windows Forms MethodInvoker inside this class; it is used to post
        /// DetermineState and FinishedDisplayCurve back to the UI thread.
        /// </summary>
        private delegate void MethodInvoker();
        #endregion events


        #region private properties
        /// <summary>
        /// After any of the focus handlers runs, at most one of this field and _focusSettings is
        /// non-null, and OnKeyDownEvent sends keys to that one; with both null, keys are dropped.
        /// </summary>
        private BaseCurve _focusCurve;
        private CurveSettings _focusSettings;
        private _pelmeRio.Tune.IgnitionTiming mIgnitionTiming;
        /// <summary>
        /// A new timer is created by each DisplayIgnitionTiming call; Disconnect and
        /// FinishedDisplayCurve stop whichever one is current.
        /// </summary>
        private System.Timers.Timer _curveAnimationTimer;
        private bool _deviceConnected;
        private bool _engineRunning;
        /// <summary>
        /// True from DisplayIgnitionTiming until FinishedDisplayCurve or Disconnect; while it is
        /// set, DetermineState disables all editing, storing and retrieving.
        /// </summary>
        private bool _displayingCurve = false;
        private bool _readingSettings = false;
        private bool _storingCurve = false;
        private bool _retrievingCurve = false;
        /// <summary>
        /// Static, so every TuneCurvesPanel shares it and each new panel replaces the instance with
        /// one bound to itself.
        /// </summary>
        public static TabOrderManager _tabOrderManager;
        private SmoothButton _ignitionTiming1Button = new SmoothButton(Properties.Resources.buttoncurve_1_on, Properties.Resources.buttoncurve_1_off, Properties.Resources.buttoncurve_1_on_hl);
        private SmoothButton _ignitionTiming2Button = new SmoothButton(Properties.Resources.buttoncurve_2_on, Properties.Resources.buttoncurve_2_off, Properties.Resources.buttoncurve_2_on_hl);
        private SmoothButton _storeCurve = new SmoothButton(Properties.Resources.buttonstore, Properties.Resources.buttonstore_off, Properties.Resources.buttonstore_on_mo);

        #endregion private properties

        #region contructors
        public TuneCurvesPanel() {
            // Set before any timing is read, so ActiveCurveId reads 1 even when nothing has been
            // loaded; FinishedDisplayCurve changes it only for timing Id 1 or 2.
            this.ActiveCurveId = 1;
            this.InitializeComponent();

            this.DoubleBuffered = true;

            // Hide the logo, it stays accessible
            this.mLogoPicture.Visible = false;

            _tabOrderManager = new TabOrderManager(this);
            _tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.Curves);

            this.mAdvanceCurve.Init(false);
            this.mVacuumCurve.Init(false);

            // These 60 by 60 sizes and Width-based positions hold only until Resize, which
            // recomputes both from mSizePercentage.
            Size lButtonSize = new Size(60, 60);

            this._ignitionTiming1Button.SetToolTip("Click to retrieve Ignition Timing setting 1");
            this._ignitionTiming1Button.Size = lButtonSize;
            // Width already comes from InitializeComponent here, so with its 800 pixel size the
            // buttons start at x = 715.
            this._ignitionTiming1Button.Location = new Point(Width - 85, 70);
            this._ignitionTiming1Button.Enabled = false;
            this.Controls.Add(this._ignitionTiming1Button);
            this._ignitionTiming1Button.Click += OnCurve1ButtonClick;

            this._ignitionTiming2Button.SetToolTip("Click to retrieve Ignition Timing setting 2");
            this._ignitionTiming2Button.Size = lButtonSize;
            this._ignitionTiming2Button.Location = new Point(Width - 85, 170);
            this._ignitionTiming2Button.Enabled = false;
            this.Controls.Add(this._ignitionTiming2Button);
            this._ignitionTiming2Button.Click += OnCurve2ButtonClick;

            this._storeCurve.SetToolTip("Click to store the current active Ignition Timing");
            this._storeCurve.Size = lButtonSize;
            this._storeCurve.Location = new Point(Width - 85, 260);
            this._storeCurve.Click += OnStoreCurveClick;
            this.Controls.Add(this._storeCurve);

            mSettingsAdvance.SetTitle("Centrifugal Advance TuneSettings");
            mSettingsAdvance.SetSpecialValueLabel("RPM limit :");

            mSettingsVacuum.SetTitle("MAP Advance/Retard TuneSettings");
            mSettingsVacuum.SetSpecialValueLabel("MAP start :");

            // Chart events: drags go to the advance editor, inserts and deletes change
            // IgnitionTiming, and selecting the chart makes it the key target.
            this.mAdvanceCurve.CurvePointDragUpdateEvent += OnAdvanceCurvePointDragUpdateEvent;
            this.mAdvanceCurve.CurvePointSelectedEvent += OnAdvanceCurvePointSelectedEvent;
            this.mAdvanceCurve.InsertCurvePointEvent += OnAdvanceCurveInsertPointEvent;
            this.mAdvanceCurve.DeletePointEvent += OnAdvanceCurveDeletePointEvent;
            this.mAdvanceCurve.SelectCurveEvent += OnFocusAdvanceCurveEvent;


            this.mVacuumCurve.CurvePointDragUpdateEvent += OnVacuumCurvePointDragUpdateEvent;
            this.mVacuumCurve.CurvePointSelectedEvent += OnVacuumCurvePointSelectedEvent;
            this.mVacuumCurve.InsertCurvePointEvent += OnVacuumCurveInsertPointEvent;
            this.mVacuumCurve.DeletePointEvent += OnVacuumCurveDeletePointEvent;
            this.mVacuumCurve.SelectCurveEvent += OnFocusVacuumCurveEvent;

            // Editor events: focus changes make the editor the key target, and value updates
            // change the chart or IgnitionTiming.
            this.mSettingsAdvance.FocusChangedEvent += this.OnFocusAdvanceCurvePointEvent;
            this.mSettingsAdvance.FocusSpecialValueChangedEvent += this.SettingsAdvanceFocusSpecialValueChangedEvent;
            this.mSettingsAdvance.CurvePointUpdateEvent += this.OnAdvanceCurvePointUpdateEvent;
            this.mSettingsAdvance.SpecialValueUpdateEvent += this.OnSettingsAdvanceSpecialValueUpdateEvent;
            this.mSettingsAdvance.InvalidValueUpdateEvent += this.OnInvalidValueUpdateEvent;

            this.mSettingsVacuum.CurvePointUpdateEvent += this.OnVacuumCurvePointUpdateEvent;
            this.mSettingsVacuum.FocusChangedEvent += this.OnFocusVacuumCurvePointEvent;
            this.mSettingsVacuum.FocusSpecialValueChangedEvent += this.SettingsVacuumFocusSpecialValueChangedEvent;
            this.mSettingsVacuum.SpecialValueUpdateEvent += this.OnSettingsVacuumSpecialValueUpdateEvent;
            this.mSettingsVacuum.InvalidValueUpdateEvent += this.OnInvalidValueUpdateEvent;

            // With no device and no timing this lands in the all-disabled branch, so the retrieve
            // buttons and store button start disabled.
            this.DetermineState();
        }
        #endregion contructors

        #region private methods
        /// <summary>
        /// Shows the rejected value together with the text box's limits, for example "Invalid
        /// value: '12'.  Valid range is between '0' and '10'", flagged as an error.
        /// </summary>
        private void OnInvalidValueUpdateEvent(SmoothTextBox pTextBox, double pValue) {
            DisplayStatusMessage("Invalid value: '" + pValue.ToString() + "'.  Valid range is between '" + pTextBox.MinimumValue + "' and '" + pTextBox.MaximumValue + "'", true);
        }
        #endregion private methods

        #region public methods
        /// <summary>
        /// Subscribes to the RPM and vacuum model values only when the displayRealTimeValue setting
        /// is on when this is called; handlers are added on each call and none are removed here.
        /// </summary>
        public void SetModel(Dictionary<int, ModelValue> pModel) {
            if (global::_galreLin.Properties.Settings.Default.displayRealTimeValue) {
                foreach (KeyValuePair<int, ModelValue> lModelValuePair in pModel) {
                    if (lModelValuePair.Key == CurrentEngineParameters.RPM) {
                        lModelValuePair.Value.ValueUpdateEvent += OnRPMValueUpdateEvent;
                    }
                    if (lModelValuePair.Key == CurrentEngineParameters.VACUUM) {
                        lModelValuePair.Value.ValueUpdateEvent += OnVacuumValueUpdateEvent;
                    }
                }
            }
        }
        /// <summary>
        /// Rescales before plotting: a value of 0.2 gives 0.2 * 100 + 100 = 120, and -0.3 gives 70.
        /// </summary>
        private void OnVacuumValueUpdateEvent(int pKey, float pNewValue) {
            this.mVacuumCurve.SetRealTimeValue(pNewValue * 100.0f + 100.0f);
        }

        private void OnRPMValueUpdateEvent(int pKey, float pNewValue) {
            this.mAdvanceCurve.SetRealTimeValue(pNewValue);
        }
        #endregion public methods
       
        #region accessors
        /// <summary>
        /// The setter passes the settings on to the vacuum chart only; the advance chart does not
        /// receive them here.
        /// </summary>
        public override TuneWindowSettings WindowSettings {
            get {
                return (this.mWindowSettings);
            }
            set {
                this.mWindowSettings = value;
                this.mVacuumCurve.Settings = value;
            }
        }


        /// <summary>
        /// Set only inside this class, by DisplayIgnitionTiming and by Disconnect, which clears it;
        /// editing handlers rely on it being non-null, which DetermineState ensures by enabling
        /// editing only when a timing is loaded.
        /// </summary>
        public _pelmeRio.Tune.IgnitionTiming IgnitionTiming {
            get {
                return this.mIgnitionTiming;
            }
            private set {
                this.mIgnitionTiming = value;
            }
        }
        public Description Description {
            get;
            set;
        }

        public int ActiveCurveId {
            get;
            set;
        }


        public bool Showing {
            get {
                return (this.mShowing);
            }
            set {
                this.mShowing = value;
                this.mAdvanceCurve.Showing = value;
                this.mVacuumCurve.Showing = value;
            }
        }

        /// <summary>
        /// Passes the flag to both charts and re-evaluates the controls, so any engine running
        /// state locks retrieve, store and editing.
        /// </summary>
        public bool EngineRunning {
            get {
                return this._engineRunning;
            }
            set {
                this._engineRunning = value;
                this.mAdvanceCurve.EngineRunning = value;
                this.mVacuumCurve.EngineRunning = value;
                this.DetermineState();
            }
        }

        public bool ReadingSettings {
            get {
                return this._readingSettings;
            }
            set {
                this._readingSettings = value;
                this.DetermineState();
            }
        }


        public bool StoringCurve {
            get {
                return this._storingCurve;
            }
            set {
                this._storingCurve = value;
                this.DetermineState();
            }
        }

        public bool RetrievingCurve {
            get {
                return this._retrievingCurve;
            }
            set {
                this._retrievingCurve = value;
                this.DetermineState();
            }
        }

        /// <summary>
        /// The branches form a table. When connected and busy (engine running, reading, storing or
        /// retrieving), all are off. When connected and idle, a loaded timing that is not being
        /// drawn enables all three, one being drawn disables all, and no timing enables retrieve
        /// only. When disconnected, a loaded, fully drawn timing allows editing but not retrieve or
        /// store; otherwise all are off.
        /// </summary>
        private void DetermineState() {
            // Off the UI thread the call is posted with BeginInvoke and returns at once, so the
            // controls change later on the UI thread.
            if (this.InvokeRequired) {
                this.BeginInvoke(new MethodInvoker(DetermineState));
            } else {
                if (this._deviceConnected) {
                    if (this._engineRunning || this._readingSettings || this._storingCurve || this.RetrievingCurve) {
                        this.EnableRetrieveTiming(false);
                        this.EnableStore(false);
                        this.EnableCurveEditing(false);
                    } else {
                        if (IgnitionTiming != null && !this._displayingCurve) {
                            this.EnableRetrieveTiming(true);
                            this.EnableCurveEditing(true);
                            this.EnableStore(true);
                        } else if (IgnitionTiming != null && this._displayingCurve) {
                            this.EnableRetrieveTiming(false);
                            this.EnableCurveEditing(false);
                            this.EnableStore(false);
                        } else if (IgnitionTiming == null) {
                            this.EnableRetrieveTiming(true);
                            this.EnableCurveEditing(false);
                            this.EnableStore(false);
                        }
                    }
                } else {
                    if (IgnitionTiming != null && !this._displayingCurve) {
                        this.EnableRetrieveTiming(false);
                        this.EnableCurveEditing(true);
                        this.EnableStore(false);
                    } else if (IgnitionTiming != null && this._displayingCurve) {
                        this.EnableRetrieveTiming(false);
                        this.EnableCurveEditing(false);
                        this.EnableStore(false);
                    } else if (IgnitionTiming == null) {
                        this.EnableRetrieveTiming(false);
                        this.EnableCurveEditing(false);
                        this.EnableStore(false);
                    }
                }
            }
        }

        /// <summary>
        /// The flag is not read; only the vacuum chart is repainted, so it redraws with whatever
        /// unit setting it reads itself.
        /// </summary>
        public void ShowMetricOrImperial(bool pShow) {
            this.mVacuumCurve.Invalidate();
        }

        #endregion accessors

        #region public methods
        /// <summary>
        /// Runs base.Connect before setting the connected flag, then re-evaluates so retrieve
        /// becomes available.
        /// </summary>
        public void Connect() {
            if (this.InvokeRequired) {
                this.BeginInvoke(new BasePanel.EmptyInvoker(Connect));
            } else {
                base.Connect();
                this._deviceConnected = true;
                this.DetermineState();
            }
        }

        /// <summary>
        /// Drops the loaded timing and clears all four displays, so DetermineState lands in the
        /// all-disabled branch. A store the unplug cut off is reported as failed, and a timing still
        /// being drawn stops being drawn.
        /// </summary>
        public void Disconnect() {
            if (this.InvokeRequired) {
                this.BeginInvoke(new BasePanel.EmptyInvoker(Disconnect));
            } else {
                base.Disconnect();
                // Must run before IgnitionTiming is set to null below, because the failure message
                // reads IgnitionTiming.Id.
                if (this._storingCurve) {
                    this.FinishedStoringIgnitionTiming(false);
                }
                if (this._displayingCurve) {
                    this._curveAnimationTimer.Stop();
                    this._displayingCurve = false;
                }
                this._deviceConnected = false;
                this.mAdvanceCurve.ClearCurve();
                this.mVacuumCurve.ClearCurve();
                this.mSettingsAdvance.ClearCurve();
                this.mSettingsVacuum.ClearCurve();
                this._ignitionTiming1Button.Active = false;
                this._ignitionTiming2Button.Active = false;
                this.IgnitionTiming = null;
                this.DetermineState();
            }
        }

        /// <summary>
        /// Writes straight into the loaded timing; this editor can only raise it while editing is
        /// enabled, which DetermineState allows only with a timing loaded.
        /// </summary>
        private void OnSettingsVacuumSpecialValueUpdateEvent(_pelmeRio.Tune.Curve pCurve, int pNewValue) {
            this.IgnitionTiming.StartVacuumRPM = pNewValue;
            DisplayStatusMessage("MAP start updated to " + pNewValue.ToString(), false);
        }

        private void OnSettingsAdvanceSpecialValueUpdateEvent(_pelmeRio.Tune.Curve pCurve, int pNewValue) {
            this.IgnitionTiming.MaxRPM = pNewValue;
            DisplayStatusMessage("Maximum RPM updated to " + pNewValue.ToString(), false);
        }

        /// <summary>
        /// Unlike the advance handler, the whole vacuum curve is reloaded into the chart rather
        /// than the single point, and the message counts points from 1, so Index 0 reads "point
        /// 1".
        /// </summary>
        private void OnVacuumCurvePointUpdateEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
            this.mVacuumCurve.SetCurve(pCurve);
            this.mVacuumCurve.SelectCurvePoint(pPoint);
            DisplayStatusMessage("Updated MAP point  " + (pPoint.Index + 1).ToString(), false);
        }

        /// <summary>
        /// Only the changed point is pushed to the chart, and it is then selected so the chart
        /// highlight follows the edited text box.
        /// </summary>
        private void OnAdvanceCurvePointUpdateEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
            this.mAdvanceCurve.UpdatePoint(pCurve, pPoint);
            this.mAdvanceCurve.SelectCurvePoint(pPoint);
            DisplayStatusMessage("Updated Advance point  " + (pPoint.Index + 1).ToString(), false);
        }

        /// <summary>
        /// Focusing a point field in the advance editor clears the selection on both charts, so
        /// arrow keys edit the field and do not move a chart point.
        /// </summary>
        private void OnFocusAdvanceCurvePointEvent(PointEditor pPointEditor, SmoothTextBox pTextBox) {
            this._focusCurve = null;
            this.mVacuumCurve.SelectCurvePoint(null);
            this.mAdvanceCurve.SelectCurvePoint(null);
            this._focusSettings = this.mSettingsAdvance;
        }
        /// <summary>
        /// Selecting the advance chart clears the vacuum selection and defocuses both editors, so
        /// only the chart takes keys.
        /// </summary>
        private void OnFocusAdvanceCurveEvent(_pelmeRio.Tune.Curve pCurve) {
            this._focusCurve = mAdvanceCurve;
            this.mVacuumCurve.SelectCurvePoint(null);
            this.mSettingsAdvance.DeFocus();
            this.mSettingsVacuum.DeFocus();
            this._focusSettings = null;
        }

        /// <summary>
        /// The special value field takes focus the same way, but only the advance chart's selection
        /// is cleared.
        /// </summary>
        private void SettingsAdvanceFocusSpecialValueChangedEvent(SmoothTextBox pTextBox) {
            this._focusCurve = null;
            this.mAdvanceCurve.SelectCurvePoint(null);
            this._focusSettings = this.mSettingsAdvance;
        }

        private void SettingsVacuumFocusSpecialValueChangedEvent(SmoothTextBox pTextBox) {
            this._focusCurve = null;
            this.mVacuumCurve.SelectCurvePoint(null);
            this._focusSettings = this.mSettingsVacuum;
        }

        private void OnFocusVacuumCurveEvent(_pelmeRio.Tune.Curve pCurve) {
            this._focusCurve = mVacuumCurve;
            this.mAdvanceCurve.SelectCurvePoint(null);
            this.mSettingsAdvance.DeFocus();
            this.mSettingsVacuum.DeFocus();
            this._focusSettings = null;
        }

        private void OnFocusVacuumCurvePointEvent(PointEditor pPointEditor, SmoothTextBox pTextBox) {
            this._focusCurve = null;
            this._focusSettings = this.mSettingsVacuum;
            this.mVacuumCurve.SelectCurvePoint(null);
            this.mAdvanceCurve.SelectCurvePoint(null);
        }

        /// <summary>
        /// Clears all three button highlights, locks the panel through RetrievingCurve and only
        /// then asks for timing 1, so no second request can start while the read runs.
        /// </summary>
        private void OnCurve1ButtonClick(object pSender, EventArgs pE) {
            Cursor.Current = Cursors.WaitCursor;

            this._ignitionTiming1Button.Active = false;
            this._ignitionTiming2Button.Active = false;
            this._storeCurve.Active = false;
            this.RetrievingCurve = true;
            this.DetermineState();
            this.InvokeReadIgnitionTimingEvent(1);
        }

        /// <summary>
        /// Same sequence as the first curve button, requesting timing 2.
        /// </summary>
        private void OnCurve2ButtonClick(object pSender, EventArgs pE) {
            Cursor.Current = Cursors.WaitCursor;

            this._ignitionTiming1Button.Active = false;
            this._ignitionTiming2Button.Active = false;
            this._storeCurve.Active = false;
            this.RetrievingCurve = true;
            this.DetermineState();
            this.InvokeReadIgnitionTimingEvent(2);
        }

        /// <summary>
        /// Replaces the loaded timing and empties all four views before drawing starts. Clearing
        /// RetrievingCurve with _displayingCurve already true keeps the panel locked for the whole
        /// drawing. The timer's SynchronizingObject is this panel, so each Elapsed tick runs on the
        /// UI thread 150 ms apart.
        /// </summary>
        public void DisplayIgnitionTiming(_pelmeRio.Tune.IgnitionTiming pIgnitionTiming) {
            this.IgnitionTiming = pIgnitionTiming;
            // Drawing restarts from the first point of each curve.
            this.mAnimateIndex = 0;
            this.mSettingsAdvance.ClearCurve();
            this.mAdvanceCurve.ClearCurve();
            this.mSettingsVacuum.ClearCurve();
            this.mVacuumCurve.ClearCurve();
            this.mAnimatingDisplayCurve = true;
            this._displayingCurve = true;
            this.RetrievingCurve = false;
            this.DetermineState();
            this._curveAnimationTimer = new System.Timers.Timer();
            this._curveAnimationTimer.Interval = 150;
            this._curveAnimationTimer.SynchronizingObject = this;
            this._curveAnimationTimer.Elapsed += new ElapsedEventHandler(OnCurveAnimationTimerElapsed);
            this._curveAnimationTimer.Start();
        }

        /// <summary>
        /// Runs on the UI thread, the timer's SynchronizingObject being this panel; a tick posted
        /// before the drawing finished or was stopped does nothing. Each 150 ms tick adds the point
        /// at mAnimateIndex to each curve that still has one. With 10 advance and 6 vacuum points,
        /// ticks 1 to 10 add points and tick 11 finds both exhausted and finishes, about 1.65 s in
        /// all.
        /// </summary>
        private void OnCurveAnimationTimerElapsed(object sender, ElapsedEventArgs e) {
            if (!this._displayingCurve) {
                return;
            }
            bool lFinished = true;

            if (this.mAnimateIndex < this.IgnitionTiming.AdvanceCurve.Points.Count) {
                _pelmeRio.Tune.CurvePoint lPoint = this.IgnitionTiming.AdvanceCurve.Points[this.mAnimateIndex];
                this.mAdvanceCurve.AddCurvePoint(this.IgnitionTiming.AdvanceCurve, lPoint);
                lFinished = false;
            }
            if (this.mAnimateIndex < this.IgnitionTiming.VacuumCurve.Points.Count) {
                _pelmeRio.Tune.CurvePoint lPoint = this.IgnitionTiming.VacuumCurve.Points[this.mAnimateIndex];
                this.mVacuumCurve.AddCurvePoint(this.IgnitionTiming.VacuumCurve, lPoint);
                lFinished = false;
            }
            // The index only advances while at least one curve still received a point; finishing
            // is left to FinishedDisplayCurve.
            if (lFinished) {
                this.FinishedDisplayCurve();
            } else {
                this.mAnimateIndex++;
            }
        }

        /// <summary>
        /// Reposts itself to the UI thread when called from another thread.
        /// </summary>
        private void FinishedDisplayCurve() {
            if (this.InvokeRequired) {
                this.BeginInvoke(new MethodInvoker(this.FinishedDisplayCurve));
            } else {
                // A new delegate for the same method and target compares equal to the one added,
                // so this removes the handler from this timer.
                this._curveAnimationTimer.Elapsed -= new ElapsedEventHandler(OnCurveAnimationTimerElapsed);
                this._curveAnimationTimer.Stop();
                this.mAnimatingDisplayCurve = false;
                // The editors receive the special values and curves only now, after the charts
                // have been fully drawn.
                this.mSettingsAdvance.SetSpecialValue(this.IgnitionTiming.AdvanceCurve, this.IgnitionTiming.MaxRPM);
                this.mSettingsVacuum.SetSpecialValue(this.IgnitionTiming.VacuumCurve, this.IgnitionTiming.StartVacuumRPM);
                this.mSettingsAdvance.SetCurve(this.IgnitionTiming.AdvanceCurve);
                this.mSettingsVacuum.SetCurve(this.IgnitionTiming.VacuumCurve);
                // Cleared before DetermineState so editing, and store when connected, become
                // available again.
                this._displayingCurve = false;
                this.DetermineState();
                // A timing whose Id is neither 1 nor 2 leaves both buttons unhighlighted and
                // ActiveCurveId unchanged.
                if (this.IgnitionTiming.Id == 1) {
                    this._ignitionTiming1Button.Active = true;
                    this.ActiveCurveId = 1;
                } else if (this.IgnitionTiming.Id == 2) {
                    this._ignitionTiming2Button.Active = true;
                    this.ActiveCurveId = 2;
                }

                // Limits are recomputed from the curves just loaded into the editors.
                this.mSettingsAdvance.UpdateMinMax(this.IgnitionTiming.AdvanceCurve);
                this.mSettingsVacuum.UpdateMinMax(this.IgnitionTiming.VacuumCurve);

                Cursor.Current = Cursors.Default;

                // Puts keyboard focus on the advance chart and restores the curves tab order.
                this.mAdvanceCurve.Focus();
                _tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.Curves);
                DisplayStatusMessage("Successfully read ignition timing " + this.IgnitionTiming.Id.ToString(), false);
            }
        }

        /// <summary>
        /// Snapshots both charts and passes the images, the timing, Description and a logo to the
        /// exporter's constructor; the images are disposed as soon as it returns, so the exporter
        /// must finish with them inside that call.
        /// </summary>
        public void PrintToPdf() {
            Image image1 = this.mAdvanceCurve.SaveToImage();
            Image image2 = this.mVacuumCurve.SaveToImage();
            new ExportIgnitionTimingPDF(this.IgnitionTiming, this.Description, image1, image2, _galreLin.Properties.Resources.lpglogo);
            image1.Dispose();
            image2.Dispose();
        }

        /// <summary>
        /// Sets the field directly rather than through StoringCurve, then locks the panel and hands
        /// the current timing to the store event.
        /// </summary>
        private void OnStoreCurveClick(object pSender, EventArgs pE) {
            Cursor.Current = Cursors.WaitCursor;

            this._storingCurve = true;
            this.DetermineState();
            this.InvokeStoreIgnitionTimingEvent(this.IgnitionTiming);
        }

        /// <summary>
        /// Clears the storing flag and re-evaluates the controls before reporting; IgnitionTiming
        /// must still be set here, since both messages read its Id.
        /// </summary>
        public void FinishedStoringIgnitionTiming(bool pSuccess) {
            Cursor.Current = Cursors.Default;

            this._storingCurve = false;
            this.DetermineState();
            if (pSuccess) {
                DisplayStatusMessage("Stored ignition timing " + this.IgnitionTiming.Id.ToString() + " succesfully", false);
            } else {
                DisplayStatusMessage("Failure storing ignition timing " + this.IgnitionTiming.Id.ToString() + "!", true);
            }
        }

        /// <summary>
        /// Dragging a chart point updates the matching text fields in the advance editor while the
        /// drag goes on.
        /// </summary>
        private void OnAdvanceCurvePointDragUpdateEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
            this.mSettingsAdvance.PointUpdate(pCurve, pPoint);
        }
        /// <summary>
        /// The model is changed first, then the editor and chart are both reloaded from it, and the
        /// selection is dropped because the point no longer exists.
        /// </summary>
        private void OnAdvanceCurveDeletePointEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
            this.IgnitionTiming.AdvanceCurve.RemoveRPMPoint(pPoint);

            this.mSettingsAdvance.SetCurve(this.IgnitionTiming.AdvanceCurve);
            this.mAdvanceCurve.SetCurve(this.IgnitionTiming.AdvanceCurve);
            this.mAdvanceCurve.SelectCurvePoint(null);

            // Removing a point always leaves room below MAX_NR_POINTS, so insert comes back after
            // a full curve loses a point.
            if (this.IgnitionTiming.AdvanceCurve.Points.Count < Curve.MAX_NR_POINTS) {
                mAdvanceCurve.EnableInsert(true);
            }
        }

        /// <summary>
        /// InsertRPMPoint returns the new point, which is selected after the editor and chart are
        /// reloaded from the model.
        /// </summary>
        private void OnAdvanceCurveInsertPointEvent(double pRPM, double pDegrees) {
            _pelmeRio.Tune.CurvePoint lPoint = this.IgnitionTiming.AdvanceCurve.InsertRPMPoint(pRPM, pDegrees);

            this.mSettingsAdvance.SetCurve(this.IgnitionTiming.AdvanceCurve);
            this.mAdvanceCurve.SetCurve(this.IgnitionTiming.AdvanceCurve);
            this.mAdvanceCurve.SelectCurvePoint(lPoint);

            // When this insert fills the curve to MAX_NR_POINTS, further inserts are disabled
            // until a delete frees a slot.
            if (this.IgnitionTiming.AdvanceCurve.Points.Count == Curve.MAX_NR_POINTS) {
                mAdvanceCurve.EnableInsert(false);
            }
        }

        private void OnAdvanceCurvePointSelectedEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
        }

        private void OnVacuumCurvePointDragUpdateEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
            this.mSettingsVacuum.PointUpdate(pCurve, pPoint);
        }
        /// <summary>
        /// Vacuum counterpart of the advance delete: change the model, reload both views, clear the
        /// selection, and re-enable insert.
        /// </summary>
        private void OnVacuumCurveDeletePointEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
            this.IgnitionTiming.VacuumCurve.RemoveVacuumPoint(pPoint);

            this.mSettingsVacuum.SetCurve(this.IgnitionTiming.VacuumCurve);
            this.mVacuumCurve.SetCurve(this.IgnitionTiming.VacuumCurve);
            this.mVacuumCurve.SelectCurvePoint(null);

            if (this.IgnitionTiming.VacuumCurve.Points.Count < Curve.MAX_NR_POINTS) {
                mVacuumCurve.EnableInsert(true);
            }
        }

        /// <summary>
        /// Vacuum counterpart of the advance insert, using the vacuum value as the position of the
        /// new point.
        /// </summary>
        private void OnVacuumCurveInsertPointEvent(double pVacuum, double pDegrees) {
            _pelmeRio.Tune.CurvePoint lPoint = this.IgnitionTiming.VacuumCurve.InsertVacuumPoint(pVacuum, pDegrees);

            this.mSettingsVacuum.SetCurve(this.IgnitionTiming.VacuumCurve);
            this.mVacuumCurve.SetCurve(this.IgnitionTiming.VacuumCurve);
            this.mVacuumCurve.SelectCurvePoint(lPoint);

            if (this.IgnitionTiming.VacuumCurve.Points.Count == Curve.MAX_NR_POINTS) {
                mVacuumCurve.EnableInsert(false);
            }
        }

        private void OnVacuumCurvePointSelectedEvent(_pelmeRio.Tune.Curve pCurve, _pelmeRio.Tune.CurvePoint pPoint) {
        }

        /// <summary>
        /// Switches both charts and both editors together, so one chart is never editable while the
        /// other is locked.
        /// </summary>
        public void EnableCurveEditing(bool pEnable) {
            this.mAdvanceCurve.Enabled = pEnable;
            this.mVacuumCurve.Enabled = pEnable;
            this.mAdvanceCurve.EnableChartArea(pEnable);
            this.mVacuumCurve.EnableChartArea(pEnable);
            this.mAdvanceCurve.EnableEditing(pEnable);
            this.mVacuumCurve.EnableEditing(pEnable);
            this.mSettingsVacuum.EnableSettings(pEnable);
            this.mSettingsAdvance.EnableSettings(pEnable);
        }

        /// <summary>
        /// Both retrieve buttons are always switched together.
        /// </summary>
        public void EnableRetrieveTiming(bool pEnable) {
            this._ignitionTiming1Button.Enabled = pEnable;
            this._ignitionTiming2Button.Enabled = pEnable;
        }

        public void EnableStore(bool pEnable) {
            this._storeCurve.Enabled = pEnable;
        }

        /// <summary>
        /// The chart takes precedence when one has focus; otherwise the focused editor receives the
        /// key with the shift state.
        /// </summary>
        public override void OnKeyDownEvent(KeyEventArgs e, bool pShiftPressed) {
            if (this._focusCurve != null) {
                this._focusCurve.OnKeyDownEvent(e);
            } else if (this._focusSettings != null) {
                this._focusSettings.OnKeyDownEvent(e, pShiftPressed);
            }
        }

        #endregion public methods

        #region public methods
        /// <summary>
        /// base.Resize runs first, ahead of the layout that reads mSizePercentage. With
        /// mSizePercentage 1.2 the charts become 600 by 300 at y 36 and y 372, and the buttons
        /// become 60 by 60 at x = Width - 70 and y 48, 114 and 204.
        /// </summary>
        public void Resize(Size pNewSize) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new BasePanel.ResizeInvoker(Resize), new object[] { pNewSize });
            } else {
                base.Resize(pNewSize);
                this.mAdvanceCurve.Resize(this.mSizePercentage);
                this.mAdvanceCurve.Size = new Size((int)(500 * this.mSizePercentage), (int)(250 * this.mSizePercentage));
                this.mAdvanceCurve.Location = new Point((int)(0 * this.mSizePercentage), (int)(30 * this.mSizePercentage));

                this.mSettingsAdvance.Resize(1.0f * this.mSizePercentage);
                // Right-aligns the editor, leaving a margin of 75 scaled pixels for the button
                // column.
                this.mSettingsAdvance.Location = new Point((int)(this.Size.Width - this.mSettingsAdvance.Size.Width - 75 * this.mSizePercentage), (int)(30 * this.mSizePercentage));

                this.mVacuumCurve.Resize(this.mSizePercentage);
                this.mVacuumCurve.Size = new Size((int)(500 * this.mSizePercentage), (int)(250 * this.mSizePercentage));
                this.mVacuumCurve.Location = new Point((int)(0 * this.mSizePercentage), (int)(310 * this.mSizePercentage));

                this.mSettingsVacuum.Resize(1.0f * this.mSizePercentage);
                this.mSettingsVacuum.Location = new Point((int)(this.Size.Width - this.mSettingsVacuum.Size.Width - 75 * this.mSizePercentage), (int)(310 * this.mSizePercentage));

                Size lButtonSize = new Size((int)(50 * this.mSizePercentage), (int)(50 * this.mSizePercentage));

                this._ignitionTiming1Button.Resize(lButtonSize);
                this._ignitionTiming1Button.Location = new Point(this.Width - lButtonSize.Width - 10, (int)(40 * this.mSizePercentage));

                this._ignitionTiming2Button.Resize(lButtonSize);
                this._ignitionTiming2Button.Location = new Point(this.Width - lButtonSize.Width - 10, (int)(95 * this.mSizePercentage));

                this._storeCurve.Resize(lButtonSize);
                this._storeCurve.Location = new Point(this.Width - lButtonSize.Width - 10, (int)(170 * this.mSizePercentage));

            }
        }
        #endregion public methods

        #region protected methods
        /// <summary>
        /// With no subscriber nothing is stored, yet the storing flag set by the click stays on
        /// until FinishedStoringIgnitionTiming is called.
        /// </summary>
        protected void InvokeStoreIgnitionTimingEvent(_pelmeRio.Tune.IgnitionTiming pIgnitionTiming) {
            if (this.StoreIgnitionTimingEvent != null) {
                this.StoreIgnitionTimingEvent(pIgnitionTiming);
            }
        }
        private void InvokeReadIgnitionTimingEvent(int pID) {
            // Copying the delegate to a local means the null test and the call use the same
            // subscriber list, even if another thread unsubscribes in between.
            ReadIgnitionTiming lHandler = this.ReadIgnitionTimingEvent;
            if (lHandler != null) {
                lHandler(pID);
            }
        }
        #endregion protected methods
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Index of the next point to draw, shared by both curves during the timed drawing and
        /// reset to 0 by DisplayIgnitionTiming.
        /// </summary>
        private int mAnimateIndex = 0;
        private bool mAnimatingDisplayCurve = false;
        private AdvanceCurve mAdvanceCurve;
        private CurveSettings mSettingsAdvance;
        private VaccumCurve mVacuumCurve;
        private CurveSettings mSettingsVacuum;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // base.Dispose runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.mVacuumCurve = new VaccumCurve();
            this.mSettingsAdvance = new CurveSettings();
            this.mAdvanceCurve = new AdvanceCurve();
            this.mSettingsVacuum = new CurveSettings();
            this.SuspendLayout();
            // 
            // mVacuumCurve
            // 
            this.mVacuumCurve.BackColor = Color.Black;
            this.mVacuumCurve.EngineRunning = false;
            this.mVacuumCurve.Location = new Point(22, 304);
            this.mVacuumCurve.Name = "mVacuumCurve";
            this.mVacuumCurve.Settings = null;
            this.mVacuumCurve.Showing = false;
            this.mVacuumCurve.Size = new Size(529, 244);
            this.mVacuumCurve.TabIndex = 2;
            // 
            // mSettingsAdvance
            // 
            this.mSettingsAdvance.BackColor = Color.Black;
            this.mSettingsAdvance.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.mSettingsAdvance.ForeColor = Color.White;
            this.mSettingsAdvance.Location = new Point(566, 27);
            this.mSettingsAdvance.Name = "mSettingsAdvance";
            this.mSettingsAdvance.Size = new Size(218, 271);
            this.mSettingsAdvance.TabIndex = 1;
            // 
            // mAdvanceCurve
            // 
            this.mAdvanceCurve.BackColor = Color.Transparent;
            this.mAdvanceCurve.EngineRunning = false;
            this.mAdvanceCurve.Location = new Point(22, 41);
            this.mAdvanceCurve.Name = "mAdvanceCurve";
            this.mAdvanceCurve.Settings = null;
            this.mAdvanceCurve.Showing = false;
            this.mAdvanceCurve.Size = new Size(529, 257);
            this.mAdvanceCurve.TabIndex = 0;
            // 
            // mSettingsVacuum
            // 
            this.mSettingsVacuum.BackColor = Color.Black;
            this.mSettingsVacuum.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.mSettingsVacuum.ForeColor = Color.White;
            this.mSettingsVacuum.Location = new Point(566, 304);
            this.mSettingsVacuum.Name = "mSettingsVacuum";
            this.mSettingsVacuum.Size = new Size(210, 275);
            this.mSettingsVacuum.TabIndex = 3;
            // 
            // TuneCurvesPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.BackColor = Color.Black;
            this.Controls.Add(this.mSettingsVacuum);
            this.Controls.Add(this.mVacuumCurve);
            this.Controls.Add(this.mSettingsAdvance);
            this.Controls.Add(this.mAdvanceCurve);
            this.DoubleBuffered = true;
            this.ForeColor = Color.Black;
            this.Name = "TuneCurvesPanel";
            this.Size = new Size(800, 604);
            this.Controls.SetChildIndex(this.mLogoPicture, 0);
            this.Controls.SetChildIndex(this.mAdvanceCurve, 0);
            this.Controls.SetChildIndex(this.mSettingsAdvance, 0);
            this.Controls.SetChildIndex(this.mVacuumCurve, 0);
            this.Controls.SetChildIndex(this.mSettingsVacuum, 0);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
