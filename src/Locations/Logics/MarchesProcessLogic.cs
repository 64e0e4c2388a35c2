/*
 * Turns the current player's marches into process entries. Whenever the march list changes, each
 * of this player's marches not yet seen is wrapped in an injected MarchProgressLogic and announced
 * through ProcessStart. A march is keyed by its id and returned flag, so it is announced once
 * going out and once more as a ReturnedMarch, and keys are never removed. Initialize must be
 * called to subscribe, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Components;
using Map;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Windows;

namespace Locations.Logics
{
	public sealed class MarchesProcessLogic :  ILocationProcess
	{
		[Inject]
		private MapUserMarchManager _mapUserMarchManager;

		[Inject]
		private IInject _inject;
		
		[Inject]
		private global::Managers.ActionManager _actionManager;

		[Inject]
		private IWindowsManager _windowsManager;

		[Inject]
		private PlayerInfo _playerInfo;

		public event ProcessDelegate ProcessStart;
		/// <summary>
		/// Keys of marches already announced, in the form id_IsReturned.
		/// </summary>
		private readonly HashSet<string> _addedMarchSet;

		public MarchesProcessLogic()
		{
			_addedMarchSet = new HashSet<string>();
		}

		public void Initialize()
		{
			_mapUserMarchManager.Marches.MARCHES_CHANGED += OnMarchesChanged;
		}

		public void Dispose()
		{
			_mapUserMarchManager.Marches.MARCHES_CHANGED -= OnMarchesChanged;
		}

		private void OnMarchesChanged()
		{
			var data = _mapUserMarchManager.Marches.GetAllMarches();
			foreach (var march in data)
			{
				var key = GetKey(march);
				// Skips marches already announced and marches belonging to other users.
				if (_addedMarchSet.Contains(key) || !march.UserId.Equals(_playerInfo.UserId))
				{
					continue;
				}

				_addedMarchSet.Add(key);
				var processType = march.IsReturned ? Pirates.Types.ProcessType.ReturnedMarch : Pirates.Types.ProcessType.March;
				var marchProgressLogic = new MarchProgressLogic(march, true);
				_inject.Inject(marchProgressLogic);
				ProcessStartHandler(march.Id, processType, marchProgressLogic);
			}
		}

		private string GetKey(MarchData march)
		{
			return string.Format("{0}_{1}", march.Id, march.IsReturned);
		}

		void ProcessStartHandler(int objectID, Pirates.Types.ProcessType processType, Locations.Components.IRemainingTime iremainingTime)
		{
			if (ProcessStart != null)
			{
				ProcessStart(objectID, processType, iremainingTime, this);
			}
		}

		/// <summary>
		/// This logic offers no finish or clan help action for marches; both calls throw
		/// NotSupportedException.
		/// </summary>
		public void FinishProcess(int id)
		{
			throw new NotSupportedException();
		}

		public void SpeedUp(int objectId, Locations.Components.IRemainingTime iremainingTime)
		{
            // An unknown march id does nothing; otherwise a separate MarchProgressLogic, built
            // with false as its second argument, is handed to the acceleration action.
            var march = _mapUserMarchManager.Marches.GetMarch(objectId);
            if (march == null)
			{
				return;
			}
			var marchProgressLogic = new MarchProgressLogic(march, false);
			_inject.Inject(marchProgressLogic);
			_actionManager.AddAction(new AccelerationAction(objectId, Pirates.Types.GameObjectType.March, Pirates.Types.GameActionType.Undefined, marchProgressLogic));
		}

		public void ShowProcessWindow(int objectId)
		{
			// Opens the march tab no matter which id is passed.
			_windowsManager.Open(WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData(Pirates.UI.Views.PoolMarchGarrisonsTab.March));
		}

		public void ClanHelp(int objectId)
		{
			throw new NotSupportedException();
		}
	}
}
