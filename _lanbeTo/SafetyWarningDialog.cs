/*
 * Yes/No dialog whose buttons set DialogResult and whose DoNotShowAgain property tracks the
 * checkbox, for the caller to read once it closes.
 */
using System;
using System.Windows.Forms;

namespace _lanbeTo
{
  public partial class SafetyWarningDialog : Form
  {
    public SafetyWarningDialog()
    {
      InitializeComponent();
    }

    public bool DoNotShowAgain { get; private set; }

    private void ChkDoNotShowAgainCheckedChanged(object sender, EventArgs e)
    {
      DoNotShowAgain = mChkDoNotShowAgain.Checked;
    }
  }
}
