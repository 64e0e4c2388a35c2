// Stand-in for Flurry Analytics: no analytics service here; calls are accepted and do nothing.
using System.Collections.Generic;

namespace Analytics
{
	public class Flurry
	{
		private static readonly Flurry _instance = new Flurry();

		public static Flurry Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// An empty body: no session starts and no events are sent, unlike Flurry Analytics.
		/// </summary>
		public void StartSession(string iosApiKey, string androidApiKey)
		{
		}

		public void LogUserID(string userId)
		{
		}

		public void LogEvent(string eventName)
		{
		}

		public void LogEvent(string eventName, bool timed)
		{
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
		}

		public void LogError(string errorId, string message, object target)
		{
		}

		public void LogAppVersion(string version)
		{
		}
	}

	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled)
		{
		}
	}

	public static class FlurryIOS
	{
		public static void SetDebugLogEnabled(bool enabled)
		{
		}
	}
}
