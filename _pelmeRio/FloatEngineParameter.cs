/*
 * Turns a raw hex input into a display value, scaled in a straight line from the input range to
 * the display range. Large jumps are smoothed and changes smaller than MinimumDifference are held
 * back. DataUpdate parses the text, and ProcessDataUpdate either applies the value directly or,
 * for the first value after a reset, animates it from DefaultValue. The Animator calls
 * SetInputValue from its timer thread, and its begin and end events switch IsAnimating on and off.
 * ResetToDefault animates back to the default and sets up the first-value animation again. Because
 * mIsFirstValue starts out false, values that arrive before any reset are applied directly.
 */
using System;

namespace _pelmeRio
{
    public class FloatEngineParameter : EngineParameter
    {
        private float mPreviousInputValue;
        private bool mIsFirstValue;
        private float mDisplayFraction;

        public FloatEngineParameter(int pKey, string pName, float pMinValue, float pMaxValue, float pDefaultValue,
            float pMinInputValue, float pMaxInputValue, float pMinDifference)
            : base(pKey, pName, pDefaultValue)
        {
            MinValue = pMinValue;
            MaxValue = pMaxValue;
            MinInputValue = pMinInputValue;
            MaxInputValue = pMaxInputValue;
            MinimumDifference = pMinDifference;
            // One animator is reused for every ramp. Its FromValue and ToValue are set before each
            // Start, and every ramp lasts 800 ms.
            Animator = new Animator(this, "SetInputValue", DefaultValue, DefaultValue, 800, 0, 0);
            Animator.beginEvent += BeginEvent;
            Animator.endEvent += EndEvent;
        }

        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float MinInputValue { get; set; }
        public float MaxInputValue { get; set; }
        public float MinimumDifference { get; set; }

        private Animator Animator { get; set; }

        private void BeginEvent()
        {
            IsAnimating = true;
        }

        private void EndEvent()
        {
            IsAnimating = false;
        }

        public override void DataUpdate(string pData)
        {
            // Parses the text as hex, so "3F" becomes 63. Invalid text throws to the caller.
            ProcessDataUpdate(Convert.ToInt32(pData, 16));
        }

        public override void ProcessDataUpdate(float pInputValue)
        {
            // Inputs that arrive during an animation are dropped, and so is an input equal to the
            // current one.
            if (pInputValue != CurrentInputValue && !IsAnimating)
            {
                if (mIsFirstValue)
                {
                    Animator.FromValue = DefaultValue;
                    Animator.ToValue = pInputValue;
                    Animator.Start();
                    mIsFirstValue = false;
                }
                else
                {
                    SetInputValue(pInputValue);
                }
            }
        }

        public override void SetInputValue(float pInputValue)
        {
            mPreviousInputValue = CurrentInputValue;
            CurrentInputValue = pInputValue;
            // For example, input range 0..255 with display range 0..100 and an input of 51 gives a
            // fraction of 0.2 and a value of 20.
            mDisplayFraction = (CurrentInputValue - MinInputValue)/(MaxInputValue - MinInputValue);

            var lValue = MinValue + (mDisplayFraction*Math.Abs(MaxValue - MinValue));
            // Cuts toward zero to two decimals, so 12.349 becomes 12.34.
            lValue = Truncate(lValue, 2);

            var value = lValue;
            // Outside an animation, a jump above 10 percent of the range moves only a tenth of the
            // way; from 0 towards 50 in 0..100 it gives 5.
            if (!IsAnimating && Math.Abs(value - LastValue)/Math.Abs(MaxValue - MinValue) > 0.1)
            {
                value = ((LastValue*9) + (lValue*1))/10;
            }

            // Steps below MinimumDifference are neither shown nor raised, so LastValue stays put
            // until the change is large enough; the animator's steps are always taken.
            if (IsAnimating || Math.Abs(value - LastValue) >= MinimumDifference)
            {
                CurrentValue = value;

                LastValue = CurrentValue;

                OnValueUpdateEvent(Key, CurrentValue);
            }
        }

        public override void ResetToDefault()
        {
            mIsFirstValue = true;
            // The first-value flag is set again on every reset, even when no animation starts
            // because the value is already at its default.
            if ((CurrentInputValue != DefaultValue) && !IsAnimating)
            {
                Animator.FromValue = CurrentInputValue;
                Animator.ToValue = DefaultValue;
                Animator.Start();
            }
        }

        /// <summary>
        /// Cuts toward zero rather than rounding, so with two digits -1.239 becomes -1.23.
        /// </summary>
        private static float Truncate(float pValue, int pDigits)
        {
            double mult = Math.Pow(10.0, pDigits);
            return (float) (Math.Truncate(mult*pValue)/mult);
        }
    }
}
