using System;
using System.Drawing;
using System.Windows.Forms;
using _lanbeTo;
using _pelmeRio.Tune;

namespace _galreLin
{
    /// <summary>
    /// One row of a CurveSettings editor: the number of a curve point, its RPM or vacuum and its
    /// degrees. A committed value is written into the CurvePoint before PointUpdateEvent.
    /// </summary>
    public partial class PointEditor : UserControl
    {
        #region events
        public delegate void PointUpdate(PointEditor pPointEditor);
        public delegate void FocusChanged(PointEditor pPointEditor, SmoothTextBox pTextBox);

        public event PointUpdate PointUpdateEvent;
        public event FocusChanged FocusChangedEvent;
        public event SmoothTextBox.InvalidValueEntered InvalidValueEvent;
        #endregion events

        #region private properties
        private static readonly Size mDesignSize = new Size(218, 20);
        #endregion private properties

        #region constructors
        public PointEditor()
        {
            InitializeComponent();
        }
        #endregion constructors

        #region accessors
        public CurvePoint CurvePoint { get; private set; }
        #endregion accessors

        #region public methods
        /// <summary>
        /// Advance points are edited in steps of 50 RPM, vacuum points in steps of 1; degrees in
        /// steps of 0.1.
        /// </summary>
        public void SetPoint(Curve pCurve, CurvePoint pPoint)
        {
            this.CurvePoint = pPoint;
            bool lAdvance = pCurve.Type == CurveType.Advance;
            this.mXTextBox.RoundBy = lAdvance ? 50 : 1;
            this.mXTextBox.MaxDigits = lAdvance ? 4 : 3;
            this.UpdateValues();
        }

        /// <summary>
        /// Shows the point's values again, after the chart has moved it.
        /// </summary>
        public void UpdateValues()
        {
            this.mIndexLabel.Text = (this.CurvePoint.Index + 1).ToString() + ".";
            this.mXTextBox.Value = this.CurvePoint.IsRPM ? this.CurvePoint.RPM : this.CurvePoint.Vacuum;
            this.mDegreesTextBox.Value = this.CurvePoint.Degrees;
        }

        /// <summary>
        /// The RPM or vacuum stays between its neighbours, one step away from each, and within the
        /// curve's limits; the first and last points keep theirs. Degrees follow the curve's limits,
        /// on a vacuum curve by the side of 100 the point is on; the point at vacuum 100 is fixed,
        /// as it is on the chart.
        /// </summary>
        public void UpdateMinMax(Curve pCurve)
        {
            int lIndex = this.CurvePoint.Index;
            int lLast = pCurve.Points.Count - 1;
            double lStep = this.mXTextBox.RoundBy;
            bool lFixed = !this.CurvePoint.IsRPM && this.CurvePoint.Vacuum == 100;

            if (this.CurvePoint.IsRPM)
            {
                this.mXTextBox.MinimumValue = lIndex == 0 ? Curve.MIN_RPM : pCurve.Points[lIndex - 1].RPM + lStep;
                this.mXTextBox.MaximumValue = lIndex == lLast ? Curve.MAX_RPM : pCurve.Points[lIndex + 1].RPM - lStep;
                this.mDegreesTextBox.MinimumValue = Curve.MIN_RPM_DEGREES;
                this.mDegreesTextBox.MaximumValue = Curve.MAX_RPM_DEGREES;
            }
            else
            {
                this.mXTextBox.MinimumValue = lIndex == 0 ? Curve.MIN_VACUUM : pCurve.Points[lIndex - 1].Vacuum + lStep;
                this.mXTextBox.MaximumValue = lIndex == lLast ? Curve.MAX_VACUUM : pCurve.Points[lIndex + 1].Vacuum - lStep;
                bool lAbove100 = this.CurvePoint.Vacuum > 100;
                this.mDegreesTextBox.MinimumValue = lFixed ? 0 : (lAbove100 ? Curve.MIN_VACUUM_DEGREES_ABOVE_100 : Curve.MIN_VACUUM_DEGREES_BELOW_100);
                this.mDegreesTextBox.MaximumValue = lFixed ? 0 : (lAbove100 ? Curve.MAX_VACUUM_DEGREES_ABOVE_100 : Curve.MAX_VACUUM_DEGREES_BELOW_100);
            }
            this.mXTextBox.Editable = lIndex != 0 && lIndex != lLast && !lFixed;
            this.mDegreesTextBox.Editable = !lFixed;
        }

        /// <summary>
        /// Hides the caret and focus border of both boxes.
        /// </summary>
        public void DeFocus()
        {
            this.mXTextBox.OnLostFocus(null, null);
            this.mDegreesTextBox.OnLostFocus(null, null);
        }

        /// <summary>
        /// Scales the row and its boxes against the design size of 218x20.
        /// </summary>
        public void Resize(float pSizePercentage)
        {
            this.Size = new Size((int)(mDesignSize.Width * pSizePercentage), (int)(mDesignSize.Height * pSizePercentage));
            this.mIndexLabel.Font = new Font(this.mIndexLabel.Font.FontFamily, 8.25f * pSizePercentage, FontStyle.Bold);
            this.mIndexLabel.Size = new Size((int)(35 * pSizePercentage), (int)(17 * pSizePercentage));
            this.mXTextBox.Resize(pSizePercentage);
            this.mXTextBox.Location = new Point((int)(45 * pSizePercentage), 0);
            this.mDegreesTextBox.Resize(pSizePercentage);
            this.mDegreesTextBox.Location = new Point((int)(120 * pSizePercentage), 0);
        }
        #endregion public methods

        #region private methods
        /// <summary>
        /// Moving a vacuum point across 100 can leave its degrees on the wrong side; Validate
        /// clamps them, and the box shows the result.
        /// </summary>
        private void OnXValueUpdateEvent(SmoothTextBox pTextBox, double pNewValue)
        {
            if (this.CurvePoint.IsRPM)
            {
                this.CurvePoint.RPM = pNewValue;
            }
            else
            {
                this.CurvePoint.Vacuum = pNewValue;
                this.CurvePoint.Validate();
                this.mDegreesTextBox.Value = this.CurvePoint.Degrees;
            }
            this.InvokePointUpdateEvent();
        }

        private void OnDegreesValueUpdateEvent(SmoothTextBox pTextBox, double pNewValue)
        {
            this.CurvePoint.Degrees = pNewValue;
            this.InvokePointUpdateEvent();
        }

        private void OnInvalidValueEnteredEvent(SmoothTextBox pTextBox, double pNewValue)
        {
            this.InvokeInvalidValueEvent(pTextBox, pNewValue);
        }

        private void OnTextBoxEnter(object pSender, EventArgs pE)
        {
            this.InvokeFocusChangedEvent((SmoothTextBox)pSender);
        }

        private void InvokePointUpdateEvent()
        {
            PointUpdate lHandler = this.PointUpdateEvent;
            if (lHandler != null)
            {
                lHandler(this);
            }
        }

        private void InvokeFocusChangedEvent(SmoothTextBox pTextBox)
        {
            FocusChanged lHandler = this.FocusChangedEvent;
            if (lHandler != null)
            {
                lHandler(this, pTextBox);
            }
        }

        private void InvokeInvalidValueEvent(SmoothTextBox pTextBox, double pValue)
        {
            SmoothTextBox.InvalidValueEntered lHandler = this.InvalidValueEvent;
            if (lHandler != null)
            {
                lHandler(pTextBox, pValue);
            }
        }
        #endregion private methods
    }
}
