/*
 * Tab strip drawn as one image per selected tab, where each image shows the whole strip. Init
 * supplies the source images, and Resize scales them and takes the tab width from the first
 * image's width divided by the tab count. A click maps its X position to a tab, stores it,
 * repaints and raises TabSelectedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _cynoza;

namespace _lanbeTo
{
  public partial class SmoothTabButton : UserControl
  {
    public SmoothTabButton()
    {
      InitializeComponent();
      SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );
      MouseClick += OnMouseClick;
    }

    public int SelectedTabIndex
    {
      get
      {
        return mSelectedTabIndex;
      }
      // Setting this neither repaints nor raises the event, and the value is not range-checked,
      // yet OnPaint uses it to index the image list.
      set
      {
        mSelectedTabIndex = value;
      }
    }

    public void Init( List<Image> pTabImages )
    {
      // This only stores the list; nothing is scaled or drawn until Resize runs.
      mFileTabImages = pTabImages;
    }

    private void OnMouseClick( object pSender, MouseEventArgs pE )
    {
      int tabID = (int)( pE.X/mTabWidth );

      // The event fires only on a change; clicking the current tab, or right of the strip's image
      // where the control is wider than it, does nothing.
      if( tabID != SelectedTabIndex && tabID < mTabImages.Count )
      {
        SelectedTabIndex = tabID;
        Invalidate();
        InvokeTabSelectedEvent( SelectedTabIndex );
      }
    }

    public void Resize( Size pNewSize )
    {
      Size = pNewSize;

      foreach( Image image in mTabImages )
      {
        image.Dispose();
      }
      mTabImages.Clear();
      foreach( Image image in mFileTabImages )
      {
        mTabImages.Add( ImageUtil.ResizeImage( image, Size, ref mSizePercentage ) );
      }
      // Resize needs at least one source image. With three tabs and a scaled width of 300, each
      // tab is 100 wide, so a click at X = 250 selects tab 2.
      mTabWidth = mTabImages[0].Width/(float)mTabImages.Count;

      Invalidate();
    }

    protected override void OnPaint( PaintEventArgs pE )
    {
      pE.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      pE.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

      // Before the first Resize the list is empty, so nothing is drawn.
      if( mTabImages.Count > 0 )
      {
        pE.Graphics.DrawImageUnscaled( mTabImages[SelectedTabIndex], 0, 0 );
      }
    }

    private void SmoothTabButton_MouseEnter( object pSender, EventArgs pE )
    {
      Cursor = Cursors.Hand;
    }

    private void SmoothTabButton_MouseLeave( object pSender, EventArgs pE )
    {
      Cursor = Cursors.Default;
    }

    public delegate void TabSelected( int pID );

    public event TabSelected TabSelectedEvent;

    private void InvokeTabSelectedEvent( int pID )
    {
      if( TabSelectedEvent != null )
      {
        TabSelectedEvent( pID );
      }
    }

    List<Image> mFileTabImages = new List<Image>();
    private List<Image> mTabImages = new List<Image>();
    private float mTabWidth;
    private int mSelectedTabIndex;
    private float mSizePercentage = 1.0f;
  }
}
