/*
 * Drives a reinforcement report window. It takes a report summary from the window data and builds
 * one ReportSendReinforcementEntity from the report's details and the local player's profile. It
 * then feeds that entity to the view through a time-sliced task while a preloader is shown.
 * Mediate and UnMediate pair up the view's click subscriptions, and ShowStart and HideStart pair
 * up the post manager's report-change subscription. Arrow clicks step through the post manager's
 * report list and either show a report in place or ask the post manager to open it, then wait for
 * ADD_REPORT. Nearly every getter reads through Report, Details and the left or right side data,
 * falling back to empty text, null or -1 when a piece is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Records;
using Tasks;
using Pirates.UI.Entity;
using Pirates.UI.Windows;
using UnityEngine;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class ReportSendReinforcementMediator : BaseWindowMediator<ReportSendReinforcementView>
    {
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private global::Managers.ServerTimeManager _serverTimeManager;
        [Inject] private global::Managers.ActionManager _actionManager;
        [Inject] private global::Utilities.ISpriteManager _spriteManager;
        [Inject] private GerbManager _gerbManager;
        [Inject] private PostManager _postManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private global::Records.ItemsMap _itemsMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private ReportConfigurator _reportConfigurator;
        [Inject] private ITaskScheduler _taskScheduler;

        /// <summary>
        /// Pending next-tick height recalculation. Each UpdateHeights call aborts the previous one
        /// before replacing it.
        /// </summary>
        private ITask _updateTask;
        /// <summary>
        /// Time-sliced fill of the view started by UpdateView. ClearTask detaches its completion
        /// handler and aborts it.
        /// </summary>
        private ITask _dataTask;
        /// <summary>
        /// Whether the full report (hero and bonus containers) is expanded. The full-report button
        /// toggles it, and HideStart resets it to false.
        /// </summary>
        private bool _detailed;

        public ReportSendReinforcementMediator()
        {
        }

        /// <summary>
        /// The summary currently shown. Every UI getter derives from it, and it stays null until
        /// ShowStart receives ReportWindowData or SetReport is called.
        /// </summary>
        private MapActionReportSummary _report;

        /// <summary>
        /// Subscribes to the view's click events after the base mediation. If Target is null it
        /// logs and returns, so none of the handlers are attached.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }

            Target.OnLeftArrowClick += TargetOnOnLeftArrowClick;
            Target.OnRightArrowClick += TargetOnOnRightArrowClick;
            Target.OnFullReportClick += TargetOnOnFullReportClick;
            Target.OnPlayerInfoClick += TargetOnOnPlayerInfoClick;
            Target.OnCoordinatesClick += TargetOnOnCoordinatesClick;
            Target.OnPlayerCoordinatesClick += TargetOnOnPlayerCoordinatesClick;
            Target.OnHeroAvatarClick += TargetOnHeroAvatarClick;
        }

        /// <summary>
        /// Removes exactly the set of handlers Mediate attached. Any handler added there must also
        /// be removed here, or the view keeps calling into a detached mediator.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }

            Target.OnLeftArrowClick -= TargetOnOnLeftArrowClick;
            Target.OnRightArrowClick -= TargetOnOnRightArrowClick;
            Target.OnFullReportClick -= TargetOnOnFullReportClick;
            Target.OnPlayerInfoClick -= TargetOnOnPlayerInfoClick;
            Target.OnCoordinatesClick -= TargetOnOnCoordinatesClick;
            Target.OnPlayerCoordinatesClick -= TargetOnOnPlayerCoordinatesClick;
            Target.OnHeroAvatarClick -= TargetOnHeroAvatarClick;
        }

        /// <summary>
        /// Takes the summary from ReportWindowData and renders it right away. If Data is of another
        /// type, Report keeps its previous value and the view is not rebuilt.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }

            var winData = Data as ReportWindowData;
            if (winData != null)
            {
                Report = winData.summary;
                UpdateView();
            }

            // Subscribed on every show and removed in HideStart, so shows and hides must pair up
            // or PostManagerOnChangeReports runs more than once per change.
            _postManager.CHANGE_REPORT += PostManagerOnChangeReports;
        }

        /// <summary>
        /// Also drops ADD_REPORT, in case an arrow click asked for a report that had not arrived
        /// before the window closed. Removing a delegate that is not attached has no effect in C#.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();

            _detailed = false;
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReports;

            // Stops an unfinished fill so it cannot complete and trigger SetDataComplete after the
            // window is hidden.
            ClearTask();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Aborting the previous task means several calls within one tick collapse into a single
        /// CalculateHeights on the next tick.
        /// </summary>
        private void UpdateHeights()
        {
            if (_updateTask != null)
            {
                _updateTask.Abort();
            }

            _updateTask = _taskScheduler.Execute(UpdateColomns(), TaskThreadExecute.Main);
        }

        /// <summary>
        /// Yields one TaskNextTick before CalculateHeights, so heights are measured a tick after
        /// the containers were filled or toggled, not within the same call.
        /// </summary>
        IEnumerator UpdateColomns()
        {
            yield return new TaskNextTick();
            Target.SolrilioComponent.CalculateHeights();
        }

        #region Handlers

        /// <summary>
        /// For the local player's own id, opens the hero window directly. For anyone else, queues
        /// ActionOpenPlayerInfo on the Hero tab. Both carry a PathWindow built from this window's
        /// Id and Data.
        /// </summary>
        private void TargetOnHeroAvatarClick(int ownerId)
        {
            if (ownerId == _playerProfile.PlayerInfo.UserId)
            {
                _windowManager.Open(WindowId.HERO_WINDOW, null, new PathWindow(Id, Data));
                return;
            }

            _actionManager.AddAction(new ActionOpenPlayerInfo(ownerId, PlayerInfoTab.Hero, new PathWindow(Id, Data)));
        }

        /// <summary>
        /// Looks up the clicked user among the report's players and jumps the map to that player's
        /// sector. Nothing happens when the report has no details or no player has that id.
        /// </summary>
        private void TargetOnOnPlayerCoordinatesClick(int value)
        {
            if (Details == null || Details.players == null)
                return;

            PlayerReportData instigator = Details.players.FirstOrDefault(x => x.user.id == value);
            if (instigator != null)
                _actionManager.AddAction(new ActionGotoMapCoordinates(instigator.user.sectorInfo.coords));
        }

        /// <summary>
        /// Jumps the map to the coordinates of the report's location.
        /// </summary>
        private void TargetOnOnCoordinatesClick()
        {
            _actionManager.AddAction(new ActionGotoMapCoordinates(Location.coords));
        }

        /// <summary>
        /// Opens player info for the given id with the default tab and no PathWindow, unlike the
        /// hero avatar click.
        /// </summary>
        private void TargetOnOnPlayerInfoClick(int value)
        {
            _actionManager.AddAction(new ActionOpenPlayerInfo(value));
        }

        /// <summary>
        /// Handles CHANGE_REPORT. Report ids are not compared: any changed report with details, the
        /// same type and the same failed flag as the current one replaces it. Reports that would
        /// need a different window layout are ignored.
        /// </summary>
        private void PostManagerOnChangeReports(MapActionReportSummary report)
        {
            // ReportInfo is null when Report is null; no report is shown then, so none matches.
            bool rightWindow = ReportInfo != null && report.type == ReportInfo.type &&
                               _reportConfigurator.GetInfo(report.type, report.state).failed == IsFailed;

            if (report.details != null && rightWindow)
            {
                SetReport(report);
            }
        }

        /// <summary>
        /// A one-shot handler. It unsubscribes itself before doing anything, so only the first
        /// ADD_REPORT after CheckToReport's OpenReport is taken, and that report is shown without a
        /// type check.
        /// </summary>
        private void PostManagerOnAddReport(MapActionReportSummary report)
        {
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            SetReport(report);
        }

        /// <summary>
        /// The single way the shown report changes at runtime. UpdateView then rebuilds everything,
        /// because the entity is computed from Report on demand.
        /// </summary>
        private void SetReport(MapActionReportSummary report)
        {
            Report = report;
            UpdateView();
        }

        /// <summary>
        /// Rebuilds the view for the current Report. ClearTask runs first so two fills never run at
        /// once. Heights are nulled and the preloader is shown until SetDataComplete hides it.
        /// </summary>
        private void UpdateView()
        {
            ClearTask();
            if (Target == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return;
            }

            Target.SolrilioComponent.SetNullHeights();

            Target.TitleLabel = _localizationManager.Get(_reportConfigurator.GetTitle(Report));
            Target.Preloader = true;


            _dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            _dataTask.Complete += SetDataComplete;
        }


        /// <summary>
        /// Drives the view's SetData enumerator on the main thread. Entity is built once, before
        /// the first step. After each step, if more than 10 ms of Environment.TickCount have passed
        /// since the last yield, it yields null and restarts the clock. For example, steps of 4, 4
        /// and 4 ms give 12 ms after the third step, so the work pauses there until the next tick.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            int startTick = Environment.TickCount;
            var enumrator = Target.SetData(Entity);
            // Wraps MoveNext to time each step and log its duration together with the enumerator's
            // Current value through Debug.Log.
            Func<bool> moveNext = delegate
            {
                var tt = Environment.TickCount;
                var returnvalue = enumrator.MoveNext();
                var diff = Environment.TickCount - tt;
                Debug.Log("PROCESS:" + diff + " >>> " + enumrator.Current);

                return returnvalue;
            };

            while (moveNext())
            {
                // In C#'s default unchecked context the int subtraction still gives the right
                // elapsed time when Environment.TickCount wraps around.
                int diff = Environment.TickCount - startTick;
                if (diff > 10)
                {
                    startTick = Environment.TickCount;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Detaches SetDataComplete before aborting, so an aborted fill can neither hide the
        /// preloader nor start a height update.
        /// </summary>
        private void ClearTask()
        {
            if (_dataTask != null)
            {
                _dataTask.Complete -= SetDataComplete;
                _dataTask.Abort();
            }
        }

        /// <summary>
        /// Runs once the fill has finished. Heights are recalculated on the next tick, and the
        /// preloader is hidden now.
        /// </summary>
        private void SetDataComplete(ITask task)
        {
            UpdateHeights();
            Target.Preloader = false;
        }

        /// <summary>
        /// Toggles the full report. Both hero containers and both bonus containers follow
        /// _detailed. SetNullHeightsForUnactive runs before the toggle, and UpdateHeights
        /// remeasures on the next tick.
        /// </summary>
        private void TargetOnOnFullReportClick()
        {
            _detailed = !_detailed;
            Target.SolrilioComponent.SetNullHeightsForUnactive();

            Target.LeftHeroContainerEnable = _detailed;
            Target.RightHeroContainerEnable = _detailed;
            Target.LeftBonusesEnable = _detailed;
            Target.RightBonusesEnable = _detailed;

            UpdateHeights();
        }

        /// <summary>
        /// Moves to the report after the current one in the post manager's list. Entity disables
        /// this arrow when NextReportId is -1.
        /// </summary>
        private void TargetOnOnRightArrowClick()
        {
            var report = _postManager.GetReport(NextReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// Moves to the report before the current one. Entity disables this arrow when
        /// PreviousReportId is -1.
        /// </summary>
        private void TargetOnOnLeftArrowClick()
        {
            var report = _postManager.GetReport(PreviousReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// If the target report already has details and matches the current report's type and
        /// failed flag, it is shown in place and marked read through ReadReport(id, false).
        /// Otherwise the post manager opens it with the windowId from its own ReportInfo, and the
        /// result arrives through PostManagerOnAddReport.
        /// </summary>
        private void CheckToReport(MapActionReportSummary report)
        {
            ReportInfo reportInfo =
                _reportConfigurator.GetInfo(report.type, report.state);

            bool rightWindow = report.type == ReportInfo.type && reportInfo.failed == IsFailed;
            if (report.details != null && rightWindow)
            {
                SetReport(report);
                _postManager.ReadReport(report.id, false);
            }
            else
            {
                // Subscribing before OpenReport means an ADD_REPORT raised during that call is
                // still caught.
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                _postManager.OpenReport(report.id, reportInfo.windowId, null);
            }
        }
        #endregion


        #region UIInformation

        /// <summary>
        /// Builds the whole view model on each access. Units and UnitsCount are computed once into
        /// locals. Hero and bonus containers always start hidden, and only the full-report button
        /// shows them. Bonus labels say sender or receiver depending on whether that side is the
        /// initiator. The right side's no-bonus text becomes the unavailable message when that side
        /// is the opponent.
        /// </summary>
        private ReportSendReinforcementEntity Entity
        {
            get
            {
                var units = Units;
                int unitsCount = UnitsCount;

                return new ReportSendReinforcementEntity()
                {
                    WinDefeatText = WindowSecondTitle,
                    Banner = _spriteManager.GetSprite(Banner),

                    LocationTitleText = _localizationManager.Get("location") + ":",
                    LocationValueText = _localizationManager.Get(LocationName),

                    CoordinatesTitleText = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValueLabel = LocationFormatedCoordinates,

                    DateText = _timeFormat.DateFormat2(Report.time),
                    TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),

                    UnitsText = _localizationManager.Get("troops_in_reinforcement"),
                    UnitsDescriptionText = _localizationManager.Get("troops_all") + ":" + PriceFormat.FormatWhite(unitsCount),

                    UnitsBlockEnable = unitsCount > 0,
                    NoUnitsBlockEnable = unitsCount == 0,
                    Units = units,

                    LeftAttackDefenceContainerEnable = true,
                    RightAttackDefenceContainerEnable = true,

                    LeftAttackDefenceData = LeftAttackDefenceData,
                    RightAttackDefenceData = RightAttackDefenceData,

                    LeftHeroContainerEnable = false,
                    RightHeroContainerEnable = false,

                    LeftHeroData = LeftHeroData,
                    RightHeroData = RightHeroData,

                    LeftBonusesEnable = false,
                    RightBonusesEnable = false,

                    LeftBonusesLabel = _localizationManager.Get(LeftSideId == Details.initiatorId ? "bns_sender" : "bns_reciever"),
                    RightBonusesLabel = _localizationManager.Get(RightSideId == Details.initiatorId ? "bns_sender" : "bns_reciever"),

                    LeftNoBonusesText = _localizationManager.Get("no_bns"),
                    RightNoBonusesText = _localizationManager.Get(RightSideId == Details.opponentId ? "bns_reciever_unavailable" : "no_bns"),

                    LeftNoBonusesContainerEnable = LeftNoBonusesEnable,
                    RightNoBonusesContainerEnable = true,

                    LeftBonuses = LeftBonuses,
                    RightBonuses = RightBonuses,

                    FullReportButtonText = _localizationManager.Get("report_full"),
                    FullReportButtonEnable = true,

                    RightArrowEnable = NextReportId != -1,
                    LeftArrowEnable = PreviousReportId != -1
                };
            }
        }

        /// <summary>
        /// Totals the initiator's unit counts, skipping counts of zero or below. Counts 5, -1 and 3
        /// give 8. A total of 0 switches the view to its no-units block.
        /// </summary>
        private int UnitsCount
        {
            get
            {
                int counter = 0;
                PlayerReportData data = InitiatorData;
                if (data == null || data.units == null)
                    return 0;

                foreach (var itemReportInfo in data.units)
                {
                    if (itemReportInfo.count <= 0) continue;

                    counter += itemReportInfo.count;
                }
                return counter;
            }
        }

        /// <summary>
        /// Lists one entity per initiator unit, including hidden ones, and orders them by level,
        /// then by train position. For (level 1, pos 3), (level 1, pos 0) and (level 2, pos 0) the
        /// order is (1,0), (1,3), (2,0).
        /// </summary>
        private List<ReportUnitEntity> Units
        {
            get
            {
                List<ReportUnitEntity> entities = new List<ReportUnitEntity>();
                PlayerReportData data = InitiatorData;
                if (data == null || data.units == null)
                    return entities;

                foreach (var itemReportInfo in data.units)
                {
                    // A count of -1 is shown as "???". Any other count goes through
                    // FormatMax3Symbols.
                    string content = itemReportInfo.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(itemReportInfo.count);

                    // Fallback sprite and position for units whose record is unknown. A missing
                    // level entry keeps this sprite but still takes the record's trainPosition.
                    string tempSprite = "player_avatar_icon_0";
                    int tempPos = -1;
                    var record = _unitRecordMap.GetById(itemReportInfo.id);
                    UnitLevelRecord levelInfo = null;
                    if (record != null)
                    {
                        levelInfo = record.GetLevelInfo(itemReportInfo.level);
                        if (levelInfo != null)
                            tempSprite = levelInfo.prefabInfo;

                        tempPos = record.trainPosition;
                    }

                    // Without level info the name is empty, and the message shows only the losses
                    // part.
                    string unitName = levelInfo != null ? _localizationManager.Get(levelInfo.name) : string.Empty;

                    ReportUnitEntity entity = new ReportUnitEntity()
                    {
                        Id = itemReportInfo.id,
                        Level = itemReportInfo.level,
                        TrainPosition = tempPos,
                        Title = content,
                        IconSprite = _spriteManager.GetSprite(tempSprite),
                        FormattedMessage = TextReportFormat.NameAndLossesFormat(unitName, TextReportFormat.UnitsLossesInfoFormat(itemReportInfo.dead, itemReportInfo.count, true))
                    };
                    entities.Add(entity);
                }

                return entities.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
            }
        }

        /// <summary>
        /// Builds the right side's bonus list. Buffs are grouped by buffId, and a new BuffRecord
        /// keeps the first match's id, name and valueType. Buffs the map does not know are logged
        /// and skipped. Percent types show the absolute value followed by "%", so -7.5 shows 7.5
        /// and "%". Other types are cast to int, which truncates toward zero (12.9 becomes 12).
        /// </summary>
        private List<ReportBonusEntity> RightBonuses
        {
            get
            {
                Dictionary<int, BuffRecord> buffSummary = new Dictionary<int, BuffRecord>();
                List<ReportBonusEntity> entities = new List<ReportBonusEntity>();

                PlayerReportData data = RightSideData;
                if (data == null || data.buffs == null)
                    return entities;

                foreach (var buff in data.buffs)
                {
                    var item = _buffRecordMap.GetBuff(buff);

                    if (item == null)
                    {
                        MVC.Log.Exception(new NullReferenceException());
                        continue;
                    }

                    BuffRecord summaryItem;
                    if (!buffSummary.TryGetValue(item.buffId, out summaryItem))
                    {
                        // The map's record is not stored here. A new BuffRecord copies its fields,
                        // and later buffs with the same buffId add their value onto summaryItem.
                        buffSummary.Add(item.buffId, new BuffRecord() { id = item.id, name = item.name, valueType = item.valueType, value = item.value });
                    }
                    else
                    {
                        summaryItem.value += item.value;
                    }
                }

                foreach (var recordItem in buffSummary.Values)
                {
                    string valueString;
                    string addon = string.Empty;
                    if (recordItem.valueType == BuffMathType.PERCENT || recordItem.valueType == BuffMathType.MULT_PERCENT)
                    {
                        float value = Math.Abs(recordItem.value);
                        valueString = (value).ToString();
                        addon = "%";
                    }
                    else valueString = PriceFormat.FormatWhite((int)recordItem.value);

                    ReportBonusEntity etity = new ReportBonusEntity()
                    {
                        Id = recordItem.id,
                        Title = _localizationManager.Get(recordItem.name),
                        Description = valueString + addon,
                    };
                    entities.Add(etity);
                }

                return entities;
            }
        }

        /// <summary>
        /// The same grouping and formatting as RightBonuses, applied to the left side's buffs.
        /// </summary>
        private List<ReportBonusEntity> LeftBonuses
        {
            get
            {
                Dictionary<int, BuffRecord> buffSummary = new Dictionary<int, BuffRecord>();
                List<ReportBonusEntity> entities = new List<ReportBonusEntity>();

                PlayerReportData data = LeftSideData;
                if (data == null || data.buffs == null)
                    return entities;

                foreach (var buff in data.buffs)
                {
                    var item = _buffRecordMap.GetBuff(buff);

                    if (item == null)
                    {
                        MVC.Log.Exception(new NullReferenceException());
                        continue;
                    }

                    BuffRecord summaryItem;
                    if (!buffSummary.TryGetValue(item.buffId, out summaryItem))
                    {
                        buffSummary.Add(item.buffId, new BuffRecord() { id = item.id, name = item.name, valueType = item.valueType, value = item.value });
                    }
                    else
                    {
                        summaryItem.value += item.value;
                    }
                }

                foreach (var recordItem in buffSummary.Values)
                {
                    string valueString;
                    string addon = string.Empty;
                    if (recordItem.valueType == BuffMathType.PERCENT || recordItem.valueType == BuffMathType.MULT_PERCENT)
                    {
                        float value = Math.Abs(recordItem.value);
                        valueString = (value).ToString();
                        addon = "%";
                    }
                    else valueString = PriceFormat.FormatWhite((int)recordItem.value);

                    ReportBonusEntity etity = new ReportBonusEntity()
                    {
                        Id = recordItem.id,
                        Title = _localizationManager.Get(recordItem.name),
                        Description = valueString + addon,
                    };
                    entities.Add(etity);
                }

                return entities;
            }
        }

        /// <summary>
        /// Hero card for the right side. The main container shows when that side has a hero.
        /// Otherwise only the error container with "hero_absent" is shown.
        /// </summary>
        private ReportHeroEntity RightHeroData
        {
            get
            {
                return new ReportHeroEntity()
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
                    MainContainerEnable = RightSideHeroInfoEnable
                };
            }
        }

        /// <summary>
        /// Hero card for the left side, with the same switch between main and error containers as
        /// RightHeroData.
        /// </summary>
        private ReportHeroEntity LeftHeroData
        {
            get
            {
                return new ReportHeroEntity()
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
                    MainContainerEnable = LeftSideHeroInfoEnable
                };
            }
        }

        /// <summary>
        /// Player card for the right side. The title depends on whether that side is the initiator.
        /// The name is green only when the report state is UnSuccessfull, and red in every other
        /// state.
        /// </summary>
        private ReportPlayerEntity RightAttackDefenceData
        {
            get
            {
                return new ReportPlayerEntity()
                {
                    Id = RightSideId,

                    TitleText = _localizationManager.Get(RightSideId == Details.initiatorId ? "reinforcement_sender" : "reinforcement_receiver"),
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
                    PowerLostValue = RightSidePowerLost
                };
            }
        }

        /// <summary>
        /// Player card for the left side. The name is green only when the state is Successfull, so
        /// in an Unknown state both sides show red.
        /// </summary>
        private ReportPlayerEntity LeftAttackDefenceData
        {
            get
            {
                return new ReportPlayerEntity()
                {
                    Id = LeftSideId,

                    TitleText = _localizationManager.Get(LeftSideId == Details.initiatorId ? "reinforcement_sender" : "reinforcement_receiver"),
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
                    PowerLostValue = LeftSidePowerLost
                };
            }
        }

        /// <summary>
        /// A side with no data or a null buffs array counts as having no bonuses. That is true here
        /// and false in the matching BonusesEnable getters.
        /// </summary>
        private bool RightNoBonusesEnable
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.buffs == null)
                    return true;
                return data.buffs.Length == 0;
            }
        }

        private bool LeftNoBonusesEnable
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.buffs == null)
                    return true;
                return data.buffs.Length == 0;
            }
        }

        private bool RightBonusesEnable
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.buffs == null)
                    return false;
                return data.buffs.Length > 0;
            }
        }

        private bool LeftBonusesEnable
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.buffs == null)
                    return false;
                return data.buffs.Length > 0;
            }
        }

        /// <summary>
        /// Battle experience change of the right side's hero. It is empty when there is no side
        /// data or no hero.
        /// </summary>
        private string RightSideHeroExperienceBattle
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return PriceFormat.FormatWhite(data.hero.expChange);
            }
        }

        /// <summary>
        /// Battle experience change of the left side's hero, empty under the same conditions.
        /// </summary>
        private string LeftSideHeroExperienceBattle
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return PriceFormat.FormatWhite(data.hero.expChange);
            }
        }

        /// <summary>
        /// Total experience of the right side's hero, formatted with FormatWhite.
        /// </summary>
        private string RightSideHeroExperience
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return PriceFormat.FormatWhite(data.hero.experience);
            }
        }

        private string LeftSideHeroExperience
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return PriceFormat.FormatWhite(data.hero.experience);
            }
        }

        /// <summary>
        /// Hero level of the right side, as plain ToString with no formatting.
        /// </summary>
        private string RightSideHeroLevel
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return data.hero.level.ToString();
            }
        }

        private string LeftSideHeroLevel
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return data.hero.level.ToString();
            }
        }

        /// <summary>
        /// Resolves the hero icon through the unit record and the hero's level. When the record or
        /// level entry is missing, an empty name is passed to GetSprite. Null is returned only when
        /// the side has no data or no hero.
        /// </summary>
        private AsyncSprite RightSideHeroIcon
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.hero == null)
                    return null;

                string iconName = string.Empty;
                UnitRecord record = _unitRecordMap.GetById(data.hero.unitId);
                if (record != null)
                {
                    UnitLevelRecord levelInfo = record.GetLevelInfo(data.hero.level);
                    if (levelInfo != null)
                        iconName = levelInfo.prefabQuestIcon;
                }

                return _spriteManager.GetSprite(iconName);
            }
        }

        private AsyncSprite LeftSideHeroIcon
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.hero == null)
                    return null;

                string iconName = string.Empty;
                UnitRecord record = _unitRecordMap.GetById(data.hero.unitId);
                if (record != null)
                {
                    UnitLevelRecord levelInfo = record.GetLevelInfo(data.hero.level);
                    if (levelInfo != null)
                        iconName = levelInfo.prefabQuestIcon;
                }

                return _spriteManager.GetSprite(iconName);
            }
        }

        /// <summary>
        /// Hero name as sent in the report. It is not localized.
        /// </summary>
        private string RightSideHeroName
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return data.hero.name;
            }
        }

        private string LeftSideHeroName
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.hero == null)
                    return string.Empty;
                return data.hero.name;
            }
        }

        /// <summary>
        /// Only true when the right side's data exists and carries a hero. It drives the main and
        /// error containers of the hero card.
        /// </summary>
        private bool RightSideHeroInfoEnable
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null)
                    return false;
                return data.hero != null;
            }
        }

        private bool LeftSideHeroInfoEnable
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null)
                    return false;
                return data.hero != null;
            }
        }

        /// <summary>
        /// Formats userRatingChange as given. Only missing side data gives an empty string, since
        /// the user is not read here.
        /// </summary>
        private string RightSidePowerLost
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null)
                    return string.Empty;
                return PriceFormat.FormatWhite(data.userRatingChange);
            }
        }

        private string LeftSidePowerLost
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null)
                    return string.Empty;

                return PriceFormat.FormatWhite(data.userRatingChange);
            }
        }

        /// <summary>
        /// Current rating of the right side's user. It is empty when the side or its user is
        /// missing.
        /// </summary>
        private string RightSideRating
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null)
                    return string.Empty;

                return PriceFormat.FormatWhite(data.user.rating);
            }
        }
        private string LeftSideRating
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null)
                    return string.Empty;
                return PriceFormat.FormatWhite(data.user.rating);
            }
        }

        /// <summary>
        /// Falls back to the localized CLAN_ABSENT text when the side has no user or no clan.
        /// </summary>
        private string RightSideClanName
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                return data.user.clanInfo.name;
            }
        }

        private string LeftSideClanName
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                return data.user.clanInfo.name;
            }
        }

        /// <summary>
        /// Coat of arms from the clan's icon through GerbManager. It is null when there is no clan.
        /// </summary>
        private GerbEntity RightSideClanGerb
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                    return null;
                return _gerbManager.GetGerb(data.user.clanInfo.icon);
            }
        }

        private GerbEntity LeftSideClanGerb
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                    return null;
                return _gerbManager.GetGerb(data.user.clanInfo.icon);
            }
        }

        /// <summary>
        /// Gives the same value as RightSideClanName.
        /// </summary>
        private string RightSideClanTitle
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                return data.user.clanInfo.name;
            }
        }

        private string LeftSideClanTitle
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                return data.user.clanInfo.name;
            }
        }

        /// <summary>
        /// Avatar sprite named by the user's icon. It is null when the side has no user.
        /// </summary>
        private AsyncSprite RightSideAvatar
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null)
                    return null;

                return _spriteManager.GetSprite(data.user.icon);
            }
        }

        private AsyncSprite LeftSideAvatar
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null)
                    return null;

                return _spriteManager.GetSprite(data.user.icon);
            }
        }

        /// <summary>
        /// Formats the user's sector coordinates as "x:12, y:34". The result is empty when the
        /// sector info is missing.
        /// </summary>
        private string RightSideFormatedCoords
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null || data.user.sectorInfo == null)
                    return string.Empty;

                Point coords = data.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }

        private string LeftSideFormatedCoords
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null || data.user.sectorInfo == null)
                    return string.Empty;

                Point coords = data.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }

        private string RightSideName
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null)
                    return string.Empty;

                return data.user.name;
            }
        }

        private string LeftSideName
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null)
                    return string.Empty;

                return data.user.name;
            }
        }

        /// <summary>
        /// The user id of the right side, or -1 when it is missing. Entity compares it with
        /// initiatorId, so a missing side gets the receiver texts.
        /// </summary>
        private int RightSideId
        {
            get
            {
                PlayerReportData data = RightSideData;
                if (data == null || data.user == null)
                    return -1;

                return data.user.id;
            }
        }

        private int LeftSideId
        {
            get
            {
                PlayerReportData data = LeftSideData;
                if (data == null || data.user == null)
                    return -1;

                return data.user.id;
            }
        }

        private bool LeftSideHeroEnable
        {
            get { return LeftSideData != null && LeftSideData.hero != null; }
        }

        private bool RightSideHeroEnable
        {
            get { return RightSideData != null && RightSideData.hero != null; }
        }

        /// <summary>
        /// The right side counts as the winner only when the report is UnSuccessfull. LeftSideWin
        /// is the mirror for Successfull.
        /// </summary>
        private bool RightSideWin
        {
            get { return State == ReportStateType.UnSuccessfull; }
        }

        private bool LeftSideWin
        {
            get { return State == ReportStateType.Successfull; }
        }

        /// <summary>
        /// The initiator's entry in the report. Its units are the ones the Units block lists. It is
        /// null with no details or when no player matches initiatorId.
        /// </summary>
        private PlayerReportData InitiatorData
        {
            get
            {
                if (Details == null)
                    return null;

                return Details.players.FirstOrDefault(x => x.user.id == Details.initiatorId);
            }
        }

        /// <summary>
        /// The side opposite the local player. If the local user is the initiator, this is the
        /// opponent; otherwise it is the initiator.
        /// </summary>
        private PlayerReportData RightSideData
        {
            get
            {
                if (Details == null)
                    return null;

                int playerId = IAmInitiator ? Details.opponentId : Details.initiatorId;
                return Details.players.FirstOrDefault(x => x.user.id == playerId);
            }
        }

        /// <summary>
        /// The local player's side. For local user 7 with initiator 7 and opponent 9, left is 7 and
        /// right is 9. With initiator 9 and opponent 7, IAmInitiator is false, so left is still 7
        /// and right is 9.
        /// </summary>
        private PlayerReportData LeftSideData
        {
            get
            {
                if (Details == null)
                    return null;

                int playerId = IAmInitiator ? Details.initiatorId : Details.opponentId;
                return Details.players.FirstOrDefault(x => x.user.id == playerId);
            }
        }

        #endregion
        /// <summary>
        /// Returns a localization key, not display text. Entity passes it through the localization
        /// manager.
        /// </summary>
        private string LocationName
        {
            get
            {
                if (Location == null)
                    return string.Empty;
                return Location.name;
            }
        }

        /// <summary>
        /// Same "x:, y:" format as the side coordinates, built from the report location.
        /// </summary>
        private string LocationFormatedCoordinates
        {
            get
            {
                if (Location == null)
                    return string.Empty;
                return "x:" + Location.coords.x + ", y:" + Location.coords.y;
            }
        }

        /// <summary>
        /// Sprite name chosen by the report configurator for the whole report. It is empty when
        /// there is no report.
        /// </summary>
        private string Banner
        {
            get
            {
                if (Report == null)
                    return string.Empty;

                return _reportConfigurator.GetBanner(Report);
            }
        }

        /// <summary>
        /// Only ReinforcementArrived uses the arrival text. Every other type, including Unknown,
        /// shows the back-to-base text.
        /// </summary>
        private string WindowSecondTitle
        {
            get { return _localizationManager.Get(ReportType == ReportType.ReinforcementArrived ? "reinforcement_arrived_2" : "reinforcement_back_to_base"); }
        }

        #region GetterSetters

        /// <summary>
        /// Id of the entry one position earlier in the post manager's Reports, or -1.
        /// ElementAtOrDefault gives null outside the list. For Reports [A, B, C] with B shown,
        /// previous is A and next is C. With A shown, previous is -1.
        /// </summary>
        private long PreviousReportId
        {
            get
            {
                if (Report == null)
                    return -1;

                MapActionReportSummary item = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
                if (item == null)
                    return -1;

                return item.id;
            }
        }

        /// <summary>
        /// Id of the entry one position later, or -1 past the end. If the current report is not in
        /// the list, ReportIndex is -1, so this returns the first report's id.
        /// </summary>
        private long NextReportId
        {
            get
            {
                if (Report == null)
                    return -1;

                MapActionReportSummary item = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
                if (item == null)
                    return -1;

                return item.id;
            }
        }

        /// <summary>
        /// Finds the entry with the same id, then asks the list for that entry's index. The result
        /// is -1 when no entry matches or when there is no report.
        /// </summary>
        private int ReportIndex
        {
            get
            {
                if (Report == null)
                    return -1;
                MapActionReportSummary item = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
                return _postManager.Reports.IndexOf(item);
            }
        }

        /// <summary>
        /// Only the Failure state counts as failed. Together with the report type, it decides
        /// whether another report fits this window.
        /// </summary>
        private bool IsFailed
        {
            get
            {
                if (Report == null)
                    return false;

                return Report.state == ReportStateType.Failure;
            }
        }

        /// <summary>
        /// Decides which player goes on which side. It is false when the report has no details.
        /// </summary>
        private bool IAmInitiator
        {
            get
            {
                if (Details == null)
                    return false;

                return Details.initiatorId == _playerProfile.PlayerInfo.UserId;
            }
        }

        private int InitiatorId
        {
            get
            {
                if (Details == null)
                    return -1;

                return Details.initiatorId;
            }
        }

        /// <summary>
        /// Unknown when there is no report, which makes both win flags false.
        /// </summary>
        private ReportStateType State
        {
            get
            {
                if (Report == null)
                    return ReportStateType.Unknown;
                return Report.state;
            }
        }

        private ReportType ReportType
        {
            get
            {
                if (Report == null)
                    return ReportType.Unknown;
                return Report.type;
            }
        }

        /// <summary>
        /// Configurator entry for the current type and state. It supplies the type and failed
        /// values used to decide whether a report fits this window.
        /// </summary>
        private ReportInfo ReportInfo
        {
            get
            {
                if (Report == null)
                    return null;
                return _reportConfigurator.GetInfo(Report.type, Report.state);
            }
        }

        /// <summary>
        /// Null whenever the report or its details are missing. Most getters check this first and
        /// return their fallback.
        /// </summary>
        private global::Net.Summary.DetailedReport Details
        {
            get
            {
                if (Report == null || Report.details == null)
                    return null;
                return Report.details;
            }
        }

        private LocationReportData Location
        {
            get
            {
                if (Details == null)
                    return null;

                return Details.location;
            }
        }

        /// <summary>
        /// Setting Report does not refresh the view. SetReport pairs the assignment with
        /// UpdateView.
        /// </summary>
        public MapActionReportSummary Report
        {
            get { return _report; }
            set
            {
                _report = value;
            }
        }

        /// <summary>
        /// Returns -1 when a.id is smaller and 1 otherwise. It never returns 0, even for equal ids.
        /// </summary>
        private int SortById(Common.Data.IdLevelCount a, Common.Data.IdLevelCount b)
        {
            if (a.id < b.id)
                return -1;
            else
                return 1;
        }

        #endregion
    }
}
