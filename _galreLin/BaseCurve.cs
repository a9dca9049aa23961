/*
 * Shows an editable curve of ignition degrees against RPM or vacuum on a Dundas chart and turns
 * mouse and keyboard input into edits of that curve. A derived control passes its chart and series
 * to InitSeries, which wires the mouse, tooltip and menu handlers. SetCurve or AddCurvePoint then
 * fill the series with one DataPoint per CurvePoint, and an "Index" attribute links each pair.
 * Dragging or arrow keys write new degrees straight into the selected CurvePoint and raise
 * CurvePointDragUpdateEvent. Insert and delete only raise events for the owner to act on. Shared
 * state is mCurve, mSeries and the selected DataPoint/CurvePoint pair; the protected Paint*
 * helpers draw overlays from the same state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using _pelmeRio.Tune;
using System.Drawing.Imaging;
using System.IO;
using System.Globalization;

namespace _galreLin
{
    /// <summary>
    /// Base control for curve charts. It has no chart of its own until a derived class calls
    /// InitSeries, and its protected Paint* methods take chart paint arguments for the derived
    /// control to use.
    /// </summary>
    public class BaseCurve : UserControl
    {
        /// <summary>
        /// Set only by InitSeries. Most members use it without a null check, so InitSeries has to
        /// run before them.
        /// </summary>
        protected Dundas.Charting.WinControl.Chart mChart;
        protected ChartArea mChartArea;
        Series mSeries;
        /// <summary>
        /// The selection is held as a pair, the chart point and the model point with the same
        /// Index. Both are null when nothing is selected, and OnMouseMove drags only while the
        /// DataPoint is set.
        /// </summary>
        DataPoint mSelectedDataPoint;
        CurvePoint mSelectedCurvePoint;
        /// <summary>
        /// The model being shown. It is null before SetCurve or AddCurvePoint and again after
        /// ClearCurve; GetPointLabel and PaintRealTimeValue check for that.
        /// </summary>
        Curve mCurve;
        ContextMenuStrip mContextMenuStrip;
        protected bool mEnableEditing;
        protected bool mSmallVersion;
        bool mEngineRunning;
        /// <summary>
        /// Format for degrees in labels, with one decimal: 12.345 becomes "12.3" and 0.04 becomes
        /// "0.0".
        /// </summary>
        string mYValueMask = "##0.0";
        /// <summary>
        /// Step for X values of inserted points and for X in labels. It is 100 here, and derived
        /// classes can change it.
        /// </summary>
        protected double mRoundBy = 100;
        ToolStripMenuItem mInsertMenuItem = new ToolStripMenuItem();
        ToolStripMenuItem mDeleteMenuItem = new ToolStripMenuItem();

        private string mToolTipText = "";

        protected Font mLabelFont;
        protected float mDefaultTitleFontSize = 10.25f;
        protected float mDefaultLabelFontSize = 8.25f;
        /// <summary>
        /// Display scale kept between 1 and 1.5 by Resize. It multiplies fonts, line widths, marker
        /// sizes, the 5-pixel hit radius and label offsets.
        /// </summary>
        protected float mSizePercentage = 1.0f;
        /// <summary>
        /// Marker sizes in pixels at scale 1. At scale 1.5 they become 9 and 12.
        /// </summary>
        int mMarkerSize = 6;
        int mMarkerSizeSelected = 8;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Signatures used with BeginInvoke so that calls from other threads run again on the UI
        /// thread.
        /// </summary>
        private delegate void EmptyInvoker();
        private delegate void SetCurvePointInvoker(Curve pCurve, CurvePoint pPoint);
        private delegate void FloatInvoker(float pFloat);
        private delegate void BoolInvoker(bool pBool);

        public bool Showing { get; set; }
        /// <summary>
        /// X-axis value at which PaintRealTimeValue draws the live vertical line. SetRealTimeValue
        /// writes it.
        /// </summary>
        protected float mDisplayRealTimeValue;
        /// <summary>
        /// Stored only in the throttled branch of OnMouseMove, so the crosshair is drawn at the
        /// last stored position rather than at every move.
        /// </summary>
        private System.Drawing.Point mMouseLocation;
        private bool mDrawCrossHair;
        protected bool mEnableChartArea;
        protected bool mRedrawn;

        /// <summary>
        /// Times of the last throttled repaints. OnMouseMove and SetRealTimeValue each skip a
        /// repaint until 40 ms have passed since theirs.
        /// </summary>
        private DateTime mLastCrossHairPaint = DateTime.Now;
        private DateTime mLastRealTimeValuePaint = DateTime.Now;

        private static readonly Color mAxisLinesColor = Color.DarkRed;
        private static readonly Color mCrossHairColor = Color.FromArgb(40, 40, 40);
        
        /// <summary>
        /// Pens and brush are built once and reused on every paint. PaintAxisLines resets the axis
        /// pen width each time.
        /// </summary>
        private readonly Pen mAxisLinesPen = new Pen(mAxisLinesColor, 1.0f);
        private readonly Pen mCrossHairPen = new Pen(mCrossHairColor, 1.0f);
        readonly Brush mCrossHairBrush = new SolidBrush(mCrossHairColor);

        /// <summary>
        /// Crosshair end points are kept in fields and overwritten on each PaintCrossHair.
        /// </summary>
        PointF mCrossHairPoint1;
        PointF mCrossHairPoint2;
        PointF mCrossHairPoint3;
        PointF mCrossHairPoint4;

        /// <summary>
        /// Insert handlers get the X value already rounded to a multiple of mRoundBy, plus the
        /// degrees. Unlike the other events, they get no Curve.
        /// </summary>
        public delegate void InsertCurvePoint(double pRPM, double pDegrees);

        public event CurvePointDragUpdate CurvePointDragUpdateEvent;
        public delegate void CurvePointDragUpdate(Curve pCurve, CurvePoint pPoint);
        public event CurvePointSelected CurvePointSelectedEvent;
        public delegate void CurvePointSelected(Curve pCurve, CurvePoint pPoint);
        public event InsertCurvePoint InsertCurvePointEvent;
        public event DeleteCurvePoint DeletePointEvent;
        public delegate void DeleteCurvePoint(Curve pCurve, CurvePoint pPoint);
        public event SelectCurve SelectCurveEvent;
        public delegate void SelectCurve(Curve pCurve);

        /// <summary>
        /// Builds the control and its context menu and sets the label font to 8.25 pt at scale 1.
        /// The chart is attached later, through InitSeries.
        /// </summary>
        public BaseCurve()
        {
            Showing = false;

            InitializeComponent();
            InitContextMenu();
            var fontFamily = FontFamily.GenericSansSerif;
            mLabelFont = new Font(fontFamily, mDefaultLabelFontSize * mSizePercentage, FontStyle.Regular, GraphicsUnit.Point);
        }

        /// <summary>
        /// Supplies chart tooltips. Over the plot or gridlines it shows the text from
        /// SetToolTipText when that text is non-empty. Over a data point it shows that point's
        /// coordinates, but only within the hit radius.
        /// </summary>
        private void OnGetToolTipText(object sender, ToolTipEventArgs e)
        {
            if (e.HitTestResult.ChartElementType == ChartElementType.PlottingArea ||
               e.HitTestResult.ChartElementType == ChartElementType.Gridlines)
            {
                if (mToolTipText.Length > 0)
                {
                    e.Text = mToolTipText;
                }
            }
            else if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
            {
                DataPoint point = GetNearestPointPixel(e.X, e.Y);
                if (point != null)
                {
                    // Hit radius in pixels is 5 times the scale, so 5 at scale 1 and 7.5 at scale
                    // 1.5. OnMouseDown and OnMouseMove use the same test.
                    if (CalculateDistancePoint(point, e.X, e.Y) < 5 * mSizePercentage)
                    {
                        e.Text = GetPointLabel(point.XValue, point.YValues[0]);
                    }
                }
            }
        }

        /// <summary>
        /// May be called from any thread. Off the UI thread the call is queued with BeginInvoke and
        /// returns at once, and the value is applied later.
        /// </summary>
        public void SetRealTimeValue(float pValue)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FloatInvoker(SetRealTimeValue), new object[] { pValue });
                return;
            }

            // The value is stored on every call. Only the repaint is throttled, so a value that
            // arrives within 40 ms of the last repaint shows up with the next repaint.
            this.mDisplayRealTimeValue = pValue;

            //If more than 40ms pased since last update - draw crosshair again because of update in real time value bar
            if (DateTime.Now.Subtract(mLastRealTimeValuePaint).TotalSeconds > 0.04)
            {
                mLastRealTimeValuePaint = DateTime.Now;
                mChart.Refresh();
            }
        }

        /// <summary>
        /// Disables the Context Menu, note that its state cannot be restored.
        /// </summary>
        public void DisableContextMenu()
        {
            mChart.ContextMenuStrip = null;
        }

        public void SetToolTipText(string pText)
        {
            mToolTipText = pText;
        }

        public TuneWindowSettings Settings { get; set; }

        public bool EngineRunning
        {
            get
            {
                return mEngineRunning;
            }
            set
            {
                mEngineRunning = value;
                // This repaints the control and its chart so the live-value marker appears or
                // disappears.
                this.Invalidate(true);
            }
        }

        /// <summary>
        /// The hosting form forwards keys here. Nothing happens without a selected point. Delete
        /// only raises DeletePointEvent, and Up or Down move the point by 0.1 degree.
        /// </summary>
        public void OnKeyDownEvent(KeyEventArgs e)
        {
            if (mSelectedCurvePoint != null)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    InvokeDeleteCurvePointEvent(mSelectedCurvePoint);
                }
                else if (e.KeyCode == Keys.Up)
                {
                    // The DataPoint is looked up again by Index, so MoveSelectedDataPoint updates
                    // the chart point that matches the selected CurvePoint.
                    this.mSelectedDataPoint = GetDataPoint(mSelectedCurvePoint);
                    // One key press is 0.1 degree, so 12.3 becomes 12.4 before limits apply.
                    double newValue = mSelectedCurvePoint.Degrees;
                    newValue += 0.1;
                    newValue = LimitYValue(mCurve, mSelectedCurvePoint, newValue);

                    MoveSelectedDataPoint(newValue);
                }
                else if (e.KeyCode == Keys.Down)
                {
                    this.mSelectedDataPoint = GetDataPoint(mSelectedCurvePoint);
                    double newValue = mSelectedCurvePoint.Degrees;
                    newValue -= 0.1;
                    newValue = LimitYValue(mCurve, mSelectedCurvePoint, newValue);

                    MoveSelectedDataPoint(newValue);
                }
            }
        }

        /// <summary>
        /// Makes sure all points stay within scaling
        /// </summary>
        /// <param name="pCurve"></param>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        private double LimitYValue(Curve pCurve, CurvePoint pPoint, double pNewValue)
        {
            // First clamps the value to the Y-axis range, then applies the vacuum sign rule.
            double newValue = pNewValue;

            if (newValue > mChartArea.AxisY.Maximum)
            {
                newValue = mChartArea.AxisY.Maximum;
            }
            if (newValue < mChartArea.AxisY.Minimum)
            {
                newValue = mChartArea.AxisY.Minimum;
            }

            // The vacuum rule reads mSelectedCurvePoint. At vacuum 100 the degrees are pinned to
            // 0, below 100 they cannot go negative, and above 100 they cannot go positive. For
            // example, vacuum 80 with -0.5 gives 0.
            if (mCurve.Type == CurveType.Vacuum)
            {
                if (mSelectedCurvePoint.Vacuum < 100 && newValue < 0)
                {
                    newValue = 0;
                }
                if (mSelectedCurvePoint.Vacuum > 100 && newValue > 0)
                {
                    newValue = 0;
                }
                if (mSelectedCurvePoint.Vacuum == 100)
                {
                    newValue = 0;
                }
            }

            return newValue;
        }

        /// <summary>
        /// Returns null for null and the same instance when the size already matches. Otherwise it
        /// returns a new Font with the same name, style, unit and GDI settings.
        /// </summary>
        public static Font ChangeFontSize(Font font, float fontSize)
        {
            if (font == null)
                return null;

            if (font.Size == fontSize)
            {
                return font;
            }
            
            return new Font(font.Name, fontSize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }

        /// <summary>
        /// Rescales fonts, line widths and markers. The factor is clamped to 1..1.5, so 2 becomes
        /// 1.5, which gives a label font of 8.25 × 1.5 = 12.375 pt.
        /// </summary>
        public void Resize(float pSizePercentage)
        {
            if (pSizePercentage < 1)
                pSizePercentage = 1;
            if (pSizePercentage > 1.5f)
                pSizePercentage = 1.5f;

            this.mSizePercentage = pSizePercentage;

            var fontFamily = FontFamily.GenericSansSerif;

            this.mLabelFont = new Font(fontFamily, mDefaultLabelFontSize * this.mSizePercentage, FontStyle.Regular, GraphicsUnit.Point);
            this.mChart.Titles[0].Font = new Font(fontFamily, mDefaultTitleFontSize * pSizePercentage, FontStyle.Bold);
            this.mChart.Font = new Font(fontFamily, mDefaultTitleFontSize * pSizePercentage);
            // The casts to int truncate. At scale 1.5 the border is (int)4.5 = 4 and the shadow is
            // 3.
            this.mSeries.BorderWidth = (int)(3 * pSizePercentage);
            this.mSeries.ShadowOffset = (int)(2 * pSizePercentage);
            this.mSeries.Font = mLabelFont;
            this.mChartArea.AxisX.TitleFont = mLabelFont;
            this.mChartArea.AxisY.TitleFont = mLabelFont;
            this.mChartArea.AxisX.LabelStyle.Font = mLabelFont;
            this.mChartArea.AxisY.LabelStyle.Font = mLabelFont;

            // Marker sizes are reapplied to every point so that the selected one stays larger at
            // the new scale.
            foreach (DataPoint point in mSeries.Points)
            {
                if (point == mSelectedDataPoint)
                {
                    point.MarkerSize = (int)(mMarkerSizeSelected * this.mSizePercentage);
                }
                else
                {
                    point.MarkerSize = (int)(mMarkerSize * this.mSizePercentage);
                }
            }

            this.mChart.Refresh();
        }

        public void EnableInsert(bool pEnable)
        {
            mInsertMenuItem.Enabled = pEnable;
        }

        public void EnableDelete(bool pEnable)
        {
            mDeleteMenuItem.Enabled = pEnable;
        }

        /// <summary>
        /// Renders a 1200×600 PNG with black title and axis text, then puts back the colors and the
        /// control size saved beforehand. The returned Image is decoded from the in-memory stream.
        /// </summary>
        public Image SaveToImage()
        {
            var size = Size;
            Size = new Size(1200, 600);

            //Black on white for exported images
            var titleColor = mChart.Titles[0].Color;
            var axisX = mChart.ChartAreas["Default"].AxisX;
            var axisY = mChart.ChartAreas["Default"].AxisY;
            var lAxisXTitleColor = axisX.TitleColor;
            var lAxisXLabelColor = axisX.LabelStyle.FontColor;
            var lAxisYTitleColor = axisY.TitleColor;
            var lAxisYLabelColor = axisY.LabelStyle.FontColor;
            mChart.Titles[0].Color = Color.Black;
            axisX.TitleColor = Color.Black;
            axisX.LabelStyle.FontColor = Color.Black;
            axisY.TitleColor = Color.Black;
            axisY.LabelStyle.FontColor = Color.Black;

            // The chart renders at the temporary size and colors set above, before anything is
            // restored.
            var ms = new MemoryStream();
            mChart.SaveAsImage(ms, ImageFormat.Png);
            var image = Image.FromStream(ms);

            //Restore original colors
            mChart.Titles[0].Color = titleColor;
            axisX.TitleColor = lAxisXTitleColor;
            axisX.LabelStyle.FontColor = lAxisXLabelColor;
            axisY.TitleColor = lAxisYTitleColor;
            axisY.LabelStyle.FontColor = lAxisYLabelColor;

            Size = size;
            return image;
        }
        
        /// <summary>
        /// Detaches the model and leaves one plain point at (0,0) with no Index attribute. It also
        /// switches editing off, which clears the selection if editing was on.
        /// </summary>
        public void ClearCurve()
        {
            mCurve = null;
            mSeries.Points.Clear();
            mSeries.Points.AddXY(0.0, 0.0);
            EnableEditing(false);
            mChart.Refresh();
        }

        /// <summary>
        /// Adds points one at a time and can be called from any thread. A point with Index 0 starts
        /// a new series, so the other points must arrive after it in order.
        /// </summary>
        public void AddCurvePoint(Curve pCurve, CurvePoint pPoint)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SetCurvePointInvoker(AddCurvePoint), new object[] { pCurve, pPoint });
                return;

            }

            mCurve = pCurve;

            if (pPoint.Index == 0)
            {
                if (mSeries.Points.Count > 0)
                {
                    mSeries.Points.Clear();
                }
            }

            // Only centrifugal and vacuum curves add a point. X is RPM for the first and vacuum
            // for the second, and Y is always degrees.
            if (pCurve.Type == CurveType.CentrifugalSpeed)
            {
                AddXY(pPoint, pPoint.RPM, pPoint.Degrees);
            }
            if (pCurve.Type == CurveType.Vacuum)
            {
                AddXY(pPoint, pPoint.Vacuum, pPoint.Degrees);
            }

            // Delete stays off until OnMouseDown selects a point that may be deleted.
            mDeleteMenuItem.Enabled = false;
            mChart.Refresh();
        }

        /// <summary>
        /// Sets the curve.
        /// </summary>
        /// <param name="pCurve">The pcurve.</param>
        public void SetCurve(Curve pCurve)
        {
            // Rebuilds the whole series from pCurve.Points in list order, dropping any earlier
            // points. The previous selection's DataPoint is no longer in the series.
            mCurve = pCurve;
            mSeries.Points.Clear();
            for (int i = 0; i < pCurve.Points.Count; i++)
            {
                CurvePoint point = pCurve.Points[i];
                if (pCurve.Type == CurveType.CentrifugalSpeed)
                {
                    AddXY(point, point.RPM, point.Degrees);                    
                }
                if (pCurve.Type == CurveType.Vacuum)
                {
                    AddXY(point, point.Vacuum, point.Degrees);
                    
                }
            }

            mDeleteMenuItem.Enabled = false;

            mChart.Refresh();
        }

        /// <summary>
        /// Updates the point.
        /// </summary>
        /// <param name="pCurve">The pcurve.</param>
        /// <param name="pPoint">The ppoint.</param>
        public void UpdatePoint(Curve pCurve, CurvePoint pPoint)
        {
            // Copies a model point's current X and degrees into the DataPoint with the same Index,
            // refreshes its tooltip and makes it the selection. It picks X from mCurve's type.
            DataPoint point = GetDataPoint(pPoint);

            if (mCurve.Type == CurveType.CentrifugalSpeed)
            {
                point.XValue = pPoint.RPM;
            }
            else if (mCurve.Type == CurveType.Vacuum)
            {
                point.XValue = pPoint.Vacuum;
            }
            point.YValues[0] = pPoint.Degrees;
            point.ToolTip = GetPointLabel(point.XValue, point.YValues[0]);
            SelectCurvePoint(pPoint);
            mChart.Refresh();
        }

        /// <summary>
        /// Enables or disables editing of the curve
        /// </summary>
        /// <param name="pEnableSettings"></param>
        public void EnableEditing(bool pEnableSettings)
        {
            // Does nothing when the state is unchanged. On a change it clears the selection,
            // raises CurvePointSelectedEvent with null and enables or disables the context menu to
            // match.
            if (pEnableSettings == mEnableEditing)
            {
                return;
            }

            mEnableEditing = pEnableSettings;
            SelectCurvePoint(null);
            InvokeSelectCurvePointEvent(null);
            mContextMenuStrip.Enabled = pEnableSettings;
        }
        
        /// <summary>
        /// Enables or disables the chart area
        /// </summary>
        /// <param name="pEnable"></param>
        public void EnableChartArea(bool pEnable)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new BoolInvoker(EnableChartArea), new object[] { pEnable });
                return;
            }
           
            // Changes only the plot background and the mEnableChartArea flag; editing is
            // unaffected.
            var area = mChart.ChartAreas["Default"];
            mEnableChartArea = pEnable;
            if (pEnable)
            {
                area.BackColor = Color.WhiteSmoke;
            }
            else
            {
                area.BackColor = Color.Gray;
            }
        }

        /// <summary>
        /// A double-click away from the points inserts one where the mouse is, as the context
        /// menu's Insert does; OnMouseDown has just decided whether insert is allowed there.
        /// </summary>
        private void CurveDoubleClick(object sender, EventArgs pE)
        {
            if (mEnableEditing && mInsertMenuItem.Enabled)
            {
                // MousePosition is in screen coordinates, so it is converted to client coordinates
                // before InsertPointAt.
                InsertPointAt(this.PointToClient(Control.MousePosition));
            }
        }

        /// <summary>
        /// Tags each chart point with its CurvePoint's Index as a string, for example 3 becomes
        /// "3". GetCurvePoint and GetDataPoint find pairs by comparing these strings.
        /// </summary>
        public void AddXY(CurvePoint pPoint, double pX, double pY)
        {
            var point = new DataPoint(pX, pY);
            SetPointAttributes(point);
            point.SetAttribute("Index", pPoint.Index.ToString());
            mSeries.Points.Add(point);
        }

        private void SetPointAttributes(DataPoint pPoint)
        {
            pPoint.MarkerStyle = MarkerStyle.Circle;
            pPoint.MarkerSize = (int)(mMarkerSize * mSizePercentage);
            pPoint.MarkerColor = Color.GhostWhite;
        }

        /// <summary>
        /// Records the selection and recolors every point: the selected one is larger and light
        /// green, the rest are normal size and GhostWhite. Passing null clears the selection. No
        /// event is raised here.
        /// </summary>
        public void SelectCurvePoint(CurvePoint pPoint)
        {
            DataPoint selectedPoint = null;
            if (pPoint != null)
            {
                selectedPoint = GetDataPoint(pPoint);
            }
            mSelectedDataPoint = selectedPoint;
            mSelectedCurvePoint = pPoint;
            foreach (DataPoint point in mSeries.Points)
            {
                if (selectedPoint != null && point == selectedPoint)
                {
                    point.MarkerStyle = MarkerStyle.Circle;
                    point.MarkerSize = (int)(mMarkerSizeSelected * mSizePercentage);
                    point.MarkerColor = Color.LightGreen;
                    point.FontColor = Color.FromArgb(80, 80, 80);
                }
                else
                {
                    point.MarkerStyle = MarkerStyle.Circle;
                    point.MarkerSize = (int)(mMarkerSize * mSizePercentage);
                    point.MarkerColor = Color.GhostWhite;
                }
            }
        }

        /// <summary>
        /// Returns the curvepoint
        /// </summary>
        /// <param name="pPoint">Datapoint.</param>
        /// <returns></returns>
        private CurvePoint GetCurvePoint(DataPoint pPoint)
        {
            // Linear search of mCurve.Points for the same Index string. Returns null when no point
            // matches.
            for (int i = 0; i < mCurve.Points.Count; i++)
            {
                CurvePoint point = mCurve.Points[i];
                string index = pPoint.GetAttribute("Index");
                if (point.Index.ToString() == index)
                {
                    return point;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the data point for the curve point.
        /// </summary>
        /// <param name="pPoint">Curve point.</param>
        private DataPoint GetDataPoint(CurvePoint pPoint)
        {
            // Linear search of the series by Index attribute. Returns null for a null argument or
            // when nothing matches.
            if (pPoint == null)
                return null;

            foreach (DataPoint point in mSeries.Points)
            {
                string index = point.GetAttribute("Index");
                if (pPoint.Index.ToString() == index)
                {
                    return point;
                }
            }

            return null;
        }

        /// <summary>
        /// Needs both selection fields set. It clamps to the axis range again, writes the model's
        /// Degrees and raises the drag event before it updates the chart point.
        /// </summary>
        private void MoveSelectedDataPoint(double pNewValue)
        {
            pNewValue = Math.Min(pNewValue, mChartArea.AxisY.Maximum);
            pNewValue = Math.Max(pNewValue, mChartArea.AxisY.Minimum);
            mSelectedCurvePoint.Degrees = pNewValue;
            InvokeCurvePointDragUpdateEvent(mSelectedCurvePoint);

            mSelectedDataPoint.YValues[0] = pNewValue;
            mSelectedDataPoint.ToolTip = GetPointLabel(mSelectedDataPoint.XValue, pNewValue);
            // Invalidate only queues a repaint, so a run of drag moves coalesces into fewer
            // paints.
            mChart.Invalidate();
        }

        protected PointF GetChartValue(System.Drawing.Point pMouseLocation)
        {
            float xValue = (float)mChartArea.AxisX.PixelPositionToValue(pMouseLocation.X);
            float yValue = (float)mChartArea.AxisY.PixelPositionToValue(pMouseLocation.Y);
            return new PointF(xValue, yValue);
        }

        /// <summary>
        /// X is divided by 100 for centrifugal curves and by 1 otherwise, rounded, and multiplied
        /// by mRoundBy. With mRoundBy 100, RPM 2345 gives 23.45, then 23, then "(2300: …)".
        /// Math.Round rounds halves to even, so 2250 gives 2200 and 2350 gives 2400.
        /// </summary>
        protected string GetPointLabel(double pXValue, double pYValue)
        {
            if (mCurve == null)
            {
                return "";
            }

            float lXDivisor = 1;
            if (mCurve.Type == CurveType.CentrifugalSpeed)
            {
                lXDivisor = 100;
            }
            pXValue = Math.Round(pXValue / lXDivisor);
            pXValue *= mRoundBy;
            return "(" + pXValue.ToString("##0", CultureInfo.InvariantCulture) + ": " + pYValue.ToString(mYValueMask, CultureInfo.InvariantCulture) + ")";
        }

        /// <summary>
        /// Get the nearest point from the pixel coordinates
        /// </summary>
        /// <param name="pXValue"></param>
        /// <param name="pYValue"></param>
        /// <returns></returns>
        private DataPoint GetNearestPointPixel(double pXValue, double pYValue)
        {
            // Converts pixels to axis values and finds the nearest point. Any exception along the
            // way yields null.
            try
            {
                double xValue = mChartArea.AxisX.PixelPositionToValue(pXValue);
                double yValue = mChartArea.AxisY.PixelPositionToValue(pYValue);
                return GetNearestPoint(xValue, yValue);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// returns the datapoint nearest to the given coords
        /// </summary>
        /// <param name="pXValue">X value.</param>
        /// <param name="pYValue">Y value.</param>
        private DataPoint GetNearestPoint(double pXValue, double pYValue)
        {
            // Chooses the nearest point by distance in axis units, not pixels; callers then test
            // the pixel distance. Ties keep the earlier point, and an empty series gives null.
            double nearestDistance = double.MaxValue;
            DataPoint nearestPoint = null;
            foreach (DataPoint point in mSeries.Points)
            {
                double distance = CalculateDistance(pXValue, pYValue, point.XValue, point.YValues[0]);
                if (nearestDistance == double.MaxValue || distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestPoint = point;
                }
            }
            return nearestPoint;
        }

        /// <summary>
        /// Pixel distance from a data point to a mouse position. Both are compared in pixels so
        /// that the hit radius does not depend on the axis scales.
        /// </summary>
        private double CalculateDistancePoint(DataPoint pPoint, double pX, double pY)
        {
            double x1 = mChartArea.AxisX.ValueToPixelPosition(pPoint.XValue);
            double y1 = mChartArea.AxisY.ValueToPixelPosition(pPoint.YValues[0]);

            return CalculateDistance(x1, y1, pX, pY);
        }

        /// <summary>
        /// Calculates the distance between two points in the chart
        /// </summary>
        /// <param name="x1">X1.</param>
        /// <param name="y1">Y1.</param>
        /// <param name="x2">X2.</param>
        /// <param name="y2">Y2.</param>
        private double CalculateDistance(double x1, double y1, double x2, double y2)
        {
            // Plain Euclidean distance; for example (0,0) to (3,4) is 5.
            double a = (x1 - x2) * (x1 - x2);
            double b = (y1 - y2) * (y1 - y2);
            return Math.Sqrt(a + b);
        }

        /// <summary>
        /// Raises SelectCurveEvent on every press, even when editing is off. While editing, it
        /// picks or clears the drag target and sets the Insert/Delete states that the menu and
        /// double-click read.
        /// </summary>
        public void OnMouseDown(object pSender, MouseEventArgs pE)
        {
            InvokeSelectCurveEvent(mCurve);
            if (mEnableEditing)
            {
                DataPoint point = GetNearestPointPixel(pE.X, pE.Y);
                if (point != null)
                {
                    double distance = CalculateDistancePoint(point, pE.X, pE.Y);
                    // Cleared first, so a press away from every point leaves nothing to drag.
                    mSelectedDataPoint = null;
                    if (distance < 5 * mSizePercentage)
                    {
                        //start dragging point
                        mSelectedDataPoint = point;
                        CurvePoint curvePoint = GetCurvePoint(point);
                        SelectCurvePoint(curvePoint);
                        if (curvePoint != null)
                        {
                            InvokeSelectCurvePointEvent(curvePoint);
                            mInsertMenuItem.Enabled = false;
                            mDeleteMenuItem.Enabled = true;
                            // The first and last points of the curve cannot be deleted.
                            if (curvePoint == mCurve.Points[0] || curvePoint == mCurve.Points[mCurve.Points.Count - 1])
                            {
                                mDeleteMenuItem.Enabled = false;
                            }
                            // A vacuum point at exactly 100 can neither be deleted nor have a
                            // point inserted at it.
                            if (mCurve.Type == CurveType.Vacuum && curvePoint.Vacuum == 100)
                            {
                                mInsertMenuItem.Enabled = false;
                                mDeleteMenuItem.Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        mDeleteMenuItem.Enabled = false;
                        // Away from points, insert is allowed only while the curve has fewer than
                        // Curve.MAX_NR_POINTS points.
                        mInsertMenuItem.Enabled = mCurve.Points.Count < Curve.MAX_NR_POINTS;
                        double xValue = mChartArea.AxisX.PixelPositionToValue(pE.X);
                        // On vacuum curves, no insert is allowed within 0.5 of vacuum 100, for
                        // example anywhere from 99.5 to 100.5.
                        if (mCurve.Type == CurveType.Vacuum && xValue >= 99.5 && xValue <= 100.5)
                        {
                            mInsertMenuItem.Enabled = false;
                        }
                        SelectCurvePoint(null);
                    }
                }
            }
        }

        /// <summary>
        /// The crosshair is drawn only while the pointer is over the chart; entering and leaving
        /// toggle it and repaint at once.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            mDrawCrossHair = true;
            mChart.Refresh();
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            mDrawCrossHair = false;
            mChart.Refresh();
        }

        /// <summary>
        /// Does nothing unless editing is on. It repaints the crosshair at most every 40 ms, drags
        /// the selected point while the left button is held, and otherwise sets a hand cursor near
        /// a point.
        /// </summary>
        public void OnMouseMove(object pSender, MouseEventArgs pE)
        {
            if (mEnableEditing)
            {
                //If more than 40ms passed since last update - draw crosshair again
                if (DateTime.Now.Subtract(mLastCrossHairPaint).TotalSeconds > 0.04)
                {
                    this.mMouseLocation = pE.Location;
                    mLastCrossHairPaint = DateTime.Now;
                    mChart.Refresh();
                }

                // Dragging depends only on the left button being down on each move, so no state
                // has to be reset when the button is released.
                if (pE.Button == MouseButtons.Left) //left button down - drag point
                {
                    if (mSelectedDataPoint != null)
                    {
                        mChart.Cursor = Cursors.SizeNS;
                        mSelectedCurvePoint = GetCurvePoint(mSelectedDataPoint);
                        int y = pE.Y;
                        // Y is held inside the chart's pixel height before conversion, so a drag
                        // past the edge yields a value at or just beyond the axis range, which
                        // LimitYValue then clamps.
                        if (y < 0) y = 0;
                        if (y > mChart.Size.Height - 1)
                        {
                            y = mChart.Size.Height - 1;
                        }
                        double yValue = mChart.ChartAreas["Default"].AxisY.PixelPositionToValue(y);
                        yValue = LimitYValue(mCurve, mSelectedCurvePoint, yValue);

                        MoveSelectedDataPoint(yValue);
                    }
                }
                else
                {
                    // Hover feedback uses the same 5 × scale pixel radius as OnMouseDown.
                    DataPoint point = GetNearestPointPixel(pE.X, pE.Y);
                    if (point != null)
                    {
                        if (CalculateDistancePoint(point, pE.X, pE.Y) < 5 * mSizePercentage)
                        {
                            mChart.Cursor = Cursors.Hand;
                        }
                        else
                        {
                            mChart.Cursor = Cursors.Default;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left empty because dragging ends by itself once the left button is no longer reported in
        /// OnMouseMove.
        /// </summary>
        public void OnMouseUp(object pSender, MouseEventArgs pE)
        {

        }

        private void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs pE)
        {
            // Closed first: under Mono the menu stays open once the handler disables its item.
            mContextMenuStrip.Close();
            // Items are told apart by the Name values set in InitContextMenu.
            if (pE.ClickedItem.Name == "InsertItem")
            {
                //convert screen to client coordinates
                InsertPointAt(this.PointToClient(mContextMenuStrip.Location));
            }
            else if (pE.ClickedItem.Name == "DeleteItem")
            {
                InvokeDeleteCurvePointEvent(mSelectedCurvePoint);
            }
        }

        /// <summary>
        /// Coordinates at or left of, or at or above, 0 are ignored. X is snapped to a multiple of
        /// mRoundBy: 2345 with mRoundBy 100 becomes 23.45, then 23, and the event gets 2300.
        /// </summary>
        private void InsertPointAt(Point pClientCoords)
        {
            if (pClientCoords.X > 0 && pClientCoords.Y > 0)
            {
                int x = pClientCoords.X;
                int y = pClientCoords.Y;
                double xValue = mChart.ChartAreas["Default"].AxisX.PixelPositionToValue(x);
                xValue = Math.Round(xValue / mRoundBy);
                double yValue = mChart.ChartAreas["Default"].AxisY.PixelPositionToValue(y);
                // This test reads the quotient before it is multiplied back by mRoundBy. When it
                // holds, negative degrees are raised to 0.
                if (mCurve.Type == CurveType.Vacuum && xValue < 100 && yValue < 0)
                {
                    yValue = 0;
                }
                InvokeInsertCurvePointEvent(xValue * mRoundBy, yValue);
            }
        }

        private void OnMouseClick(object sender, MouseEventArgs pE)
        {

        }

        /// <summary>
        /// Must be called once by the derived control with a chart that has a "Default" area. It
        /// stores the chart, area and series, wires every mouse, tooltip and menu handler, and
        /// styles either the full or the small version.
        /// </summary>
        protected void InitSeries(Dundas.Charting.WinControl.Chart pChart, Series pSeries, bool pSmallVersion)
        {
            this.mChart = pChart;
            this.mSmallVersion = pSmallVersion;
            mChartArea = this.mChart.ChartAreas["Default"];
            // Chart cursor steps are 1 on X and 0.1 on Y. The Y step matches the arrow-key step.
            mChartArea.CursorX.Interval = 1.0;
            mChartArea.CursorY.Interval = 0.1;

            this.mChart.MouseUp += OnMouseUp;
            this.mChart.MouseEnter += OnMouseEnter;
            this.mChart.MouseLeave += OnMouseLeave;
            this.mChart.MouseMove += OnMouseMove;
            this.mChart.MouseDown += OnMouseDown;
            this.mChart.DoubleClick += CurveDoubleClick;
            this.mChart.MouseClick += OnMouseClick;
            this.mChart.GetToolTipText += OnGetToolTipText;
            this.mChart.ContextMenuStrip = mContextMenuStrip;

            this.mSeries = pSeries;
            this.mSeries.Type = SeriesChartType.Line;
            this.mSeries.ShowLabelAsValue = false;
            this.mSeries.Color = Color.Red;
            this.mSeries.ShadowColor = Color.Gray;

            // The title size used by Resize is taken from the chart's current font, replacing the
            // 10.25 set in the field.
            this.mDefaultTitleFontSize = mChart.Font.Size;

            if (pSmallVersion == false)
            {                
                this.mSeries.BorderWidth = 4;
                this.mSeries.ShadowOffset = 3;
            }
            else
            {
                // The small version drops titles and axis titles, uses tiny fonts and black axis
                // text, and has thinner lines.
                this.BackColor = Color.Transparent;
                this.mSeries.BorderWidth = 2;
                this.mSeries.ShadowOffset = 1;
                this.mChart.Titles.Clear();

                this.mChart.BackColor = Color.Transparent;
                mChartArea.BorderColor = Color.Silver;
                mChartArea.BorderWidth = 1;
                mChartArea.ShadowOffset = 3;

                Axis axisX = mChartArea.AxisX;
                Axis axisY = mChartArea.AxisY;
                axisX.Title = "";
                axisY.Title = "";
                axisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
                this.mChart.Font = new Font(FontFamily.GenericSansSerif, 4);
                this.mSeries.Font = new Font(FontFamily.GenericSansSerif, 4);
                this.mChartArea.AxisX.LabelStyle.Font =
                    new Font("Microsoft Sans Serif", 6, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                this.mChartArea.AxisY.LabelStyle.Font =
                    new Font("Microsoft Sans Serif", 6, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                axisX.TitleColor = Color.Black;
                axisX.LabelStyle.FontColor = Color.Black;
                axisY.TitleColor = Color.Black;
                axisY.LabelStyle.FontColor = Color.Black;

                this.mSeries.MarkerSize = 6;
                this.mSeries.ShadowOffset = 2;
            }
        }

        /// <summary>
        /// Builds the Insert/Delete menu once, from the constructor. It starts disabled, and
        /// EnableEditing turns it on.
        /// </summary>
        private void InitContextMenu()
        {
            this.mInsertMenuItem.Name = "InsertItem";
            this.mInsertMenuItem.Size = new Size(171, 22);
            this.mInsertMenuItem.Text = "Insert point";
            this.mInsertMenuItem.ShowShortcutKeys = true;
            // Insert keeps a real shortcut key, unlike Delete below.
            this.mInsertMenuItem.ShortcutKeys = Keys.Insert;

            this.mDeleteMenuItem.Name = "DeleteItem";
            this.mDeleteMenuItem.Size = new Size(171, 22);
            this.mDeleteMenuItem.Text = "Delete point";
            this.mDeleteMenuItem.ShowShortcutKeys = true;
            // Only shown: under Mono a context menu's shortcut key is taken in the whole form and
            // raises only the item's Click, not ItemClicked, so the key is left to the form, which
            // hands it on to OnKeyDownEvent.
            this.mDeleteMenuItem.ShortcutKeyDisplayString = "Delete";

            this.mContextMenuStrip = new ContextMenuStrip();
            this.mContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.mInsertMenuItem,
            this.mDeleteMenuItem});

            this.mContextMenuStrip.Name = "EditContextMenu";
            this.mContextMenuStrip.Size = new Size(172, 26);
            this.mContextMenuStrip.ItemClicked += OnContextMenuItemClicked;
            this.mContextMenuStrip.Enabled = false;
            this.mContextMenuStrip.Opening += mContextMenuStrip_Opening;
        }

        /// <summary>
        /// Draws a black vertical line over the full plot height at mDisplayRealTimeValue. It does
        /// so only when the engine is running and a curve is set, and only when the line lies right
        /// of the X-axis minimum.
        /// </summary>
        protected void PaintRealTimeValue(ChartGraphics pGraphics, float pValue)
        {
            if (this.EngineRunning == false || mCurve == null)
            {
                return;
            }

            var pen = new Pen(Color.Black, 1.0f);
            float xPixel = (float)mChartArea.AxisX.ValueToPixelPosition(mDisplayRealTimeValue);
            if (xPixel > mChartArea.AxisX.ValueToPixelPosition(mChartArea.AxisX.Minimum))
            {
                PointF pointBottom = new PointF(xPixel, (float)mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Minimum));
                PointF pointTop = new PointF(xPixel, (float)mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Maximum));

                pGraphics.DrawLine(pen, pointBottom, pointTop);
            }
            pen.Dispose();
        }

        protected void PaintAxisLines(object sender, ChartPaintEventArgs e)
        {
            // Axis pen width scales with size, from 1.2 at scale 1 to 1.8 at 1.5. Both lines are
            // offset 1 pixel outward from the plot edge.
            this.mAxisLinesPen.Width = 1.2f * this.mSizePercentage;
            PointF lOrigin = new PointF(
                (float)mChartArea.AxisX.ValueToPixelPosition(mChartArea.AxisX.Minimum) - 1,
                (float)mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Minimum) + 1);
            PointF lYAxisEnd = new PointF(lOrigin.X, (float)mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Maximum) + 1);
            PointF lXAxisEnd = new PointF((float)mChartArea.AxisX.ValueToPixelPosition(mChartArea.AxisX.Maximum) + 1, lOrigin.Y);
            e.ChartGraphics.DrawLine(this.mAxisLinesPen, lOrigin, lYAxisEnd);
            e.ChartGraphics.DrawLine(this.mAxisLinesPen, lOrigin, lXAxisEnd);
        }

        /// <summary>
        /// Draws only in the full version, while editing, with the pointer over the chart and
        /// within the axis ranges. The sender is expected to be the ChartArea, whose axes supply
        /// the line ends.
        /// </summary>
        protected void PaintCrossHair(object sender, ChartPaintEventArgs e)
        {
            if (this.mSmallVersion == false)
            {
                ChartArea area = sender as ChartArea;
                if (mEnableEditing && MouseInsidePlotPosition(this.mMouseLocation, area) && mDrawCrossHair)
                {
                    this.mCrossHairPoint1.X = this.mMouseLocation.X;
                    this.mCrossHairPoint1.Y = (float)area.AxisY.ValueToPixelPosition(area.AxisY.Minimum);
                    this.mCrossHairPoint2.X = this.mMouseLocation.X;
                    this.mCrossHairPoint2.Y = (float)area.AxisY.ValueToPixelPosition(area.AxisY.Maximum);

                    this.mCrossHairPoint3.X = (float)area.AxisX.ValueToPixelPosition(area.AxisX.Minimum);
                    this.mCrossHairPoint3.Y = this.mMouseLocation.Y;
                    this.mCrossHairPoint4.X = (float)area.AxisX.ValueToPixelPosition(area.AxisX.Maximum);
                    this.mCrossHairPoint4.Y = this.mMouseLocation.Y;

                    e.ChartGraphics.DrawLine(this.mCrossHairPen, this.mCrossHairPoint1, this.mCrossHairPoint2);
                    e.ChartGraphics.DrawLine(this.mCrossHairPen, this.mCrossHairPoint3, this.mCrossHairPoint4);

                    //Draw label near cross lines
                    PointF chartValue = GetChartValue(this.mMouseLocation);
                    // The label shows the axis values under the pointer, formatted like a point
                    // label.
                    string label = GetPointLabel(chartValue.X, chartValue.Y);
                    PointF position = CalculateDrawPositionCrosshair(e.ChartGraphics, this.mMouseLocation, chartValue, label, this.mLabelFont);
                    e.ChartGraphics.DrawString(label, this.mLabelFont, this.mCrossHairBrush, position, StringFormat.GenericDefault);
                }
            }
        }

        /// <summary>
        /// Draws the selected point's coordinates next to it while editing in the full version. The
        /// brush is created and disposed on each paint.
        /// </summary>
        protected void PaintSelectedPointLabel(object sender, ChartPaintEventArgs e)
        {
            if (sender is ChartArea && !this.mSmallVersion && mEnableEditing && this.mSelectedDataPoint != null && mCurve != null)
            {
                string label = GetPointLabel(mSelectedDataPoint.XValue, mSelectedDataPoint.YValues[0]);
                Brush brush = new SolidBrush(Color.Black);
                float pixelX = (float)mChartArea.AxisX.ValueToPixelPosition(mSelectedDataPoint.XValue);
                float pixelY = (float)mChartArea.AxisY.ValueToPixelPosition(mSelectedDataPoint.YValues[0]);
                // The anchor sits 5 × scale pixels above the point; CalculateDrawPositionLabel
                // then places the text around it.
                PointF point = new PointF(pixelX, pixelY - 5 * mSizePercentage);
                PointF position = CalculateDrawPositionLabel(e.ChartGraphics, point, label, this.mLabelFont);
                e.ChartGraphics.DrawString(label, this.mLabelFont, brush, position, StringFormat.GenericDefault);
                brush.Dispose();
            }
        }

        /// <summary>
        /// By default the label sits up and to the left of the pointer. It moves right when it
        /// would cross the left axis and hangs below the pointer when it would cross the top.
        /// Positions are taken from mMouseLocation.
        /// </summary>
        private PointF CalculateDrawPositionCrosshair(ChartGraphics g, PointF pCenter, PointF pChartValue, string pText, Font pFont)

        {
            SizeF size = g.MeasureString(pText, pFont);
            float offset = 3 * mSizePercentage;

            float xPoint;
            float yPoint;

            double xAxisMinPixel = mChartArea.AxisX.ValueToPixelPosition(mChartArea.AxisX.Minimum);
            double yAxisMaxPixel = mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Maximum);
            // Turns one label width and one label height plus the offset, measured in from the
            // left and top axes, into axis values. The pointer's values are compared with those.
            double maxXValueToFitLabel = mChartArea.AxisX.PixelPositionToValue(xAxisMinPixel + size.Width + offset);
            double minYValueToFitLabel = mChartArea.AxisY.PixelPositionToValue(yAxisMaxPixel + (size.Height + offset));

            if (pChartValue.X < maxXValueToFitLabel)
            {
                //Draw to right of point
                xPoint = offset;
            }
            else
            {
                //Draw to left of point
                xPoint = (-size.Width - offset);
            }
            // With yPoint 0 the text's top edge is at the pointer, so it extends downward, away
            // from the top axis.
            if (pChartValue.Y > minYValueToFitLabel)
            {
                //Draw above point
                yPoint = 0;
            }
            else
            {
                //Draw below point
                yPoint = (-size.Height - offset);
            }

            return new PointF(mMouseLocation.X + xPoint, mMouseLocation.Y + yPoint);
        }

        /// <summary>
        /// Tries to place the label so it doesn't intersect with the axis lines
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pCenter"></param>
        /// <param name="pText"></param>
        /// <param name="pFont"></param>
        /// <returns></returns>
        private PointF CalculateDrawPositionLabel(ChartGraphics g, PointF pCenter, string pText, Font pFont)
        {
            // Returns a top-left corner for the text, centred horizontally on pCenter and placed
            // 12 × scale pixels above or below it.
            SizeF size = g.MeasureString(pText, pFont);
            float offset = 3 * mSizePercentage;

            float pointX = 0;
            float pointY = 0;

            double minX = mChartArea.AxisX.ValueToPixelPosition(mChartArea.AxisX.Minimum);
            double maxX = mChartArea.AxisX.ValueToPixelPosition(mChartArea.AxisX.Maximum);
            double maxY = mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Maximum);
            double minY = mChartArea.AxisY.ValueToPixelPosition(mChartArea.AxisY.Minimum);

            // The label is centred on pCenter with offset padding on each side. With width 40,
            // offset 3 and centre 100, the span is 77 to 123.
            double x = pCenter.X - (size.Width / 2 + offset);
            double x2 = pCenter.X + (size.Width / 2 + offset);

            if (x < minX)
            {
                // This reduces to minX. With width 40, offset 3, centre 60 and minX 70, x is 37
                // and the label starts at 70.
                pointX = (float)(x + (minX - x));
            }
            else if (x2 > maxX)
            {
                // If the label would cross the right axis, it is shifted left by the overflow and
                // then back right by 2 * offset. With width 40, offset 3, centre 100 and maxX 110,
                // x = 77, x2 = 123, and the result is 77 - 13 + 6 = 70.
                pointX = (float)(x - (x2 - maxX) + 2 * offset);
            }
            else
            {
                pointX = (float)x;
            }

            // If text drawn above would reach past the top of the Y axis, the label goes 12 ×
            // scale pixels below the anchor; otherwise it goes the same distance above.
            if (pCenter.Y - (size.Height + offset) < maxY)
            {
                pointY = pCenter.Y + 12 * mSizePercentage;
            }
            else
            {
                pointY = pCenter.Y - 12 * mSizePercentage;
            }
            return new PointF(pointX, pointY);
        }

        /// <summary>
        /// True only when the converted position lies within both axis ranges, bounds included. A
        /// conversion that throws ArgumentException counts as outside.
        /// </summary>
        private bool MouseInsidePlotPosition(System.Drawing.Point pMouseLocation, ChartArea pChartArea)
        {
            double xValue = 0, yValue = 0;

            try
            {
                xValue = pChartArea.AxisX.PixelPositionToValue(pMouseLocation.X);
                yValue = pChartArea.AxisY.PixelPositionToValue(pMouseLocation.Y);
            }
            catch (ArgumentException)
            {
                return false;
            }


            if (xValue >= pChartArea.AxisX.Minimum && xValue <= pChartArea.AxisX.Maximum &&
                yValue >= pChartArea.AxisY.Minimum && yValue <= pChartArea.AxisY.Maximum)
            {
                return true;
            }

            return false;
        }

        private void mContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This runs each time the menu opens, after OnMouseDown. It keeps what OnMouseDown or
            // EnableInsert set and also switches insert off from 10 points.
            mInsertMenuItem.Enabled &= mCurve.Points.Count < Curve.MAX_NR_POINTS; //10 points
        }

        /// <summary>
        /// Each Invoke* method raises its event only when there are subscribers, passing mCurve
        /// where the event carries a curve.
        /// </summary>
        protected void InvokeCurvePointDragUpdateEvent(CurvePoint pPoint)
        {
            if (CurvePointDragUpdateEvent != null)
            {
                CurvePointDragUpdateEvent(mCurve, pPoint);
            }
        }

        protected void InvokeSelectCurvePointEvent(CurvePoint pPoint)
        {
            if (CurvePointSelectedEvent != null)
            {
                CurvePointSelectedEvent(mCurve, pPoint);
            }
        }

        protected void InvokeInsertCurvePointEvent(double pX, double pDegrees)
        {
            if (InsertCurvePointEvent != null)
            {
                InsertCurvePointEvent(pX, pDegrees);
            }
        }

        protected void InvokeDeleteCurvePointEvent(CurvePoint pPoint)
        {
            if (DeletePointEvent != null)
            {
                DeletePointEvent(mCurve, pPoint);
            }
        }

        private void InvokeSelectCurveEvent(Curve pCurve)
        {
            // The handler is copied to a local so the null check and the call use the same
            // delegate.
            SelectCurve action = SelectCurveEvent;
            if (action != null)
            {
                action(pCurve);
            }
        }

        private void BaseCurve_ContextMenuStripChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the components container when disposing, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "BaseCurve";
            this.ContextMenuStripChanged += new EventHandler(this.BaseCurve_ContextMenuStripChanged);
            this.ResumeLayout(false);
        }
    }
}
