using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using _galreLin;
using _lanbeTo;
using Xunit;

namespace Tune.Tests
{
    /// <summary>
    /// The dashboard fed tokens of the unit's stream the way the main window feeds it.
    /// </summary>
    public class DashboardPanelTests : IDisposable
    {
        private readonly TuneDashboardPanel mPanel = new TuneDashboardPanel();

        public void Dispose()
        {
            mPanel.Dispose();
        }

        #region helpers
        private static void WaitFor(Func<bool> pCondition, Action pRepeat = null)
        {
            Stopwatch lWatch = Stopwatch.StartNew();
            while (!pCondition() && lWatch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(250);
                if (pRepeat != null)
                    pRepeat();
            }
            Assert.True(pCondition());
        }

        private float Value(int pKey)
        {
            return mPanel.Model[pKey].CurrentValue;
        }

        /// <summary>
        /// RPM 4000, advance 30, vacuum 0.5, temperature 59.38, coil current 0.49, curve 2 with the
        /// shift light on; the first reading of each gauge sweeps to it.
        /// </summary>
        private void FeedReadings()
        {
            foreach (string lToken in new[] { "050", "14B", "296", "356", "419", "522" })
                mPanel.ProcessData(lToken);
            WaitFor(() => Value(0) == 4000 && Value(1) == 30 && Value(2) == 0.5f && Value(3) == 59.38f && Value(4) == 0.49f);
        }
        #endregion

        [Fact]
        public void TokensReachTheirGaugeOnItsRangeUnknownKeysAreIgnoredAndResetRestoresTheDefaults()
        {
            FeedReadings();
            CurveShiftIndicatorValue lIndicator = (CurveShiftIndicatorValue)mPanel.Model[5];
            Assert.Equal(2, lIndicator.ActiveCurve);
            Assert.True(lIndicator.ShiftActive);

            mPanel.ProcessData("7FF");
            Assert.Equal(6, mPanel.Model.Count);
            Assert.Equal(new float[] { 4000, 30, 0.5f, 59.38f, 0.49f, 2 }, mPanel.Model.Values.Select(v => v.CurrentValue));

            // The window resets every 250 ms while the data stays away; a gauge still finishing its
            // sweep takes the next one.
            mPanel.ResetModel();
            Assert.False(lIndicator.ShiftActive);
            // Input 0 is the bottom of each range: vacuum -1 bar, temperature -20 degrees.
            WaitFor(() => Value(0) == 0 && Value(1) == 0 && Value(2) == -1 && Value(3) == -20 && Value(4) == 0,
                mPanel.ResetModel);
        }

        [Fact]
        public void LogDataUpdateWritesOneRecordInTheOrderOfTheLogHeader()
        {
            string lDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(lDirectory);
            try
            {
                FeedReadings();
                TuneWindow.TuneLogger.StartLogging(lDirectory, "dash.log", true);
                mPanel.LogDataUpdate();
                TuneWindow.TuneLogger.StopLogging();

                string[] lLines = File.ReadAllLines(Path.Combine(lDirectory, "dash.log"));
                Assert.Equal("TimeStamp;CurveNr;RPM;Advance;Vacuum;Temperature;CoilCurrent;ShiftLightActive", lLines[2]);
                Assert.Equal(4, lLines.Length);
                Assert.Equal(string.Join(";", 2, 4000f, 30f, 0.5f, 59.38f, 0.49f, true),
                    lLines[3].Substring(lLines[3].IndexOf(';') + 1));
            }
            finally
            {
                Directory.Delete(lDirectory, true);
            }
        }

        [Fact]
        public void TheStopwatchTimesTheRunFromTheLowerToTheUpperRPMUntilStopped()
        {
            FloatValue lRPM = (FloatValue)mPanel.Model[0];
            mPanel.EnableRPMTiming(true);
            mPanel.SetMinMaxRPMStopWatch(2000, 4000);
            Assert.True(lRPM.DrawRPMDots && lRPM.UseCustomDigitValue);

            mPanel.ProcessData("014");
            WaitFor(() => lRPM.CurrentValue == 1000);
            // Readings that come while the gauge still ends its sweep are dropped.
            Thread.Sleep(200);
            // Towards 8000 a tenth of the way a reading: past 2000 at the 2nd, 4000 at the 6th.
            for (int i = 0; i < 10; i++)
            {
                mPanel.ProcessData("0A0");
                Thread.Sleep(100);
            }
            Assert.InRange(lRPM.CustomDigitValue, 0.35, 1.0);
            double lTime = lRPM.CustomDigitValue;
            Thread.Sleep(100);
            mPanel.ProcessData("0A0");
            Assert.Equal(lTime, lRPM.CustomDigitValue);

            // Below the lower RPM again, a new run starts; StopTiming ends it where it stands.
            while (lRPM.CurrentValue >= 2000)
                mPanel.ProcessData("000");
            mPanel.ProcessData("0A0");
            mPanel.ProcessData("0A0");
            Assert.InRange(lRPM.CustomDigitValue, 0, 0.05);
            mPanel.StopTiming();
            Thread.Sleep(200);
            for (int i = 0; i < 10; i++)
                mPanel.ProcessData("0A0");
            Assert.InRange(lRPM.CustomDigitValue, 0, 0.05);
        }
    }
}
