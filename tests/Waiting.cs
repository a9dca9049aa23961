using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tune.Tests
{
    /// <summary>
    /// Waiting on the test thread for what the program's timers, threads and posted calls do.
    /// </summary>
    internal static class Waiting
    {
        /// <summary>
        /// Handles the window messages until pCondition holds, for at most 8 seconds, and asserts it.
        /// </summary>
        public static void WaitFor(Func<bool> pCondition)
        {
            Stopwatch lWatch = Stopwatch.StartNew();
            while (!pCondition() && lWatch.ElapsedMilliseconds < 8000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(pCondition());
        }
    }
}
