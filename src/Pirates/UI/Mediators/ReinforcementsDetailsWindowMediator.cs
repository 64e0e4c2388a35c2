/*
 * Handles the detail window for one reinforcement, whose model arrives in a
 * ReinforcementWindowData passed when the window opens. While shown it watches the march manager
 * and closes itself once no march with that model's Id exists. Cancel, coordinate, player info and
 * hero info clicks from the view become queued actions.
 */
using System;
using Injection;
using Locations;
using Managers;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using UI.Windows;
using UnityEngine;
using TroopModel = Pirates.UI.Models.TroopModel;

namespace Pirates.UI.Mediators
{
	public sealed class ReinforcementsDetailsWindowMediator : LocalizedWindowMediator<ReinforcementsDetailsWindowView>
	{
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.ON_CANCEL_CLICK += TargetOnOnCancelClick;
			Target.ON_COORDINATES_CLICK += TargetOnOnCoordinatesClick;
			Target.ON_INFO_CLICK += TargetOnInfoClick;
			Target.ON_TROOP_INFO_CLICK += TargetOnTroopInfoClick;
			Target.ON_HERO_INFO_CLICK += TargetOnHeroInfoClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.ON_CANCEL_CLICK -= TargetOnOnCancelClick;
			Target.ON_COORDINATES_CLICK -= TargetOnOnCoordinatesClick;
			Target.ON_INFO_CLICK -= TargetOnInfoClick;
			Target.ON_TROOP_INFO_CLICK -= TargetOnTroopInfoClick;
			Target.ON_HERO_INFO_CLICK -= TargetOnHeroInfoClick;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			// Data is cast with as, so the window must be opened with a ReinforcementWindowData;
			// the model it holds is rendered once here and not redrawn by later change events.
			Target.SetData((Data as ReinforcementWindowData).Model);
			_mapUserMarchManager.Reinforcements.REINFORCEMENTS_CHANGED += OnReinforcementsChanged;
		}

		public override void HideStart()
		{
			base.HideStart();
			_mapUserMarchManager.Reinforcements.REINFORCEMENTS_CHANGED -= OnReinforcementsChanged;
		}

		private void OnReinforcementsChanged()
		{
			if (!_mapUserMarchManager.Reinforcements.HasReinforcementMarch((Data as ReinforcementWindowData).Model.Id))
			{
				Close(false);
			}
		}

		private void TargetOnHeroInfoClick(ReinforcementModel model)
		{
			// Opens the sender's player info on the Hero tab; the plain info click below opens it
			// without a tab argument.
			_actionManager.AddAction(new ActionOpenPlayerInfo(model.ReinforcementInfo.UserId, PlayerInfoTab.Hero));
		}

		private void TargetOnTroopInfoClick(TroopModel troopModel)
		{
			Log.NotImplementedException();
		}

		private void TargetOnInfoClick(ReinforcementModel reinforcementModel)
		{
			_actionManager.AddAction(new ActionOpenPlayerInfo(reinforcementModel.ReinforcementInfo.UserId));
		}

		private void TargetOnOnCoordinatesClick(Point point)
		{
			_actionManager.AddAction(new ActionGotoMapCoordinates(point));
		}

		private void TargetOnOnCancelClick(ReinforcementModel reinforcementModel)
		{
			// Unlike the list window, a callback is passed here so the window closes after the
			// cancel succeeds.
			_actionManager.AddAction(new ActionReinforcementCancel(reinforcementModel.Info, OnReinforcementCancelSuccess));
		}

		private void OnReinforcementCancelSuccess(Map.MapCampaignData data)
		{
			// The callback can arrive after the window has been torn down, when Target is null;
			// closing is then skipped.
			if (null == Target)
			{
				return;
			}
			Close(false);
		}

		#region Injections

#pragma warning disable 0649

		[Inject] private ActionManager _actionManager;
		[Inject] private Map.MapUserMarchManager _mapUserMarchManager;

#pragma warning restore 0649

		#endregion
	}
}
