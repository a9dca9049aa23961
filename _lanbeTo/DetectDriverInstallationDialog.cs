using System;
using System.Windows.Forms;
using _cynoza;

namespace _lanbeTo
{
  /// <summary>
  /// Shown by the main window when the USB driver is missing. OK goes on, Cancel exits. While it is
  /// open it polls for the driver and closes itself with OK when the driver appears.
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

    private void DetectDriverInstallationDialogLoad(object sender, EventArgs e)
    {
      DriverInstalledCheck.DriverInstalledEvent += OnDriverInstalledEvent;
      DriverInstalledCheck.StartDriverPolling();
    }

    private void DetectDriverInstallationDialogFormClosed(object sender, FormClosedEventArgs e)
    {
      DriverInstalledCheck.StopDriverPolling();
      DriverInstalledCheck.DriverInstalledEvent -= OnDriverInstalledEvent;
    }

    /// <summary>
    /// Raised on a timer thread, so it is passed on to the UI thread.
    /// </summary>
    private void OnDriverInstalledEvent()
    {
      if (InvokeRequired)
      {
        BeginInvoke(new DriverInstalledInvoker(OnDriverInstalledEvent));
        return;
      }
      DialogResult = DialogResult.OK;
    }

    private delegate void DriverInstalledInvoker();
  }
}
