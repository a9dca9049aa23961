namespace _galreLin
{
    partial class CarDescriptionDialog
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
            this.mLblAuthor = new System.Windows.Forms.Label();
            this.mTxtAuthor = new System.Windows.Forms.TextBox();
            this.mLblBrand = new System.Windows.Forms.Label();
            this.mTxtBrand = new System.Windows.Forms.TextBox();
            this.mLblModel = new System.Windows.Forms.Label();
            this.mTxtModel = new System.Windows.Forms.TextBox();
            this.mLblEngine = new System.Windows.Forms.Label();
            this.mTxtEngine = new System.Windows.Forms.TextBox();
            this.mLblComments = new System.Windows.Forms.Label();
            this.mTxtComments = new System.Windows.Forms.TextBox();
            this.mBtOK = new System.Windows.Forms.Button();
            this.mBtCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // mLblAuthor
            //
            this.mLblAuthor.AutoSize = true;
            this.mLblAuthor.Location = new System.Drawing.Point(12, 15);
            this.mLblAuthor.Name = "mLblAuthor";
            this.mLblAuthor.Size = new System.Drawing.Size(41, 13);
            this.mLblAuthor.TabIndex = 0;
            this.mLblAuthor.Text = "Author:";
            //
            // mTxtAuthor
            //
            this.mTxtAuthor.Location = new System.Drawing.Point(85, 12);
            this.mTxtAuthor.Name = "mTxtAuthor";
            this.mTxtAuthor.Size = new System.Drawing.Size(287, 20);
            this.mTxtAuthor.TabIndex = 1;
            //
            // mLblBrand
            //
            this.mLblBrand.AutoSize = true;
            this.mLblBrand.Location = new System.Drawing.Point(12, 41);
            this.mLblBrand.Name = "mLblBrand";
            this.mLblBrand.Size = new System.Drawing.Size(38, 13);
            this.mLblBrand.TabIndex = 2;
            this.mLblBrand.Text = "Brand:";
            //
            // mTxtBrand
            //
            this.mTxtBrand.Location = new System.Drawing.Point(85, 38);
            this.mTxtBrand.Name = "mTxtBrand";
            this.mTxtBrand.Size = new System.Drawing.Size(287, 20);
            this.mTxtBrand.TabIndex = 3;
            //
            // mLblModel
            //
            this.mLblModel.AutoSize = true;
            this.mLblModel.Location = new System.Drawing.Point(12, 67);
            this.mLblModel.Name = "mLblModel";
            this.mLblModel.Size = new System.Drawing.Size(39, 13);
            this.mLblModel.TabIndex = 4;
            this.mLblModel.Text = "Model:";
            //
            // mTxtModel
            //
            this.mTxtModel.Location = new System.Drawing.Point(85, 64);
            this.mTxtModel.Name = "mTxtModel";
            this.mTxtModel.Size = new System.Drawing.Size(287, 20);
            this.mTxtModel.TabIndex = 5;
            //
            // mLblEngine
            //
            this.mLblEngine.AutoSize = true;
            this.mLblEngine.Location = new System.Drawing.Point(12, 93);
            this.mLblEngine.Name = "mLblEngine";
            this.mLblEngine.Size = new System.Drawing.Size(43, 13);
            this.mLblEngine.TabIndex = 6;
            this.mLblEngine.Text = "Engine:";
            //
            // mTxtEngine
            //
            this.mTxtEngine.Location = new System.Drawing.Point(85, 90);
            this.mTxtEngine.Name = "mTxtEngine";
            this.mTxtEngine.Size = new System.Drawing.Size(287, 20);
            this.mTxtEngine.TabIndex = 7;
            //
            // mLblComments
            //
            this.mLblComments.AutoSize = true;
            this.mLblComments.Location = new System.Drawing.Point(12, 119);
            this.mLblComments.Name = "mLblComments";
            this.mLblComments.Size = new System.Drawing.Size(59, 13);
            this.mLblComments.TabIndex = 8;
            this.mLblComments.Text = "Comments:";
            //
            // mTxtComments
            //
            this.mTxtComments.AcceptsReturn = true;
            this.mTxtComments.Location = new System.Drawing.Point(85, 116);
            this.mTxtComments.Multiline = true;
            this.mTxtComments.Name = "mTxtComments";
            this.mTxtComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.mTxtComments.Size = new System.Drawing.Size(287, 105);
            this.mTxtComments.TabIndex = 9;
            //
            // mBtOK
            //
            this.mBtOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mBtOK.Location = new System.Drawing.Point(216, 232);
            this.mBtOK.Name = "mBtOK";
            this.mBtOK.Size = new System.Drawing.Size(75, 23);
            this.mBtOK.TabIndex = 10;
            this.mBtOK.Text = "OK";
            this.mBtOK.UseVisualStyleBackColor = true;
            //
            // mBtCancel
            //
            this.mBtCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mBtCancel.Location = new System.Drawing.Point(297, 232);
            this.mBtCancel.Name = "mBtCancel";
            this.mBtCancel.Size = new System.Drawing.Size(75, 23);
            this.mBtCancel.TabIndex = 11;
            this.mBtCancel.Text = "Cancel";
            this.mBtCancel.UseVisualStyleBackColor = true;
            //
            // CarDescriptionDialog
            //
            this.AcceptButton = this.mBtOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mBtCancel;
            this.ClientSize = new System.Drawing.Size(384, 267);
            this.Controls.Add(this.mBtCancel);
            this.Controls.Add(this.mBtOK);
            this.Controls.Add(this.mTxtComments);
            this.Controls.Add(this.mLblComments);
            this.Controls.Add(this.mTxtEngine);
            this.Controls.Add(this.mLblEngine);
            this.Controls.Add(this.mTxtModel);
            this.Controls.Add(this.mLblModel);
            this.Controls.Add(this.mTxtBrand);
            this.Controls.Add(this.mLblBrand);
            this.Controls.Add(this.mTxtAuthor);
            this.Controls.Add(this.mLblAuthor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CarDescriptionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Car Description";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label mLblAuthor;
        private System.Windows.Forms.TextBox mTxtAuthor;
        private System.Windows.Forms.Label mLblBrand;
        private System.Windows.Forms.TextBox mTxtBrand;
        private System.Windows.Forms.Label mLblModel;
        private System.Windows.Forms.TextBox mTxtModel;
        private System.Windows.Forms.Label mLblEngine;
        private System.Windows.Forms.TextBox mTxtEngine;
        private System.Windows.Forms.Label mLblComments;
        private System.Windows.Forms.TextBox mTxtComments;
        private System.Windows.Forms.Button mBtOK;
        private System.Windows.Forms.Button mBtCancel;
    }
}
