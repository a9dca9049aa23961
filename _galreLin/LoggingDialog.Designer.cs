namespace _galreLin
{
    partial class LoggingDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mChkLogEnabled = new System.Windows.Forms.CheckBox();
            this.mLblLogDirectory = new System.Windows.Forms.Label();
            this.mTxtLogDirectory = new System.Windows.Forms.TextBox();
            this.mBtBrowse = new System.Windows.Forms.Button();
            this.mLblLogFilename = new System.Windows.Forms.Label();
            this.mTxtLogFilename = new System.Windows.Forms.TextBox();
            this.mChkClearFileStartup = new System.Windows.Forms.CheckBox();
            this.mBtOK = new System.Windows.Forms.Button();
            this.mBtCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // mChkLogEnabled
            //
            this.mChkLogEnabled.AutoSize = true;
            this.mChkLogEnabled.Location = new System.Drawing.Point(15, 12);
            this.mChkLogEnabled.Name = "mChkLogEnabled";
            this.mChkLogEnabled.Size = new System.Drawing.Size(94, 17);
            this.mChkLogEnabled.TabIndex = 0;
            this.mChkLogEnabled.Text = "Enable logging";
            this.mChkLogEnabled.UseVisualStyleBackColor = true;
            //
            // mLblLogDirectory
            //
            this.mLblLogDirectory.AutoSize = true;
            this.mLblLogDirectory.Location = new System.Drawing.Point(12, 44);
            this.mLblLogDirectory.Name = "mLblLogDirectory";
            this.mLblLogDirectory.Size = new System.Drawing.Size(52, 13);
            this.mLblLogDirectory.TabIndex = 1;
            this.mLblLogDirectory.Text = "Directory:";
            //
            // mTxtLogDirectory
            //
            this.mTxtLogDirectory.Location = new System.Drawing.Point(85, 41);
            this.mTxtLogDirectory.Name = "mTxtLogDirectory";
            this.mTxtLogDirectory.Size = new System.Drawing.Size(246, 20);
            this.mTxtLogDirectory.TabIndex = 2;
            //
            // mBtBrowse
            //
            this.mBtBrowse.Location = new System.Drawing.Point(337, 39);
            this.mBtBrowse.Name = "mBtBrowse";
            this.mBtBrowse.Size = new System.Drawing.Size(35, 23);
            this.mBtBrowse.TabIndex = 3;
            this.mBtBrowse.Text = "...";
            this.mBtBrowse.UseVisualStyleBackColor = true;
            this.mBtBrowse.Click += new System.EventHandler(this.OnBrowseClick);
            //
            // mLblLogFilename
            //
            this.mLblLogFilename.AutoSize = true;
            this.mLblLogFilename.Location = new System.Drawing.Point(12, 70);
            this.mLblLogFilename.Name = "mLblLogFilename";
            this.mLblLogFilename.Size = new System.Drawing.Size(55, 13);
            this.mLblLogFilename.TabIndex = 4;
            this.mLblLogFilename.Text = "File name:";
            //
            // mTxtLogFilename
            //
            this.mTxtLogFilename.Location = new System.Drawing.Point(85, 67);
            this.mTxtLogFilename.Name = "mTxtLogFilename";
            this.mTxtLogFilename.Size = new System.Drawing.Size(287, 20);
            this.mTxtLogFilename.TabIndex = 5;
            //
            // mChkClearFileStartup
            //
            this.mChkClearFileStartup.AutoSize = true;
            this.mChkClearFileStartup.Location = new System.Drawing.Point(85, 95);
            this.mChkClearFileStartup.Name = "mChkClearFileStartup";
            this.mChkClearFileStartup.Size = new System.Drawing.Size(141, 17);
            this.mChkClearFileStartup.TabIndex = 6;
            this.mChkClearFileStartup.Text = "Clear the file at start";
            this.mChkClearFileStartup.UseVisualStyleBackColor = true;
            //
            // mBtOK
            //
            this.mBtOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mBtOK.Location = new System.Drawing.Point(216, 124);
            this.mBtOK.Name = "mBtOK";
            this.mBtOK.Size = new System.Drawing.Size(75, 23);
            this.mBtOK.TabIndex = 7;
            this.mBtOK.Text = "OK";
            this.mBtOK.UseVisualStyleBackColor = true;
            this.mBtOK.Click += new System.EventHandler(this.OnOKClick);
            //
            // mBtCancel
            //
            this.mBtCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mBtCancel.Location = new System.Drawing.Point(297, 124);
            this.mBtCancel.Name = "mBtCancel";
            this.mBtCancel.Size = new System.Drawing.Size(75, 23);
            this.mBtCancel.TabIndex = 8;
            this.mBtCancel.Text = "Cancel";
            this.mBtCancel.UseVisualStyleBackColor = true;
            //
            // LoggingDialog
            //
            this.AcceptButton = this.mBtOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mBtCancel;
            this.ClientSize = new System.Drawing.Size(384, 159);
            this.Controls.Add(this.mBtCancel);
            this.Controls.Add(this.mBtOK);
            this.Controls.Add(this.mChkClearFileStartup);
            this.Controls.Add(this.mTxtLogFilename);
            this.Controls.Add(this.mLblLogFilename);
            this.Controls.Add(this.mBtBrowse);
            this.Controls.Add(this.mTxtLogDirectory);
            this.Controls.Add(this.mLblLogDirectory);
            this.Controls.Add(this.mChkLogEnabled);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoggingDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logging Options";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox mChkLogEnabled;
        private System.Windows.Forms.Label mLblLogDirectory;
        private System.Windows.Forms.TextBox mTxtLogDirectory;
        private System.Windows.Forms.Button mBtBrowse;
        private System.Windows.Forms.Label mLblLogFilename;
        private System.Windows.Forms.TextBox mTxtLogFilename;
        private System.Windows.Forms.CheckBox mChkClearFileStartup;
        private System.Windows.Forms.Button mBtOK;
        private System.Windows.Forms.Button mBtCancel;
    }
}
