/*
 * Reports the current UTC time as whole milliseconds since the Unix epoch.
 */
using System;

namespace JalvoNor.Utilities
{
    public class Utility
    {
        private static DateTime _time1970 = new DateTime(1970, 1, 1);

        public static long CurrentTimeInMilliseconds
        {
            get
            {
                // The cast to long drops any fractional milliseconds.
                return (long)((DateTime.UtcNow - _time1970).TotalMilliseconds);
            }
        }
    }
}
