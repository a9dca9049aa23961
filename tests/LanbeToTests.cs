/*
 * Checks the controls the dashboard and the curve editors are built from, one at a time and
 * without the panels around them. SmoothTextBox input goes through the box's own OnKeyDownEvent.
 * Protected Control handlers such as OnMouseDown, OnPaint, OnLeave, OnKeyDown and OnMouseClick are
 * invoked by reflection to reproduce mouse, paint, focus and key events. Gauge and indicator tests
 * feed DataUpdate strings and read the public values that result. The image tests compare pixel
 * colours and sizes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using _cynoza;
using _lanbeTo;
using Xunit;

namespace Tune.Tests
{
    /// <summary>
    /// The rules of the _lanbeTo controls that the dashboard and the curve editors rest on.
    /// </summary>
    public class LanbeToTests
    {
        /// <summary>
        /// Keys go to the box's own handler one after another, so no form or focus is needed.
        /// </summary>
        private static void Type(SmoothTextBox pBox, params Keys[] pKeys)
        {
            foreach (Keys lKey in pKeys)
                pBox.OnKeyDownEvent(new KeyEventArgs(lKey), false);
        }

        private static void Raise(Control pControl, string pOnEvent, EventArgs pE)
        {
            // The method is looked up on Control and invoked as a non-public instance method. An
            // override in the control still runs, because reflection calls a virtual method
            // through virtual dispatch.
            typeof(Control).GetMethod(pOnEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pControl, new object[] { pE });
        }

        [Fact]
        public void SmoothTextBoxRefusesATypedValueOutsideItsRangeAndTakesOneInside()
        {
            using (SmoothTextBox lBox = new SmoothTextBox())
            {
                lBox.MinimumValue = 10;
                lBox.MaximumValue = 50;
                List<double> lInvalid = new List<double>();
                List<double> lUpdates = new List<double>();
                lBox.InvalidValueEnteredEvent += (pBox, pValue) => lInvalid.Add(pValue);
                lBox.ValueUpdateEvent += (pBox, pValue) => lUpdates.Add(pValue);

                // 70 is outside 10..50, so it only reaches InvalidValueEnteredEvent, and Value
                // stays at its initial 0.
                Type(lBox, Keys.D7, Keys.D0, Keys.Return);
                Assert.Equal(new[] { 70.0 }, lInvalid);
                Assert.Empty(lUpdates);
                Assert.Equal(0, lBox.Value);

                // Two Backspaces clear 70. 25 fits the range and is both reported and stored.
                Type(lBox, Keys.Back, Keys.Back, Keys.D2, Keys.D5, Keys.Return);
                Assert.Single(lInvalid);
                Assert.Equal(new[] { 25.0 }, lUpdates);
                Assert.Equal(25, lBox.Value);

                // Shift+Right with the caret at the end selects nothing, so Backspace still deletes.
                Type(lBox, Keys.ShiftKey | Keys.Shift, Keys.Right, Keys.Back, Keys.Return);
                // Backspace removed the 5 of 25, leaving 2. That is below the minimum of 10, so it
                // is refused and reported.
                Assert.Equal(new[] { 70.0, 2.0 }, lInvalid);
            }
        }

        [Fact]
        public void SmoothTextBoxCommitsZeroShownAsEmptyTextAndRefusesALoneMinusOnLeaving()
        {
            using (SmoothTextBox lBox = new SmoothTextBox())
            {
                List<double> lInvalid = new List<double>();
                List<double> lUpdates = new List<double>();
                lBox.InvalidValueEnteredEvent += (pBox, pValue) => lInvalid.Add(pValue);
                lBox.ValueUpdateEvent += (pBox, pValue) => lUpdates.Add(pValue);
                // Value is set in code here, not typed; the empty update list later shows that no
                // ValueUpdateEvent came of it.
                lBox.Value = 5;

                // A click selects all; a commit or a set value that shortens the text drops the
                // selection, so the paint stays within the text.
                Raise(lBox, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                // The click has selected all of the text, so the typed digits replace it.
                Type(lBox, Keys.D0, Keys.D5);
                Raise(lBox, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Type(lBox, Keys.Return);
                using (Bitmap lSurface = new Bitmap(100, 30))
                using (Graphics lGraphics = Graphics.FromImage(lSurface))
                {
                    Raise(lBox, "OnPaint", new PaintEventArgs(lGraphics, new Rectangle(0, 0, 100, 30)));
                    lBox.Value = 25;
                    Raise(lBox, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                    lBox.Value = 5;
                    Raise(lBox, "OnPaint", new PaintEventArgs(lGraphics, new Rectangle(0, 0, 100, 30)));
                }
                // None of the clicks, commits, set values or paints above raised a
                // ValueUpdateEvent.
                Assert.Empty(lUpdates);

                // The default "#" format shows zero as empty text.
                Type(lBox, Keys.End, Keys.Back, Keys.D0, Keys.Return);
                // End then Backspace empties the box, and typing 0 commits zero, which is reported
                // once.
                Assert.Equal(new[] { 0.0 }, lUpdates);
                Assert.Equal(0, lBox.Value);

                // With the default minimum of 0 a lone minus is no number; leaving the box commits it.
                Type(lBox, Keys.OemMinus);
                Raise(lBox, "OnLeave", EventArgs.Empty);
                // The lone minus is reported as NaN, no update follows, and Value keeps 0.
                Assert.True(double.IsNaN(Assert.Single(lInvalid)));
                Assert.Single(lUpdates);
                Assert.Equal(0, lBox.Value);
            }
        }

        [Fact]
        public void UberTextBoxCopiesOnlyOnceItHasTextAndKeepsItsLast500Lines()
        {
            using (UberTextBox lBox = new UberTextBox())
            {
                // The first Ctrl+C meets an empty box; the second comes after text was appended.
                Raise(lBox, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
                lBox.AppendText("first");
                Raise(lBox, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));

                // Output without carriage returns is cut into lines of 79 characters.
                lBox.AppendText("\r" + new string('x', 79 * 600));
                // 79 × 600 characters would make 600 lines, but only 500 remain. Each ends in a
                // newline, so Split gives 501 parts and the empty part after the last newline is
                // subtracted.
                Assert.Equal(500, lBox.Data.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length - 1);
                // The oldest line, "first", was dropped along with the rest of the overflow.
                Assert.DoesNotContain("first", lBox.Data);
            }
        }

        [Fact]
        public void FloatValueAnimatesItsFirstReadingThenSmoothsTheNextOntoItsValueRange()
        {
            // Input 0..100 (hex readings) onto 0..1000.
            FloatValue lGauge = new FloatValue(1, "rpm", Point.Empty, new Size(100, 100), 0, 1000, 0, 100, 0,
                new Bitmap(200, 200), new Bitmap(10, 80), false, null, null);
            // The list records every value the gauge reports, so its last entry can be compared
            // with the final value.
            List<float> lUpdates = new List<float>();
            lGauge.ValueUpdateEvent += (pKey, pValue) => lUpdates.Add(pValue);

            // "64" in hex is 100, the top of the input range, so the gauge sweeps to 1000. The
            // loop waits up to 3 s for that, and the extra 200 ms lets the last step of the sweep
            // finish.
            lGauge.DataUpdate("64");
            Stopwatch lWatch = Stopwatch.StartNew();
            while (lGauge.CurrentValue != 1000 && lWatch.ElapsedMilliseconds < 3000)
                Thread.Sleep(20);
            Thread.Sleep(200);
            Assert.Equal(1000, lGauge.CurrentValue);

            // A tenth of the way from 100 to 0 is 90, which maps onto 900.
            lGauge.DataUpdate("0");
            Assert.Equal(90, lGauge.CurrentInputValue);
            Assert.Equal(900, lGauge.CurrentValue);
            // The last ValueUpdateEvent carried the smoothed value, not the raw reading.
            Assert.Equal(900, lUpdates[lUpdates.Count - 1]);
        }

        [Fact]
        public void CurveShiftIndicatorValueReadsTheCurveAndTheShiftAndTuningFlags()
        {
            // Both frame lists share the same two blank images; this test reads only the decoded
            // state.
            List<Image> lFrames = new List<Image> { new Bitmap(20, 10), new Bitmap(20, 10) };
            CurveShiftIndicatorValue lIndicator = new CurveShiftIndicatorValue(2, "shift", Point.Empty, Point.Empty,
                new Size(20, 10), 0, new Bitmap(20, 10), new Bitmap(20, 10), new Bitmap(20, 10), new Bitmap(20, 10),
                lFrames, lFrames);
            lIndicator.Resize(new Size(40, 20));

            lIndicator.DataUpdate("23");
            Assert.Equal(2, lIndicator.ActiveCurve);
            Assert.True(lIndicator.ShiftActive);
            Assert.True(lIndicator.IsTuning);

            lIndicator.DataUpdate("12");
            Assert.Equal(1, lIndicator.ActiveCurve);
            Assert.True(lIndicator.ShiftActive);
            Assert.False(lIndicator.IsTuning);

            lIndicator.DataUpdate("10");
            Assert.False(lIndicator.ShiftActive);
        }

        [Fact]
        public void CurveShiftIndicatorValueDrawsTheLightAndTheCurveAtTheirLocations()
        {
            // Solid red and blue images make each drawn area recognisable by pixel colour.
            Bitmap lLight = new Bitmap(20, 10);
            Bitmap lCurve = new Bitmap(20, 10);
            using (Graphics lGraphics = Graphics.FromImage(lLight))
                lGraphics.Clear(Color.Red);
            using (Graphics lGraphics = Graphics.FromImage(lCurve))
                lGraphics.Clear(Color.Blue);
            List<Image> lFrames = new List<Image> { lCurve };
            // The light is placed at (10, 20) and the curve image at (50, 20), both 20 by 10.
            CurveShiftIndicatorValue lIndicator = new CurveShiftIndicatorValue(5, "shift", new Point(10, 20), new Point(50, 20),
                new Size(20, 10), 0, lLight, lLight, lCurve, lCurve, lFrames, lFrames);
            // Resizing to the 20 by 10 base size keeps the images the size given, so the pixel
            // checks can use the locations as they stand.
            lIndicator.Resize(new Size(20, 10));

            using (Bitmap lSurface = new Bitmap(100, 50))
            using (Graphics lGraphics = Graphics.FromImage(lSurface))
            {
                lIndicator.Paint(lGraphics);
                // (15, 25) lies in the light's rectangle 10..30 by 20..30 and (55, 25) in the
                // curve's 50..70 by 20..30. (5, 5) lies outside both, where a new Bitmap stays
                // transparent.
                Assert.Equal(Color.Red.ToArgb(), lSurface.GetPixel(15, 25).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), lSurface.GetPixel(55, 25).ToArgb());
                Assert.Equal(0, lSurface.GetPixel(5, 5).A);
            }
        }

        [Fact]
        public void SmoothTabButtonRepaintsWhenAnotherTabIsClicked()
        {
            // The tab control is shown in a form so it has a window handle. Without one,
            // Invalidate does nothing and Invalidated is never raised.
            using (Form lForm = new Form())
            {
                SmoothTabButton lTabs = new SmoothTabButton();
                lTabs.Init(new List<Image> { new Bitmap(300, 30), new Bitmap(300, 30) });
                lTabs.Resize(new Size(300, 30));
                lForm.Controls.Add(lTabs);
                lForm.Show();
                List<int> lSelected = new List<int>();
                lTabs.TabSelectedEvent += lSelected.Add;
                int lInvalidated = 0;
                lTabs.Invalidated += (pSender, pE) => lInvalidated++;

                // 250 of 300 pixels lies in the second of two tabs.
                Raise(lTabs, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 250, 10, 0));
                // Two tabs over 300 pixels put the boundary at 150, so x = 250 is tab 1.
                Assert.Equal(new[] { 1 }, lSelected);
                Assert.True(lInvalidated > 0);

                // The image keeps its aspect, so a wider control leaves a strip right of it that
                // is no tab.
                lTabs.Resize(new Size(310, 30));
                Raise(lTabs, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 305, 10, 0));
                // The click at 305 lands in the strip past the 300-pixel image. It selects
                // nothing, and tab 1 stays selected.
                Assert.Equal(new[] { 1 }, lSelected);
                Assert.Equal(1, lTabs.SelectedTabIndex);
            }
        }

        [Fact]
        public void ResizeImageKeepsTheAspectRatioAndGivesItsScale()
        {
            float lScale = 1;
            // A 200 by 100 image fitted into 100 by 100 is limited by its width: the scale is 100
            // / 200 = 0.5, so the height becomes 50.
            Image lImage = ImageUtil.ResizeImage(new Bitmap(200, 100), new Size(100, 100), ref lScale);
            Assert.Equal(new Size(100, 50), lImage.Size);
            Assert.Equal(0.5f, lScale);
        }
    }
}
