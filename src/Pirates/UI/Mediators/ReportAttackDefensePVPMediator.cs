/*
 * Shows a player-versus-player attack or defense battle report in a window and lets the player
 * step through neighboring reports. Data flows from one MapActionReportSummary held in _report
 * through read-only properties into a single ReportAttackDefensePVPEntity, which the view consumes
 * step by step through its SetData enumerator. The left column is the current player's record when
 * they started the battle, otherwise the opponent's; the right column is the other party.
 * ShowStart, SetReport and the post manager event handlers all set Report and then call
 * UpdateView. UpdateView runs SetData on the task scheduler and, once it finishes, recalculates
 * column heights and hides the preloader.
 */
using Managers;
using Records;
using Utilities;
using Types;
using Records.Initialization;
namespace Pirates.UI.Mediators
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Common.Data;


	using Injection;

	using Managers;
	using Managers.Actions;

	using MVC;

	using Pirates.Net.Summary;
	using Pirates.Records;
	using Pirates.Types;
	using Pirates.UI.Components;
	using Pirates.UI.Entity;
	using Pirates.UI.Views;
	using Pirates.UI.Windows;
	using Pirates.Utilities;

	using Records;
	using Records.Initialization;

	using Tasks;

	using Types;

	using UnityEngine;

	using Utilities;

	using Debug = UnityEngine.Debug;


	public class ReportAttackDefensePVPMediator : BaseWindowMediator<ReportAttackDefensePVPView>
	{
		#region FIELDS

		[Inject] private LocalizationManager _localizationManager;

		#pragma warning disable 0649
		/// <summary>
		/// Builds the date and "HH:mm" time strings of the report in Entity.
		/// </summary>
		[Inject] private TimeFormat _timeFormat;
		[Inject] private ServerTimeManager _serverTimeManager;
		/// <summary>
		/// Used only by the repeat button, which sends the report's param to getFight.
		/// </summary>
		[Inject] public global::Net.ServerRequestManager _serverRequestManager;
		[Inject] private ActionManager _actionManager;
		[Inject] private ISpriteManager _spriteManager;
		#pragma warning restore 0649

		/// <summary>
		/// Turns a clan icon into a clan emblem, both for the two main sides and for each player in
		/// the player lists.
		/// </summary>
		[Inject] private GerbManager _gerbManager;
		/// <summary>
		/// Source of the ordered report list used for arrow navigation, and of the ADD_REPORT and
		/// CHANGE_REPORT events this mediator reacts to.
		/// </summary>
		[Inject] private PostManager _postManager;

		#pragma warning disable 0649
		/// <summary>
		/// Its PlayerInfo.UserId decides which side is "left" (see IAmInitiator) and whether a hero
		/// click opens the own hero window.
		/// </summary>
		[Inject] private PlayerProfile _playerProfile;
		[Inject] private ItemsMap _itemsMap;
		[Inject] private ItemManager _itemManager;
		#pragma warning restore 0649

		[Inject] private UnitRecordMap _unitRecordMap;
		[Inject] private BuffRecordMap _buffRecordMap;
		/// <summary>
		/// Maps a report's type and state to a ReportInfo, which supplies the failed flag and
		/// target window id, and gives the title key and banner.
		/// </summary>
		[Inject] private ReportConfigurator _reportConfigurator;

		#pragma warning disable 0649
		[Inject] private ITaskScheduler _taskScheduler;
		#pragma warning restore 0649

		[Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;

		/// <summary>
		/// Pending deferred height recalculation. UpdateHeights aborts any earlier one so that only
		/// the latest request runs.
		/// </summary>
		private ITask _updateTask = null;
		/// <summary>
		/// The running SetData task for the current entity. It is kept so ClearTask can detach
		/// SetDataComplete and abort it before a new report is drawn or the window hides.
		/// </summary>
		private ITask _dataTask = null;

		/// <summary>
		/// Whether the full-report sections (bonuses and hero containers) are shown. The full
		/// report button flips it and HideStart resets it, so the next opening starts in the
		/// compact layout.
		/// </summary>
		private bool _detailed = false;

		/// <summary>
		/// The report currently displayed. Every derived property re-reads it through Report on
		/// each access, so nothing is cached between rebuilds.
		/// </summary>
		private MapActionReportSummary _report;

		#endregion

		#region METHODS

		/// <summary>
		/// Wires the view's click events to the handlers below. If Target is missing it logs and
		/// subscribes nothing, and UnMediate then returns at the same check.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);

			if(Target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}

			Target.OnLeftArrowClick += TargetOnOnLeftArrowClick;
			Target.OnRightArrowClick += TargetOnOnRightArrowClick;
			Target.OnFullReportClick += TargetOnOnFullReportClick;
			Target.OnRepeatClick += TargetOnOnRepeatClick;
			Target.OnPlayerInfoClick += TargetOnOnPlayerInfoClick;
			Target.OnCoordinatesClick += TargetOnOnCoordinatesClick;
			Target.OnPlayerCoordinatesClick += TargetOnOnPlayerCoordinatesClick;

			Target.OnHeroAvatarClick += TargetOnOnHeroAvatarClick;
		}

		/// <summary>
		/// Detaches the handlers that Mediate attached, after the base class has run its own
		/// teardown.
		/// </summary>
		public override void UnMediate()
		{
			base.UnMediate();

			if(Target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}

			Target.OnLeftArrowClick -= TargetOnOnLeftArrowClick;
			Target.OnRightArrowClick -= TargetOnOnRightArrowClick;
			Target.OnFullReportClick -= TargetOnOnFullReportClick;
			Target.OnRepeatClick -= TargetOnOnRepeatClick;
			Target.OnPlayerInfoClick -= TargetOnOnPlayerInfoClick;
			Target.OnCoordinatesClick -= TargetOnOnCoordinatesClick;
			Target.OnHeroAvatarClick -= TargetOnOnHeroAvatarClick;
			Target.OnPlayerCoordinatesClick -= TargetOnOnPlayerCoordinatesClick;

			Target.OnHeroAvatarClick -= TargetOnOnHeroAvatarClick;
		}

		/// <summary>
		/// Draws the report passed in as window data. If Data is not a ReportWindowData, nothing is
		/// drawn, but the CHANGE_REPORT subscription is still made.
		/// </summary>
		public override void ShowStart()
		{
			base.ShowStart();

			if(Target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}

			WindowsData.ReportWindowData windowData = Data as WindowsData.ReportWindowData;
			if(windowData != null)
			{
				Report = windowData.summary;
				UpdateView();
			}

			// Subscribed on every show and removed in HideStart, so updates are only applied while
			// the window is visible.
			_postManager.CHANGE_REPORT += PostManagerOnChangeReports;
		}

		/// <summary>
		/// Resets the layout toggle, drops both post manager subscriptions and stops any running
		/// data task when the window starts hiding.
		/// </summary>
		public override void HideStart()
		{
			base.HideStart();

			_detailed = false;

			// CheckToReport may have left a one-shot ADD_REPORT handler waiting for a requested
			// report. Removing it here keeps a late arrival from redrawing a hidden window.
			_postManager.ADD_REPORT -= PostManagerOnAddReport;
			_postManager.CHANGE_REPORT -= PostManagerOnChangeReports;

			ClearTask();
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		
		/// <summary>
		/// Replaces any pending recalculation with a new one on the main thread, so repeated calls
		/// within one tick collapse into a single CalculateHeights.
		/// </summary>
		private void UpdateHeights()
		{
			if(_updateTask != null)
			{
				_updateTask.Abort();
			}
			_updateTask = _taskScheduler.Execute(UpdateColomns(), TaskThreadExecute.Main);
		}

		/// <summary>
		/// Waits one scheduler tick before CalculateHeights instead of measuring right away.
		/// </summary>
		private IEnumerator UpdateColomns()
		{
			yield return new TaskNextTick();
			Target.SolrilioComponent.CalculateHeights();
		}

		/// <summary>
		/// For the player's own id, opens the hero window with a PathWindow pointing back to this
		/// window and its data. For any other owner id, opens that player's info on the Hero tab
		/// with the same return path.
		/// </summary>
		private void TargetOnOnHeroAvatarClick(int ownerId)
		{
			if(ownerId == _playerProfile.PlayerInfo.UserId)
			{
				_windowManager.Open(WindowId.HERO_WINDOW, null, new PathWindow(Id, Data));
			}
			else
			{
				_actionManager.AddAction(new ActionOpenPlayerInfo(ownerId, PlayerInfoTab.Hero, new PathWindow(Id, Data)));
			}
		}

		/// <summary>
		/// Looks up the clicked user id among the battle's players and moves the map to that
		/// player's sector. Missing details or an unknown id do nothing.
		/// </summary>
		private void TargetOnOnPlayerCoordinatesClick(int value)
		{
			if(Details == null || Details.players == null)
			{
				return;
			}

			PlayerReportData data = Details.players.FirstOrDefault(x => x.user.id == value);
			if(data != null)
			{
				_actionManager.AddAction(new ActionGotoMapCoordinates(data.user.sectorInfo.coords));
			}
		}

		/// <summary>
		/// Moves the map to the battle location's coordinates.
		/// </summary>
		private void TargetOnOnCoordinatesClick()
		{
			_actionManager.AddAction(new ActionGotoMapCoordinates(Location.coords));
		}

		/// <summary>
		/// Opens the info window of the player whose id the view passed.
		/// </summary>
		private void TargetOnOnPlayerInfoClick(int value)
		{
			_actionManager.AddAction(new ActionOpenPlayerInfo(value));
		}

		/// <summary>
		/// Replaces the shown report when a changed report has details and is of the same kind: the
		/// same type as the current report, and a failed flag from the configurator equal to
		/// whether the current state is Failure. Ids are not compared, so any qualifying changed
		/// report takes over the window.
		/// </summary>
		private void PostManagerOnChangeReports(MapActionReportSummary report)
		{
			ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
			bool isSameKind = report.type == this.ReportInfo.type && info.failed == IsFailed;
			if(report.details != null && isSameKind)
			{
				SetReport(report);
			}
		}

		/// <summary>
		/// One-shot handler. It unsubscribes itself before drawing, so only the first report added
		/// after a CheckToReport request is shown.
		/// </summary>
		private void PostManagerOnAddReport(MapActionReportSummary report)
		{
			_postManager.ADD_REPORT -= PostManagerOnAddReport;
			SetReport(report);
		}

		/// <summary>
		/// The single place that swaps the report for the event handlers and arrows. Setting Report
		/// alone does not redraw anything.
		/// </summary>
		private void SetReport(MapActionReportSummary report)
		{
			Report = report;
			UpdateView();
		}

		/// <summary>
		/// Stops any earlier SetData run first, so its completion cannot hide the preloader or
		/// recalculate heights for stale content. It then nulls the column heights, sets the
		/// localized title, shows the preloader and starts a new data task whose completion calls
		/// SetDataComplete.
		/// </summary>
		private void UpdateView()
		{
			ClearTask();

			Target.SolrilioComponent.SetNullHeights();
			Target.TitleLabel = _localizationManager.Get(_reportConfigurator.GetTitle(Report));
			Target.Preloader = true;
			_dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
			_dataTask.Complete += SetDataComplete;
		}

		/// <summary>
		/// Drives the view's SetData enumerator while giving control back to the scheduler only
		/// after more than 10 ms have passed since the last yield. Example: steps of 3 ms each
		/// measure 3, 6, 9 and then 12 ms, so the fourth step triggers a yield and the timer
		/// restarts. Entity is built once, before the first step. Each step logs its own duration
		/// and the enumerator's Current value.
		/// </summary>
		private IEnumerator ExecuteData()
		{
			int startTick = Environment.TickCount;
			IEnumerator enumrator = Target.SetData(Entity);
			Func<bool> moveNext = () =>
									{
										int t = Environment.TickCount;
										bool next = enumrator.MoveNext();
										int dt = Environment.TickCount - t;
										Debug.Log("PROCESS:" + dt + " >>> " + enumrator.Current);
										return next;
									};
			// The time check runs after each successful step. Once MoveNext returns false the loop
			// ends without a further yield.
			while(moveNext())
			{
				int diff = Environment.TickCount - startTick;
				if(diff > 10)
				{
					startTick = Environment.TickCount;
					yield return null;
				}
			}
		}

		/// <summary>
		/// Detaches the completion handler before aborting, so nothing from the stopped task
		/// reaches SetDataComplete. The field keeps its reference, and a later call aborts the same
		/// task again.
		/// </summary>
		private void ClearTask()
		{
			if(_dataTask != null)
			{
				_dataTask.Complete -= SetDataComplete;
				_dataTask.Abort();
			}
		}

		/// <summary>
		/// Runs after SetData has fully finished: it schedules the height recalculation and then
		/// hides the preloader.
		/// </summary>
		private void SetDataComplete(ITask task)
		{
			UpdateHeights();
			Target.Preloader = false;
		}

		/// <summary>
		/// Asks the server to replay the fight identified by the report's param, cast to int. The
		/// button is hidden for deposit reports (see Entity).
		/// </summary>
		private void TargetOnOnRepeatClick()
		{
			_serverRequestManager.getFight((int)Report.param);
		}
		
		/// <summary>
		/// Flips between the compact and full layouts. Heights of inactive sections are nulled
		/// before the four containers change visibility, and a recalculation follows on the next
		/// tick.
		/// </summary>
		private void TargetOnOnFullReportClick()
		{
			_detailed = !_detailed;

			Target.SolrilioComponent.SetNullHeightsForUnactive();
			Target.YourBonusesEnable = _detailed;
			Target.EnemyBonusesEnable = _detailed;
			Target.LeftSideHeroContainerEnable = _detailed;
			Target.RightSideHeroContainerEnable = _detailed;

			UpdateHeights();
		}

		/// <summary>
		/// Moves to the report after the current one in the post manager's list. The arrow is only
		/// enabled when NextReportId is not -1.
		/// </summary>
		private void TargetOnOnRightArrowClick()
		{
			MapActionReportSummary report = _postManager.GetReport(NextReportId);
			CheckToReport(report);
		}

		/// <summary>
		/// Moves to the report before the current one in the post manager's list. The arrow is only
		/// enabled when PreviousReportId is not -1.
		/// </summary>
		private void TargetOnOnLeftArrowClick()
		{
			MapActionReportSummary report = _postManager.GetReport(PreviousReportId);
			CheckToReport(report);
		}

		/// <summary>
		/// Uses the same same-kind rule as PostManagerOnChangeReports. A report with details of the
		/// same kind is drawn in place and marked read with ReadReport(id, false). Any other report
		/// is requested through OpenReport with the window id its ReportInfo names. The ADD_REPORT
		/// handler is attached before that request, so a report delivered during the call is still
		/// caught by PostManagerOnAddReport.
		/// </summary>
		private void CheckToReport(MapActionReportSummary report)
		{
			ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
			bool isSameKind = report.type == this.ReportInfo.type && info.failed == IsFailed;
			if(report.details != null && isSameKind)
			{
				SetReport(report);
				_postManager.ReadReport(report.id, false);
			}
			else
			{
				_postManager.ADD_REPORT += PostManagerOnAddReport;
				_postManager.OpenReport(report.id, info.windowId, null);
			}
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Assembles everything the view shows for the current report. The unit, bonus, reward and
		/// player lists are each built once into locals, so each list and its Count checks come
		/// from the same instance. Player, hero and bonus containers start disabled here and are
		/// toggled later by the full report button. Win text uses UIText.Win only when IWin is
		/// true, and the key "defeat" otherwise. The arrows are enabled when a neighbor id exists,
		/// and replay is hidden for deposit reports.
		/// </summary>
		private ReportAttackDefensePVPEntity Entity
		{
			get
			{
				List<ReportRewardEntity> rewards = Rewards;
				List<ReportUnitEntity> leftSideUnits = LeftSideUnits;
				List<ReportUnitEntity> rightSideUnits = RightSideUnits;
				List<ReportBonusEntity> leftSideBonuses = LeftSideBonuses;
				List<ReportBonusEntity> rightSideBonuses = RightSideBonuses;

				List<ReportPlayerEntity> leftSidePlayers = LeftSidePlayers;
				List<ReportPlayerEntity> rightSidePlayers = RightSidePlayers;

				ReportAttackDefensePVPEntity entity = new ReportAttackDefensePVPEntity
				{
					WinDefeatText = _localizationManager.Get(IWin ? UIText.Win : "defeat"),
					Banner = _spriteManager.GetSprite(Banner),
					LocationTitleText = _localizationManager.Get("location") + ":",
					LocationValueText = _localizationManager.Get(LocationName),
					CoordinatesTitleText = _localizationManager.Get("coordinates") + ":",
					CoordinatesValueLabel = LocationFormatedCoordinates,
					DateText = _timeFormat.DateFormat2(Report.time),
					TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),
					RewardsText = RewardsText,
					RewardsContainerEnable = rewards != null && rewards.Count > 0,
					Rewards = rewards,

					LeftAttackDefenceData = LeftAttackDefenceData,
					RightAttackDefenceData = RightAttackDefenceData,

					LeftTroopsText = _localizationManager.Get("troops_lost_total"),
					RightTroopsText = _localizationManager.Get("troops_lost_total"),
					LeftNoTroopsText = _localizationManager.Get("no_troops"),
					RightNoTroopsText = _localizationManager.Get("no_troops"),
					LeftTroopsMinValue = LeftSideTroopsLostMinValue,
					RightTroopsMinValue = RightSideTroopsLostMinValue,
					LeftTroopsMaxValue = LeftSideTroopsLostMaxValue,
					RightTroopsMaxValue = RightSideTroopsLostMaxValue,
					LeftTroopsCurrentValue = LeftSideTroopsLostCurrentValue,
					RightTroopsCurrentValue = RightSideTroopsLostCurrentValue,
					LeftTroopsTextValue = LeftSideTroopsLostTextValue,
					RightTroopsTextValue = RightSideTroopsLostTextValue,
					LeftTroopsInfoEnable = LeftSideTroopsLostContainerEnable,
					RightTroopsInfoEnable = RightSideTroopsLostContainerEnable,
					LeftTroopsEmptyEnable = !LeftSideTroopsLostContainerEnable,
					RightTroopsEmptyEnable = !RightSideTroopsLostContainerEnable,
					LeftSideUnits = leftSideUnits,
					RightSideUnits = rightSideUnits,

					LeftPlayersEnable = false,
					RightPlayersEnable = false,
					LeftPlayersInfoEnable = leftSidePlayers.Count > 0,
					RightPlayersInfoEnable = rightSidePlayers.Count > 0,
					LeftPlayersEmptyEnable = leftSidePlayers.Count == 0,
					RightPlayersEmptyEnable = rightSidePlayers.Count == 0,
					LeftSidePlayers = leftSidePlayers,
					RightSidePlayers = rightSidePlayers,

					LeftHeroEnable = false,
					RightHeroEnable = false,
					LeftHeroData = LeftHeroData,
					RightHeroData = RightHeroData,


					LeftBonusesEnable = false,
					RightBonusesEnable = false,
					LeftBonusesLabel = _localizationManager.Get("player_bns"),
					RightBonusesLabel = _localizationManager.Get("player_bns"),
					LeftNoBonusesText = _localizationManager.Get("no_bns"),
					RightNoBonusesText = RightSideNoBonusesText,
					LeftBonusesInfoEnable = LeftSideBonusesEnable,
					RightBonusesInfoEnable = RightSideBonusesEnable,
					LeftBonusesEmptyEnable = !LeftSideBonusesEnable,
					RightBonusesEmptyEnable = !RightSideBonusesEnable,
					LeftBonuses = leftSideBonuses,
					RightBonuses = rightSideBonuses,

					FullReportButtonText = _localizationManager.Get("report_full"),
					FullReportButtonEnable = true,
					RepeatButtonEnable = !IsDeposite,
					RepeatButtonText = _localizationManager.Get(UIText.REPLAY),

					RightArrowEnable = NextReportId != -1,
					LeftArrowEnable = PreviousReportId != -1,
				};
				return entity;
			}
		}

		/// <summary>
		/// Uses the key "battle_recource_lost" only for an unsuccessful defense, and "reward" for
		/// every other type and state.
		/// </summary>
		public string RewardsText
		{
			get
			{
				return _localizationManager.Get(ReportType == ReportType.Defense && State == ReportStateType.UnSuccessfull
												? "battle_recource_lost"
												: "reward");
			}
		}

		/// <summary>
		/// Builds one reward row per item in DetailsItems, in ascending id order. An item whose id
		/// and level have no record is logged and skipped, so the rest of the list still shows.
		/// Action permit items use the icon name with "_small" appended, and only materials show
		/// the level-colored background sprite.
		/// </summary>
		private List<ReportRewardEntity> Rewards
		{
			get
			{
				List<ReportRewardEntity> list = new List<ReportRewardEntity>();
				foreach(ItemLevelCount itemLevelCount in DetailsItems)
				{
					ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(itemLevelCount.id, itemLevelCount.level);
					if(itemRecord == null)
					{

						Log.Exception(new NullReferenceException());
						continue;
					}

					ReportRewardEntity entity = new ReportRewardEntity()
					{
						Id = itemLevelCount.id,
						IconSprite = _spriteManager.GetSprite(itemRecord.type == ItemTypes.ActionPermit ? itemRecord.icon + "_small" : itemRecord.icon),
						Background = _colorLevelItemConfigurator.GetInfo(itemRecord.level).rectItemSprite,
						ShowBackground = itemRecord.type == ItemTypes.Material,
						Title = _localizationManager.Get(itemRecord.name) + ":",
						Description = PriceFormat.FormatWhite(itemLevelCount.count),
						ShowCheck = false,
						ShowCross = false,
					};
					list.Add(entity);
				}
				return list;
			}
		}

		/// <summary>
		/// Builds the right side's bonus rows from its buff ids. An empty list is returned when
		/// that side or its buff array is missing. Records are grouped by buffId rather than by
		/// their own id; the first record of a group is copied in with its id, name, value type and
		/// value.
		/// </summary>
		private List<ReportBonusEntity> RightSideBonuses
		{
			get
			{
				Dictionary<int, BuffRecord> buffsRecordCollection = new Dictionary<int, BuffRecord>();
				List<ReportBonusEntity> list = new List<ReportBonusEntity>();
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.buffs == null)
				{
					return list;
				}
				foreach(int buffId in rightSideData.buffs)
				{
					// An id unknown to the buff map is logged and left out of the rows.
					BuffRecord buffRecord = _buffRecordMap.GetBuff(buffId);
					if(buffRecord == null)
					{
						Log.Exception(new NullReferenceException());
					}
					else
					{
						BuffRecord _record;
						if(!buffsRecordCollection.TryGetValue(buffRecord.buffId, out _record))
						{
							buffsRecordCollection.Add(buffRecord.buffId,
														new BuffRecord
														{
															id = buffRecord.id,
															name = buffRecord.name,
															valueType = buffRecord.valueType,
															value = buffRecord.value,
														});
						}
						else
						{
							_record.value += buffRecord.value;
						}
					}
				}
				// Percent and multiplier-percent values are shown as their absolute value followed
				// by "%". Any other type is cast to int and formatted with FormatWhite, which
				// drops any fractional part.
				foreach(BuffRecord buffRecord in buffsRecordCollection.Values)
				{
					string value;
					string percent = string.Empty;
					if(buffRecord.valueType == BuffMathType.PERCENT || buffRecord.valueType == BuffMathType.MULT_PERCENT)
					{
						value = Math.Abs(buffRecord.value).ToString();
						percent = "%";
					}
					else
					{
						value = PriceFormat.FormatWhite((int) buffRecord.value);
					}
					list.Add(new ReportBonusEntity
					{
						Id = buffRecord.id,
						Title = _localizationManager.Get(buffRecord.name),
						Description = value + percent,
					});
				}
				return list;
			}
		}

		/// <summary>
		/// Builds bonus rows for the left side, with the same grouping by buffId and the same value
		/// formatting as RightSideBonuses.
		/// </summary>
		private List<ReportBonusEntity> LeftSideBonuses
		{
			get
			{
				Dictionary<int, BuffRecord> buffsRecordCollection = new Dictionary<int, BuffRecord>();
				List<ReportBonusEntity> list = new List<ReportBonusEntity>();
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.buffs == null)
				{
					return list;
				}
				foreach(int buffId in leftSideData.buffs)
				{
					BuffRecord buffRecord = _buffRecordMap.GetBuff(buffId);
					if(buffRecord == null)
					{
						Log.Exception(new NullReferenceException());
					}
					else
					{
						BuffRecord _record;
						if(!buffsRecordCollection.TryGetValue(buffRecord.buffId, out _record))
						{
							buffsRecordCollection.Add(buffRecord.buffId,
														new BuffRecord
														{
															id = buffRecord.id,
															name = buffRecord.name,
															valueType = buffRecord.valueType,
															value = buffRecord.value,
														});
						}
						else
						{
							_record.value += buffRecord.value;
						}
					}
				}
				foreach(BuffRecord buffRecord in buffsRecordCollection.Values)
				{
					string value;
					string percent = string.Empty;
					if(buffRecord.valueType == BuffMathType.PERCENT || buffRecord.valueType == BuffMathType.MULT_PERCENT)
					{
						value = Math.Abs(buffRecord.value).ToString();
						percent = "%";
					}
					else
					{
						value = PriceFormat.FormatWhite((int) buffRecord.value);
					}
					list.Add(new ReportBonusEntity
					{
						Id = buffRecord.id,
						Title = _localizationManager.Get(buffRecord.name),
						Description = value + percent,
					});
				}
				return list;
			}
		}

		/// <summary>
		/// Flattens the units of every right-side player into rows, each titled with red dead
		/// count, a slash and the total count; a count of -1 is shown as "???". Without a unit
		/// record, or a level record for the unit's level, the row keeps the default avatar icon
		/// and an empty name key. Without a unit record the train position stays -1. Rows are
		/// sorted by level, then by train position. Example: (level 2, pos 3), (1, 5), (1, -1)
		/// become (1, -1), (1, 5), (2, 3).
		/// </summary>
		private List<ReportUnitEntity> RightSideUnits
		{
			get
			{
				List<ReportUnitEntity> _units = new List<ReportUnitEntity>();
				if(Details == null)
				{
					return _units;
				}
				foreach(PlayerReportData playerReportData in RightPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						string deadText = PriceFormat.FormatMax3Symbols(itemReportInfo.dead);
						string countText = itemReportInfo.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(itemReportInfo.count);
						string icon = "player_avatar_icon_0";
						string localizableKeyUnitName = string.Empty;
						int trainPosition = -1;
						UnitRecord unitRecord = _unitRecordMap.GetById(itemReportInfo.id);
						UnitLevelRecord unitLevelRecord = null;
						if(unitRecord != null)
						{
							unitLevelRecord = unitRecord.GetLevelInfo(itemReportInfo.level);
							if(unitLevelRecord != null)
							{
								icon = unitLevelRecord.prefabInfo;
								localizableKeyUnitName = unitLevelRecord.name;
							}
							trainPosition = unitRecord.trainPosition;
						}
						_units.Add(new ReportUnitEntity
						{
							Id = itemReportInfo.id,
							Level = itemReportInfo.level,
							TrainPosition = trainPosition,
							Title = "<color=#e73434>" + deadText + "</color>/" + countText,
							IconSprite = _spriteManager.GetSprite(icon),
							FormattedMessage = TextReportFormat.NameAndLossesFormat(_localizationManager.Get(localizableKeyUnitName), TextReportFormat.UnitsLossesInfoFormat(itemReportInfo.dead, itemReportInfo.count, true)),
						});
					}
				}
				return _units.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
			}
		}

		/// <summary>
		/// Builds left-side unit rows with the same fallbacks, title format and ordering as
		/// RightSideUnits, over the players returned by LeftPlayers.
		/// </summary>
		private List<ReportUnitEntity> LeftSideUnits
		{
			get
			{
				List<ReportUnitEntity> _units = new List<ReportUnitEntity>();
				foreach(PlayerReportData playerReportData in LeftPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						string deadText = PriceFormat.FormatMax3Symbols(itemReportInfo.dead);
						string countText = itemReportInfo.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(itemReportInfo.count);
						string tempAvatar = "player_avatar_icon_0";
						string localizableKeyUnitName = string.Empty;
						int trainPosition = -1;
						UnitRecord unitRecord = _unitRecordMap.GetById(itemReportInfo.id);
						UnitLevelRecord unitLevelRecord = null;
						if(unitRecord != null)
						{
							unitLevelRecord = unitRecord.GetLevelInfo(itemReportInfo.level);
							if(unitLevelRecord != null)
							{
								tempAvatar = unitLevelRecord.prefabInfo;
								localizableKeyUnitName = unitLevelRecord.name;
							}
							trainPosition = unitRecord.trainPosition;
						}
						_units.Add(new ReportUnitEntity
						{
							Id = itemReportInfo.id,
							Level = itemReportInfo.level,
							TrainPosition = trainPosition,
							Title = "<color=#e73434>" + deadText + "</color>/" + countText,
							IconSprite = _spriteManager.GetSprite(tempAvatar),
							FormattedMessage = TextReportFormat.NameAndLossesFormat(_localizationManager.Get(localizableKeyUnitName), TextReportFormat.UnitsLossesInfoFormat(itemReportInfo.dead, itemReportInfo.count, true)),
						});
					}
				}
				return _units.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
			}
		}

		/// <summary>
		/// One row per right-side player, so reinforcements get their own rows. The name is green
		/// when the right side won and red otherwise. Coordinates are formatted as "x:..., y:...".
		/// A player without a clan gets the localized CLAN_ABSENT text, and GetGerb is called with
		/// a null icon.
		/// </summary>
		private List<ReportPlayerEntity> RightSidePlayers
		{
			get
			{
				List<ReportPlayerEntity> list = new List<ReportPlayerEntity>();
				if(Details == null || Details.players == null)
				{
					return list;
				}
				foreach(PlayerReportData playerReportData in RightPlayers)
				{
					ShortClanInfo clanInfo = playerReportData.user.clanInfo;
					global::Point crd = playerReportData.user.sectorInfo.coords;
					ReportPlayerEntity entity = new ReportPlayerEntity
					{
						Id = playerReportData.user.id,
						TitleText = string.Empty,
						NameText = playerReportData.user.name,
						NameColor = RightSideWin ? ColorConstants.DARK_GREEN_TEXT : ColorConstants.DARK_RED_TEXT,
						CoordinatesTitle = _localizationManager.Get("coordinates") + ":",
						CoordinatesValue = "x:" + crd.x + ", y:" + crd.y,
						Avatar = _spriteManager.GetSprite(playerReportData.user.icon),
						ClanGerb = _gerbManager.GetGerb(clanInfo == null ? null : clanInfo.icon),
						ClanNameTitle = _localizationManager.Get(UIText.Clan) + ":",
						ClanNameValue = clanInfo == null ? _localizationManager.Get(UIText.CLAN_ABSENT) : clanInfo.name,
						PowerTitle = _localizationManager.Get("power") + ":",
						PowerValue = playerReportData.user.rating.ToString(),
						PowerLostTitle = _localizationManager.Get("power_lost") + ":",
						PowerLostValue = playerReportData.userRatingChange.ToString(),
					};
					list.Add(entity);
				}
				return list;
			}
		}

		/// <summary>
		/// Builds one row per left-side player, with the same layout as RightSidePlayers and the
		/// name colored by LeftSideWin.
		/// </summary>
		private List<ReportPlayerEntity> LeftSidePlayers
		{
			get
			{
				List<ReportPlayerEntity> list = new List<ReportPlayerEntity>();
				if(Details == null || Details.players == null)
				{
					return list;
				}
				foreach(PlayerReportData playerReportData in LeftPlayers)
				{
					ShortClanInfo clanInfo = playerReportData.user.clanInfo;
					global::Point crd = playerReportData.user.sectorInfo.coords;
					ReportPlayerEntity entity = new ReportPlayerEntity
					{
						Id = playerReportData.user.id,
						TitleText = string.Empty,
						NameText = playerReportData.user.name,
						NameColor = LeftSideWin ? ColorConstants.DARK_GREEN_TEXT : ColorConstants.DARK_RED_TEXT,
						CoordinatesTitle = _localizationManager.Get("coordinates") + ":",
						CoordinatesValue = "x:" + crd.x + ", y:" + crd.y,
						Avatar = _spriteManager.GetSprite(playerReportData.user.icon),
						ClanGerb = _gerbManager.GetGerb(clanInfo == null ? null : clanInfo.icon),
						ClanNameTitle = _localizationManager.Get(UIText.Clan) + ":",
						ClanNameValue = clanInfo == null ? _localizationManager.Get(UIText.CLAN_ABSENT) : clanInfo.name,
						PowerTitle = _localizationManager.Get("power") + ":",
						PowerValue = playerReportData.user.rating.ToString(),
						PowerLostTitle = _localizationManager.Get("power_lost") + ":",
						PowerLostValue = playerReportData.userRatingChange.ToString(),
					};
					list.Add(entity);
				}
				return list;
			}
		}

		/// <summary>
		/// When the right side has no hero, the error container with "hero_absent" is shown instead
		/// of the main one, and the name, level and experience texts are empty with a null icon.
		/// OwnerId is the side's user id, or -1, and is passed back by hero avatar clicks.
		/// </summary>
		private ReportHeroEntity RightHeroData
		{
			get
			{
				return new ReportHeroEntity
						{
							OwnerId = RightSideId,
							Title = _localizationManager.Get(UIText.Hero),
							Name = RightSideHeroName,
							Icon = RightSideHeroIcon,
							LevelTitleText = _localizationManager.Get(UIText.Lvl_b) + ":",
							LevelValueText = RightSideHeroLevel,
							ExperienceTitleText = _localizationManager.Get("experience") + ":",
							ExperienceValueText = RightSideHeroExperience,
							ExperienceBattleTitleText = _localizationManager.Get("exp_battle") + ":",
							ExperienceBattleValueText = RightSideHeroExperienceBattle,
							ErrorLabel = _localizationManager.Get("hero_absent"),
							ErrorContainerEnable = !RightSideHeroInfoEnable,
							MainContainerEnable = RightSideHeroInfoEnable,
						};
			}
		}

		/// <summary>
		/// Builds the left hero card with the same fallbacks as RightHeroData; its OwnerId is the
		/// left user id, or -1 when that side is missing.
		/// </summary>
		private ReportHeroEntity LeftHeroData
		{
			get
			{
				return new ReportHeroEntity
				{
					OwnerId = LeftSideId,
					Title = _localizationManager.Get(UIText.Hero),
					Name = LeftSideHeroName,
					Icon = LeftSideHeroIcon,
					LevelTitleText = _localizationManager.Get(UIText.Lvl_b) + ":",
					LevelValueText = LeftSideHeroLevel,
					ExperienceTitleText = _localizationManager.Get("experience") + ":",
					ExperienceValueText = LeftSideHeroExperience,
					ExperienceBattleTitleText = _localizationManager.Get("exp_battle") + ":",
					ExperienceBattleValueText = LeftSideHeroExperienceBattle,
					ErrorLabel = _localizationManager.Get("hero_absent"),
					ErrorContainerEnable = !LeftSideHeroInfoEnable,
					MainContainerEnable = LeftSideHeroInfoEnable,
				};
			}
		}

		/// <summary>
		/// Header card for the right side. It is labelled Defence when the current player started
		/// the battle, and Attack otherwise, the mirror of the left card. Name, avatar, clan,
		/// rating and power-lost values fall back to empty strings or null when that side's record
		/// is missing.
		/// </summary>
		private ReportPlayerEntity RightAttackDefenceData
		{
			get
			{
				return new ReportPlayerEntity
						{
							Id = RightSideId,

							TitleText = _localizationManager.Get(IAmInitiator ? UIText.Defence : UIText.Attack),
							NameText = RightSideName,
							NameColor = RightSideWin ? ColorConstants.DARK_GREEN_TEXT : ColorConstants.DARK_RED_TEXT,
							CoordinatesTitle = _localizationManager.Get("coordinates") + ":",
							CoordinatesValue = RightSideFormatedCoords,
							Avatar = RightSideAvatar,
							ClanGerb = RightSideClanGerb,
							ClanNameTitle = _localizationManager.Get(UIText.Clan) + ":",
							ClanNameValue = RightSideClanName,
							PowerTitle = _localizationManager.Get("power") + ":",
							PowerValue = RightSideRating,
							PowerLostTitle = _localizationManager.Get("power_lost") + ":",
							PowerLostValue = RightSidePowerLost,
						};
			}
		}

		/// <summary>
		/// Header card for the left side: labelled Attack when the current player is the initiator,
		/// and Defence otherwise.
		/// </summary>
		private ReportPlayerEntity LeftAttackDefenceData
		{
			get
			{
				return new ReportPlayerEntity
						{
							Id = LeftSideId,

							TitleText = _localizationManager.Get(IAmInitiator ? UIText.Attack : UIText.Defence),
							NameText = LeftSideName,
							NameColor = LeftSideWin ? ColorConstants.DARK_GREEN_TEXT : ColorConstants.DARK_RED_TEXT,
							CoordinatesTitle = _localizationManager.Get("coordinates") + ":",
							CoordinatesValue = LeftSideFormatedCoords,
							Avatar = LeftSideAvatar,
							ClanGerb = LeftSideClanGerb,
							ClanNameTitle = _localizationManager.Get(UIText.Clan) + ":",
							ClanNameValue = LeftSideClanName,
							PowerTitle = _localizationManager.Get("power") + ":",
							PowerValue = LeftSideRating,
							PowerLostTitle = _localizationManager.Get("power_lost") + ":",
							PowerLostValue = LeftSidePowerLost,
						};
			}
		}

		/// <summary>
		/// Only the right side's empty-bonus text depends on the outcome: "bns_attack_defeat" when
		/// the report is unsuccessful, and "no_bns" in every other case.
		/// </summary>
		private string RightSideNoBonusesText
		{
			get
			{
				return State == ReportStateType.UnSuccessfull ? _localizationManager.Get("bns_attack_defeat") : _localizationManager.Get("no_bns");
			}
		}

		/// <summary>
		/// True when the right side's raw buff id array is non-empty. It does not check whether
		/// those ids resolve, so it can be true while RightSideBonuses returns no rows.
		/// </summary>
		private bool RightSideBonusesEnable
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.buffs == null)
				{
					return false;
				}
				return rightSideData.buffs.Length > 0;
			}
		}

		private bool LeftSideBonusesEnable
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.buffs == null)
				{
					return false;
				}
				return leftSideData.buffs.Length > 0;
			}
		}

		/// <summary>
		/// True when the right side's record or its unit array is missing, or the array is empty.
		/// </summary>
		private bool RightSideNoTroopsEnable
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				return rightSideData == null || rightSideData.units == null ? true : rightSideData.units.Length == 0;
			}
		}

		/// <summary>
		/// Left-side counterpart of RightSideNoTroopsEnable.
		/// </summary>
		private bool YourNoTroopsEnable
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				return leftSideData == null || leftSideData.units == null ? true : leftSideData.units.Length == 0;
			}
		}

		/// <summary>
		/// Looks only at the single left-side record's units, while the totals below add up every
		/// left-side player. A reinforcing player's units therefore count toward the totals but not
		/// toward this flag.
		/// </summary>
		private bool LeftSideTroopsLostContainerEnable
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				return leftSideData == null || leftSideData.units == null ? false : leftSideData.units.Length > 0;
			}
		}

		/// <summary>
		/// Same rule as LeftSideTroopsLostContainerEnable, applied to the single right-side
		/// record's units.
		/// </summary>
		private bool RightSideTroopsLostContainerEnable
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				return rightSideData == null || rightSideData.units == null ? false : rightSideData.units.Length > 0;
			}
		}

		/// <summary>
		/// The loss bars always start at zero.
		/// </summary>
		private int LeftSideTroopsLostMinValue
		{
			get { return 0; }
		}

		private int RightSideTroopsLostMinValue
		{
			get { return 0; }
		}

		/// <summary>
		/// Sums the raw counts of every left-side unit, so an unknown count of -1 enters as -1.
		/// Example: counts 10 and -1 give 9.
		/// </summary>
		private int LeftSideTroopsLostMaxValue
		{
			get
			{
				int totalCount = 0;
				List<PlayerReportData> leftPlayers = LeftPlayers;
				foreach(PlayerReportData playerReportData in leftPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						totalCount += itemReportInfo.count;
					}
				}
				return totalCount;
			}
		}

		/// <summary>
		/// Right-side sum of raw unit counts, built the same way as LeftSideTroopsLostMaxValue.
		/// </summary>
		private int RightSideTroopsLostMaxValue
		{
			get
			{
				int totalCount = 0;
				List<PlayerReportData> rightPlayers = RightPlayers;
				foreach(PlayerReportData playerReportData in rightPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						totalCount += itemReportInfo.count;
					}
				}
				return totalCount;
			}
		}

		/// <summary>
		/// Total dead across all left-side players' units, used as the bar's current value.
		/// </summary>
		private int LeftSideTroopsLostCurrentValue
		{
			get
			{
				int totalDead = 0;
				List<PlayerReportData> leftPlayers = LeftPlayers;
				foreach(PlayerReportData playerReportData in leftPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						totalDead += itemReportInfo.dead;
					}
				}
				return totalDead;
			}
		}

		/// <summary>
		/// Total dead across all right-side players' units.
		/// </summary>
		private int RightSideTroopsLostCurrentValue
		{
			get
			{
				int totalDead = 0;
				List<PlayerReportData> rightPlayers = RightPlayers;
				foreach(PlayerReportData playerReportData in rightPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						totalDead += itemReportInfo.dead;
					}
				}
				return totalDead;
			}
		}

		/// <summary>
		/// Red total dead, a slash, then the total count. Any unit with count -1 replaces the whole
		/// total with "???". Example: dead 3 and 2 with counts 10 and -1 gives red "5" followed by
		/// "/???".
		/// </summary>
		private string LeftSideTroopsLostTextValue
		{
			get
			{
				bool isCountUnknown = false;
				int totalDead = 0;
				int totalCount = 0;
				List<PlayerReportData> leftPlayers = LeftPlayers;
				foreach(PlayerReportData playerReportData in leftPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						totalDead += itemReportInfo.dead;
						totalCount += itemReportInfo.count;
						if (itemReportInfo.count == -1)
						{
							isCountUnknown = true;
						}
					}
				}
				return "<color=#e73434>" + PriceFormat.FormatWhite(totalDead) + "</color>/" + (isCountUnknown ? "???" : PriceFormat.FormatWhite(totalCount));
			}
		}

		/// <summary>
		/// Builds the right side's "dead/total" text with the same "???" rule as
		/// LeftSideTroopsLostTextValue.
		/// </summary>
		private string RightSideTroopsLostTextValue
		{
			get
			{
				bool isCountUnknown = false;
				int totalDead = 0;
				int totalCount = 0;
				List<PlayerReportData> rightPlayers = RightPlayers;
				foreach(PlayerReportData playerReportData in rightPlayers)
				{
					foreach(ItemReportInfo itemReportInfo in playerReportData.units)
					{
						totalDead += itemReportInfo.dead;
						totalCount += itemReportInfo.count;
						if(itemReportInfo.count == -1)
						{
							isCountUnknown = true;
						}
					}
				}
				return "<color=#e73434>" + PriceFormat.FormatWhite(totalDead) + "</color>/" + (isCountUnknown ? "???" : PriceFormat.FormatWhite(totalCount));
			}
		}

		/// <summary>
		/// Experience the right hero gained in this battle, or an empty string when there is no
		/// hero.
		/// </summary>
		private string RightSideHeroExperienceBattle
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.hero == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(rightSideData.hero.expChange);
			}
		}

		private string LeftSideHeroExperienceBattle
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.hero == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(leftSideData.hero.expChange);
			}
		}

		/// <summary>
		/// The right hero's experience total, or an empty string when there is no hero.
		/// </summary>
		private string RightSideHeroExperience
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.hero == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(rightSideData.hero.experience);
			}
		}

		private string LeftSideHeroExperience
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.hero == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(leftSideData.hero.experience);
			}
		}

		/// <summary>
		/// The right hero's level as plain text, or an empty string when there is no hero.
		/// </summary>
		private string RightSideHeroLevel
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.hero == null)
				{
					return string.Empty;
				}
				return rightSideData.hero.level.ToString();
			}
		}

		private string LeftSideHeroLevel
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.hero == null)
				{
					return string.Empty;
				}
				return leftSideData.hero.level.ToString();
			}
		}

		/// <summary>
		/// Returns null with no hero. Otherwise it looks up the hero's quest icon from its unit
		/// record at the hero's level; if either record is missing, an empty path is passed to the
		/// sprite manager.
		/// </summary>
		private AsyncSprite RightSideHeroIcon
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.hero == null)
				{
					return null;
				}
				string path = string.Empty;
				UnitRecord unitRecord = _unitRecordMap.GetById(rightSideData.hero.unitId);
				if(unitRecord != null)
				{
					UnitLevelRecord unitLevelRecord = unitRecord.GetLevelInfo(rightSideData.hero.level);
					if(unitLevelRecord != null)
					{
						path = unitLevelRecord.prefabQuestIcon;
					}
				}
				return _spriteManager.GetSprite(path);
			}
		}

		/// <summary>
		/// Resolves the left hero's quest icon with the same lookup and null or empty-path
		/// fallbacks as RightSideHeroIcon.
		/// </summary>
		private AsyncSprite LeftSideHeroIcon
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.hero == null)
				{
					return null;
				}
				string path = string.Empty;
				UnitRecord unitRecord = _unitRecordMap.GetById(leftSideData.hero.unitId);
				if(unitRecord != null)
				{
					UnitLevelRecord unitLevelRecord = unitRecord.GetLevelInfo(leftSideData.hero.level);
					if(unitLevelRecord != null)
					{
						path = unitLevelRecord.prefabQuestIcon;
					}
				}
				return _spriteManager.GetSprite(path);
			}
		}

		private string RightSideHeroName
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.hero == null)
				{
					return string.Empty;
				}
				return rightSideData.hero.name;
			}
		}

		private string LeftSideHeroName
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.hero == null)
				{
					return string.Empty;
				}
				return leftSideData.hero.name;
			}
		}

		/// <summary>
		/// True only when the right side's record exists and carries a hero. It chooses between the
		/// hero card and the "hero_absent" message.
		/// </summary>
		private bool RightSideHeroInfoEnable
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				return rightSideData != null && rightSideData.hero != null;
			}
		}

		private bool LeftSideHeroInfoEnable
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				return leftSideData != null && leftSideData.hero != null;
			}
		}

		/// <summary>
		/// The right side's rating change in the battle, formatted; empty when that side's record
		/// is missing.
		/// </summary>
		private string RightSidePowerLost
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(rightSideData.userRatingChange);
			}
		}

		private string LeftSidePowerLost
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(leftSideData.userRatingChange);
			}
		}

		/// <summary>
		/// The right player's current rating, formatted; empty when there is no user.
		/// </summary>
		private string RightSideRating
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(rightSideData.user.rating);
			}
		}

		private string LeftSideRating
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null)
				{
					return string.Empty;
				}
				return PriceFormat.FormatWhite(leftSideData.user.rating);
			}
		}

		/// <summary>
		/// Falls back to the localized CLAN_ABSENT text when there is no side, user or clan.
		/// </summary>
		private string RightSideClanName
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null || rightSideData.user.clanInfo == null)
				{
					return _localizationManager.Get(UIText.CLAN_ABSENT);
				}
				return rightSideData.user.clanInfo.name;
			}
		}

		private string LeftSideClanName
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null || leftSideData.user.clanInfo == null)
				{
					return _localizationManager.Get(UIText.CLAN_ABSENT);
				}
				return leftSideData.user.clanInfo.name;
			}
		}

		/// <summary>
		/// Returns null rather than calling GetGerb when there is no clan; the player rows do call
		/// GetGerb with a null icon.
		/// </summary>
		private GerbEntity RightSideClanGerb
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null || rightSideData.user.clanInfo == null)
				{
					return null;
				}
				return _gerbManager.GetGerb(rightSideData.user.clanInfo.icon);
			}
		}

		private GerbEntity LeftSideClanGerb
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null || leftSideData.user.clanInfo == null)
				{
					return null;
				}
				return _gerbManager.GetGerb(leftSideData.user.clanInfo.icon);
			}
		}

		/// <summary>
		/// Gives the same result as RightSideClanName.
		/// </summary>
		private string RightSideClanTitle
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null || rightSideData.user.clanInfo == null)
				{
					return _localizationManager.Get(UIText.CLAN_ABSENT);
				}
				return rightSideData.user.clanInfo.name;
			}
		}

		private string LeftSideClanTitle
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null || leftSideData.user.clanInfo == null)
				{
					return _localizationManager.Get(UIText.CLAN_ABSENT);
				}
				return leftSideData.user.clanInfo.name;
			}
		}

		/// <summary>
		/// The right player's avatar sprite, or null when there is no user.
		/// </summary>
		private AsyncSprite RightSideAvatar
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null)
				{
					return null;
				}
				return _spriteManager.GetSprite(rightSideData.user.icon);
			}
		}

		private AsyncSprite LeftSideAvatar
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null)
				{
					return null;
				}
				return _spriteManager.GetSprite(leftSideData.user.icon);
			}
		}

		/// <summary>
		/// Example: sector coordinates (12, 34) become "x:12, y:34"; the result is empty when the
		/// user or sector info is missing.
		/// </summary>
		private string RightSideFormatedCoords
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null || rightSideData.user.sectorInfo == null)
				{
					return string.Empty;
				}
				global::Point c = rightSideData.user.sectorInfo.coords;
				return "x:" + c.x.ToString() + ", y:" + c.y.ToString();
			}
		}

		private string LeftSideFormatedCoords
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null || leftSideData.user.sectorInfo == null)
				{
					return string.Empty;
				}
				global::Point c = leftSideData.user.sectorInfo.coords;
				return "x:" + c.x.ToString() + ", y:" + c.y.ToString();
			}
		}

		private string RightSideName
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null)
				{
					return string.Empty;
				}
				return rightSideData.user.name;
			}
		}

		private string LeftSideName
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null)
				{
					return string.Empty;
				}
				return leftSideData.user.name;
			}
		}

		/// <summary>
		/// -1 marks a missing side. It feeds the card ids, hero owner ids and the win checks.
		/// </summary>
		private int RightSideId
		{
			get
			{
				PlayerReportData rightSideData = RightSideData;
				if(rightSideData == null || rightSideData.user == null)
				{
					return -1;
				}
				return rightSideData.user.id;
			}
		}

		private int LeftSideId
		{
			get
			{
				PlayerReportData leftSideData = LeftSideData;
				if(leftSideData == null || leftSideData.user == null)
				{
					return -1;
				}
				return leftSideData.user.id;
			}
		}

		/// <summary>
		/// In a defense report, the right side wins only when it is not the initiator and the state
		/// is Successfull. In any other type, the initiator wins on Successfull and a non-initiator
		/// wins on UnSuccessfull. Example: an attack the current player started that ends
		/// UnSuccessfull puts the opponent on the right, and the right is colored green. Failure
		/// and Unknown states make neither side win.
		/// </summary>
		private bool RightSideWin
		{
			get
			{
				if(ReportType == ReportType.Defense)
				{
					return RightSideId != InitiatorId && State == ReportStateType.Successfull;
				}
				return RightSideId == InitiatorId && State == ReportStateType.Successfull || RightSideId != InitiatorId && State == ReportStateType.UnSuccessfull;
			}
		}

		/// <summary>
		/// Left-side version of RightSideWin, with the same defense and other-type rules applied to
		/// LeftSideId.
		/// </summary>
		private bool LeftSideWin
		{
			get
			{
				if(ReportType == ReportType.Defense)
				{
					return LeftSideId != InitiatorId && State == ReportStateType.Successfull;
				}
				return LeftSideId == InitiatorId && State == ReportStateType.Successfull || LeftSideId != InitiatorId && State == ReportStateType.UnSuccessfull;
			}
		}

		/// <summary>
		/// Returns null without details. Otherwise it returns every player whose side equals the
		/// right record's side. If that record is missing, RightSide is Undefined and players with
		/// an Undefined side are collected.
		/// </summary>
		private List<PlayerReportData> RightPlayers
		{
			get
			{
				List<PlayerReportData> list = new List<PlayerReportData>();
				if(Details == null)
				{
					return null;
				}
				foreach(PlayerReportData playerReportData in Details.players)
				{
					if(playerReportData.side == RightSide)
					{
						list.Add(playerReportData);
					}
				}
				return list;
			}
		}

		/// <summary>
		/// Collects every player on the left record's side, with the same null and Undefined
		/// behavior as RightPlayers.
		/// </summary>
		private List<PlayerReportData> LeftPlayers
		{
			get
			{
				List<PlayerReportData> list = new List<PlayerReportData>();
				if(Details == null)
				{
					return null;
				}
				foreach(PlayerReportData playerReportData in Details.players)
				{
					if(playerReportData.side == LeftSide)
					{
						list.Add(playerReportData);
					}
				}
				return list;
			}
		}

		private bool LeftSideHeroEnable
		{
			get
			{
				return LeftSideData != null && LeftSideData.hero != null;
			}
		}

		private bool RightSideHeroEnable
		{
			get
			{
				return RightSideData != null && RightSideData.hero != null;
			}
		}

		/// <summary>
		/// The side value of the right record, used to gather its team in RightPlayers; Undefined
		/// without details or a record.
		/// </summary>
		private ReportSideType RightSide
		{
			get
			{
				if(Details == null || RightSideData == null)
				{
					return ReportSideType.Undefined;
				}
				return RightSideData.side;
			}
		}

		private ReportSideType LeftSide
		{
			get
			{
				if(Details == null || LeftSideData == null)
				{
					return ReportSideType.Undefined;
				}
				return LeftSideData.side;
			}
		}

		/// <summary>
		/// The opponent's record when the current player started the battle, and the initiator's
		/// otherwise, matched by user id. Example: initiator 7, opponent 9, current player 9:
		/// IAmInitiator is false, so the right side is 7 and the left side is 9. A viewer who is
		/// neither party sees the initiator on the right.
		/// </summary>
		private PlayerReportData RightSideData
		{
			get
			{
				if(Details == null)
				{
					return null;
				}
				var id = IAmInitiator ? Details.opponentId : Details.initiatorId;
				return Details.players.FirstOrDefault(x => x.user.id == id);
			}
		}

		private PlayerReportData LeftSideData
		{
			get
			{
				if(Details == null)
				{
					return null;
				}
				var id = IAmInitiator ? Details.initiatorId : Details.opponentId;
				return Details.players.FirstOrDefault(x => x.user.id == id);
			}
		}

		/// <summary>
		/// The raw location name; Entity passes it to the localization manager as a key.
		/// </summary>
		private string LocationName
		{
			get
			{
				if(Location == null)
				{
					return string.Empty;
				}
				return Location.name;
			}
		}

		private string LocationFormatedCoordinates
		{
			get
			{
				if(Location == null)
				{
					return string.Empty;
				}
				return "x:" + Location.coords.x + ", y:" + Location.coords.y;
			}
		}

		/// <summary>
		/// Empty string without a report; otherwise the configurator's banner name for it, which
		/// Entity turns into a sprite.
		/// </summary>
		private string Banner
		{
			get
			{
				if(Report == null)
				{
					return string.Empty;
				}
				return _reportConfigurator.GetBanner(Report);
			}
		}

		/// <summary>
		/// Takes the entry before the current report's index. When the report is not in the list,
		/// the index is -1, so this looks at -2 and gets no element, giving -1, while NextReportId
		/// then returns the first report's id.
		/// </summary>
		private long PreviousReportId
		{
			get
			{
				if(Report == null)
				{
					return -1;
				}
				MapActionReportSummary previousReport = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
				return previousReport == null ? -1 : previousReport.id;
			}
		}

		/// <summary>
		/// Id of the report one position after the current one, or -1 when there is none.
		/// </summary>
		private long NextReportId
		{
			get
			{
				if(Report == null)
				{
					return -1;
				}
				MapActionReportSummary nextReport = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
				return nextReport == null ? -1 : nextReport.id;
			}
		}

		/// <summary>
		/// Finds the list entry with the same id as Report, then takes that entry's position, so a
		/// different instance of the same report still counts. The result is -1 without a report.
		/// </summary>
		private int ReportIndex
		{
			get
			{
				if(Report == null)
				{
					return -1;
				}
				MapActionReportSummary current = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
				return _postManager.Reports.IndexOf(current);
			}
		}

		/// <summary>
		/// Only a Successfull state counts as a win; Unknown and every other state give false.
		/// </summary>
		private bool IWin
		{
			get
			{
				if(State == ReportStateType.Unknown)
				{
					return false;
				}
				return State == ReportStateType.Successfull;
			}
		}

		private ReportStateType State
		{
			get
			{
				if(Report == null)
				{
					return ReportStateType.Unknown;
				}
				return Report.state;
			}
		}

		/// <summary>
		/// False without details, which makes LeftSideData pick the opponent's record.
		/// </summary>
		private bool IAmInitiator
		{
			get
			{
				if(Details == null)
				{
					return false;
				}
				return Details.initiatorId == _playerProfile.PlayerInfo.UserId;
			}
		}

		/// <summary>
		/// The initiator's user id, or -1 without details.
		/// </summary>
		private int InitiatorId
		{
			get
			{
				if(Details == null)
				{
					return -1;
				}
				return Details.initiatorId;
			}
		}

		/// <summary>
		/// True when the battle lists more than two players, meaning one side has helpers.
		/// </summary>
		private bool IsReinforcement
		{
			get
			{
				if(Details == null)
				{
					return false;
				}
				return Details.players.Length > 2;
			}
		}

		private bool IsSuccess
		{
			get
			{
				if(Report == null)
				{
					return false;
				}
				return Report.state == ReportStateType.Successfull;
			}
		}

		/// <summary>
		/// Compares against Failure, which differs from UnSuccessfull. This value is what the
		/// same-kind checks in navigation and change handling compare with the configurator's
		/// failed flag.
		/// </summary>
		private bool IsFailed
		{
			get
			{
				if(Report == null)
				{
					return false;
				}
				return Report.state == ReportStateType.Failure;
			}
		}

		/// <summary>
		/// Null without a report; otherwise the configurator's info for the current type and state.
		/// </summary>
		private ReportInfo ReportInfo
		{
			get
			{
				if(Report == null)
				{
					return null;
				}
				return _reportConfigurator.GetInfo(Report.type, Report.state);
			}
		}

		/// <summary>
		/// The report's type, or Unknown when no report is set.
		/// </summary>
		private ReportType ReportType
		{
			get
			{
				if(Report == null)
				{
					return ReportType.Unknown;
				}
				return Report.type;
			}
		}

		/// <summary>
		/// Sorts a copy made by ToList, so Details.items keeps its own order. An empty list is
		/// returned when details or items are missing.
		/// </summary>
		private List<ItemLevelCount> DetailsItems
		{
			get
			{
				if(Details == null || Details.items == null)
				{
					return new List<ItemLevelCount>();
				}
				var list = Details.items.ToList();
				list.Sort(SortById);
				return list;
			}
		}

		/// <summary>
		/// Null when there is no report or it has no details. Most derived properties check this
		/// first and fall back to empty values.
		/// </summary>
		private global::Net.Summary.DetailedReport Details
		{
			get
			{
				if(Report == null || Report.details == null)
				{
					return null;
				}
				return Report.details;
			}
		}

		/// <summary>
		/// The battle location from the details, or null without details.
		/// </summary>
		private LocationReportData Location
		{
			get
			{
				if(Details == null)
				{
					return null;
				}
				return Details.location;
			}
		}

		/// <summary>
		/// True for reports whose march target is a deposit; Entity hides the replay button for
		/// them.
		/// </summary>
		private bool IsDeposite
		{
			get
			{
				if(Report == null)
				{
					return false;
				}
				return Report.objectType == Map.MapMarchObjectType.Deposit;
			}
		}

		/// <summary>
		/// Plain wrapper over _report with no side effects. Redrawing requires a following call to
		/// UpdateView.
		/// </summary>
		private MapActionReportSummary Report
		{
			get
			{
				return _report;
			}
			set
			{
				_report = value;
			}
		}
		#endregion

		/// <summary>
		/// Comparison for ascending item ids: -1 when a's id is smaller, otherwise 1. Equal ids
		/// also return 1, so items sharing an id have no fixed relative order.
		/// </summary>
		private int SortById(ItemLevelCount a, ItemLevelCount b)
		{
			return a.id < b.id ? -1 : 1;
		}
	}
}
