using System;
using System.Windows.Forms;

namespace _galreLin
{
    /// <summary>
    /// Names the program and shows its version. It is shown modeless, so OK closes it itself.
    /// </summary>
    public partial class AboutWindow : Form
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        public void SetVersion(string pVersion)
        {
            mLblVersion.Text = "Version " + pVersion;
        }

        private void OnOKClick(object pSender, EventArgs pE)
        {
            Close();
        }
    }
}
