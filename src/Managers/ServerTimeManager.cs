/*
 * Keeps a server time value in days and counts, with the Stopwatch counter, the time passed since
 * that value was last set, so that Now returns the server time moved forward by the elapsed days.
 */
using System;
using System.Diagnostics;

namespace Managers {
    public class ServerTimeManager
    {
        #region Private Fields

        private double _startTime;
        private double _serverTime;
        #endregion
        public double ServerTime { 
            get { return _serverTime; }
            set { 
                _serverTime = value;
                // The Stopwatch timestamp is a 64-bit counter, so the elapsed time does not
                // wrap with long uptime.
                _startTime = Stopwatch.GetTimestamp();
            }
        }
        public double SecondsFromStart
        {
            // Elapsed ticks divided by ticks per second give seconds. Until ServerTime is first
            // set, _startTime is 0, so the count runs from the counter's own origin.
            get { return (Stopwatch.GetTimestamp() - _startTime)/Stopwatch.Frequency; }
        }
        public double DaysFromStart
        {
            get { return (Stopwatch.GetTimestamp() - _startTime)/(Stopwatch.Frequency * 86400d); }
        }
        public double Now
        {
            // Adds elapsed days to ServerTime. For example, 43200 seconds after the set, Now is
            // ServerTime + 0.5.
            get { return ServerTime + DaysFromStart; }
        }

    }

}
