// Stand-in for the Dundas chart control, which is not served. It draws with plain GDI+ what the
// program sets up: titles, chart areas with axes and grid lines, and line series with markers.
using System;
using System.Drawing;

namespace Dundas.Charting.WinControl
{
    /// <summary>
    /// The surface a PostPaint handler draws on, in chart pixels.
    /// </summary>
    public class ChartGraphics
    {
        private readonly Graphics mGraphics;

        internal ChartGraphics(Graphics pGraphics)
        {
            mGraphics = pGraphics;
        }

        public void DrawLine(Pen pPen, PointF pPoint1, PointF pPoint2)
        {
            mGraphics.DrawLine(pPen, pPoint1, pPoint2);
        }

        public void DrawString(string pText, Font pFont, Brush pBrush, PointF pPoint, StringFormat pFormat)
        {
            mGraphics.DrawString(pText, pFont, pBrush, pPoint, pFormat);
        }

        public SizeF MeasureString(string pText, Font pFont)
        {
            return mGraphics.MeasureString(pText, pFont);
        }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        internal ChartPaintEventArgs(ChartGraphics pChartGraphics)
        {
            ChartGraphics = pChartGraphics;
        }

        public ChartGraphics ChartGraphics { get; private set; }
    }

    public class ToolTipEventArgs : EventArgs
    {
        internal ToolTipEventArgs(int pX, int pY, HitTestResult pHitTestResult, string pText)
        {
            X = pX;
            Y = pY;
            HitTestResult = pHitTestResult;
            Text = pText;
        }

        /// <summary>
        /// The mouse position in chart pixels.
        /// </summary>
        public int X { get; private set; }

        public int Y { get; private set; }

        public HitTestResult HitTestResult { get; private set; }

        /// <summary>
        /// The tooltip to show; it starts as the data point's ToolTip, or "".
        /// </summary>
        public string Text { get; set; }
    }

    public class HitTestResult
    {
        internal HitTestResult(ChartElementType pChartElementType)
        {
            ChartElementType = pChartElementType;
        }

        public ChartElementType ChartElementType { get; private set; }
    }

    public enum ChartElementType
    {
        PlottingArea,
        Gridlines,
        DataPoint
    }

    public enum MarkerStyle
    {
        None,
        Circle
    }

    public enum SeriesChartType
    {
        Line
    }

    public enum IntervalAutoMode
    {
        FixedCount,
        VariableCount
    }
}
