/*
 * Moves an EngineParameter's input value along a straight line from FromValue to ToValue over a
 * set time. Start records the start time, creates a thread-pool timer that first fires after 10 ms
 * and then every 50 ms, and raises beginEvent. Each tick works out how far through the duration it
 * is and passes the matching value to the parameter's SetInputValue. Once the time has passed the
 * duration, the tick calls Stop, which disposes the timer and raises endEvent.
 */
using System;
using System.Threading;

namespace _pelmeRio
{
    internal class Animator
    {
        public delegate void begin();

        public delegate void end();

        private readonly AutoResetEvent mAutoEvent = new AutoResetEvent(false);
        private EngineParameter mModelValue;
        private int mDurationMillis;

        private Timer mAnimationTimer;
        private DateTime mStartTime;

        public Animator(EngineParameter pObject, string pProperty, float pFromValue, float pToValue,
            int pDurationMillis,
            float pAcceleration, float pDeceleration)
        {
            mModelValue = pObject;
            mDurationMillis = pDurationMillis;
            FromValue = pFromValue;
            ToValue = pToValue;
        }

        public float FromValue { get; set; }
        public float ToValue { get; set; }

        public void Start()
        {
            mStartTime = DateTime.Now;
            mAnimationTimer = new Timer(Elapsed, mAutoEvent, 10, 50);

            OnBeginEvent();
        }

        /// <summary>
        /// Only the first call after Start stops the timer and raises endEvent; a later tick that was
        /// already queued or running then does nothing here.
        /// </summary>
        public void Stop()
        {
            Timer lTimer = Interlocked.Exchange(ref mAnimationTimer, null);
            if (lTimer == null)
                return;
            lTimer.Dispose();

            OnEndEvent();
        }

        /// <summary>
        /// Runs on a thread-pool thread, not on the thread that called Start.
        /// </summary>
        private void Elapsed(object pState)
        {
            var totalEffectMilliSecondsElapsed = (int) DateTime.Now.Subtract(mStartTime).TotalMilliseconds;
            // The elapsed share is clamped to 0..1; for example, 400 ms of an 800 ms run gives
            // 0.5.
            var position = (float) totalEffectMilliSecondsElapsed/mDurationMillis;
            position = position > 1 ? 1 : position;
            position = position < 0 ? 0 : position;

            // The distance is always positive, and the sign is applied by direction; from 30 to 10
            // at position 0.5 gives 30 - 0.5*20 = 20.
            var lDistance = (ToValue > FromValue) ? ToValue - FromValue : FromValue - ToValue;
            var currentValue = (ToValue > FromValue) ? FromValue + (position*lDistance) : FromValue - (position*lDistance);

            mModelValue.SetInputValue(currentValue);

            // The late tick has already pushed the clamped end value (position 1, so ToValue)
            // before the animation stops.
            if (totalEffectMilliSecondsElapsed > mDurationMillis)
            {
                Stop();
            }
        }

        public event begin beginEvent;

        private void OnBeginEvent()
        {
            begin handler = beginEvent;
            if (handler != null) handler();
        }

        public event end endEvent;

        private void OnEndEvent()
        {
            end handler = endEvent;
            if (handler != null) handler();
        }
    }
}
