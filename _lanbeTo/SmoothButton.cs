/*
 * Image button that paints one of three pre-scaled bitmaps chosen by its enabled, active and hover
 * state. The constructor keeps the source images, Resize rescales all three to the new size
 * through ImageUtil, and OnPaint draws the copy the state selects, unscaled, at the origin. Mouse
 * enter and leave switch the hover flag and cursor, and Active repaints only when its value
 * changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _cynoza;

namespace _lanbeTo
{
  public partial class SmoothButton : UserControl
  {
    public SmoothButton()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Only this constructor stores source images and turns on user painting. The scaled copies
    /// stay null until Resize runs, so Resize must be called before the first paint.
    /// </summary>
    public SmoothButton( Image pEnabledImage, Image pDisabledImage, Image pMouseOverImage )
    {
      InitializeComponent();

      SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );
      mFileEnabledImage = pEnabledImage;
      mFileDisabledImage = pDisabledImage;
      mFileMouseOverImage = pMouseOverImage;

     MouseEnter += OnMouseEnter;
      MouseLeave += OnMouseLeave;
    }

    public bool Active
    {
      get
      {
        return mActive;
      }
      set
      {
        if( mActive != value )
        {
          mActive = value;
          Invalidate();
        }
      }
    }

    void OnMouseLeave( object sender, EventArgs e )
    {
      Cursor = Cursors.Default;
      mMouseOver = false;
      Invalidate();
    }

    void OnMouseEnter( object sender, EventArgs e )
    {
      Cursor = Cursors.Hand;
      mMouseOver = true;
      Invalidate();
    }

    public void SetToolTip( string pText )
    {
      mToolTip.SetToolTip( this, pText );
    }

    public void Resize( Size pNewSize )
    {
      Size = pNewSize;

      // This is skipped on the first call, when no scaled copies exist yet. After that the three
      // copies are always created together, so checking one of them covers all three.
      if( mEnabledImage != null )
      {
        mEnabledImage.Dispose();
        mDisabledImage.Dispose();
        mMouseOverImage.Dispose();
      }
      // The same mSizePercentage is passed by ref to each call, so ResizeImage can read and update
      // it.
      mEnabledImage = ImageUtil.ResizeImage( mFileEnabledImage, Size, ref mSizePercentage );
      mDisabledImage = ImageUtil.ResizeImage( mFileDisabledImage, Size, ref mSizePercentage );
      mMouseOverImage = ImageUtil.ResizeImage( mFileMouseOverImage, Size, ref mSizePercentage );

      Invalidate();
    }

    protected override void OnPaint( PaintEventArgs e )
    {
      e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

      // Hover only counts while the control is enabled. A disabled control shows the enabled image
      // if Active is set, and the disabled image otherwise.
      if( Enabled )
      {
        if( mMouseOver )
        {
          e.Graphics.DrawImageUnscaled( mMouseOverImage, 0, 0 );
        }
        else if( !mMouseOver && mActive )
        {
          e.Graphics.DrawImageUnscaled( mEnabledImage, 0, 0 );
        }
        else if( !mMouseOver && !mActive )
        {
          e.Graphics.DrawImageUnscaled( mDisabledImage, 0, 0 );
        }
      }
      else
      {
        if( mActive )
        {
          e.Graphics.DrawImageUnscaled( mEnabledImage, 0, 0 );
        }
        else
        {
          e.Graphics.DrawImageUnscaled( mDisabledImage, 0, 0 );
        }
      }
    }

    float mSizePercentage = 1.0f;
    Image mFileEnabledImage;
    Image mFileDisabledImage;
    Image mFileMouseOverImage;
    Image mEnabledImage;
    Image mDisabledImage;
    Image mMouseOverImage;
    bool mMouseOver;
    bool mActive;
  }
}
