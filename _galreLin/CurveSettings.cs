/*
 * Shows a curve's points and its special value as editable boxes, and passes their edits and focus
 * moves to listeners through its own events. SetCurve drops any old editors, builds new ones,
 * places them by point index at the current scale and hooks their events. SetSpecialValue shows
 * the special value box, which is hidden from construction until then and again after ClearCurve.
 * A point edit refreshes every box's range before CurvePointUpdateEvent is raised. Focus reports
 * record the focused box, so OnKeyDownEvent can pass keys to it, and the curve last given to
 * SetCurve or SetSpecialValue is the one each event reports.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _lanbeTo;
using _pelmeRio.Tune;

namespace _galreLin
{
    /// <summary>
    /// The editor beside a chart: a title, the curve's special value (the RPM limit of an advance
    /// curve, the MAP start of a vacuum curve) and one PointEditor per curve point. Keys reach the
    /// focused box through OnKeyDownEvent.
    /// </summary>
    public partial class CurveSettings : UserControl
    {
        #region events
        /// <summary>
        /// Signatures of the events below; the SmoothTextBox argument is the box that took focus or
        /// held the bad value.
        /// </summary>
        public delegate void FocusChanged(PointEditor pPointEditor, SmoothTextBox pTextBox);
        public delegate void FocusSpecialValueChanged(SmoothTextBox pTextBox);
        public delegate void CurvePointUpdate(Curve pCurve, CurvePoint pPoint);
        public delegate void SpecialValueUpdate(Curve pCurve, int pNewValue);
        public delegate void InvalidValueUpdate(SmoothTextBox pTextBox, double pValue);

        /// <summary>
        /// Each event is raised through its Invoke method below, which does nothing when no
        /// listener is attached.
        /// </summary>
        public event FocusChanged FocusChangedEvent;
        public event FocusSpecialValueChanged FocusSpecialValueChangedEvent;
        public event CurvePointUpdate CurvePointUpdateEvent;
        public event SpecialValueUpdate SpecialValueUpdateEvent;
        public event InvalidValueUpdate InvalidValueUpdateEvent;
        #endregion events

        #region private properties
        private Curve mCurve;
        /// <summary>
        /// The box that OnKeyDownEvent passes keys to. It is set when a point editor or the special
        /// value box reports focus, and cleared by DeFocus and by RemovePointEditors before the
        /// editors are disposed.
        /// </summary>
        private SmoothTextBox mFocusedTextBox;
        /// <summary>
        /// Kept so that editors built by a later SetCurve take the state last given to
        /// EnableSettings.
        /// </summary>
        private bool mEnabled = true;
        /// <summary>
        /// Scale last passed to Resize, where 1.0 is the design size; SetCurve uses it so that new
        /// editors match the current size.
        /// </summary>
        private float mSizePercentage = 1.0f;
        private readonly List<PointEditor> mPointEditors = new List<PointEditor>();
        private static readonly Size mDesignSize = new Size(218, 271);
        /// <summary>
        /// Point rows start 68 down and are 20 apart at design size; a point with Index 3 at scale
        /// 1.5 sits at (68 + 3 * 20) * 1.5 = 192.
        /// </summary>
        private const int mFirstPointTop = 68;
        private const int mPointHeight = 20;
        #endregion private properties

        #region constructors
        public CurveSettings()
        {
            InitializeComponent();
            // Stays hidden until SetSpecialValue is called, so a curve without a special value
            // shows no box.
            this.mSpecialValueTextBox.Visible = false;
        }
        #endregion constructors

        #region public methods
        public void SetTitle(string pTitle)
        {
            this.mTitleLabel.Text = pTitle;
        }

        public void SetSpecialValueLabel(string pLabel)
        {
            this.mSpecialValueLabel.Text = pLabel;
        }

        /// <summary>
        /// Also replaces mCurve, so the special value and point events report the curve passed here
        /// if it differs from the one given to SetCurve.
        /// </summary>
        public void SetSpecialValue(Curve pCurve, int pValue)
        {
            this.mCurve = pCurve;
            this.mSpecialValueTextBox.Value = pValue;
            this.mSpecialValueTextBox.Visible = true;
        }

        /// <summary>
        /// Builds one PointEditor per point of pCurve, in the curve's order, and sets their ranges.
        /// </summary>
        public void SetCurve(Curve pCurve)
        {
            // Removing the old editors first keeps a second SetCurve from stacking a new set on
            // top of the old one.
            this.RemovePointEditors();
            this.mCurve = pCurve;
            // Every type other than Advance is headed "Vacuum".
            this.mXHeaderLabel.Text = pCurve.Type == CurveType.Advance ? "RPM" : "Vacuum";
            this.mDegreesHeaderLabel.Text = "Degrees";

            // Layout is suspended so that all editors are added before a single layout pass.
            this.SuspendLayout();
            foreach (CurvePoint lPoint in pCurve.Points)
            {
                PointEditor lPointEditor = new PointEditor();
                lPointEditor.SetPoint(pCurve, lPoint);
                lPointEditor.Resize(this.mSizePercentage);
                // The row comes from the point's Index, not from loop order; Index 2 at scale 1.0
                // gives y = 68 + 40 = 108.
                lPointEditor.Location = new Point(0, (int)((mFirstPointTop + lPoint.Index * mPointHeight) * this.mSizePercentage));
                // The special value box has TabIndex 0, so tabbing goes from it to the points in
                // index order.
                lPointEditor.TabIndex = 1 + lPoint.Index;
                lPointEditor.Enabled = this.mEnabled;
                lPointEditor.PointUpdateEvent += OnPointUpdateEvent;
                lPointEditor.FocusChangedEvent += OnPointEditorFocusChangedEvent;
                lPointEditor.InvalidValueEvent += OnInvalidValueEnteredEvent;
                this.mPointEditors.Add(lPointEditor);
                this.Controls.Add(lPointEditor);
            }
            this.ResumeLayout(false);

            // Runs after every editor exists, so that each editor gets a range.
            this.UpdateMinMax(pCurve);
        }

        /// <summary>
        /// Removes the points and hides the special value.
        /// </summary>
        public void ClearCurve()
        {
            this.RemovePointEditors();
            this.mCurve = null;
            this.mXHeaderLabel.Text = "";
            this.mDegreesHeaderLabel.Text = "";
            this.mSpecialValueTextBox.Visible = false;
        }

        /// <summary>
        /// Sets the range of every box: the special value from the limits in IgnitionTiming, each
        /// point from its neighbours and the limits in Curve.
        /// </summary>
        public void UpdateMinMax(Curve pCurve)
        {
            // Any curve that is not Advance takes the vacuum start limits. The range is set even
            // while the box is hidden.
            if (pCurve.Type == CurveType.Advance)
            {
                this.mSpecialValueTextBox.MinimumValue = IgnitionTiming.MIN_LIMIT_RPM;
                this.mSpecialValueTextBox.MaximumValue = IgnitionTiming.MAX_LIMIT_RPM;
            }
            else
            {
                this.mSpecialValueTextBox.MinimumValue = IgnitionTiming.MIN_RPM_START_VACUUM;
                this.mSpecialValueTextBox.MaximumValue = IgnitionTiming.MAX_RPM_START_VACUUM;
            }
            foreach (PointEditor lPointEditor in this.mPointEditors)
            {
                lPointEditor.UpdateMinMax(pCurve);
            }
        }

        /// <summary>
        /// Shows the values of a point that the chart has moved.
        /// </summary>
        public void PointUpdate(Curve pCurve, CurvePoint pPoint)
        {
            foreach (PointEditor lPointEditor in this.mPointEditors)
            {
                // The match is by reference. Every editor holding that point is refreshed, and a
                // point with no editor changes nothing.
                if (lPointEditor.CurvePoint == pPoint)
                {
                    lPointEditor.UpdateValues();
                }
            }
        }

        /// <summary>
        /// Called when a chart takes the keyboard: no box shows focus and keys go elsewhere.
        /// </summary>
        public void DeFocus()
        {
            // Clearing this first means keys go nowhere until a box reports focus again.
            this.mFocusedTextBox = null;
            this.mSpecialValueTextBox.OnLostFocus(null, null);
            foreach (PointEditor lPointEditor in this.mPointEditors)
            {
                lPointEditor.DeFocus();
            }
        }

        public void EnableSettings(bool pEnable)
        {
            // Stored so that editors created by a later SetCurve start in the same state.
            this.mEnabled = pEnable;
            this.mSpecialValueTextBox.Enabled = pEnable;
            foreach (PointEditor lPointEditor in this.mPointEditors)
            {
                lPointEditor.Enabled = pEnable;
            }
        }

        public void OnKeyDownEvent(KeyEventArgs e, bool pShiftPressed)
        {
            // With no focused box, the key is dropped.
            if (this.mFocusedTextBox != null)
            {
                this.mFocusedTextBox.OnKeyDownEvent(e, pShiftPressed);
            }
        }

        /// <summary>
        /// Scales the editor and everything on it against the design size of 218x271.
        /// </summary>
        public void Resize(float pSizePercentage)
        {
            this.mSizePercentage = pSizePercentage;
            this.SuspendLayout();
            // At scale 0.5 the control becomes 109 x 135, since 271 * 0.5 = 135.5 and the cast
            // truncates.
            this.Size = new Size((int)(mDesignSize.Width * pSizePercentage), (int)(mDesignSize.Height * pSizePercentage));
            // One font is shared by the title and the three labels; at scale 2.0 it is 16.5
            // points.
            Font lFont = new Font(this.Font.FontFamily, 8.25f * pSizePercentage, FontStyle.Bold);
            this.mTitleLabel.Font = lFont;
            this.mTitleLabel.Size = new Size(this.Width, (int)(20 * pSizePercentage));
            foreach (Label lLabel in new Label[] { this.mSpecialValueLabel, this.mXHeaderLabel, this.mDegreesHeaderLabel })
            {
                lLabel.Font = lFont;
                // The special value label is 110 wide at design size and the two headers are 65
                // wide.
                lLabel.Size = new Size((int)((lLabel == this.mSpecialValueLabel ? 110 : 65) * pSizePercentage), (int)(17 * pSizePercentage));
            }
            this.mSpecialValueLabel.Location = new Point(0, (int)(26 * pSizePercentage));
            this.mSpecialValueTextBox.Resize(pSizePercentage);
            this.mSpecialValueTextBox.Location = new Point((int)(120 * pSizePercentage), (int)(26 * pSizePercentage));
            this.mXHeaderLabel.Location = new Point((int)(33 * pSizePercentage), (int)(48 * pSizePercentage));
            this.mDegreesHeaderLabel.Location = new Point((int)(108 * pSizePercentage), (int)(48 * pSizePercentage));

            foreach (PointEditor lPointEditor in this.mPointEditors)
            {
                lPointEditor.Resize(pSizePercentage);
                // This is the same formula SetCurve uses, so resized editors and newly built ones
                // line up.
                lPointEditor.Location = new Point(0, (int)((mFirstPointTop + lPointEditor.CurvePoint.Index * mPointHeight) * pSizePercentage));
            }
            this.ResumeLayout(false);
        }
        #endregion public methods

        #region private methods
        private void RemovePointEditors()
        {
            // Cleared before the editors are disposed, so OnKeyDownEvent has no box of theirs to
            // reach.
            this.mFocusedTextBox = null;
            foreach (PointEditor lPointEditor in this.mPointEditors)
            {
                this.Controls.Remove(lPointEditor);
                // Each editor is taken out of Controls before it is disposed.
                lPointEditor.Dispose();
            }
            this.mPointEditors.Clear();
        }

        /// <summary>
        /// A changed RPM or vacuum moves the ranges of its neighbours.
        /// </summary>
        private void OnPointUpdateEvent(PointEditor pPointEditor)
        {
            // The ranges of the whole curve are rebuilt, not just the neighbours', before
            // listeners hear of the change.
            this.UpdateMinMax(this.mCurve);
            this.InvokeCurvePointUpdateEvent(pPointEditor.CurvePoint);
        }

        private void OnPointEditorFocusChangedEvent(PointEditor pPointEditor, SmoothTextBox pTextBox)
        {
            // From here on, OnKeyDownEvent sends keys to this box.
            this.mFocusedTextBox = pTextBox;
            this.InvokeFocusChangedEvent(pPointEditor, pTextBox);
        }

        private void OnSpecialValueEnter(object pSender, System.EventArgs pE)
        {
            // Called when the special value box gets focus, so that keys go to it as well.
            this.mFocusedTextBox = this.mSpecialValueTextBox;
            this.InvokeFocusSpecialValueChangedEvent();
        }

        private void OnSpecialValueUpdateEvent(SmoothTextBox pTextBox, double pNewValue)
        {
            // The cast drops any fraction, so 1234.9 is reported as 1234.
            this.InvokeSpecialValueUpdateEvent((int)pNewValue);
        }

        private void OnInvalidValueEnteredEvent(SmoothTextBox pTextBox, double pNewValue)
        {
            this.InvokeInvalidValueUpdateEvent(pTextBox, pNewValue);
        }

        private void InvokeFocusChangedEvent(PointEditor pPointEditor, SmoothTextBox pTextBox)
        {
            // The handler is copied to a local, so a listener removed after the null check is
            // still called safely on that copy.
            FocusChanged lHandler = this.FocusChangedEvent;
            if (lHandler != null)
            {
                lHandler(pPointEditor, pTextBox);
            }
        }

        private void InvokeFocusSpecialValueChangedEvent()
        {
            FocusSpecialValueChanged lHandler = this.FocusSpecialValueChangedEvent;
            if (lHandler != null)
            {
                lHandler(this.mSpecialValueTextBox);
            }
        }

        private void InvokeCurvePointUpdateEvent(CurvePoint pPoint)
        {
            CurvePointUpdate lHandler = this.CurvePointUpdateEvent;
            if (lHandler != null)
            {
                // Reports mCurve, which is null after ClearCurve.
                lHandler(this.mCurve, pPoint);
            }
        }

        private void InvokeSpecialValueUpdateEvent(int pNewValue)
        {
            SpecialValueUpdate lHandler = this.SpecialValueUpdateEvent;
            if (lHandler != null)
            {
                lHandler(this.mCurve, pNewValue);
            }
        }

        private void InvokeInvalidValueUpdateEvent(SmoothTextBox pTextBox, double pValue)
        {
            InvalidValueUpdate lHandler = this.InvalidValueUpdateEvent;
            if (lHandler != null)
            {
                lHandler(pTextBox, pValue);
            }
        }
        #endregion private methods
    }
}
