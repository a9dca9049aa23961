using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _lanbeTo;

namespace _galreLin
{
    /// <summary>
    /// The parent of the dashboard and the curves panel: the logo, the Dashboard/Curves tab strip,
    /// a status line and the unit's version, laid out at the design size of 800x600 and scaled
    /// by Resize.
    /// </summary>
    public partial class BasePanel : UserControl
    {
        #region events
        public delegate void EmptyInvoker();
        public delegate void ResizeInvoker(Size pNewSize);
        public delegate void ShowPanelPressed();

        /// <summary>
        /// Raised when the Dashboard tab is selected on the tab strip.
        /// </summary>
        public event ShowPanelPressed ShowDashboardPressedEvent;

        /// <summary>
        /// Raised when the Curves tab is selected on the tab strip.
        /// </summary>
        public event ShowPanelPressed ShowCurvesPressedEvent;
        #endregion events

        #region protected properties
        protected TuneWindowSettings mWindowSettings;
        protected bool mShowing;

        /// <summary>
        /// The scale of the panel against its design size of 800x600; set by Resize.
        /// </summary>
        protected float mSizePercentage = 1.0f;

        private static readonly Size mDesignSize = new Size(800, 600);
        private static readonly Color mStatusColor = Color.White;
        private static readonly Color mErrorColor = Color.Red;
        #endregion protected properties

        #region constructors
        /// <summary>
        /// Tab 0 is the dashboard and tab 1 the curves; the strip needs its images before it is
        /// sized.
        /// </summary>
        public BasePanel()
        {
            InitializeComponent();

            this.mPanelsTabButton.Init(new List<Image> { Properties.Resources.tab_dashboard, Properties.Resources.tab_curves });
            this.mPanelsTabButton.Resize(this.mPanelsTabButton.Size);
            this.mPanelsTabButton.TabSelectedEvent += OnPanelsTabSelectedEvent;
        }
        #endregion constructors

        #region accessors
        public virtual TuneWindowSettings WindowSettings
        {
            get { return this.mWindowSettings; }
            set { this.mWindowSettings = value; }
        }

        public bool Showing
        {
            get { return this.mShowing; }
            set { this.mShowing = value; }
        }

        public SmoothTabButton PanelsTabButton
        {
            get { return this.mPanelsTabButton; }
        }
        #endregion accessors

        #region public methods
        public virtual void OnKeyDownEvent(KeyEventArgs e, bool pShiftPressed)
        {
        }

        public virtual void OnKeyUpEvent(KeyEventArgs e)
        {
        }

        public void Connect()
        {
            this.DisplayStatusMessage("Unit connected", false);
        }

        public void Disconnect()
        {
            this.DisplayStatusMessage("Unit disconnected", false);
        }

        /// <summary>
        /// Shows the unit's version, or nothing for an empty string.
        /// </summary>
        public void SetVersion(string pVersion)
        {
            this.mVersionLabel.Text = pVersion.Length > 0 ? "Version " + pVersion : "";
        }

        /// <summary>
        /// Scales the panel to pNewSize against 800x600, keeping the smaller of the two ratios,
        /// and lays the logo, tab strip, status line and version out again.
        /// </summary>
        public void Resize(Size pNewSize)
        {
            this.Size = pNewSize;
            this.mSizePercentage = System.Math.Min(pNewSize.Width / (float)mDesignSize.Width, pNewSize.Height / (float)mDesignSize.Height);

            this.mPanelsTabButton.Location = ScalePoint(0, 0);
            this.mPanelsTabButton.Resize(new Size(ScalePoint(300, 30)));
            this.mLogoPicture.Location = ScalePoint(10, 560);
            this.mLogoPicture.Size = new Size(ScalePoint(135, 36));

            Font lFont = new Font(this.mStatusLabel.Font.FontFamily, 8.25f * this.mSizePercentage, FontStyle.Bold);
            this.mStatusLabel.Location = ScalePoint(155, 575);
            this.mStatusLabel.Size = new Size(ScalePoint(480, 20));
            this.mStatusLabel.Font = lFont;
            this.mVersionLabel.Location = ScalePoint(640, 575);
            this.mVersionLabel.Size = new Size(ScalePoint(150, 20));
            this.mVersionLabel.Font = lFont;
        }
        #endregion public methods

        #region protected methods
        /// <summary>
        /// Shows one line at the bottom of the panel, red for an error.
        /// </summary>
        protected void DisplayStatusMessage(string pMessage, bool pIsError)
        {
            this.mStatusLabel.ForeColor = pIsError ? mErrorColor : mStatusColor;
            this.mStatusLabel.Text = pMessage;
        }

        protected void InvokeShowDashboardPressedEvent()
        {
            ShowPanelPressed lHandler = this.ShowDashboardPressedEvent;
            if (lHandler != null)
            {
                lHandler();
            }
        }

        protected void InvokeShowCurvesPressedEvent()
        {
            ShowPanelPressed lHandler = this.ShowCurvesPressedEvent;
            if (lHandler != null)
            {
                lHandler();
            }
        }
        #endregion protected methods

        #region private methods
        private void OnPanelsTabSelectedEvent(int pID)
        {
            if (pID == 1)
            {
                this.InvokeShowCurvesPressedEvent();
            }
            else
            {
                this.InvokeShowDashboardPressedEvent();
            }
        }

        private Point ScalePoint(int pX, int pY)
        {
            return new Point((int)(pX * this.mSizePercentage), (int)(pY * this.mSizePercentage));
        }
        #endregion private methods
    }
}
