using System;
using System.Globalization;
using Managers;
using Pirates.Managers;
using Pirates.UI;

namespace Pirates.Utilities
{
    /// <summary>
    /// The injectable face of Supports.TimeFormat: it holds the localization and the server clock
    /// that the static helpers are handed, and formats dates given in seconds since an epoch.
    /// </summary>
    public class TimeFormat : Supports.TimeFormat
    {
        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private ServerTimeManager _serverTimeManager;

        /// <summary>
        /// Supports.TimeFormat.BuildFormat with this object's localization. The sixth flag, which
        /// the callers pass, changes nothing.
        /// </summary>
        public string BuildFormat(double timeInSeconds, bool isDynamic = true, bool withNull = false, bool withSeconds = true, bool withChars = true, bool extra = true)
        {
            return BuildFormat(_localizationManager, timeInSeconds, isDynamic, withNull, withSeconds, withChars);
        }

        public string BuildDynamicFormat(float timeInSeconds)
        {
            return BuildFormat(_localizationManager, timeInSeconds, true);
        }

        /// <summary>
        /// The time since a moment in Unix seconds by the server clock, e.g. "5m 20s ago".
        /// </summary>
        public string BuildTimeForMessage(int time)
        {
            double now = _serverTimeManager.Now * SECOND_PER_DAY - (global::Constants.GameConstants.BeginTime - global::Constants.GameConstants.BeginTimeByServer).TotalSeconds;
            return BuildFormat(_localizationManager, Math.Max(0d, now - time), true) + " " + _localizationManager.Get(UIText.Ago);
        }

        /// <summary>
        /// A moment in seconds since 1970-01-01, in a .NET date format such as "HH:mm".
        /// </summary>
        public string DateFormat(int time, string format)
        {
            return global::Constants.GameConstants.BeginTime.AddSeconds(time).ToString(format, CultureInfo.InvariantCulture);
        }

        public string DateFormat2(int time)
        {
            return DateFormat(time, "dd/MM/yyyy");
        }

        /// <summary>
        /// A moment in seconds since the server's day zero, 1899-12-30.
        /// </summary>
        public string DateFormatByServer(long time, string format)
        {
            return global::Constants.GameConstants.BeginTimeByServer.AddSeconds(time).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
