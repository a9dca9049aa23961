namespace _lanbeTo
{
  partial class SmoothTextBox
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // SmoothTextBox
      // 
      this.Name = "SmoothTextBox";
      this.Size = new System.Drawing.Size(86, 25);
      this.ResumeLayout(false);
    }
  }
}
