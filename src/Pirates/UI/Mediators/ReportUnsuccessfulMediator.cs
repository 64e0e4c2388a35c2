/*
 * Shows a report on a failed map action: the current MapActionReportSummary is turned into a
 * ReportUnsuccessfulEntity, which the view loads through an enumerator run in time slices on the
 * main thread. Mediate wires the view's click events and fills a table from report and failure
 * type to localization keys. ShowStart renders the summary from the window data and listens for
 * report changes; HideStart removes the listeners and aborts any pending load. Arrow navigation
 * either shows a neighbouring report in place or asks the post manager to open it and waits once
 * for its add event.
 */
using Injection;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tasks;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Target (the view) and Data (the window data) come from BaseWindowMediator and are read
    /// throughout; most members below read the current Report, so it must be set before UpdateView
    /// or arrow navigation runs.
    /// </summary>
    public class ReportUnsuccessfulMediator : BaseWindowMediator<Views.ReportUnsuccessfulView>
    {
        #region Inject

        /// <summary>
        /// These fields are filled by the injection framework through the Inject attribute, not by
        /// the constructor.
        /// </summary>
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private global::Managers.ServerTimeManager _serverTimeManager;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;

        [Inject]
        private GerbManager _gerbManager;

        [Inject]
        private PostManager _postManager;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private global::Records.ItemsMap _itemsMap;

        [Inject]
        private Managers.ItemManager _itemManager;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        [Inject]
        private ReportConfigurator _reportConfigurator;

        [Inject]
        private ITaskScheduler _taskScheduler;

        #endregion Inject

        /// <summary>
        /// Task that is loading the current entity into the view; UpdateView replaces it, and
        /// ClearTask detaches and aborts it.
        /// </summary>
        private ITask _dataTask;
        /// <summary>
        /// Whether the full report sections are expanded; toggled by the full report button and
        /// reset to false in HideStart.
        /// </summary>
        private bool _detailed;
        /// <summary>
        /// Backing field of Report; assigning it alone does not redraw, so SetReport pairs it with
        /// UpdateView.
        /// </summary>
        private MapActionReportSummary _report;

        #region Variables

        /// <summary>
        /// Two-level lookup from report type, then failure type, to a localization key, filled by
        /// RegisterFails and read by GetFailureText.
        /// </summary>
        private Dictionary<ReportType, Dictionary<ReportFailureType, string>> _fails = new Dictionary<ReportType, Dictionary<ReportFailureType, string>>();

        #endregion Variables

        public ReportUnsuccessfulMediator()
        {
        }

        #region Methods

        /// <summary>
        /// Runs the base setup first so Target is available, then subscribes the five view events
        /// that UnMediate removes again.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
            }
            else
            {
                Target.OnLeftArrowClick += TargetOnOnLeftArrowClick;
                Target.OnRightArrowClick += TargetOnOnRightArrowClick;
                Target.OnFullReportClick += TargetOnOnFullReportClick;
                Target.OnCoordinatesClick += TargetOnOnCoordinatesClick;
                Target.OnHeroAvatarClick += TargetOnOnHeroAvatarClick;

                // RegisterFail overwrites existing pairs, so running this again on a later Mediate
                // refills the table without duplicate-key exceptions.
                RegisterFails();
            }
        }

        /// <summary>
        /// Mirror of Mediate: every handler added there is removed here, so the view keeps no
        /// reference to this mediator.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
            }
            else
            {
                Target.OnLeftArrowClick -= TargetOnOnLeftArrowClick;
                Target.OnRightArrowClick -= TargetOnOnRightArrowClick;
                Target.OnFullReportClick -= TargetOnOnFullReportClick;
                Target.OnCoordinatesClick -= TargetOnOnCoordinatesClick;
                Target.OnHeroAvatarClick -= TargetOnOnHeroAvatarClick;
            }
        }

        /// <summary>
        /// Data is cast with as, so window data of any other type renders nothing but still
        /// subscribes to CHANGE_REPORT.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
            }
            else
            {
                var summaryData = Data as ReportWindowData;
                if (summaryData != null)
                {
                    Report = summaryData.summary;
                    UpdateView();
                }

                // Paired with the unsubscribe in HideStart; showing twice without hiding would add
                // the handler twice.
                _postManager.CHANGE_REPORT += PostManagerOnChangeReports;
            }
        }

        /// <summary>
        /// Resets the expanded state, drops both post manager handlers (ADD_REPORT may still be
        /// pending from CheckToReport) and aborts an unfinished load.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            _detailed = false;

            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReports;

            ClearTask();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Registers which key explains each failure for each report type; a pair that is not
        /// listed here has no key, and GetFailureText then passes a null or empty key to the
        /// localization manager.
        /// </summary>
        private void RegisterFails()
        {
            // The same failure can map to different keys per report type, e.g. LocationNotFound
            // gives err_march_base_relocated for Attack but err_march_depos_empty for
            // ResourceYield.
            RegisterFail(ReportFailureType.ShieldActivated, ReportType.Attack, "err_march_shield");
            RegisterFail(ReportFailureType.ShieldActivated, ReportType.Assault, "err_march_shield");
            RegisterFail(ReportFailureType.ShieldActivated, ReportType.ScoutAttack, "err_march_shield");

            RegisterFail(ReportFailureType.LocationNotFound, ReportType.Attack, "err_march_base_relocated");
            RegisterFail(ReportFailureType.LocationNotFound, ReportType.Assault, "err_march_base_relocated");

            RegisterFail(ReportFailureType.SingleClanUsers, ReportType.Attack, "err_march_same_clan");
            RegisterFail(ReportFailureType.SingleClanUsers, ReportType.Assault, "err_march_same_clan");

            RegisterFail(ReportFailureType.UserNotInClan, ReportType.Assault, "err_storm_target_unavaillable");

            RegisterFail(ReportFailureType.DifferentClanUsers, ReportType.Assault, "err_march_dif_clan_assault");
            RegisterFail(ReportFailureType.AssaultStarted, ReportType.Assault, "err_march_started");

            RegisterFail(ReportFailureType.DifferentClanUsers, ReportType.ReinforcementArrived, "err_march_dif_clan_troops_1");
            RegisterFail(ReportFailureType.ClanHallIsFull, ReportType.ReinforcementArrived, "err_march_no_capacity_2");
            RegisterFail(ReportFailureType.ArmyCampIsFull, ReportType.ReinforcementArrived, "err_march_no_capacity_2");
            RegisterFail(ReportFailureType.LocationNotFound, ReportType.ReinforcementArrived, "err_march_base_relocated");

            RegisterFail(ReportFailureType.DifferentClanUsers, ReportType.ResourceMarch, "err_march_dif_clan_res");
            RegisterFail(ReportFailureType.LocationNotFound, ReportType.ResourceMarch, "err_march_base_relocated");

            RegisterFail(ReportFailureType.LocationNotFound, ReportType.ResourceYield, "err_march_depos_empty");
            RegisterFail(ReportFailureType.SingleClanUsers, ReportType.ResourceYield, "err_march_clanmate");
            RegisterFail(ReportFailureType.DepositIsBusyByAnotherUser, ReportType.ResourceYield, "depos_base_captured");

            RegisterFail(ReportFailureType.UserNotInClan, ReportType.NPCAttack, "err_march_no_clan");
            RegisterFail(ReportFailureType.LocationNotFound, ReportType.NPCAttack, "err_march_target_defeated");
            RegisterFail(ReportFailureType.NotEnoughEnergy, ReportType.NPCAttack, "err_march_hero_energy");

            RegisterFail(ReportFailureType.NoOneOnDeposit, ReportType.ScoutAttack, "err_march_spy_emply_depos");
        }

        /// <summary>
        /// Inserts or replaces one entry; the last registration for the same report and failure
        /// type wins.
        /// </summary>
        private void RegisterFail(ReportFailureType failType, ReportType reportType, string text)
        {
            Dictionary<ReportFailureType, string> fails;

            // First entry for this report type creates its inner dictionary already holding the
            // pair.
            if (!_fails.ContainsKey(reportType))
            {
                fails = new Dictionary<ReportFailureType, string> { { failType, text } };
                _fails.Add(reportType, fails);
            }
            else
            {
                _fails.TryGetValue(reportType, out fails);
                if (fails != null)
                {
                    // Assigning through the indexer instead of Add keeps a repeated registration
                    // from throwing.
                    if (fails.ContainsKey(failType))
                    {
                        fails[failType] = text;
                    }
                    else
                    {
                        fails.Add(failType, text);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the failure key in two steps and localizes it.
        /// </summary>
        private string GetFailureText(ReportType reportType, ReportFailureType failType)
        {
            var key = string.Empty;

            Dictionary<ReportFailureType, string> fails;
            // If the report type has no table, fails stays null and key keeps its empty-string
            // start value.
            _fails.TryGetValue(reportType, out fails);
            if (fails != null)
            {
                // When the failure type is missing, TryGetValue resets key to null, so Get
                // receives null rather than the empty string.
                fails.TryGetValue(failType, out key);
            }

            return _localizationManager.Get(key);
        }

        /// <summary>
        /// The avatar shows the initiator's hero: for the local player it opens the hero window
        /// directly, otherwise it queues a player-info action on the hero tab. Both pass a
        /// PathWindow of this window's Id and Data, which allows navigating back here.
        /// </summary>
        private void TargetOnOnHeroAvatarClick()
        {
            // InitiatorId is -1 when there is no initiator data, so that case takes the else
            // branch unless the profile id is also -1.
            if (InitiatorId == _playerProfile.PlayerInfo.UserId)
            {
                _windowManager.Open(WindowId.HERO_WINDOW, null, new PathWindow(Id, Data));
            }
            else
            {
                _actionManager.AddAction(new ActionOpenPlayerInfo(InitiatorId, PlayerInfoTab.Hero, new PathWindow(Id, Data)));
            }
        }

        /// <summary>
        /// Location is read without a null check, so this assumes the loaded report has details
        /// with a location.
        /// </summary>
        private void TargetOnOnCoordinatesClick()
        {
            _actionManager.AddAction(new ActionGotoMapCoordinates(Location.coords));
        }

        /// <summary>
        /// Refreshes only when the changed report has details and matches the shown one by type and
        /// failed flag; ids are not compared. ReportInfo is null when nothing is shown, which
        /// blocks the update.
        /// </summary>
        private void PostManagerOnChangeReports(MapActionReportSummary report)
        {
            var reportInfo = _reportConfigurator.GetInfo(report.type, report.state);
            bool sameReport = ReportInfo != null && report.type == ReportInfo.type && reportInfo.failed == IsFailed;

            if (report.details != null && sameReport)
            {
                SetReport(report);
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes before showing, so only the first report added after
        /// CheckToReport subscribed is displayed.
        /// </summary>
        private void PostManagerOnAddReport(MapActionReportSummary report)
        {
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            SetReport(report);
        }

        /// <summary>
        /// Single place that both replaces the report and redraws, used by change events, add
        /// events and arrow navigation.
        /// </summary>
        private void SetReport(MapActionReportSummary report)
        {
            Report = report;
            UpdateView();
        }

        /// <summary>
        /// Starts a fresh load of the view for the current Report; the title is set at once, while
        /// the rest of the content arrives over several frames behind a preloader.
        /// </summary>
        private void UpdateView()
        {
            // Aborts an earlier load first so two enumerators never write into the view at once.
            ClearTask();
            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
            }
            else
            {
                // ReportInfo is null without a Report, so this line needs Report to be set first.
                Target.TitleLabel = _localizationManager.Get(ReportInfo.failedKey);
                Target.Preloader = true;
                // Entity is evaluated inside ExecuteData when the task first runs, so it reflects
                // Report at that moment.
                _dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
                // The preloader is switched off only in SetDataComplete; an aborted task has this
                // handler removed first by ClearTask.
                _dataTask.Complete += SetDataComplete;
            }
        }

        /// <summary>
        /// Runs the view's SetData enumerator in time slices: steps run back to back until more
        /// than 10 ms of TickCount have passed since the last pause, then it yields null to give up
        /// the frame. For example, with 4 ms steps it pauses after the third step (12 ms &gt; 10)
        /// and starts a new slice.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            var startTick = System.Environment.TickCount;
            var enumrator = Target.SetData(Entity);
            // Wraps MoveNext to log how long each view step took along with the value that step
            // yielded.
            System.Func<bool> moveNext = () =>
            {
                var time = System.Environment.TickCount;
                var res = enumrator.MoveNext();
                var diff = System.Environment.TickCount - time;
                UnityEngine.Debug.Log("PROCESS:" + diff + " >>> " + enumrator.Current);
                return res;
            };

            // The values yielded by SetData are not passed on; only the elapsed-time check decides
            // when to pause.
            while (moveNext())
            {
                var diff = System.Environment.TickCount - startTick;
                if (diff > 10)
                {
                    startTick = System.Environment.TickCount;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Removes the Complete handler before aborting, so SetDataComplete is not called through
        /// this subscription. The field keeps the old task reference, so a second call aborts it
        /// again.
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
        /// Complete handler of the load task; it only hides the preloader shown in UpdateView.
        /// </summary>
        private void SetDataComplete(ITask task)
        {
            Target.Preloader = false;
        }

        /// <summary>
        /// Toggles the expanded view: the bonus and hero sections are shown only while expanded and
        /// when they have content, e.g. expanded with no hero keeps both hero flags false.
        /// </summary>
        private void TargetOnOnFullReportClick()
        {
            _detailed = !_detailed;

            // Counts the built list, so buffs whose records were not found do not count, unlike
            // NoBonusesEnable which counts raw buff ids.
            var bonuses = Bonuses.Count > 0;
            var hero = InitiatorHeroEnable;

            Target.BonusesEnable = _detailed && bonuses;
            Target.BonusesTitleEnable = _detailed && bonuses;
            Target.HeroContainerEnable = _detailed && hero;
            Target.HeroContainerTitleEnable = _detailed && hero;
        }

        /// <summary>
        /// NextReportId is -1 at the end of the list, so this expects the arrow to be disabled
        /// there by the entity flag.
        /// </summary>
        private void TargetOnOnRightArrowClick()
        {
            var report = _postManager.GetReport(NextReportId);
            CheckToReport(report);
        }

        private void TargetOnOnLeftArrowClick()
        {
            var report = _postManager.GetReport(PreviousReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// A neighbour whose details are loaded and whose type and failed flag match the current
        /// report is shown here in place and marked read. Otherwise the post manager opens it in
        /// the window configured for it, and the one-shot ADD_REPORT handler shows it if this
        /// window is still listening.
        /// </summary>
        private void CheckToReport(MapActionReportSummary report)
        {
            var reportInfo = _reportConfigurator.GetInfo(report.type, report.state);
            // ReportInfo is used without a null check, so a Report must already be shown.
            bool sameReport = report.type == ReportInfo.type && reportInfo.failed == IsFailed;

            if (report.details != null && sameReport)
            {
                SetReport(report);
                // Marks the report read; the false argument is passed through to the post manager
                // as is.
                _postManager.ReadReport(report.id, false);
            }
            else
            {
                // Subscribed before OpenReport so an add event raised during that call is not
                // missed.
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                _postManager.OpenReport(report.id, reportInfo.windowId, null);
            }
        }

        #endregion Methods

        #region Datas

        /// <summary>
        /// Builds a new entity on every read, taking a snapshot of all derived values for SetData;
        /// later changes need another UpdateView. Report and Details are dereferenced for the
        /// failure text, so details must be loaded.
        /// </summary>
        private ReportUnsuccessfulEntity Entity
        {
            get
            {
                // Hero and bonus sections start hidden and are only shown later by the full report
                // toggle; arrows are enabled when a neighbour id other than -1 exists.
                return new ReportUnsuccessfulEntity
                {
                    WinDefeatText = GetFailureText(Report.type, Details.failure),
                    Banner = _spriteManager.GetSprite(Banner),

                    LocationTitleText = _localizationManager.Get("location") + ":",
                    LocationValueText = _localizationManager.Get(LocationName),
                    CoordinatesTitleText = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValueLabel = LocationFormatedCoordinates,

                    DateText = _timeFormat.DateFormat2(Report.time),
                    TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),

                    BattleResultLabel = _localizationManager.Get("march_result"),
                    BattleResultDescription = _localizationManager.Get("err_march_general"),

                    ShowTroopsTitle = ShowTroopsTitle,
                    ShowTroopsContainer = ShowTroopsContainer,

                    TroopsLostContainerEnable = InitiatorTroopsLostContainerEnable,
                    TroopsLostText = _localizationManager.Get("troops"),
                    NoTroopsLostText = _localizationManager.Get("no_troops"),
                    NoTroopsLostContainerEnable = InitiatorNoTroopsEnable,
                    Units = Units,

                    HeroContainerTitleEnable = false,
                    HeroContainerEnable = false,
                    HeroText = _localizationManager.Get(UIText.Hero),
                    NoHeroText = _localizationManager.Get("hero_absent"),
                    HeroInfoContainerEnable = InitiatorHeroInfoEnable,
                    HeroName = InitiatorHeroName,
                    HeroIcon = InitiatorHeroIcon,
                    HeroLevelTitleText = _localizationManager.Get(UIText.Lvl_b) + ":",
                    HeroLevelValueText = InitiatorHeroLevel,
                    HeroExperienceTitleText = _localizationManager.Get("experience") + ":",
                    HeroExperienceValueText = InitiatorHeroExperience,

                    BonusesEnable = false,
                    BonusesTitleEnable = false,
                    BonusesLabel = _localizationManager.Get("player_bns"),
                    NoBonusesText = _localizationManager.Get("no_bns"),
                    NoBonusesContainerEnable = NoBonusesEnable,
                    Bonuses = Bonuses,

                    FullReportButtonText = _localizationManager.Get("report_full"),
                    FullReportButtonEnable = true,

                    RightArrowEnable = NextReportId != -1,
                    LeftArrowEnable = PreviousReportId != -1,
                };
            }
        }

        /// <summary>
        /// Lists the initiator's units with losses, sorted by level and then training position;
        /// returns an empty list when there is no initiator data or no units.
        /// </summary>
        private List<ReportUnitEntity> Units
        {
            get
            {
                var units = new List<ReportUnitEntity>();
                var data = InitiatorData;
                if (data == null || data.units == null)
                {
                    return units;
                }

                foreach (var unit in data.units)
                {
                    var dead = PriceFormat.FormatMax3Symbols(unit.dead);
                    // A count of -1 is shown as "???" instead of a number.
                    var count = unit.count == -1 ? "???" : PriceFormat.FormatMax3Symbols(unit.count);
                    // Fallback icon key and empty name used when the unit record or its level
                    // entry is missing.
                    var key = "player_avatar_icon_0";
                    string unitName = string.Empty;
                    int trainPosition = -1;
                    UnitRecord unitRecord = _unitRecordMap.GetById(unit.id);
                    UnitLevelRecord unitLevelInfo = null;
                    if (unitRecord != null)
                    {
                        unitLevelInfo = unitRecord.GetLevelInfo(unit.level);
                        if (unitLevelInfo != null)
                        {
                            key = unitLevelInfo.prefabInfo;
                            unitName = unitLevelInfo.name;
                        }
                        // Train position stays -1 for units without a record, so they sort first
                        // within their level.
                        trainPosition = unitRecord.trainPosition;
                    }

                    units.Add(new ReportUnitEntity
                    {
                        Id = unit.id,
                        Level = unit.level,
                        TrainPosition = trainPosition,
                        Title = "<color=#e73434>" + dead + "</color>" + "/" + count,
                        IconSprite = _spriteManager.GetSprite(key),
                        FormattedMessage = TextReportFormat.NameAndLossesFormat(_localizationManager.Get(unitName), TextReportFormat.UnitsLossesInfoFormat(unit.dead, unit.count))
                    });
                }

                // Example: (level 2, pos 1), (level 1, pos 5), (level 1, pos 3) become L1P3, L1P5,
                // L2P1.
                return units.OrderBy(x => x.Level).ThenBy(x => x.TrainPosition).ToList();
            }
        }

        /// <summary>
        /// Merges the initiator's buffs by buffId into one row each, adding up their values; ids
        /// with no buff record are logged and skipped.
        /// </summary>
        private List<ReportBonusEntity> Bonuses
        {
            get
            {
                var records = new Dictionary<int, BuffRecord>();
                var uiInfos = new List<ReportBonusEntity>();

                var data = InitiatorData;
                if (data == null || data.buffs == null)
                {
                    return uiInfos;
                }

                foreach (var buffId in data.buffs)
                {
                    var dataRecord = _buffRecordMap.GetBuff(buffId);
                    // A missing record is logged as an exception and skipped, so the returned list
                    // can be shorter than the buff array.
                    if (dataRecord == null)
                    {
                        Log.Exception(new System.NullReferenceException());
                        continue;
                    }

                    BuffRecord record;
                    // The first buff of a group is copied into a new BuffRecord, so the additions
                    // below change the copy and not the record held by the map.
                    if (!records.TryGetValue(dataRecord.buffId, out record))
                    {
                        record = new BuffRecord
                        {
                            id = dataRecord.id,
                            name = dataRecord.name,
                            valueType = dataRecord.valueType,
                            value = dataRecord.value
                        };

                        records.Add(dataRecord.buffId, record);
                        // Skips the addition for the first buff of a group, since its value has
                        // already been copied.
                        continue;
                    }

                    // Example: buffs with the same buffId and values 5 and 10 give one row with
                    // value 15.
                    record.value += dataRecord.value;
                }

                foreach (var record in records.Values)
                {
                    string value;

                    string addition = string.Empty;
                    // Percentage types show the absolute value with a percent sign, e.g. a summed
                    // -15 shows as "15%".
                    if (record.valueType == BuffMathType.PERCENT || record.valueType == BuffMathType.MULT_PERCENT)
                    {
                        float result = System.Math.Abs(record.value);
                        value = result.ToString();
                        addition = "%";
                    }
                    else
                    {
                        // Other types are cast to int, dropping any fraction, e.g. 12.7 is shown
                        // through FormatWhite as 12.
                        value = PriceFormat.FormatWhite((int)record.value);
                    }

                    uiInfos.Add(new ReportBonusEntity
                    {
                        Id = record.id,
                        Title = _localizationManager.Get(record.name),
                        Description = value + addition
                    });
                }

                return uiInfos;
            }
        }

        /// <summary>
        /// True when there is no initiator data, no buff array or an empty one; the opposite of
        /// BonusesEnable in each case.
        /// </summary>
        private bool NoBonusesEnable
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.buffs == null)
                {
                    return true;
                }
                return data.buffs.Length == 0;
            }
        }

        private bool BonusesEnable
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.buffs == null)
                {
                    return false;
                }
                return data.buffs.Length > 0;
            }
        }

        /// <summary>
        /// Troops are hidden for NPCAttack and NPCDestroy reports and for no report;
        /// ShowTroopsContainer uses the same rule.
        /// </summary>
        private bool ShowTroopsTitle
        {
            get
            {
                if (Report == null)
                {
                    return false;
                }

                return Report.type != ReportType.NPCAttack && Report.type != ReportType.NPCDestroy;
            }
        }

        private bool ShowTroopsContainer
        {
            get
            {
                if (Report == null)
                {
                    return false;
                }

                return Report.type != ReportType.NPCAttack && Report.type != ReportType.NPCDestroy;
            }
        }

        /// <summary>
        /// True when the initiator has no unit data or an empty unit array; the complement of
        /// InitiatorTroopsLostContainerEnable.
        /// </summary>
        private bool InitiatorNoTroopsEnable
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.units == null)
                {
                    return true;
                }
                return data.units.Length == 0;
            }
        }

        private bool InitiatorTroopsLostContainerEnable
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.units == null)
                {
                    return false;
                }
                return data.units.Length > 0;
            }
        }

        /// <summary>
        /// Empty string when there is no hero; otherwise the experience formatted by
        /// PriceFormat.FormatWhite.
        /// </summary>
        private string InitiatorHeroExperience
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.hero == null)
                {
                    return string.Empty;
                }

                return PriceFormat.FormatWhite(data.hero.experience);
            }
        }

        private string InitiatorHeroLevel
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.hero == null)
                {
                    return string.Empty;
                }

                return data.hero.level.ToString();
            }
        }

        /// <summary>
        /// Uses the hero level's prefabQuestIcon as sprite key; an empty key is passed when the
        /// unit record or level is missing.
        /// </summary>
        private AsyncSprite InitiatorHeroIcon
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.hero == null)
                {
                    return null;
                }

                string key = string.Empty;
                UnitRecord unitRecord = _unitRecordMap.GetById(data.hero.unitId);
                if (unitRecord != null)
                {
                    UnitLevelRecord unitLevelInfo = unitRecord.GetLevelInfo(data.hero.level);
                    if (unitLevelInfo != null)
                    {
                        key = unitLevelInfo.prefabQuestIcon;
                    }
                }

                return _spriteManager.GetSprite(key);
            }
        }

        private string InitiatorHeroName
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.hero == null)
                {
                    return string.Empty;
                }

                return data.hero.name;
            }
        }

        /// <summary>
        /// True only when initiator data exists and contains a hero; controls the hero info block
        /// and not the empty-hero text.
        /// </summary>
        private bool InitiatorHeroInfoEnable
        {
            get
            {
                var data = InitiatorData;
                if (data == null)
                {
                    return false;
                }

                return data.hero != null;
            }
        }

        /// <summary>
        /// The initiator's rating change as text, or an empty string without initiator data.
        /// </summary>
        private string InitiatorPowerLost
        {
            get
            {
                var data = InitiatorData;
                if (data == null)
                {
                    return string.Empty;
                }

                return data.userRatingChange.ToString();
            }
        }

        private string InitiatorRating
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null)
                {
                    return string.Empty;
                }

                return data.user.rating.ToString();
            }
        }

        /// <summary>
        /// Null when there is no clan, whereas InitiatorClanTitle falls back to localized text.
        /// </summary>
        private string InitiatorClanName
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                {
                    return null;
                }

                return data.user.clanInfo.name;
            }
        }

        /// <summary>
        /// Looks up the coat of arms by the clan icon through the gerb manager; null without clan
        /// info.
        /// </summary>
        private GerbEntity InitiatorClanGerb
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                {
                    return null;
                }

                return _gerbManager.GetGerb(data.user.clanInfo.icon);
            }
        }

        /// <summary>
        /// Same as InitiatorClanName except that a missing clan gives the localized CLAN_ABSENT
        /// text.
        /// </summary>
        private string InitiatorClanTitle
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null || data.user.clanInfo == null)
                {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }

                return data.user.clanInfo.name;
            }
        }

        private AsyncSprite InitiatorAvatar
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null)
                {
                    return null;
                }

                return _spriteManager.GetSprite(data.user.icon);
            }
        }

        /// <summary>
        /// Formats the initiator's sector coordinates as "x:12, y:34"; empty without sector info.
        /// </summary>
        private string InitiatorFormatedCoords
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null || data.user.sectorInfo == null)
                {
                    return string.Empty;
                }

                var point = data.user.sectorInfo.coords;
                return "x:" + point.x + ", y:" + point.y;
            }
        }

        private string InitiatorName
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null)
                {
                    return string.Empty;
                }

                return data.user.name;
            }
        }

        /// <summary>
        /// -1 means no initiator user; the hero avatar click compares this with the local player's
        /// id.
        /// </summary>
        private int InitiatorId
        {
            get
            {
                var data = InitiatorData;
                if (data == null || data.user == null)
                {
                    return -1;
                }

                return data.user.id;
            }
        }

        /// <summary>
        /// Calls InitiatorData twice, which runs its search over the players twice.
        /// </summary>
        private bool InitiatorHeroEnable
        {
            get { return InitiatorData != null && InitiatorData.hero != null; }
        }

        /// <summary>
        /// First player on the Initiator side, or null when details are missing or no player is the
        /// initiator; players itself is not null-checked.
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
        /// Same "x:…, y:…" format as InitiatorFormatedCoords, but for the report location; used in
        /// the entity's coordinates label.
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
        /// Banner sprite key from the report configurator, or an empty string without a report.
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
        /// Id of the report just before the current one in the post manager's list, or -1 at the
        /// start or without a report.
        /// </summary>
        private long PreviousReportId
        {
            get
            {
                if (Report == null)
                {
                    return -1;
                }

                // ElementAtOrDefault returns null for any index out of range, including -1 and -2,
                // which covers the first report and a report not in the list.
                var report = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
                if (report == null)
                {
                    return -1;
                }

                return report.id;
            }
        }

        /// <summary>
        /// Example: list [A, B, C] showing B gives index 1, so the previous id is A's and the next
        /// is C's.
        /// </summary>
        private long NextReportId
        {
            get
            {
                if (Report == null)
                {
                    return -1;
                }

                // When the shown report is not in the list, ReportIndex is -1 and this picks index
                // 0, the first report.
                var report = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
                if (report == null)
                {
                    return -1;
                }

                return report.id;
            }
        }

        /// <summary>
        /// Finds the listed report with the current id and returns its position, or -1 when none
        /// matches.
        /// </summary>
        private int ReportIndex
        {
            get
            {
                if (Report == null)
                {
                    return -1;
                }

                var report = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
                return _postManager.Reports.IndexOf(report);
            }
        }

        /// <summary>
        /// Failed means the report state is exactly Failure; this flag and the type decide whether
        /// another report can reuse this window.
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

        /// <summary>
        /// The local player wins as initiator of a Successfull report or as the other side of an
        /// UnSuccessfull one; Unknown, including no report, is never a win.
        /// </summary>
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

        /// <summary>
        /// False when details are not loaded, so without details the player counts as the defending
        /// side.
        /// </summary>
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
        /// Fetched from the configurator on every access for the report's type and state; null
        /// without a report.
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
        /// Null when there is no report or its details are not loaded yet; most initiator and
        /// location values depend on this.
        /// </summary>
        private global::Net.Summary.DetailedReport Details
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
        /// Location section of the details; null when the details are not loaded.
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
        /// Public accessor with no side effects: setting it does not redraw, and ShowStart and
        /// SetReport call UpdateView after assigning.
        /// </summary>
        public MapActionReportSummary Report
        {
            get { return _report; }
            set { _report = value; }
        }

        #endregion Datas
    }
}
