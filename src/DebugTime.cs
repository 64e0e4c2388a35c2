/*
 * Keeps a process-wide static store of timing records: a dictionary of TimeLog entries keyed by
 * string and a queue of action entries, which are read as arrays or enumerators and emptied
 * together by Clear. Tick adds the stopwatch reading to the time between process start and class
 * initialization. TimeLog holds one record and formats its times as TimeSpan text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

public static class DebugTime
{
    private static readonly Dictionary<string, TimeLog> TimeLogs = new Dictionary<string, TimeLog>(128);
    private static readonly LinkedQueue<TimeLog> Actions = new LinkedQueue<TimeLog>();
    private static readonly Stopwatch Stopwatch = new Stopwatch();
    /// <summary>
    /// Ticks between the process start and this type's initialization; both sides are local times,
    /// so the difference does not depend on the time zone.
    /// </summary>
    private static readonly long StartTime = DateTime.Now.Ticks - Process.GetCurrentProcess().StartTime.Ticks;

    /// <summary>
    /// Starts the stopwatch when the type is first used, so Tick counts from that point on.
    /// </summary>
    static DebugTime()
    {
        Stopwatch.Start();
    }

    public static void Start(string key)
    {
    }

    public static void Stop(string key)
    {
    }

    public static void Track(string key)
    {
    }

    public static TimeLog[] Collection
    {
        get
        {
            // Copies the current values into a new array and sorts it by start time, so callers
            // get a snapshot they can reorder without touching the dictionary.
            Dictionary<string, TimeLog>.ValueCollection collection = TimeLogs.Values;
            TimeLog[] timeSpans = new TimeLog[collection.Count];
            collection.CopyTo(timeSpans, 0);
            Array.Sort(timeSpans);
            return timeSpans;
        }
    }

    public static TimeLog[] ActionCollection
    {
        get
        {
            return Actions.ToArray();
        }
    }

    /// <summary>
    /// The enumerator walks the live dictionary values, and adding or removing entries while it is
    /// in use invalidates it.
    /// </summary>
    public static Dictionary<string, TimeLog>.ValueCollection.Enumerator LogsEnumerator()
    {
        return TimeLogs.Values.GetEnumerator();
    }

    public static IEnumerator<TimeLog> ActionsEnumerator()
    {
        return Actions.GetEnumerator();
    }

    public static void Clear()
    {
        TimeLogs.Clear();
        Actions.Clear();
    }

    public static long Tick { get { return Stopwatch.ElapsedTicks + StartTime; } }

    #region Nested Object
    public class TimeLog : IComparable<TimeLog>
    {
        #region Const
        private const string START_TIME = ", startTime:";
        private const string END_TIME = ", endTime:";
        private const string DURATION_TIME = ", duration:";
        private const string ACTION_TYPE = ", type:";
        #endregion

        public enum ActionType { None, Start, End, Track }

        #region Var
        public ActionType type;
        public string key;
        public long startTime;
        public long endTime;
        public long durationTime;
        public bool ended;
        #endregion

        public TimeLog Clone()
        {
            return new TimeLog(){durationTime = this.durationTime, endTime = this.endTime, startTime = this.startTime, key = this.key, type = this.type};
        }

        public int CompareTo(TimeLog other)
        {
            // Orders by ascending startTime, and equal start times return -1 rather than 0.
            if (startTime > other.startTime)
                return 1;
            else
                return -1;
        }

        public override string ToString()
        {
            return key + START_TIME + ConvertTime(startTime) + END_TIME + ConvertTime(endTime) + DURATION_TIME + ConvertTime(durationTime) + ACTION_TYPE + type;
        }

        /// <summary>
        /// Reads the value as TimeSpan ticks of 100 ns, so 15,000,000 becomes 00:00:01.5000000.
        /// </summary>
        static string ConvertTime(long tick)
        {
            TimeSpan timeSpan = TimeSpan.FromTicks(tick);
            return timeSpan.ToString();
        }
    }
    #endregion
}
