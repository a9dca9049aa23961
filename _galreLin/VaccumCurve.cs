using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using _pelmeRio.Tune;

namespace _galreLin
{
    /// <summary>
    /// The chart of the vacuum (MAP) curve: degrees of advance or retard over the manifold pressure
    /// in kPa, where 100 is the point between advance below and retard above. The pressure is
    /// labelled and inserted in whole kPa; with imperial units the axis title gives inHg as well.
    /// </summary>
    public class VaccumCurve : BaseCurve
    {
        #region Fields
        private const string mMetricTitle = "MAP (kPa)";
        private const string mImperialTitle = "MAP (kPa; 1 inHg = 3.386 kPa)";
        private Series mVacuumSeries;
        #endregion

        public VaccumCurve()
        {
            InitializeComponent();
            mRoundBy = 1;
        }

        #region Public methods
        /// <summary>
        /// Wires the chart to the curve. The small version is the import preview: no titles, small
        /// fonts, and no crosshair or point label.
        /// </summary>
        public void Init(bool pSmallVersion)
        {
            this.mChart.Paint += OnChartPaint;
            this.mChart.PostPaint += PaintAxisLines;
            this.mChart.PostPaint += OnChartPostPaint;
            this.mChart.PostPaint += PaintCrossHair;
            this.mChart.PostPaint += PaintSelectedPointLabel;
            InitSeries(this.mChart, this.mVacuumSeries, pSmallVersion);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// The curves panel invalidates this control when the units change; the chart is redrawn
        /// with them.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            if (this.mChart != null)
            {
                this.mChart.Invalidate();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Paint comes before the chart draws itself, so the axis title takes the units chosen now.
        /// Without settings (the preview) the units are metric; the preview has no axis titles.
        /// </summary>
        private void OnChartPaint(object sender, PaintEventArgs e)
        {
            if (!this.mSmallVersion)
            {
                this.mChartArea.AxisX.Title = Settings != null && Settings.MetricOrImperial ? mImperialTitle : mMetricTitle;
            }
        }

        private void OnChartPostPaint(object sender, ChartPaintEventArgs e)
        {
            PaintRealTimeValue(e.ChartGraphics, mDisplayRealTimeValue);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.mChart = new Chart();
            this.mChartArea = new ChartArea("Default");
            this.mVacuumSeries = new Series();
            this.SuspendLayout();
            // 
            // mChartArea
            // 
            this.mChartArea.AxisX.Minimum = Curve.MIN_VACUUM;
            this.mChartArea.AxisX.Maximum = Curve.MAX_VACUUM;
            this.mChartArea.AxisX.Title = mMetricTitle;
            this.mChartArea.AxisX.TitleFont = this.mLabelFont;
            this.mChartArea.AxisX.TitleColor = Color.White;
            this.mChartArea.AxisX.LabelStyle.Font = this.mLabelFont;
            this.mChartArea.AxisX.LabelStyle.FontColor = Color.White;
            this.mChartArea.AxisY.Minimum = Curve.MIN_VACUUM_DEGREES_ABOVE_100;
            this.mChartArea.AxisY.Maximum = Curve.MAX_VACUUM_DEGREES;
            this.mChartArea.AxisY.Title = "Degrees";
            this.mChartArea.AxisY.TitleFont = this.mLabelFont;
            this.mChartArea.AxisY.TitleColor = Color.White;
            this.mChartArea.AxisY.LabelStyle.Font = this.mLabelFont;
            this.mChartArea.AxisY.LabelStyle.FontColor = Color.White;
            this.mChartArea.BackColor = Color.WhiteSmoke;
            // 
            // mChart
            // 
            this.mChart.BackColor = Color.Transparent;
            this.mChart.ChartAreas.Add(this.mChartArea);
            this.mChart.Dock = DockStyle.Fill;
            this.mChart.Font = new Font("Microsoft Sans Serif", 10.25F);
            this.mChart.Name = "mChart";
            this.mChart.Series.Add(this.mVacuumSeries);
            this.mChart.Titles.Add(new Title("MAP Advance/Retard"));
            this.mChart.Titles[0].Color = Color.White;
            this.mChart.Titles[0].Font = new Font("Microsoft Sans Serif", 10.25F, FontStyle.Bold);
            // 
            // VaccumCurve
            // 
            this.Controls.Add(this.mChart);
            this.Name = "VaccumCurve";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
