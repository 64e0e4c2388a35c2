/*
 * Static clock helpers: a tick-count stopwatch from class load, process lifetime figures, a proxy
 * for Unity's timeScale, and a game time that adds a forward-only offset to Time.time.
 */
using System;
using System.Diagnostics;
using UnityEngine;
namespace Locations.Logics
{
    public class TimeManager
    {
        private static DateTime _appStartTime = Process.GetCurrentProcess().StartTime;
        private static readonly int _startTime = Environment.TickCount;
        /// <summary>
        /// Grows only through AddTime, which ignores NaN, zero and negative values, so time can run
        /// ahead of Time.time but never behind it.
        /// </summary>
        private static float _additionalTime = 0;


		public static float unscaledTime {
            get
            {
    			return Elapsed / 1000.0f;
            }
        }

		public static float time {
            get
            {
				return Time.time + _additionalTime;
            }
        }

        public static float timeScale {
            get
            {
                return Time.timeScale;
            }
            set 
            {
                Time.timeScale = value;
            }
        }

		public static int Elapsed
		{
			get
			{
				return Environment.TickCount - _startTime;
			}
		}

        public static int ApplicationLifeTime
        {
            get
            {
                return (int)(DateTime.Now - _appStartTime).TotalMilliseconds;
            }
        }

        public static long ApplicationStartTime
        {
            get
            {
                // Converts the absolute tick count of the process start into milliseconds, so the
                // result is a point in time, not a span like ApplicationLifeTime.
                return (long)TimeSpan.FromTicks(_appStartTime.Ticks).TotalMilliseconds;
            }
        }

        public static void AddTime(float seconds)
        {
            if (float.IsNaN(seconds))
                return;

            if (seconds > 0)
                _additionalTime += seconds;
        }
    }
}
