/*
 * Defines the instructions that a task enumerator can yield to hold its task in the tick pool:
 * TaskNextTick counts ticks, and TaskWait waits until a millisecond deadline on
 * Environment.TickCount. TaskMainThread and TaskBackgroundThread derive from TaskBreak, whose
 * protected constructor means only subclasses are created. Each instruction's MoveNext reports
 * whether it still holds the task.
 */
using System.Collections;
using System;

namespace Tasks
{
    public class TaskNextTick : TaskInstruction
    {
        #region Public

        public TaskNextTick ()
        {
            _ticks = 1;
        }

        public TaskNextTick (int ticks)
        {
            // Counts below 1 are raised to 1; both 0 and -5 become 1.
            _ticks = Math.Max(1, ticks);
        }

        #endregion

        #region Public override

        public override bool MoveNext ()
        {
            // Returns true once for each remaining tick. With _ticks = 2, the calls return true,
            // true, then false.
            return ( -- _ticks ) >= 0;
        }

        #endregion

        #region Private

        private int _ticks;

        #endregion
    }

    public class TaskBreak :  TaskInstruction
    {
        #region Protected

        protected TaskBreak()
        {
        }

        #endregion
    }

    public class TaskWait : TaskInstruction
    {
        #region Public

        public TaskWait (int milliseconds)
        {
            // The deadline is an absolute Environment.TickCount value, so the remaining time is
            // recomputed from the clock on every read.
            _finishTime = Environment.TickCount + milliseconds; 
        }

        public TaskWait (float seconds)
        {
            // Seconds are truncated to whole milliseconds: 1.5 gives 1500 and 0.0004 gives 0,
            // which finishes at once.
            _finishTime = Environment.TickCount + (int) ( seconds * 1000.0f ); 
        }

        #endregion

        #region Private

        private readonly int _finishTime;

        private int RemainigTime
        {
            get
            {
                // Clamped at 0, so a deadline that has passed reads as 0 rather than a negative
                // number.
                return Math.Max (0, _finishTime - Environment.TickCount);
            }
        }

        #endregion

        #region IEnumerator implementation

        public override object Current
        {
            get
            {
                // Current is the remaining milliseconds as a boxed int, not an instruction.
                return this.RemainigTime;
            }
        }

        public override bool MoveNext ()
        {
            return this.RemainigTime > 0;
        }

        #endregion

        #region Public override

        public override string ToString ()
        {
            return base.ToString () + ":" + RemainigTime.ToString();
        }

        #endregion
    }

    public class TaskMainThread : TaskBreak
    {
        #region Public

        public TaskMainThread ()
        {
        }

        #endregion
    }

    public class TaskBackgroundThread : TaskBreak
    {
        #region Public

        public TaskBackgroundThread ()
        {
        }

        #endregion
    }
}
