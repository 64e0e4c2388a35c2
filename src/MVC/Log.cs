/*
 * Gates Unity's Debug logging so that a message is written only when one of the relevant enum
 * values appears in Channels. The special Test, All and Exceptions channels are found by name on
 * the enum type of the first registered channel, so they exist only if that enum defines members
 * with those names. Every written line is prefixed with Header, an optional time of day and the
 * channel in bold.
 */
#region using

	using System;
	using System.Text;
	using System.Collections.Generic;
	using UnityEngine;

#endregion

namespace MVC
{
	public static class Log
	{
		public static string Header = string.Empty;
		public static bool IsUseTimeFormat = false;

		public static List<Enum> Channels { get; private set; }

		private static Enum Exceptions
		{
			get 
			{
				try 
				{
					// An empty channel list or an enum without this name yields null, and null
					// never matches any channel; All and Test are resolved the same way.
					return Channels.Count <= 0 ? null : (Enum)Enum.Parse(Channels [0].GetType(), "Exceptions");
				} 
				catch 
				{
					return null;
				}
			}
		}

		private static Enum All
		{
			get 
			{
				try 
				{
					return Channels.Count <= 0 ? null : (Enum)Enum.Parse(Channels [0].GetType(), "All");
				} 
				catch 
				{
					return null;
				}
			}
		}

		private static Enum Test
		{
			get 
			{
				try 
				{
					return Channels.Count <= 0 ? null : (Enum)Enum.Parse(Channels [0].GetType(), "Test");
				} 
				catch 
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Channel names are compared as strings, so values of different enums that share a name
		/// match each other.
		/// </summary>
		private static HashSet<string> _channelsMap = new HashSet<string>();

		static Log ()
		{
			Channels = new List<Enum>();
		}

		private static bool IsChannelContains (params Enum[] channels)
		{
			// The name set is rebuilt whenever its size differs from Channels.Count, for example
			// after a channel has been added.
			if (_channelsMap.Count != Channels.Count)
			{
				_channelsMap.Clear();
				foreach (var channel in Channels)
				{
					if (channel != null) _channelsMap.Add(channel.ToString());
				}
			}

			foreach (var channel in channels)
			{
				// Null arguments, such as a special channel the enum does not define, are skipped.
				if (channel != null && _channelsMap.Contains(channel.ToString())) return true;
			}

			return false;
		}

		[System.Obsolete ("Use only for tests")]
		public static void Info (params object[] args)
		{
			if (!IsChannelContains (Log.Test, Log.All)) return;
			string header = BuildHeader (Test);
			if (args == null)
			{
				Debug.Log (header + args);
			}
			else
			{
				StringBuilder builder = new StringBuilder ();
				List<object> arguments = new List<object>(args);
				// With more than one argument and a first string containing a brace, that string
				// becomes the format and the remaining arguments fill it; for example ("{0}+{1}",
				// 1, 2) logs "1+2".
				if (args != null && args.Length > 1 && args [0] is string && (args [0] as string).Contains ("{"))
				{
					arguments.RemoveAt(0);
					builder = new StringBuilder ((string) args [0]);
				}
				else
				{
					// Otherwise a format of comma-separated placeholders is built; for example,
					// three arguments give "{0},{1},{2}".
					bool usedSeparator = args.Length > 0;
					for (int i = 0; i < args.Length; i++)
					{
						string separator = usedSeparator && i < (args.Length - 1) ? "," : string.Empty;
						builder.Append ("{" + i + "}" + separator);
					}
				}

				string log;
				// If formatting throws, for instance when the placeholders outnumber the
				// arguments, the bare format string is logged instead.
				try
				{
					log = header + string.Format (builder.ToString (), arguments.ToArray ());
				}
				catch
				{
					log = header + builder.ToString ();
				}
				Debug.Log (log);
			}
		}

		public static void Info(Enum channel, object message)
		{
			if (!IsChannelContains (channel, Log.All)) return;
			Debug.Log (string.Format("{0}{1}", BuildHeader (channel), message));
		}

		public static void Info(Enum channel, UnityEngine.Object context, object message)
		{
			if (!IsChannelContains (channel, Log.All)) return;
			Debug.Log (string.Format("{0}{1}", BuildHeader (channel), message), context);
		}

		public static void Info(Enum channel, object message, Exception e)
		{
			// Passes for the given channel or for Exceptions, but not for All, and the exception
			// itself is logged before the error text.
			if (!IsChannelContains(channel, Log.Exceptions)) return;
			string text = string.Format("{0}{1}", BuildHeader (channel), message);
			Debug.LogException(e);
			Debug.LogError(text);
		}
		
		public static void NotImplementedException()
		{
			if (!IsChannelContains (Log.Test, Log.All)) return;
			NotImplementedException(string.Empty);
		}

		public static void NotImplementedException(string text)
		{
			if (!IsChannelContains (Log.Test, Log.All)) return;
			Error("NotImplementedException " + text);
		}

		public static void Format(Enum channel, string format, params object[] args)
		{
			Info(channel, string.Format(format, args));
		}

		public static void Format(Enum channel, UnityEngine.Object context, string format, params object[] args)
		{
			Info(channel, context, string.Format(format, args));
		}

		public static void Warning(Enum channel, object message)
		{
			if (!IsChannelContains (channel, Log.All)) return;
			Debug.LogWarning(string.Format("{0}{1}", BuildHeader (channel), message));
		}

		public static void Warning (Enum channel, UnityEngine.Object context, object message)
		{
			if (!IsChannelContains (channel, Log.All)) return;
			Debug.LogWarning(string.Format("{0}{1}", BuildHeader (channel), message), context);
		}

		public static void Exception(Exception e)
		{
			Log.Exception(Log.Exceptions, e, string.Empty);
		}

		public static void Error(object message)
		{
			// Written only when the enum defines an Exceptions member and that channel is enabled.
			if (!IsChannelContains(Log.Exceptions)) return;
			Debug.LogError(string.Format("{0}{1}", BuildHeader(Exceptions), message));
		}

		public static void Error(object message, UnityEngine.Object context)
		{
			if (!IsChannelContains(Log.Exceptions)) return;
			Debug.LogError(string.Format("{0}{1}", BuildHeader(Exceptions), message), context);
		}
		
		public static void Exception(Enum channel, Exception exception, string format, params object[] args)
		{
			// Passes for the given channel, Exceptions or All; the original exception is wrapped
			// so that its stack trace text appears after the header.
			if (!IsChannelContains(channel, Log.Exceptions, Log.All)) return;
			Debug.LogError(BuildHeader(channel) + string.Format(format, args));
			Debug.LogException(new Exception(BuildHeader(channel) + " stacktrace: " + UnityEngine.StackTraceUtility.ExtractStringFromException(exception), exception));
		}

		private static string BuildHeader(Enum channel)
		{
			// For example, with Header "App", time off and channel Net, this gives "App
			// <b>[Net</b>]: ".
			return string.Format ("{0} {1}<b>[{2}</b>]: ", Header, GetTime (), channel);
		}

		private static string GetTime()
		{
			if (Log.IsUseTimeFormat)
			{
				// Local time to the millisecond, with trailing zeros of the fraction dropped by
				// the FFF specifier.
				return DateTime.Now.ToString("HH:mm:ss.FFF") + " ";
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
