/*
 * Runs a tick in three phases. Each Tick call invokes the pre-tick listeners, then the tick
 * listeners, then the post-tick listeners, so subscribers can choose to run before or after the
 * main step. The events keep their handlers in OneListener sets instead of delegate fields.
 */
using Managers;

namespace MVC
{
    public class TickManager : ITick, ITimer
    {
        public event System.Action PRE_TICK
        {
            add
            {
                this._preTickListener.Add (value);
            }
            remove
            {
                this._preTickListener.Remove (value);
            }
        }

        public event System.Action TICK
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

        public event System.Action POST_TICK
        {
            add
            {
                this._postTickListener.Add (value);
            }
            remove
            {
                this._postTickListener.Remove (value);
            }
        }
        
        /// <summary>
        /// The order is fixed: listeners on PRE_TICK return before any TICK listener runs, and
        /// POST_TICK comes last.
        /// </summary>
        public void Tick ()
        {
            this.OnPreTick ();
            this.OnTick ();
            this.OnPostTick ();
        }

        #region Private

        /// <summary>
        /// There is one listener set per phase, created inline so that subscribing works right
        /// after construction.
        /// </summary>
        private readonly OneListener _preTickListener = new OneListener ();
        private readonly OneListener _tickListener = new OneListener ();
        private readonly OneListener _postTickListener = new OneListener ();

        protected void OnPreTick ()
        {
            this._preTickListener.Invoke ();
        }

        protected void OnTick ()
        {
            this._tickListener.Invoke ();
        }

        protected void OnPostTick ()
        {
            this._postTickListener.Invoke ();
        }

        #endregion
    }
}
