using System;
using System.Windows.Forms;

namespace _galreLin
{
    /// <summary>
    /// Edits the RPM range the dashboard stopwatch times. OK is enabled only while the lower RPM
    /// is below the upper one.
    /// </summary>
    public partial class RPMIntervalDialog : Form
    {
        public RPMIntervalDialog()
        {
            InitializeComponent();
        }

        #region Properties

        public int Min
        {
            get { return (int)mNumMin.Value; }
        }

        public int Max
        {
            get { return (int)mNumMax.Value; }
        }

        #endregion

        #region Public functions

        public void SetInterval(int pMin, int pMax)
        {
            mNumMin.Value = pMin;
            mNumMax.Value = pMax;
        }

        #endregion

        #region Events

        private void OnValueChanged(object pSender, EventArgs pE)
        {
            mBtOK.Enabled = Min < Max;
        }

        #endregion
    }
}
