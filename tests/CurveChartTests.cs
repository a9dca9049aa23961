using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _galreLin;
using _pelmeRio.Tune;
using Dundas.Charting.WinControl;
using Xunit;

namespace Tune.Tests
{
    /// <summary>
    /// BaseCurve's editing rules through the real curve charts, in a form that hands its key-downs
    /// to the chart as the main window does. The mouse works on the chart control itself.
    /// </summary>
    public class CurveChartTests : IDisposable
    {
        /// <summary>
        /// KeyPreview lets the form's KeyDown see a key before the focused chart does. The fixed
        /// client size gives the docked chart the same pixel layout in every test.
        /// </summary>
        private readonly Form mForm = new Form { ClientSize = new Size(500, 250), KeyPreview = true };
        private BaseCurve mCurveChart;
        private Curve mCurve;

        public CurveChartTests()
        {
            // The lambda reads mCurveChart when a key arrives, so keys reach the chart from the
            // latest Show, not the one current when the form was built.
            mForm.KeyDown += (pSender, pE) => mCurveChart.OnKeyDownEvent(pE);
        }

        public void Dispose()
        {
            mForm.Dispose();
        }

        #region helpers
        /// <summary>
        /// Shows an editable chart of advance points at 0, 2000, 5000 and 8000 RPM (2, 10, 20 and
        /// 30 degrees), or of vacuum points at 0, 50, 100 and 200 kPa (10, 10, 0 and -10 degrees).
        /// </summary>
        private void Show(CurveType pType)
        {
            // A test may call Show twice. Clearing first leaves only the new chart docked in the
            // form.
            mForm.Controls.Clear();
            mCurve = new Curve(pType, 0, 2);
            bool lAdvance = pType == CurveType.Advance;
            int[] lX = lAdvance ? new[] { 0, 2000, 5000, 8000 } : new[] { 0, 50, 100, 200 };
            int[] lDegrees = lAdvance ? new[] { 2, 10, 20, 30 } : new[] { 10, 10, 0, -10 };
            for (int i = 0; i < lX.Length; i++)
            {
                if (lAdvance)
                    mCurve.InsertRPMPoint(lX[i], lDegrees[i]);
                else
                    mCurve.InsertVacuumPoint(lX[i], lDegrees[i]);
            }
            if (lAdvance)
            {
                var lChart = new _galreLin.AdvanceCurve();
                lChart.Init(false);
                mCurveChart = lChart;
            }
            else
            {
                var lChart = new VaccumCurve();
                lChart.Init(false);
                mCurveChart = lChart;
            }
            mCurveChart.Dock = DockStyle.Fill;
            mForm.Controls.Add(mCurveChart);
            // The form is shown before the curve is set and any pixel is asked for, so the chart
            // has its docked size when Pixel maps values through its axes.
            mForm.Show();
            mCurveChart.EnableEditing(true);
            mCurveChart.SetCurve(mCurve);
        }

        private Chart Chart
        {
            // Throws unless the curve control holds exactly one chart.
            get { return mCurveChart.Controls.OfType<Chart>().Single(); }
        }

        private Point Pixel(double pX, double pDegrees)
        {
            ChartArea lArea = Chart.ChartAreas["Default"];
            // Rounds to the nearest pixel, so a value maps onto the pixel its marker is drawn on.
            // The panel tests truncate instead.
            return new Point((int)Math.Round(lArea.AxisX.ValueToPixelPosition(pX)), (int)Math.Round(lArea.AxisY.ValueToPixelPosition(pDegrees)));
        }

        /// <summary>Raises a mouse event of the chart control with the left button.</summary>
        private void Mouse(string pEvent, Point pAt)
        {
            // Calls the protected On<pEvent> method, which raises the chart's own handlers with no
            // real input. OnDoubleClick takes an EventArgs, which the MouseEventArgs satisfies.
            typeof(Control).GetMethod("On" + pEvent, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pAt.X, pAt.Y, 0) });
        }

        private void Drag(double pX, double pDegrees, int pToY)
        {
            Mouse("MouseDown", Pixel(pX, pDegrees));
            // Moves straight up or down to a pixel row, not a value, and raises no mouse-up. Rows
            // such as -100 or 1000 lie outside the 250-pixel form, which tests the clamping.
            Mouse("MouseMove", new Point(Pixel(pX, pDegrees).X, pToY));
        }

        /// <summary>A key-down on the chart, through the form's command keys and key preview.</summary>
        private void Press(Keys pKey)
        {
            // A key-down message whose wParam is the key code.
            Message lMessage = Message.Create(Chart.Handle, 0x100, (IntPtr)pKey, IntPtr.Zero);
            // As in the message loop, WndProc sees the key only if PreProcessMessage (the form's
            // command keys and key preview) has not handled it.
            if (!Chart.PreProcessMessage(ref lMessage))
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Chart, new object[] { lMessage });
        }

        /// <summary>Opens the context menu at a chart pixel and clicks an item, as the mouse does.</summary>
        private void ClickMenu(string pItem, Point pAt)
        {
            ContextMenuStrip lMenu = Chart.ContextMenuStrip;
            // The menu is opened at the pixel so its opening handler sees where it was opened, for
            // example whether a point is under it.
            lMenu.Show(Chart, pAt);
            // Raises ItemClicked as a real click does.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(lMenu, new object[] { new ToolStripItemClickedEventArgs(lMenu.Items[pItem]) });
            lMenu.Close();
        }
        #endregion helpers

        [Fact]
        public void AMovedPointStaysOnTheAxisAndAVacuumPointOnItsSideOf100()
        {
            Show(CurveType.Advance);
            // Dragged above the chart, the advance point stops at 50 degrees. Dragged below it,
            // the point stops at 0.
            Drag(2000, 10, -100);
            Assert.Equal(50, mCurve.Points[1].Degrees);
            Drag(2000, 50, 1000);
            Assert.Equal(0, mCurve.Points[1].Degrees);

            Show(CurveType.Vacuum);
            // Vacuum points below 100 stay at or above 0, and points above 100 stay at or below 0.
            Drag(50, 10, 1000);
            Assert.Equal(0, mCurve.Points[1].Degrees);
            Drag(200, -10, -100);
            Assert.Equal(0, mCurve.Points[3].Degrees);
            Mouse("MouseDown", Pixel(100, 0));
            // The point at 100 is selected, but Up leaves it at 0.
            mCurveChart.OnKeyDownEvent(new KeyEventArgs(Keys.Up));
            Assert.Equal(0, mCurve.Points[2].Degrees);
        }

        [Fact]
        public void TheMenuInsertsAtWholeStepsAndNotBelowZeroUnder100()
        {
            var lInserts = new List<PointF>();
            Show(CurveType.Advance);
            mCurveChart.InsertCurvePointEvent += (pX, pDegrees) => lInserts.Add(new PointF((float)pX, (float)pDegrees));
            // 3020 RPM comes back as 3000. The degrees come from a pixel, so they are compared to
            // whole degrees only.
            ClickMenu("InsertItem", Pixel(3020, 20));
            Show(CurveType.Vacuum);
            // Show built a new chart, so the handler has to be attached again.
            mCurveChart.InsertCurvePointEvent += (pX, pDegrees) => lInserts.Add(new PointF((float)pX, (float)pDegrees));
            // Below 100 the -5 degrees is raised to 0. At 130.1 it stays -5.
            ClickMenu("InsertItem", Pixel(60.1, -5));
            ClickMenu("InsertItem", Pixel(130.1, -5));
            // Opened on a point, the menu offers no insert.
            Mouse("MouseDown", Pixel(50, 10));
            Chart.ContextMenuStrip.Show(Chart, Pixel(50, 10));
            Assert.False(Chart.ContextMenuStrip.Items["InsertItem"].Enabled);
            Chart.ContextMenuStrip.Close();

            Assert.Equal(new[] { 3000f, 60f, 130f }, lInserts.Select(p => p.X));
            Assert.Equal(20, lInserts[0].Y, 0);
            Assert.Equal(0, lInserts[1].Y);
            Assert.Equal(-5, lInserts[2].Y, 0);
        }

        [Fact]
        public void ADoubleClickAwayFromThePointsInsertsNoPointPastTen()
        {
            Show(CurveType.Advance);
            foreach (int lRPM in new[] { 1000, 3000, 4000, 6000, 7000 })
                mCurve.InsertRPMPoint(lRPM, 15);
            // The points were added after the first SetCurve, so the chart is fed the curve again.
            mCurveChart.SetCurve(mCurve);
            // As the curves panel inserts, shutting insert off at ten points.
            mCurveChart.InsertCurvePointEvent += (pRPM, pDegrees) =>
            {
                mCurve.InsertRPMPoint(pRPM, pDegrees);
                mCurveChart.SetCurve(mCurve);
                mCurveChart.EnableInsert(mCurve.Points.Count < Curve.MAX_NR_POINTS);
            };
            foreach (int lRPM in new[] { 4500, 5500 })
            {
                // The double-click inserts where the pointer is.
                Cursor.Position = Chart.PointToScreen(Pixel(lRPM, 35));
                Mouse("MouseDown", Pixel(lRPM, 35));
                // The first double-click makes the tenth point, and the handler then shuts insert
                // off. The one at 5500 therefore inserts nothing.
                Mouse("DoubleClick", Pixel(lRPM, 35));
            }
            Assert.Equal(new double[] { 0, 1000, 2000, 3000, 4000, 4500, 5000, 6000, 7000, 8000 }, mCurve.Points.Select(p => p.RPM));
        }

        [Fact]
        public void DragKeysAndDeleteReportTheSelectedPointOfTheCurve()
        {
            Show(CurveType.Advance);
            var lDragged = new List<CurvePoint>();
            var lDeleted = new List<CurvePoint>();
            mCurveChart.CurvePointDragUpdateEvent += (pCurve, pPoint) => { Assert.Same(mCurve, pCurve); lDragged.Add(pPoint); };
            mCurveChart.DeletePointEvent += (pCurve, pPoint) => { Assert.Same(mCurve, pCurve); lDeleted.Add(pPoint); };
            CurvePoint lPoint = mCurve.Points[1];

            // The pixel row of 15 degrees maps back to about 15.
            Drag(2000, 10, Pixel(2000, 15).Y);
            Assert.Equal(15, lPoint.Degrees, 0);
            Assert.Equal(lPoint.Degrees, Chart.Series[0].Points[1].YValues[0]);
            // Down on the selected point is reported as a drag update too, with the same
            // CurvePoint object.
            mCurveChart.OnKeyDownEvent(new KeyEventArgs(Keys.Down));
            Assert.Equal(new[] { lPoint, lPoint }, lDragged);

            // A press away from every point leaves nothing to drag.
            Drag(6000, 40, Pixel(6000, 30).Y);
            Assert.Equal(2, lDragged.Count);

            Mouse("MouseDown", Pixel(2000, lPoint.Degrees));
            // The delete handler leaves the curve alone, so the point is still there for the
            // menu's delete item.
            Press(Keys.Delete);
            ClickMenu("DeleteItem", Pixel(2000, lPoint.Degrees));
            Assert.Equal(new[] { lPoint, lPoint }, lDeleted);
        }

        [Fact]
        public void EachMarkerStaysTiedToItsCurvePointByIndex()
        {
            Show(CurveType.Advance);
            CurvePoint lPoint = mCurve.Points[2];
            Mouse("MouseDown", Pixel(5000, 20));

            // An insert before it renumbers the points and the panel rebuilds the series.
            mCurve.InsertRPMPoint(1000, 5);
            mCurveChart.SetCurve(mCurve);
            // After the rebuild the selection is still on lPoint, now at index 3. Up moves it to
            // 20.1, and index 2 (2000 RPM, 10 degrees) keeps its value.
            mCurveChart.OnKeyDownEvent(new KeyEventArgs(Keys.Up));
            Assert.Equal(20.1, lPoint.Degrees, 3);
            Assert.Equal(new[] { 2, 5, 10, 20.1, 30 }, Chart.Series[0].Points.Select(p => Math.Round(p.YValues[0], 3)));

            mCurve.Points[1].RPM = 1500;
            mCurve.Points[1].Degrees = 7;
            // Moves the marker at the point's index to its new RPM and degrees.
            mCurveChart.UpdatePoint(mCurve, mCurve.Points[1]);
            Assert.Equal(1500, Chart.Series[0].Points[1].XValue);
            Assert.Equal(7, Chart.Series[0].Points[1].YValues[0]);

            // A curve fed point by point from Index 0, as it is shown, replaces the markers.
            Curve lNew = new Curve(CurveType.Advance, 0, 2);
            foreach (int lRPM in new[] { 0, 8000 })
                mCurveChart.AddCurvePoint(lNew, lNew.InsertRPMPoint(lRPM, 4));
            Assert.Equal(new[] { 0.0, 8000 }, Chart.Series[0].Points.Select(p => p.XValue));
        }
    }
}
