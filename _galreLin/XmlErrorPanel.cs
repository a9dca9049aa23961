using System.Collections.Generic;
using System.Windows.Forms;
namespace _galreLin
{
	/// <summary>
	/// Lists why a file cannot be imported: what XMLImportExport found wrong with the file, or what
	/// the curve rules refused, one line each.
	/// </summary>
	public class XmlErrorPanel : UserControl
	{
		#region class public methods
		/// <summary>
		///     Shows the errors of reading the file.
		/// </summary>
		/// <param name="pErrors">The errors.</param>
		public void SetErrors(List<string> pErrors)
		{
			ShowErrors("The file is not a valid timing file:", pErrors);
		}

		/// <summary>
		///     Shows the errors of converting the file's timing.
		/// </summary>
		/// <param name="pErrors">The errors.</param>
		public void SetConvertErrors(List<string> pErrors)
		{
			ShowErrors("The timing in the file breaks the curve rules:", pErrors);
		}
		#endregion

		#region class private methods
		private void ShowErrors(string pTitle, List<string> pErrors)
		{
			mLblTitle.Text = pTitle;
			mErrorsListBox.Items.Clear();
			mErrorsListBox.Items.AddRange(pErrors.ToArray());
		}
		#endregion

		#region windows constructor region
		private Label mLblTitle;
		private ListBox mErrorsListBox;

		/// <summary>
		///     Initializes a new instance of the <see cref="XmlErrorPanel" /> class.
		/// </summary>
		public XmlErrorPanel()
		{
			InitializeComponent();
		}
		#endregion

		#region windows initialize region
		private void InitializeComponent()
		{
			this.mLblTitle = new System.Windows.Forms.Label();
			this.mErrorsListBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// mLblTitle
			// 
			this.mLblTitle.Dock = DockStyle.Top;
			this.mLblTitle.Location = new System.Drawing.Point(0, 0);
			this.mLblTitle.Name = "mLblTitle";
			this.mLblTitle.Size = new System.Drawing.Size(468, 20);
			this.mLblTitle.TabIndex = 0;
			// 
			// mErrorsListBox
			// 
			this.mErrorsListBox.Dock = DockStyle.Fill;
			this.mErrorsListBox.HorizontalScrollbar = true;
			this.mErrorsListBox.IntegralHeight = false;
			this.mErrorsListBox.Location = new System.Drawing.Point(0, 20);
			this.mErrorsListBox.Name = "mErrorsListBox";
			this.mErrorsListBox.Size = new System.Drawing.Size(468, 349);
			this.mErrorsListBox.TabIndex = 1;
			// 
			// XmlErrorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.mErrorsListBox);
			this.Controls.Add(this.mLblTitle);
			this.Name = "XmlErrorPanel";
			this.Size = new System.Drawing.Size(468, 369);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
