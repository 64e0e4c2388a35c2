/*
 * Turns the wall-clock millisecond counter into game time on each TICK of a parent timer. Each
 * tick measures the milliseconds since the previous tick, adds the raw step to an unscaled total,
 * and scales it by TimeScale for DeltaTime and Time. It then counts the tick and notifies its own
 * listeners, but only while Enabled. Dispose unsubscribes from the parent.
 */
using System;

namespace Managers
{
    using MVC;

    public class TimerManager : IBehaviour, ITimer
    {
        #region Constructor

        public TimerManager (ITimer parent)
        {
            // Starting from the current counter value makes the first step measure the time since
            // construction.
            this._lastTick = System.Environment.TickCount;
            this._scaleTime = 1.0f;
            this._deltaTime = 0.0F;
            this._time = 0.0F;
            this._tickCount = 0;
            this._parent = parent;
            // The subscription starts in the constructor, so the timer runs as soon as it exists;
            // only Dispose removes it.
            parent.TICK += OnTick;
        }

        #endregion

        public event Action TICK
        {
            add
            {
                this._tickListener.Add (value);
            }
            remove
            {
                this._tickListener.Remove (value);
            }
        }

        #region ITimer implementation

        public virtual float Time
        {
            get
            {
                return this._time;
            }
        }

        public virtual float DeltaTime
        {
            get
            {
                return this._deltaTime;
            }
        }

        public virtual float TimeScale
        {
            get
            {
                return this._scaleTime;
            }
            set
            {
                // Negative values are clamped to 0; for example -2 becomes 0. This freezes Time
                // while UnscaladeTime keeps growing.
                this._scaleTime = System.Math.Max (0, value);
            }
        }

        public virtual float UnscaladeTime
        {
            get
            {
                return this._unscaledTime;
            }
        }

        public virtual int TickCount
        {
            get
            {
                return this._tickCount;
            }
        }

        #endregion

        #region Private

        private float _unscaledTime;
        private int _lastTick;
        private float _deltaTime;
        private float _scaleTime;
        private float _time;
        private int _tickCount;

        private ITimer _parent;
        private readonly OneListener _tickListener = new OneListener ();

        private void OnTick ()
        {
            int curTick = System.Environment.TickCount;
            // The difference is taken in integer milliseconds, then converted to seconds; for
            // example 2000 to 2016 gives 0.016, and at scale 0.5 the scaled step is 0.008.
            float deltaTime = unchecked (curTick - this._lastTick) / 1000.0f;
            this._lastTick = curTick;
            // The unscaled total takes the raw step, before TimeScale is applied.
            this._unscaledTime += deltaTime;
            // Reads the virtual property rather than the field, so a subclass that overrides
            // TimeScale changes the scaled step.
            this._deltaTime = deltaTime * this.TimeScale;
            this._time += _deltaTime;

            // The time fields update even while disabled, so re-enabling yields a normal one-tick
            // step instead of one covering the whole disabled period.
            if (this.Enabled)
            {
                this._tickCount ++;
                this._tickListener.Invoke ();
            }
        }

        public override void Dispose ()
        {
            // After the first call _parent is null, so a second Dispose does nothing.
            if (_parent != null)
            {
                _parent.TICK -= OnTick;
                _parent = null;
            }
        }
        #endregion
    }
}
