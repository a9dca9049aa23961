/*
 * Draws a shift light and a curve image for a display, and animates the curve through a list of
 * frames while a tuning state is on. DataUpdate splits hex text into the active curve number
 * (first digit) and a state value (the rest). SetInputValue stores the state, starts or stops the
 * frame timer only when tuning switches, and raises the value update event so the owner repaints.
 * Resize scales every source image and rebuilds the frame lists under a lock that the timer tick
 * also takes, so a tick never reads a half-built list. The states are 0 idle, 1 tuning, 2 light
 * on, 3 light on and tuning.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Globalization;


using _pelmeRio;
using _cynoza;

namespace _lanbeTo
{
    public class CurveShiftIndicatorValue : ModelValue
    {
        Image mFileLightSon;
        Image mFileLightSoff;
        Image mLightSon;
        Image mLightSoff;

        /// <summary>
        /// Source image of curve 1.
        /// </summary>
        Image mFileCurve1;

        /// <summary>
        /// Source image of curve 2.
        /// </summary>
        Image mFileCurve2;

        /// <summary>
        /// Resized image of curve 1.
        /// </summary>
        Image mNormalCurve1;

        /// <summary>
        /// Resized image of curve 2.
        /// </summary>
        Image mNormalCurve2;

        /// <summary>
        /// Image of the active curve.
        /// </summary>
        Image mNormalCurve;



        /// <summary>
        /// Current image of the tuning animation.
        /// </summary>
        Image mTuneCurve;


        /// <summary>
        /// Offset of the light location.
        /// </summary>
        Point mLightSLocationOffset;

        /// <summary>
        /// Offset of the curve location.
        /// </summary>
        Point mCurveLocationOffset;



        /// <summary>
        /// Space between light and curve in pixels, scaled from the default by SizePercentage; for
        /// example, 20 at 0.5 gives 10.
        /// </summary>
        private int mGap = 20;
        private int mDefaultGap = 20;

        /// <summary>
        /// Holds the scaled frames, which stay empty until Resize runs. This list also serves as
        /// the lock shared by Resize and Elapsed.
        /// </summary>
        List<Image> mCurve1TuneImages = new List<Image>();

        List<Image> mCurve2TuneImages = new List<Image>();

        /// <summary>
        /// Unscaled frames as passed to the constructor; Resize rebuilds the scaled lists from
        /// these each time.
        /// </summary>
        List<Image> mFileCurve1TuneImages;
        List<Image> mFileCurve2TuneImages;

        System.Timers.Timer mAnimationTimer;
        int mAnimationIndex;
        int mActiveCurve;

        /// <summary>
        /// Counts the ticks left to hold the current frame. With WAIT_NR 5 and 100 ms ticks, frames
        /// 0 and 6 stay about 600 ms (the advancing tick plus five waits), and every other frame
        /// about 100 ms.
        /// </summary>
        int mWaitCounter;
        const int WAIT_NR = 5;

        public CurveShiftIndicatorValue()
        {

        }

        public CurveShiftIndicatorValue(int pKey, string pName, 
            Point pLocationS, Point pLocationCurve, Size pSize,
            float pDefaultValue,
            Image pLightSon, Image pLightSoff,
            Image pCurve1Image, Image pCurve2Image,
            List<Image> pCurve1TuneImages,
            List<Image> pCurve2TuneImages)
            : base(pKey, pName, pLocationS, pSize, pDefaultValue)
        {
            mFileLightSon = pLightSon;
            mFileLightSoff = pLightSoff;
            mFileCurve1 = pCurve1Image;
            mFileCurve2 = pCurve2Image;
            LocationS = pLocationS;
            LocationCurve = pLocationCurve;

            mGap = (int)(mDefaultGap * SizePercentage);

            mFileCurve1TuneImages = pCurve1TuneImages;
            mFileCurve2TuneImages = pCurve2TuneImages;

            int lWidth = (int)(mFileLightSon.Size.Width * SizePercentage);
            int lHeight = (int)(mFileLightSon.Size.Height * SizePercentage);
            // The light offset is left of an anchor by the light's width plus half the gap, centred
            // vertically. Example: width 40 and gap 10 give (-45, -h/2). The curve offset is half
            // the gap to the right. Paint does not apply them: it draws at LocationS and
            // LocationCurve as they are given.
            mLightSLocationOffset = new Point(-(lWidth + mGap / 2), -(lHeight / 2));

            mCurveLocationOffset = new Point(mGap / 2, -(lHeight / 2));


        }

        public override void Resize(Size pNewSize)
        {
            Size = pNewSize;
            // Size is assigned first because ResizeImage sets mSizePercentage from it. The
            // remaining images are then sized to the light-on source scaled by that percentage;
            // for example, an 80x40 source at 0.5 gives 40x20.
            mLightSon = ImageUtil.ResizeImage(mFileLightSon, Size, ref mSizePercentage);
            
            int lWidth = (int)(mFileLightSon.Size.Width * SizePercentage);
            int lHeight = (int)(mFileLightSon.Size.Height * SizePercentage);
            mLightSoff = ImageUtil.ResizeImage(mFileLightSoff, new Size(lWidth,lHeight), ref mSizePercentage);
            mNormalCurve1 = ImageUtil.ResizeImage(mFileCurve1, new Size(lWidth, lHeight), ref mSizePercentage);
            mNormalCurve2 = ImageUtil.ResizeImage(mFileCurve2, new Size(lWidth, lHeight), ref mSizePercentage);
            
            // The image of the active curve; curve 1 until a curve is set.
            mNormalCurve = mActiveCurve == 2 ? mNormalCurve2 : mNormalCurve1;

            // The timer is stopped before the lists are rebuilt and started again afterwards,
            // which restarts the animation at frame 0.
            if (IsTuning)
                StopAnimation();

            // A tick already running when the timer stopped finishes before the lists change.
            lock (mCurve1TuneImages)
            {
                mCurve1TuneImages.Clear();
                mCurve2TuneImages.Clear();
                foreach (Image fImage in mFileCurve1TuneImages)
                {
                    mCurve1TuneImages.Add(ImageUtil.ResizeImage(fImage, new Size(lWidth, lHeight), ref mSizePercentage));
                }

                foreach (Image fImage in mFileCurve2TuneImages)
                {
                    mCurve2TuneImages.Add(ImageUtil.ResizeImage(fImage, new Size(lWidth, lHeight), ref mSizePercentage));
                }
            }

            
            if (IsTuning)
                StartAnimation();
        }

        /// <summary>
        /// Resets to frame 0 and shows it at once. It reads index 0 of the active curve's scaled
        /// list, so Resize must have filled that list first; if the active curve is neither 1 nor
        /// 2, mTuneCurve keeps its earlier image.
        /// </summary>
        public void StartAnimation()
        {
            mAnimationIndex = 0;
            if (mActiveCurve == 1)
            {
                mTuneCurve = mCurve1TuneImages[mAnimationIndex];
            }
            else if (mActiveCurve == 2)
            {
                mTuneCurve = mCurve2TuneImages[mAnimationIndex];
            }

            mAnimationTimer = new System.Timers.Timer();
            mAnimationTimer.Interval = 100;
            mAnimationTimer.Elapsed += new ElapsedEventHandler(Elapsed);
            mAnimationTimer.Start();
            mWaitCounter = WAIT_NR;
        }

        public void StopAnimation()
        {
            if (mAnimationTimer != null)
            {
                mAnimationTimer.Elapsed -= new ElapsedEventHandler(Elapsed);
                mAnimationTimer.Stop();
                mAnimationTimer.Dispose();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every 100 ms. While mWaitCounter is above zero, a tick only
        /// counts it down. At zero, the tick advances one frame and requests a repaint; on reaching
        /// frame 6 or wrapping to 0, it arms the wait again.
        /// </summary>
        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (mCurve1TuneImages)
            {
                if (mWaitCounter == 0)
                {
                    mAnimationIndex++;
                    if (mAnimationIndex == mCurve1TuneImages.Count)
                    {
                        mAnimationIndex = 0;
                    }
                    if (mActiveCurve == 1)
                    {
                        mTuneCurve = mCurve1TuneImages[mAnimationIndex];
                    }
                    if (mActiveCurve == 2)
                    {
                        mTuneCurve = mCurve2TuneImages[mAnimationIndex];
                    }

                    /* trigger the repaint */
                    OnValueUpdateEvent(this.Key, this.CurrentValue);
                    if (mAnimationIndex == 6 || mAnimationIndex == 0)
                    {
                        mWaitCounter = WAIT_NR;
                    }
                }
                else
                {
                    mWaitCounter--;
                }
            }


        }

        public Point LocationS
        {
            get;
            set;
        }

        public Point LocationCurve
        {
            get;
            set;
        }

        public bool IsTuning
        {
            get;
            private set;
        }

        /// <summary>
        /// True only for states 2 and 3; any other value, including 0 and 1, leaves the light off.
        /// </summary>
        public bool ShiftActive
        {
            get
            {
                if (CurrentValue == 0 || CurrentValue == 1)
                    return false;

                if (CurrentValue == 2 || CurrentValue == 3)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Setting 1 or 2 swaps the resting curve image. Any other number is stored but keeps the
        /// previous image, and Elapsed then picks no new frame.
        /// </summary>
        public int ActiveCurve
        {
            get { return mActiveCurve; }
            set 
            { 
                mActiveCurve = value;
                if (mActiveCurve == 1)
                {
                    mNormalCurve = mNormalCurve1;
                }
                if (mActiveCurve == 2)
                {
                    mNormalCurve = mNormalCurve2;
                }
            }
        }

        public override void DataUpdate(string pData)
        {
            // Example: "13" gives curve 1 and state 3 (tuning with the light on), and "2A" gives
            // curve 2 and state 10. Text of one character leaves an empty rest, and Int32.Parse
            // throws on it, as it does on any non-hex text.
            float lValue = (float)Int32.Parse(pData.Substring(1), NumberStyles.HexNumber);

            int lGearPosition = Int32.Parse(pData.Substring(0, 1), NumberStyles.HexNumber);

            // The curve is set before the state so that an animation started by SetInputValue uses
            // the new curve's frames.
            ActiveCurve = lGearPosition;
            SetInputValue(lValue);
        }

        public override void ResetToDefault()
        {
            // Goes through SetInputValue so the tuning animation also follows the default state.
            SetInputValue(DefaultValue);
        }

        public override void SetInputValue(float pValue)
        {
            CurrentInputValue = pValue;
            CurrentValue = pValue;
            CurrentRawValue = pValue;

            LastValue = CurrentValue;

            // Only a change of tuning state starts or stops the timer; a repeated 1 or 3 leaves
            // the running animation alone.
            if (pValue == 1 || pValue == 3)
            {
                if (!IsTuning)
                {
                    IsTuning = true;
                    StartAnimation();
                }
            }

            if (pValue == 0 || pValue == 2)
            {
                if (IsTuning)
                {
                    IsTuning = false;
                    StopAnimation();
                }
            }

            // Raised on every call, even when the value is unchanged, so the owner repaints.
            OnValueUpdateEvent(this.Key, this.CurrentValue);
        }

        public override void Paint(Graphics pG)
        {
            // The light starts as off but is always replaced by the ShiftActive choice below. The
            // curve is the resting image unless tuning, when it is the current frame.
            Image lLightImage = mLightSoff;
            Image lCurveImage = mNormalCurve;
            if (IsTuning)
                lCurveImage = mTuneCurve;
            
            lLightImage = ShiftActive ? mLightSon : mLightSoff;

            pG.CompositingQuality = CompositingQuality.HighQuality;

            /** for the lights */
            Matrix lMatrixS = new Matrix();
            // Each image is drawn unscaled with its top-left corner at its location, by
            // translating the transform instead of passing coordinates.
            lMatrixS.Translate(LocationS.X, LocationS.Y);
            pG.Transform = lMatrixS;
            if (lLightImage != null)
                pG.DrawImageUnscaled(lLightImage, 0, 0);

            lMatrixS.Translate(-LocationS.X, -LocationS.Y);

            /** for the curve */
            Matrix lMatrix = new Matrix();
            lMatrix.Translate(LocationCurve.X, LocationCurve.Y);
            pG.Transform = lMatrix;
            if (lCurveImage != null)
                pG.DrawImageUnscaled(lCurveImage, 0, 0);

            lMatrix.Translate(-LocationCurve.X, -LocationCurve.Y);
            // ResetTransform leaves later drawing on pG unshifted, but CompositingQuality stays
            // HighQuality after Paint returns.
            pG.ResetTransform();
            lMatrixS.Dispose();
            lMatrix.Dispose();

          
        }
    }
}
