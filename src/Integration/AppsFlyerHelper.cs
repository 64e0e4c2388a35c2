/*
 * Configures the AppsFlyer plugin once per run and forwards game events to it. Initialize sets the
 * key, and takes the debug and sandbox flags from Defines.SANDBOX. It also sets the app id and
 * push project id and turns on device id collection. It then creates a callback object for
 * conversion data and reports the app launch. The tracking methods call the plugin directly and do
 * not check _initialized.
 */
using Common.Utilities;
using Injection;
using Managers;
using Pirates;
using Pirates.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Integration
{
	public class AppsFlyerHelper
	{
		private static string PROJECT_NUMBER = "YOUR_GCM_PROJECT_NUMBER";
		private static string TUTORIAL_EVENT = "af_tutorial_completion";
		[Inject]
		private ITimer _tickManager;
		public AppsFlyerHelper() {}

		private bool _initialized;

		private bool tokenSent;

		public void Initialize() 
		{
			// The flag is set before the editor check, so in the editor the plugin is never
			// configured and every later call returns at once.
			if(_initialized) 
			{
				return;
			}
			_initialized = true;
			if(Application.isEditor)
			{
				return;
			}
			Debug.Log("[AppsFlyerHelper] test 1");
			AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
			try
			{
				Debug.Log("[AppsFlyerHelper] set Flyer dev key");
				// Sets the same key again through the native Android properties singleton. Where
				// that class cannot be reached the call throws, and the catch only logs the stack
				// trace, so setup continues.
				AndroidJavaClass appsFlyerPreference = new AndroidJavaClass("com.appsflyer.AppsFlyerProperties");
				AndroidJavaObject appsFlyerInstance = appsFlyerPreference.CallStatic<AndroidJavaObject>("getInstance", new object[0]);
				appsFlyerInstance.Call("set", new object[]{"AppsFlyerKey", "YOUR_APPSFLYER_DEV_KEY"});
			}
			catch (Exception ex)
			{
				Debug.Log("[AppsFlyerHelper] set dev key error = " + ex.StackTrace);
			}
			Debug.Log("[AppsFlyerHelper] test 2");
			AppsFlyer.setIsDebug(Utilities.Defines.SANDBOX);
			Debug.Log("[AppsFlyerHelper] test 3");
			// The object's name must match the string passed to loadConversionData, because the
			// plugin sends conversion callbacks to that object by name.
			GameObject callbackGameObject = new GameObject("AppsFlyerTrackerCallbacks");
			callbackGameObject.AddComponent<AppsFlyerTrackerCallbacks>();
			Debug.Log("[AppsFlyerHelper] test 4");
			AppsFlyer.setAppID("com.example.mobile.pirates");
			AppsFlyer.setGCMProjectNumber(PROJECT_NUMBER);
			AppsFlyer.setCollectAndroidID(true);
			AppsFlyer.setCollectIMEI(true);
			AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
			Debug.Log("[AppsFlyerHelper] test 8");
			AppsFlyer.setIsSandbox(Utilities.Defines.SANDBOX);
			Debug.Log("[AppsFlyerHelper] test 9");
			AppsFlyer.trackAppLaunch();
			Debug.Log("[AppsFlyerHelper] test 10");
			Debug.Log("[AppsFlyerHelper] trackAppLaunch");
		}

		void TickHandler()
		{

		}

		public void TrackEvent(string eventName)
		{
			AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>());
		}

		public void TrackTutorialEvent()
		{
			AppsFlyer.trackRichEvent(TUTORIAL_EVENT, new Dictionary<string, string>());
		}

		public void TrackPurchaseEvent(string productName, double price, double revenue, string currency)
		{
			Dictionary<string, string> eventValue = new Dictionary<string, string>();
			eventValue.Add("af_product", productName);
			eventValue.Add("af_currency", currency);
			// Invariant culture keeps a dot as the decimal separator, so 4.99 is never sent as
			// "4,99" on devices with a comma locale.
			eventValue.Add("af_revenue", revenue.ToString(System.Globalization.CultureInfo.InvariantCulture));
			eventValue.Add("af_quantity", "1");
			AppsFlyer.trackRichEvent("af_purchase", eventValue);
			// price is only logged; the event itself carries revenue and a fixed quantity of 1.
			Debug.Log("[AppsFlyerHelper] TrackPurchaseEvent productName - " + productName + " price - " + price + " revenue - " + revenue + " currency - " +currency);
		}
	}
}
