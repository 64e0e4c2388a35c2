/*
 * Backs the base-transfer window, reusing the base-move condition view with only two of its four
 * slots. The conditions are built here: the player must have no clan, and must have no marches, no
 * clan-assault storm and no garrison. The view refreshes on show and again whenever march-related
 * lists or the player's clan id change; HideStart drops these subscriptions. Move re-checks both
 * conditions, then sends the transfer request and queues opening the map at the player's server.
 */
using System.Linq;
using Injection;
using Managers;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public sealed class MapTransferBaseConditionMediator : LocalizedWindowMediator<MapMoveBaseConditionView>
	{
		[Inject]
		private MapServerRequest _mapServerRequest;
		[Inject]
		private INotificationManager _notificationManager;
		[Inject]
		private MapUserMarchManager _marchManager;
		[Inject]
		private PlayerInfo _playerInfo;
		[Inject]
		private MapManager _mapManager;
		[Inject]
		private ActionManager _actionManager;

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.MOVE += TargetOnMove;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.MOVE -= TargetOnMove;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			UpdateData();
			_marchManager.Garrisons.GARRISONS_CHANGED += UpdateData;
			_marchManager.Marches.MARCHES_CHANGED += UpdateData;
			_marchManager.Reinforcements.REINFORCEMENTS_CHANGED += UpdateData;
			_marchManager.ClanAssaults.MARCHES_CHANGED += UpdateData;
			_playerInfo.CLAN_ID += OnClanIdChanged;
		}

		public override void HideStart()
		{
			base.HideStart();
			// Turns slots 3 and 4 back on, undoing what UpdateData hid, so the shared view is not
			// left with them off.
			Target.Condition3Enabled = true;
			Target.Condition4Enabled = true;
			_marchManager.Garrisons.GARRISONS_CHANGED -= UpdateData;
			_marchManager.Marches.MARCHES_CHANGED -= UpdateData;
			_marchManager.Reinforcements.REINFORCEMENTS_CHANGED -= UpdateData;
			_marchManager.ClanAssaults.MARCHES_CHANGED -= UpdateData;
			_playerInfo.CLAN_ID -= OnClanIdChanged;
		}

		private void OnClanIdChanged(int id)
		{
			UpdateData();
		}

		private void UpdateData()
		{
			var conditions = AvailableTranfer();
			Target.MoveButtonAvailable = conditions.All(c => c.Condition);
			Target.TitleLabel = _localizationManager.Get("transfer_base_up");
			Target.SubTitle = string.Format(_localizationManager.Get("transfer_base"), _localizationManager.Get((Data as MapTransferBaseConditionWindowData).ArchipelagoName));
			Target.MoveButton = _localizationManager.Get(UIText.OK);
			// An empty label makes the view hide the cancel button's parent object.
			Target.CancelButton = string.Empty;
			foreach (var condition in conditions)
				switch (condition.Type)
				{
					case MapMoveConditionType.NoClan:
						Target.Condition1 = condition.Condition;
						Target.ConditionText1 = _localizationManager.Get(condition.Description);
						Target.ConditionType1 = condition.Type;
						break;
					case MapMoveConditionType.NoMarch:
						Target.Condition2 = condition.Condition;
						Target.ConditionText2 = _localizationManager.Get(condition.Description);
						Target.ConditionType2 = condition.Type;
						break;
				}

			// These lines must run after the loop. The Condition setters show a slot's button
			// whenever its condition is false, and these lines hide all four buttons again.
			Target.ConditionButton1Enabled = false;
			Target.ConditionButton2Enabled = false;
			Target.ConditionButton3Enabled = false;
			Target.ConditionButton4Enabled = false;
			Target.Condition3Enabled = false;
			Target.Condition4Enabled = false;
		}

		private void TargetOnMove()
		{
			var conditions = AvailableTranfer();
			if (conditions.All(c => c.Condition))
			{
				Close(false);
				_mapServerRequest.mapTransfer();
				// The map is opened at the server id the map manager reports when Move is clicked.
				_actionManager.AddAction(new ActionOpenMap(_mapManager.UserServerId, true));
			}
			else
			{
				// Unlike the move window, one fixed message is shown whichever condition failed.
				_notificationManager.NotifyError(_localizationManager.Get("err_transfer_base"));
			}
		}

		/// <summary>
		/// Builds a new array on each call from the current player and march state, so no result is
		/// reused between calls.
		/// </summary>
		private MapMoveCondition[] AvailableTranfer()
		{
			return new[]
			{
				new MapMoveCondition
				{
					Type = MapMoveConditionType.NoClan,
					Description = "transfer_base_1",
					Condition = !_playerInfo.HasClan
				},
				new MapMoveCondition
				{
					Type = MapMoveConditionType.NoMarch,
					Description = "transfer_base_2",
					Condition = !_marchManager.Marches.HasMarches && !_marchManager.ClanAssaults.HasStorm && !_marchManager.Garrisons.HasGarrison
				}
			};
		}
	}
}
