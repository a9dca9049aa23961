/*
 * Moves a ModelValue linearly from a start value to an end value over a fixed duration, driven by
 * a timer. Start records the start time, starts a timer that ticks every 50 ms and raises
 * beginEvent. Each tick turns the elapsed time into a fraction clamped to 0..1 and pushes the
 * interpolated value through SetInputValue. The first tick past the duration calls Stop, which
 * disposes the timer and raises endEvent. Ticks run on thread-pool threads, so SetInputValue and
 * endEvent are called off the thread that called Start.
 */
using System;
using System.Threading;
using System.Timers;

using _pelmeRio;

namespace _lanbeTo
{
    internal class Animator
    {
        public delegate void begin();
        public event begin beginEvent;

        public delegate void end();
        public event end endEvent;

        ModelValue mModelValue;
        float mFromValue;
        float mToValue;
        int mDurationMillis;
        System.Timers.Timer mAnimationTimer;
        DateTime mStartTime;

        public Animator(ModelValue pObject, String pProperty,
                        float pFromValue, float pToValue, int pDurationMillis,
                        float pAcceleration, float pDeceleration)
        {
            mModelValue = pObject;
            mDurationMillis = pDurationMillis;
            mFromValue = pFromValue;
            mToValue = pToValue;
        }

        public float FromValue
        {
            get { return mFromValue; }
            set { mFromValue = value; }
        }

        public float ToValue
        {
            get { return mToValue; }
            set { mToValue = value; }
        }

        public void Start()
        {
            mStartTime = System.DateTime.Now; 
            mAnimationTimer = new System.Timers.Timer();
            mAnimationTimer.Interval = 50;
            mAnimationTimer.Elapsed += new ElapsedEventHandler(Elapsed);
            mAnimationTimer.Start();
            OnBeginEvent();
        }

        /// <summary>
        /// Only the first call after Start stops the timer and raises endEvent; a later tick that was
        /// already queued or running then does nothing here.
        /// </summary>
        public void Stop()
        {
            System.Timers.Timer lTimer = Interlocked.Exchange(ref mAnimationTimer, null);
            if (lTimer == null)
                return;
            // Removing a newly built delegate works because delegates to the same method and
            // target compare equal.
            lTimer.Elapsed -= new ElapsedEventHandler(Elapsed);
            lTimer.Stop();
            lTimer.Dispose();
            OnEndEvent();
        }

        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            // Example: with a duration of 1000 ms and 250 ms elapsed, going from 10 to 30 gives
            // factor 0.25 and value 15; going from 30 to 10 gives 25.
            int elapsedTimeMillis = (int)e.SignalTime.Subtract(mStartTime).TotalMilliseconds;
            float timeFactor = (float)(elapsedTimeMillis) / (float)(mDurationMillis);
            timeFactor = (timeFactor > 1) ? 1 : timeFactor;
            timeFactor = (timeFactor < 0) ? 0 : timeFactor;
            float valueDifference = (mToValue > mFromValue) ? (mToValue - mFromValue) : (mFromValue - mToValue);
            float value = (mToValue > mFromValue) ? (mFromValue + timeFactor * valueDifference) : (mFromValue - timeFactor * valueDifference);

            mModelValue.SetInputValue(value);

            // The strict comparison means the tick that stops has its factor clamped to 1, so the
            // last value written is exactly mToValue.
            if (elapsedTimeMillis > mDurationMillis)
            {
                Stop();
            }
        }
        private void OnBeginEvent()
        {
            if (this.beginEvent != null)
            {
                this.beginEvent();
            }
        }

        private void OnEndEvent()
        {
            if (this.endEvent != null)
            {
                this.endEvent();
            }
        }
    }
}
