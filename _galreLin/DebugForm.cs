using System;
using System.Windows.Forms;
using _123Connection;

namespace _galreLin
{
    /// <summary>
    /// Shows the characters received from the unit and the connection messages, and turns the
    /// connection's simulated interference on and off. Both append methods may be called from
    /// device and timer threads.
    /// </summary>
    public partial class DebugForm : Form
    {
        #region Fields

        private delegate void StringInvoker(string pText);

        private readonly DeviceConnection mDeviceConnection;

        #endregion

        #region Constructor

        public DebugForm(DeviceConnection pDeviceConnection)
        {
            InitializeComponent();
            mDeviceConnection = pDeviceConnection;
            mChkSimulateInterference.Checked = pDeviceConnection.SimulateDeviceInterference;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Received characters go to the text box as they come; '\r' ends a line there.
        /// </summary>
        public void AppendText(string pText)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringInvoker(AppendText), new object[] { pText });
            }
            else
            {
                mTxtReceived.AppendText(pText);
            }
        }

        /// <summary>
        /// Each message takes a line of its own.
        /// </summary>
        public void AppendConnectionText(string pText)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringInvoker(AppendConnectionText), new object[] { pText });
            }
            else
            {
                mTxtConnection.AppendText(pText + Environment.NewLine);
            }
        }

        #endregion

        #region Events

        private void OnSimulateInterferenceCheckedChanged(object pSender, EventArgs pE)
        {
            mDeviceConnection.SimulateDeviceInterference = mChkSimulateInterference.Checked;
        }

        #endregion
    }
}
