/*
 * Shows a report about collecting resources from a deposit. It takes a map action report summary
 * from the window data and builds a CollectFromDepositEntity from it through a chain of computed
 * properties that tolerate nulls. That entity goes to the view's SetData enumerator, which a
 * scheduled task steps on the main thread in time slices while the preloader is visible. The arrow
 * buttons move to the neighbouring report in the post manager's list: a neighbour that is already
 * loaded and of the same kind is shown at once, otherwise the post manager is asked to open it and
 * ADD_REPORT delivers it back. Mediate/UnMediate wire the view's click events, and
 * ShowStart/HideStart wire the post manager events and cancel a running data task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Managers;
using MVC;
using Net.Summary;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Records;
using Tasks;
using Types;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Window mediator whose state is the current Report; nearly every private property below is
    /// recomputed from it on each access, so changing Report and calling UpdateView is enough to
    /// refresh the whole view.
    /// </summary>
    public class ReportCollectFromDepositMediator : BaseWindowMediator<ReportCollectFromDepositView>
    {
        /// <summary>
        /// The fields marked [Inject] are filled by the Injection library and are not assigned
        /// anywhere in this class.
        /// </summary>
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private ServerTimeManager _serverTimeManager;
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private PostManager _postManager;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private ItemManager _itemManager;
        [Inject]
        private UnitRecordMap _unitRecordMap;
        [Inject]
        private ReportConfigurator _reportConfigurator;
        [Inject]
        private ITaskScheduler _taskScheduler;
        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;

        /// <summary>
        /// Task that steps the view's SetData enumerator; it is kept so that a later UpdateView or
        /// HideStart can unhook its Complete handler and abort it.
        /// </summary>
        private ITask _dataTask;
        /// <summary>
        /// Current report shown by the window; every derived property falls back to an empty
        /// string, null, false or -1 while it or its details are null.
        /// </summary>
        private MapActionReportSummary _report;
        public MapActionReportSummary Report
        {
            get { return _report; }
            set { _report = value; }
        }

        /// <summary>
        /// Hooks the four view events; UnMediate removes exactly the same four handlers, so the two
        /// lists must be changed together.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }
            Target.OnLeftArrowClick += TargetOnOnLeftArrowClick;
            Target.OnRightArrowClick += TargetOnOnRightArrowClick;
            Target.OnCoordinatesClick += TargetOnOnCoordinatesClick;
            Target.OnHeroAvatarClick += TargetOnOnHeroAvatarClick;
        }

        /// <summary>
        /// Calls the base first, then detaches the handlers added in Mediate; if Target is null it
        /// only logs, and the handlers stay attached.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }
            Target.OnLeftArrowClick -= TargetOnOnLeftArrowClick;
            Target.OnRightArrowClick -= TargetOnOnRightArrowClick;
            Target.OnCoordinatesClick -= TargetOnOnCoordinatesClick;
            Target.OnHeroAvatarClick -= TargetOnOnHeroAvatarClick;
        }

        /// <summary>
        /// Data is expected to be ReportWindowData. If it is something else, Report stays null and
        /// the view is not filled. A later CHANGE_REPORT cannot fill it either, because ReportInfo
        /// is null and the match in PostManagerOnChangeReports fails.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }

            var wData = Data as ReportWindowData;
            if (wData != null)
            {
                Report = wData.summary;
                UpdateView();
            }

            _postManager.CHANGE_REPORT += PostManagerOnChangeReports;
        }

        /// <summary>
        /// ADD_REPORT is removed here too, because CheckToReport may have subscribed it for a
        /// report that has not arrived yet; ClearTask then stops a half-finished fill of the view.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();

            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReports;
            ClearTask();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// A click on your own hero opens the hero window directly; any other owner goes through a
        /// queued player-info action. Both carry this window's Id and Data in a PathWindow.
        /// </summary>
        private void TargetOnOnHeroAvatarClick(int ownerId)
        {
            if (ownerId == _playerProfile.PlayerInfo.UserId)
            {
                _windowManager.Open(WindowId.HERO_WINDOW, null, new PathWindow(Id, Data));
            }
            else
            {
                _actionManager.AddAction(new ActionOpenPlayerInfo(ownerId, PlayerInfoTab.Hero, new PathWindow(Id, Data)));
            }
        }

        /// <summary>
        /// Queues a jump on the map to the coordinates of the report's location.
        /// </summary>
        private void TargetOnOnCoordinatesClick()
        {
            _actionManager.AddAction(new ActionGotoMapCoordinates(Location.coords));
        }

        /// <summary>
        /// A changed report replaces the shown one only if it has details, the window already shows
        /// a report of the same type, and the configured failed flag for its type and state equals
        /// IsFailed. A change of another kind, for example a different report type, is ignored.
        /// </summary>
        private void PostManagerOnChangeReports(MapActionReportSummary report)
        {
            ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
            bool hasLoot = ReportInfo != null && report.type == ReportInfo.type && info.failed == IsFailed;

            if (report.details != null && hasLoot)
            {
                SetReport(report);
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes before showing the report, so only the first report
        /// added after CheckToReport asked for one is taken.
        /// </summary>
        private void PostManagerOnAddReport(MapActionReportSummary report)
        {
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            SetReport(report);
        }

        /// <summary>
        /// Every path that switches the shown report goes through here, so the view is always
        /// rebuilt after Report changes.
        /// </summary>
        private void SetReport(MapActionReportSummary report)
        {
            Report = report;
            UpdateView();
        }

        /// <summary>
        /// Aborts any earlier fill before starting a new one. The title is set at once; the
        /// preloader stays on until SetDataComplete runs for this task.
        /// </summary>
        private void UpdateView()
        {
            ClearTask();

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }

            Target.TitleLabel = _localizationManager.Get(_reportConfigurator.GetTitle(Report));
            Target.Preloader = true;
            // The task runs on the main thread because ExecuteData drives the view's own
            // enumerator.
            _dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            _dataTask.Complete += SetDataComplete;
        }

        /// <summary>
        /// Wraps the view's SetData enumerator so the work is spread over frames. Each step is
        /// timed and logged, and control is yielded for one frame once more than 10 ms of TickCount
        /// have passed since the last yield. For example, with steps of 4 ms, the third step brings
        /// the difference to 12, so the method yields and resets startTick. Entity is built once,
        /// when SetData is called, so it reflects Report as it was at that moment.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            var startTick = Environment.TickCount;
            var enumrator = Target.SetData(Entity);
            // Runs one step of the view's enumerator and logs how many milliseconds it took
            // together with the value it produced.
            System.Func<bool> moveNext = () =>
            {
                int start = Environment.TickCount;
                var result = enumrator.MoveNext();
                int diff = Environment.TickCount - start;
                Debug.Log("PROCESS:" + diff.ToString() + " >>> " + enumrator.Current);
                return result;
            };

            while (moveNext())
            {
                int diff = Environment.TickCount - startTick;
                if (diff > 10)
                {
                    startTick = Environment.TickCount;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// The Complete handler is removed before Abort, so the aborted task's completion can no
        /// longer turn off the preloader for a newer fill.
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
        /// Runs when the data task completes and hides the preloader.
        /// </summary>
        private void SetDataComplete(ITask task)
        {
            Target.Preloader = false;
        }

        /// <summary>
        /// NextReportId is -1 when there is no later report; in that case the right arrow is
        /// disabled through Entity.RightArrowEnable.
        /// </summary>
        private void TargetOnOnRightArrowClick()
        {
            var report = _postManager.GetReport(NextReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// Same as the right arrow but for the previous entry; the left arrow is disabled when
        /// PreviousReportId is -1.
        /// </summary>
        private void TargetOnOnLeftArrowClick()
        {
            var report = _postManager.GetReport(PreviousReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// If the neighbour already has details and matches the shown report's type and failed
        /// flag, it is shown and marked read. Otherwise the mediator subscribes to ADD_REPORT and
        /// asks the post manager to open the report in the configured window. The subscription
        /// comes before OpenReport so that a report raised during that call is still caught.
        /// </summary>
        private void CheckToReport(MapActionReportSummary report)
        {
            ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
            bool hasLoot = report.type == ReportInfo.type && info.failed == IsFailed;

            if (report.details != null && hasLoot)
            {
                SetReport(report);
                _postManager.ReadReport(report.id);
            }
            else
            {
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                _postManager.OpenReport(report.id, info.windowId, null);
            }
        }


        /// <summary>
        /// Builds a new entity on every read by evaluating all the properties below; Rewards is
        /// computed twice here, once for the Count test and once for the list itself.
        /// </summary>
        private CollectFromDepositEntity Entity
        {
            get
            {
                return new CollectFromDepositEntity
                {
                    WinDefeatText = _localizationManager.Get("recource_collected"),
                    Banner = _spriteManager.GetSprite(Banner),
                    LocationTitleText = _localizationManager.Get("location") + ":",
                    LocationValueText = _localizationManager.Get(LocationName),
                    CoordinatesTitleText = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValueLabel = LocationFormatedCoordinates,
                    DateText = _timeFormat.DateFormat2(Report.time),
                    TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),
                    RewardsText = _localizationManager.Get("reward"),
                    RewardsContainerEnable = (Rewards != null && Rewards.Count > 0),
                    Rewards = Rewards,
                    Hero = InitiatorHero,
                    TroopsLostText = _localizationManager.Get("troops_lost"),
                    TroopsLostDescription = TroopsLostDescription,
                    NoTroopsLostText = _localizationManager.Get("no_troops"),
                    TroopsLostContainerEnable = InitiatorTroopsLostContainerEnable,
                    NoTroopsLostContainerEnable = InitiatorNoTroopsEnable,
                    Units = Units,
                    FullReportButtonText = _localizationManager.Get("report_full"),
                    FullReportButtonEnable = true,
                    RightArrowEnable = !(NextReportId == -1),
                    LeftArrowEnable = !(PreviousReportId == -1),
                };
            }
        }


        /// <summary>
        /// Builds one reward entry per detail item, in ascending id order. An item that ItemsMap
        /// cannot find is logged and skipped. ActionPermit items use the "_small" icon variant, and
        /// only Material items show the level-coloured background.
        /// </summary>
        private List<ReportRewardEntity> Rewards
        {
            get
            {
                var rewards = new List<ReportRewardEntity>();
                foreach (var item in DetailsItems)
                {
                    global::Records.Initialization.ItemRecord record = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    if (record == null)
                    {
                        Log.Exception(new System.NullReferenceException());
                        continue;
                    }

                    rewards.Add(
                        new ReportRewardEntity
                        {
                            Id = item.id,
                            IconSprite = _spriteManager.GetSprite(record.type == global::Types.ItemTypes.ActionPermit ? record.icon + "_small" : record.icon),
                            Background = _colorLevelItemConfigurator.GetInfo(record.level).rectItemSprite,
                            ShowBackground = record.type == global::Types.ItemTypes.Material,
                            Title = _localizationManager.Get(record.name) + ":",
                            Description = PriceFormat.FormatWhite(item.count),
                            ShowCheck = false,
                            ShowCross = false,
                        }
                    );
                }

                return rewards;
            }
        }

        /// <summary>
        /// Builds one entry per unit of the initiator and returns an empty list when there is no
        /// initiator or unit array. A count of -1 is shown as "???". A unit without a record keeps
        /// the default avatar icon, an empty name and train position -1. The title shows the dead
        /// count in red, then a slash and the count.
        /// </summary>
        private List<ReportUnitEntity> Units
        {
            get
            {
                var units = new List<ReportUnitEntity>();
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.units == null)
                {
                    return units;
                }

                foreach (ItemReportInfo unit in initiatorInfo.units)
                {
                    var dead = PriceFormat.FormatMax3Symbols(unit.dead);
                    var count = unit.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(unit.count);
                    var iconSprite = "player_avatar_icon_0";
                    var name = string.Empty;
                    var trainPosition = -1;

                    UnitRecord record = _unitRecordMap.GetById(unit.id);
                    UnitLevelRecord levelInfo = null;
                    if (record != null)
                    {
                        levelInfo = record.GetLevelInfo(unit.level);
                        if (levelInfo != null)
                        {
                            iconSprite = levelInfo.prefabInfo;
                            name = levelInfo.name;
                        }

                        trainPosition = record.trainPosition;
                    }

                    units.Add
                    (
                        new ReportUnitEntity
                        {
                            Id = unit.id,
                            Level = unit.level,
                            TrainPosition = trainPosition,
                            Title = "<color=#e73434>" + dead + "</color>/" + count,
                            IconSprite = _spriteManager.GetSprite(iconSprite),
                            FormattedMessage = TextReportFormat.NameAndLossesFormat(_localizationManager.Get(name), TextReportFormat.UnitsLossesInfoFormat(unit.dead, unit.count, true))
                        }
                    );
                }

                // OrderBy and ThenBy are stable, so units with equal level and train position keep
                // the order of the report.
                return
                    units
                        .OrderBy(x => x.Level)
                            .ThenBy(x => x.TrainPosition)
                                .ToList();
            }
        }

        /// <summary>
        /// A positive Report.param selects the text for collecting while attacked; zero or a
        /// negative value selects the text for not being attacked.
        /// </summary>
        private string TroopsLostDescription
        {
            get
            {
                if (Report == null)
                {
                    return null;
                }

                return Report.param > 0 ? _localizationManager.Get("recource_collecting_attacked") : _localizationManager.Get("recource_collecting_not_attacked");
            }
        }

        /// <summary>
        /// Mirror of InitiatorTroopsLostContainerEnable: with no initiator, no unit array or zero
        /// units, this is true and the other is false; with one or more units the two swap.
        /// </summary>
        private bool InitiatorNoTroopsEnable
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.units == null)
                {
                    return true;
                }
                return initiatorInfo.units.Length == 0;
            }
        }

        private bool InitiatorTroopsLostContainerEnable
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.units == null)
                {
                    return false;
                }
                return initiatorInfo.units.Length > 0;
            }
        }

        /// <summary>
        /// The error container and the main container get opposite flags from
        /// InitiatorHeroInfoEnable, so exactly one of them is shown.
        /// </summary>
        private ReportHeroEntity InitiatorHero
        {
            get
            {
                return new ReportHeroEntity
                {
                    OwnerId = InitiatorId,
                    Title = _localizationManager.Get(UIText.Hero),
                    Name = InitiatorHeroName,
                    Icon = InitiatorHeroIcon,
                    LevelTitleText = _localizationManager.Get(UIText.Lvl_b) + ":",
                    LevelValueText = InitiatorHeroLevel,
                    ExperienceTitleText = _localizationManager.Get("experience") + ":",
                    ExperienceValueText = InitiatorHeroExperience,
                    ErrorLabel = _localizationManager.Get("hero_absent"),
                    ErrorContainerEnable = !InitiatorHeroInfoEnable,
                    MainContainerEnable = InitiatorHeroInfoEnable,
                };
            }
        }

        /// <summary>
        /// Experience of the initiator's hero formatted with PriceFormat.FormatWhite, or an empty
        /// string when there is no initiator or hero.
        /// </summary>
        private string InitiatorHeroExperience
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.hero == null)
                {
                    return string.Empty;
                }

                return PriceFormat.FormatWhite(initiatorInfo.hero.experience);
            }
        }

        private string InitiatorHeroLevel
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.hero == null)
                {
                    return string.Empty;
                }

                return initiatorInfo.hero.level.ToString();
            }
        }

        /// <summary>
        /// Null when there is no hero. If the unit record or its level entry is missing, the icon
        /// name stays empty and is still passed to the sprite manager.
        /// </summary>
        private AsyncSprite InitiatorHeroIcon
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.hero == null)
                {
                    return null;
                }

                var icon = string.Empty;
                UnitRecord record = _unitRecordMap.GetById(initiatorInfo.hero.unitId);
                if (record != null)
                {
                    UnitLevelRecord levelInfo = record.GetLevelInfo(initiatorInfo.hero.level);
                    if (levelInfo != null)
                    {
                        icon = levelInfo.prefabQuestIcon;
                    }
                }

                return _spriteManager.GetSprite(icon);
            }
        }

        private string InitiatorHeroName
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.hero == null)
                {
                    return string.Empty;
                }

                return initiatorInfo.hero.name;
            }
        }

        /// <summary>
        /// True only when the initiator exists and the report carries a hero for it.
        /// </summary>
        private bool InitiatorHeroInfoEnable
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null)
                {
                    return false;
                }

                return initiatorInfo.hero != null;
            }
        }

        /// <summary>
        /// Returns -1 when there is no initiator or no hero; otherwise it returns the user id of
        /// the initiator entry, which the view passes back in OnHeroAvatarClick.
        /// </summary>
        private int InitiatorId
        {
            get
            {
                var initiatorInfo = InitiatorData;
                if (initiatorInfo == null || initiatorInfo.hero == null)
                {
                    return -1;
                }
                return initiatorInfo.user.id;
            }
        }

        /// <summary>
        /// First player whose side is Initiator, or null when there are no details or no such
        /// player; each Initiator* property searches again on every read.
        /// </summary>
        private PlayerReportData InitiatorData
        {
            get
            {
                if (Details == null)
                {
                    return null;
                }

                return Details.players.FirstOrDefault(x => x.side == ReportSideType.Initiator);
            }
        }

        private string LocationName
        {
            get
            {
                if (Location == null)
                {
                    return string.Empty;
                }

                return Location.name;
            }
        }

        /// <summary>
        /// Produces text such as "x:12, y:34" from the location's coordinates.
        /// </summary>
        private string LocationFormatedCoordinates
        {
            get
            {
                if (Location == null)
                {
                    return string.Empty;
                }

                return "x:" + Location.coords.x + ", y:" + Location.coords.y;
            }
        }

        /// <summary>
        /// Banner sprite name from the report configurator, or an empty string with no report.
        /// </summary>
        private string Banner
        {
            get
            {
                if (Report == null)
                {
                    return string.Empty;
                }

                return _reportConfigurator.GetBanner(Report);
            }
        }

        /// <summary>
        /// Looks up the entry before ReportIndex; ElementAtOrDefault returns null for a negative or
        /// out-of-range index. For example, a report at index 0 asks for index -1, gets null and
        /// yields -1, so the left arrow is disabled.
        /// </summary>
        private long PreviousReportId
        {
            get
            {
                if (Report == null)
                {
                    return -1;
                }

                MapActionReportSummary report = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
                if (report == null)
                {
                    return -1;
                }
                return report.id;
            }
        }

        /// <summary>
        /// Looks up the entry after ReportIndex; for example, with the current report at index 4 of
        /// a five-item list, index 5 is out of range and the result is -1.
        /// </summary>
        private long NextReportId
        {
            get
            {
                if (Report == null)
                {
                    return -1;
                }

                MapActionReportSummary report = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
                if (report == null)
                {
                    return -1;
                }
                return report.id;
            }
        }

        /// <summary>
        /// Finds the list's entry with the same id as Report, since Report may be a different
        /// object than the list holds, then takes its position; IndexOf of the null result gives -1
        /// when the id is absent.
        /// </summary>
        private int ReportIndex
        {
            get
            {
                if (Report == null)
                {
                    return -1;
                }

                MapActionReportSummary report = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
                return _postManager.Reports.IndexOf(report);
            }
        }

        /// <summary>
        /// True only when the current report's state is Failure; used together with the configured
        /// failed flag to tell whether another report is of the same kind.
        /// </summary>
        private bool IsFailed
        {
            get
            {
                if (Report == null)
                {
                    return false;
                }

                return Report.state == ReportStateType.Failure;
            }
        }

        private bool IWin
        {
            get
            {
                if (State == ReportStateType.Unknown)
                {
                    return false;
                }

                return (IAmInitiator && State == ReportStateType.Successfull) || (!IAmInitiator && State == ReportStateType.UnSuccessfull);
            }
        }

        private bool IAmInitiator
        {
            get
            {
                if (Details == null)
                {
                    return false;
                }

                return Details.initiatorId == _playerProfile.PlayerInfo.UserId;
            }
        }

        private ReportStateType State
        {
            get
            {
                if (Report == null)
                {
                    return ReportStateType.Unknown;
                }
                return Report.state;
            }
        }

        /// <summary>
        /// Configurator info for the current report's type and state, or null without a report;
        /// looked up again on every access.
        /// </summary>
        private ReportInfo ReportInfo
        {
            get
            {
                if (Report == null)
                {
                    return null;
                }
                return _reportConfigurator.GetInfo(Report.type, Report.state);
            }
        }

        /// <summary>
        /// Returns a copy of the item array sorted by id, so Details.items itself is not reordered;
        /// the result is an empty list when there are no details or items.
        /// </summary>
        private List<ItemLevelCount> DetailsItems
        {
            get
            {
                if (Details == null || Details.items == null)
                {
                    return new List<ItemLevelCount>();
                }

                var items = Details.items.ToList();
                items.Sort(SortById);
                return items;
            }
        }

        /// <summary>
        /// Shortcut used by Location, DetailsItems and InitiatorData; null when there is no report
        /// or it has no details.
        /// </summary>
        private DetailedReport Details
        {
            get
            {
                if (Report == null || Report.details == null)
                {
                    return null;
                }
                return Report.details;
            }
        }

        /// <summary>
        /// Location block of the details, or null when there are no details.
        /// </summary>
        private LocationReportData Location
        {
            get
            {
                if (Details == null)
                {
                    return null;
                }
                return Details.location;
            }
        }




        /// <summary>
        /// Comparison for List.Sort that orders items by ascending id.
        /// </summary>
        private int SortById(ItemLevelCount a, ItemLevelCount b)
        {
            return a.id < b.id ? -1 : 1;
        }
    }
}
