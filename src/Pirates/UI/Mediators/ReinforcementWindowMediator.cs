/*
 * Drives the reinforcement list window: on each show it builds a fresh ReinforcementsModel from
 * MapUserMarchManager, hands it to the view and keeps it current from the manager's change events.
 * A whole-list change rebuilds and re-sorts every row, while a single-reinforcement change updates
 * the matching row in place through CampaignLogic. Capacity comes from the user's location buffs,
 * read at once if the location is ready or after the player's own location loads. Clicks from the
 * view become queued actions or open the detail window.
 */
using System;
using System.Linq;
using Injection;
using Locations;
using Locations.Logics;
using Managers;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	public sealed class ReinforcementWindowMediator : LocalizedWindowMediator<ReinforcementWindowView>
	{
		public override void Mediate(object value)
		{
			base.Mediate(value);
			// The logic object is created and injected here, before any ShowStart, because
			// ConvertReinforcement and OnReinforcementChanged depend on it.
			_logic = new CampaignLogic();
			_injector.Inject(_logic);
			
			Target.ON_INFO_CLICK += TargetOnInfoClick;
			Target.ON_CANCEL_CLICK += TargetOnCancelClick;
			Target.ON_COORDINATES_CLICK += TargetOnCoordinatesClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.ON_INFO_CLICK -= TargetOnInfoClick;
			Target.ON_CANCEL_CLICK -= TargetOnCancelClick;
			Target.ON_COORDINATES_CLICK -= TargetOnCoordinatesClick;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			_model = new ReinforcementsModel();
			// The list is filled before the view receives the model, so its first draw already
			// shows every row.
			OnReinforcementsChanged();
			Target.Model = _model;
			_mapUserMarchManager.Reinforcements.REINFORCEMENTS_CHANGED += OnReinforcementsChanged;
			_mapUserMarchManager.Reinforcements.REINFORCEMENT_CHANGED += OnReinforcementChanged;
			if (_locationModel.User)
			{
				UpdateCapacity();
			}
			else
			{
				// Capacity stays at zero until a location reporting IsSelf loads; OnLocationLoaded
				// then unsubscribes itself so it runs once.
				_locationModel.Loading += OnLocationLoaded;
			}
		}

		public override void HideStart()
		{
			base.HideStart();
			// Removed here too so a pending load wait does not outlive the shown window.
			_locationModel.Loading -= OnLocationLoaded;
			_mapUserMarchManager.Reinforcements.REINFORCEMENTS_CHANGED -= OnReinforcementsChanged;
			_mapUserMarchManager.Reinforcements.REINFORCEMENT_CHANGED -= OnReinforcementChanged;
		}

		private void OnLocationLoaded(Location location)
		{
			if (location.IsSelf)
			{
				_locationModel.Loading -= OnLocationLoaded;
				UpdateCapacity();
			}
		}

		private void UpdateCapacity()
		{
			LocationBuffManager buffs = _locationModel.User.Logics.Get<LocationBuffManager>();
			_model.BuildingCapacity = buffs.GetBuildingCapacity(BuildingType.PirateGuild);
			_model.SetChanged();
		}

		private void OnReinforcementsChanged()
		{
			_model.Reinforcements.Clear();
			var list = _mapUserMarchManager.Reinforcements.GetAllReinforcements();
			// A null list is treated as no reinforcements, leaving an empty but still refreshed
			// model.
			if (list != null)
			{
				_model.Reinforcements.AddRange(list.ConvertAll(ConvertReinforcement));
			}
			_model.Reinforcements.SortBy(temp => temp.CreatedTime);
			_model.SetChanged();
		}

		private ReinforcementModel ConvertReinforcement(ReinforcementData data)
		{
			ReinforcementModel model = new ReinforcementModel(data.Id);
			_logic.UpdateReinforcement(model,data);
			return model;
		}

		private void OnReinforcementChanged(ReinforcementData data)
		{
			// Looks the row up by Id; a reinforcement not in the current list is ignored, and the
			// list is not re-sorted.
			ReinforcementModel reinforcementModel = _model.Reinforcements.FirstOrDefault(temp => temp.Id.Equals(data.Id));
			if (reinforcementModel != null)
			{
				_logic.UpdateReinforcement(reinforcementModel, data);
				
			}
		}

		private void TargetOnCoordinatesClick(Point point)
		{
			_actionManager.AddAction(new ActionGotoMapCoordinates(point));
		}

		private void TargetOnCancelClick(ReinforcementModel reinforcementModel)
		{
			_actionManager.AddAction(new ActionReinforcementCancel(reinforcementModel.Info, null));
		}

		private void TargetOnInfoClick(ReinforcementModel reinforcementModel)
		{
			// The detail window receives the same ReinforcementModel instance held in this list.
			_windowManager.Open(true, WindowId.REINFORCEMENT_DETAIL, new ReinforcementWindowData(reinforcementModel));
		}

		#region Injections

#pragma warning disable 0649

		[Inject] private LocationModel _locationModel;
		[Inject] private BuffManager _buffManager;
		[Inject] private IInjector _injector;
		[Inject] private MapUserMarchManager _mapUserMarchManager;
		[Inject] private ActionManager _actionManager;

#pragma warning restore 0649

		#endregion

		#region Custom variables

		private CampaignLogic _logic;
		private ReinforcementsModel _model;

		#endregion
	}
}
