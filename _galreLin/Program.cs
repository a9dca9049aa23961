using System;
using System.Threading;
using System.Windows.Forms;

namespace _galreLin
{
    static class Program
    {
        /// <summary>
        /// Runs one instance; a second start asks the running one to show itself and exits.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool lCreatedNew;
            using (Mutex lMutex = new Mutex(true, "TUNE_SINGLE_INSTANCE", out lCreatedNew))
            {
                if (!lCreatedNew)
                {
                    NativeMethods.PostMessage((IntPtr)NativeMethods.HWND_BROADCAST, NativeMethods.WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
                    return;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new TuneWindow());
            }
        }
    }
}
