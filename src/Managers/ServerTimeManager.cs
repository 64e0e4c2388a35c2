using System;

namespace Managers {
    /// <summary>
    /// ServerTime is a day count: Now adds the days since it was last set, measured with the local
    /// tick counter.
    /// </summary>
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
                // Environment.TickCount is an int that wraps after about 24.9 days of uptime,
                // which makes the elapsed time jump negative.
                _startTime = Environment.TickCount;
            }
        }
        public double SecondsFromStart
        {
            get { return (Environment.TickCount - _startTime)/1000d; }
        }
        public double DaysFromStart
        {
            get { return (Environment.TickCount - _startTime)/86400000d; }
        }
        public double Now
        {
            // For example ServerTime 100.0 and 12 hours elapsed give Now 100.5.
            get { return ServerTime + DaysFromStart; }
        }

    }

}
