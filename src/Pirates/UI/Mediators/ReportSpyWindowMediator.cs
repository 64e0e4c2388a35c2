/*
 * Shows a spy report in its window. On show it reads the report summary from the window data and
 * builds one ReportSpyEntity from that report's details: location, scouted items, scouted units,
 * both participants with their heroes and buffs, and the arrow states. It then steps the view's
 * SetData enumerator on the main thread in time slices. The Left and Right properties pick a
 * participant through IAmInitiator. If the local player started the action, left is the initiator;
 * otherwise left is the opponent. So left is the local player's side whenever they take part.
 * Every derived property reads the single _report field again on each access; nothing is cached.
 * View events are subscribed in Mediate and removed in UnMediate. Post-manager events are handled
 * in ShowStart and HideStart, and arrow navigation adds a one-shot ADD_REPORT handler.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Managers;
using MVC;
using Records;
using Net.Summary;
using Records.Initialization;
using Tasks;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.UI.Windows;
using Pirates.Utilities;
using Utilities;

namespace Pirates.UI.Mediators {
    /// <summary>
    /// Binds a ReportSpyWindowView to report data. Every value shown is computed on demand from
    /// Report, so changing Report and then calling UpdateView is enough to redraw the whole window.
    /// </summary>
    public class ReportSpyWindowMediator : BaseWindowMediator<ReportSpyWindowView> {
        /// <summary>
        /// Injected services: localization, formatting, sprites, the report list and its
        /// configuration, and the record maps used to resolve unit, item and buff ids into display
        /// data.
        /// </summary>
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private ServerTimeManager _serverTimeManager;
        [Inject] private ActionManager _actionManager;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private GerbManager _gerbManager;
        [Inject] private PostManager _postManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private ReportConfigurator _reportConfigurator;
        [Inject] private ITaskScheduler _taskScheduler;
        [Inject] private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        
        /// <summary>
        /// Task that recalculates column heights one tick later. It is kept so a newer request can
        /// abort one that is still pending.
        /// </summary>
        private ITask _updateTask;
        /// <summary>
        /// Task that feeds the entity into the view step by step. ClearTask aborts it when a newer
        /// report replaces the one being built.
        /// </summary>
        private ITask _dataTask;

        public ReportSpyWindowMediator() {}

        /// <summary>
        /// Hooks every view click event to its handler. UnMediate removes the same seven handlers,
        /// so both lists must be changed together.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Without a view there is nothing to subscribe to; the missing target is logged as an
            // exception instead of being thrown.
            if (Target == null) {
                Log.Exception(new NullReferenceException());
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
        /// Mirrors Mediate by removing each handler that Mediate added, after the base class has
        /// run its own teardown.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null) {
                Log.Exception(new NullReferenceException());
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
        /// Displays the report passed in the window data, then starts listening for changes to
        /// reports so the open window can follow updates.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            if (Target == null) {
                Log.Exception(new NullReferenceException());
                return;
            }

            // Data that is not a ReportWindowData leaves Report unchanged and starts no build, so
            // the window shows whatever the view already held.
            ReportWindowData data = Data as ReportWindowData;
            if (data != null) {
                Report = data.summary;
                UpdateView();
            }

            // CHANGE_REPORT is added on every show and removed in HideStart, which keeps at most
            // one subscription per open window.
            _postManager.CHANGE_REPORT += PostManagerOnChangeReports;
        }

        /// <summary>
        /// Resets the per-showing state and detaches from the post manager so a hidden window no
        /// longer reacts to report traffic.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            
            // Entity always builds with the hero and bonus sections hidden, so resetting the
            // toggle here keeps it in step with what the next showing displays.
            _detailed = false;
            
            // ADD_REPORT is only subscribed while an arrow click waits for a report to load.
            // Removing it here drops that wait if the window closes first.
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReports;

            // Aborts a build that is still running so it cannot finish against a hidden view.
            ClearTask();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        
        /// <summary>
        /// Restarts the height recalculation. Aborting the previous task means repeated calls
        /// within one tick lead to a single CalculateHeights.
        /// </summary>
        private void UpdateHeights() {
            if (_updateTask != null) {
                _updateTask.Abort();
            }
            _updateTask = _taskScheduler.Execute(UpdateColomns(), TaskThreadExecute.Main);
        }
        
        /// <summary>
        /// Waits one tick before measuring, so CalculateHeights runs after the visibility and
        /// content changes the caller made in the current frame.
        /// </summary>
        private IEnumerator UpdateColomns() {
            yield return new TaskNextTick();
            Target.SolrilioComponent.CalculateHeights();
        }

        /// <summary>
        /// Opens the hero view for the avatar's owner. Both branches pass a PathWindow built from
        /// this window's id and data, which lets the target return here.
        /// </summary>
        private void TargetOnHeroAvatarClick(int ownerId)
        {
            // The local player's own hero goes straight to the hero window. Anyone else's hero is
            // reached through the player info action opened on its Hero tab.
            if (ownerId == _playerProfile.PlayerInfo.UserId) {
                WindowId id = WindowId.HERO_WINDOW;
                PathWindow pathWindow = new PathWindow(Id, Data);
                _windowManager.Open(id, null, pathWindow);
            } else {
                _actionManager.AddAction(new Managers.Actions.ActionOpenPlayerInfo(ownerId, PlayerInfoTab.Hero, new PathWindow(Id, Data)));
            }
        }

        /// <summary>
        /// Centres the map on a participant's home sector. The participant is looked up by user id
        /// in the report's players, and an unknown id does nothing.
        /// </summary>
        private void TargetOnOnPlayerCoordinatesClick(int value)
        {
            if (Details == null || Details.players == null) { return; }
            PlayerReportData current = Details.players.FirstOrDefault(x => x.user.id == value);
            if (current != null) {
                _actionManager.AddAction(new Managers.Actions.ActionGotoMapCoordinates(current.user.sectorInfo.coords));
            }
        }

        /// <summary>
        /// Centres the map on the report's location coordinates.
        /// </summary>
        private void TargetOnOnCoordinatesClick()
        {
            _actionManager.AddAction(new Managers.Actions.ActionGotoMapCoordinates(Location.coords));
        }

        /// <summary>
        /// Queues an action that opens the player info for the given user id.
        /// </summary>
        private void TargetOnOnPlayerInfoClick(int value)
        {
            _actionManager.AddAction(new Managers.Actions.ActionOpenPlayerInfo(value));
        }

        /// <summary>
        /// Reacts to a report being updated elsewhere. The window only switches to the updated
        /// report when it has details and matches the shown report's type and failure flag. For
        /// example, while a failed spy report is shown, a changed successful report of the same
        /// type is ignored.
        /// </summary>
        private void PostManagerOnChangeReports(MapActionReportSummary report)
        {
            ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
            // ReportInfo is the property for the currently shown report, and null if Report is
            // null.
            bool checkType = ReportInfo != null && report.type == ReportInfo.type && info.failed == IsFailed;
            if (report.details != null && checkType) {
                SetReport(report);
            }
        }

        /// <summary>
        /// One-shot handler. It unsubscribes itself before showing the report, so only the first
        /// report added after a CheckToReport request replaces the window content.
        /// </summary>
        private void PostManagerOnAddReport(MapActionReportSummary report)
        {
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            SetReport(report);
        }

        /// <summary>
        /// Report must be set before UpdateView, because every property UpdateView reads derives
        /// from it.
        /// </summary>
        private void SetReport(MapActionReportSummary report)
        {
            Report = report;
            UpdateView();
        }

        /// <summary>
        /// Starts a fresh render of the current Report. It clears the old column heights, sets the
        /// title and shows the preloader until SetDataComplete hides it.
        /// </summary>
        private void UpdateView()
        {
            // Cancels a build still running for the previous report, so its completion cannot hide
            // the preloader or recalculate heights for stale content.
            ClearTask();

            if (Target == null) {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.SolrilioComponent.SetNullHeights();
            // The configurator turns the report into a localization key, and the window title is
            // the localized text for that key.
            Target.TitleLabel = _localizationManager.Get(_reportConfigurator.GetTitle(Report));
            Target.Preloader = true;
            // The Complete handler is attached right after Execute returns. ClearTask detaches it
            // again whenever this task is replaced.
            _dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            _dataTask.Complete += SetDataComplete;
        }

        /// <summary>
        /// Spreads the view's SetData work across frames. Each step of the view's enumerator is
        /// timed and logged, and the loop yields a frame once more than 10 ms have passed since the
        /// last yield.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            int startTick = global::System.Environment.TickCount;
            // Entity is evaluated here, when the scheduler first advances this iterator, not when
            // UpdateView is called. It therefore reflects Report as it is at that moment.
            IEnumerator enumrator = Target.SetData(Entity);
            Func<bool> moveNext = () => {
                int startLocalTick = global::System.Environment.TickCount;
                bool result = enumrator.MoveNext();
                int diffLocalTick = global::System.Environment.TickCount - startLocalTick;
                Debug.Log("PROCESS:" + diffLocalTick + " >>> " + enumrator.Current);
                return result;
            };
            // Example: with steps of 4 ms each, the elapsed time reaches 12 ms after the third
            // step. That exceeds 10, so the frame yields and the clock restarts; a single slow
            // step still runs to completion before any yield.
            while (moveNext.Invoke()) {
                int diff = global::System.Environment.TickCount - startTick;
                if (diff > 10) {
                    startTick = global::System.Environment.TickCount;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Detaches SetDataComplete before aborting, so an abandoned build never runs the
        /// completion steps meant for the report that replaced it.
        /// </summary>
        private void ClearTask()
        {
            if (_dataTask != null) {
                _dataTask.Complete -= SetDataComplete;
                _dataTask.Abort();
            }
        }

        /// <summary>
        /// Runs once the view has consumed the whole entity. Heights are recalculated for the new
        /// content and the preloader is hidden.
        /// </summary>
        private void SetDataComplete(ITask task)
        {
            UpdateHeights();
            Target.Preloader = false;
        }

        /// <summary>
        /// Toggles the full report: both hero panels and both bonus lists are shown or hidden
        /// together. Heights of sections that become inactive are cleared first, then recalculated
        /// on the next tick.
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
        /// Moves to the report after the current one in the post manager's list. The arrow is
        /// disabled in Entity when NextReportId is -1.
        /// </summary>
        private void TargetOnOnRightArrowClick()
        {
            MapActionReportSummary report = _postManager.GetReport(NextReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// Moves to the report before the current one in the post manager's list. The arrow is
        /// disabled in Entity when PreviousReportId is -1.
        /// </summary>
        private void TargetOnOnLeftArrowClick()
        {
            MapActionReportSummary report = _postManager.GetReport(PreviousReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// Chooses how to show a neighbouring report. A report that has details and matches the
        /// current type and failure flag is shown at once and marked read. Otherwise the post
        /// manager opens it under the window id configured for its type and state, and ADD_REPORT
        /// is watched for the result.
        /// </summary>
        private void CheckToReport(MapActionReportSummary report)
        {
            ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
            bool checkType = report.type == ReportInfo.type && info.failed == IsFailed;
            if (report.details != null && checkType) {
                SetReport(report);
                _postManager.ReadReport(report.id, false);
            } else {
                // The handler must be in place before OpenReport, so a report added during that
                // call is still caught by PostManagerOnAddReport.
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                _postManager.OpenReport(report.id, info.windowId, null);
            }
        }
        
        /// <summary>
        /// Builds the complete view model for the current report in one pass. Each property it
        /// reads recomputes from Report. Both hero and bonus containers start hidden to match a
        /// collapsed full report, and the arrows are enabled only when a neighbouring report id
        /// exists.
        /// </summary>
        private ReportSpyEntity Entity {
            get {
                // Rewards rebuilds its list on each read, so it is read once here and used both
                // for the container flag and for the list.
                List<ReportRewardEntity> rewardsData = Rewards;
                return new ReportSpyEntity {
                    WinDefeatText = _localizationManager.Get(WindowSecondTitle),
                    Banner = _spriteManager.GetSprite(Banner),
                    LocationTitleText = _localizationManager.Get("location") + ":",
                    LocationValueText = _localizationManager.Get(LocationName),
                    CoordinatesTitleText = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValueLabel = LocationFormatedCoordinates,
                    DateText = _timeFormat.DateFormat2(Report.time),
                    TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),
                    RewardsText = _localizationManager.Get("enemy_recources"),
                    RewardsContainerEnable = rewardsData != null && rewardsData.Count > 0,
                    Rewards = rewardsData,
                    HeroData = RightHeroData,
                    TroopsLostContainerEnable = TroopsEnable,
                    TroopsLostText = _localizationManager.Get("enemy_troops"),
                    NoTroopsLostText = _localizationManager.Get("no_troops"),
                    NoTroopsLostContainerEnable = NoTroopsEnable,
                    Units = AllUnits,

                    LeftAttackDefenceContainerEnable = true,
                    RightAttackDefenceContainerEnable = true,
                    LeftAttackDefenceData = LeftAttackDefenceData,
                    RightAttackDefenceData = RightAttackDefenceData,

                    LeftUnitsContainerEnable = true,
                    RightUnitsContainerEnable = true,
                    LeftUnitsText = _localizationManager.Get("troops_lost_total"),
                    RightUnitsText = _localizationManager.Get("troops_lost_total"),
                    LeftNoUnitsText = _localizationManager.Get("no_troops"),
                    RightNoUnitsText = _localizationManager.Get("no_troops"),
                    LeftNoUnitsContainerEnable = !LeftSideTroopsLostContainerEnable,
                    RightNoUnitsContainerEnable = !RightSideTroopsLostContainerEnable,
                    RightUnits = RightUnitsList,
                    LeftUnits = LeftUnitsList,

                    LeftHeroContainerEnable = false,
                    RightHeroContainerEnable = false,
                    LeftHeroData = LeftHeroData,
                    RightHeroData = RightHeroData,

                    LeftBonusesEnable = false,
                    RightBonusesEnable = false,
                    LeftBonusesLabel = _localizationManager.Get("player_bns"),
                    RightBonusesLabel = _localizationManager.Get("player_bns"),
                    LeftNoBonusesText = _localizationManager.Get("no_bns"),
                    RightNoBonusesText = _localizationManager.Get("no_bns"),
                    LeftNoBonusesContainerEnable = LeftNoBonusesEnable,
                    RightNoBonusesContainerEnable = RightNoBonusesEnable,
                    LeftBonuses = LeftBonuses,
                    RightBonuses = RightBonuses,

                    FullReportButtonText = _localizationManager.Get("report_full"),
                    FullReportButtonEnable = true,

                    RightArrowEnable = NextReportId != -1,
                    LeftArrowEnable = PreviousReportId != -1,
                };
            }
        }

        /// <summary>
        /// Turns the scouted items into reward rows, ordered by item id. An item whose id and level
        /// do not resolve to a record is logged and left out. Action permits use the icon name with
        /// "_small" appended. Only materials show the level-coloured background, and the count is
        /// shown formatted.
        /// </summary>
        private List<ReportRewardEntity> Rewards {
            get {
                List<ReportRewardEntity> entities = new List<ReportRewardEntity>();
                foreach (IdLevelCount item in DetailsItems) {
                    ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    if (itemByIdAndLevel == null) {
                        Log.Exception(new NullReferenceException());
                    } else {
                        entities.Add(new ReportRewardEntity {
                                Id = item.id,
                                IconSprite = _spriteManager.GetSprite(itemByIdAndLevel.type == global::Types.ItemTypes.ActionPermit ? itemByIdAndLevel.icon + "_small" : itemByIdAndLevel.icon),
                                Background = _colorLevelItemConfigurator.GetInfo(itemByIdAndLevel.level).rectItemSprite,
                                ShowBackground = itemByIdAndLevel.type == global::Types.ItemTypes.Material,
                                Title = _localizationManager.Get(itemByIdAndLevel.name) + ":",
                                Description = PriceFormat.FormatWhite(item.count),
                                ShowCheck = false,
                                ShowCross = false
                            }
                        );
                    }
                }
                return entities;
            }
        }
        
        /// <summary>
        /// Lists the scouted units as icon tiles, sorted by level and then by train position. A
        /// scouted unit is skipped when the right side's own unit list already contains its id. For
        /// example, scouted ids 3 and 5 with 5 also in the right side's units yield one tile, for
        /// id 3.
        /// </summary>
        private List<ReportUnitEntity> AllUnits {
            get {
                List<ReportUnitEntity> result = new List<ReportUnitEntity>();
                DetailedReport details = Details;

                if (details == null || details.spyResult == null || details.spyResult.units == null) { return result; }
                
                PlayerReportData playerData = RightSideData;
                ItemReportInfo[] mainPlayerUnits = playerData == null || playerData.units == null ? new ItemReportInfo[] { } : playerData.units;
                ItemReportInfo[] secondPlayerUnits = details.spyResult.units;

                foreach (ItemReportInfo unit in secondPlayerUnits) {
                    ItemReportInfo overlap = mainPlayerUnits.FirstOrDefault(x => x.id == unit.id);

                    if (overlap != null) { continue; }
                    
                    // A count of -1 marks an unknown amount and is shown as "???"; any other count
                    // is formatted to at most three symbols.
                    string count = unit.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(unit.count);
                    string spriteIcon = "player_avatar_icon_0";
                    string nameText = string.Empty;
                    int position = -1;
                    
                    // When the unit or its level is not in the records, the tile keeps the default
                    // avatar icon, an empty name and position -1. With position -1 it sorts ahead
                    // of known units of the same level.
                    UnitRecord record = _unitRecordMap.GetById(unit.id);
                    UnitLevelRecord levelRecord = null;
                    if (record != null) {
                        levelRecord = record.GetLevelInfo(unit.level);
                        if (levelRecord != null) {
                            spriteIcon = levelRecord.prefabInfo;
                            nameText = levelRecord.name;
                        }
                        position = record.trainPosition;
                    }
                    
                    result.Add(new ReportUnitEntity {
                            Id = unit.id,
                            Level = unit.level,
                            TrainPosition = position,
                            Title = count,
                            IconSprite = _spriteManager.GetSprite(spriteIcon),
                            FormattedMessage = TextReportFormat.NameAndLossesFormat(_localizationManager.Get(nameText), PriceFormat.FormatWhite(unit.count))
                        }
                    );
                }

                return result.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
            }
        }
        
        /// <summary>
        /// One row per unit of the right-side participant, showing dead over total with the dead
        /// figure wrapped in a color tag, for example dead 2 of count 10 gives 2/10. Unknown totals
        /// show "???", and unresolved units are titled with the localized "unknown".
        /// </summary>
        private List<ReportUnitListItemEntity> RightUnitsList {
            get {
                List<ReportUnitListItemEntity> result = new List<ReportUnitListItemEntity>();
                PlayerReportData playerData = RightSideData;
                
                if (playerData == null || playerData.units == null) { return result; }

                foreach (ItemReportInfo unit in playerData.units) {
                    string dead = PriceFormat.FormatMax3Symbols(unit.dead);
                    string count = unit.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(unit.count);
                    string nameText = _localizationManager.Get("unknown");
                    int position = -1;

                    UnitRecord record = _unitRecordMap.GetById(unit.id);
                    if (record != null) {
                        UnitLevelRecord levelRecord = record.GetLevelInfo(unit.level);
                        if (levelRecord != null) {
                            nameText = _localizationManager.Get(levelRecord.name);
                        }
                        position = record.trainPosition;
                    }
                    
                    result.Add(new ReportUnitListItemEntity {
                            Title = nameText,
                            Level = unit.level,
                            TrainPosition = position,
                            ValueFirst = "<color=#e73434>" + dead + "</color>" + "/" + count
                        }
                    );
                }
                
                return result.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
            }
        }
        
        /// <summary>
        /// Same rows as RightUnitsList, built from the left-side participant's units and sorted by
        /// level, then train position.
        /// </summary>
        private List<ReportUnitListItemEntity> LeftUnitsList {
            get {
                List<ReportUnitListItemEntity> result = new List<ReportUnitListItemEntity>();
                PlayerReportData playerData = LeftSideData;
                
                if (playerData == null || playerData.units == null) { return result; }

                foreach (ItemReportInfo unit in playerData.units) {
                    string dead = PriceFormat.FormatMax3Symbols(unit.dead);
                    string count = unit.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(unit.count);
                    string nameText = _localizationManager.Get("unknown");
                    int position = -1;

                    UnitRecord record = _unitRecordMap.GetById(unit.id);
                    if (record != null) {
                        UnitLevelRecord levelRecord = record.GetLevelInfo(unit.level);
                        if (levelRecord != null) {
                            nameText = _localizationManager.Get(levelRecord.name);
                        }
                        position = record.trainPosition;
                    }
                    
                    result.Add(new ReportUnitListItemEntity {
                            Title = nameText,
                            Level = unit.level,
                            TrainPosition = position,
                            ValueFirst = "<color=#e73434>" + dead + "</color>" + "/" + count
                        }
                    ); 
                }
                
                return result.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
            }
        }
        
        /// <summary>
        /// Lists the right-side participant's buffs, merging entries that resolve to the same
        /// buffId into one row with the values summed. Ids that do not resolve to a record are
        /// logged and skipped.
        /// </summary>
        private List<ReportBonusEntity> RightBonuses {
            get {
                Dictionary<int, BuffRecord> buffsDict = new Dictionary<int, BuffRecord>();
                List<ReportBonusEntity> result = new List<ReportBonusEntity>();
                PlayerReportData playerData = RightSideData;
                
                if (playerData == null || playerData.buffs == null) { return result; }

                foreach (int buffId in playerData.buffs) {
                    BuffRecord buff = _buffRecordMap.GetBuff(buffId);
                    
                    if (buff == null) {
                        Log.Exception(new NullReferenceException());
                    } else {
                        BuffRecord record;
                        if (!buffsDict.TryGetValue(buff.buffId, out record)) {
                            // A new BuffRecord is stored rather than the map's record, so the
                            // summing below changes only this local copy and leaves _buffRecordMap
                            // untouched.
                            buffsDict.Add(
                                buff.buffId, 
                                new BuffRecord {
                                    id = buff.id,
                                    name = buff.name,
                                    valueType = buff.valueType,
                                    value = buff.value
                                }
                           );
                        } else {
                            // Example: two buff ids that both resolve to buffId 4 with values 5
                            // and 10 end as one row whose value is 15.
                            record.value += buff.value;
                        }
                    }
                }
                
                foreach (BuffRecord buff in buffsDict.Values) {
                    string value;
                    string suffix = string.Empty;
                    
                    // Percent kinds show the absolute value with a "%" suffix, so -15 becomes
                    // "15%". Other kinds are cast to int, which truncates toward zero (7.9 becomes
                    // 7), and then formatted.
                    if (buff.valueType == BuffMathType.PERCENT || buff.valueType == BuffMathType.MULT_PERCENT){
                        float absValue = Math.Abs(buff.value);
                        value = absValue.ToString();
                        suffix = "%";
                    } else {
                        value = PriceFormat.FormatWhite((int) buff.value);
                    }
                    
                    result.Add(new ReportBonusEntity {
                            Id = buff.id,
                            Title = _localizationManager.Get(buff.name),
                            Description = value + suffix
                        }
                    );
                }
                
                return result;
            }
        }
        
        /// <summary>
        /// Same merge-and-format as RightBonuses, built from the left-side participant's buffs.
        /// </summary>
        private List<ReportBonusEntity> LeftBonuses {
            get {
                Dictionary<int, BuffRecord> buffsDict = new Dictionary<int, BuffRecord>();
                List<ReportBonusEntity> result = new List<ReportBonusEntity>();
                PlayerReportData playerData = LeftSideData;
                
                if (playerData == null || playerData.buffs == null) { return result; }

                foreach (int buffId in playerData.buffs) {
                    BuffRecord buff = _buffRecordMap.GetBuff(buffId);
                    
                    if (buff == null) {
                        Log.Exception(new NullReferenceException());
                    } else {
                        BuffRecord record;
                        if (!buffsDict.TryGetValue(buff.buffId, out record)) {
                            buffsDict.Add(
                                buff.buffId, 
                                new BuffRecord {
                                    id = buff.id,
                                    name = buff.name,
                                    valueType = buff.valueType,
                                    value = buff.value
                                }
                           );
                        } else {
                            record.value += buff.value;
                        }
                    }
                }
                
                foreach (BuffRecord buff in buffsDict.Values) {
                    string value;
                    string suffix = string.Empty;
                    
                    if (buff.valueType == BuffMathType.PERCENT || buff.valueType == BuffMathType.MULT_PERCENT){
                        float absValue = Math.Abs(buff.value);
                        value = absValue.ToString();
                        suffix = "%";
                    } else {
                        value = PriceFormat.FormatWhite((int) buff.value);
                    }
                    
                    result.Add(new ReportBonusEntity {
                            Id = buff.id,
                            Title = _localizationManager.Get(buff.name),
                            Description = value + suffix
                        }
                    );
                }
                
                return result;
            }
        }
        
        /// <summary>
        /// Hero panel model for the right-side participant. When that side has no hero, the value
        /// fields fall back to empty or null and only the error container with the localized
        /// absence text is enabled.
        /// </summary>
        private ReportHeroEntity RightHeroData {
            get {
                return new ReportHeroEntity {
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
        /// Hero panel model for the left-side participant, with the same fallback to the error
        /// container when that side has no hero.
        /// </summary>
        private ReportHeroEntity LeftHeroData {
            get {
                return new ReportHeroEntity {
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
        /// Participant card for the right side. It is titled Defence when the local player
        /// initiated and Attack otherwise. The name is green only when the report state is
        /// UnSuccessfull.
        /// </summary>
        private ReportPlayerEntity RightAttackDefenceData {
            get {
                return new ReportPlayerEntity {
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
                    PowerLostValue = RightSidePowerLost
                };
            }
        }
        
        /// <summary>
        /// Participant card for the left side, titled the other way round from the right card. The
        /// name is green only when the report state is Successfull; any other state leaves both
        /// names red.
        /// </summary>
        private ReportPlayerEntity LeftAttackDefenceData {
            get {
                return new ReportPlayerEntity {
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
                    PowerLostValue = LeftSidePowerLost
                };
            }
        }

        /// <summary>
        /// True when the right side has no buff list or an empty one; Entity uses it to show the
        /// "no bonuses" text.
        /// </summary>
        private bool RightNoBonusesEnable {
            get {
                PlayerReportData playerReportData = RightSideData;
                
                if (playerReportData == null || playerReportData.buffs == null) {
                    return true;
                }
                
                return playerReportData.buffs.Length == 0;
            }
        }
        
        /// <summary>
        /// True when the left side has no buff list or an empty one, driving the left "no bonuses"
        /// text.
        /// </summary>
        private bool LeftNoBonusesEnable {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.buffs == null) {
                    return true;
                }
                
                return playerReportData.buffs.Length == 0;
            }
        }
        
        /// <summary>
        /// Complement of RightNoBonusesEnable: true only when the right side has at least one buff
        /// id.
        /// </summary>
        private bool RightBonusesEnable {
            get {
                PlayerReportData playerReportData = RightSideData;
                
                if (playerReportData == null || playerReportData.buffs == null) {
                    return false;
                }
                
                return playerReportData.buffs.Length > 0;
            }
        }
        
        /// <summary>
        /// Complement of LeftNoBonusesEnable: true only when the left side has at least one buff
        /// id.
        /// </summary>
        private bool LeftBonusesEnable {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.buffs == null) {
                    return false;
                }
                
                return playerReportData.buffs.Length > 0;
            }
        }
        
        /// <summary>
        /// True when the spy result carries at least one unit. When the unit array itself is
        /// missing, both this and NoTroopsEnable are false, so neither the troops list nor the "no
        /// troops" text is shown.
        /// </summary>
        private bool TroopsEnable {
            get {
                DetailedReport report = Details;

                if (report == null || report.spyResult == null || report.spyResult.units == null) {
                    return false;
                }

                ItemReportInfo[] units = report.spyResult.units;

                return units.Length > 0;
            }
        }
        
        /// <summary>
        /// True only for a present but empty unit array in the spy result; a missing array leaves
        /// this false.
        /// </summary>
        private bool NoTroopsEnable {
            get {
                DetailedReport report = Details;

                if (report == null || report.spyResult == null || report.spyResult.units == null) {
                    return false;
                }

                ItemReportInfo[] units = report.spyResult.units;

                return units.Length == 0;
            }
        }

        /// <summary>
        /// True when the right side has no unit list or an empty one.
        /// </summary>
        private bool RightSideNoTroopsEnable {
            get {
                PlayerReportData playerReportData = RightSideData;
                
                if (playerReportData == null || playerReportData.units == null) {
                    return true;
                }
                
                return playerReportData.units.Length == 0;
            }
        }
        
        /// <summary>
        /// True when the left side has no unit list or an empty one.
        /// </summary>
        private bool LeftSideNoTroopsEnable {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.units == null) {
                    return true;
                }
                
                return playerReportData.units.Length == 0;
            }
        }
        
        /// <summary>
        /// True when the left side lists at least one unit. Entity negates it to decide whether to
        /// show the left "no units" text.
        /// </summary>
        private bool LeftSideTroopsLostContainerEnable {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.units == null) {
                    return false;
                }
                
                return playerReportData.units.Length > 0;
            }
        }
        
        /// <summary>
        /// True when the right side lists at least one unit. Entity negates it to decide whether to
        /// show the right "no units" text.
        /// </summary>
        private bool RightSideTroopsLostContainerEnable {
            get {
                PlayerReportData playerReportData = RightSideData;
                
                if (playerReportData == null || playerReportData.units == null) {
                    return false;
                }
                
                return playerReportData.units.Length > 0;                
            }
        }

        /// <summary>
        /// Totals the left side's losses as dead over count. Any unit with count -1 replaces the
        /// whole total with "???". For example, dead 2 and 0 with counts 10 and -1 give 2/???,
        /// while dead 2 and 1 with counts 10 and 5 give 3/15.
        /// </summary>
        private string LeftSideTroopsLostTextValue {
            get {
                int dead = 0;
                int count = 0;
                bool questionMark = false;
                
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.units == null) {
                    return string.Empty;
                }

                foreach (ItemReportInfo info in playerReportData.units) {
                    dead += info.dead;
                    count += info.count;
                    if (info.count == -1) {
                        questionMark = true;
                    }
                }
                
                return "<color=#e73434>" + dead + "</color>" + "/" + (questionMark ? "???" : count.ToString());
            }
        }

        /// <summary>
        /// Same total as the left-side version, computed from the right side's units.
        /// </summary>
        private string RightSideTroopsLostTextValue {
            get {
                int dead = 0;
                int count = 0;
                bool questionMark = false;
                
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.units == null) {
                    return string.Empty;
                }

                foreach (ItemReportInfo info in playerReportData.units) {
                    dead += info.dead;
                    count += info.count;
                    if (info.count == -1) {
                        questionMark = true;
                    }
                }
                
                return "<color=#e73434>" + dead + "</color>" + "/" + (questionMark ? "???" : count.ToString());
            }
        }

        /// <summary>
        /// Experience the right side's hero gained in this action, from expChange; empty when there
        /// is no hero.
        /// </summary>
        private string RightSideHeroExperienceBattle {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return PriceFormat.FormatWhite(playerReportData.hero.expChange);
            }
        }
        
        /// <summary>
        /// Experience the left side's hero gained in this action, from expChange; empty when there
        /// is no hero.
        /// </summary>
        private string LeftSideHeroExperienceBattle {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return PriceFormat.FormatWhite(playerReportData.hero.expChange);
            }
        }
        
        /// <summary>
        /// The right side's hero's experience total; empty when there is no hero.
        /// </summary>
        private string RightSideHeroExperience {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return PriceFormat.FormatWhite(playerReportData.hero.experience);
            }
        }
        
        private string LeftSideHeroExperience {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return PriceFormat.FormatWhite(playerReportData.hero.experience);
            }
        }
        
        /// <summary>
        /// The right side's hero level as plain text; empty when there is no hero.
        /// </summary>
        private string RightSideHeroLevel {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return playerReportData.hero.level.ToString();
            }
        }
        
        private string LeftSideHeroLevel {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }

                return playerReportData.hero.level.ToString();
            }
        }
        
        /// <summary>
        /// Resolves the right side's hero portrait through the unit record at the hero's level.
        /// Without a hero the result is null; when the record or level is unknown, the sprite is
        /// requested with an empty icon name.
        /// </summary>
        private AsyncSprite RightSideHeroIcon {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return null;
                }

                string icon = string.Empty;
                UnitRecord unit = _unitRecordMap.GetById(playerReportData.hero.unitId);
                if (unit != null) {
                    UnitLevelRecord level = unit.GetLevelInfo(playerReportData.hero.level);
                    if (level != null) {
                        icon = level.prefabQuestIcon;
                    }
                }
                
                return _spriteManager.GetSprite(icon);
            }
        }
        
        /// <summary>
        /// Left-side counterpart of RightSideHeroIcon, with the same null and empty-name fallbacks.
        /// </summary>
        private AsyncSprite LeftSideHeroIcon {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return null;
                }

                string icon = string.Empty;
                UnitRecord unit = _unitRecordMap.GetById(playerReportData.hero.unitId);
                if (unit != null) {
                    UnitLevelRecord level = unit.GetLevelInfo(playerReportData.hero.level);
                    if (level != null) {
                        icon = level.prefabQuestIcon;
                    }
                }
                
                return _spriteManager.GetSprite(icon);
            }
        }
        
        private string RightSideHeroName {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return playerReportData.hero.name;
            }
        }
        
        private string LeftSideHeroName {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.hero == null) {
                    return string.Empty;
                }
                
                return playerReportData.hero.name;
            }
        }
        
        /// <summary>
        /// Whether the right side's hero panel shows details, which needs both participant data and
        /// a hero.
        /// </summary>
        private bool RightSideHeroInfoEnable {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null) {
                    return false;
                }
                
                return playerReportData.hero != null;
            }
        }
        
        private bool LeftSideHeroInfoEnable {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null) {
                    return false;
                }
                
                return playerReportData.hero != null;
            }
        }
        
        /// <summary>
        /// Formats the right side's userRatingChange, shown as the power lost in the action; empty
        /// without participant data.
        /// </summary>
        private string RightSidePowerLost {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null) {
                    return string.Empty;
                }
                
                return PriceFormat.FormatWhite(playerReportData.userRatingChange);
            }
        }
        
        private string LeftSidePowerLost {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null) {
                    return string.Empty;
                }
                
                return PriceFormat.FormatWhite(playerReportData.userRatingChange);
            }
        }
        
        /// <summary>
        /// The right side's current rating, shown as power; empty without user data.
        /// </summary>
        private string RightSideRating {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.user == null) {
                    return string.Empty;
                }

                return PriceFormat.FormatWhite(playerReportData.user.rating);
            }
        }
        
        private string LeftSideRating {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.user == null) {
                    return string.Empty;
                }

                return PriceFormat.FormatWhite(playerReportData.user.rating);
            }
        }
        
        /// <summary>
        /// Clan name, or the localized absence text when the participant, user or clan info is
        /// missing.
        /// </summary>
        private string RightSideClanName {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.clanInfo == null) {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }

                return playerReportData.user.clanInfo.name;
            }
        }
        
        private string LeftSideClanName {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.clanInfo == null) {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }

                return playerReportData.user.clanInfo.name;
            }
        }
        
        /// <summary>
        /// Clan emblem built from the clan icon; null when there is no clan info to draw it from.
        /// </summary>
        private GerbEntity RightSideClanGerb {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.clanInfo == null) {
                    return null;
                }

                return _gerbManager.GetGerb(playerReportData.user.clanInfo.icon);
            }
        }
        
        private GerbEntity LeftSideClanGerb {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.clanInfo == null) {
                    return null;
                }

                return _gerbManager.GetGerb(playerReportData.user.clanInfo.icon);
            }
        }
        
        /// <summary>
        /// Returns the same text as RightSideClanName, including the localized absence fallback.
        /// </summary>
        private string RightSideClanTitle {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.clanInfo == null) {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }

                return playerReportData.user.clanInfo.name;
            }
        }
        
        private string LeftSideClanTitle {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.clanInfo == null) {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }

                return playerReportData.user.clanInfo.name;
            }
        }
        
        /// <summary>
        /// The participant's avatar sprite from the user icon; null without user data.
        /// </summary>
        private AsyncSprite RightSideAvatar {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.user == null) {
                    return null;
                }

                return _spriteManager.GetSprite(playerReportData.user.icon);
            }
        }
        
        private AsyncSprite LeftSideAvatar {
            get {
                PlayerReportData playerReportData = LeftSideData;

                if (playerReportData == null || playerReportData.user == null) {
                    return null;
                }

                return _spriteManager.GetSprite(playerReportData.user.icon);
            }
        }
        
        /// <summary>
        /// Home sector coordinates formatted as, for example, "x:12, y:7"; empty when sector info
        /// is missing.
        /// </summary>
        private string RightSideFormatedCoords {
            get {
                PlayerReportData playerReportData = RightSideData;

                if (playerReportData == null || playerReportData.user == null || playerReportData.user.sectorInfo == null) {
                    return string.Empty;
                }
                
                Point coords = playerReportData.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }
        
        private string LeftSideFormatedCoords {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.user == null || playerReportData.user.sectorInfo == null) {
                    return string.Empty;
                }
                
                Point coords = playerReportData.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }
        
        /// <summary>
        /// The right side's user name; empty without user data.
        /// </summary>
        private string RightSideName {
            get {
                PlayerReportData playerReportData = RightSideData;
                
                if (playerReportData == null || playerReportData.user == null) {
                    return string.Empty;
                }
                
                return playerReportData.user.name;
            }
        }
        
        private string LeftSideName {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.user == null) {
                    return string.Empty;
                }
                
                return playerReportData.user.name;
            }
        }
        
        /// <summary>
        /// The right side's user id, or -1 when no participant or user is available. It feeds the
        /// card and hero OwnerId fields.
        /// </summary>
        private int RightSideId {
            get {
                PlayerReportData playerReportData = RightSideData;
                
                if (playerReportData == null || playerReportData.user == null) {
                    return -1;
                }
                
                return playerReportData.user.id;
            }
        }
        
        private int LeftSideId {
            get {
                PlayerReportData playerReportData = LeftSideData;
                
                if (playerReportData == null || playerReportData.user == null) {
                    return -1;
                }
                
                return playerReportData.user.id;
            }
        }
        
        /// <summary>
        /// All players on the Opponent side of the report. The result is null, not an empty list,
        /// when the report has no details.
        /// </summary>
        private List<PlayerReportData> RightPlayers {
            get {
                List<PlayerReportData> result = new List<PlayerReportData>();
                
                if (Details == null) {
                    return null;
                }
                
                foreach (PlayerReportData dat in Details.players) {
                    if (dat.side == ReportSideType.Opponent) {
                        result.Add(dat);
                    }
                }
                
                return result;
            }
        }
        
        /// <summary>
        /// All players on the Initiator side of the report; null when the report has no details.
        /// </summary>
        private List<PlayerReportData> LeftPlayers {
            get {
                List<PlayerReportData> result = new List<PlayerReportData>();
                
                if (Details == null) {
                    return null;
                }
                
                foreach (PlayerReportData dat in Details.players) {
                    if (dat.side == ReportSideType.Initiator) {
                        result.Add(dat);
                    }
                }
                
                return result;                
            }
        }
        
        private bool LeftSideHeroEnable {
            get {
                return LeftSideData != null && LeftSideData.hero != null;
            }
        }
        
        private bool RightSideHeroEnable {
            get {
                return RightSideData != null && RightSideData.hero != null;
            }
        }
        
        /// <summary>
        /// Outcome colours are tied to report state: the right name is green for UnSuccessfull and
        /// the left name for Successfull.
        /// </summary>
        private bool RightSideWin {
            get {
                return State == ReportStateType.UnSuccessfull;
            }
        }
        
        private bool LeftSideWin {
            get {
                return State == ReportStateType.Successfull;
            }
        }
        
        /// <summary>
        /// Picks the participant opposite the left side. It uses the opponent id when the local
        /// player initiated and the initiator id otherwise, and matches it against players' user
        /// ids. It is null when no player matches.
        /// </summary>
        private PlayerReportData RightSideData {
            get { 
                if (Details == null) {
                    return null;
                }
                
                int id = IAmInitiator ? Details.opponentId : Details.initiatorId;
                return Details.players.FirstOrDefault(x => x.user.id == id);
            }
        }
        
        /// <summary>
        /// Picks the initiator when the local player initiated, otherwise the opponent. The first
        /// player whose user id matches is returned.
        /// </summary>
        private PlayerReportData LeftSideData {
            get { 
                if (Details == null) {
                    return null;
                }
                
                int id = IAmInitiator ? Details.initiatorId : Details.opponentId;
                return Details.players.FirstOrDefault(x => x.user.id == id);
            }
        }
        
        /// <summary>
        /// Location name used as a localization key by Entity; empty when the report has no
        /// location.
        /// </summary>
        private string LocationName {
            get {
                if (Location == null) {
                    return string.Empty;
                }
                
                return Location.name;
            }
        }
        
        /// <summary>
        /// Location coordinates as "x:…, y:…", the same format as the participant coordinates.
        /// </summary>
        private string LocationFormatedCoordinates {
            get {
                if (Location == null) {
                    return string.Empty;
                }
                
                return "x:" + Location.coords.x + ", y:" + Location.coords.y;
            }
        }
        
        /// <summary>
        /// Banner sprite name chosen by the report configurator for the current report.
        /// </summary>
        private string Banner {
            get {
                if (Report == null) {
                    return string.Empty;
                }
                
                return _reportConfigurator.GetBanner(Report);
            }
        }
        
        /// <summary>
        /// Id of the report one position earlier in the post manager's list. Example: with reports
        /// [A, B, C] and B shown, this returns A's id, while with A shown the index is -1 and the
        /// result is -1.
        /// </summary>
        private long PreviousReportId {
            get {
                if (Report == null) {
                    return -1;
                }
                
                MapActionReportSummary record = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
                if (record == null) {
                    return -1;
                }
                return record.id;
            }
        }
        
        /// <summary>
        /// Id of the report one position later in the list. With [A, B, C] and C shown, index 3 is
        /// past the end, so ElementAtOrDefault yields null and the result is -1.
        /// </summary>
        private long NextReportId {
            get {
                if (Report == null) {
                    return -1;
                }
                
                MapActionReportSummary record = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
                if (record == null) {
                    return -1;
                }
                return record.id;
            }
        }
        
        /// <summary>
        /// Position of the current report in the post manager's list, found by matching id rather
        /// than by reference. A newer summary object for the same report therefore still finds its
        /// place.
        /// </summary>
        private int ReportIndex {
            get {
                if (Report == null) {
                    return -1;
                }
                
                MapActionReportSummary record = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
                return _postManager.Reports.IndexOf(record);
            }
        }
        
        /// <summary>
        /// True only for the Failure state. Navigation and change handling compare it with the
        /// configured failed flag of the incoming report.
        /// </summary>
        private bool IsFailed {
            get {
                if (Report == null) {
                    return false;
                }
                
                return Report.state == ReportStateType.Failure;
            }
        }
        
        /// <summary>
        /// Localization key for the outcome line: the Win key for Successfull and "defeat" for
        /// every other state, including Unknown.
        /// </summary>
        private string WindowSecondTitle {
            get {
                return State == ReportStateType.Successfull ? UIText.Win : "defeat";
            }
        }
        
        /// <summary>
        /// Whether the local player started the action. It is false without details, and then left
        /// and right resolve to the opponent and initiator.
        /// </summary>
        private bool IAmInitiator {
            get {
                if (Details == null) {
                    return false;
                }
                
                return Details.initiatorId == _playerProfile.PlayerInfo.UserId;
            }
        }
        
        private int InitiatorId {
            get {
                if (Details == null) {
                    return -1;
                }
                
                return Details.initiatorId;
            }
        }
        
        /// <summary>
        /// Report state, or Unknown when no report is set, which makes both side-win checks false.
        /// </summary>
        private ReportStateType State {
            get {
                if (Report == null) {
                    return ReportStateType.Unknown;
                }
                
                return Report.state;
            }
        }
        
        private ReportType ReportType {
            get {
                if (Report == null) {
                    return ReportType.Unknown;
                }
                
                return Report.type;
            }
        }
        
        /// <summary>
        /// Configuration entry for the current report's type and state, used to compare incoming
        /// reports.
        /// </summary>
        private ReportInfo ReportInfo {
            get {
                if (Report == null) {
                    return null;
                }
                
                return _reportConfigurator.GetInfo(Report.type, Report.state);
            }
        }
        
        /// <summary>
        /// Scouted items copied into a new list and sorted by ascending id. The copy means sorting
        /// does not reorder the report's own items.
        /// </summary>
        private List<IdLevelCount> DetailsItems {
            get {
                if (Details == null || Details.spyResult == null || Details.spyResult.items == null) {
                    return new List<IdLevelCount>();
                }
                
                List<IdLevelCount> list = Details.spyResult.items.ToList();
                list.Sort(SortById);
                return list;
            }
        }
        
        /// <summary>
        /// Details of the current report, or null when either the report or its details are
        /// missing. Nearly every property goes through this null check first.
        /// </summary>
        private DetailedReport Details
        {
            get { 
                if (Report == null || Report.details == null) {
                    return null;
                }
                
                return Report.details; 
            }
        }

        private LocationReportData Location {
            get {
                if (Details == null) {
                    return null;
                }
                
                return Details.location;
            }
        }

        /// <summary>
        /// Setting Report does not redraw the window; ShowStart and SetReport call UpdateView right
        /// after assigning it.
        /// </summary>
        public MapActionReportSummary Report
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
        
        /// <summary>
        /// Comparison for DetailsItems: a smaller id sorts first, and any other pair reports the
        /// first item as larger.
        /// </summary>
        private int SortById(IdLevelCount a, IdLevelCount b) {
            return a.id < b.id ? -1 : 1;
        }

        /// <summary>
        /// Whether the full report, meaning the hero and bonus sections, is expanded. It is flipped
        /// by the full report button and reset in HideStart.
        /// </summary>
        private bool _detailed;
        /// <summary>
        /// The report on which every derived property of this mediator is based.
        /// </summary>
        private MapActionReportSummary _report;
        }
}
