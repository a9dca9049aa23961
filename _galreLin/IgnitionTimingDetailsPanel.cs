/*
 * Shows one tune's description fields and its advance and vacuum curves, for display only. The
 * constructor locks both curve graphs into a display-only mode. Callers then fill the panel
 * through SetDescription and SetIgnitionTiming, which touch separate controls and so can be called
 * in either order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using _pelmeRio.Tune;
namespace _galreLin
{
	public class IgnitionTimingDetailsPanel : UserControl
	{
		#region class property region
		/// <summary>
		/// Custom format for degree values: at least one integer digit and exactly one decimal
		/// place, so 12.34 prints as "12.3" and 5 as "5.0".
		/// </summary>
		private readonly string _yValueMask = "##0.0";
		#endregion

		#region windows constructor region
		private IContainer components;
		private Label label1;
		private Label mLblAuthor;
		private Label label2;
		private Label mLblBrand;
		private Label mLblDateModified;
		private Label label9;
		private Label label8;
		private Label label4;
		private Label label3;
		private Label mLblModel;
		private Label mLblEngine;
		private TextBox mTxtComments;
		private Label label5;
		private Label label6;
		private AdvanceCurve _advanceCurve;
		private VaccumCurve _vacuumCurve;
		private Label label7;
		private Label labelRPMLimit;
		private Label labelMAPStart;
		private Label labelMAPStart2;

		/// <summary>
		///     Initializes a new instance of the <see cref="IgnitionTimingDetailsPanel" /> class.
		/// </summary>
		public IgnitionTimingDetailsPanel()
		{
			// Must run first, because it creates the two curve controls that the calls below
			// configure.
			InitializeComponent();

			// Configure the graphs
			_advanceCurve.Init(true);
			_vacuumCurve.Init(true);

			// Editing, deleting and the context menu are all switched off, so both graphs act only
			// as a preview.
			_advanceCurve.EnableEditing(false);
			_vacuumCurve.EnableEditing(false);

			_advanceCurve.EnableDelete(false);
			_vacuumCurve.EnableDelete(false);

			_advanceCurve.DisableContextMenu();
			_vacuumCurve.DisableContextMenu();
		}

		/// <summary>
		///     Sets the description.
		/// </summary>
		/// <param name="pDescription">The p description.</param>
		public void SetDescription(Description pDescription)
		{
			// pDescription must not be null; a null argument throws here, before any label is
			// changed.
			mLblAuthor.Text = pDescription.Author;
			mLblBrand.Text = pDescription.Brand;
			mLblEngine.Text = pDescription.Engine;
			mLblModel.Text = pDescription.Model;
			mTxtComments.Text = pDescription.Comments;
			// Uses an explicit month/day/year pattern, but "/" in a custom format is the current
			// culture's date separator, so some cultures print a different character.
			mLblDateModified.Text = pDescription.DateModified.ToString("MM/dd/yyyy");
		}

		/// <summary>
		///     Sets the ignition timing.
		/// </summary>
		/// <param name="pTiming">The p timing.</param>
		public void SetIgnitionTiming(IgnitionTiming pTiming)
		{
			// Set tooltips
			string tooltip = "Advance points: " + Environment.NewLine;
			// Adds one line per point, e.g. a point at 2500 RPM and 12.34 degrees gives "2500 RPM
			// : 12.3 degrees". An empty list leaves only the header line, and an RPM of 0 prints
			// as an empty string because "####" has no required digit.
			for (int idx = 0; idx < pTiming.AdvanceCurve.Points.Count; idx++)
			{
				CurvePoint p = pTiming.AdvanceCurve.Points[idx];

				string point_print = p.RPM.ToString("####", CultureInfo.InvariantCulture) + " RPM : " +
									 p.Degrees.ToString(_yValueMask, CultureInfo.InvariantCulture) + " degrees";
				tooltip = tooltip + point_print + Environment.NewLine;
			}
			_advanceCurve.SetToolTipText(tooltip);

			tooltip = "Vacuum points: " + Environment.NewLine;
			for (int idx = 0; idx < pTiming.VacuumCurve.Points.Count; idx++)
			{
				CurvePoint p = pTiming.VacuumCurve.Points[idx];

				// "###0" keeps one required digit, so a vacuum of 0 still prints as "0", unlike
				// the RPM mask above.
				string point_print = p.Vacuum.ToString("###0", CultureInfo.InvariantCulture) + " kP : " +
									 p.Degrees.ToString(_yValueMask, CultureInfo.InvariantCulture) + " degrees";
				tooltip = tooltip + point_print + Environment.NewLine;
			}
			_vacuumCurve.SetToolTipText(tooltip);

			_advanceCurve.SetCurve(pTiming.AdvanceCurve);
			_vacuumCurve.SetCurve(pTiming.VacuumCurve);

			// Both values are shown with no decimal places and use the current culture, not the
			// invariant one used for the tooltips.
			labelMAPStart.Text = pTiming.StartVacuumRPM.ToString("0");
			labelRPMLimit.Text = pTiming.MaxRPM.ToString("0");
		}

		private void mAdvanceCurve_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Description labels sit in two columns at x 3 and x 85. The comments box is anchored on
		/// all four sides, so it stretches as the panel resizes. The bottom row of labels and both
		/// 225x170 graphs are anchored bottom-left.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.mLblAuthor = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.mLblBrand = new System.Windows.Forms.Label();
			this.mLblDateModified = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.mLblModel = new System.Windows.Forms.Label();
			this.mLblEngine = new System.Windows.Forms.Label();
			this.mTxtComments = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.labelRPMLimit = new System.Windows.Forms.Label();
			this.labelMAPStart = new System.Windows.Forms.Label();
			this.labelMAPStart2 = new System.Windows.Forms.Label();
			this._vacuumCurve = new VaccumCurve();
			this._advanceCurve = new AdvanceCurve();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Author:";
			// 
			// mLblAuthor
			// 
			this.mLblAuthor.AutoSize = true;
			this.mLblAuthor.Location = new System.Drawing.Point(85, 0);
			this.mLblAuthor.Name = "mLblAuthor";
			this.mLblAuthor.Size = new System.Drawing.Size(100, 13);
			this.mLblAuthor.TabIndex = 1;
			this.mLblAuthor.Text = "Jane Doe";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(38, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Brand:";
			// 
			// mLblBrand
			// 
			this.mLblBrand.AutoSize = true;
			this.mLblBrand.Location = new System.Drawing.Point(85, 16);
			this.mLblBrand.Name = "mLblBrand";
			this.mLblBrand.Size = new System.Drawing.Size(40, 13);
			this.mLblBrand.TabIndex = 3;
			this.mLblBrand.Text = "Citroen";
			// 
			// mLblDateModified
			// 
			this.mLblDateModified.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.mLblDateModified.AutoSize = true;
			this.mLblDateModified.Location = new System.Drawing.Point(85, 176);
			this.mLblDateModified.Name = "mLblDateModified";
			this.mLblDateModified.Size = new System.Drawing.Size(65, 13);
			this.mLblDateModified.TabIndex = 20;
			this.mLblDateModified.Text = "01/01/2010";
			// 
			// label9
			// 
			this.label9.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(3, 176);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(76, 13);
			this.label9.TabIndex = 19;
			this.label9.Text = "Date Modified:";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(3, 51);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(43, 13);
			this.label8.TabIndex = 18;
			this.label8.Text = "Engine:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 34);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(39, 13);
			this.label4.TabIndex = 17;
			this.label4.Text = "Model:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(59, 13);
			this.label3.TabIndex = 16;
			this.label3.Text = "Comments:";
			// 
			// mLblModel
			// 
			this.mLblModel.AutoSize = true;
			this.mLblModel.Location = new System.Drawing.Point(85, 34);
			this.mLblModel.Name = "mLblModel";
			this.mLblModel.Size = new System.Drawing.Size(48, 13);
			this.mLblModel.TabIndex = 21;
			this.mLblModel.Text = "CX 2200";
			// 
			// mLblEngine
			// 
			this.mLblEngine.AutoSize = true;
			this.mLblEngine.Location = new System.Drawing.Point(85, 51);
			this.mLblEngine.Name = "mLblEngine";
			this.mLblEngine.Size = new System.Drawing.Size(31, 13);
			this.mLblEngine.TabIndex = 22;
			this.mLblEngine.Text = "2200";
			// 
			// mTxtComments
			// 
			this.mTxtComments.Anchor = ((AnchorStyles)((((AnchorStyles.Left | AnchorStyles.Right) | AnchorStyles.Top) | AnchorStyles.Bottom)));
			this.mTxtComments.BackColor = SystemColors.Control;
			this.mTxtComments.BorderStyle = BorderStyle.FixedSingle;
			this.mTxtComments.Location = new System.Drawing.Point(88, 68);
			this.mTxtComments.Multiline = true;
			this.mTxtComments.Name = "mTxtComments";
			this.mTxtComments.ReadOnly = true;
			this.mTxtComments.ScrollBars = ScrollBars.Both;
			this.mTxtComments.Size = new System.Drawing.Size(373, 105);
			this.mTxtComments.TabIndex = 23;
			this.mTxtComments.WordWrap = false;
			// 
			// label5
			// 
			this.label5.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(3, 192);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(83, 13);
			this.label5.TabIndex = 26;
			this.label5.Text = "Advance curve:";
			// 
			// label6
			// 
			this.label6.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(233, 192);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(79, 13);
			this.label6.TabIndex = 27;
			this.label6.Text = "Vacuum curve:";
			// 
			// label7
			// 
			this.label7.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(137, 192);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(54, 13);
			this.label7.TabIndex = 30;
			this.label7.Text = "RPM limit:";
			// 
			// labelRPMLimit
			// 
			this.labelRPMLimit.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.labelRPMLimit.AutoSize = true;
			this.labelRPMLimit.Location = new System.Drawing.Point(196, 192);
			this.labelRPMLimit.Name = "labelRPMLimit";
			this.labelRPMLimit.Size = new System.Drawing.Size(31, 13);
			this.labelRPMLimit.TabIndex = 31;
			this.labelRPMLimit.Text = "0000";
			this.labelRPMLimit.TextAlign = ContentAlignment.TopRight;
			// 
			// labelMAPStart
			// 
			this.labelMAPStart.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.labelMAPStart.AutoSize = true;
			this.labelMAPStart.Location = new System.Drawing.Point(426, 192);
			this.labelMAPStart.Name = "labelMAPStart";
			this.labelMAPStart.Size = new System.Drawing.Size(31, 13);
			this.labelMAPStart.TabIndex = 33;
			this.labelMAPStart.Text = "0000";
			this.labelMAPStart.TextAlign = ContentAlignment.TopRight;
			// 
			// labelMAPStart2
			// 
			this.labelMAPStart2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.labelMAPStart2.AutoSize = true;
			this.labelMAPStart2.Location = new System.Drawing.Point(367, 192);
			this.labelMAPStart2.Name = "labelMAPStart2";
			this.labelMAPStart2.Size = new System.Drawing.Size(56, 13);
			this.labelMAPStart2.TabIndex = 32;
			this.labelMAPStart2.Text = "MAP start:";
			// 
			// _vacuumCurve
			// 
			this._vacuumCurve.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this._vacuumCurve.BackColor = System.Drawing.Color.Black;
			this._vacuumCurve.EngineRunning = false;
			this._vacuumCurve.Location = new System.Drawing.Point(236, 208);
			this._vacuumCurve.Name = "_vacuumCurve";
			this._vacuumCurve.Settings = null;
			this._vacuumCurve.Showing = false;
			this._vacuumCurve.Size = new System.Drawing.Size(225, 170);
			this._vacuumCurve.TabIndex = 29;
			// 
			// _advanceCurve
			// 
			this._advanceCurve.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this._advanceCurve.BackColor = System.Drawing.Color.Black;
			this._advanceCurve.EngineRunning = false;
			this._advanceCurve.Location = new System.Drawing.Point(5, 208);
			this._advanceCurve.Name = "_advanceCurve";
			this._advanceCurve.Settings = null;
			this._advanceCurve.Showing = false;
			this._advanceCurve.Size = new System.Drawing.Size(225, 170);
			this._advanceCurve.TabIndex = 28;
			this._advanceCurve.Load += new System.EventHandler(this.mAdvanceCurve_Load);
			// 
			// IgnitionTimingDetailsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.labelMAPStart);
			this.Controls.Add(this.labelMAPStart2);
			this.Controls.Add(this.labelRPMLimit);
			this.Controls.Add(this.label7);
			this.Controls.Add(this._vacuumCurve);
			this.Controls.Add(this._advanceCurve);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.mTxtComments);
			this.Controls.Add(this.mLblEngine);
			this.Controls.Add(this.mLblModel);
			this.Controls.Add(this.mLblDateModified);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.mLblBrand);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.mLblAuthor);
			this.Controls.Add(this.label1);
			this.Name = "IgnitionTimingDetailsPanel";
			this.Size = new System.Drawing.Size(468, 369);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
