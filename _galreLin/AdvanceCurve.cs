/*
 * An RPM-over-degrees chart built on BaseCurve. InitializeComponent creates the chart, sets each
 * axis range from the Curve constants and styles the labels in white with the base label font.
 * Init must be called afterwards to attach the base painting steps and set up the single series.
 */
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using _pelmeRio.Tune;

namespace _galreLin
{
    /// <summary>
    /// The chart of the centrifugal advance curve: degrees of advance over engine speed. Its RPM
    /// values are labelled and inserted in whole hundreds (BaseCurve's mRoundBy of 100).
    /// </summary>
    public class AdvanceCurve : BaseCurve
    {
        #region Fields
        private Series mAdvanceSeries;
        #endregion

        public AdvanceCurve()
        {
            InitializeComponent();
        }

        #region Public methods
        /// <summary>
        /// Wires the chart to the curve. The small version is the import preview: no titles, small
        /// fonts, and no crosshair or point label.
        /// </summary>
        public void Init(bool pSmallVersion)
        {
            // PostPaint handlers run in the order they are added, so the axis lines, the real-time
            // value, the crosshair and the point label are drawn in that order, each on top of the
            // last. Calling Init twice would add every handler again and draw each layer twice.
            this.mChart.PostPaint += PaintAxisLines;
            this.mChart.PostPaint += OnChartPostPaint;
            this.mChart.PostPaint += PaintCrossHair;
            this.mChart.PostPaint += PaintSelectedPointLabel;
            InitSeries(this.mChart, this.mAdvanceSeries, pSmallVersion);
        }
        #endregion

        #region Private methods
        private void OnChartPostPaint(object sender, ChartPaintEventArgs e)
        {
            // Draws the live value on top of the finished chart, using the base field
            // mDisplayRealTimeValue.
            PaintRealTimeValue(e.ChartGraphics, mDisplayRealTimeValue);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.mChart = new Chart();
            this.mChartArea = new ChartArea("Default");
            this.mAdvanceSeries = new Series();
            this.SuspendLayout();
            // 
            // mChartArea
            // 
            this.mChartArea.AxisX.Minimum = Curve.MIN_RPM;
            this.mChartArea.AxisX.Maximum = Curve.MAX_RPM;
            this.mChartArea.AxisX.Title = "RPM";
            this.mChartArea.AxisX.TitleFont = this.mLabelFont;
            this.mChartArea.AxisX.TitleColor = Color.White;
            this.mChartArea.AxisX.LabelStyle.Font = this.mLabelFont;
            this.mChartArea.AxisX.LabelStyle.FontColor = Color.White;
            this.mChartArea.AxisY.Minimum = Curve.MIN_RPM_DEGREES;
            this.mChartArea.AxisY.Maximum = Curve.MAX_RPM_DEGREES;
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
            this.mChart.Series.Add(this.mAdvanceSeries);
            this.mChart.Titles.Add(new Title("Centrifugal Advance"));
            this.mChart.Titles[0].Color = Color.White;
            this.mChart.Titles[0].Font = new Font("Microsoft Sans Serif", 10.25F, FontStyle.Bold);
            // 
            // AdvanceCurve
            // 
            this.Controls.Add(this.mChart);
            this.Name = "AdvanceCurve";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
