/*
 * Brings the player onto the archipelago map for the tutorial. If a valid, non-offline location is
 * already current, Do opens the map at once, locks the map camera, hides the HUD and returns true.
 * Otherwise it waits for the location model's Loading event. That event opens the map and starts a
 * per-tick check, which finishes the action one second later once the map manager has a user.
 */
using System;
using DG.Tweening;
using Locations;
using Map;
using Pirates.Managers;
using UnityEngine;
using Utilities;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Pirates.Tutorial
{
	public sealed class ShowMapAction : TutorialAction
	{
		[Injection.Inject]
		private LocationModel _locationModel;
		
		[Injection.Inject]
		private MapManager _mapManager;

		[Injection.Inject]
		private global::Managers.ITimer _timer;

		private float _endedTime;

		public ShowMapAction()
		{
			
		}

		public override void Dispose()
		{
			base.Dispose();
			_locationModel.Loading -= LocationModelOnLoading;
			_timer.TICK -= TimerOnTick;
		}

		public override bool Do()
		{
			// The second test uses the location type's implicit bool conversion, separate from the
			// plain null check before it.
			if (null != _locationModel.Current && _locationModel.Current && _locationModel.Current.Type != LocationType.Offline && _locationModel.IsValid)
			{
				if (!_mapManager.IsArchipelagoOpened)
				{
					_mapManager.OpenArchipelago(_mapManager.UserServerId, true);
					TryToDisableMapTouchCamera();

				}
				ProcessHud();
				return true;
			}

			// Pushes the deadline out of reach until LocationModelOnLoading sets a real one.
			_endedTime = int.MaxValue;
			_locationModel.Loading += LocationModelOnLoading;
			return false;
		}

		private void LocationModelOnLoading(Location obj)
		{
			if (null == _locationModel.Current)
			{
				return;
			}
			
			_mapManager.OpenArchipelago(_mapManager.UserServerId, true);
			// The per-tick check cannot succeed until at least one second after loading, for
			// example loading at t=20 allows completion only after t=21.
			_endedTime = Time.time + 1f;
			_timer.TICK += TimerOnTick;
		}

		private void TimerOnTick()
		{
			// Waits for both the map user and the one-second deadline before locking the camera
			// and hiding the HUD.
			if (_mapManager.User != null && Time.time > _endedTime)
			{
				TryToDisableMapTouchCamera();
				ProcessHud();
				Complete(true);
			}
		}

		private void ProcessHud()
		{
			// The HUD is hidden only for steps before StepWithMapHud. For example, with
			// StepWithMapHud = 3, steps 0 to 2 hide it and step 3 onward leave it visible.
			if (TutorialManager.StepIndex >= TutorialManager.TutorialConfig.StepWithMapHud)
			{
				return;
			}
			
			TryToHideComponent(UILinkKey.BaseHudBottomView);
			TryToHideComponent(UILinkKey.HUDMapArchipelagoView);
		}

		private void TryToHideComponent(UILinkKey key)
		{
			Component component = UILinkStorageManager.GetComponent(key);
			if (null != component)
			{
				component.gameObject.SetActive(false);
			}
		}

		private void TryToDisableMapTouchCamera()
		{
			MapArchipelagoView view = UILinkStorageManager.GetComponent<MapArchipelagoView>(UILinkKey.MapArchipelagoView);

			if (null == view)
			{
				return;
			}
			
			// Turns off both the camera's input flag and its TouchInputController, so the player
			// cannot pan the map during the tutorial.
			view.TouchCamera.IsEnableInput = false;
			view.TouchCamera.GetComponent<BitBenderGames.TouchInputController>().enabled = false;
		}
	}
}
