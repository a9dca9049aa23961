/*
 * A scrolling text log that draws its own text. AppendText splits incoming characters into
 * completed lines and one pending line, and OnPaint shows the newest lines that fit, with the
 * pending line and a block caret beneath them. Line breaks come only from '\r', and lines longer
 * than 80 characters are wrapped. Entering the control starts a 500 ms blink timer that OnPaint
 * reads, and leaving stops it. Backspace, ResetText, Data, GetText and TextLength all read or
 * change the same two fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace _lanbeTo
{
  public partial class UberTextBox : UserControl
  {
    /// <summary>
    /// Completed lines, up to 500. AppendText trims this list for both '\r' and wrapped lines.
    /// _stringBuilder holds the unfinished last line.
    /// </summary>
    private List<String> mLines = new List<String>();
    private StringBuilder _stringBuilder = new StringBuilder();

    public UberTextBox()
    {
      InitializeComponent();

      // UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint, which clears to
      // white itself, and double buffering draws it off screen first.
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      // Starts the clock AppendText uses to limit how often it repaints.
      mLastInvalidate = (DateTime.Now);

      // The designer also attaches UberTextBox_KeyDown before this handler, so both run on Ctrl+C.
      // This one runs last, leaving Data on the clipboard once a line is completed. Clipboard.SetText
      // refuses empty text.
      KeyDown += delegate(object sender, KeyEventArgs args)
      {
        if ((args.Control == true) && (args.KeyCode == Keys.C) && (Data.Length > 0))
        {
          Clipboard.SetText(Data);
        }
      };
    }

    public String Data
    {
      get
      {
        // Returns only completed lines, each followed by a newline; the pending line is left out.
        var lResult = new StringBuilder();

        foreach (var lLine in mLines)
        {
          lResult.AppendLine(lLine);
        }

        return lResult.ToString();
      }
    }

    public void AppendText(String pText)
    {
      for (var i = 0; i < pText.Length; i++)
      {
        var c = pText[i];

        // '\n' is dropped, so "\r\n" ends one line, and a '\n' on its own does not break the line.
        if (c == '\n')
        {
          continue;
        }
        if (c == '\r')
        {
          mLines.Add(_stringBuilder.ToString());

          // Only the newest 500 lines are kept.
          if (mLines.Count > 500)
          {
            mLines.RemoveAt(0);
          }

          _stringBuilder = new StringBuilder();
          continue;
        }

        _stringBuilder.Append(c);

        // Wraps the pending line once it reaches 81 characters. The first 79 become a completed
        // line and the remaining 2 stay pending.
        if (_stringBuilder.Length > 80)
        {
          var lChars = new Char[79];
          _stringBuilder.CopyTo(0, lChars, 0, 79);

          var lResult = new String(lChars);

          _stringBuilder.Remove(0, 79);

          mLines.Add(lResult);

          if (mLines.Count > 500)
          {
            mLines.RemoveAt(0);
          }
        }
      }

      // Repaints at most once per 50 ms. Text from a call inside that window shows at the next
      // invalidation.
      if (DateTime.Now.Subtract(mLastInvalidate).TotalSeconds > 0.05)
      {
        mLastInvalidate = DateTime.Now;
        Invalidate();
      }
    }

    public Int32 TextLength
    {
      get
      {
        // Counts stored characters only; line breaks are not included.
        var lResult = 0;

        foreach (var lLine in mLines)
        {
          lResult += lLine.Length;
        }

        lResult += _stringBuilder.Length;

        return lResult;
      }
    }

    public String GetText()
    {
      var lResult = new StringBuilder();

      foreach (var lLine in mLines)
      {
        lResult.AppendLine(lLine);
      }

      // Unlike Data, this includes the pending line, with no newline after it.
      lResult.Append(_stringBuilder);

      return lResult.ToString();
    }

    public override void ResetText()
    {
      mLines.Clear();
      _stringBuilder = new StringBuilder();
      Invalidate();
    }

    public void Backspace()
    {
      // When the pending line is empty, the last completed line is pulled back and loses its final
      // character. For example, lines ["abc"] with empty pending text leave pending "ab".
      if (_stringBuilder.Length > 0)
      {
        _stringBuilder.Remove(_stringBuilder.Length - 1, 1);
        Invalidate();
      }
      else if ((_stringBuilder.Length == 0) && (mLines.Count > 0))
      {
        _stringBuilder = new StringBuilder(mLines[mLines.Count - 1]);
        mLines.RemoveAt(mLines.Count - 1);
        if (_stringBuilder.Length > 0)
        {
          _stringBuilder.Remove(_stringBuilder.Length - 1, 1);
        }
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      var lBrush = new SolidBrush(Enabled ? Color.Black : Color.DarkGray);

      g.Clear(Color.White);
      g.TextRenderingHint = Enabled ? System.Drawing.Text.TextRenderingHint.ClearTypeGridFit : System.Drawing.Text.TextRenderingHint.AntiAlias;

      var lStringFormat = new StringFormat();
      lStringFormat.Alignment = StringAlignment.Near;
      lStringFormat.LineAlignment = StringAlignment.Near;

      var lHeight = Size.Height;
      var lYPos = 0.0f;

      // One measured "X" gives the row height, and the caret size is taken from it as well.
      var lSize = g.MeasureString("X", Font, Size.Width, lStringFormat);
      // Visible rows are the rows that fit, minus a sixth of the height in rows. For a height of
      // 185 and rows 16 high, ceil(11.56) = 12 minus ceil(1.93) = 2 gives 10.
      var lVisibleRows = (int)Math.Ceiling(lHeight / lSize.Height);

      var lFixInt = (int)Math.Ceiling(lHeight / 6 / lSize.Height);

      lVisibleRows -= lFixInt;

      var lTotalHeight = 0.0f;

      if (mLines.Count > 0)
      {
        String[] lLinesToDraw;

        // At most the last lVisibleRows lines are drawn.
        if (mLines.Count <= lVisibleRows)
        {
          lLinesToDraw = mLines.ToArray();
        }
        else
        {
          lLinesToDraw = mLines.GetRange(mLines.Count - lVisibleRows, lVisibleRows).ToArray();
        }

        foreach (String lLine in lLinesToDraw)
        {
          g.DrawString(lLine, Font, lBrush, 2f, lYPos);
          lYPos += lSize.Height;
        }
      }

      lTotalHeight = lYPos;
      g.DrawString(_stringBuilder.ToString(), Font, lBrush, 2f, lYPos);

      // The block caret is drawn after the pending line only while the box has focus, is enabled
      // and is in the on phase of the blink.
      if (mDrawCaret && Enabled && mShouldDrawCaret && Focused)
      {
        var lPen = new Pen(lBrush);
        lPen.Color = Color.Black;
        var lCaretString = new StringBuilder();
        var lPendingText = _stringBuilder.ToString();
        var lCount = 0;

        // The caret's x is the width of a run of 'X' as long as the pending text, which matches
        // the text width only in a monospaced font such as the designer's Courier New.
        while (lCount < lPendingText.Length)
        {
          lCaretString.Append("X");
          lCount++;
        }

        var lSizeOfString = e.Graphics.MeasureString(lCaretString.ToString(), Font, Size.Width, lStringFormat);
        var lWidth = lSizeOfString.Width;

        // The caret is half a character wide and two thirds of a row high.
        var lCaretWidth = lSize.Width - lSize.Width / 2f;
        var lCaretHeight = lSize.Height - lSize.Height / 3f;

        g.DrawRectangle(lPen, lWidth + 2.0f, lTotalHeight, lCaretWidth, lCaretHeight);
        g.FillRectangle(lBrush, lWidth + 2.0f, lTotalHeight, lCaretWidth, lCaretHeight);

        lPen.Dispose();
      }

      lBrush.Dispose();
      lStringFormat.Dispose();
    }

    private void DrawCaretTimerTick(object sender, EventArgs e)
    {
      mShouldDrawCaret = !mShouldDrawCaret;
      Invalidate();
    }

    private Boolean mDrawCaret;
    /// <summary>
    /// Starts false, so the caret first appears after the first 500 ms tick.
    /// </summary>
    private Boolean mShouldDrawCaret;
    private Timer mDrawCaretTimer;
    private DateTime mLastInvalidate;

    private void UberTextBox_Enter(object sender, EventArgs e)
    {
      mDrawCaret = true;

      mDrawCaretTimer = new Timer();
      mDrawCaretTimer.Interval = 500;
      mDrawCaretTimer.Tick += DrawCaretTimerTick;
      mDrawCaretTimer.Start();

      Invalidate();
    }

    private void UberTextBox_Leave(object sender, EventArgs e)
    {
      mDrawCaret = false;

      if (mDrawCaretTimer != null)
      {
        mDrawCaretTimer.Stop();
        mDrawCaretTimer.Dispose();
      }

      Invalidate();
    }

    private void UberTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Reads Control from ModifierKeys and copies completed lines plus the pending text, when
      // there is any text at all.
      if (((ModifierKeys & Keys.Control) == Keys.Control) && (e.KeyCode == Keys.C) && (GetText().Length > 0))
      {
        Clipboard.SetText(GetText());
      }
    }
  }
}
