using System;
using System.Drawing;
using System.Windows.Forms;

namespace _lanbeTo
{
  /// <summary>
  /// Close button of the main window, drawn as a cross in the fore colour. With ShowWhenMouseOver
  /// set it shows only while the mouse is over it; otherwise it shows nothing but its back colour.
  /// </summary>
  public partial class CloseButton2 : UserControl
  {
    public CloseButton2()
    {
      InitializeComponent();
      SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );
    }

    /// <summary>
    /// The main window sets this in fullscreen and acts on Click only then.
    /// </summary>
    public bool ShowWhenMouseOver
    {
      get
      {
        return mShowWhenMouseOver;
      }
      set
      {
        mShowWhenMouseOver = value;
        Invalidate();
      }
    }

    private void OnMouseEnter( object pSender, EventArgs pE )
    {
      mMouseOver = true;
      if( mShowWhenMouseOver )
      {
        Cursor = Cursors.Hand;
      }
      Invalidate();
    }

    private void OnMouseLeave( object pSender, EventArgs pE )
    {
      mMouseOver = false;
      Cursor = Cursors.Default;
      Invalidate();
    }

    protected override void OnPaint( PaintEventArgs pE )
    {
      pE.Graphics.Clear( BackColor );
      if( mShowWhenMouseOver && mMouseOver )
      {
        pE.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // The cross keeps a margin of a quarter of the smaller side, e.g. 14 pixels at 60 by 58.
        int lMargin = Math.Min( Width, Height )/4;
        using( Pen lPen = new Pen( ForeColor, lMargin/3f ) )
        {
          pE.Graphics.DrawLine( lPen, lMargin, lMargin, Width - lMargin, Height - lMargin );
          pE.Graphics.DrawLine( lPen, Width - lMargin, lMargin, lMargin, Height - lMargin );
        }
      }
    }

    bool mShowWhenMouseOver;
    bool mMouseOver;
  }
}
