using System.Drawing;

namespace _lanbeTo
{
    /// <summary>
    /// Base class for gauges. It holds the key, name, geometry and value state and raises
    /// ValueUpdateEvent, and every virtual member is a no-op here.
    /// </summary>
    public class ModelValue        // this is a base class that others can use
    {
        #region Event
        /// <summary>
        /// The key is passed so one handler can serve several controls.
        /// </summary>
        public delegate void ValueUpdate(int pKey, float pNewValue);
        public event ValueUpdate ValueUpdateEvent;
        #endregion

        /// <summary>
        /// This constructor leaves mDrawPicture false and Size empty.
        /// </summary>
        public ModelValue()
        {
        }

        public ModelValue(int pKey, string pName, Point pLocation, Size pSize, float pDefaultValue)
        {
            Key = pKey;
            Name = pName;
            mLocation = pLocation;
            Size = pSize;
            DefaultValue = pDefaultValue;
            mDrawPicture = true;
        }


        #region Input updates

        public virtual void DataUpdate(string pData)
        {
            // empty here to be overridden in subclasses which implement updates
            // (set up as a virtual function rather than a default function so the 
            // code works with different control classes)
        }

        public virtual void ProcessDataUpdate(float pValue)
        {
            // empty here to be overridden in subclasses which implement updates
        }

        public virtual void SetRawInputValue(float pValue)
        {
            // empty here to be overridden in subclasses which implement updates
        }

        public virtual void SetInputValue(float pValue)
        {
            // empty here to be overridden in subclasses which implement updates
        }
        #endregion

        #region Animation
        public virtual void ResetToDefault()
        {
            // empty here to be overridden in subclasses which implement updates
        }
        #endregion

        #region Paint and LCD specific methods
        public virtual void Paint(Graphics g)
        {
            // empty here to be overridden in subclasses which implement updates
        }
        #endregion

        public virtual void Resize(Size pNewSize)
        {
            // to be overridden
        }

        public int Key { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Subclasses pass this field by ref to ImageUtil.ResizeImage and scale companion images by
        /// it.
        /// </summary>
        protected float mSizePercentage;
        public float SizePercentage
        {
            get
            {
                return mSizePercentage;
            }

            set
            {
                mSizePercentage = value;
            }
        }

        public Size Size { get; set; }

        protected bool mDrawPicture;
        /// <summary>
        /// When set false, FloatValue paints a text readout in place of the picture.
        /// </summary>
        public bool DrawPicture
        {
            set
            {
                mDrawPicture = value;
            }
        }

        Point mLocation;
        public Point Location
        {
            get
            {
                return mLocation;
            }

            set
            {
                mLocation = value;
            }
        }
        
        // Animation
        public float DefaultValue { get;  set; }
        public float CurrentValue { get;  set; }
        public float CurrentRawValue { get;  set; }
        public float CurrentInputValue { get; set; }
        public float LastValue { get;  set; }

        protected void OnValueUpdateEvent(int pKey, float pNewValue)
        {
            // With no subscribers the update is dropped.
            if (ValueUpdateEvent != null)
                ValueUpdateEvent(pKey, pNewValue);
        }
    }
}
