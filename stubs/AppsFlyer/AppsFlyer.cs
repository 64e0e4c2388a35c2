// Stand-in for the AppsFlyer tracker: no attribution service here. Calls are accepted and nothing is sent; no
// conversion data ever comes back to the callbacks object.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
	}

	public static void setAppID(string appId)
	{
	}

	public static void setIsDebug(bool isDebug)
	{
	}

	public static void setIsSandbox(bool isSandbox)
	{
	}

	public static void setCollectIMEI(bool collect)
	{
	}

	public static void setCollectAndroidID(bool collect)
	{
	}

	public static void setGCMProjectNumber(string projectNumber)
	{
	}

	public static void trackAppLaunch()
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}

	public static void loadConversionData(string callbackObject)
	{
	}
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
