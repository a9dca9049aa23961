// Stand-in for the Dundas chart control, which is not served. It draws with plain GDI+ what the
// program sets up: titles, chart areas with axes and grid lines, and line series with markers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dundas.Charting.WinControl
{
    /// <summary>
    /// One plot of a chart: an X and a Y axis around the plotting area. BackColor, border and
    /// shadow belong to the plotting area, the rectangle inside the axis labels and titles.
    /// </summary>
    public class ChartArea
    {
        #region Fields
        private const float mTickLength = 4;
        private static readonly Color mGridColor = Color.DarkGray;
        private RectangleF mBounds;
        private RectangleF mPlotRectangle;
        private Color mBackColor;
        #endregion

        public ChartArea(string pName)
        {
            Name = pName;
            AxisX = new Axis(this, true);
            AxisY = new Axis(this, false);
            CursorX = new AxisCursor();
            CursorY = new AxisCursor();
            BorderWidth = 1;
        }

        public string Name { get; set; }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        public AxisCursor CursorX { get; private set; }

        public AxisCursor CursorY { get; private set; }

        /// <summary>
        /// The plotting area's fill; Empty, the default, leaves the chart's back colour. Setting
        /// it redraws the chart.
        /// </summary>
        public Color BackColor
        {
            get { return mBackColor; }
            set { mBackColor = value; Chart?.Invalidate(); }
        }

        /// <summary>
        /// The plotting area's border; Empty, the default, draws none.
        /// </summary>
        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        /// <summary>
        /// The offset in pixels of the plotting area's shadow; 0 draws none.
        /// </summary>
        public int ShadowOffset { get; set; }

        internal Chart Chart { get; set; }

        /// <summary>
        /// The plotting area in chart pixels, as last placed.
        /// </summary>
        internal RectangleF PlotRectangle
        {
            get
            {
                if (Chart != null)
                {
                    Chart.EnsureLayout();
                }
                return mPlotRectangle;
            }
        }

        #region Layout and drawing
        /// <summary>
        /// Places the plotting area inside pBounds, leaving room for the axis labels and titles.
        /// </summary>
        internal void Arrange(Graphics pGraphics, RectangleF pBounds, Font pChartFont)
        {
            mBounds = pBounds;
            AxisX.ChooseStep(pBounds.Width);
            AxisY.ChooseStep(pBounds.Height);

            float lYLabelWidth = 0;
            foreach (double lValue in AxisY.GetGridValues())
            {
                lYLabelWidth = Math.Max(lYLabelWidth, pGraphics.MeasureString(AxisY.GetLabel(lValue), AxisY.GetLabelFont(pChartFont)).Width);
            }
            float lLastXLabelWidth = 0;
            foreach (double lValue in AxisX.GetGridValues())
            {
                lLastXLabelWidth = pGraphics.MeasureString(AxisX.GetLabel(lValue), AxisX.GetLabelFont(pChartFont)).Width;
            }
            float lYLabelHeight = pGraphics.MeasureString("0", AxisY.GetLabelFont(pChartFont)).Height;
            float lXLabelHeight = pGraphics.MeasureString("0", AxisX.GetLabelFont(pChartFont)).Height;

            float lLeft = pBounds.Left + AxisY.GetTitleHeight(pGraphics, pChartFont) + lYLabelWidth + mTickLength;
            float lTop = pBounds.Top + lYLabelHeight / 2;
            float lRight = pBounds.Right - lLastXLabelWidth / 2;
            float lBottom = pBounds.Bottom - AxisX.GetTitleHeight(pGraphics, pChartFont) - lXLabelHeight - mTickLength;
            mPlotRectangle = RectangleF.FromLTRB(lLeft, lTop, Math.Max(lLeft + 1, lRight), Math.Max(lTop + 1, lBottom));
        }

        /// <summary>
        /// Draws the plotting area, grid lines, axes with their labels and titles, and the series
        /// (none when pSeries is null), clipped to the plotting area.
        /// </summary>
        internal void Draw(Graphics pGraphics, Font pChartFont, IEnumerable<Series> pSeries)
        {
            RectangleF lPlot = mPlotRectangle;
            if (ShadowOffset > 0)
            {
                using (var lBrush = new SolidBrush(Color.FromArgb(96, Color.Black)))
                {
                    pGraphics.FillRectangle(lBrush, lPlot.X + ShadowOffset, lPlot.Y + ShadowOffset, lPlot.Width, lPlot.Height);
                }
            }
            if (BackColor.A > 0)
            {
                using (var lBrush = new SolidBrush(BackColor))
                {
                    pGraphics.FillRectangle(lBrush, lPlot);
                }
            }

            using (var lGridPen = new Pen(mGridColor, 1))
            {
                AxisX.DrawGridLines(pGraphics, lGridPen, lPlot);
                AxisY.DrawGridLines(pGraphics, lGridPen, lPlot);
            }
            if (BorderWidth > 0 && BorderColor.A > 0)
            {
                using (var lPen = new Pen(BorderColor, BorderWidth))
                {
                    pGraphics.DrawRectangle(lPen, lPlot.X, lPlot.Y, lPlot.Width, lPlot.Height);
                }
            }
            AxisX.DrawAxis(pGraphics, lPlot, mBounds, mTickLength, pChartFont);
            AxisY.DrawAxis(pGraphics, lPlot, mBounds, mTickLength, pChartFont);

            if (pSeries != null)
            {
                RectangleF lClip = lPlot;
                lClip.Inflate(10, 10);
                pGraphics.SetClip(lClip);
                foreach (Series lSeries in pSeries)
                {
                    lSeries.Draw(pGraphics, this);
                }
                pGraphics.ResetClip();
            }
        }
        #endregion
    }

    /// <summary>
    /// A cursor of an axis. Only its step is kept; it is not drawn.
    /// </summary>
    public class AxisCursor
    {
        public double Interval { get; set; }
    }

    /// <summary>
    /// The font and colour of an axis' labels.
    /// </summary>
    public class LabelStyle
    {
        internal LabelStyle()
        {
            FontColor = Color.Black;
        }

        /// <summary>
        /// The font; null, the default, draws with the chart's Font.
        /// </summary>
        public Font Font { get; set; }

        public Color FontColor { get; set; }
    }

    /// <summary>
    /// An axis of a chart area. Values map linearly from Minimum–Maximum onto the plotting area:
    /// left to right for X, bottom to top for Y. Grid lines and labels stand at the multiples of
    /// the step inside that range.
    /// </summary>
    public class Axis
    {
        #region Fields
        private const int mMaxGridLines = 1000;
        private const float mPixelsPerVariableInterval = 50;
        private const int mFixedIntervalCount = 5;
        private readonly ChartArea mArea;
        private readonly bool mHorizontal;
        private double mStep;
        #endregion

        internal Axis(ChartArea pArea, bool pHorizontal)
        {
            mArea = pArea;
            mHorizontal = pHorizontal;
            Minimum = 0;
            Maximum = 100;
            Title = "";
            TitleColor = Color.Black;
            LabelStyle = new LabelStyle();
            IntervalAutoMode = IntervalAutoMode.FixedCount;
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        /// <summary>
        /// How an automatic step is chosen: about five intervals (FixedCount), or one interval for
        /// every 50 pixels of axis length (VariableCount).
        /// </summary>
        public IntervalAutoMode IntervalAutoMode { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// The title's font; null, the default, draws with the chart's Font.
        /// </summary>
        public Font TitleFont { get; set; }

        public Color TitleColor { get; set; }

        public LabelStyle LabelStyle { get; private set; }

        /// <summary>
        /// Converts a chart pixel position (X or Y, as for this axis) to an axis value.
        /// </summary>
        public double PixelPositionToValue(double pPosition)
        {
            RectangleF lPlot = mArea.PlotRectangle;
            double lFraction = mHorizontal ?
                (pPosition - lPlot.Left) / lPlot.Width :
                (lPlot.Bottom - pPosition) / lPlot.Height;
            return Minimum + lFraction * (Maximum - Minimum);
        }

        /// <summary>
        /// Converts an axis value to a chart pixel position (X or Y, as for this axis).
        /// </summary>
        public double ValueToPixelPosition(double pValue)
        {
            RectangleF lPlot = mArea.PlotRectangle;
            double lFraction = (pValue - Minimum) / (Maximum - Minimum);
            return mHorizontal ?
                lPlot.Left + lFraction * lPlot.Width :
                lPlot.Bottom - lFraction * lPlot.Height;
        }

        #region Layout and drawing
        /// <summary>
        /// Sets the step of grid lines and labels: 1, 2 or 5 times a power of ten.
        /// </summary>
        internal void ChooseStep(float pLength)
        {
            mStep = 0;
            double lRange = Maximum - Minimum;
            if (!(lRange > 0))
            {
                return;
            }

            int lCount = IntervalAutoMode == IntervalAutoMode.VariableCount ?
                Math.Max(2, (int)(pLength / mPixelsPerVariableInterval)) : mFixedIntervalCount;
            double lRaw = lRange / lCount;
            double lPower = Math.Pow(10, Math.Floor(Math.Log10(lRaw)));
            foreach (double lFactor in new double[] { 1, 2, 5, 10 })
            {
                mStep = lFactor * lPower;
                if (mStep >= lRaw * 0.999)
                {
                    break;
                }
            }
        }

        internal IEnumerable<double> GetGridValues()
        {
            if (!(mStep > 0))
            {
                yield break;
            }
            double lFirst = Math.Ceiling(Minimum / mStep - 1e-9) * mStep;
            for (int i = 0; i < mMaxGridLines; i++)
            {
                double lValue = Math.Round(lFirst + i * mStep, 10);
                if (lValue > Maximum + mStep * 1e-9)
                {
                    yield break;
                }
                yield return lValue;
            }
        }

        internal string GetLabel(double pValue)
        {
            return pValue.ToString();
        }

        internal Font GetLabelFont(Font pChartFont)
        {
            return LabelStyle.Font ?? pChartFont;
        }

        internal float GetTitleHeight(Graphics pGraphics, Font pChartFont)
        {
            if (string.IsNullOrEmpty(Title))
            {
                return 0;
            }
            return pGraphics.MeasureString(Title, TitleFont ?? pChartFont).Height;
        }

        internal void DrawGridLines(Graphics pGraphics, Pen pPen, RectangleF pPlot)
        {
            foreach (double lValue in GetGridValues())
            {
                float lPixel = (float)ValueToPixelPosition(lValue);
                if (mHorizontal)
                {
                    pGraphics.DrawLine(pPen, lPixel, pPlot.Top, lPixel, pPlot.Bottom);
                }
                else
                {
                    pGraphics.DrawLine(pPen, pPlot.Left, lPixel, pPlot.Right, lPixel);
                }
            }
        }

        /// <summary>
        /// Draws the axis line along the plotting area, its ticks and labels, and its title at
        /// the edge of the area's bounds (the Y title turned upwards).
        /// </summary>
        internal void DrawAxis(Graphics pGraphics, RectangleF pPlot, RectangleF pBounds, float pTickLength, Font pChartFont)
        {
            Font lLabelFont = GetLabelFont(pChartFont);
            using (var lPen = new Pen(Color.Black, 1))
            using (var lLabelBrush = new SolidBrush(LabelStyle.FontColor))
            {
                if (mHorizontal)
                {
                    pGraphics.DrawLine(lPen, pPlot.Left, pPlot.Bottom, pPlot.Right, pPlot.Bottom);
                }
                else
                {
                    pGraphics.DrawLine(lPen, pPlot.Left, pPlot.Top, pPlot.Left, pPlot.Bottom);
                }

                foreach (double lValue in GetGridValues())
                {
                    float lPixel = (float)ValueToPixelPosition(lValue);
                    string lLabel = GetLabel(lValue);
                    SizeF lSize = pGraphics.MeasureString(lLabel, lLabelFont);
                    if (mHorizontal)
                    {
                        pGraphics.DrawLine(lPen, lPixel, pPlot.Bottom, lPixel, pPlot.Bottom + pTickLength);
                        pGraphics.DrawString(lLabel, lLabelFont, lLabelBrush, lPixel - lSize.Width / 2, pPlot.Bottom + pTickLength);
                    }
                    else
                    {
                        pGraphics.DrawLine(lPen, pPlot.Left - pTickLength, lPixel, pPlot.Left, lPixel);
                        pGraphics.DrawString(lLabel, lLabelFont, lLabelBrush, pPlot.Left - pTickLength - lSize.Width, lPixel - lSize.Height / 2);
                    }
                }
            }

            if (string.IsNullOrEmpty(Title))
            {
                return;
            }
            Font lTitleFont = TitleFont ?? pChartFont;
            SizeF lTitleSize = pGraphics.MeasureString(Title, lTitleFont);
            using (var lTitleBrush = new SolidBrush(TitleColor))
            {
                if (mHorizontal)
                {
                    pGraphics.DrawString(Title, lTitleFont, lTitleBrush, pPlot.Left + (pPlot.Width - lTitleSize.Width) / 2, pBounds.Bottom - lTitleSize.Height);
                }
                else
                {
                    GraphicsState lState = pGraphics.Save();
                    pGraphics.TranslateTransform(pBounds.Left, pPlot.Top + (pPlot.Height + lTitleSize.Width) / 2);
                    pGraphics.RotateTransform(-90);
                    pGraphics.DrawString(Title, lTitleFont, lTitleBrush, 0, 0);
                    pGraphics.Restore(lState);
                }
            }
        }
        #endregion
    }
}
