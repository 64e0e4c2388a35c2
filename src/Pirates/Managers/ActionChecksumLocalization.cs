/*
 * Makes sure the localization for a language is loaded before the action finishes. The key is the
 * one passed in, or the device language when none is given. When storage has that language, its
 * provider is filled from storage, either at once or after an async load. Otherwise the language
 * is requested from the server and stored when the "language" message arrives. Do returns true
 * when it is done at once; it returns false when it will finish later through Complete(true).
 */
using Injection;
using Pirates.Actions;
using Pirates.Managers.Actions;
using UnityEngine;
using Net;

namespace Pirates.Managers
{
	public class ActionChecksumLocalization : ActionBase
	{
		[Inject]
		CacheManager _cacheManager;

		[Inject]
		NetListener _netListener;
		
		[Inject]
		ServerRequestManager _serverRequestManager;

		[Inject]
		LocalizationManager _localizationManager;

		[Inject]
		LocalizationStorageManager _localizationStorageManager;

		readonly string _languageKey;

		public ActionChecksumLocalization(string languageKey = null)
			:base()
		{
			_languageKey = languageKey;
		}

		public override bool Do()
		{
			string key = _languageKey ?? _localizationManager.DeviceLanguage;

			if(_localizationStorageManager.HasLocalizationInStorage(key))
			{
				var provider = _localizationStorageManager.GetProvider(key);

				// A provider that is already ready needs no load, so control falls through to
				// return true.
				if (!provider.Ready)
				{
					var localizationGetAsyncResult = _localizationStorageManager.GetStorageLocalizationAsync(key);

					// The storage load can finish during the call. In that case the provider is
					// updated at once and the action ends without waiting.
					if (localizationGetAsyncResult.IsCompleted)
					{
						provider.Update(localizationGetAsyncResult.Result);

						return true;
					}
					else
					{
						localizationGetAsyncResult.Completed += delegate(LanguageSummary summary)
						{
							provider.Update(summary);

							Complete(true);
						};

						return false;
					}
				}

				return true;
			}

			// The handler is subscribed before the request is sent.
			_netListener.Subscribe("language").RECEIVE += OnReceive;
			_serverRequestManager.getLanguage(key);

			return false;
		}

		private void OnReceive(object data)
		{
			// The handler is removed first, so one request is handled once.
			_netListener.Subscribe("language").RECEIVE -= OnReceive;

			LanguageSummary language = (LanguageSummary)data;

			_localizationStorageManager.Update(language);

			Complete(true);
		}
	}
}
