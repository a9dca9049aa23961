using _lanbeTo.Properties;

namespace _lanbeTo
{
  partial class SafetyWarningDialog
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SafetyWarningDialog ) );
      this.labelInfo = new System.Windows.Forms.Label();
      this.mBtNo = new System.Windows.Forms.Button();
      this.mBtYes = new System.Windows.Forms.Button();
      this.mChkDoNotShowAgain = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      //
      // labelInfo
      //
      this.labelInfo.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.labelInfo.Location = new System.Drawing.Point( 37, 33 );
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size( 179, 31 );
      this.labelInfo.TabIndex = 0;
      this.labelInfo.Text = "Are you a passenger?";
      //
      // mBtNo
      //
      this.mBtNo.DialogResult = System.Windows.Forms.DialogResult.No;
      this.mBtNo.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.mBtNo.Image = ((System.Drawing.Image)(Resources.delete));
      this.mBtNo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mBtNo.Location = new System.Drawing.Point( 52, 104 );
      this.mBtNo.Name = "mBtNo";
      this.mBtNo.Size = new System.Drawing.Size( 70, 35 );
      this.mBtNo.TabIndex = 5;
      this.mBtNo.Text = "No";
      this.mBtNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.mBtNo.UseVisualStyleBackColor = true;
      //
      // mBtYes
      //
      this.mBtYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
      this.mBtYes.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.mBtYes.Image = ((System.Drawing.Image)(Resources.check));
      this.mBtYes.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.mBtYes.Location = new System.Drawing.Point( 128, 104 );
      this.mBtYes.Name = "mBtYes";
      this.mBtYes.Size = new System.Drawing.Size( 70, 35 );
      this.mBtYes.TabIndex = 4;
      this.mBtYes.Text = "Yes";
      this.mBtYes.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.mBtYes.UseVisualStyleBackColor = true;
      //
      // mChkDoNotShowAgain
      //
      this.mChkDoNotShowAgain.AutoSize = true;
      this.mChkDoNotShowAgain.Location = new System.Drawing.Point( 41, 67 );
      this.mChkDoNotShowAgain.Name = "mChkDoNotShowAgain";
      this.mChkDoNotShowAgain.Size = new System.Drawing.Size( 174, 17 );
      this.mChkDoNotShowAgain.TabIndex = 6;
      this.mChkDoNotShowAgain.Text = "Do not show this warning again";
      this.mChkDoNotShowAgain.UseVisualStyleBackColor = true;
      this.mChkDoNotShowAgain.CheckedChanged += new System.EventHandler(this.ChkDoNotShowAgainCheckedChanged);
      //
      // SafetyWarningDialog
      //
      this.AcceptButton = this.mBtYes;
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlLight;
      this.ClientSize = new System.Drawing.Size( 258, 151 );
      this.ControlBox = false;
      this.Controls.Add( this.mChkDoNotShowAgain );
      this.Controls.Add( this.mBtNo );
      this.Controls.Add( this.mBtYes );
      this.Controls.Add( this.labelInfo );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject( "$this.Icon" )));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SafetyWarningDialog";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Safety warning";
      this.TopMost = true;
      this.ResumeLayout( false );
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label labelInfo;
    private System.Windows.Forms.Button mBtYes;
    private System.Windows.Forms.Button mBtNo;
    private System.Windows.Forms.CheckBox mChkDoNotShowAgain;
  }
}
