/*
 * A numeric entry box that draws its own text, selection and caret, and keeps the edited string
 * apart from a committed double value. Key handling comes from outside through OnKeyDownEvent and
 * OnKeyUpEvent, which change mText, the caret and the selection. The text becomes a value only in
 * UpdateValue, which runs on Return or when the control is left. There it is range-checked,
 * rounded to RoundBy and reported through ValueUpdateEvent or InvalidValueEnteredEvent. Up, Down,
 * plus and minus step the value directly and report it at once, while focus handlers select all
 * text and run a blink timer that OnPaint reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;

using System.Drawing.Drawing2D;

using _123Connection;
using _pelmeRio;

namespace _lanbeTo
{
  public partial class SmoothTextBox : UserControl
  {
    private static Color mBackColorEnabled = Color.White;
    private static Color mBackColorDisabled = Color.Black;

    private static Color mBorderColor = Color.Gray;
    private static Color mBorderColorFocussed = Color.Red;

    /// <summary>
    /// These pens and brushes are static, so every instance shares them; OnPaint sets the two
    /// border pens' widths from its own scale on each paint.
    /// </summary>
    private static SolidBrush mBorderColorBrush = new SolidBrush(mBorderColor);
    private static SolidBrush mBorderColorBrushFocussed = new SolidBrush(mBorderColorFocussed);

    private static Pen mNoBorderPen = new Pen(Brushes.Black);
    private static Pen mBorderPen = new Pen(mBorderColorBrush);
    private static Pen mBorderPenFocussed = new Pen(mBorderColorBrushFocussed);

    private static SolidBrush mBackColorBrushEnabled = new SolidBrush(mBackColorEnabled);
    private static SolidBrush mBackColorBrushDisabled = new SolidBrush(mBackColorDisabled);

    private static SolidBrush mSelectedTextBrush = new SolidBrush(Color.White);
    private static SolidBrush mSelectionBrush = new SolidBrush(Color.SteelBlue);
    private static SolidBrush mEnabledTextBrush = new SolidBrush(Color.Black);
    private static SolidBrush mDisabledTextBrush = new SolidBrush(Color.White);
    private static SolidBrush mUneditableTextBrush = new SolidBrush(Color.DarkGray);
    private static SolidBrush mErrorTextBrush = new SolidBrush(Color.Red);
    private static Pen mCaretPen = new Pen(Brushes.Black, 2.0f);

    private ToolTip mToolTip;
    /// <summary>
    /// Holds the last value that was reported or set. UpdateValue raises ValueUpdateEvent only when
    /// the new value differs from it.
    /// </summary>
    private double mLastValue;
    private Int32 mCaretIndex;
    /// <summary>
    /// mDrawCaret follows focus and mShouldDrawCaret is the blink phase flipped by the timer.
    /// OnPaint draws the caret only when both are set and mFocussed is true.
    /// </summary>
    private Boolean mDrawCaret;
    private Boolean mShouldDrawCaret = true;
    private Boolean mEditable;
    private Timer mDrawCaretTimer;
    private String mText = "";
    private StringFormat mFormat = new StringFormat();
    private double mValue;
    /// <summary>
    /// A start index of -1 means no selection, and the end index is read only when the start is not
    /// -1. Otherwise the pair is an end-exclusive range into mText.
    /// </summary>
    private Int32 mSelectionStartIndex = -1, mSelectionEndIndex = -1;

    public SmoothTextBox()
    {
      InitializeComponent();

      mToolTip = new ToolTip();
      mToolTip.Active = false;

      // The defaults accept whole numbers from 0 to 100 with at most two digits. They are shown
      // with "#", which formats zero as empty text.
      RoundBy = 1;
      MaxDigits = 2;
      MinimumValue = 0;
      MaximumValue = 100;
      DisplayFormat = "#";
      Editable = true;
      IsFloat = false;

      this.ForeColor = Color.White;
      this.BackColor = Color.Black;

      this.EnabledChanged += OnTextBoxEnabledChanged;

      this.Leave += OnTextBoxLeave;
      this.Enter += OnTextBoxEnter;

      this.MouseDown += OnMouseDown;

      this.GotFocus += OnGotFocus;
      this.LostFocus += OnLostFocus;

      // mFormat centers each piece of text in the rectangle that OnPaint gives it.
      mFormat = new StringFormat();
      mFormat.Alignment = StringAlignment.Center;
      mFormat.LineAlignment = StringAlignment.Center;

      mText = "";
    }

    public double Value
    {
      get
      {
        return mValue;
      }
      set
      {
        // Setting mLastValue here keeps this value from being reported, so a later UpdateValue on
        // unchanged text raises no event. The selection is dropped and Refresh repaints at once.
        mLastValue = value;
        mValue = value;
        mText = mValue.ToString(DisplayFormat);
        mSelectionStartIndex = -1;
        Refresh();
      }
    }

    public Int32 MaxDigits { get; set; }
    public double MinimumValue { get; set; }
    public double MaximumValue { get; set; }
    public String DisplayFormat { get; set; }

    /// <summary>
    /// UpdateValue sets this on a rejected entry and clears it on an accepted one. OnPaint draws
    /// the text red while it is set.
    /// </summary>
    private Boolean InvalidValue { get; set; }

    public Boolean Editable
    {
      get { return mEditable; }
      set { mEditable = value; }
    }

    public Boolean IsFloat { get; set; }
    public double RoundBy { get; set; }

    public void OnKeyUpEvent(KeyEventArgs e)
    {
      // mShiftPressed is set by OnKeyDownEvent and stays set only while Shift is the sole
      // modifier.
      if (e.Modifiers != Keys.Shift)
      {
        mShiftPressed = false;
      }
    }

    private void UpdateValue()
    {
      if (Editable)
      {
        float lNewValue = 0;

        // With a negative minimum, a lone '-' is the start of a number. It is left as typed, with
        // no value change, error or event.
        if (MinimumValue < 0 && mText.Length == 1)
        {
          if (mText[0] == '-')
          {
            return;
          }
        }

        // float.TryParse uses the current culture. Text it cannot read, such as a lone minus with a
        // minimum of 0, is NaN, which fails the range check below.
        if (mText.Length > 0 && !float.TryParse(mText, out lNewValue))
        {
          lNewValue = float.NaN;
        }

        // NaN fails both comparisons, so text that cannot be parsed is rejected. Empty text keeps
        // lNewValue at 0 and is accepted when 0 is in range.
        Boolean lValueOk = lNewValue >= MinimumValue && lNewValue <= MaximumValue;

        // A rejected entry keeps the typed text and the previous mValue; only the red state
        // changes and the event is raised.
        if (lValueOk == false)
        {
          InvalidValue = true;
          OnInvalidValueEntered(lNewValue);
          Invalidate();
          return;
        }

        InvalidValue = false;

        mValue = lNewValue;

        // Snaps the value to the nearest multiple of RoundBy, and Math.Round sends halves to the
        // even neighbour. With RoundBy 0.5 and text 2.3, 2.3 / 0.5 = 4.6 rounds to 5, giving 2.5.
        // With RoundBy 1, 2.5 becomes 2.
        mValue = Math.Round(mValue / RoundBy);
        mValue = mValue * RoundBy;
        mText = mValue.ToString(DisplayFormat);

        // The value is parsed again from the formatted text so that mValue equals exactly what is
        // displayed, including any digits DisplayFormat drops. Empty text, as "#" shows zero, is 0.
        mValue = mText.Length > 0 ? float.Parse(mText) : 0;

        // After a commit the caret sits at the end with nothing selected.
        mCaretIndex = mText.Length;
        mSelectionStartIndex = -1;

        // The change test and the event both use the rounded value, at the float precision it is
        // parsed with.
        if ((float)mLastValue != (float)mValue)
        {
          mLastValue = mValue;
          OnValueUpdateEvent(mValue);
        }

        Invalidate();
      }
    }

    public void OnKeyDownEvent(KeyEventArgs e, Boolean pShiftPressed)
    {
      // When the box is not editable, every key is marked handled and does nothing.
      if (!Editable)
      {
        e.Handled = true;
        return;
      }

      try
      {

        // With a selection, Delete and Back both remove exactly the selected range. Otherwise Back
        // removes the character before the caret and Delete the one after it, and the caret is
        // then kept within 0 to mText.Length.
        if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
        {
          if (mSelectionStartIndex != -1)
          {
            mText = mText.Remove(mSelectionStartIndex, mSelectionEndIndex - mSelectionStartIndex);
            mCaretIndex = mSelectionStartIndex;
            mSelectionStartIndex = -1;
          }
          else
          {
            if (mText.Length > 0)
            {
              if (e.KeyCode == Keys.Back && mCaretIndex > 0)
              {
                mText = mText.Remove(mCaretIndex - 1, 1);
                mCaretIndex--;
              }

              if (e.KeyCode == Keys.Delete && mCaretIndex < mText.Length)
              {
                mText = mText.Remove(mCaretIndex, 1);
              }

              if (mCaretIndex > mText.Length)
              {
                mCaretIndex = mText.Length;
              }

              if (mCaretIndex < 0)
              {
                mCaretIndex = 0;
              }
            }
          }

          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Escape)
        {
          // SelectNone also moves the caret to the end of the text.
          SelectNone();
          Invalidate();
          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Home)
        {
          mSelectionStartIndex = -1;
          mCaretIndex = 0;
          Invalidate();
          e.Handled = true;
        }
        else if (e.Modifiers == Keys.Shift)
        {
          // This test comes after Delete, Back, Escape and Home. Any later key pressed with Shift
          // as the only modifier just sets the flag and is not otherwise handled.
          mShiftPressed = true;
        }
        else if (e.KeyCode == Keys.End)
        {
          mSelectionStartIndex = -1;
          mCaretIndex = mText.Length;
          Invalidate();
          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Left)
        {
          // Left always drops the selection, even when the caret is already at the start.
          mSelectionStartIndex = -1;

          if (mCaretIndex > 0)
          {
            mCaretIndex--;
            Invalidate();
          }

          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Right)
        {
          // While mShiftPressed is still set, Right selects the one character after the caret, if
          // there is one, instead of moving it.
          if (mShiftPressed && mCaretIndex < mText.Length)
          {
            mSelectionStartIndex = mCaretIndex;
            mSelectionEndIndex = mSelectionStartIndex + 1;
          }
          else
          {
            mSelectionStartIndex = -1;
            if (mCaretIndex < mText.Length)
            {
              mCaretIndex++;
              Invalidate();
            }
          }

          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Oemplus || e.KeyCode == Keys.Add)
        {
          // Steps from the committed mValue by one RoundBy and replaces the typed text. For
          // example, value 5 with RoundBy 1 becomes 6 if MaximumValue allows it; at the maximum
          // nothing changes. The sum is cast to float, and mLastValue is updated so UpdateValue
          // does not report the same value again.
          SelectNone();

          float lNewValue = (float)(mValue + (RoundBy * 1));

          if (lNewValue <= MaximumValue)
          {
            mValue = lNewValue;
            mText = mValue.ToString(DisplayFormat);
            mLastValue = mValue;

            mCaretIndex = mText.Length;

            // SelectNone has already invalidated the control, so Update paints the new text now
            // instead of later.
            Update();

            OnValueUpdateEvent(mValue);
          }

          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Subtract)
        {
          // Mirrors the step up, bounded by MinimumValue. Only Keys.Subtract steps down, because
          // OemMinus types a minus sign.
          SelectNone();

          var lNewValue = (float)(mValue - (RoundBy * 1));

          if (lNewValue >= MinimumValue)
          {
            mValue = lNewValue;
            mText = mValue.ToString(DisplayFormat);
            mLastValue = mValue;

            mCaretIndex = mText.Length;

            Update();

            OnValueUpdateEvent(mValue);
          }

          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Return)
        {
          // Return commits the typed text the same way leaving the control does.
          UpdateValue();

          e.Handled = true;
        }
        else if (e.KeyCode == Keys.OemMinus)
        {

          // A minus can only start the text. It replaces the whole text when all of it is
          // selected, or it is typed into empty text; in any other state the key does nothing.
          String lMinusString = "-";

          if (mSelectionStartIndex == 0 && mSelectionEndIndex == mText.Length)
          {
            var lStringToReplace = mText.Substring(mSelectionStartIndex, mSelectionEndIndex);
            mText = mText.Replace(lStringToReplace, lMinusString);
            mCaretIndex = mText.Length;
            mSelectionStartIndex = -1;
          }
          else if (mText.Length == 0)
          {
            mText += lMinusString;
            mCaretIndex++;
          }

        }
        else if ((e.KeyCode == Keys.Oemcomma || e.KeyCode == Keys.OemPeriod || e.KeyCode == Keys.Decimal) && IsFloat)
        {
          // Comma, period and keypad decimal all insert the current culture's separator, which is
          // what float.TryParse in UpdateValue reads. The separator is refused in empty text or
          // when one is already there. It replaces a selection that starts after the first
          // character; otherwise it is appended at the end, not at the caret.
          if (mText.Length > 0)
          {
            String lDecimalSeperatorString = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (!mText.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
              if (mSelectionStartIndex != -1 && mSelectionStartIndex > 0)
              {
                mText = mText.Remove(mSelectionStartIndex, mSelectionEndIndex - mSelectionStartIndex).Insert(mSelectionStartIndex, lDecimalSeperatorString);
                mCaretIndex = mText.Length;
                mSelectionStartIndex = -1;
              }
              else
              {
                mText += lDecimalSeperatorString;
                mCaretIndex++;
              }
            }
          }
        }
        else
        {
          e.Handled = true;

          // KeyState.ToChar maps the key to a character, and keys that come back as NOT_A_DIGIT
          // are ignored.
          char lChar = KeyState.ToChar(e);

          if (lChar != KeyState.NOT_A_DIGIT)
          {
            // MaxDigits caps the length of typed text, and that length also counts any minus or
            // separator. With MaxDigits 2 and text "42", another digit is dropped. With a
            // selection, the character replaces the selection whatever the length.
            if ((char.IsDigit(lChar) && mText.Length < MaxDigits) || mSelectionStartIndex != -1)
            {
              if (mSelectionStartIndex != -1)
              {
                mText = mText.Remove(mSelectionStartIndex, mSelectionEndIndex - mSelectionStartIndex).Insert(mSelectionStartIndex, lChar.ToString());
                mCaretIndex = mText.Length;
                mSelectionStartIndex = -1;
              }
              else
              {
                mText = mText.Insert(mCaretIndex, lChar.ToString());
                mCaretIndex++;
              }
            }

            Invalidate();
          }
        }
      }
      catch (Exception)
      {
      }
    }

    private void OnTextBoxEnabledChanged(Object pSender, EventArgs pE)
    {
      // BackColor is what the base control fills behind OnPaint. The text brushes are static and
      // do not read ForeColor.
      if (this.Enabled)
      {
        this.ForeColor = Color.Black;
        this.BackColor = Color.White;
      }
      else
      {
        this.ForeColor = Color.White;
        this.BackColor = Color.Black;
      }
    }

    private void OnMouseDown(Object pSender, MouseEventArgs pE)
    {
      // A click runs the same code as gaining focus, so every click selects all of the text again.
      OnGotFocus(null, null);
    }

    public void OnLostFocus(Object sender, EventArgs e)
    {
      mDrawCaret = false;
      mFocussed = false;
      SelectNone();
      Invalidate();
    }

    private Boolean mShiftPressed = false;
    private Boolean mFocussed = false;

    private void OnGotFocus(Object sender, EventArgs e)
    {
      mFocussed = true;

      if (Editable)
      {
        mDrawCaret = true;

        SelectAll();
      }

      Invalidate();
    }

    private void OnTextBoxEnter(Object pSender, EventArgs pE)
    {
      if (Editable)
      {
        // Enter and GotFocus both select all, so either one leaves the whole text selected with
        // the caret at the end.
        SelectAll();

        mDrawCaret = true;

        // A new timer starts on each Enter and is stopped at Leave. Each 500 ms tick flips the
        // blink phase.
        mDrawCaretTimer = new Timer();
        mDrawCaretTimer.Interval = 500;
        mDrawCaretTimer.Tick += DrawCaretTimerTick;
        mDrawCaretTimer.Start();
      }

      Invalidate();
    }

    private void OnTextBoxLeave(Object pSender, EventArgs pE)
    {
      mDrawCaret = false;

      if (mDrawCaretTimer != null)
      {
        mDrawCaretTimer.Stop();
        mDrawCaretTimer.Dispose();
      }

      // Leaving the control commits the typed text, just as Return does.
      UpdateValue();

      Invalidate();
    }

    private void SelectAll()
    {
      // With empty text nothing is selected and the caret stays where it is.
      if (mText.Length > 0)
      {
        mSelectionStartIndex = 0;
        mSelectionEndIndex = mText.Length;
        mCaretIndex = mText.Length;

        Invalidate();
      }
    }

    private void SelectNone()
    {
      mSelectionStartIndex = -1;
      mCaretIndex = mText.Length;

      Invalidate();
    }

    private PaintEventArgs paintE;

    protected override void OnPaint(PaintEventArgs e)
    {
      paintE = e;

      Graphics g = e.Graphics;

      e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
      e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
      e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;

      // The border is 2 * scale wide and uses the focused pen while the box has focus. A disabled
      // box is instead cleared to black with no border.
      if (Enabled == true)
      {
        mBorderPen.Width = 2f * mSizePercentage;
        mBorderPenFocussed.Width = 2f * mSizePercentage;

        if (mFocussed == true)
        {
          g.DrawRectangle(mBorderPenFocussed, 1 * mSizePercentage, 1 * mSizePercentage, Width - 2 * mSizePercentage, Height - 2 * mSizePercentage);
        }
        else
        {
          g.DrawRectangle(mBorderPen, 1 * mSizePercentage, 1 * mSizePercentage, Width - 2 * mSizePercentage, Height - 2 * mSizePercentage);
        }
      }
      else
      {
        g.Clear(mBackColorDisabled);
      }

      SizeF lStringPosition = new SizeF(0, 0);
      SizeF lCompleteStringSize = e.Graphics.MeasureString(mText, Font);
      SizeF lSelectionStringSize = new SizeF(0, 0);
      String lSelectionString = "";
      String lRestString = mText;

      // A focused selection splits the text into prefix, highlighted selection and rest, drawn
      // side by side from x = 2 * scale. Each piece gets a rectangle as wide as its measured
      // width, and mFormat centers it there, so the pieces line up like the whole string.
      if (mSelectionStartIndex != -1 && mFocussed)
      {
        var lSelection = mText.Substring(mSelectionStartIndex, mSelectionEndIndex - mSelectionStartIndex);
        var lString1 = mText.Substring(0, mSelectionStartIndex);
        var lString2 = mText.Substring(mSelectionEndIndex, mText.Length - mSelectionEndIndex);

        var lStringSize1 = e.Graphics.MeasureString(lString1, Font);

        lSelectionStringSize = e.Graphics.MeasureString(lSelection, Font);

        g.FillRectangle(mSelectionBrush, lStringSize1.Width + (2f * mSizePercentage), 2f * mSizePercentage, lSelectionStringSize.Width - (1f * mSizePercentage), Height - 4f * mSizePercentage);
        g.DrawString(lSelection, Font, mSelectedTextBrush, new RectangleF(2f * mSizePercentage + lStringSize1.Width, -2f * mSizePercentage, lSelectionStringSize.Width, lSelectionStringSize.Height + 8f * mSizePercentage), mFormat);

        lStringPosition = e.Graphics.MeasureString(lString1, Font);
        lSelectionString = lSelection;
        lRestString = lString2;
      }

      // Brush precedence: disabled text is white, enabled text is black, text that is not editable
      // is gray, and an invalid entry is red, which overrides gray.
      var lBrushToUse = Enabled ? mEnabledTextBrush : mDisabledTextBrush;

      if (Enabled && !Editable)
      {
        lBrushToUse = mUneditableTextBrush;
      }

      if (Enabled && InvalidValue)
      {
        lBrushToUse = mErrorTextBrush;
      }

      if (mSelectionStartIndex > 0)
      {
        g.DrawString(mText.Substring(0, mSelectionStartIndex), Font, lBrushToUse, new RectangleF(2f * mSizePercentage, -2f * mSizePercentage, lStringPosition.Width, lStringPosition.Height + 8f * mSizePercentage), mFormat);
      }

      // Without a selection lRestString is all of mText and both offsets are 0, so the whole text
      // is drawn from x = 2 * scale.
      g.DrawString(lRestString, Font, lBrushToUse, new RectangleF(2f * mSizePercentage + lStringPosition.Width + lSelectionStringSize.Width, -2f * mSizePercentage, e.Graphics.MeasureString(lRestString, Font).Width, lCompleteStringSize.Height + 8f * mSizePercentage), mFormat);

      if (mDrawCaret && mShouldDrawCaret && mFocussed)
      {
        // The caret's x is the measured width of the text before the caret index. With nothing
        // before the caret, it sits at 2 * scale.
        var lCaretString = mText;

        if (mCaretIndex < mText.Length)
        {
          lCaretString = mText.Remove(mCaretIndex);
        }

        SizeF lSizeOfString = e.Graphics.MeasureString(lCaretString, Font);

        float lCaretPos = lSizeOfString.Width;
        if (lCaretString.Length == 0)
        {
          lCaretPos = 2f * mSizePercentage;
        }

        g.DrawLine(mCaretPen, lCaretPos, 2f * mSizePercentage, lCaretPos, Height - 2f * mSizePercentage);
      }
    }

    private Single mSizePercentage = 1f;

    public void Resize(Single pSizePercentage)
    {
      // Scales a 40 x 17 base size and a bold 8.25 pt Tahoma font together. For example, 1.5 gives
      // 60 x 25 and 12.375 pt. mSizePercentage then scales every offset OnPaint draws.
      Size = new Size((int)(40f * pSizePercentage), (int)(17f * pSizePercentage));
      Font = new Font("Tahoma", 8.25f * pSizePercentage, FontStyle.Bold);

      mSizePercentage = pSizePercentage;

      Invalidate();
    }

    public delegate void ValueUpdate(SmoothTextBox pSmoothTextBox, Double pNewValue);

    public event ValueUpdate ValueUpdateEvent;

    public delegate void InvalidValueEntered(SmoothTextBox pSmoothTextBox, Double pNewValue);

    /// <summary>
    /// Carries the raw out-of-range number before any rounding, or NaN for text that is no number.
    /// </summary>
    public event InvalidValueEntered InvalidValueEnteredEvent;

    /// <summary>
    /// Each event is raised only when it has subscribers, and the box itself is passed as the
    /// sender.
    /// </summary>
    protected void OnValueUpdateEvent(Double pNewValue)
    {
      if (ValueUpdateEvent != null)
      {
        ValueUpdateEvent(this, pNewValue);
      }
    }

    protected void OnInvalidValueEntered(Double pNewValue)
    {
      if (InvalidValueEnteredEvent != null)
      {
        InvalidValueEnteredEvent(this, pNewValue);
      }
    }

    /// <summary>
    /// Flips the blink phase, and OnPaint shows the caret only while it is set.
    /// </summary>
    private void DrawCaretTimerTick(Object pSender, EventArgs pE)
    {
      mShouldDrawCaret = !mShouldDrawCaret;
      Invalidate();
    }
  }
}
