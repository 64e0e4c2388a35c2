/*
 * Starts the mobile tracking integrations and forwards purchase and milestone events to them.
 * Initialize sets things up in order: on mobile platforms the Supersonic Agent is started, the
 * referrer and application-resume events are subscribed, a MATHelper and a Bugsnag error reporter
 * are created inside a try block, and an AppsFlyerHelper is created, injected and initialized.
 * When the MATHelper raises INITIALIZE, FB is initialized if needed, the app activation is
 * reported and deferred app-link data is fetched, and that data is only logged. Purchases go to
 * both helpers, and each milestone method passes one TrackEvents name to TrackSavedEvent.
 */
using System;
using Common.Utilities;
using Facebook.Unity;
using Integration;
using Injection;
using JetBrains.Annotations;
using Managers;
using MVC.Applications;
using Net;
using Supersonic;
using UnityEngine;

namespace Integration
{
	public class MobileTrackedManager : Manager
	{
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private NetConnection _netConnection;
		[Inject]
		private IApplication _application;
		private MATHelper _matHelper;
		private AdjustHelper _adjustHelper;
		private AppsFlyerHelper _appsFlyerHelper;
		[Inject]
		private ServerRequest _serverRequest;

		[Inject]
		private IInjector _injector;

		[Inject]
		private global::Pirates.Managers.StorageDataManager _storageDataManager;

		public MobileTrackedManager()
		{
		}

		public void Parce([NotNull] global::Net.Summary.Statistics.UserStatisticsSummary data)
		{
		}

		/// <summary>
		/// Write-only. The value reaches the MATHelper only after Initialize has created it, and
		/// assignments made before that are dropped.
		/// </summary>
		public int UserId
		{
			set
			{
				if (_matHelper != null)
				{
					_matHelper.UserId = value;
				}
			}
		}

		protected override void Initialize()
		{
			if (UnityEngine.Application.isMobilePlatform)
			{
				Debug.Log("Start Supersonic");
				Agent.start();
				Agent.reportAppStarted();
			}
			// Referrer strings raised by DeviceUtilities are sent to the server as a
			// TrackEvents.Referrer event by ReferrerHandler.
			DeviceUtilities.REFERRER += ReferrerHandler;
			DeviceUtilities.InitializeGameObject();
			_application.RESUME += OnApplicationResume;
			// If building the MATHelper or Bugsnag fails, the stack trace is logged and the
			// exception is not rethrown, so the AppsFlyerHelper below is still set up. In that
			// case _matHelper can stay null.
			try
			{
				_matHelper = new MATHelper(_storageDataManager);
				_matHelper.INITIALIZE += MATInitializeHandler;
				GameObject go = new GameObject("Bugsnag");
				go.AddComponent<Bugsnag>();
				Bugsnag.NotifyLevel = Bugsnag.LogSeverity.Error;
				Bugsnag.ReleaseStage = global::Utilities.Defines.GetReleaseStageName();
			}
			catch (Exception ex)
			{
				Common.Utilities.Logger.LogError("[MobileTrackedManager][Init] Error = " + ex.StackTrace);
			}
			_appsFlyerHelper = new AppsFlyerHelper();
			// The helper is injected before Initialize so that its dependencies are in place when
			// it starts.
			_injector.Inject(_appsFlyerHelper);
			_appsFlyerHelper.Initialize();
		}

		private void MATInitializeHandler()
		{
			// If FB is already initialized the handler runs at once. Otherwise it is passed as the
			// FB.Init callback, so activation and the deep-link fetch wait for init.
			if (global::Facebook.Unity.FB.IsInitialized)
			{
				FBInitHandler();
			}
			else
			{
				global::Facebook.Unity.FB.Init(FBInitHandler, null);
			}
		}

		private void FBInitHandler()
		{
			FB.ActivateApp();
			Debug.Log("FetchDeferredAppLinkData");
			global::Facebook.Unity.FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
		}

		private void DeepLinkCallback(IAppLinkResult result)
		{
			Debug.Log("[DeepLinkCallback]");
			if (!string.IsNullOrEmpty(result.Url))
			{
				Debug.Log("[DeepLinkCallback] result.Url = " + result.Url);
			}
			else if (!string.IsNullOrEmpty(result.TargetUrl))
			{
				Debug.Log("[DeepLinkCallback] result.TargetUrl = " + result.TargetUrl);
			}
		}

		public void TrackSavedEvent(string eventName, bool save = true)
		{
		}

		public void TrackEvent(string eventName)
		{
		}

		/// <summary>
		/// Both helpers get the same values. _matHelper is called directly here, so Initialize must
		/// have built it.
		/// </summary>
		public void TrackPurchaseEvent(string productName, double price, double revenue, string currency)
		{
			_matHelper.MeasurePurchaseEvent(productName, price, revenue, currency);
			_appsFlyerHelper.TrackPurchaseEvent(productName, price, revenue, currency);
		}

		[UsedImplicitly]
		public void BecomeDepositor()
		{
			TrackSavedEvent(TrackEvents.BecomDepositor);
		}

		[UsedImplicitly]
		public void ReachesFifthLevelCount()
		{
			TrackSavedEvent(TrackEvents.ReachesFifthLevelCount);
		}

		[UsedImplicitly]
		public void Day1Retention()
		{
			TrackSavedEvent(TrackEvents.Day1Retention);
		}

		[UsedImplicitly]
		public void Day7Retention()
		{
			TrackSavedEvent(TrackEvents.Day7Retention);
		}

		[UsedImplicitly]
		public void JoinOrCreateAlliance()
		{
			TrackSavedEvent(TrackEvents.JoinOrCreateAlliance);
		}

		[UsedImplicitly]
		public void ReachesTenthLevelCount()
		{
			TrackSavedEvent(TrackEvents.ReachesTenthLevelCount);
		}

		[UsedImplicitly]
		public void TutorialComplete()
		{
			// The AppsFlyer tutorial event is sent only while the stored TrackedTutorial flag is
			// missing or false, and the flag is then set to true. TrackSavedEvent below runs on
			// every call.
			if (!_storageDataManager.Has(global::Constants.StorageDataKeys.TrackedTutorial) || !_storageDataManager.Get<bool>(global::Constants.StorageDataKeys.TrackedTutorial, false))
			{
				_storageDataManager.Set(global::Constants.StorageDataKeys.TrackedTutorial, true);
				_appsFlyerHelper.TrackTutorialEvent();
				Debug.Log("[TutorialComplete] track tutorial event complete");
			}
			TrackSavedEvent(TrackEvents.TutorialComplete);
		}

		[UsedImplicitly]
		public void FacebookFirstLogin()
		{
			TrackSavedEvent(TrackEvents.FacebookFirstLogin);
		}

		private void ReferrerHandler(string referrer)
		{
			_serverRequest.trackEvent(TrackEvents.Referrer, referrer);
		}

		private void OnApplicationResume()
		{
			_matHelper.OnApplicationResume();
		}
	}
}
