namespace Common.Utilities.Console
{
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// Main console worker.
    /// </summary>
    public class ConsoleActivator : MonoBehaviour
    {
        /// <summary>
        /// console window
        /// </summary>
        [SerializeField]
        private ConsoleWindow _consoleWindow;

        /// <summary>
        /// key on change state
        /// </summary>
        [SerializeField]
        private KeyCode _changeStateKey = KeyCode.BackQuote;

        /// <summary>
        /// size of wnlock zone
        /// </summary>
        [SerializeField]
        private float _unlockZoneSize = 200.0f;

        /// <summary>
        /// Zones data of visiblity on screen
        /// </summary>
        [SerializeField]
        private List<UnlockZone.UnlockZoneType> _unlockZone = new List<UnlockZone.UnlockZoneType>() { UnlockZone.UnlockZoneType.BottomLeft, UnlockZone.UnlockZoneType.BottomLeft, UnlockZone.UnlockZoneType.BottomLeft, UnlockZone.UnlockZoneType.TopRight, UnlockZone.UnlockZoneType.TopRight, UnlockZone.UnlockZoneType.TopRight, UnlockZone.UnlockZoneType.TopLeft, UnlockZone.UnlockZoneType.TopLeft, UnlockZone.UnlockZoneType.BottomRight };

        /// <summary>
        /// Max count of logs
        /// </summary>
        public int LogQueueLimit = 500;

        /// <summary>
        /// is console work on screen
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// progress of initialization
        /// </summary>
        private int _unlockProgress;

        /// <summary>
        /// position of vector
        /// </summary>
        private float _pos1;

        /// <summary>
        /// position of vector
        /// </summary>
        private float _pos2;

        /// <summary>
        /// half size of offset
        /// </summary>
        private float _halfSize;

        /// <summary>
        /// current position
        /// </summary>
        private Vector2 _currentZone;

        /// <summary>
        /// current rect
        /// </summary>
        private Vector4 _rect;

        /// <summary>
        /// console window instance
        /// </summary>
        private ConsoleWindow _consoleWindowInstance;

        /// <summary>
        /// value of current zone
        /// </summary>
        private UnlockZone.UnlockZoneType _currentZoneType;

        /// <summary>
        /// This.
        /// </summary>
        private static ConsoleActivator _This;

        /// <summary>
        /// Log holder.
        /// </summary>
        private static readonly StringBuilder _logBuilder = new StringBuilder();

        /// <summary>
        /// Gets or sets collections of logs
        /// </summary>
        public static Queue<string> LogQueue = new Queue<string>();

        /// <summary>
        /// Gets string that contatins logs.
        /// </summary>
        public static string Log
        {
            get
            {
                // The builder is shared with the log callback, so it is cleared before joining;
                // the property is not reentrant with logging.
                _logBuilder.Length = 0;

                // Entries already end in a newline, so they are joined without a separator.
                foreach (string log in LogQueue)
                {
                    _logBuilder.Append(log);
                }

                return _logBuilder.ToString();
            }
        }

        /// <summary>
        /// Open/Close key.
        /// </summary>
        public static KeyCode ChangeStateKey
        {
            get
            {
                // All static accessors go through the single registered instance and throw if no
                // activator has run Awake or it has been destroyed.
                return _This._changeStateKey;
            }

            set
            {
                _This._changeStateKey = value;
            }
        }

        /// <summary>
        /// Size of unlock zone.
        /// </summary>
        public static float UnlockZoneSize
        {
            get
            {
                return _This._unlockZoneSize;
            }

            set
            {
                _This._unlockZoneSize = value;
            }
        }

        /// <summary>
        /// Is console active.
        /// </summary>
        public static bool IsActive
        {
            get
            {
                return _This._isActive;
            }

            set
            {
                if (value)
                {
                    // Reuses the existing window rather than instantiating a second one on each
                    // open.
                    if (_This._consoleWindowInstance != null)
                    {
                        _This._consoleWindowInstance.IsActive = true;
                    }
                    else
                    {
                        // The first open creates the window; its own Start then shows it, so
                        // IsActive is not set on it here.
                        _This._consoleWindowInstance = Instantiate<ConsoleWindow>(_This._consoleWindow);
                    }
                }
                else
                {
                    if (_This._consoleWindowInstance != null)
                    {
                        _This._consoleWindowInstance.IsActive = false;
                    }
                }

                _This._isActive = value;
            }
        }

        #region Static

        /// <summary>
        /// Close console.
        /// </summary>
        public static void CloseConsole()
        {
            IsActive = false;
        }

        /// <summary>
        /// Open console.
        /// </summary>
        public static void OpenConsole()
        {
            IsActive = true;
        }
        #endregion

        /// <summary>
        /// check touch on available zones
        /// </summary>
        /// <param name="point">current touch point</param>
        private void UnlockingProgress(Vector2 point)
        {
            // Taps are ignored while the console is open, and an empty sequence can never unlock.
            if (this._isActive || this._unlockZone == null || this._unlockZone.Count == 0)
            {
                return;
            }

            if (this._unlockProgress < this._unlockZone.Count)
            {
                this._currentZoneType = this._unlockZone[this._unlockProgress];
                // A None step is skipped, but the same tap is still tested against the None zone
                // at the bottom-left corner.
                if (this._currentZoneType == UnlockZone.UnlockZoneType.None)
                {
                    ++this._unlockProgress;
                }

                if (UnlockZone.Zones.TryGetValue(this._currentZoneType, out this._currentZone))
                {
                    // Converts the normalized zone centre to pixels, e.g. TopRight on a 1080x1920
                    // screen gives (1080, 1920).
                    this._pos1 = this._currentZone.x * Screen.width;
                    this._pos2 = this._currentZone.y * Screen.height;

                    this._halfSize = this._unlockZoneSize / 2;
                    // Packs the square as x=minX, y=maxX, z=minY, w=maxY; with size 200 around
                    // (1080, 1920) that is 980..1180 by 1820..2020, so only the inner quarter lies
                    // on screen.
                    this._rect.Set(this._pos1 - this._halfSize, this._pos1 + this._halfSize, this._pos2 - this._halfSize, this._pos2 + this._halfSize);

                    // Bounds are strict, so a tap exactly on the edge counts as a miss and
                    // restarts the whole sequence.
                    if (point.x > this._rect.x && point.x < this._rect.y && point.y > this._rect.z && point.y < this._rect.w)
                    {
                        this._unlockProgress++;
                    }
                    else
                    {
                        this.UnlockProgressReset();
                    }
                }
            }

            // Checked after the step so the last matching tap opens the console at once, and
            // progress restarts for the next time.
            if (this._unlockProgress == this._unlockZone.Count)
            {
                ConsoleActivator.IsActive = true;
                // The window instance is created in the IsActive setter just above, so this call
                // relies on that order.
                this._consoleWindowInstance.ResizeFull();
                this.UnlockProgressReset();
            }
        }

        /// <summary>
        /// Unity's Awake.
        /// </summary>
        private void Awake()
        {
            // Subscribes before the duplicate check, so a second activator still receives log
            // callbacks after its component is destroyed.
            Application.logMessageReceived += OnLogCallback;
            if (_This != this)
            {
                if (_This == null)
                {
                    _This = this;
                }
                else
                {
                    // Destroys only this component, not its GameObject.
                    Destroy(this);
                }
            }
        }

        /// <summary>
        /// Unity's destroy
        /// </summary>
        private void OnDestroy()
        {
            Application.logMessageReceived -= OnLogCallback;

            this._consoleWindow = null;
            this._consoleWindowInstance = null;
            // Clears the static instance only when this activator owns it, so destroying the
            // registered activator leaves the static properties without a target.
            if (_This == this)
            {
                _This = null;
            }
        }

        /// <summary>
        /// Unity's Callback of receiving logs.
        /// </summary>
        private void OnLogCallback(string condition, string stackTrace, LogType type)
        {
            _logBuilder.Length = 0;
            // Non-plain logs get the type and stack trace; plain logs, and anything whose message
            // contains the given phrase, keep only the message line.
            if (type != LogType.Log && !condition.Contains("not implemented"))
            {
                _logBuilder.Append('\n');
                _logBuilder.Append(type);
                _logBuilder.Append(':');
                _logBuilder.Append('\n');
                _logBuilder.Append(condition);
                _logBuilder.Append('\n');
                _logBuilder.Append(stackTrace);
                _logBuilder.Append('\n');

                LogQueue.Enqueue(_logBuilder.ToString());
            }
            else
            {
                _logBuilder.Append(condition);
                _logBuilder.Append('\n');
                LogQueue.Enqueue(_logBuilder.ToString());
            }

            _logBuilder.Length = 0;
            // Trims from the front so the queue keeps only the newest LogQueueLimit entries;
            // lowering the limit takes effect on the next log.
            while (LogQueue.Count > LogQueueLimit)
            {
                LogQueue.Dequeue();
            }
        }

        /// <summary>
        /// Unity's Update.
        /// </summary>
        private void Update()
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch is read, and only when it ends or is cancelled, so each tap
                // counts once, even if it was a drag.
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    this.UnlockingProgress(Input.GetTouch(0).position);
                }
            }
        }

        private void UnlockProgressReset()
        {
            this._unlockProgress = 0;
        }
    }
}
