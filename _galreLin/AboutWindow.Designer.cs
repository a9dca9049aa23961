namespace _galreLin
{
    partial class AboutWindow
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
            this.mLblName = new System.Windows.Forms.Label();
            this.mLblVersion = new System.Windows.Forms.Label();
            this.mBtOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // mLblName
            //
            this.mLblName.AutoSize = true;
            this.mLblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLblName.Location = new System.Drawing.Point(20, 20);
            this.mLblName.Name = "mLblName";
            this.mLblName.Size = new System.Drawing.Size(110, 20);
            this.mLblName.TabIndex = 0;
            this.mLblName.Text = "torvolio\\Tune";
            //
            // mLblVersion
            //
            this.mLblVersion.AutoSize = true;
            this.mLblVersion.Location = new System.Drawing.Point(21, 52);
            this.mLblVersion.Name = "mLblVersion";
            this.mLblVersion.Size = new System.Drawing.Size(45, 13);
            this.mLblVersion.TabIndex = 1;
            this.mLblVersion.Text = "Version";
            //
            // mBtOK
            //
            this.mBtOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mBtOK.Location = new System.Drawing.Point(177, 82);
            this.mBtOK.Name = "mBtOK";
            this.mBtOK.Size = new System.Drawing.Size(75, 23);
            this.mBtOK.TabIndex = 2;
            this.mBtOK.Text = "OK";
            this.mBtOK.UseVisualStyleBackColor = true;
            this.mBtOK.Click += new System.EventHandler(this.OnOKClick);
            //
            // AboutWindow
            //
            this.AcceptButton = this.mBtOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mBtOK;
            this.ClientSize = new System.Drawing.Size(264, 117);
            this.Controls.Add(this.mBtOK);
            this.Controls.Add(this.mLblVersion);
            this.Controls.Add(this.mLblName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About torvolio\\Tune";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label mLblName;
        private System.Windows.Forms.Label mLblVersion;
        private System.Windows.Forms.Button mBtOK;
    }
}
