namespace _galreLin
{
    partial class DebugForm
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
            this.mLblReceived = new System.Windows.Forms.Label();
            this.mTxtReceived = new _lanbeTo.UberTextBox();
            this.mLblConnection = new System.Windows.Forms.Label();
            this.mTxtConnection = new System.Windows.Forms.TextBox();
            this.mChkSimulateInterference = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // mLblReceived
            //
            this.mLblReceived.AutoSize = true;
            this.mLblReceived.Location = new System.Drawing.Point(12, 9);
            this.mLblReceived.Name = "mLblReceived";
            this.mLblReceived.Size = new System.Drawing.Size(111, 13);
            this.mLblReceived.TabIndex = 0;
            this.mLblReceived.Text = "Received characters:";
            //
            // mTxtReceived
            //
            this.mTxtReceived.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mTxtReceived.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.mTxtReceived.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mTxtReceived.Location = new System.Drawing.Point(12, 28);
            this.mTxtReceived.Name = "mTxtReceived";
            this.mTxtReceived.Size = new System.Drawing.Size(576, 240);
            this.mTxtReceived.TabIndex = 1;
            //
            // mLblConnection
            //
            this.mLblConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mLblConnection.AutoSize = true;
            this.mLblConnection.Location = new System.Drawing.Point(12, 277);
            this.mLblConnection.Name = "mLblConnection";
            this.mLblConnection.Size = new System.Drawing.Size(111, 13);
            this.mLblConnection.TabIndex = 2;
            this.mLblConnection.Text = "Connection messages:";
            //
            // mTxtConnection
            //
            this.mTxtConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mTxtConnection.Location = new System.Drawing.Point(12, 296);
            this.mTxtConnection.Multiline = true;
            this.mTxtConnection.Name = "mTxtConnection";
            this.mTxtConnection.ReadOnly = true;
            this.mTxtConnection.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.mTxtConnection.Size = new System.Drawing.Size(576, 120);
            this.mTxtConnection.TabIndex = 3;
            //
            // mChkSimulateInterference
            //
            this.mChkSimulateInterference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mChkSimulateInterference.AutoSize = true;
            this.mChkSimulateInterference.Location = new System.Drawing.Point(12, 425);
            this.mChkSimulateInterference.Name = "mChkSimulateInterference";
            this.mChkSimulateInterference.Size = new System.Drawing.Size(166, 17);
            this.mChkSimulateInterference.TabIndex = 4;
            this.mChkSimulateInterference.Text = "Simulate device interference";
            this.mChkSimulateInterference.UseVisualStyleBackColor = true;
            this.mChkSimulateInterference.CheckedChanged += new System.EventHandler(this.OnSimulateInterferenceCheckedChanged);
            //
            // DebugForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 452);
            this.Controls.Add(this.mChkSimulateInterference);
            this.Controls.Add(this.mTxtConnection);
            this.Controls.Add(this.mLblConnection);
            this.Controls.Add(this.mTxtReceived);
            this.Controls.Add(this.mLblReceived);
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "DebugForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Debug";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label mLblReceived;
        private _lanbeTo.UberTextBox mTxtReceived;
        private System.Windows.Forms.Label mLblConnection;
        private System.Windows.Forms.TextBox mTxtConnection;
        private System.Windows.Forms.CheckBox mChkSimulateInterference;
    }
}
