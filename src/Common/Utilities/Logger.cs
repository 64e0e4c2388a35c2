/*
 * Static front end over a replaceable Logger instance that keeps recent log entries in memory.
 * Each static Log, LogWarning, LogError, LogException or LogConsole call forwards to the matching
 * private method on Current. That method drops the entry when its category switch is off;
 * otherwise it wraps the message, context and format arguments in a LoggerLog and hands it to Add.
 * Add keeps a bounded list and then raises OnAdded synchronously, which is how listeners receive
 * new entries. The DrawLine and DrawRay overloads pass through to Unity's Debug drawing only in
 * debug builds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;


namespace Common.Utilities
{
	public class Logger
	{
		/// <summary>
		/// Capacity of the entry list; Add trims when it reaches this count, so at most 255 entries
		/// remain after any add.
		/// </summary>
		public const int MAX_LOGS = 256;
        /// <summary>
        /// The backing delegate is static, so listeners hear entries from whichever instance is
        /// Current, including after it is replaced.
        /// </summary>
        public static event Action<LoggerLog> OnAdded
        {
            add
            {
                _onAdded += value;
            }
            remove
            {
                _onAdded -= value;
            }
        }

        /// <summary>
        /// Bit flags so categories can be combined into masks; each entry created here stores
        /// exactly one of them.
        /// </summary>
        [Flags]
        public enum LoggerType
        {
            None = 0,
            Assert = (1 << 0),
            Log = (1 << 1),
            Warning = (1 << 2),
            Error = (1 << 3),
            Exception = (1 << 4),
            Console = (1 << 5),
        }

        public class LoggerLog
        {
            private const string TIME_FORMAT = "[{0:00}:{1:00}:{2:00}]";

            public object value;
            public UnityEngine.Object context;
            public object[] args;
            public LoggerType type;

            /// <summary>
            /// Stamped when the entry is created, reading TimeManager.Elapsed as milliseconds;
            /// 3,723,000 ms shows as [01:02:03].
            /// </summary>
            public TimeSpan time = TimeSpan.FromMilliseconds(global::Locations.Logics.TimeManager.Elapsed);

            public LoggerLog()
            {
            }

            /// <summary>
            /// Prefixes the time stamp. When args are present, the prefixed text is used as a
            /// composite format string, so placeholders in value are filled from args: value "hp
            /// {0}" with args {5} gives "[00:00:07]hp 5".
            /// </summary>
            public override string ToString()
            {
                if (value == null)
                {
                    return "<color=\"Red\"><size=\"20\"><b>[ERROR] log value is null!</b></size></color>";
                }
                if (args != null)
                {
                    return string.Format(string.Format(TIME_FORMAT, time.Hours, time.Minutes, time.Seconds) + value, args);
                }
                return string.Format(TIME_FORMAT, time.Hours, time.Minutes, time.Seconds) + value;
            }

            /// <summary>
            /// Lets an entry be passed wherever a string is expected, using ToString.
            /// </summary>
            public static implicit operator string(LoggerLog log)
            {
                return log.ToString();
            }
        }

        /// <summary>
        /// Entries in arrival order, oldest first; only Add appends to it and Clear empties it.
        /// </summary>
        private readonly List<LoggerLog> _logs;

        public Logger()
        {
            _logs = new List<LoggerLog>(MAX_LOGS);
        }

        /// <summary>
        /// Set by GameStarted and read back by IsGameStarted; nothing here resets it.
        /// </summary>
        private static bool _gameStarted = false;
        /// <summary>
        /// Instance that every static call is routed through; assigning Current redirects later
        /// calls to another instance with its own list.
        /// </summary>
        private static Logger _logger = new Logger();
        private static Action<LoggerLog> _onAdded;

        /// <summary>
        /// Category switches exposed through the Enabled properties; each starts true.
        /// </summary>
        private static bool _enabledAssertEnabled = true;
        private static bool _enabledLogEnabled = true;
        private static bool _enabledWarningEnabled = true;
        private static bool _enabledErrorEnabled = true;
        private static bool _enabledExceptionEnabled = true;
        private static bool _enabledConsoleEnabled = true;

        private static bool _enabledUnityLogEnabled = true;
        private static bool _enabledUnityWarningEnabled = true;
        private static bool _enabledUnityErrorEnabled = true;
        private static bool _enabledUnityExceptionEnabled = true;
        private static bool _enabledUnityConsoleEnabled = true;

        public static Logger Current
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Mirrors Unity's Debug.isDebugBuild, which is also true when running in the editor.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return Debug.isDebugBuild; }
        }

        /// <summary>
        /// Returns a copy of Current's entries, so callers can enumerate it while new entries
        /// arrive.
        /// </summary>
        public static LoggerLog[] GetLog()
        {
            return _logger.Logs;
        }

        public static void Log(object message)
        {
            _logger.ILog(message);
        }

        public static void LogError(object message)
        {
            _logger.ILogError(message);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            _logger.ILogError(message, context);
        }

        public static bool IsGameStarted()
        {
            return _gameStarted;
        }

        public static void GameStarted()
        {
            _gameStarted = true;
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            _logger.ILogErrorFormat(format, args);
        }

        /// <summary>
        /// A null exception is ignored here and never reaches ILogException.
        /// </summary>
        public static void LogException(Exception exception)
        {
            if (exception != null)
            {
                _logger.ILogException(exception);
            }
        }

        public static void LogFormat(string format, params object[] args)
        {
            _logger.ILogFormat(format, args);
        }

        public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
        {
            _logger.ILogFormat(context, format, args);
        }

        public static void LogWarning(object message)
        {
            _logger.ILogWarning(message);
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            _logger.ILogWarning(message, context);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            _logger.ILogWarningFormat(format, args);
        }

        public static void LogConsole(object message)
        {
            _logger.ILogConsole(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
            DrawLine(start, end, Color.white);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            DrawLine(start, end, color, 0);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
            DrawLine(start, end, color, duration, true);
        }

        /// <summary>
        /// Draws only when isDebugBuild is true, so these calls do nothing in release builds.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTedt)
        {
            if (isDebugBuild)
            {
                Debug.DrawLine(start, end, color, duration, depthTedt);
            }
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
            DrawRay(start, dir, color, 0);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
            DrawRay(start, dir, color, duration, true);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTedt)
        {
            if (isDebugBuild)
            {
                Debug.DrawRay(start, dir, color, duration, depthTedt);
            }
        }

        /// <summary>
        /// Turning a switch off affects only later calls; entries already stored stay in the list.
        /// </summary>
        public static bool LogEnabled
        {
            get { return _enabledLogEnabled; }
            set { _enabledLogEnabled = value; }
        }
        public static bool ErrorEnabled
        {
            get { return _enabledErrorEnabled; }
            set { _enabledErrorEnabled = value; }
        }
        public static bool ExceptionEnabled
        {
            get { return _enabledExceptionEnabled; }
            set { _enabledExceptionEnabled = value; }
        }
        public static bool WarningEnabled
        {
            get { return _enabledWarningEnabled; }
            set { _enabledWarningEnabled = value; }
        }
        public static bool AssertEnabled
        {
            get { return _enabledAssertEnabled; }
            set { _enabledAssertEnabled = value; }
        }
        public static bool ConsoleEnabled
        {
            get { return _enabledConsoleEnabled; }
            set { _enabledConsoleEnabled = value; }
        }

        public static bool UnityLogEnabled
        {
            get { return _enabledUnityLogEnabled; }
            set { _enabledUnityLogEnabled = value; }
        }
        public static bool UnityErrorEnabled
        {
            get { return _enabledUnityErrorEnabled; }
            set { _enabledUnityErrorEnabled = value; }
        }
        public static bool UnityExceptionEnabled
        {
            get { return _enabledUnityExceptionEnabled; }
            set { _enabledUnityExceptionEnabled = value; }
        }
        public static bool UnityWarningEnabled
        {
            get { return _enabledUnityWarningEnabled; }
            set { _enabledUnityWarningEnabled = value; }
        }
        public static bool UnityConsoleEnabled
        {
            get { return _enabledUnityConsoleEnabled; }
            set { _enabledUnityConsoleEnabled = value; }
        }

        /// <summary>
        /// Virtual so a replacement instance assigned to Current can supply its own entries; this
        /// one returns a copy of the list.
        /// </summary>
        public virtual LoggerLog[] Logs
        {
            get { return _logs.ToArray(); }
        }


        /// <summary>
        /// Also clears Unity's developer console, not only this instance's list.
        /// </summary>
        public virtual void Clear()
        {
            _logs.Clear();
            Debug.ClearDeveloperConsole();
        }


        /// <summary>
        /// Appends first and then trims, so adding the 256th entry removes the oldest and leaves
        /// 255. OnAdded handlers then run synchronously inside the logging call, so an exception
        /// thrown by a handler reaches whoever logged.
        /// </summary>
        private void Add(LoggerLog log)
        {
            _logs.Add(log);
            if (_logs.Count >= MAX_LOGS)
            {
                _logs.RemoveAt(0);
            }
            if (_onAdded != null)
            {
                _onAdded(log);
            }
        }

        /// <summary>
        /// Uses the exception's own stack trace when it has one. An exception that was created but
        /// never thrown, like the ones ConsoleSelector.Send passes in, has a null StackTrace. In
        /// that case the current call stack is used instead: its first four lines are skipped and
        /// only the next line is shown.
        /// </summary>
        private string ExceptionAsText(Exception ex)
        {
            if (ex.StackTrace != null)
                return ex.Message + "\r\n<color=\"Grey\"><i><size=\"12\">" + ex.StackTrace + "</size></i></color>";
            return ex.Message + "\r\n<color=\"Black\"><i><size=\"12\">" + System.Environment.StackTrace.Split('\n').Skip(4).First() + "</size></i></color>";
        }

        private void ILog(object message)
        {
            if (!LogEnabled) return;

            Add(new LoggerLog { args = null, context = null, value = message, type = LoggerType.Log });
        }

        private void ILogError(object message)
        {
            if (!ErrorEnabled) return;

            Add(new LoggerLog { args = null, context = null, value = message, type = LoggerType.Error });
        }

        private void ILogError(object message, UnityEngine.Object context)
        {
            if (!ErrorEnabled) return;

            Add(new LoggerLog { args = null, context = context, value = message, type = LoggerType.Error });
        }

        /// <summary>
        /// The format string is stored as value and the args are kept, so formatting happens only
        /// when the entry is turned into text.
        /// </summary>
        private void ILogErrorFormat(string format, params object[] args)
        {
            if (!ErrorEnabled) return;

            Add(new LoggerLog { args = args, context = null, value = format, type = LoggerType.Error });
        }

        /// <summary>
        /// Stores the formatted text rather than the exception object, so the entry keeps no
        /// reference to the exception.
        /// </summary>
        private void ILogException(Exception exception)
        {
            string message = ExceptionAsText(exception);
            if (!ExceptionEnabled) return;
            if (exception == null) return;
            Add(new LoggerLog { args = null, context = null, value = message, type = LoggerType.Exception });
        }

        private void ILogFormat(string format, params object[] args)
        {
            if (!LogEnabled) return;

            Add(new LoggerLog { args = args, context = null, value = format, type = LoggerType.Log });
        }

        private void ILogFormat(UnityEngine.Object context, string format, params object[] args)
        {
            if (!LogEnabled) return;

            Add(new LoggerLog { args = args, context = context, value = format, type = LoggerType.Log });
        }

        private void ILogWarning(object message)
        {
            if (!WarningEnabled) return;

            Add(new LoggerLog { args = null, context = null, value = message, type = LoggerType.Warning });
        }

        private void ILogWarning(object message, UnityEngine.Object context)
        {
            if (!WarningEnabled) return;

            Add(new LoggerLog { args = null, context = context, value = message, type = LoggerType.Warning });
        }

        private void ILogWarningFormat(string format, params object[] args)
        {
            if (!WarningEnabled) return;

            Add(new LoggerLog { args = args, context = null, value = format, type = LoggerType.Warning });
        }

        /// <summary>
        /// Console entries have their own switch, ConsoleEnabled, independent of LogEnabled.
        /// </summary>
        private void ILogConsole(object message)
        {
            if (!ConsoleEnabled) return;

            Add(new LoggerLog { args = null, context = null, value = message, type = LoggerType.Console });
        }

    }
}
