// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in is never had here. Init answers at once,
// a login answers not logged in, a Graph request answers with no result, and deep links are empty.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IAppLinkResult : IResult
	{
		string Url { get; }

		string TargetUrl { get; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			// Fixed false in this stub, whereas the real SDK reports whether a user is logged in.
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			// Calls back at once, with no platform work, and ignores onHideUnity, unlike the real
			// SDK, which initialises asynchronously.
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (callback != null)
			{
				callback(new Result());
			}
		}

		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			if (callback != null)
			{
				callback(new Result());
			}
		}

		public static class Mobile
		{
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
			{
				if (callback != null)
				{
					callback(new Result());
				}
			}
		}

		private class Result : ILoginResult, IGraphResult, IAppLinkResult
		{
			public IDictionary<string, object> ResultDictionary
			{
				get { return null; }
			}

			public string Url
			{
				get { return string.Empty; }
			}

			public string TargetUrl
			{
				get { return string.Empty; }
			}
		}
	}

	public class AccessToken
	{
		// Nobody is logged in, so there is no token.
		public static AccessToken CurrentAccessToken
		{
			get { return null; }
		}

		public string TokenString { get; private set; }
	}

	public static class Utilities
	{
		public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
		{
			object found;
			if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T)
			{
				value = (T)found;
				return true;
			}

			value = default(T);
			return false;
		}
	}
}
