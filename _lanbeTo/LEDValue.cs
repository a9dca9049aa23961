/*
 * Shows a two-lamp indicator, E and L, whose state comes from one hexadecimal reading. DataUpdate
 * and ResetToDefault both go through SetInputValue, which stores the value unchanged in every
 * value property and raises the value event on each call. Paint reads CurrentValue as two bits, 1
 * for L and 2 for E, and draws each lamp's on or off image at that lamp's own location. The
 * constructor and Resize build the scaled lamp images from the images passed in.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using _cynoza;
using System.Drawing.Imaging;

namespace _lanbeTo
{
    public class LEDValue : ModelValue
    {
        Image mFileLightEon;
        Image mFileLightEoff;
        Image mFileLightLon;
        Image mFileLightLoff;

        Image mLightEon;
        Image mLightEoff;
        Image mLightLon;
        Image mLightLoff;

        Point mELocationOffset;
        Point mLLocationOffset;

        Point mLocationE;   // E lamp's location
        Point mLocationL;   // L lamp's location

        /// <summary>
        /// Gap between the lamps; the constructor scales it from the default of 20.
        /// </summary>
        int mGap = 20;
        int mDefaultGap = 20;

        public LEDValue()
        {
        }

        public LEDValue(int pKey, string pName, Point pLocationE, Point pLocationL, Size pSize,
            float pDefaultValue,
            Image pLightEon, Image pLightEoff, Image pLightLon, Image pLightLoff) : base(pKey, pName, pLocationE, pSize, pDefaultValue)
        {
            mLocationE = pLocationE;
            mLocationL = pLocationL;
            mFileLightEon = pLightEon;
            mFileLightEoff = pLightEoff;
            mFileLightLon = pLightLon;
            mFileLightLoff = pLightLoff;

            // On and off images can have different sizes, but we resize them to the same size.

            // E On
            mLightEon = ImageUtil.ResizeImage(mFileLightEon, Size, ref mSizePercentage);

            // E Off
            int lWidth = (int)(mFileLightEoff.Size.Width * SizePercentage);
            // The other three lamps take the E-off file size times the scale left by the E-on
            // resize, which passes the scale by ref; e.g. a 40×40 E-off file at scale 0.5 gives
            // 20×20.
            int lHeight = (int)(mFileLightEoff.Size.Height * SizePercentage);

            // e.g. at scale 0.5 the gap becomes 10 pixels.
            mGap = (int)(mDefaultGap * SizePercentage);

            mLightEoff = ImageUtil.ResizeImage(mFileLightEoff, new Size(lWidth, lHeight), ref mSizePercentage);

            // L Off
            mLightLoff = ImageUtil.ResizeImage(mFileLightLoff, new Size(lWidth, lHeight), ref mSizePercentage);

            // L On
            mLightLon = ImageUtil.ResizeImage(mFileLightLon, new Size(lWidth, lHeight), ref mSizePercentage);

            // Calculate actual locations using offsets:  
            mELocationOffset = new Point(-(mLightEoff.Size.Width + mGap / 2), -mLightEoff.Size.Height / 2);
            mLLocationOffset = new Point(mGap / 2, -(mLightLoff.Size.Height / 2));
        }


        public override void Resize(Size pNewSize)
        {            
            Size = pNewSize;

            // The E-on resize comes first because the scale it may update through ref sets the
            // size of the other three images.
            mLightEon = ImageUtil.ResizeImage(mFileLightEon, Size, ref mSizePercentage);

            // As in the constructor, the other three images take the E-off file size.
            int lWidth = (int)(mFileLightEoff.Size.Width * SizePercentage);
            int lHeight = (int)(mFileLightEoff.Size.Height * SizePercentage);

            mLightEoff = ImageUtil.ResizeImage(mFileLightEoff, new Size(lWidth, lHeight), ref mSizePercentage);
            mLightLoff = ImageUtil.ResizeImage(mFileLightLoff, new Size(lWidth, lHeight), ref mSizePercentage);
            mLightLon = ImageUtil.ResizeImage(mFileLightLon, new Size(lWidth, lHeight), ref mSizePercentage);  
        }

        public Point LocationE
        {
            get
            {
                return mLocationE;
            }

            set
            {
                mLocationE = value;
            }
        }

        public Point LocationL
        {
            get
            {
                return mLocationL;
            }

            set
            {
                mLocationL = value;
            }
        }
        
            
        public override void DataUpdate(string pData)
        {
            // e.g. "3" gives 3, which lights both lamps.
            float lValue = (float)int.Parse(pData, System.Globalization.NumberStyles.HexNumber);
            SetInputValue(lValue);
        }

        public override void ResetToDefault()
        {
            // A reset applies the default immediately and raises the event.
            SetInputValue(DefaultValue);
        }

        #region Animation
        public override void SetInputValue(float pValue)
        {
            // There is no smoothing or animation: the value takes effect at once, and the event is
            // raised even when the value is unchanged.
            CurrentInputValue = pValue;
            CurrentValue = CurrentInputValue;
            CurrentRawValue = pValue;
            LastValue = CurrentValue;

            OnValueUpdateEvent(Key, CurrentValue);
        }
        #endregion

        public override void Paint(Graphics g)
        {
            Image lCurrentImageE = mLightEoff;
            Image lCurrentImageL = mLightLoff;

            // Values other than 0–3, fractions included, leave both lamps off as set above.
            if (CurrentValue == 0)
            {
                lCurrentImageE = mLightEoff;
                lCurrentImageL = mLightLoff;
            }
            else if (CurrentValue == 1)
            {
                lCurrentImageE = mLightEoff;
                lCurrentImageL = mLightLon;
            }
            else if (CurrentValue == 2)
            {
                lCurrentImageE = mLightEon;
                lCurrentImageL = mLightLoff;
            }
            else if (CurrentValue == 3)
            {
                lCurrentImageE = mLightEon;
                lCurrentImageL = mLightLon;
            }

            g.CompositingQuality = CompositingQuality.HighQuality;

            Matrix lLCDTransform = new Matrix();

            // Each lamp is drawn at its own absolute location, not at the base Location, so
            // changing LocationE or LocationL moves only that lamp.
            lLCDTransform.Translate(mLocationE.X, mLocationE.Y);
            g.Transform = lLCDTransform;
            g.DrawImageUnscaled(lCurrentImageE, 0, 0);
      
            lLCDTransform.Translate(-mLocationE.X, -mLocationE.Y);

            // Draw "L" icon
            Matrix lRLCDTransform = new Matrix();
            lRLCDTransform.Translate(mLocationL.X, mLocationL.Y);
            g.Transform = lRLCDTransform;
            g.DrawImageUnscaled(lCurrentImageL, 0, 0);

            lRLCDTransform.Translate(-mLocationL.X, -mLocationL.Y);
            // Resetting the transform leaves the Graphics untransformed for whatever draws next.
            g.ResetTransform();
            lLCDTransform.Dispose();
            lRLCDTransform.Dispose();
        }

    }

}
