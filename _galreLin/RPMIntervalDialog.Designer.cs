namespace _galreLin
{
    partial class RPMIntervalDialog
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
            this.mLblMin = new System.Windows.Forms.Label();
            this.mNumMin = new System.Windows.Forms.NumericUpDown();
            this.mLblMax = new System.Windows.Forms.Label();
            this.mNumMax = new System.Windows.Forms.NumericUpDown();
            this.mBtOK = new System.Windows.Forms.Button();
            this.mBtCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.mNumMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mNumMax)).BeginInit();
            this.SuspendLayout();
            //
            // mLblMin
            //
            this.mLblMin.AutoSize = true;
            this.mLblMin.Location = new System.Drawing.Point(12, 15);
            this.mLblMin.Name = "mLblMin";
            this.mLblMin.Size = new System.Drawing.Size(63, 13);
            this.mLblMin.TabIndex = 0;
            this.mLblMin.Text = "From RPM:";
            //
            // mNumMin
            //
            this.mNumMin.Increment = new decimal(new int[] { 50, 0, 0, 0 });
            this.mNumMin.Location = new System.Drawing.Point(85, 13);
            this.mNumMin.Maximum = new decimal(new int[] { 8000, 0, 0, 0 });
            this.mNumMin.Name = "mNumMin";
            this.mNumMin.Size = new System.Drawing.Size(80, 20);
            this.mNumMin.TabIndex = 1;
            this.mNumMin.ValueChanged += new System.EventHandler(this.OnValueChanged);
            //
            // mLblMax
            //
            this.mLblMax.AutoSize = true;
            this.mLblMax.Location = new System.Drawing.Point(12, 41);
            this.mLblMax.Name = "mLblMax";
            this.mLblMax.Size = new System.Drawing.Size(53, 13);
            this.mLblMax.TabIndex = 2;
            this.mLblMax.Text = "To RPM:";
            //
            // mNumMax
            //
            this.mNumMax.Increment = new decimal(new int[] { 50, 0, 0, 0 });
            this.mNumMax.Location = new System.Drawing.Point(85, 39);
            this.mNumMax.Maximum = new decimal(new int[] { 8000, 0, 0, 0 });
            this.mNumMax.Name = "mNumMax";
            this.mNumMax.Size = new System.Drawing.Size(80, 20);
            this.mNumMax.TabIndex = 3;
            this.mNumMax.ValueChanged += new System.EventHandler(this.OnValueChanged);
            //
            // mBtOK
            //
            this.mBtOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mBtOK.Enabled = false;
            this.mBtOK.Location = new System.Drawing.Point(12, 72);
            this.mBtOK.Name = "mBtOK";
            this.mBtOK.Size = new System.Drawing.Size(75, 23);
            this.mBtOK.TabIndex = 4;
            this.mBtOK.Text = "OK";
            this.mBtOK.UseVisualStyleBackColor = true;
            //
            // mBtCancel
            //
            this.mBtCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mBtCancel.Location = new System.Drawing.Point(93, 72);
            this.mBtCancel.Name = "mBtCancel";
            this.mBtCancel.Size = new System.Drawing.Size(75, 23);
            this.mBtCancel.TabIndex = 5;
            this.mBtCancel.Text = "Cancel";
            this.mBtCancel.UseVisualStyleBackColor = true;
            //
            // RPMIntervalDialog
            //
            this.AcceptButton = this.mBtOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mBtCancel;
            this.ClientSize = new System.Drawing.Size(180, 107);
            this.Controls.Add(this.mBtCancel);
            this.Controls.Add(this.mBtOK);
            this.Controls.Add(this.mNumMax);
            this.Controls.Add(this.mLblMax);
            this.Controls.Add(this.mNumMin);
            this.Controls.Add(this.mLblMin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RPMIntervalDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RPM stopwatch interval";
            ((System.ComponentModel.ISupportInitialize)(this.mNumMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mNumMax)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label mLblMin;
        private System.Windows.Forms.NumericUpDown mNumMin;
        private System.Windows.Forms.Label mLblMax;
        private System.Windows.Forms.NumericUpDown mNumMax;
        private System.Windows.Forms.Button mBtOK;
        private System.Windows.Forms.Button mBtCancel;
    }
}
