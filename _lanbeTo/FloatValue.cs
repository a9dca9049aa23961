/*
 * Drives a round needle gauge from hexadecimal readings. DataUpdate parses a reading, and
 * SetRawInputValue maps it linearly onto the value range. ProcessDataUpdate then either starts an
 * Animator on the first reading or passes the reading to SetInputValue. SetInputValue smooths the
 * input, derives the display fraction and raises the value event when the truncated value changes.
 * Paint uses that fraction and value to draw a clipped background, an optional three-digit
 * readout, two optional red marker dots and the rotated needle. Resize rebuilds the scaled images
 * from the images kept at construction, and the constructor calls it so Paint has images to draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using _cynoza;
using System.Timers;

namespace _lanbeTo
{
    public class FloatValue : ModelValue
    {
        /// <summary>
        /// Fraction of the input range reached by CurrentInputValue: 0 at MinInputValue and 1 at
        /// MaxInputValue. SetInputValue writes it and Paint reads it to set the needle angle.
        /// </summary>
        float mDisplayFraction;
        float mPreviousValue;
        /// <summary>
        /// True until the first reading that differs from the current input, and set again by
        /// ResetToDefault, so that reading is animated from DefaultValue instead of smoothed.
        /// </summary>
        bool mIsFirstValue = true;

        /// <summary>
        /// The mFile images are the ones passed in; the unprefixed ones are scaled copies that
        /// Resize and InitAlternateBackground rebuild from them.
        /// </summary>
        Image mFileBackgroundImage;
        Image mFileAlternateBackgroundImage;
        Image mAlternateBackgroundImage;
        Image mBackgroundImage;
        Image mFileNeedleImage;
        Image mNeedleImage;
        Animator mAnimator;
        /// <summary>
        /// True between the animator's begin and end events; while it is set, ProcessDataUpdate
        /// drops readings and SetInputValue skips smoothing.
        /// </summary>
        bool mIsAnimating;
        bool mHasAlternateBackground;
        Dictionary < int, Image>  mFileDigitImages;
        Dictionary<int, Image> mDigitImages;
        Image mFileDotImage;
        Image mDotImage;

        /// <summary>
        /// Brush over the scaled background image; once it exists, Resize knows earlier scaled
        /// images exist and disposes them.
        /// </summary>
        TextureBrush mBackgroundBrush;

        public FloatValue(int pKey, string pName, Point pLocation, Size pSize,
            float pMinValue, float pMaxValue,
            float pMinInputValue, float pMaxInputValue, float pDefaultValue,
            Image pBackgroundImage, Image pNeedleImage, bool pHasAlternateBackground,
            List<Image> pNumberImages, Image pDotImage) : base ( pKey, pName, pLocation, pSize, pDefaultValue)
        {
            DrawDigits = false;
            MaxRPMDot = 0;
            MinRPMDot = 0;
            DrawRPMDots = false;
            UseCustomDigitValue = false;
            CustomDigitValue = 0;
            ShowAlternateBackground = false;
            DigitMultiplier = 5;
            MinValue = pMinValue;
            MaxValue = pMaxValue;
            MinInputValue = pMinInputValue;
            MaxInputValue = pMaxInputValue;
            mFileBackgroundImage = pBackgroundImage;
            mFileNeedleImage = pNeedleImage;
            mHasAlternateBackground = pHasAlternateBackground;

            // Digits are set up only when both the digit list and the dot image are given; the
            // list is read at indices 0 to 9, so it needs at least ten entries, and digit n maps
            // to entry n.
            if ((pNumberImages != null) && (pDotImage != null))
            {
                DrawDigits = true;
                mFileDotImage = pDotImage;
                mFileDigitImages = new Dictionary<int, Image>();
                mDigitImages = new Dictionary<int, Image>();
                mFileDigitImages.Add(0, pNumberImages[0]);
                mFileDigitImages.Add(1, pNumberImages[1]);
                mFileDigitImages.Add(2, pNumberImages[2]);
                mFileDigitImages.Add(3, pNumberImages[3]);
                mFileDigitImages.Add(4, pNumberImages[4]);
                mFileDigitImages.Add(5, pNumberImages[5]);
                mFileDigitImages.Add(6, pNumberImages[6]);
                mFileDigitImages.Add(7, pNumberImages[7]);
                mFileDigitImages.Add(8, pNumberImages[8]);
                mFileDigitImages.Add(9, pNumberImages[9]);
            }

            // The animator gets this gauge and the name of SetInputValue, with both end points at
            // DefaultValue; ProcessDataUpdate and ResetToDefault set the end points before each
            // Start.
            mAnimator = new Animator(this, "SetInputValue", DefaultValue, DefaultValue, 800, 0, 0);
            mAnimator.beginEvent += new Animator.begin(BeginEvent);
            mAnimator.endEvent += new Animator.end(EndEvent);

            // Builds the scaled images for the initial size, which needs the background and needle
            // images to be non-null.
            Resize(pSize);
        }


        public bool HasAlternateBackground
        {
            get
            {
                return mHasAlternateBackground;
            }
        }
        public bool ShowAlternateBackground { get; set; }
        /// <summary>
        /// Scales the alternate background to the current Size; after this, Resize keeps it in step
        /// with later sizes, and Paint draws it whenever ShowAlternateBackground is true.
        /// </summary>
        public void InitAlternateBackground(Image pBackgroundImage)
        {
            mFileAlternateBackgroundImage = pBackgroundImage;
            mAlternateBackgroundImage = ImageUtil.ResizeImage(mFileAlternateBackgroundImage, Size, ref mSizePercentage);
        }

        /// <summary>
        /// Factor applied to CurrentValue before Paint formats it as three digits; the constructor
        /// sets it to 5.
        /// </summary>
        public float DigitMultiplier { get; set; }

        /// <summary>
        /// When UseCustomDigitValue is set, Paint shows CustomDigitValue times 10 instead, at a
        /// slightly different digit position.
        /// </summary>
        public double CustomDigitValue { get; set; }
        public bool UseCustomDigitValue { get; set; }
        public bool DrawRPMDots { get; set; }
        /// <summary>
        /// Values on a 0–8000 scale that Paint maps to the angles of the two red dots.
        /// </summary>
        public float MinRPMDot { get; set; }
        public float MaxRPMDot { get; set;  }

        public bool DrawDigits { get; set; }

        public override void Resize(Size pNewSize)
        {
            Size = pNewSize;


            // The images and brush of the previous size are released before they are replaced.
            if (mBackgroundBrush != null)
            {
                mBackgroundBrush.Dispose();
                mBackgroundImage.Dispose();
                mNeedleImage.Dispose();
            }

            // The scale is passed by ref, so this resize may update it; the needle, digit and dot
            // sizes below use the scale as it stands afterwards.
            mBackgroundImage = ImageUtil.ResizeImage(mFileBackgroundImage, Size, ref mSizePercentage);
            mBackgroundBrush = new TextureBrush(mBackgroundImage);

            // Only an alternate background already set by InitAlternateBackground is rebuilt, and
            // its old scaled copy is disposed first.
            if (mHasAlternateBackground && mAlternateBackgroundImage != null)
            {
                mAlternateBackgroundImage.Dispose();
                mAlternateBackgroundImage = ImageUtil.ResizeImage(mFileAlternateBackgroundImage, Size, ref mSizePercentage);
            }

            // The needle keeps its file proportions, both sides multiplied by the scale; e.g. a
            // 20×200 image at 0.5 becomes 10×100.
            int lWidth = (int)(mFileNeedleImage.Size.Width * SizePercentage);
            int lHeight = (int)(mFileNeedleImage.Size.Height * SizePercentage);
            mNeedleImage = ImageUtil.ResizeImage(mFileNeedleImage, new Size(lWidth, lHeight), ref mSizePercentage);

            if (mFileDigitImages != null)   // not mDigitImages
            {

                // Every digit is sized from digit 0's file image, so all cells share one width,
                // which Paint uses to step from one digit to the next.
                int digitWidth = (int)(mFileDigitImages[0].Size.Width * SizePercentage);
                int digitHeight = (int)(mFileDigitImages[0].Size.Height * SizePercentage);
                Size lDigitSize = new Size(digitWidth, digitHeight);

                foreach (KeyValuePair<int, Image> pair in mFileDigitImages)
                {
                    Image lDigitImage = ImageUtil.ResizeImage(pair.Value, lDigitSize, ref mSizePercentage);
                    // The first call fills the dictionary; later calls dispose the previous scaled
                    // digit and replace it under the same key.
                    if (!mDigitImages.ContainsKey(pair.Key))
                    {
                        mDigitImages.Add(pair.Key, lDigitImage);
                    }
                    else
                    {
                        mDigitImages[pair.Key].Dispose();
                        mDigitImages[pair.Key] = lDigitImage;
                    }
                }

                if (mDotImage != null)
                    mDotImage.Dispose();
                mDotImage = ImageUtil.ResizeImage(mFileDotImage, lDigitSize, ref mSizePercentage);
            }
        }


        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float MinInputValue { get; set; }
        public float MaxInputValue { get; set; }



        public override void DataUpdate(string pData)
        {
            // The reading is hexadecimal text, e.g. "1F" gives 31; eight-digit values from
            // 80000000 up parse as negative, and empty or non-hex text throws.
            float lInputValue = (float)int.Parse(pData, System.Globalization.NumberStyles.HexNumber);  // don't use this for analog ctrl

            // The raw value is the reading mapped onto the value range, without smoothing.
            SetRawInputValue(lInputValue);
            // Unlike the raw value, the displayed value goes through the animation and smoothing
            // path.
            ProcessDataUpdate(lInputValue);
        }


        public override void ProcessDataUpdate(float pInputValue)
        {
            // A reading equal to CurrentInputValue, or any reading that arrives during an
            // animation, is dropped. After smoothing, CurrentInputValue rarely equals the latest
            // reading, so repeating the same reading keeps moving the value towards it.
            if (pInputValue != CurrentInputValue && !mIsAnimating)
            {
                if (mIsFirstValue)
                {
                    // animate from the default in any case
                    mAnimator.FromValue = DefaultValue;
                    mAnimator.ToValue = pInputValue;
                    mAnimator.Start();
                    mIsFirstValue = false;
                }
                else
                {
                    // not animated - reality
                    SetInputValue(pInputValue);
                }
            }
        }

        public override void SetRawInputValue(float pInputValue)
        {
            // Linear map from the input range onto MinValue plus the absolute span; e.g. inputs
            // 0–255 and values 0–100 turn 128 into 50.196…, which is truncated to 50.19.
            CurrentRawValue = MinValue + (pInputValue - MinInputValue) / (MaxInputValue - MinInputValue) * Math.Abs(MaxValue - MinValue);
            CurrentRawValue = Truncate(CurrentRawValue, 2);
        }

        // set input value feeds the Animation
        public override void SetInputValue(float pInputValue)
        {
            // The value from before this call is kept so the smoothing formula below can blend
            // from it.
            mPreviousValue = CurrentInputValue;
            const float lDivider = 10;
            const float lRemainder = 1;
            // During an animation the animator's steps are applied exactly as they arrive, so the
            // animation alone sets the motion.
            if (mIsAnimating)
            {
                CurrentInputValue = pInputValue;
            }
            else
            {
                // Each call moves one tenth of the remaining distance to the reading; e.g. from 0
                // towards 100 the successive values are 10, 19, 27.1.
                CurrentInputValue = (mPreviousValue * (lDivider - lRemainder) + (pInputValue * lRemainder)) / lDivider;
            }

            // Inputs outside the input range give a fraction below 0 or above 1, which Paint turns
            // into a needle angle outside 0–270 degrees.
            mDisplayFraction = (CurrentInputValue - MinInputValue) / (MaxInputValue - MinInputValue);
            CurrentValue = MinValue + mDisplayFraction * Math.Abs(MaxValue - MinValue);
            // With two decimals kept, smoothing steps smaller than 0.01 often leave the value, and
            // so the event, unchanged.
            CurrentValue = Truncate(CurrentValue, 2);

            if (CurrentValue != LastValue)
            {
                LastValue = CurrentValue;
                // The event fires only when the truncated value differs from the last one
                // reported.
                OnValueUpdateEvent(Key, CurrentValue);
            }
        }

        // truncate doesn't work with float
        private static float Truncate(float pValue, int pDigits)
        {
            // Scales up, cuts toward zero and scales back in double; e.g. 12.3456 with 2 digits
            // gives 1234.56, then 1234, then 12.34, and -1.239 gives -1.23.
            double lMultiplier = Math.Pow(10, pDigits);
            return (float)(Math.Truncate(lMultiplier * pValue) / lMultiplier);
        }


        #region Animation

        public override void ResetToDefault()
        {
            // The next reading after a reset is animated from DefaultValue again, even when this
            // call starts no animation because the value already equals the default or an
            // animation is running.
            mIsFirstValue = true;
            if (CurrentInputValue != DefaultValue && !mIsAnimating)
            {
                mAnimator.FromValue = CurrentInputValue;
                mAnimator.ToValue = DefaultValue;
                mAnimator.Start();
            }
        }

        // events from animator instance
        private void BeginEvent()
        {
            mIsAnimating = true;
        }

        private void EndEvent()
        {
            mIsAnimating = false;
        }
        #endregion

        public override void Paint(Graphics g)
        {
            // move origin to meter coordinates
            Matrix lLCDTransform = new Matrix();
            lLCDTransform.Translate(Location.X, Location.Y);
            g.Transform = lLCDTransform;

            if (mDrawPicture)
            {
                // Centre of the gauge in local coordinates: the pivot for the needle and the
                // marker dots, and the reference point for the digit position.
                Point lCenter = new Point(Size.Width / 2, Size.Height / 2);


                GraphicsPath lBackgroundPath = new GraphicsPath();
                // Drawing is clipped to the ellipse inscribed in the scaled background, so the
                // image corners outside the round face are not drawn.
                lBackgroundPath.AddEllipse(0, 0, mBackgroundImage.Width, mBackgroundImage.Height);

                Region lBackgroundRegion = new Region(lBackgroundPath);

                g.SetClip(lBackgroundRegion, CombineMode.Replace);
                lBackgroundRegion.Dispose();
                lBackgroundPath.Dispose();

                
                g.CompositingQuality = CompositingQuality.HighQuality;
                if (ShowAlternateBackground)
                {
                    g.DrawImageUnscaled(mAlternateBackgroundImage, 0, 0);
                }
                else
                {
                    g.FillRectangle(mBackgroundBrush, 0, 0, mBackgroundImage.Width, mBackgroundImage.Height);
                }

                if (DrawDigits)     // not mDigitImages
                {
                    // The readout sits below and to the right of the centre at fractions of the
                    // size; e.g. a 300×300 gauge puts it at 190, 197, or at 180, 204 with a custom
                    // value.
                    Point lDigitLocation = new Point(lCenter.X + (int)(Size.Width / 7.5), lCenter.Y + (int)(Size.Height / 6.3));
                    if (UseCustomDigitValue)
                    {
                        lDigitLocation = new Point(lCenter.X + (int)(Size.Width / 10.0), lCenter.Y + (int)(Size.Height / 5.5));
                    }

                    // e.g. CurrentValue 12.34 with multiplier 5 gives 61.7; with
                    // UseCustomDigitValue, 4.56 gives 45.6.
                    double lValue = CurrentValue * DigitMultiplier;
                    if (UseCustomDigitValue)
                    {
                        lValue = CustomDigitValue * 10;
                    }

                    // The format pads to at least three digits and rounds, so 61.7 becomes "062"
                    // and 45.6 becomes "046"; only the first three characters are drawn, so 1234
                    // shows as 1, 2, 3.
                    string result = string.Format("{0:000}", lValue);
                    int lDigit = int.Parse(result.Substring(0, 1));
                    Image lDigitImage = mDigitImages[lDigit];
                    g.DrawImageUnscaled(lDigitImage, lDigitLocation.X, lDigitLocation.Y);
                    int lDigit1 = int.Parse(result.Substring(1, 1));
                    g.DrawImageUnscaled(mDigitImages[lDigit1], lDigitLocation.X + lDigitImage.Width, lDigitLocation.Y);
                    // The dot image is drawn at the same position as the middle digit, over that
                    // digit's cell.
                    g.DrawImageUnscaled(mDotImage, lDigitLocation.X + lDigitImage.Width, lDigitLocation.Y);
                    int lDigit2 = int.Parse(result.Substring(2, 1));
                    g.DrawImageUnscaled(mDigitImages[lDigit2], lDigitLocation.X + (2 * lDigitImage.Width), lDigitLocation.Y);
                }

                if (DrawRPMDots)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    float lMinRPMDotDistance = 0;
                    // The dots sit on a circle whose radius is the needle length plus 40 scaled
                    // pixels, and each dot is 15 scaled pixels across.
                    lMinRPMDotDistance = mNeedleImage.Size.Height + 40 * mSizePercentage;

                    float lRpmDotSize = 15 * mSizePercentage;
                    Point lsmallDotLocation = new Point(0, (int)(-lRpmDotSize / 2));
                    // Dot values map onto 270 degrees like the needle. The extra 90 degrees is
                    // needed because a dot is drawn along the rotated x-axis, while the needle
                    // image hangs along the y-axis, so both start out pointing down. E.g. 6000
                    // gives 0.75×270+90 = 292.5 degrees.
                    float lMinRPMDotPercentage = (MinRPMDot - 0) / 8000f;   // 8000 was the min & max RPM modelvalue
                    float lMaxRPMDotPercentage = (MaxRPMDot - 0) / 8000f;   // 8000 was the min & max RPM modelvalue
                    float lRpmMinAngle = lMinRPMDotPercentage * 270 + 90;
                    float lRpmMaxAngle = lMaxRPMDotPercentage * 270 + 90;

                    // Each dot is drawn by moving the origin to the centre, rotating, drawing,
                    // then undoing both, so the matrix is back at the gauge origin for the next
                    // step.
                    lLCDTransform.Translate(lCenter.X, lCenter.Y);
                    g.Transform = lLCDTransform;
                    g.RotateTransform(lRpmMinAngle);
                    g.DrawEllipse(Pens.Red, lMinRPMDotDistance, lsmallDotLocation.Y, lRpmDotSize, lRpmDotSize);
                    g.FillEllipse(Brushes.Red, lMinRPMDotDistance, lsmallDotLocation.Y, lRpmDotSize, lRpmDotSize);
                    g.RotateTransform(-lRpmMinAngle);
                    lLCDTransform.Translate(-lCenter.X, -lCenter.Y);
                    g.Transform = lLCDTransform;

                    lLCDTransform.Translate(lCenter.X, lCenter.Y);
                    g.Transform = lLCDTransform;
                    g.RotateTransform(lRpmMaxAngle);
                    g.DrawEllipse(Pens.Red, lMinRPMDotDistance, lsmallDotLocation.Y, lRpmDotSize, lRpmDotSize);
                    g.FillEllipse(Brushes.Red, lMinRPMDotDistance, lsmallDotLocation.Y, lRpmDotSize, lRpmDotSize);
                    g.RotateTransform(-lRpmMaxAngle);
                    lLCDTransform.Translate(-lCenter.X, -lCenter.Y);
                    g.Transform = lLCDTransform;
                }
                // bottom of needle
                Point lNeedleLocation = new Point(-mNeedleImage.Size.Width / 2, 0);
                // The needle image is centred horizontally on the pivot with its top edge there,
                // so it hangs down along the y-axis and points straight down at fraction 0; at
                // fraction 0.5 it has turned 135 degrees clockwise.
                lLCDTransform.Translate(lCenter.X, lCenter.Y);
                g.Transform = lLCDTransform;

                float lDisplayAngle = mDisplayFraction * 270;
                g.RotateTransform(lDisplayAngle);
                g.DrawImageUnscaled(mNeedleImage, lNeedleLocation.X, lNeedleLocation.Y);
                g.RotateTransform(-lDisplayAngle);
                lLCDTransform.Translate(-lCenter.X, -lCenter.Y);
                g.Transform = lLCDTransform;
            }
            else
            {
                // Without picture mode the gauge shows its name and the value to one decimal, e.g.
                // 50.19 as 50.2, centred in its bounds.
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                Font lFont = new Font("Sans Serif", 24, FontStyle.Bold);
                StringFormat lMeterStringFormat = new StringFormat();
                lMeterStringFormat.Alignment = StringAlignment.Center;
                lMeterStringFormat.LineAlignment = StringAlignment.Center;
                string lDisplayString = Name + "\n" + string.Format("{0:0.0}", CurrentValue);
                g.DrawString(lDisplayString, lFont, Brushes.White, new RectangleF(0, 0, Size.Width, Size.Height), lMeterStringFormat);
                lFont.Dispose();
            }

            lLCDTransform.Translate(-Location.X, -Location.Y);

            // Clearing the round clip and the transform keeps later drawing on the same Graphics
            // from being confined to this gauge or offset to it.
            g.ResetClip();
            g.ResetTransform();
            lLCDTransform.Dispose();
        }
   }
}
