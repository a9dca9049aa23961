using System;
using System.Runtime.InteropServices;

namespace _galreLin
{
    /// <summary>
    /// Window messages: WM_SHOWME asks a running instance to bring itself up.
    /// </summary>
    internal static class NativeMethods
    {
        public const int HWND_BROADCAST = 0xffff;
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MAXIMIZE = 0xF030;
        public static readonly int WM_SHOWME = RegisterShowMe();

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr pHwnd, int pMsg, IntPtr pWParam, IntPtr pLParam);

        [DllImport("user32")]
        private static extern int RegisterWindowMessage(string pMessage);

        /// <summary>
        /// Where there is no user32 or no such entry in it (Mono), a message of the application
        /// range stands in; no other instance can post it there.
        /// </summary>
        private static int RegisterShowMe()
        {
            try
            {
                return RegisterWindowMessage("WM_SHOWME_TUNE");
            }
            catch (TypeLoadException)
            {
                return 0x8001;
            }
        }
    }
}
