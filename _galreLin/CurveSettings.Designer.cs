namespace _galreLin
{
    partial class CurveSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mTitleLabel = new System.Windows.Forms.Label();
            this.mSpecialValueLabel = new System.Windows.Forms.Label();
            this.mSpecialValueTextBox = new _lanbeTo.SmoothTextBox();
            this.mXHeaderLabel = new System.Windows.Forms.Label();
            this.mDegreesHeaderLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // mTitleLabel
            //
            this.mTitleLabel.ForeColor = System.Drawing.Color.White;
            this.mTitleLabel.Location = new System.Drawing.Point(0, 0);
            this.mTitleLabel.Name = "mTitleLabel";
            this.mTitleLabel.Size = new System.Drawing.Size(218, 20);
            //
            // mSpecialValueLabel
            //
            this.mSpecialValueLabel.ForeColor = System.Drawing.Color.White;
            this.mSpecialValueLabel.Location = new System.Drawing.Point(0, 26);
            this.mSpecialValueLabel.Name = "mSpecialValueLabel";
            this.mSpecialValueLabel.Size = new System.Drawing.Size(110, 17);
            this.mSpecialValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // mSpecialValueTextBox
            //
            this.mSpecialValueTextBox.BackColor = System.Drawing.Color.White;
            this.mSpecialValueTextBox.DisplayFormat = "0";
            this.mSpecialValueTextBox.Location = new System.Drawing.Point(120, 26);
            this.mSpecialValueTextBox.MaxDigits = 4;
            this.mSpecialValueTextBox.Name = "mSpecialValueTextBox";
            this.mSpecialValueTextBox.RoundBy = 50D;
            this.mSpecialValueTextBox.Size = new System.Drawing.Size(40, 17);
            this.mSpecialValueTextBox.TabIndex = 0;
            this.mSpecialValueTextBox.ValueUpdateEvent += new _lanbeTo.SmoothTextBox.ValueUpdate(this.OnSpecialValueUpdateEvent);
            this.mSpecialValueTextBox.InvalidValueEnteredEvent += new _lanbeTo.SmoothTextBox.InvalidValueEntered(this.OnInvalidValueEnteredEvent);
            this.mSpecialValueTextBox.Enter += new System.EventHandler(this.OnSpecialValueEnter);
            //
            // mXHeaderLabel
            //
            this.mXHeaderLabel.ForeColor = System.Drawing.Color.White;
            this.mXHeaderLabel.Location = new System.Drawing.Point(33, 48);
            this.mXHeaderLabel.Name = "mXHeaderLabel";
            this.mXHeaderLabel.Size = new System.Drawing.Size(65, 17);
            this.mXHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // mDegreesHeaderLabel
            //
            this.mDegreesHeaderLabel.ForeColor = System.Drawing.Color.White;
            this.mDegreesHeaderLabel.Location = new System.Drawing.Point(108, 48);
            this.mDegreesHeaderLabel.Name = "mDegreesHeaderLabel";
            this.mDegreesHeaderLabel.Size = new System.Drawing.Size(65, 17);
            this.mDegreesHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // CurveSettings
            //
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.mTitleLabel);
            this.Controls.Add(this.mSpecialValueLabel);
            this.Controls.Add(this.mSpecialValueTextBox);
            this.Controls.Add(this.mXHeaderLabel);
            this.Controls.Add(this.mDegreesHeaderLabel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "CurveSettings";
            this.Size = new System.Drawing.Size(218, 271);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label mTitleLabel;
        private System.Windows.Forms.Label mSpecialValueLabel;
        private _lanbeTo.SmoothTextBox mSpecialValueTextBox;
        private System.Windows.Forms.Label mXHeaderLabel;
        private System.Windows.Forms.Label mDegreesHeaderLabel;
    }
}
