namespace _galreLin
{
    partial class BasePanel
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
            this.mLogoPicture = new System.Windows.Forms.PictureBox();
            this.mPanelsTabButton = new _lanbeTo.SmoothTabButton();
            this.mStatusLabel = new System.Windows.Forms.Label();
            this.mVersionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.mLogoPicture)).BeginInit();
            this.SuspendLayout();
            //
            // mLogoPicture
            //
            this.mLogoPicture.BackColor = System.Drawing.Color.Transparent;
            this.mLogoPicture.Image = global::_galreLin.Properties.Resources.lpglogo;
            this.mLogoPicture.Location = new System.Drawing.Point(10, 560);
            this.mLogoPicture.Name = "mLogoPicture";
            this.mLogoPicture.Size = new System.Drawing.Size(135, 36);
            this.mLogoPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.mLogoPicture.TabStop = false;
            //
            // mPanelsTabButton
            //
            this.mPanelsTabButton.Location = new System.Drawing.Point(0, 0);
            this.mPanelsTabButton.Name = "mPanelsTabButton";
            this.mPanelsTabButton.Size = new System.Drawing.Size(300, 30);
            this.mPanelsTabButton.TabStop = false;
            //
            // mStatusLabel
            //
            this.mStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mStatusLabel.ForeColor = System.Drawing.Color.White;
            this.mStatusLabel.Location = new System.Drawing.Point(155, 575);
            this.mStatusLabel.Name = "mStatusLabel";
            this.mStatusLabel.Size = new System.Drawing.Size(480, 20);
            this.mStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // mVersionLabel
            //
            this.mVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mVersionLabel.ForeColor = System.Drawing.Color.White;
            this.mVersionLabel.Location = new System.Drawing.Point(640, 575);
            this.mVersionLabel.Name = "mVersionLabel";
            this.mVersionLabel.Size = new System.Drawing.Size(150, 20);
            this.mVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // BasePanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.mLogoPicture);
            this.Controls.Add(this.mPanelsTabButton);
            this.Controls.Add(this.mStatusLabel);
            this.Controls.Add(this.mVersionLabel);
            this.Name = "BasePanel";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.mLogoPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        protected System.Windows.Forms.PictureBox mLogoPicture;
        private _lanbeTo.SmoothTabButton mPanelsTabButton;
        private System.Windows.Forms.Label mStatusLabel;
        private System.Windows.Forms.Label mVersionLabel;
    }
}
