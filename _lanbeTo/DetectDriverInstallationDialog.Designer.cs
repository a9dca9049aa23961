using _lanbeTo.Properties;

namespace _lanbeTo
{
  partial class DetectDriverInstallationDialog
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.labelInfo = new System.Windows.Forms.Label();
      this.mBtCancel = new System.Windows.Forms.Button();
      this.mBtOk = new System.Windows.Forms.Button();
      this.mChkDoNotShowAgain = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      //
      // labelInfo
      //
      this.labelInfo.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.labelInfo.Location = new System.Drawing.Point( 37, 20 );
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size( 280, 44 );
      this.labelInfo.TabIndex = 0;
      this.labelInfo.Text = "The USB driver is not installed. Install it to connect to the unit.";
      //
      // mBtCancel
      //
      this.mBtCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.mBtCancel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.mBtCancel.Image = ((System.Drawing.Image)(Resources.delete));
      this.mBtCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mBtCancel.Location = new System.Drawing.Point( 80, 104 );
      this.mBtCancel.Name = "mBtCancel";
      this.mBtCancel.Size = new System.Drawing.Size( 90, 35 );
      this.mBtCancel.TabIndex = 5;
      this.mBtCancel.Text = "Cancel";
      this.mBtCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.mBtCancel.UseVisualStyleBackColor = true;
      //
      // mBtOk
      //
      this.mBtOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.mBtOk.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.mBtOk.Image = ((System.Drawing.Image)(Resources.check));
      this.mBtOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mBtOk.Location = new System.Drawing.Point( 176, 104 );
      this.mBtOk.Name = "mBtOk";
      this.mBtOk.Size = new System.Drawing.Size( 90, 35 );
      this.mBtOk.TabIndex = 4;
      this.mBtOk.Text = "OK";
      this.mBtOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.mBtOk.UseVisualStyleBackColor = true;
      //
      // mChkDoNotShowAgain
      //
      this.mChkDoNotShowAgain.AutoSize = true;
      this.mChkDoNotShowAgain.Location = new System.Drawing.Point( 41, 72 );
      this.mChkDoNotShowAgain.Name = "mChkDoNotShowAgain";
      this.mChkDoNotShowAgain.Size = new System.Drawing.Size( 140, 17 );
      this.mChkDoNotShowAgain.TabIndex = 6;
      this.mChkDoNotShowAgain.Text = "Do not show this again";
      this.mChkDoNotShowAgain.UseVisualStyleBackColor = true;
      this.mChkDoNotShowAgain.CheckedChanged += new System.EventHandler(this.ChkDoNotShowAgainCheckedChanged);
      //
      // DetectDriverInstallationDialog
      //
      this.AcceptButton = this.mBtOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlLight;
      this.CancelButton = this.mBtCancel;
      this.ClientSize = new System.Drawing.Size( 346, 151 );
      this.ControlBox = false;
      this.Controls.Add( this.mChkDoNotShowAgain );
      this.Controls.Add( this.mBtCancel );
      this.Controls.Add( this.mBtOk );
      this.Controls.Add( this.labelInfo );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DetectDriverInstallationDialog";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "USB driver";
      this.Load += new System.EventHandler(this.DetectDriverInstallationDialogLoad);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DetectDriverInstallationDialogFormClosed);
      this.ResumeLayout( false );
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.Button mBtOk;
    private System.Windows.Forms.Button mBtCancel;
    private System.Windows.Forms.CheckBox mChkDoNotShowAgain;
  }
}
