/*
 * Drives the clan assault window: it builds an AssaultsWindowModel from the window data, keeps it
 * in step with march updates for that one assault and with the timer, and turns view clicks into
 * game actions. ShowStart fills the model once, then subscribes to march changes and ticks, and
 * HideStart removes both. On a march change the slot list is rebuilt, and the window hint and
 * buttons are chosen by assault status and by whether the local player started the assault. A tick
 * only refreshes participant progress, remaining time and per-slot buttons. Clicks arrive as an
 * action type plus an optional participant slot model and go through a handler table.
 */
namespace Pirates.UI.Mediators
{
	using Common.Data;
	using Core;
	using Injection;
	using Locations;
	using Locations.Logics;
	using Locations.Logics.Train;
	using Managers;
	using Managers.Actions;
	using Managers.Data;
	using Map;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UI;
	using UI.Entity;
	using UI.Models;
	using UI.Views;
	using UI.Windows;
	using UnityEngine;
	using Utilities;

	using LocalizableString = UIText;

	public sealed class AssaultsWindowMediator : LocalizedWindowMediator<AssaultsWindowView>
	{
		[Inject]
		IInject _inject;

		[Inject]
		PlayerInfo _playerInfo;

		[Inject]
		MapUserMarchManager _mapUserMarchManager;

		[Inject]
		global::Managers.ITimer _timer;

		[Inject]
		INotificationManager _notificationManager;

		[Inject]
		global::Utilities.ISpriteManager _spriteManager;

		[Inject]
		global::Pirates.Utilities.TimeFormat _timeFormat;

		[Inject]
		LocationModel _locationModel;

		[Inject]
		global::Managers.ActionManager _actionManager;

		/// <summary>
		/// Updates the assault model's own progress and applies incoming assault data to it.
		/// </summary>
		AssaultsClanWindowLogic _logic;

		/// <summary>
		/// Built anew in each ShowStart and read by both the timer and march handlers.
		/// </summary>
		AssaultsWindowModel _model;

		public AssaultsWindowMediator()
		{
		}

		public override void Mediate(object value)
		{
			base.Mediate(value);
			// The logic is created by hand, so the injector has to fill its dependencies before
			// any handler uses it.
			_logic = new AssaultsClanWindowLogic();
			_inject.Inject(_logic);

			Target.BTN_ACTION_CLICK += OnBtnActionClicked;
			Target.BTN_INFO_CLICK += OnBtnInfoClicked;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.BTN_ACTION_CLICK -= OnBtnActionClicked;
			Target.BTN_INFO_CLICK -= OnBtnInfoClicked;
		}

		public override void ShowStart()
		{
			base.ShowStart();

			// The model must exist before the forced OnMarchChanged call, which reads its assault
			// id. Passing the assault's own info passes that check, so slots, hint and buttons are
			// filled before the view receives the model.
			_model = GetModel();
			// force update first time
			OnMarchChanged(_model.Assault.Info);
			Target.Model = _model;
			Target.AssaultsClan.Model = _model.Assault;

			// Subscribed only after _model is set because both handlers read it; HideStart removes
			// exactly these two.
			_mapUserMarchManager.ClanAssaults.MARCH_CHANGED += OnMarchChanged;
			_timer.TICK += OnTimerTick;
		}

		public override void HideStart()
		{
			base.HideStart();
			_mapUserMarchManager.ClanAssaults.MARCH_CHANGED -= OnMarchChanged;
			_timer.TICK -= OnTimerTick;
		}

		void OnTimerTick()
		{
			// Only participant slots carry a march, so free and locked slots are skipped by the
			// type filter.
			_logic.UpdateAssaultProgress(_model.Assault);
			var s = _model.Slots.OfType<ParticipantAssaultSlotModel>();
			foreach (var v in s)
			{
				UpdateParticipantProrgess(v);
			}
		}

		/// <summary>
		/// Progress is elapsed time over duration, clamped to 0..1. With CreatedTime 100,
		/// DurationTime 60 and a clock of 130, time is 30, so progress is 0.5 and 30 seconds
		/// remain; at 200 the progress stays at 1. This runs both while building slots and on every
		/// tick.
		/// </summary>
		void UpdateParticipantProrgess(ParticipantAssaultSlotModel result)
		{
			var currentTime = global::Locations.Logics.TimeManager.unscaledTime;
			var time = (currentTime - result.Info.CreatedTime);
			result.Progress = Mathf.Clamp01((float)(time / result.Info.DurationTime));
			result.LabelRemainingTime = _timeFormat.BuildFormat(result.Info.DurationTime - (float)time, false, true, true, true, true);

			// The waiting title is set when the march has arrived while gathering (hint 1) or for
			// any status past gathering (hint 2). An empty title lets the participant view show
			// the progress slider instead.
			result.TitleTroopsWaiting = string.Empty;
			if (result.Progress >= 1f || _model.Assault.Info.Status != AssaultStatus.GatheringForces)
			{
				result.TitleTroopsWaiting = _model.Assault.Info.Status == AssaultStatus.GatheringForces ? _localizationManager.Get("storm_slot_hint_1") : _localizationManager.Get("storm_slot_hint_2");
			}

		
			UpdateParticipantSlotDetailsInfo(result);
			// Notifies only this slot's view, so a tick does not rebuild the whole window.
			result.SetChanged();
		}

		/// <summary>
		/// Ignores data for any other assault, and closes every window when this assault is
		/// cancelled.
		/// </summary>
		void OnMarchChanged(AssaultClanData data)
		{
			if (!_model.Assault.Info.Id.Equals(data.Id))
			{
				return; // not our storm
			}

			if (data.Status == AssaultStatus.Cancelled)
			{ 
				_windowManager.CloseAll();
				return;

			}
			_logic.UpdateAssault(_model.Assault, data);
			// Hint and buttons are reset first, so any status other than gathering or moving to
			// the target ends with no window buttons and no hint.
			_model.Button1Action = AssaultsWindowActionType.None;
			_model.Button2Action = AssaultsWindowActionType.None;
			_model.HintName = string.Empty;

			UpdateSlots();

			// The action button's shader is reset here; ProcessGatheringForces switches it back on
			// while force start is not yet allowed.
			Target.BtnStormAction.GetComponent<ShaderSwitcher>().Switch(false);
			if (data.Status == AssaultStatus.GatheringForces)
			{
				ProcessGatheringForces();
			}
			else if (data.Status == AssaultStatus.GoesToTarget)
			{
				ProcessGoesToTarget();
			}

		
			_model.SetChanged();
		}

		/// <summary>
		/// Rebuilds the slots in three runs: participants, then free slots up to TotalParticipants,
		/// then locked slots up to MaxParticipants. With 2 participants, 4 total and 6 max, this
		/// gives 2 participant, 2 free and 2 locked slots. A run adds nothing once the count
		/// already reaches its limit. The view shows the slots in this order.
		/// </summary>
		void UpdateSlots()
		{
			_model.Slots.Clear();
			foreach (var v in _model.Assault.Participants)
			{
				var p = new ParticipantAssaultSlotModel();
				p.Info = v;
				p.Avatar = _spriteManager.GetSprite(v.Sender.Avatar);
				// Shows the sender's troops against the assault total, e.g. "300/1000".
				p.CountTroopsName = string.Format("{0}/{1}", v.Sender.CountTroops, _model.Assault.Info.TotalCountTroops);
				AddTroopsAndHero(p, v.Sender);
				UpdateParticipantProrgess(p);
				_model.Slots.Add(p);
			}
			var notEmpty = _model.Slots.Count;
			for (var i = notEmpty; i < _model.Assault.Info.TotalParticipants; ++i)
			{
				var free = new AssaultSlotModel(false);
				// Every free slot gets the same value, since the check depends only on the viewer
				// and the assault.
				free.IsActive = IsAvailableToInviteAssault();
				_model.Slots.Add(free);
			}

			notEmpty = _model.Slots.Count;
			for (var i = notEmpty; i < _model.Assault.Info.MaxParticipants; ++i)
			{
				var locked = new AssaultSlotModel(true);
				// Locked slots are active only while forces are gathering.
				locked.IsActive = _model.Assault.Info.Status == AssaultStatus.GatheringForces;
				_model.Slots.Add(locked);
			}
		}

		/// <summary>
		/// Per-slot buttons exist only while gathering. The initiator can kick anyone except
		/// themselves. A non-initiator acts only on their own slot: withdraw once their march has
		/// arrived (progress 1), otherwise speed up or cancel. Every other pairing gets no buttons
		/// and no hint.
		/// </summary>
		void UpdateParticipantSlotDetailsInfo(ParticipantAssaultSlotModel model)
		{
			model.HintName = string.Empty;
			model.Button1Action = AssaultsWindowActionType.None;
			model.Button2Action = AssaultsWindowActionType.None;
			if (_model.Assault.Info.Status != AssaultStatus.GatheringForces)
			{
				return;
			}

			var me = model.Info.UserId.Equals(_playerInfo.UserId);
			if (_model.IsInitiator && !me)
			{
				model.HintName = _localizationManager.Get("storm_slot_kick_player_hint");
				model.Button1Action = AssaultsWindowActionType.KickPlayer;
				model.Button1Name = _localizationManager.Get(LocalizableString.Kick);
			}
			else if (!_model.IsInitiator && me)
			{
				if (model.Progress >= 1f)
				{
					model.HintName = _localizationManager.Get("storm_slot_self_kick_hint");
					model.Button1Action = AssaultsWindowActionType.KickSelf;
					model.Button1Name = _localizationManager.Get("withdraw");
				}
				else
				{
					model.Button1Action = AssaultsWindowActionType.SpeedUp;
					model.Button2Action = AssaultsWindowActionType.CancelMarch;

					model.Button1Name = _localizationManager.Get("speed_up");
					model.Button2Name = _localizationManager.Get(LocalizableString.Cancel);
				}
			}
		}

		/// <summary>
		/// A free slot is joinable only when all of these hold: the viewer neither started nor
		/// joined the assault, it is gathering, the location pool holds attack units, and the
		/// assault's troops are below the total.
		/// </summary>
		bool IsAvailableToInviteAssault ()
		{
			if (_model.IsInitiator)
				return false;

			if (_model.Assault.Participants.Exists(temp => temp.UserId.Equals(_playerInfo.UserId)))
				return false;

			if (_model.Assault.Info.Status != AssaultStatus.GatheringForces)
				return false;

			if (ItemLevelCountHelper.IsEmpty(_locationModel.User.Logics.Get<LocationUnitPool>().AttakUnits))
				return false;

			if (_model.Assault.CountTroops >= _model.Assault.Info.TotalCountTroops)
				return false;

			return true;
		}

	
		void AddTroopsAndHero(ParticipantAssaultSlotModel model, MapCampaignPlayerData player)
		{
			model.Troops.Clear();
			// The hero is listed first as a troop entry with a count of 1, labelled by level
			// instead of by count.
			var hero = new TroopsData(player.UserId, player.Hero.Icon, player.Hero.Name, player.Hero.Level, 1/*compability*/);
			var heroModel = new TroopModel(hero);
			heroModel.Name = _localizationManager.Get(hero.Name);
			heroModel.Icon = _spriteManager.GetSprite(hero.Icon);
			heroModel.CountName = string.Format("{0}: {1}", _localizationManager.Get(LocalizableString.Lvl), hero.Level);
			model.Troops.Add(heroModel);
			foreach (var v in player.Troops)
			{
				var m = new TroopModel(v);
				m.Name = _localizationManager.Get(v.Name);
				m.Icon = _spriteManager.GetSprite(v.Icon);
				m.CountName = global::Utilities.TextsUtilites.GetCountableText(v.Count);
				model.Troops.Add(m);
			}
		}

		/// <summary>
		/// Force start needs at least a quarter of the troop total. With TotalCountTroops 1000 and
		/// CountTroops 200, the ratio is 0.2, so the hint asks for 1000/4 − 200 = 50 more and the
		/// start button maps to StartError. At 250 or more, the hint says force start is available.
		/// The hint is cleared once the total is reached, and non-initiators get only the hint.
		/// </summary>
		void ProcessGatheringForces()
		{
			var showForceStart = ((float)_model.Assault.CountTroops / _model.Assault.Info.TotalCountTroops) < .25f;

			if (showForceStart)
			{
				var notEnough = (_model.Assault.Info.TotalCountTroops/4f) - _model.Assault.CountTroops;
				_model.HintName = string.Format("{0} {1:N0}", _localizationManager.Get("storm_units_required_to_force_start"), notEnough);
			}
			else
			{
				_model.HintName = _localizationManager.Get("storm_force_start_availlable");
			}

			_model.HintName = _model.Assault.CountTroops >= _model.Assault.Info.TotalCountTroops ? string.Empty : _model.HintName;
			if (!_model.IsInitiator)
				return;

			_model.Button1Action = showForceStart ? AssaultsWindowActionType.StartError : AssaultsWindowActionType.Start;
			_model.Button2Action = AssaultsWindowActionType.CancelGathering;
			Target.BtnStormAction.text = _localizationManager.Get("start");
			Target.BtnStormAction.GetComponent<ShaderSwitcher>().Switch(showForceStart);
			Target.BtnStormCancel.text = _localizationManager.Get(LocalizableString.Cancel);
		}
	
		void ProcessGoesToTarget()
		{
			if (!_model.IsInitiator)
				return;

			_model.Button1Action = AssaultsWindowActionType.SpeedUp;
			_model.Button2Action = AssaultsWindowActionType.CancelMarch;
			Target.BtnStormAction.text = _localizationManager.Get("speed_up");
			Target.BtnStormCancel.text = _localizationManager.Get(LocalizableString.Cancel);
		}

		/// <summary>
		/// Data is cast to AssaultsWindowData; the viewer is the initiator when their user id
		/// matches the assault's user id.
		/// </summary>
		AssaultsWindowModel GetModel()
		{
			var m = new AssaultsWindowModel();
			m.Assault = (((AssaultsWindowData)Data).AssaultClan);
			m.IsInitiator = _playerInfo.UserId.Equals(m.Assault.Info.UserId);
			return m;
		}

		void OnBtnInfoClicked(int userId)
		{
			_actionManager.AddAction(new ActionOpenPlayerInfo(userId));
		}

		/// <summary>
		/// Maps the action type to its handler. arg is the participant slot model for clicks inside
		/// a participant slot, and null for window buttons and free or locked slots.
		/// </summary>
		void OnBtnActionClicked(AssaultsWindowActionType type, object arg)
		{
			var handlers = new Dictionary<AssaultsWindowActionType, Func<object, bool>>()
			{
				{ AssaultsWindowActionType.CancelGathering, OnCancelGatheringHandler },
				{ AssaultsWindowActionType.CancelMarch, OnCancelMarchHandler },
				{ AssaultsWindowActionType.Start, OnStartHandler },
				{ AssaultsWindowActionType.StartError, OnStartErrorHandler },
				{ AssaultsWindowActionType.SpeedUp, OnSpeedUpHandler },
				{ AssaultsWindowActionType.UnlockSlot, OnUnlockSlotHandler },
				{ AssaultsWindowActionType.TakePart, OnTakePartHandler },
				{ AssaultsWindowActionType.KickPlayer, OnKickPlayerHandler },
				{ AssaultsWindowActionType.KickSelf, OnKickSelfHandler },
			};
			handlers[type](arg);
		}

		bool OnTakePartHandler(object arg)
		{
			_actionManager.AddAction(new ActionMapOpenMarch (MarchCreateType.Storm, _model.Assault.Info.Coordinates, _model.Assault.Info.ServerId, MapFightMode.User));
			return true;
		}

		bool OnStartHandler(object arg)
		{
			_actionManager.AddAction(new ActionStartAssaultClan(_model.Assault.Info.Id, _model.Assault.CountTroops, _model.Assault.Info.TotalCountTroops));
			return true;
		}

		bool OnStartErrorHandler(object arg)
		{
			_notificationManager.NotifyError(_localizationManager.Get("err_storm_units_required_to_force_start"));
			return true;
		}

		bool OnSpeedUpHandler(object arg)
		{
			// A participant slot speeds up that participant's march, while a null arg speeds up
			// the assault's own march. The data is wrapped in AssaultClanProgressLogic to supply
			// remaining and total time.
			var data = arg is ParticipantAssaultSlotModel ? (arg as ParticipantAssaultSlotModel).Info : _model.Assault.Info;
			var march = new AssaultClanProgressLogic(data);
			_actionManager.AddAction(new AccelerationAction(data.Id, Pirates.Types.GameObjectType.March, Pirates.Types.GameActionType.Undefined, march, Data, (int)Id));
			return true;
		}

		bool OnUnlockSlotHandler(object arg)
		{
			// Opens the buy popup with no completion callback.
			var buyPopupEntity = new BuyPopupEntity
			{
				TargetAction = global::Types.ItemActionType.CancelAssaultMarch,
				TitleText = _localizationManager.Get("march_slot_unlock_up"),
				CountTitleText = _localizationManager.Get(LocalizableString.Available),
				BuyButtonText = _localizationManager.Get(LocalizableString.BuyAndUse),
				ApplyButtonText = _localizationManager.Get(LocalizableString.Apply),
				ShowNotAvaible = true,
				ShowChange = true,

				NotAvaibleText = _localizationManager.Get("not_available"),
				ChangeText = _localizationManager.Get("change"),

				OnComplete = null
			};
			_windowManager.Open(WindowId.BUY_POPUP, buyPopupEntity);
			return true;
		}
	
		bool OnCancelGatheringHandler(object arg)
		{
			_actionManager.AddAction(new ActionAssaultClanCancel(_model.Assault.Info.Id));
			return true;
		}

		bool OnCancelMarchHandler(object arg)
		{
			// Same split as speed-up: a slot model cancels that participant's march, and null
			// cancels the assault's march.
			if (arg is ParticipantAssaultSlotModel)
			{
				_mapUserMarchManager.CancelMarch((arg as ParticipantAssaultSlotModel).Info.Id);
			}
			else
			{
				_mapUserMarchManager.CancelMarch(_model.Assault.Info.Id);
			}
			return true;
		}

		/// <summary>
		/// Kick and withdraw both cancel the participant's march by id, and both read the
		/// participant slot model that the participant slot view passes as arg.
		/// </summary>
		bool OnKickPlayerHandler(object arg)
		{
			_mapUserMarchManager.CancelMarch((arg as ParticipantAssaultSlotModel).Info.Id);
			return true;
		}

		bool OnKickSelfHandler(object arg)
		{
			_mapUserMarchManager.CancelMarch((arg as ParticipantAssaultSlotModel).Info.Id);
			return true;
		}
	}
}
