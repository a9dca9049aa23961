namespace _lanbeTo
{
  partial class SmoothLabel
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      if( disposing )
      {
        mBrush.Dispose();
        mFormat.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      //
      // SmoothLabel
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.ForeColor = System.Drawing.Color.White;
      this.Name = "SmoothLabel";
      this.Size = new System.Drawing.Size(146, 146);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
