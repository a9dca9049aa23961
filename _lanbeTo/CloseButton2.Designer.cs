namespace _lanbeTo
{
  partial class CloseButton2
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
      this.SuspendLayout();
      //
      // CloseButton2
      //
      this.BackColor = System.Drawing.Color.Black;
      this.ForeColor = System.Drawing.Color.White;
      this.Name = "CloseButton2";
      this.Size = new System.Drawing.Size( 60, 58 );
      this.MouseEnter += new System.EventHandler( this.OnMouseEnter );
      this.MouseLeave += new System.EventHandler( this.OnMouseLeave );
      this.ResumeLayout( false );

    }

    #endregion
  }
}
