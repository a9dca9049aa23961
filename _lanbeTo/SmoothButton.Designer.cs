namespace _lanbeTo
{
  partial class SmoothButton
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
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.mToolTip = new System.Windows.Forms.ToolTip( this.components );
      this.SuspendLayout();
      //
      // SmoothButton
      //
      this.ForeColor = System.Drawing.Color.White;
      this.Name = "SmoothButton";
      this.Size = new System.Drawing.Size( 70, 70 );
      this.MouseEnter += new System.EventHandler( this.OnMouseEnter );
      this.ResumeLayout( false );

    }

    #endregion

    private System.Windows.Forms.ToolTip mToolTip;
  }
}
