/*
 * Label that draws its text centred, white on black by default, in a font that Resize scales. In
 * auto-size mode, a flag set by Value or Resize makes the next OnPaint measure the text and size
 * the control to fit it. In fixed-size mode the control takes FixedSize scaled by the same factor,
 * and measuring is switched off.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;

using System.Drawing.Drawing2D;

namespace _lanbeTo
{
  public partial class SmoothLabel : UserControl
  {
    public SmoothLabel()
    {
      Init();
    }
    public SmoothLabel(string pText)
    {
      Init();
      mText = pText;
    }
    public void Resize(float pSizePercentage)
    {
      // The point size is truncated: a factor of 1.5 gives 8.25 × 1.5 = 12.375, so the font is 12
      // points.
      Font = new Font("Tahoma",(int)(8.25f*pSizePercentage), FontStyle.Bold);
      if(mIsFixedSize)
        Size = new Size((int)(FixedSize.Width*pSizePercentage),(int)(FixedSize.Height*pSizePercentage));
      else
        mMeasureString = true;
      Invalidate();
    }
    public string Value
    {
      get
      {
        return mText;
      }
      set
      {
        mText = value;
        if( !IsFixedSize )
        {
          mMeasureString = true;
        }
        Invalidate();
      }
    }

    public bool Italic
    {
      get
      {
        // This is true only when Italic is the sole style, so a bold italic font reads false.
        // Setting the property to false leaves the font unchanged.
        return Font.Style == FontStyle.Italic;
      }
      set
      {
        if(value)
        {
          Font = new Font("Sans Serif", Font.SizeInPoints, FontStyle.Italic);
          Invalidate();
        }
      }
    }

    bool mMeasureString = true;
    public bool IsFixedSize
    {
      get
      {
        return mIsFixedSize;
      }
      set
      {
        // Turning fixed size on cancels a pending measure. Turning it off does not request one, so
        // the text is measured again only after the next Value change or Resize.
        mIsFixedSize = value;
        if(mIsFixedSize)
          mMeasureString = false;
      }
    }
    public Size FixedSize { get; set; }
    bool mIsFixedSize;


    void Init()
    {
      InitializeComponent();
      TabStop = false;
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      BackColor = Color.Black;
      Font = new Font("Sans Serif", 10f, FontStyle.Bold);
      mFormat = new StringFormat();
      mFormat.Alignment = StringAlignment.Center;
      mFormat.LineAlignment = StringAlignment.Center;

      mBrush = new SolidBrush(Color.White);
    }

    /// <summary>
    /// The label is not invalidated here, so the new colour appears at the next repaint.
    /// </summary>
    public void SetTextColor(Color pColor)
    {
      mBrush.Dispose();
      mBrush = new SolidBrush(pColor);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      e.Graphics.Clear(Color.Black);
      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
      e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
      e.Graphics.CompositingQuality = CompositingQuality.HighQuality;

      // The measured size is truncated and padded by two pixels, so 40.7 × 13.2 becomes 42 × 15.
      if(mMeasureString)
      {
        SizeF size = e.Graphics.MeasureString(Value, Font);
        Size = new Size((int)size.Width+2, (int)size.Height+2);
        mMeasureString = false;
      }
      if(!IsFixedSize)
        e.Graphics.DrawString(Value, Font, mBrush, new RectangleF(0, 0, Size.Width, Size.Height), mFormat);
      else
        e.Graphics.DrawString(Value, Font, mBrush, new RectangleF(Size.Width/2-Size.Width/2, 0, Size.Width, Size.Height), mFormat);
    }

    string mText;

    StringFormat mFormat;
    SolidBrush mBrush;


  }
}
