/*
 * Keeps three persisted flag sets for each milestone event (tracked, waiting and saved) and
 * reconciles them with the server's user statistics. Each set is a string-to-bool dictionary
 * stored as JSON in StorageDataManager and loaded on first use by EnsureLoaded, which also adds a
 * false entry for each known event. Parce runs Validate for every event, marks the model
 * initialized and sends the local view back when the two disagree. SendToServer reports an event
 * as reached when it is tracked or waiting.
 */
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using JetBrains.Annotations;
using JsonFx;
using Net;
using Net.Summary.Statistics;
using Pirates.Managers;

namespace Integration
{
	public class TrackModel
	{
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private MobileTrackedManager _mobileTrackedManager;

		/// <summary>
		/// These empty dictionaries are replaced by EnsureLoaded before any public method reads or
		/// writes them.
		/// </summary>
		private Dictionary<string, bool> _eventTracked = new Dictionary<string, bool>();
		private Dictionary<string, bool> _eventWait = new Dictionary<string, bool>();
		private Dictionary<string, bool> _eventSaved = new Dictionary<string, bool>();

		[Inject]
		private StorageDataManager _storageDataManager;
		private static readonly string TrackUserID = "track_user_id";

		/// <summary>
		/// Validate sets this flag when local flags claim more than the server reports. Parce
		/// clears it after calling SendToServer.
		/// </summary>
		private bool _invalid;
		private static readonly string TrackedEventKey = "tracked_events";
		private static readonly string WaitEventKey = "wait_track_key";
		private static readonly string SavedEventKey = "init_events_key";
		private bool _initialized;
		private bool _loaded;

		public TrackModel()
		{
		}

		/// <summary>
		/// Entries read from storage keep their stored values. InitEvent only adds events that are
		/// missing, set to false.
		/// </summary>
		private void EnsureLoaded()
		{
			if (_loaded)
			{
				return;
			}
			_loaded = true;
			_eventTracked = GetSaveDictionary(TrackedEventKey);
			_eventWait = GetSaveDictionary(WaitEventKey);
			_eventSaved = GetSaveDictionary(SavedEventKey);
			InitEvent(TrackEvents.BecomDepositor);
			InitEvent(TrackEvents.ReachesFifthLevelCount);
			InitEvent(TrackEvents.ReachesTenthLevelCount);
			InitEvent(TrackEvents.Day1Retention);
			InitEvent(TrackEvents.Day7Retention);
			InitEvent(TrackEvents.JoinOrCreateAlliance);
			InitEvent(TrackEvents.TutorialComplete);
			InitEvent(TrackEvents.FacebookFirstLogin);
		}

		public bool IsTracked([NotNull] string eventName)
		{
			EnsureLoaded();
			bool trackValue;
			// TryGetValue leaves false for an unknown name, so an unknown event reads as not
			// tracked.
			_eventTracked.TryGetValue(eventName, out trackValue);
			return trackValue;
		}

		public bool IsWait([NotNull] string eventName)
		{
			EnsureLoaded();
			bool waitValue;
			_eventWait.TryGetValue(eventName, out waitValue);
			return waitValue;
		}

		public bool IsSaved([NotNull] string eventName)
		{
			EnsureLoaded();
			bool saveValue;
			_eventSaved.TryGetValue(eventName, out saveValue);
			return saveValue;
		}

		public bool IsTrackOrWait([NotNull] string eventName)
		{
			return IsTracked(eventName) || IsWait(eventName);
		}

		[UsedImplicitly]
		public bool Initialized => _initialized;

		public string UserId
		{
			set
			{
				// Flags are reset only when the stored id and the new id are both non-empty and
				// differ. Going from "A" to "B" resets them, while going from empty to "B" keeps
				// them. The new id is stored in every case.
				if (_storageDataManager.Has(TrackUserID))
				{
					string oldUserId = _storageDataManager.Get<string>(TrackUserID, null);
					if (oldUserId != value && !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(oldUserId))
					{
						Reset();
					}
				}
				Logger.Log("[TrackModel] userId = " + value);
				_storageDataManager.Set(TrackUserID, value);
			}
		}

		public void Parce([NotNull] UserStatisticsSummary data)
		{
			Validate(TrackEvents.BecomDepositor, data.becomeDepositor);
			Validate(TrackEvents.ReachesFifthLevelCount, data.reachesFifthLevelCount);
			Validate(TrackEvents.ReachesTenthLevelCount, data.reachesTenthLevelCount);
			Validate(TrackEvents.Day1Retention, data.day1Retention);
			Validate(TrackEvents.Day7Retention, data.day7Retention);
			Validate(TrackEvents.JoinOrCreateAlliance, data.joinOrCreateAlliance);
			Validate(TrackEvents.TutorialComplete, data.tutorialComplete);
			Validate(TrackEvents.FacebookFirstLogin, data.facebookFirstLogin);
			_initialized = true;
			if (_invalid)
			{
				SendToServer();
				_invalid = false;
			}
		}

		/// <summary>
		/// Only events that already have an entry are changed, but the whole dictionary is written
		/// to storage on every call.
		/// </summary>
		public void TrackEvent(string eventName, bool value)
		{
			EnsureLoaded();
			if (_eventTracked.ContainsKey(eventName))
			{
				_eventTracked[eventName] = value;
			}
			Logger.Log("[TrackModel] Track - " + eventName + " value = " + value);
			_storageDataManager.Set(TrackedEventKey, JsonWriter.Serialize(_eventTracked));
		}

		public void WaitEvent(string eventName, bool value = true, bool sendToServer = true)
		{
			EnsureLoaded();
			if (_eventWait.ContainsKey(eventName))
			{
				_eventWait[eventName] = value;
			}
			Logger.Log("[TrackModel] WaitEvent - " + eventName + " value = " + value);
			_storageDataManager.Set(WaitEventKey, JsonWriter.Serialize(_eventWait));
			// The server is contacted only when the flag is set to true, the caller allows sending
			// and Parce has already run.
			if (value && sendToServer && Initialized)
			{
				SendToServer();
			}
		}

		public void SaveEvent(string eventName, bool value)
		{
			EnsureLoaded();
			if (_eventSaved.ContainsKey(eventName))
			{
				_eventSaved[eventName] = value;
			}
			Logger.Log("[TrackModel] SaveEvent - " + eventName + " value = " + value);
			_storageDataManager.Set(SavedEventKey, JsonWriter.Serialize(_eventSaved));
		}

		public void SendToServer()
		{
			bool becomeDepositor = IsTrackOrWait(TrackEvents.BecomDepositor);
			bool reachesFifthLevelCount = IsTrackOrWait(TrackEvents.ReachesFifthLevelCount);
			bool reachesTenthLevelCount = IsTrackOrWait(TrackEvents.ReachesTenthLevelCount);
			bool day1Retention = IsTrackOrWait(TrackEvents.Day1Retention);
			bool day7Retention = IsTrackOrWait(TrackEvents.Day7Retention);
			bool joinOrCreateAlliance = IsTrackOrWait(TrackEvents.JoinOrCreateAlliance);
			bool tutorialComplete = IsTrackOrWait(TrackEvents.TutorialComplete);
			bool FBFirstLogin = IsTrackOrWait(TrackEvents.FacebookFirstLogin);
			_serverRequest.updateUserStatistics(becomeDepositor, reachesFifthLevelCount, reachesTenthLevelCount, day1Retention, day7Retention, joinOrCreateAlliance, tutorialComplete, FBFirstLogin);
		}

		/// <summary>
		/// Clearing _initialized stops WaitEvent from sending until Parce runs again. Each event is
		/// set to false in all three sets with sending turned off.
		/// </summary>
		public void Reset()
		{
			Logger.Log("[TrackModel] Reset");
			EnsureLoaded();
			_initialized = false;
			// The keys are copied first because TrackEvent assigns into _eventTracked while the
			// loop runs.
			var keys = new List<string>(_eventTracked.Keys);
			foreach (string key in keys)
			{
				TrackEvent(key, false);
				WaitEvent(key, false, false);
				SaveEvent(key, false);
			}
		}

		private void InitEvent([NotNull] string eventName)
		{
			if (!_eventTracked.ContainsKey(eventName))
			{
				_eventTracked.Add(eventName, false);
			}
			if (!_eventWait.ContainsKey(eventName))
			{
				_eventWait.Add(eventName, false);
			}
			if (!_eventSaved.ContainsKey(eventName))
			{
				_eventSaved.Add(eventName, false);
			}
		}

		[NotNull]
		private Dictionary<string, bool> GetSaveDictionary([NotNull] string savedKey)
		{
			if (_storageDataManager.Has(savedKey))
			{
				string saveString = _storageDataManager.Get<string>(savedKey, null);
				if (string.IsNullOrEmpty(saveString))
				{
					return new Dictionary<string, bool>();
				}
				// A missing or empty stored value gives an empty dictionary, and any other value
				// is parsed as JSON.
				return JsonReader.Deserialize<Dictionary<string, bool>>(saveString);
			}
			return new Dictionary<string, bool>();
		}

		/// <summary>
		/// There are three cases. If the event is tracked locally but the server says false, the
		/// model is marked invalid. If the server says true and the event is not tracked, the saved
		/// flag is cleared, then a waiting event is fired through MobileTrackedManager and
		/// unmarked, and otherwise the event is marked tracked. If the server says false, a saved
		/// event moves to waiting, and any waiting event marks the model invalid so that
		/// SendToServer reports it.
		/// </summary>
		private void Validate(string eventName, bool value)
		{
			if (IsTracked(eventName))
			{
				if (!value)
				{
					_invalid = true;
				}
				return;
			}
			if (value)
			{
				if (IsSaved(eventName))
				{
					SaveEvent(eventName, false);
				}
				if (IsWait(eventName))
				{
					_mobileTrackedManager.TrackEvent(eventName);
					WaitEvent(eventName, false, false);
				}
				else
				{
					TrackEvent(eventName, true);
				}
				return;
			}
			if (IsSaved(eventName))
			{
				if (!IsWait(eventName))
				{
					WaitEvent(eventName, true, false);
				}
				SaveEvent(eventName, false);
			}
			if (IsWait(eventName))
			{
				_invalid = true;
			}
		}
	}
}
