using System;
using System.Windows.Forms;

namespace _lanbeTo
{
  /// <summary>
  /// Shown by the main window when the USB driver is missing. OK goes on, Cancel exits.
  /// </summary>
  public partial class DetectDriverInstallationDialog : Form
  {
    public DetectDriverInstallationDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Mirrors the checkbox; stays false unless the user ticks it.
    /// </summary>
    public bool DoNotShowAgain { get; private set; }

    private void ChkDoNotShowAgainCheckedChanged(object sender, EventArgs e)
    {
      DoNotShowAgain = mChkDoNotShowAgain.Checked;
    }
  }
}
