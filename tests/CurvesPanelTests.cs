/*
 * Hosts a TuneCurvesPanel in an 800 by 600 form and drives it through the same entry points the
 * main window uses: DisplayIgnitionTiming, OnKeyDownEvent for keys, OnMouseDown on the advance
 * chart and the chart's context menu. The helpers find child controls by type and sort them by Top
 * or Left, so editor and box indices follow their on-screen order, not the order of the control
 * collection. Display waits until both editors hold one point editor per curve point before a test
 * touches them. xUnit builds a fresh instance for each test, and Dispose disposes the form, so no
 * panel state carries from one test to the next.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using _galreLin;
using _lanbeTo;
using _pelmeRio.Tune;
using Dundas.Charting.WinControl;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using static Tune.Tests.Waiting;

namespace Tune.Tests
{
    /// <summary>
    /// The curves panel in a form, driven the way the main window drives it: a timing is shown,
    /// then edited in the editors and on the charts; keys reach the panel through OnKeyDownEvent.
    /// </summary>
    public class CurvesPanelTests : IDisposable
    {
        /// <summary>
        /// Disposing this form in Dispose also disposes the panel, which is one of its child
        /// controls.
        /// </summary>
        private readonly Form mForm = new Form();
        private readonly TuneCurvesPanel mPanel = new TuneCurvesPanel();

        /// <summary>
        /// The panel is sized explicitly through its own Resize. Showing the form creates the
        /// window handles that the later key, mouse and menu calls work against.
        /// </summary>
        public CurvesPanelTests()
        {
            mForm.ClientSize = new Size(800, 600);
            mForm.Controls.Add(mPanel);
            mPanel.Resize(new Size(800, 600));
            mForm.Show();
        }

        public void Dispose()
        {
            mForm.Dispose();
        }

        #region helpers
        /// <summary>
        /// Advance points every 500 RPM from 500 with 2 degrees each, ending at 8000; the vacuum
        /// curve of the unit's usual shape.
        /// </summary>
        private static IgnitionTiming Timing(int pAdvancePoints)
        {
            // Traced for pAdvancePoints 6: the loop adds 500..2500 RPM at 2..10 degrees, and the
            // 8000 point makes six, which the unplug test checks as 500, 1000, 1500, 2000, 2500,
            // 8000. The vacuum points are 0 and 50 at 10 degrees, 100 at 0 and 200 at -10.
            Curve lAdvance = new Curve(CurveType.ADVANCE, 0, 2);
            Curve lVacuum = new Curve(CurveType.VACUUM, 0, 2);
            for (int i = 1; i < pAdvancePoints; i++)
                lAdvance.InsertRPMPoint(i * 500, i * 2);
            lAdvance.InsertRPMPoint(8000, 30);
            foreach (int lVacuumValue in new[] { 0, 50, 100, 200 })
                lVacuum.InsertVacuumPoint(lVacuumValue, lVacuumValue < 100 ? 10 : lVacuumValue == 100 ? 0 : -10);
            // The MaxRPM and StartVacuumRPM values give the two single boxes of the editors a
            // start value, which the first test then overwrites.
            return new IgnitionTiming(1, 0, lAdvance, lVacuum) { MaxRPM = 6500, StartVacuumRPM = 1500 };
        }

        private IgnitionTiming Display(IgnitionTiming pTiming)
        {
            mPanel.DisplayIgnitionTiming(pTiming);
            // This polls rather than trusting the return of DisplayIgnitionTiming, because the
            // unplug test shows the drawing can still be running after the call.
            WaitFor(() => Editors(0).Length == pTiming.AdvanceCurve.Points.Count && Editors(1).Length == pTiming.VacuumCurve.Points.Count);
            return pTiming;
        }

        /// <summary>0 is the advance editor, 1 the vacuum editor.</summary>
        private CurveSettings Settings(int pIndex)
        {
            // The two CurveSettings are told apart only by vertical position, so this index
            // depends on the layout.
            return mPanel.Controls.OfType<CurveSettings>().OrderBy(c => c.Top).ElementAt(pIndex);
        }

        private PointEditor[] Editors(int pIndex)
        {
            // Only direct children are taken, so the index counts point editors from the top of
            // the given CurveSettings.
            return Settings(pIndex).Controls.OfType<PointEditor>().OrderBy(c => c.Top).ToArray();
        }

        /// <summary>The RPM or vacuum box and the degrees box of a point.</summary>
        private SmoothTextBox[] Boxes(int pIndex, int pPoint)
        {
            // Sorted by Left, so index 0 is the left box and index 1 the right one.
            return Editors(pIndex)[pPoint].Controls.OfType<SmoothTextBox>().OrderBy(c => c.Left).ToArray();
        }

        private void Type(SmoothTextBox pBox, string pText)
        {
            // Selecting the box first lets the typed keys land in it rather than in another box.
            // Each char is cast straight to Keys, which works for digits because '0'..'9' share
            // codes with Keys.D0..D9, and '\b' matches Keys.Back. The closing Return commits the
            // text, so the asserts only ever see a committed value.
            pBox.Select();
            foreach (char lChar in pText)
                mPanel.OnKeyDownEvent(new KeyEventArgs((Keys)lChar), false);
            mPanel.OnKeyDownEvent(new KeyEventArgs(Keys.Return), false);
        }

        private string Status()
        {
            // The status line is found as the only Label aligned MiddleLeft. Single throws if the
            // layout has none or several, and the test fails.
            return mPanel.Controls.OfType<Label>().Single(l => l.TextAlign == ContentAlignment.MiddleLeft).Text;
        }

        private Chart AdvanceChart()
        {
            return mPanel.Controls.OfType<_galreLin.AdvanceCurve>().Single().Controls.OfType<Chart>().Single();
        }

        /// <summary>Presses the mouse on the advance chart at a value, as a click on a point does.</summary>
        private void PressOnAdvanceChart(double pRPM, double pDegrees)
        {
            // ValueToPixelPosition turns chart values into the chart's client pixels, so the press
            // lands on the drawn point whatever the axis scale. The event goes straight to the
            // AdvanceCurve's OnMouseDown, with the chart as sender.
            Axis lX = AdvanceChart().ChartAreas["Default"].AxisX, lY = AdvanceChart().ChartAreas["Default"].AxisY;
            mPanel.Controls.OfType<_galreLin.AdvanceCurve>().Single().OnMouseDown(AdvanceChart(),
                new MouseEventArgs(MouseButtons.Left, 1, (int)lX.ValueToPixelPosition(pRPM), (int)lY.ValueToPixelPosition(pDegrees), 0));
        }
        #endregion helpers

        [Fact]
        public void ATypedValueReachesThePointTheChartAndTheTimingAndAChartEditReachesTheEditor()
        {
            IgnitionTiming lTiming = Display(Timing(6));
            // Index 2 is the 1500 RPM point at 6 degrees. Keeping the object lets Assert.Same
            // prove the edit changed this very CurvePoint and that the event passed it on.
            CurvePoint lPoint = lTiming.AdvanceCurve.Points[2];
            CurvePoint lUpdated = null;
            Settings(0).CurvePointUpdateEvent += (pCurve, pPoint) => lUpdated = pPoint;

            Type(Boxes(0, 2)[1], "15");
            Assert.Equal(15, lPoint.Degrees, 3);
            Assert.Same(lPoint, lUpdated);
            Assert.Equal(15, AdvanceChart().Series[0].Points[2].YValues[0], 3);

            // OfType over Controls sees only direct children, so the single SmoothTextBox here is
            // the CurveSettings' own box and not one inside a point editor. The advance one sets
            // MaxRPM, the vacuum one StartVacuumRPM.
            Type(Settings(0).Controls.OfType<SmoothTextBox>().Single(), "5000");
            Type(Settings(1).Controls.OfType<SmoothTextBox>().Single(), "2000");
            Assert.Equal(5000, lTiming.MaxRPM);
            Assert.Equal(2000, lTiming.StartVacuumRPM);

            // Up on a selected chart point moves it by 0.1 degree, and its editor follows.
            PressOnAdvanceChart(lPoint.RPM, lPoint.Degrees);
            mPanel.OnKeyDownEvent(new KeyEventArgs(Keys.Up), false);
            // One 0.1 step up from 15 gives 15.1. The precision of 3 decimals absorbs
            // floating-point error in the step.
            Assert.Equal(15.1, lPoint.Degrees, 3);
            Assert.Equal(15.1, Boxes(0, 2)[1].Value, 3);
        }

        [Fact]
        public void AValueOutsideItsRangeIsRefusedWithAMessageAndRangesFollowTheNeighbours()
        {
            IgnitionTiming lTiming = Display(Timing(6));
            int lUpdates = 0;
            Settings(0).CurvePointUpdateEvent += (pCurve, pPoint) => lUpdates++;

            // 60 is outside 0..50, so the point keeps its 6 degrees and the status names the
            // range.
            Type(Boxes(0, 2)[1], "60");
            Assert.Equal(6, lTiming.AdvanceCurve.Points[2].Degrees);
            Assert.Equal("Invalid value: '60'.  Valid range is between '0' and '50'", Status());

            // Point 3 lies between 1000 and 2000 RPM, one 50 RPM step from each.
            Type(Boxes(0, 2)[0], "2000");
            Assert.Equal(1500, lTiming.AdvanceCurve.Points[2].RPM);
            Assert.Equal("Invalid value: '2000'.  Valid range is between '1050' and '1950'", Status());
            // Neither refused value raised CurvePointUpdateEvent.
            Assert.Equal(0, lUpdates);

            // The box still holds the refused 2000, so four Backspaces clear it before 1800 is
            // typed.
            Type(Boxes(0, 2)[0], "\b\b\b\b1800");
            Assert.Equal(1800, lTiming.AdvanceCurve.Points[2].RPM);
            // With point 2 now at 1800, point 3 (2000 RPM) may go no lower than 1850, one 50 RPM
            // step above its new neighbour.
            Assert.Equal(1850, Boxes(0, 3)[0].MinimumValue);

            // The ends of a curve and the vacuum point at 100 keep their place.
            Assert.False(Boxes(0, 0)[0].Editable);
            // Index 5 is the last of the six advance points, the 8000 RPM end.
            Assert.False(Boxes(0, 5)[0].Editable);
            // Vacuum point 2 is the one at 100, whose degrees box is locked.
            Assert.False(Boxes(1, 2)[1].Editable);
            // Vacuum point 3 is the 200 point at -10 degrees; its degrees may range from -20 to 0.
            Assert.Equal(-20, Boxes(1, 3)[1].MinimumValue);
            Assert.Equal(0, Boxes(1, 3)[1].MaximumValue);
        }

        [Fact]
        public void InsertAndDeleteKeepAtMostTenPointsInTheCurveAndItsEditor()
        {
            // Timing(9) gives nine advance points, 500..4000 RPM and 8000, one below the ten the
            // test name allows.
            IgnitionTiming lTiming = Display(Timing(9));
            ContextMenuStrip lMenu = AdvanceChart().ContextMenuStrip;
            Axis lX = AdvanceChart().ChartAreas["Default"].AxisX, lY = AdvanceChart().ChartAreas["Default"].AxisY;

            // The menu opens at the pixel of 6000 RPM and 20 degrees, which lies between the 4000
            // and 8000 points, as a right click there would place it.
            lMenu.Show(AdvanceChart(), new Point((int)lX.ValueToPixelPosition(6000), (int)lY.ValueToPixelPosition(20)));
            // As a click on the item reports it; PerformClick does not reach ItemClicked under Mono.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(lMenu, new object[] { new ToolStripItemClickedEventArgs(lMenu.Items["InsertItem"]) });
            lMenu.Close();
            // After the insert the curve and its editor both hold ten points, and the Insert item
            // is disabled.
            Assert.Equal(10, lTiming.AdvanceCurve.Points.Count);
            Assert.Equal(10, Editors(0).Length);
            Assert.False(lMenu.Items["InsertItem"].Enabled);

            // 3000 RPM at 12 degrees is the point the loop added for i = 6. Pressing on it selects
            // it, so Delete removes it.
            PressOnAdvanceChart(3000, 12);
            mPanel.OnKeyDownEvent(new KeyEventArgs(Keys.Delete), false);
            Assert.Equal(9, lTiming.AdvanceCurve.Points.Count);
            Assert.Equal(9, Editors(0).Length);
            Assert.DoesNotContain(lTiming.AdvanceCurve.Points, p => p.RPM == 3000);
            // Back at nine points, Insert is enabled again.
            Assert.True(lMenu.Items["InsertItem"].Enabled);
        }

        [Fact]
        public void TheButtonsAndEditorsFollowTheConnectionTheEngineAndTheStore()
        {
            // Sorted top to bottom; the test treats the first two as the retrieve pair and the
            // third as the store button.
            SmoothButton[] lButtons = mPanel.Controls.OfType<SmoothButton>().OrderBy(b => b.Top).ToArray();
            Action<bool, bool, bool> lAssertState = (pRetrieve, pStore, pEdit) =>
            {
                // DoEvents runs pending messages first, so updates queued by the previous call are
                // applied before the states are read.
                Application.DoEvents();
                Assert.Equal(pRetrieve, lButtons[0].Enabled && lButtons[1].Enabled);
                Assert.Equal(pStore, lButtons[2].Enabled);
                Assert.Equal(pEdit, Settings(0).Controls.OfType<SmoothTextBox>().Single().Enabled);
                Assert.True(Editors(1).All(e => e.Enabled == pEdit));
            };

            // Before Connect nothing is enabled; after it only retrieval is, until a timing is
            // shown.
            lAssertState(false, false, false);
            mPanel.Connect();
            lAssertState(true, false, false);
            Display(Timing(6));
            lAssertState(true, true, true);

            // A running engine, or a store in progress, disables everything.
            mPanel.EngineRunning = true;
            lAssertState(false, false, false);
            mPanel.EngineRunning = false;
            mPanel.StoringCurve = true;
            lAssertState(false, false, false);
            // A failed store re-enables the controls and reports the failure. The 1 in the message
            // matches the first argument the Timing helper passes to IgnitionTiming.
            mPanel.FinishedStoringIgnitionTiming(false);
            lAssertState(true, true, true);
            Assert.Equal("Failure storing ignition timing 1!", Status());

            // Disconnect also drops the shown timing and empties the advance editor.
            mPanel.Disconnect();
            lAssertState(false, false, false);
            Assert.Null(mPanel.IgnitionTiming);
            Assert.Empty(Editors(0));

            // A timing shown while disconnected (an import) can be edited but not stored.
            Display(Timing(6));
            lAssertState(false, false, true);
        }

        [Fact]
        public void AnUnplugWhileATimingIsDrawnStopsTheDrawingAndTheNextTimingIsDrawnWhole()
        {
            mPanel.Connect();
            // The call is not made through Display, because this test must not wait for the
            // drawing to complete.
            mPanel.DisplayIgnitionTiming(Timing(6));
            // The drawing's timer runs on while the UI thread is busy, then the unit is unplugged.
            Thread.Sleep(400);
            // The unit is unplugged while the drawing is still underway.
            mPanel.Disconnect();
            Thread.Sleep(400);
            Application.DoEvents();
            // A cleared chart keeps a single point at 0.
            Assert.Equal(new[] { 0.0 }, AdvanceChart().Series[0].Points.Select(p => p.XValue));
            // The interrupted drawing left no point editors behind.
            Assert.Empty(Editors(0));

            mPanel.Connect();
            Display(Timing(6));
            // After reconnecting, a full Display shows all six points, so the stopped drawing did
            // not mix into the new one.
            Assert.Equal(new double[] { 500, 1000, 1500, 2000, 2500, 8000 }, AdvanceChart().Series[0].Points.Select(p => p.XValue));
            // Once drawn, the timing is left to the user.
            Type(Boxes(0, 2)[1], "15");
            // The sleep and DoEvents give any leftover drawing timer a chance to fire. The status
            // must still report the user's edit, with index 2 shown as point 3, counted from one.
            Thread.Sleep(400);
            Application.DoEvents();
            Assert.Equal("Updated Advance point  3", Status());
        }

        [Fact]
        public void PrintToPdfWritesTheValuesAndBothChartsToTheFileChosenInTheSaveDialog()
        {
            Display(Timing(6));
            mPanel.Description = new Description { Author = "Jane Doe", Brand = "Citroen" };
            // A random file name in the temp folder keeps runs apart.
            string lFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            // Once the save dialog is open, the file name is typed and Save is pressed.
            using (System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // The tick runs inside the message loop that PrintToPdf keeps while its dialog is
                // open, so the timer can fill in the dialog before the call returns.
                lTimer.Tick += (pSender, pE) =>
                {
                    Form lDialog = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Text == "Export ignition timing to PDF");
                    // The dialog may not be open yet at a tick; the timer then keeps polling.
                    if (lDialog == null)
                        return;
                    // The timer stops before the click, so a second tick cannot act on the dialog
                    // again.
                    lTimer.Stop();
                    // The file name box is taken as the dialog's only ComboBox with DropDown
                    // style.
                    lDialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = lFile;
                    lDialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                };
                lTimer.Start();
                mPanel.PrintToPdf();
            }

            try
            {
                // Every PDF file starts with the %PDF header.
                Assert.StartsWith("%PDF", File.ReadAllText(lFile));
                using (PdfDocument lDocument = PdfReader.Open(lFile, PdfDocumentOpenMode.Import))
                {
                    Assert.Equal("Ignition timing 1", lDocument.Info.Title);
                    Assert.Equal(2, lDocument.PageCount);
                    // The logo above the values on the first page, the two charts on the second.
                    Func<int, int> lImages = pPage => lDocument.Pages[pPage].Elements.GetDictionary("/Resources").Elements.GetDictionary("/XObject").Elements.Count;
                    // The count is of XObject entries in the page's resources, which is where the
                    // page's images are listed.
                    Assert.Equal(1, lImages(0));
                    Assert.Equal(2, lImages(1));
                }
            }
            finally
            {
                // The file is deleted in finally, so a failed assertion still removes it.
                File.Delete(lFile);
            }
        }
    }
}
