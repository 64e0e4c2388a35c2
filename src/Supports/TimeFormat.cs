/*
 * Turns a duration in seconds into display strings in several styles. These include short runs of
 * the largest non-zero units with localized suffixes, a fixed day:hour:minute:second clock, and
 * day-labelled forms where the day word depends on the last digit of the day count. The methods
 * are static and share nothing but the unit constants. Each splits its input into days, hours,
 * minutes and seconds on its own, either from remainders of the input or by repeatedly scaling the
 * fraction of a day. The formatting methods return a fixed result for negative or NaN input, and
 * the localized forms resolve the keys d, h, m and s through a LocalizationManager.
 */
using Pirates;
using System;
using Pirates.Managers;

namespace Supports
{
    public class TimeFormat
    {
        /// <summary>
        /// Cap on how many units BuildFormat lists when isDynamic is false.
        /// </summary>
        public const int MaxCounter = 3;
        public const int SECOND_PER_SECOND = 1;
        /// <summary>
        /// The derived chain gives 60, 3600, 86400 and 604800 seconds, all folded as int constants
        /// at compile time.
        /// </summary>
        public const int SECOND_PER_MINUTE = 60 * SECOND_PER_SECOND;
        public const int SECOND_PER_HOUR = 60 * SECOND_PER_MINUTE;
        public const int SECOND_PER_DAY = 24 * SECOND_PER_HOUR;
        public const int SECOND_PER_WEEK = 7 * SECOND_PER_DAY;

        /// <summary>
        /// Emits at most two units, walking day, hour, minute and second and skipping any unit
        /// larger than what remains, so the two need not be adjacent. For example, 3605 gives the
        /// localized 1h then 5s. Input below one second, including 0, returns an empty string, and
        /// fractions of a second are dropped: 60.5 gives only 1m.
        /// </summary>
        public static string TimeIntervalToString(double seconds, LocalizationManager localizationManager)
        {
            if (seconds < 0 || double.IsNaN(seconds))
            {
                return string.Empty;
            }
            int[] time = { SECOND_PER_DAY, SECOND_PER_HOUR, SECOND_PER_MINUTE, SECOND_PER_SECOND};
            string[] measures = { "d", "h", "m", "s" };
            
            int arraySize = time.Length;

            int[] counts = new int[arraySize];
            double[] d = new double[arraySize];

            string s = string.Empty;
            
            for (int i = 0, shown = 0; i < arraySize && shown < 2; i++)
            {
                d[i] = 0;
                counts[i] = 0;

                if (seconds >= time[i])
                {
                    // Overwrites the local array slot with its localized suffix, and only for
                    // units that are shown.
                    measures[i] = localizationManager.Get(measures[i]);
                    // Takes the whole multiple of this unit. Example: 3725 at the hour step gives
                    // d=3600 and counts=1, leaving 125.
                    d[i] = seconds - seconds % time[i];
                    counts[i] = (int)Math.Floor(d[i] / time[i]);
                    seconds -= d[i];
                    
                    var str = counts[i] + measures[i];
                    // The second unit is joined with one space, and there is no trailing space.
                    s += (s == string.Empty) ? str : " " + str;
                    shown++;
                }
            }

            return s;
        }

        /// <summary>
        /// Has two modes. With isDynamic true, it returns the two largest units from days down, or
        /// seconds alone under a minute; if withSeconds is false, under a minute yields "0". With
        /// isDynamic false, it lists each non-zero unit from days down and stops at MaxCounter,
        /// with each unit followed by a space except seconds. withNull pads hours, minutes and
        /// seconds below 10 with a zero, but only in the dynamic strings.
        /// </summary>
        public static string BuildFormat(LocalizationManager localizationManager, double timeInSeconds, bool isDynamic = true, bool withNull = false,  bool withSeconds = true, bool withChars = true)
        {
            // This check runs before the null-manager test, so negative or NaN input returns
            // "00:00" or an empty string even without a localization manager.
            if (timeInSeconds < 0 || double.IsNaN(timeInSeconds))
            {
                if (isDynamic)
                {
                    return "00:00";
                }
                return string.Empty;
            }
            double temp, days, hours, minutes, seconds = 0;

            temp = timeInSeconds / SECOND_PER_DAY;
            temp = temp - Math.Floor(temp);
            days = Math.Floor(timeInSeconds / SECOND_PER_DAY);

            temp = temp * 24;
            // Hours come from the remainder within one day and minutes from the remainder within
            // one hour. For example, 90061 gives days 1, hours 1, minutes 1 and seconds 1.
            hours = Math.Floor(timeInSeconds % SECOND_PER_DAY / SECOND_PER_HOUR);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            minutes = Math.Floor(timeInSeconds % SECOND_PER_HOUR / SECOND_PER_MINUTE);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;

            // Each part is taken from the remainder of the input itself, so no float drift from
            // chained fractions turns 3725 s into 1h 2m 4s.
            if (days == 0 && hours == 0 && minutes == 0)
            {
                // Under a minute the floored whole input is the seconds value, so 59.9 gives 59.
                temp = Math.Floor(timeInSeconds);
                seconds = Math.Floor(timeInSeconds);
            }
            else
            {
                seconds = Math.Floor(timeInSeconds % SECOND_PER_MINUTE);
                temp = temp - Math.Floor(temp);
            }

            if (!withSeconds)
            {
                // Zeroing here also makes the non-dynamic branch omit seconds, since that branch
                // skips zero units.
                seconds = 0;
            }
			if (localizationManager == null) return null;
            string day = localizationManager.Get("d");
            string hour = localizationManager.Get("h");
            string minute = localizationManager.Get("m");
            string second = localizationManager.Get("s");
            var strDays = "" + days;
            // Days are never padded; with withNull, 5 hours becomes "05".
            var strHours = hours < 10 && withNull ? "0" + hours : "" + hours;
            var strMinutes = minutes < 10 && withNull ? "0" + minutes : "" + minutes;
            var strSeconds = seconds < 10 && withNull ? "0" + seconds : "" + seconds;

            uint counter = 0;
            if (isDynamic)
            {
                if (withSeconds)
                {
                    if (days == 0 && hours == 0 && minutes == 0)
                    {
                        return strSeconds + second;
                    }
                    if (days == 0 && hours == 0)
                    {
                        return strMinutes + minute + " " + strSeconds + second;
                    }
                    if (days == 0)
                    {
                        // Once hours are present the seconds are dropped, so 3725 gives 1h 2m with
                        // localized suffixes.
                        return strHours + hour + " " + strMinutes + minute;
                    }
                    return strDays + day + " " + strHours + hour;
                }

                if (days == 0 && hours == 0 && minutes == 0)
                {
                    return "0";
                }
                if (days == 0 && hours == 0)
                {
                    return strMinutes + minute;
                }
                if (days == 0)
                {
                    return strHours + hour + " " + strMinutes + minute;
                }
                return strDays + day + " " + strHours + hour;
            }
            // This path uses the raw numbers rather than the padded strings, so withNull has no
            // effect. For example, 3605 gives 1h 5s, 86400 gives 1d followed by a trailing space,
            // and 0 gives an empty string.
            var result = string.Empty;
            if (days != 0)
            {
                result = result + days + day + " ";
                counter++;
            }
            if (hours != 0)
            {
                result = result + hours + hour + " ";
                counter++;
                // After days, hours and minutes the cap of 3 is reached and seconds are left off,
                // so 90061 gives 1d 1h 1m with a trailing space.
                if (counter == MaxCounter)
                {
                    return result;
                }
            }
            if (minutes != 0)
            {
                result = result + minutes + minute + " ";
                counter++;
                if (counter == MaxCounter)
                {
                    return result;
                }
            }
            if (seconds != 0)
            {
                result = result + seconds + second;
                counter++;
                if (counter == MaxCounter)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Always returns four colon-separated fields, with days unpadded and the rest as two
        /// digits: 3725 gives 0:01:02:05. Negative or NaN input gives the two-field "00:00"
        /// instead.
        /// </summary>
        public static string Format(double timeInSeconds)
        {
            if (timeInSeconds < 0 || double.IsNaN(timeInSeconds))
            {
                return "00:00";
            }
            double temp, days, hours, minutes, seconds = 0;

            temp = timeInSeconds / SECOND_PER_DAY;
            temp = temp - Math.Floor(temp);
            days = Math.Floor(timeInSeconds / SECOND_PER_DAY);

            temp = temp * 24;
            hours = Math.Floor(timeInSeconds % SECOND_PER_DAY / SECOND_PER_HOUR);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            minutes = Math.Floor(timeInSeconds % SECOND_PER_HOUR / SECOND_PER_MINUTE);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            seconds = Math.Floor(timeInSeconds % SECOND_PER_MINUTE);
            temp = temp - Math.Floor(temp);


            var strDays = "" + days;
            var strHours = hours < 10 ? "0" + hours : "" + hours;
            var strMinutes = minutes < 10 ? "0" + minutes : "" + minutes;
            var strSeconds = seconds < 10 ? "0" + seconds : "" + seconds;

            return strDays + ":" + strHours + ":" + strMinutes + ":" + strSeconds;
        }

        /// <summary>
        /// The fields come from scaling the leftover fraction of a day by 24, 60 and 60, not from
        /// remainders as in Format. The result is days with a label plus hh:mm:ss, or hh:mm:ss
        /// under a day, or mm:ss under an hour. Negative or NaN input gives "00:00:00".
        /// </summary>
        public static string FormatFullTime(double timeInSeconds,
            string dayLabel1 = "день",
            string dayLabel234 = "дня",
            string dayLabel567890 = "дней")
        {
            double temp, days, hours, minutes, seconds = 0;

            temp = timeInSeconds / SECOND_PER_DAY;
            temp = temp - Math.Floor(temp);
            days = Math.Floor(timeInSeconds / SECOND_PER_DAY);

            temp = temp * 24;
            hours = Math.Floor(temp);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            minutes = Math.Floor(temp);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            seconds = Math.Floor(temp);
            temp = temp - Math.Floor(temp);

            var strHours = hours < 10 ? "0" + hours : "" + hours;
            var strMinutes = minutes < 10 ? "0" + minutes : "" + minutes;
            var strSeconds = seconds < 10 ? "0" + seconds : "" + seconds;

            if (timeInSeconds < 0 || double.IsNaN(timeInSeconds))
            {
                return "00:00:00";
            }

            if (days > 0)
            {
                string strDays = string.Empty;
                string daysString = ((int) days).ToString();
                // The label depends only on the last decimal digit of the whole day count. For
                // example, 1 or 21 take dayLabel1, 2 to 4 or 23 take dayLabel234, and 5 or 20 take
                // dayLabel567890.
                int lastDigit = daysString[daysString.Length - 1] - '0';

                if (lastDigit == 1)
                {
                    strDays = days + " " + dayLabel1;
                }
                else if(lastDigit >= 2 && lastDigit <= 4)
                {
                    strDays = days + " " + dayLabel234;
                }
                else
                {
                    strDays = days + " " + dayLabel567890;
                }
                return strDays + " " + strHours + ":" + strMinutes + ":" + strSeconds;
            }

            if (hours > 0)
            {
                return strHours + ":" + strMinutes + ":" + strSeconds;
            }
            return strMinutes + ":" + strSeconds;
        }

        public static string getDateOffset(double date)
        {
            return null;
        }

        /// <summary>
        /// Shows the two largest units with caller-given labels: days and hours, hours and minutes,
        /// or minutes and seconds. Days are unpadded and the rest are two digits. Negative or NaN
        /// input gives "00:00:00".
        /// </summary>
        public static string FormatShortTime(double timeInSeconds, string dayLabel, string hourLabel, string minuteLabel, string secondLabel)
        {
            double temp, days, hours, minutes, seconds = 0;

            temp = timeInSeconds / SECOND_PER_DAY;
            temp = temp - Math.Floor(temp);
            days = Math.Floor(timeInSeconds / SECOND_PER_DAY);

            temp = temp * 24;
            hours = Math.Floor(temp);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            minutes = Math.Floor(temp);
            temp = temp - Math.Floor(temp);

            temp = temp * 60;
            seconds = Math.Floor(temp);
            temp = temp - Math.Floor(temp);

            var strHours = hours < 10 ? "0" + hours : "" + hours;
            var strMinutes = minutes < 10 ? "0" + minutes : "" + minutes;
            var strSeconds = seconds < 10 ? "0" + seconds : "" + seconds;

            if (timeInSeconds < 0 || double.IsNaN(timeInSeconds))
            {
                return "00:00:00";
            }

            if (days > 0)
            {
                return (days + dayLabel +" " + strHours + hourLabel);
            }
            else if (hours > 0)
            {
                return (strHours + hourLabel + " " + strMinutes + minuteLabel);
            }

            return (strMinutes + minuteLabel + " " + strSeconds + secondLabel);
        }

        /// <summary>
        /// Returns only the whole day count with a label chosen by its last digit, as in
        /// FormatFullTime. Under one day the result is an empty string, and 172800 gives 2 followed
        /// by dayLabel234.
        /// </summary>
        public static string FormatDays(double timeInSeconds,
           string dayLabel1 = "день",
           string dayLabel234 = "дня",
           string dayLabel567890 = "дней")
        {
            double temp, days;
            string res = string.Empty;
            temp = timeInSeconds / SECOND_PER_DAY;
            temp = temp - Math.Floor(temp);
            days = Math.Floor(timeInSeconds / SECOND_PER_DAY);
            
            if (timeInSeconds < 0 || double.IsNaN(timeInSeconds))
            {
                return "00:00:00";
            }

            if (days > 0)
            {
                string strDays = string.Empty;
                string daysString = ((int)days).ToString();
                int lastDigit = daysString[daysString.Length - 1] - '0';

                if (lastDigit == 1)
                {
                    strDays = days + " " + dayLabel1;
                }
                else if (lastDigit >= 2 && lastDigit <= 4)
                {
                    strDays = days + " " + dayLabel234;
                }
                else
                {
                    strDays = days + " " + dayLabel567890;
                }
               res = strDays;
            }
            return res;
        }
    }
}
