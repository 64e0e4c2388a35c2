/*
 * Uses one static Stopwatch shared by all callers, created on the first StartTest. Start does not
 * reset it, so time adds up across StartTest/StopTest pairs. StartTest must run once before the
 * other methods, which read the field without a null check.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class SpeedTest : MonoBehaviour
{
    public static Stopwatch Stopwatch;

    public static void StartTest()
    {
        if (Stopwatch == null)
            Stopwatch = new Stopwatch();
        
        Stopwatch.Start();
    }

    public static void StopTest()
    {
        Stopwatch.Stop();
    }

    public static TimeSpan GetCurrentTimeSpan()
    {
        var ts = Stopwatch.Elapsed;
        return ts;
    }

    public static string GetCurrentTimeString()
    {
        // The fourth field is Milliseconds / 10 in two digits, so 1h 2m 3s 450ms gives
        // "01h:02m:03s.45ms". Whole days are not shown, since only Hours is read.
        var ts = Stopwatch.Elapsed;
        // Format the TimeSpan value.
        var elapsedTime = string.Format("{0:00}h:{1:00}m:{2:00}s.{3:00}ms",
            ts.Hours, ts.Minutes, ts.Seconds,
            ts.Milliseconds / 10);
        return elapsedTime;
    }
}
