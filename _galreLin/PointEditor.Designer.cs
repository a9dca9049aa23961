namespace _galreLin
{
    partial class PointEditor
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
            this.mIndexLabel = new System.Windows.Forms.Label();
            this.mXTextBox = new _lanbeTo.SmoothTextBox();
            this.mDegreesTextBox = new _lanbeTo.SmoothTextBox();
            this.SuspendLayout();
            //
            // mIndexLabel
            //
            this.mIndexLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mIndexLabel.ForeColor = System.Drawing.Color.White;
            this.mIndexLabel.Location = new System.Drawing.Point(0, 0);
            this.mIndexLabel.Name = "mIndexLabel";
            this.mIndexLabel.Size = new System.Drawing.Size(35, 17);
            this.mIndexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // mXTextBox
            //
            this.mXTextBox.BackColor = System.Drawing.Color.White;
            this.mXTextBox.DisplayFormat = "0";
            this.mXTextBox.Location = new System.Drawing.Point(45, 0);
            this.mXTextBox.Name = "mXTextBox";
            this.mXTextBox.Size = new System.Drawing.Size(40, 17);
            this.mXTextBox.TabIndex = 0;
            this.mXTextBox.ValueUpdateEvent += new _lanbeTo.SmoothTextBox.ValueUpdate(this.OnXValueUpdateEvent);
            this.mXTextBox.InvalidValueEnteredEvent += new _lanbeTo.SmoothTextBox.InvalidValueEntered(this.OnInvalidValueEnteredEvent);
            this.mXTextBox.Enter += new System.EventHandler(this.OnTextBoxEnter);
            //
            // mDegreesTextBox
            //
            this.mDegreesTextBox.BackColor = System.Drawing.Color.White;
            this.mDegreesTextBox.DisplayFormat = "0.0";
            this.mDegreesTextBox.IsFloat = true;
            this.mDegreesTextBox.Location = new System.Drawing.Point(120, 0);
            this.mDegreesTextBox.MaxDigits = 5;
            this.mDegreesTextBox.Name = "mDegreesTextBox";
            this.mDegreesTextBox.RoundBy = 0.1D;
            this.mDegreesTextBox.Size = new System.Drawing.Size(40, 17);
            this.mDegreesTextBox.TabIndex = 1;
            this.mDegreesTextBox.ValueUpdateEvent += new _lanbeTo.SmoothTextBox.ValueUpdate(this.OnDegreesValueUpdateEvent);
            this.mDegreesTextBox.InvalidValueEnteredEvent += new _lanbeTo.SmoothTextBox.InvalidValueEntered(this.OnInvalidValueEnteredEvent);
            this.mDegreesTextBox.Enter += new System.EventHandler(this.OnTextBoxEnter);
            //
            // PointEditor
            //
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.mIndexLabel);
            this.Controls.Add(this.mXTextBox);
            this.Controls.Add(this.mDegreesTextBox);
            this.Name = "PointEditor";
            this.Size = new System.Drawing.Size(218, 20);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label mIndexLabel;
        private _lanbeTo.SmoothTextBox mXTextBox;
        private _lanbeTo.SmoothTextBox mDegreesTextBox;
    }
}
