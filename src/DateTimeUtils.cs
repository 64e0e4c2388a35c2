/*
 * Converts between DateTime values and whole seconds since the Unix epoch in UTC, and the cast to
 * long drops any fractional seconds.
 */
using UnityEngine;
using System;

public class DateTimeUtils
{
    public static long ConvertToUnixTime( DateTime dateTime )
    {
        DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return ( long )( dateTime - sTime ).TotalSeconds;
    }

    public static DateTime UnixTimeToDateTime( long unixTime )
    {
        DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return sTime.AddSeconds( unixTime );
    }
}
