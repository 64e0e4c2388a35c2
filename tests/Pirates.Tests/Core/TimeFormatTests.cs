/*
 * Builds a TimeFormat through the injector, with an empty localization and a fixed server clock.
 * It then checks countdown strings and date strings built from Unix seconds and from server-epoch
 * seconds.
 */
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Utilities;
using Xunit;

namespace Pirates.Tests.Core
{
    public class TimeFormatTests
    {
        // Unix day 1 (1970-01-02) as the server's day count since 1899-12-30.
        private const double ServerDay = 25570d;

        private static TimeFormat Create()
        {
            var injector = new Injector();
            // With no translations loaded the localization gives the keys back: d, h, m, s, ago.
            injector.Map<LocalizationManager>().ToValue(new LocalizationManager());
            // The server clock sits one day in, which is 86400 Unix seconds; BuildTimeForMessage
            // measures its age against that.
            injector.Map<ServerTimeManager>().ToValue(new ServerTimeManager { ServerTime = ServerDay });
            var timeFormat = new TimeFormat();
            injector.Inject(timeFormat);
            return timeFormat;
        }

        [Fact]
        public void CountdownsAsTheTimersShowThem()
        {
            TimeFormat timeFormat = Create();

            // 3725 = 3600 + 120 + 5.
            Assert.Equal("1h 2m 5s", timeFormat.BuildFormat(3725f, false, true, true, true, true));
            // 90061 = 86400 + 3600 + 60 + 1. Once days show, the seconds are dropped and the
            // trailing space stays.
            Assert.Equal("1d 1h 1m ", timeFormat.BuildFormat(90061, false, true, true, true, true));
            // A negative duration yields an empty string.
            Assert.Equal(string.Empty, timeFormat.BuildFormat(-1f, false, true, true, true, true));
            Assert.Equal("2m 5s", timeFormat.BuildFormat(125f));
            Assert.Equal("1d 1h", timeFormat.BuildDynamicFormat(90061f));
            // A message stamped at 75600 s, read against the 86400 s clock, is 3 hours old.
            Assert.Equal("3h 0m ago", timeFormat.BuildTimeForMessage(86400 - 3 * 3600));
        }

        [Fact]
        public void DatesFromUnixAndServerSeconds()
        {
            TimeFormat timeFormat = Create();

            Assert.Equal("13:05", timeFormat.DateFormat(13 * 3600 + 5 * 60, "HH:mm"));
            Assert.Equal("02/01/1970", timeFormat.DateFormat2(86400));
            // DateFormatByServer counts its seconds from the server epoch rather than the Unix
            // one, so two days of seconds prints a date two days past that epoch.
            Assert.Equal("01/01/1900", timeFormat.DateFormatByServer(2 * 86400L, "dd/MM/yyyy"));
        }
    }
}
