// Stand-in for the Dundas chart control, which is not served. It draws with plain GDI+ what the
// program sets up: titles, chart areas with axes and grid lines, and line series with markers.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
    /// <summary>
    /// A line chart control. The titles stand at the top, the chart areas share the rest one below
    /// the other, and the series are drawn in the first area. PostPaint is raised for each area
    /// after it is drawn, with the area as sender.
    /// </summary>
    public class Chart : Control
    {
        #region Fields
        private const float mMargin = 4;
        private const float mMarkerHitMargin = 3;
        private const int mToolTipOffset = 16;

        private readonly ChartAreaCollection mChartAreas;
        private readonly SeriesCollection mSeries = new SeriesCollection();
        private readonly TitleCollection mTitles = new TitleCollection();
        private readonly ToolTip mToolTip = new ToolTip();
        private string mToolTipText = "";
        private Size mLayoutSize = Size.Empty;
        #endregion

        /// <summary>
        /// Raised after each chart area is drawn; the sender is the area.
        /// </summary>
        public event EventHandler<ChartPaintEventArgs> PostPaint;

        /// <summary>
        /// Raised while the mouse moves over a data point or the plotting area; the Text the
        /// handler leaves is shown as the tooltip.
        /// </summary>
        public event EventHandler<ToolTipEventArgs> GetToolTipText;

        public Chart()
        {
            mChartAreas = new ChartAreaCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.White;
        }

        public ChartAreaCollection ChartAreas
        {
            get { return mChartAreas; }
        }

        public SeriesCollection Series
        {
            get { return mSeries; }
        }

        public TitleCollection Titles
        {
            get { return mTitles; }
        }

        /// <summary>
        /// Draws the chart at its current size into a 32-bit ARGB bitmap and writes it to the stream.
        /// </summary>
        public void SaveAsImage(Stream pStream, ImageFormat pFormat)
        {
            using (var lBitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height), PixelFormat.Format32bppArgb))
            {
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                using (var lBrush = new SolidBrush(BackColor))
                {
                    lGraphics.FillRectangle(lBrush, 0, 0, lBitmap.Width, lBitmap.Height);
                    Draw(lGraphics);
                }
                lBitmap.Save(pStream, pFormat);
            }
        }

        #region Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }

        private void Draw(Graphics pGraphics)
        {
            pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            ArrangeElements(pGraphics, true);
            for (int i = 0; i < mChartAreas.Count; i++)
            {
                ChartArea lArea = mChartAreas[i];
                lArea.Draw(pGraphics, Font, i == 0 ? mSeries : null);
                InvokePostPaintEvent(lArea, new ChartPaintEventArgs(new ChartGraphics(pGraphics)));
            }
        }

        /// <summary>
        /// Places the titles (drawing them when pDraw is set) and the chart areas below them.
        /// </summary>
        private void ArrangeElements(Graphics pGraphics, bool pDraw)
        {
            float lTop = mMargin;
            foreach (Title lTitle in mTitles)
            {
                Font lFont = lTitle.Font ?? Font;
                SizeF lSize = pGraphics.MeasureString(lTitle.Text, lFont);
                if (pDraw)
                {
                    using (var lBrush = new SolidBrush(lTitle.Color))
                    {
                        pGraphics.DrawString(lTitle.Text, lFont, lBrush, (Width - lSize.Width) / 2, lTop);
                    }
                }
                lTop += lSize.Height + mMargin;
            }

            float lHeight = (Height - lTop - mMargin) / Math.Max(1, mChartAreas.Count);
            for (int i = 0; i < mChartAreas.Count; i++)
            {
                mChartAreas[i].Arrange(pGraphics, new RectangleF(mMargin, lTop + i * lHeight, Width - 2 * mMargin, lHeight), Font);
            }
            mLayoutSize = Size;
        }

        /// <summary>
        /// Places the elements for the current size if no paint has done it yet, so that pixel
        /// positions can be converted before the first paint.
        /// </summary>
        internal void EnsureLayout()
        {
            if (mLayoutSize != Size)
            {
                using (var lBitmap = new Bitmap(1, 1))
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                {
                    ArrangeElements(lGraphics, false);
                }
            }
        }
        #endregion

        #region Hit test and tooltip
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            string lText = "";
            DataPoint lPoint;
            HitTestResult lResult = HitTest(e.X, e.Y, out lPoint);
            if (lResult != null)
            {
                var lArgs = new ToolTipEventArgs(e.X, e.Y, lResult, lPoint != null && lPoint.ToolTip != null ? lPoint.ToolTip : "");
                InvokeGetToolTipTextEvent(lArgs);
                lText = lArgs.Text ?? "";
            }
            if (lText != mToolTipText)
            {
                mToolTipText = lText;
                if (lText.Length > 0)
                {
                    mToolTip.Show(lText, this, e.X + mToolTipOffset, e.Y + mToolTipOffset);
                }
                else
                {
                    mToolTip.Hide(this);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mToolTipText = "";
            mToolTip.Hide(this);
        }

        /// <summary>
        /// Returns what lies under the pixel: a data point near its marker, else the plotting area
        /// (grid lines included); null for anything else.
        /// </summary>
        private HitTestResult HitTest(int pX, int pY, out DataPoint pPoint)
        {
            pPoint = null;
            EnsureLayout();
            if (mChartAreas.Count > 0)
            {
                ChartArea lArea = mChartAreas[0];
                foreach (Series lSeries in mSeries)
                {
                    foreach (DataPoint lPoint in lSeries.Points)
                    {
                        double lDX = lArea.AxisX.ValueToPixelPosition(lPoint.XValue) - pX;
                        double lDY = lArea.AxisY.ValueToPixelPosition(lPoint.YValues[0]) - pY;
                        float lRadius = lSeries.GetMarkerSize(lPoint) / 2f + mMarkerHitMargin;
                        if (lDX * lDX + lDY * lDY <= lRadius * lRadius)
                        {
                            pPoint = lPoint;
                            return new HitTestResult(ChartElementType.DataPoint);
                        }
                    }
                }
            }

            foreach (ChartArea lArea in mChartAreas)
            {
                if (lArea.PlotRectangle.Contains(pX, pY))
                {
                    return new HitTestResult(ChartElementType.PlottingArea);
                }
            }
            return null;
        }
        #endregion

        #region Events
        private void InvokePostPaintEvent(object pSender, ChartPaintEventArgs pArgs)
        {
            EventHandler<ChartPaintEventArgs> lHandler = PostPaint;
            if (lHandler != null)
            {
                lHandler(pSender, pArgs);
            }
        }

        private void InvokeGetToolTipTextEvent(ToolTipEventArgs pArgs)
        {
            EventHandler<ToolTipEventArgs> lHandler = GetToolTipText;
            if (lHandler != null)
            {
                lHandler(this, pArgs);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The chart areas of a chart, also found by name.
    /// </summary>
    public class ChartAreaCollection : Collection<ChartArea>
    {
        private readonly Chart mChart;

        internal ChartAreaCollection(Chart pChart)
        {
            mChart = pChart;
        }

        public ChartArea this[string pName]
        {
            get
            {
                foreach (ChartArea lArea in this)
                {
                    if (lArea.Name == pName)
                    {
                        return lArea;
                    }
                }
                throw new ArgumentException("The chart has no chart area named '" + pName + "'.");
            }
        }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Chart = mChart;
            base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// The series of a chart.
    /// </summary>
    public class SeriesCollection : Collection<Series>
    {
    }

    /// <summary>
    /// The titles of a chart, drawn at its top in order.
    /// </summary>
    public class TitleCollection : Collection<Title>
    {
    }

    /// <summary>
    /// A line of text centred at the top of the chart.
    /// </summary>
    public class Title
    {
        public Title(string pText)
        {
            Text = pText;
            Color = Color.Black;
        }

        public string Text { get; set; }

        /// <summary>
        /// The font; null, the default, draws with the chart's Font.
        /// </summary>
        public Font Font { get; set; }

        public Color Color { get; set; }
    }
}
