namespace _lanbeTo
{
  partial class UberTextBox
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

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // UberTextBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Margin = new System.Windows.Forms.Padding(4);
      this.Name = "UberTextBox";
      this.Size = new System.Drawing.Size(255, 185);
      this.Enter += new System.EventHandler(this.UberTextBox_Enter);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UberTextBox_KeyDown);
      this.Leave += new System.EventHandler(this.UberTextBox_Leave);
      this.ResumeLayout(false);
    }
  }
}
