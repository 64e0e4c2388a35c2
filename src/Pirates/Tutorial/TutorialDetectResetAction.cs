/*
 * Lets the Escape key restart the tutorial while this step runs. Do subscribes to the timer and
 * returns false. On Escape key-up it breaks the tutorial, asks the server to reload the location
 * and waits for the player's own location to load. It then breaks the tutorial again, restores the
 * saved tutorial value from local prefs into storage, reparses tutorial state for the current user
 * and completes.
 */
using Locations;
using Locations.Managers;
using Net;
using Pirates.Managers;
using UnityEngine;
using Utilities;

namespace Pirates.Tutorial
{
	public sealed class TutorialDetectResetAction : TutorialAction
	{
		[Injection.Inject]
		private global::Managers.ITimer _timer;
		[Injection.Inject]
		private ServerRequestManager _serverRequestManager;
		[Injection.Inject]
		private LocationModel _locationModel;
		[Injection.Inject]
		private TutorialManager _tutorialManager;
		[Injection.Inject]
		private Map.MapManager _mapManager;
		[Injection.Inject]
		private PlayerInfo _playerInfo;
		[Injection.Inject]
		private StorageDataManager _storageDataManager;

		public TutorialDetectResetAction()
		{
		}

		public override bool Do()
		{
			_timer.TICK += OnTimerTick;
			return false;
		}

		public override void Dispose()
		{
			base.Dispose();
			
			_timer.TICK -= OnTimerTick;
			_locationModel.Loading -= OnLoading;
		}

		private void OnTimerTick()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				// Stops polling so one press triggers only one reload.
				_timer.TICK -= OnTimerTick;
				_tutorialManager.Break();

				_serverRequestManager.reloadLocation();
				_locationModel.Loading += OnLoading;
			}
		}

		private void OnLoading(Location location)
		{
			// Loads of other players' locations are ignored and the handler stays subscribed.
			if (location.IsSelf)
			{
				_locationModel.Loading -= OnLoading;
				_tutorialManager.Break();
				
				// The summary carries only the user id; its other fields keep their defaults.
				UserInfoSummary info = new UserInfoSummary();
				info.id = _playerInfo.UserId;
				
				PlayerPrefsOverride playerPrefs = new PlayerPrefsOverride();
				// The storage value is written only when the prefs already hold the tutorial key.
				if (playerPrefs.Has(_tutorialManager.GetKey()))
				{
					_storageDataManager.Set(_tutorialManager.GetKey(), playerPrefs.Get<int>(_tutorialManager.GetKey(), 0));
				}
				_tutorialManager.Parse(info);
				
				Complete(true);
			}
		}
	}
}
