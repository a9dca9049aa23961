using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using _lanbeTo;
using _pelmeRio;

namespace _galreLin
{
    /// <summary>
    /// The first screen: the unit's live readings as gauges. Each token of the stream, e.g. "050",
    /// goes by its first hex digit to one model value: RPM, advance, vacuum, temperature and coil
    /// current as needle gauges, and the shift light with the active curve. The RPM gauge doubles
    /// as a stopwatch from a lower to an upper RPM.
    /// </summary>
    public partial class TuneDashboardPanel : BasePanel
    {
        #region private properties
        /// <summary>
        /// Key of the shift light and active curve; its token is "5", the curve and the flags.
        /// </summary>
        private const int CURVE_SHIFT_INDICATOR = 5;

        /// <summary>
        /// The curve image sits this far right of the shift light, at the design size.
        /// </summary>
        private const int CURVE_OFFSET = 70;

        /// <summary>
        /// The longest time the three-digit readout can show, in seconds.
        /// </summary>
        private const double MAX_TIMING_SECONDS = 99.9;

        /// <summary>
        /// Where each model value is drawn at the design size of 800x600. For the indicator it is
        /// the shift light.
        /// </summary>
        private static readonly Dictionary<int, Rectangle> mDesignBounds = new Dictionary<int, Rectangle>
        {
            { CurrentEngineParameters.RPM, new Rectangle(250, 40, 300, 300) },
            { CurrentEngineParameters.ADVANCE, new Rectangle(20, 80, 220, 220) },
            { CurrentEngineParameters.VACUUM, new Rectangle(560, 80, 220, 220) },
            { CurrentEngineParameters.TEMP, new Rectangle(130, 340, 200, 200) },
            { CurrentEngineParameters.COIL_CURRENT, new Rectangle(470, 340, 200, 200) },
            { CURVE_SHIFT_INDICATOR, new Rectangle(335, 410, 60, 60) }
        };

        private Dictionary<int, ModelValue> mModel = new Dictionary<int, ModelValue>();
        private FloatValue mRPMValue;
        private FloatValue mVacuumValue;
        private FloatValue mTemperatureValue;
        private CurveShiftIndicatorValue mCurveShiftIndicatorValue;

        private Stopwatch mRPMStopWatch = new Stopwatch();
        private bool mRPMTimingEnabled;
        private bool mRPMTimingArmed;
        private int mMinRPMStopWatch;
        private int mMaxRPMStopWatch;
        #endregion private properties

        #region constructors
        /// <summary>
        /// The ranges are those of TuneEngine: each gauge maps the unit's input range onto its
        /// value range, and defaults to input 0. Only the RPM gauge has the digit readout.
        /// </summary>
        public TuneDashboardPanel()
        {
            InitializeComponent();

            List<Image> lDigitImages = new List<Image>
            {
                Properties.Resources.digit_0, Properties.Resources.digit_1, Properties.Resources.digit_2,
                Properties.Resources.digit_3, Properties.Resources.digit_4, Properties.Resources.digit_5,
                Properties.Resources.digit_6, Properties.Resources.digit_7, Properties.Resources.digit_8,
                Properties.Resources.digit_9
            };
            this.mRPMValue = AddFloatValue(CurrentEngineParameters.RPM, "RPM", 0f, 8000f, 160,
                Properties.Resources.dash_rpm, null, lDigitImages, Properties.Resources.digit_dot);
            // The readout shows thousands with one decimal, e.g. 4500 RPM as 04.5.
            this.mRPMValue.DigitMultiplier = 0.01f;
            AddFloatValue(CurrentEngineParameters.ADVANCE, "Advance", 0f, 100f, 250,
                Properties.Resources.dash_advance, null, null, null);
            this.mVacuumValue = AddFloatValue(CurrentEngineParameters.VACUUM, "Vacuum", -1f, 1f, 200,
                Properties.Resources.dash_vacuum, Properties.Resources.dash_vacuum_imperial, null, null);
            this.mTemperatureValue = AddFloatValue(CurrentEngineParameters.TEMP, "Temp", -20f, 100f, 130,
                Properties.Resources.dash_temperature, Properties.Resources.dash_temperature_imperial, null, null);
            AddFloatValue(CurrentEngineParameters.COIL_CURRENT, "CoilCurrent", 0f, 1f, 51,
                Properties.Resources.dash_coilcurrent, null, null, null);

            Rectangle lBounds = mDesignBounds[CURVE_SHIFT_INDICATOR];
            this.mCurveShiftIndicatorValue = new CurveShiftIndicatorValue(CURVE_SHIFT_INDICATOR, "CurveShiftIndicator",
                lBounds.Location, new Point(lBounds.X + CURVE_OFFSET, lBounds.Y), lBounds.Size, 0,
                Properties.Resources.shiftlight_on, Properties.Resources.shiftlight_off,
                Properties.Resources.curve_1, Properties.Resources.curve_2,
                new List<Image>
                {
                    Properties.Resources.curve_1_tune_0, Properties.Resources.curve_1_tune_1, Properties.Resources.curve_1_tune_2,
                    Properties.Resources.curve_1_tune_3, Properties.Resources.curve_1_tune_4, Properties.Resources.curve_1_tune_5,
                    Properties.Resources.curve_1_tune_6
                },
                new List<Image>
                {
                    Properties.Resources.curve_2_tune_0, Properties.Resources.curve_2_tune_1, Properties.Resources.curve_2_tune_2,
                    Properties.Resources.curve_2_tune_3, Properties.Resources.curve_2_tune_4, Properties.Resources.curve_2_tune_5,
                    Properties.Resources.curve_2_tune_6
                });
            AddModelValue(this.mCurveShiftIndicatorValue);

            this.Resize(this.Size);
        }
        #endregion constructors

        #region accessors
        /// <summary>
        /// The gauges by their stream key; the curves panel listens to RPM and vacuum.
        /// </summary>
        public Dictionary<int, ModelValue> Model
        {
            get { return this.mModel; }
        }
        #endregion accessors

        #region public methods
        /// <summary>
        /// Hands one token of the stream to its model value: the first hex digit is the key, the
        /// rest is the value's data. A key that is not in the model is ignored.
        /// </summary>
        public void ProcessData(string pData)
        {
            int lKey;
            ModelValue lModelValue;
            if (int.TryParse(pData.Substring(0, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lKey)
                && this.mModel.TryGetValue(lKey, out lModelValue))
            {
                lModelValue.DataUpdate(pData.Substring(1));
            }
        }

        /// <summary>
        /// Puts every gauge back to its default; the needles sweep back. Called from a timer thread
        /// when the data stops.
        /// </summary>
        public void ResetModel()
        {
            foreach (ModelValue lModelValue in this.mModel.Values)
            {
                lModelValue.ResetToDefault();
            }
        }

        /// <summary>
        /// Writes one record in the order of the log header: curve, RPM, advance, vacuum,
        /// temperature, coil current and shift light. The logger adds the time stamp.
        /// </summary>
        public void LogDataUpdate()
        {
            TuneWindow.TuneLogger.Log(string.Format("{0};{1};{2};{3};{4};{5};{6}",
                this.mCurveShiftIndicatorValue.ActiveCurve,
                this.mModel[CurrentEngineParameters.RPM].CurrentValue,
                this.mModel[CurrentEngineParameters.ADVANCE].CurrentValue,
                this.mModel[CurrentEngineParameters.VACUUM].CurrentValue,
                this.mModel[CurrentEngineParameters.TEMP].CurrentValue,
                this.mModel[CurrentEngineParameters.COIL_CURRENT].CurrentValue,
                this.mCurveShiftIndicatorValue.ShiftActive));
        }

        /// <summary>
        /// Shows or hides the RPM stopwatch: the two dots on the RPM gauge and the time in its
        /// digits in place of the RPM.
        /// </summary>
        public void EnableRPMTiming(bool pEnable)
        {
            this.mRPMTimingEnabled = pEnable;
            this.mRPMValue.DrawRPMDots = pEnable;
            this.mRPMValue.UseCustomDigitValue = pEnable;
            this.RepaintModel();
        }

        /// <summary>
        /// A run starts when the RPM rises past pMin and ends when it reaches pMax.
        /// </summary>
        public void SetMinMaxRPMStopWatch(int pMin, int pMax)
        {
            this.mMinRPMStopWatch = pMin;
            this.mMaxRPMStopWatch = pMax;
            this.mRPMValue.MinRPMDot = pMin;
            this.mRPMValue.MaxRPMDot = pMax;
            this.RepaintModel();
        }

        /// <summary>
        /// Ends a run; the time so far stays shown. The next run starts once the RPM has been
        /// below the lower RPM again.
        /// </summary>
        public void StopTiming()
        {
            this.mRPMStopWatch.Stop();
            this.mRPMTimingArmed = false;
        }

        /// <summary>
        /// true shows the vacuum and temperature gauges in imperial units, false in metric.
        /// </summary>
        public void ShowMetricOrImperial(bool pMetricOrImperial)
        {
            this.mVacuumValue.ShowAlternateBackground = pMetricOrImperial;
            this.mTemperatureValue.ShowAlternateBackground = pMetricOrImperial;
            this.RepaintModel();
        }

        /// <summary>
        /// Scales the panel and every gauge from the design size of 800x600. Marshalled like the
        /// curves panel's Resize.
        /// </summary>
        public void Resize(Size pNewSize)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new BasePanel.ResizeInvoker(Resize), new object[] { pNewSize });
                return;
            }
            base.Resize(pNewSize);
            foreach (ModelValue lModelValue in this.mModel.Values)
            {
                Rectangle lBounds = ScaleRectangle(mDesignBounds[lModelValue.Key]);
                lModelValue.Location = lBounds.Location;
                lModelValue.Resize(lBounds.Size);
            }
            Rectangle lLightBounds = ScaleRectangle(mDesignBounds[CURVE_SHIFT_INDICATOR]);
            this.mCurveShiftIndicatorValue.LocationS = lLightBounds.Location;
            this.mCurveShiftIndicatorValue.LocationCurve = new Point(lLightBounds.X + (int)(CURVE_OFFSET * this.mSizePercentage), lLightBounds.Y);
            this.Invalidate();
        }
        #endregion public methods

        #region protected methods
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (ModelValue lModelValue in this.mModel.Values)
            {
                lModelValue.Paint(e.Graphics);
            }
            e.Graphics.ResetTransform();
        }
        #endregion protected methods

        #region private methods
        private FloatValue AddFloatValue(int pKey, string pName, float pMinValue, float pMaxValue, float pMaxInputValue,
            Image pBackgroundImage, Image pAlternateBackgroundImage, List<Image> pDigitImages, Image pDotImage)
        {
            Rectangle lBounds = mDesignBounds[pKey];
            FloatValue lFloatValue = new FloatValue(pKey, pName, lBounds.Location, lBounds.Size, pMinValue, pMaxValue,
                0, pMaxInputValue, 0, pBackgroundImage, Properties.Resources.dash_needle,
                pAlternateBackgroundImage != null, pDigitImages, pDotImage);
            if (pAlternateBackgroundImage != null)
            {
                lFloatValue.InitAlternateBackground(pAlternateBackgroundImage);
            }
            AddModelValue(lFloatValue);
            return lFloatValue;
        }

        private void AddModelValue(ModelValue pModelValue)
        {
            this.mModel.Add(pModelValue.Key, pModelValue);
            pModelValue.ValueUpdateEvent += OnModelValueUpdateEvent;
        }

        /// <summary>
        /// Runs on the thread that moved the value: the receiving thread or an animation timer.
        /// </summary>
        private void OnModelValueUpdateEvent(int pKey, float pNewValue)
        {
            if (pKey == CurrentEngineParameters.RPM)
            {
                UpdateRPMTiming(pNewValue);
            }
            RepaintModel();
        }

        /// <summary>
        /// Below the lower RPM the stopwatch is armed; passing it starts a run, and reaching the
        /// upper RPM ends it. While it runs the digits show the seconds so far.
        /// </summary>
        private void UpdateRPMTiming(float pRPM)
        {
            if (!this.mRPMTimingEnabled)
            {
                return;
            }
            if (pRPM < this.mMinRPMStopWatch)
            {
                this.mRPMStopWatch.Reset();
                this.mRPMTimingArmed = true;
            }
            else if (this.mRPMTimingArmed)
            {
                this.mRPMTimingArmed = false;
                this.mRPMStopWatch.Start();
            }
            if (this.mRPMStopWatch.IsRunning)
            {
                if (pRPM >= this.mMaxRPMStopWatch)
                {
                    this.mRPMStopWatch.Stop();
                }
                this.mRPMValue.CustomDigitValue = Math.Min(this.mRPMStopWatch.Elapsed.TotalSeconds, MAX_TIMING_SECONDS);
            }
        }

        private void RepaintModel()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new BasePanel.EmptyInvoker(RepaintModel));
                return;
            }
            this.Invalidate();
        }

        private Rectangle ScaleRectangle(Rectangle pRectangle)
        {
            return new Rectangle((int)(pRectangle.X * this.mSizePercentage), (int)(pRectangle.Y * this.mSizePercentage),
                (int)(pRectangle.Width * this.mSizePercentage), (int)(pRectangle.Height * this.mSizePercentage));
        }
        #endregion private methods
    }
}
