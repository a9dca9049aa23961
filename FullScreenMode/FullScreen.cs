using System.Drawing;
using System.Windows.Forms;

namespace FullScreenMode
{
    /// <summary>
    /// Switches a form between its normal look and a borderless window that covers the screen it
    /// is on. The owner restores its own size, place and window state after leaving fullscreen.
    /// </summary>
    public class FullScreen
    {
        #region Fields

        private readonly Form mForm;
        private bool mFullScreen;
        private FormBorderStyle mBorderStyle;
        private Rectangle mBounds;

        #endregion

        #region Constructor

        public FullScreen(Form pForm)
        {
            mForm = pForm;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Turning on keeps the border and bounds, turning off gives them back. A call that asks for
        /// the current mode does nothing.
        /// </summary>
        public void ShowFullScreen(bool pFullScreen)
        {
            if (pFullScreen == mFullScreen)
                return;
            mFullScreen = pFullScreen;
            if (pFullScreen)
            {
                mBorderStyle = mForm.FormBorderStyle;
                mBounds = mForm.Bounds;
                // A maximized window ignores new bounds.
                mForm.WindowState = FormWindowState.Normal;
                mForm.FormBorderStyle = FormBorderStyle.None;
                mForm.Bounds = Screen.FromControl(mForm).Bounds;
            }
            else
            {
                mForm.FormBorderStyle = mBorderStyle;
                mForm.Bounds = mBounds;
            }
        }

        public bool IsFullScreen()
        {
            return mFullScreen;
        }

        #endregion
    }
}
