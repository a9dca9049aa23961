// Stand-in for the Dundas chart control, which is not served. It draws with plain GDI+ what the
// program sets up: titles, chart areas with axes and grid lines, and line series with markers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dundas.Charting.WinControl
{
    /// <summary>
    /// A series of data points, drawn as a line through them in their order, with a shadow and
    /// each point's marker on top.
    /// </summary>
    public class Series
    {
        private readonly DataPointCollection mPoints = new DataPointCollection();

        public Series()
        {
            Color = Color.Blue;
            ShadowColor = Color.Black;
            BorderWidth = 1;
            MarkerSize = 5;
        }

        public DataPointCollection Points
        {
            get { return mPoints; }
        }

        public SeriesChartType Type { get; set; }

        /// <summary>
        /// Value labels are not drawn.
        /// </summary>
        public bool ShowLabelAsValue { get; set; }

        public Color Color { get; set; }

        public Color ShadowColor { get; set; }

        /// <summary>
        /// The offset in pixels of the line's shadow; 0 draws none.
        /// </summary>
        public int ShadowOffset { get; set; }

        /// <summary>
        /// The width of the line.
        /// </summary>
        public int BorderWidth { get; set; }

        /// <summary>
        /// The marker size of points that set none of their own.
        /// </summary>
        public int MarkerSize { get; set; }

        /// <summary>
        /// The font of the value labels, which are not drawn.
        /// </summary>
        public Font Font { get; set; }

        internal int GetMarkerSize(DataPoint pPoint)
        {
            return pPoint.MarkerSize > 0 ? pPoint.MarkerSize : MarkerSize;
        }

        internal void Draw(Graphics pGraphics, ChartArea pArea)
        {
            var lPixels = new PointF[mPoints.Count];
            for (int i = 0; i < mPoints.Count; i++)
            {
                lPixels[i] = new PointF(
                    (float)pArea.AxisX.ValueToPixelPosition(mPoints[i].XValue),
                    (float)pArea.AxisY.ValueToPixelPosition(mPoints[i].YValues[0]));
            }

            if (lPixels.Length > 1 && BorderWidth > 0)
            {
                if (ShadowOffset > 0)
                {
                    var lShadow = new PointF[lPixels.Length];
                    for (int i = 0; i < lPixels.Length; i++)
                    {
                        lShadow[i] = new PointF(lPixels[i].X + ShadowOffset, lPixels[i].Y + ShadowOffset);
                    }
                    using (var lPen = new Pen(ShadowColor, BorderWidth) { LineJoin = LineJoin.Round })
                    {
                        pGraphics.DrawLines(lPen, lShadow);
                    }
                }
                using (var lPen = new Pen(Color, BorderWidth) { LineJoin = LineJoin.Round })
                {
                    pGraphics.DrawLines(lPen, lPixels);
                }
            }

            for (int i = 0; i < mPoints.Count; i++)
            {
                DataPoint lPoint = mPoints[i];
                if (lPoint.MarkerStyle == MarkerStyle.Circle)
                {
                    float lSize = GetMarkerSize(lPoint);
                    var lRectangle = new RectangleF(lPixels[i].X - lSize / 2, lPixels[i].Y - lSize / 2, lSize, lSize);
                    using (var lBrush = new SolidBrush(lPoint.MarkerColor))
                    using (var lPen = new Pen(Color, 1))
                    {
                        pGraphics.FillEllipse(lBrush, lRectangle);
                        pGraphics.DrawEllipse(lPen, lRectangle);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The data points of a series, in drawing order.
    /// </summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        public void AddXY(double pXValue, double pYValue)
        {
            Add(new DataPoint(pXValue, pYValue));
        }
    }

    /// <summary>
    /// One X value with its Y values (only the first is drawn), its marker and named text
    /// attributes.
    /// </summary>
    public class DataPoint
    {
        private readonly Dictionary<string, string> mAttributes = new Dictionary<string, string>();

        public DataPoint(double pXValue, double pYValue)
        {
            XValue = pXValue;
            YValues = new double[] { pYValue };
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        /// <summary>
        /// The text offered as tooltip when the mouse is over the point.
        /// </summary>
        public string ToolTip { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        /// <summary>
        /// The marker's diameter in pixels; 0, the default, takes the series' MarkerSize.
        /// </summary>
        public int MarkerSize { get; set; }

        /// <summary>
        /// The marker's fill; the outline is drawn in the series' Color.
        /// </summary>
        public Color MarkerColor { get; set; }

        /// <summary>
        /// The colour of the point's value label, which is not drawn.
        /// </summary>
        public Color FontColor { get; set; }

        public void SetAttribute(string pName, string pValue)
        {
            mAttributes[pName] = pValue;
        }

        /// <summary>
        /// Returns the attribute's value, or "" when it was never set.
        /// </summary>
        public string GetAttribute(string pName)
        {
            string lValue;
            return mAttributes.TryGetValue(pName, out lValue) ? lValue : "";
        }
    }
}
