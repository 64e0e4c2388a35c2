/*
 * Drives a monster-attack report window: it subscribes to the view's click events, reads the
 * report summary handed in as window data, and turns that report's details into one
 * MonsterAttackEntity. The entity is built from many small getters, each reading the current
 * Report at call time, and is fed to the view's SetData enumerator inside a main-thread task that
 * yields every 10 ms or so, with a preloader shown until the task completes. Arrow clicks move
 * through the post manager's report list. A report with loaded details of the same type and
 * outcome is shown in place; otherwise the post manager is asked to open it and the next added
 * report is displayed. Event hookups pair Mediate with UnMediate, and post-manager subscriptions
 * pair ShowStart with HideStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Managers;
using Map;
using MVC;
using Net.Summary;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using Tasks;
using Types;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators {
    /// <summary>
    /// Mediator for ReportMonsterAttackView; its services come through the Inject attribute and its
    /// own state is the current report, the running data task, the full-report toggle and a
    /// resource icon table.
    /// </summary>
    public class ReportMonsterAttackMediator : BaseWindowMediator<ReportMonsterAttackView> {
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
        private GerbManager _gerbManager;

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
        private BuffRecordMap _buffRecordMap;

        [Inject]
        private ReportConfigurator _reportConfigurator;

        [Inject]
        private HeroManager _heroManager;

        [Inject]
        private MapNpcRecordMap _mapNpcRecordMap;

        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;

        [Inject]
        private ITaskScheduler _taskScheduler;

        [Inject]
        private ThingsManager _thingsManager;

        /// <summary>
        /// Task that streams the current entity into the view; UpdateView replaces it, and
        /// ClearTask detaches its completion handler and aborts it.
        /// </summary>
        private ITask _dataTask;
        /// <summary>
        /// Full-report toggle flipped by the full-report button; HideStart resets it so a reopened
        /// window starts collapsed.
        /// </summary>
        private bool _detailed;
        private MapActionReportSummary _report;
        /// <summary>
        /// Maps item record ids of Resource or Currency items to small sprite names used by Trophy;
        /// it is filled in Mediate, and an id with no entry yields a null name.
        /// </summary>
        private readonly Dictionary<int, string> _resourceIcons = new Dictionary<int, string>();

        public ReportMonsterAttackMediator() { }

        public override void Mediate(object value) {
            base.Mediate(value);
            // With no view, log and stop, so no handlers are attached and the icon table stays
            // empty.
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
            Target.OnHeroAvatarClick += TargetOnOnHeroAvatarClick;
            Target.OnMonserInfoClick += TargetOnOnMonserInfoClick;
            Target.OnItemClick += Target_OnItemClick;
            // Registration replaces existing entries, so calling Mediate again does not throw on
            // duplicate keys.
            RegisterResourceIcons();
        }

        /// <summary>
        /// Removes the same nine handlers Mediate added; the post-manager subscriptions are undone
        /// in HideStart, not here.
        /// </summary>
        public override void UnMediate() {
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
            Target.OnHeroAvatarClick -= TargetOnOnHeroAvatarClick;
            Target.OnMonserInfoClick -= TargetOnOnMonserInfoClick;
            Target.OnItemClick -= Target_OnItemClick;
        }

        public override void ShowStart() {
            base.ShowStart();
            // Returning here also skips the CHANGE_REPORT subscription below, so a window without
            // a view never listens for report changes.
            if (Target == null) {
                Log.Exception(new NullReferenceException());
                return;
            }
            // Any other kind of window data leaves Report at its previous value and skips the
            // refresh.
            ReportWindowData reportData = Data as ReportWindowData;
            if (reportData != null) {
                Report = reportData.summary;
                UpdateView();
            }
            // Subscribed on each show and removed in HideStart, so changes are only tracked while
            // the window is visible.
            _postManager.CHANGE_REPORT += PostManagerOnChangeReports;
        }

        public override void HideStart() {
            base.HideStart();
            // Also removes the one-shot ADD_REPORT handler that an arrow click may have left
            // pending; removing a handler that was never added is harmless for C# events.
            // ClearTask stops a data task from writing into the hidden view.
            _detailed = false;
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReports;
            ClearTask();
        }

        public override void Dispose() {
            base.Dispose();
        }

        private void RegisterResourceIcons() {
            // Six resource ids, each tied to its own small item sprite; order of registration does
            // not matter for the dictionary.
            RegisterResourceIcon(2, "item_18_small");
            RegisterResourceIcon(3, "item_19_small");
            RegisterResourceIcon(4, "item_20_small");
            RegisterResourceIcon(5, "item_21_small");
            RegisterResourceIcon(6, "item_22_small");
            RegisterResourceIcon(1, "item_23_small");
        }
        private void RegisterResourceIcon(int id, string icon) {
            // Add or replace, because Dictionary.Add throws on a key that is already present.
            if (_resourceIcons.ContainsKey(id)) {
                _resourceIcons[id] = icon;
            } else {
                _resourceIcons.Add(id, icon);
            }
        }
        private string GetResourceIcon(int id) {
            string icon;
            // TryGetValue leaves icon null for an unregistered id, and that null is returned to
            // the caller.
            _resourceIcons.TryGetValue(id, out icon);
            return icon;
        }

        /// <summary>
        /// Handle item clicking event
        /// </summary>
        private void Target_OnItemClick(ItemLevelCount item, RectTransform rect) {
            // The formatted item name is shown in a bubble anchored to the clicked item's rect.
            var itemName = _itemManager.GetFormattedName(item);
            Target.ShowInfoBubble(itemName, rect);
        }
        private void TargetOnOnMonserInfoClick() {
            // Opens the NPC about window for the report's location coordinates and server.
            _windowManager.Open(WindowId.MAP_NPC_ABOUT, new MapNpcAboutWindowData(Location.coords, Location.serverId), this);
        }
        private void TargetOnOnHeroAvatarClick() {
            // Opens the hero window and passes this window's Id and Data wrapped in a PathWindow.
            _windowManager.Open(WindowId.HERO_WINDOW, null, new PathWindow(Id, Data));
        }
        private void TargetOnOnPlayerCoordinatesClick(int value) {
            // With no details or no player list the click does nothing.
            if (Details == null || Details.players == null) {
                return;
            }
            // The clicked value is a user id; it is matched against every player in the report,
            // not only the first one shown.
            PlayerReportData player = Details.players.FirstOrDefault(x => {
                return x.user.id == value;
            });
            if (player != null) {
                // Go to the matched player's sector; with no match, go to the report location
                // instead.
                _actionManager.AddAction(new ActionGotoMapCoordinates(player.user.sectorInfo.coords));
            } else {
                _actionManager.AddAction(new ActionGotoMapCoordinates(Details.location.coords));
            }
        }
        private void TargetOnOnCoordinatesClick() {
            // Moves the map to the report location's coordinates.
            _actionManager.AddAction(new ActionGotoMapCoordinates(Location.coords));
        }
        private void TargetOnOnPlayerInfoClick(int value) {
            // A value equal to NpcId means the monster side was clicked; any other value is
            // treated as a player id.
            if (value == NpcId) {
                // A missing map cell at the report location is read as the monster being gone, so
                // a warning with the monster_destroyed text and a close button is shown instead of
                // the about window.
                MapCell cell = _gridManager.Get(Location.serverId).Get(Location.coords);
                if (cell == null) {
                    _windowManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData(_localizationManager.Get("warning"), _localizationManager.Get("monster_destroyed"), _localizationManager.Get(UIText.Close), () => {}, null, false));
                } else {
                    _windowManager.Open(WindowId.MAP_NPC_ABOUT, new MapNpcAboutWindowData(Location.coords, Location.serverId), this);
                }
            } else {
                _actionManager.AddAction(new ActionOpenPlayerInfo(value));
            }
        }
        private void PostManagerOnChangeReports(MapActionReportSummary report) {
            // Info is looked up for the changed report's own type and state, then compared with
            // the shown report.
            ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);
            // A change is shown only when it has the same report type and its configured failed
            // flag matches whether the shown report's state is Failure. With no shown report,
            // ReportInfo is null and nothing changes.
            bool failed = ReportInfo != null && report.type == ReportInfo.type && info.failed == IsFailed;
            if (report.details != null && failed) {
                SetReport(report);
            }
        }
        private void PostManagerOnAddReport(MapActionReportSummary report) {
            // One-shot: it unsubscribes itself first, so only the first report added after a
            // navigation request replaces the view.
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            SetReport(report);
        }
        private void SetReport(MapActionReportSummary report) {
            Report = report;
            UpdateView();
        }
        private void UpdateView() {
            // Aborting the previous task first keeps two SetData runs from interleaving in the
            // view.
            ClearTask();
            if (Target == null) {
                Log.Exception(new NullReferenceException());
                return;
            }
            // Title and preloader are set at once; the heavy entity data arrives later through the
            // task.
            Target.TitleLabel = _localizationManager.Get(_reportConfigurator.GetTitle(Report));
            Target.Preloader = true;
            // Iterator bodies run lazily, so the entity is built from Report only when the
            // scheduler first advances ExecuteData, not here.
            _dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            // SetDataComplete hides the preloader; ClearTask removes this handler so an aborted
            // task no longer affects it.
            _dataTask.Complete += SetDataComplete;
        }
        /// <summary>
        /// Time-sliced driver for the view's SetData enumerator: it advances it step by step and
        /// yields to the scheduler once more than 10 ms (Environment.TickCount) have passed since
        /// the last yield. With steps of 4 ms each, the third step brings the total to 12 ms, so it
        /// yields and the clock restarts.
        /// </summary>
        private IEnumerator ExecuteData() {
            var startTick = Environment.TickCount;
            var enumrator = Target.SetData(Entity);
            // Wraps MoveNext to log each step's duration and the enumerator's Current value
            // through Debug.Log.
            var moveNext = new Func<bool>(() => {
                var startT = Environment.TickCount;
                var result = enumrator.MoveNext();
                var diffT = Environment.TickCount - startT;
                Debug.Log("PROCESS:" + diffT + " >>> " + enumrator.Current);
                return result;
            });
            // Elapsed time is checked only after a step finishes, so a single long step is never
            // split; the loop ends when SetData's enumerator ends.
            while (moveNext()) {
                var diff = Environment.TickCount - startTick;
                if (diff > 10) {
                    startTick = Environment.TickCount;
                    yield return null;
                }
            }
        }
        private void ClearTask() {
            if (_dataTask != null) {
                // Unsubscribing before Abort means SetDataComplete is no longer called for this
                // task.
                _dataTask.Complete -= SetDataComplete;
                _dataTask.Abort();
            }
        }
        private void SetDataComplete(ITask task) {
            // Runs when the data task completes and turns the preloader off.
            Target.Preloader = false;
        }
        private void TargetOnOnFullReportClick() {
            // Only the bonuses panel follows the toggle; the rest of the view is untouched.
            _detailed = !_detailed;
            Target.BonusesEnable = _detailed;
        }
        private void TargetOnOnRightArrowClick() {
            // NextReportId is -1 when there is no next report, and in that case the entity
            // disables the right arrow.
            MapActionReportSummary report = _postManager.GetReport(NextReportId);
            CheckToReport(report);
        }
        private void TargetOnOnLeftArrowClick() {
            // Same as the right arrow, using the report one index earlier in the post manager's
            // list.
            MapActionReportSummary report = _postManager.GetReport(PreviousReportId);
            CheckToReport(report);
        }
        /// <summary>
        /// Shows a neighbouring report. If its details are loaded and its type and outcome match
        /// the current one, it is shown in place and ReadReport is called; otherwise a one-shot
        /// ADD_REPORT handler is added and the post manager opens the report with the window id
        /// from its configured info.
        /// </summary>
        private void CheckToReport(MapActionReportSummary report) {
            var info = _reportConfigurator.GetInfo(report.type, report.state);
            bool failed = report.type == ReportInfo.type && info.failed == IsFailed;
            if (report.details != null && failed) {
                SetReport(report);
                _postManager.ReadReport(report.id, false);
            } else {
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                _postManager.OpenReport(report.id, info.windowId, null);
            }
        }
        #region enity data
        /// <summary>
        /// Builds the full view state from the getters below. Trophy is read once into a local
        /// because it feeds both the container flag and the list. The bonuses panel always starts
        /// hidden, and arrow flags come from the neighbouring report ids.
        /// </summary>
        private MonsterAttackEntity Entity {
            get {
                List<ReportTrophyEntity> trophy = Trophy;
                var result = new MonsterAttackEntity {
                    // header
                    WinDefeatText = _localizationManager.Get(UIText.Win),

                    // banner
                    Banner = _spriteManager.GetSprite(Banner),

                    // location
                    LocationTitleText = _localizationManager.Get("location") + ":",
                    LocationValueText = _localizationManager.Get(LocationName),

                    // coordinates
                    CoordinatesTitleText = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValueLabel = LocationFormatedCoordinates,

                    // date
                    DateText = _timeFormat.DateFormat2(Report.time),
                    TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),

                    // trophy
                    TrophyText = _localizationManager.Get("reward"),
                    TrophyContainerEnable = trophy != null && trophy.Count > 0,
                    Trophy = trophy,

                    // battle result
                    BattleResultTitle = _localizationManager.Get("battle_result"),

                    // hero
                    HeroName = PlayerHeroName,
                    HeroAvatar = PlayerHeroIcon,
                    HeroLevelTitle = _localizationManager.Get(UIText.Lvl_b) + ":",
                    HeroLevelValue = PlayerHeroLevel,
                    HeroExperienceTitle = _localizationManager.Get("experience") + ":",
                    HeroEnergyTitle = _localizationManager.Get("energy") + ":",

                    // monster
                    MonsterLiveTitle = _localizationManager.Get("monster_hp") + ":",

                    // hero experience progress
                    HeroExperienceProgress = HeroExperienceProgress,

                    // hero energy progress
                    HeroEnergyProgress = HeroEnergyProgress,

                    // monster progress
                    MonsterProgress = MonsterProgress,

                    // monster regular hits
                    SimpleStrike = SimpleStrike,

                    // monster critical hits
                    CriticalStrike = CriticalStrike,

                    // players data
                    LeftAttackDefenceData = PlayerDefenceData,
                    RightAttackDefenceData = MonsterAttackDefenceData,

                    // bonuses
                    BonusesEnable = false,
                    BonusesLabel = _localizationManager.Get("player_bns"),
                    NoBonusesText = _localizationManager.Get("no_bns"),
                    BonusesInfoEnable = PlayerBonusesEnable,
                    BonusesEmptyEnable = !PlayerBonusesEnable,
                    Bonuses = Bonuses,

                    // full report
                    FullReportButtonText = _localizationManager.Get("report_full"),
                    FullReportButtonEnable = true,

                    // arrows
                    RightArrowEnable = NextReportId != -1,
                    LeftArrowEnable = PreviousReportId != -1
                };
                return result;
            }
        }
        /// <summary>
        /// Turns each details item, sorted by id, into a trophy cell; items with no record are
        /// logged and skipped. Resource and Currency items use the registered small icon on a fixed
        /// resource background, and other items use the record's image on a background chosen by
        /// item level.
        /// </summary>
        private List<ReportTrophyEntity> Trophy {
            get {
                var result = new List<ReportTrophyEntity>();
                foreach (ItemLevelCount item in DetailsItems) {
                    ItemRecord record = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    if (record == null) {
                        Log.Exception(new NullReferenceException());
                        continue;
                    }
                    AsyncSprite iconSprite, backgroundSprite;
                    var time = string.Empty;
                    if (record.type == ItemTypes.Resource || record.type == ItemTypes.Currency) {
                        iconSprite = _spriteManager.GetSprite(GetResourceIcon(record.id));
                        backgroundSprite = _spriteManager.GetSprite("resources_back_139x139");
                    } else {
                        iconSprite = _spriteManager.GetSprite(record.image);
                        backgroundSprite = _colorLevelItemConfigurator.GetInfo(item.level).rectItemSprite;
                    }
                    // Only items the things manager recognises get a nominal description in Time;
                    // all others keep an empty string.
                    time = _thingsManager.IsThing(item.id) ? _thingsManager.GetNominalDescription(record) : string.Empty;
                    result.Add(new ReportTrophyEntity {
                        Id = item.id,
                        Level = item.level,
                        IconSprite = iconSprite,
                        BackgroundSprite = backgroundSprite,
                        Time = time,
                        Count = item.count.ToString(),
                        Quantity = item.count
                    });
                }
                return result;
            }
        }
        /// <summary>
        /// Lists the first player's buffs, merging records that share buffRecord.buffId by summing
        /// their values. For example, two records with buffId 7 and values 5 and 10 become one
        /// entry with value 15, carrying the id and name of the first record. An absent player or
        /// buff array gives an empty list.
        /// </summary>
        private List<ReportBonusEntity> Bonuses {
            get {
                var uniquebufs = new Dictionary<int, BuffRecord>();
                var result = new List<ReportBonusEntity>();
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.buffs == null) {
                    return result;
                }
                foreach (int bufId in playerData.buffs) {
                    BuffRecord buffRecord = _buffRecordMap.GetBuff(bufId);
                    if (buffRecord == null) {
                        Log.Exception(new NullReferenceException());
                        continue;
                    }
                    BuffRecord unique;
                    if (!uniquebufs.TryGetValue(buffRecord.buffId, out unique)) {
                        // Building a new BuffRecord keeps the later += from changing the record
                        // held by the buff map.
                        uniquebufs.Add(buffRecord.buffId, new BuffRecord {
                            id = buffRecord.id,
                            name = buffRecord.name,
                            valueType = buffRecord.valueType,
                            value = buffRecord.value
                        });
                    } else {
                        unique.value += buffRecord.value;
                    }
                }
                foreach (BuffRecord unique in uniquebufs.Values) {
                    string valueDescription;
                    var sign = string.Empty;
                    // Percent types show the absolute summed value with a percent sign, so -15
                    // becomes "15%". Other types are cast to int and formatted by
                    // PriceFormat.FormatWhite, which drops any fraction.
                    if (unique.valueType == BuffMathType.PERCENT || unique.valueType == BuffMathType.MULT_PERCENT) {
                        var v = Math.Abs(unique.value);
                        valueDescription = v.ToString();
                        sign = "%";
                    } else {
                        valueDescription = PriceFormat.FormatWhite((int)unique.value);
                    }
                    result.Add(new ReportBonusEntity {
                        Id = unique.id,
                        Title = _localizationManager.Get(unique.name),
                        Description = valueDescription + sign
                    });
                }
                return result;
            }
        }
        /// <summary>
        /// Monster critical-hit count from the NPC data, or null when the report has no NPC data.
        /// </summary>
        private ReportBonusEntity CriticalStrike {
            get {
                NpcData npcData = NpcData;
                if (npcData == null) {
                    return null;
                }
                var result = new ReportBonusEntity {
                    Title = _localizationManager.Get("monster_critical_hits") + ":",
                    Description = npcData.criticalHits.ToString()
                };
                return result;
            }
        }
        /// <summary>
        /// Monster regular-hit count, built the same way as CriticalStrike.
        /// </summary>
        private ReportBonusEntity SimpleStrike {
            get {
                NpcData npcData = NpcData;
                if (npcData == null) {
                    return null;
                }
                var result = new ReportBonusEntity {
                    Title = _localizationManager.Get("monster_regular_hits") + ":",
                    Description = npcData.normalHits.ToString()
                };
                return result;
            }
        }
        /// <summary>
        /// Monster HP bar on the scale of the NPC level's max hp: SecondValue is hp before the
        /// fight and Value is hp left after it. With max 1000, initialHp 800 and damage 300, Value
        /// is 500, SecondValue 800 and the label reads "80% - 30%". A missing NPC record is logged
        /// and gives null.
        /// </summary>
        private ProgressBarEntity MonsterProgress {
            get {
                NpcData npcData = NpcData;
                if (npcData == null) {
                    return null;
                }
                MapNpcRecord npcRecord = _mapNpcRecordMap.Get(npcData.id);
                if (npcRecord == null) {
                    Log.Exception(new NullReferenceException("no npc with id " + npcData.id));
                    return null;
                }
                // npcRecord is known to be present here.
                float maxValue = npcRecord.GetLevel(npcData.level).hp;
                var initialHp = npcData.initialHp - npcData.damage;
                // Dividing by the float maxValue keeps the percentages fractional; the "0.##"
                // format then shows at most two decimals.
                float initialPercent = npcData.initialHp / maxValue * 100f;
                float damagePercent = npcData.damage / maxValue * 100f;
                float maxHpRange = maxValue;
                var result = new ProgressBarEntity {
                    Label = string.Format("{0:0.##}% - {1:0.##}%", initialPercent, damagePercent),
                    MinValue = 0,
                    MaxValue = (int)maxHpRange,
                    Value = initialHp,
                    SecondMinValue = 0,
                    SecondMaxValue = (int)maxHpRange,
                    SecondValue = npcData.initialHp
                };
                return result;
            }
        }
        /// <summary>
        /// Energy bar scaled to the max energy for the hero's level: SecondValue is energy before
        /// the fight and Value is energy after the change. With energy 80, energyChange -20 and max
        /// 100, Value is 60 and SecondValue 80, and the label joins 80 and 20, using the absolute
        /// change.
        /// </summary>
        private ProgressBarEntity HeroEnergyProgress {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return null;
                }
                long maxEnergyMax = _heroManager.GetMaxHeroEnergy(playerData.hero.level);
                string energytext = PriceFormat.FormatWhite(playerData.hero.energy) + " - " +
                    PriceFormat.FormatWhite(Mathf.Abs(playerData.hero.energyChange));
                var result = new ProgressBarEntity {
                    Label = energytext,
                    MinValue = 0,
                    MaxValue = (int)maxEnergyMax,
                    Value = playerData.hero.energy + playerData.hero.energyChange,
                    SecondMinValue = 0,
                    SecondMaxValue = (int)maxEnergyMax,
                    SecondValue = playerData.hero.energy
                };
                return result;
            }
        }
        /// <summary>
        /// The bar spans only the current level: from the threshold GetMaxHeroExperience(level) to
        /// that of level + 1. With thresholds 1000 and 1500, experience 1100 and expChange 200, the
        /// current value is 1300, the range is 500, Value is 300 and SecondValue is 100.
        /// </summary>
        private ProgressBarEntity HeroExperienceProgress {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return null;
                }
                // Experience after the fight; the second bar value uses the experience before it.
                long currentValue = playerData.hero.experience + playerData.hero.expChange;
                long previousLevelValue = _heroManager.GetMaxHeroExperience(playerData.hero.level);
                long currentLevelValue = _heroManager.GetMaxHeroExperience(playerData.hero.level + 1);
                long minRangeMax = currentLevelValue - previousLevelValue;
                long valueDiff = currentValue - previousLevelValue;
                string expText = PriceFormat.FormatWhite(playerData.hero.experience) + " + " +
                    PriceFormat.FormatWhite(playerData.hero.expChange);
                var result = new ProgressBarEntity {
                    Label = expText,
                    MinValue = 0,
                    MaxValue = minRangeMax,
                    Value = valueDiff,
                    SecondMinValue = 0,
                    SecondMaxValue = minRangeMax,
                    SecondValue = playerData.hero.experience - previousLevelValue
                };
                return result;
            }
        }
        /// <summary>
        /// Right-hand panel for the monster. Its name is the location name used as a localization
        /// key, its info button is disabled, and its level shows "-1" when the report has no NPC
        /// data.
        /// </summary>
        private ReportPlayerEntity MonsterAttackDefenceData {
            get {
                var result = new ReportPlayerEntity {
                    Id = NpcId,
                    TitleText = _localizationManager.Get(UIText.Defence),
                    NameText = _localizationManager.Get(NpcName),
                    NameColor = ColorConstants.DARK_RED_TEXT,
                    CoordinatesTitle = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValue = NpcFormatedCoords,
                    Avatar = NpcAvatar,
                    LevelTitle = _localizationManager.Get(UIText.Lvl_b) + ":",
                    LevelValue = NpcLevel.ToString(),
                    ButtonText = _localizationManager.Get(UIText.Info),
                    ButtonEnable = false
                };
                return result;
            }
        }
        /// <summary>
        /// Left-hand panel for the attacking player, taken from the first player in the report.
        /// Power lost shows the raw userRatingChange.
        /// </summary>
        private ReportPlayerEntity PlayerDefenceData {
            get {
                var playerEntity = new ReportPlayerEntity {
                    Id = PlayerId,
                    TitleText = _localizationManager.Get(UIText.Attack),
                    NameText = PlayerName,
                    NameColor = ColorConstants.DARK_GREEN_TEXT,
                    CoordinatesTitle = _localizationManager.Get("coordinates") + ":",
                    CoordinatesValue = PlayerFormatedCoords,
                    Avatar = PlayerAvatar,
                    ClanGerb = PlayerClanGerb,
                    ClanNameTitle = _localizationManager.Get(UIText.Clan) + ":",
                    ClanNameValue = PlayerClanName,
                    PowerTitle = _localizationManager.Get("power") + ":",
                    PowerValue = PlayerRating,
                    PowerLostTitle = _localizationManager.Get("power_lost") + ":",
                    PowerLostValue = PlayerPowerLost
                };
                return playerEntity;
            }
        }
        /// <summary>
        /// Counts raw buff ids, before the merging done in Bonuses; it decides whether the bonus
        /// list or the "no bonuses" text is shown.
        /// </summary>
        private bool PlayerBonusesEnable {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.buffs == null) {
                    return false;
                }
                return playerData.buffs.Length > 0;
            }
        }
        /// <summary>
        /// Experience change as plain ToString, unformatted, empty without a hero.
        /// </summary>
        private string PlayerHeroExperienceBattle {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return string.Empty;
                }
                return playerData.hero.expChange.ToString();
            }
        }
        private string PlayerHeroExperience {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return string.Empty;
                }
                return playerData.hero.experience.ToString();
            }
        }
        private string PlayerHeroLevel {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return string.Empty;
                }
                return playerData.hero.level.ToString();
            }
        }
        /// <summary>
        /// Hero portrait from the unit record's level info. A missing unit or level record leaves
        /// the icon name empty, and GetSprite is still called with it.
        /// </summary>
        private AsyncSprite PlayerHeroIcon {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return null;
                }
                var icon = string.Empty;
                UnitRecord unitRecord = _unitRecordMap.GetById(playerData.hero.unitId);
                if (unitRecord != null) {
                    UnitLevelRecord levelRecord = unitRecord.GetLevelInfo(playerData.hero.level);
                    if (levelRecord != null) {
                        icon = levelRecord.prefabQuestIcon;
                    }
                }
                return _spriteManager.GetSprite(icon);
            }
        }
        private string PlayerHeroName {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.hero == null) {
                    return string.Empty;
                }
                return playerData.hero.name;
            }
        }
        private bool PlayerHeroInfoEnable {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null) {
                    return false;
                }
                return playerData.hero != null;
            }
        }
        /// <summary>
        /// Rating change as plain text; unlike the other player getters, a missing user does not
        /// matter here.
        /// </summary>
        private string PlayerPowerLost {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null) {
                    return string.Empty;
                }
                return playerData.userRatingChange.ToString();
            }
        }
        private string PlayerRating {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null) {
                    return string.Empty;
                }
                return PriceFormat.FormatWhite(playerData.user.rating);
            }
        }
        /// <summary>
        /// Clan name, or the localized clan-absent text when the player has no clan.
        /// </summary>
        private string PlayerClanName {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null || playerData.user.clanInfo == null) {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }
                return playerData.user.clanInfo.name;
            }
        }
        /// <summary>
        /// Clan emblem from the clan icon, or null when the player has no clan.
        /// </summary>
        private GerbEntity PlayerClanGerb {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null || playerData.user.clanInfo == null) {
                    return null;
                }
                return _gerbManager.GetGerb(playerData.user.clanInfo.icon);
            }
        }
        private string PlayerClanTitle {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null || playerData.user.clanInfo == null) {
                    return _localizationManager.Get(UIText.CLAN_ABSENT);
                }
                return playerData.user.clanInfo.name;
            }
        }
        /// <summary>
        /// -1 stands for missing NPC data.
        /// </summary>
        private int NpcLevel {
            get {
                NpcData npcData = NpcData;
                if (npcData == null) {
                    return -1;
                }
                return npcData.level;
            }
        }
        private AsyncSprite PlayerAvatar {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null) {
                    return null;
                }
                return _spriteManager.GetSprite(playerData.user.icon);
            }
        }
        /// <summary>
        /// Looks the NPC record up by NpcId. A missing record is logged, and the sprite is then
        /// requested with an empty name instead of throwing.
        /// </summary>
        private AsyncSprite NpcAvatar {
            get {  
                MapNpcRecord npcRecord = _mapNpcRecordMap.Get(NpcId);
                if (npcRecord == null) {
                    Log.Exception(new NullReferenceException("no npc record with id " + NpcId));
                }
                return _spriteManager.GetSprite(npcRecord != null ? npcRecord.icon : string.Empty);
            }
        }
        /// <summary>
        /// Formats as "x:12, y:34" from the player's sector coordinates; empty when any link in the
        /// chain is null.
        /// </summary>
        private string PlayerFormatedCoords {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null || playerData.user.sectorInfo == null) {
                    return string.Empty;
                }
                Point coords = playerData.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }
        /// <summary>
        /// Same format, built from the report location's coordinates.
        /// </summary>
        private string NpcFormatedCoords {
            get {
                LocationReportData npcLocationData = Location;
                if (npcLocationData == null) {
                    return string.Empty;
                }
                var x = npcLocationData.coords.x;
                var y = npcLocationData.coords.y;
                return "x:" + x + ", y:" + y;
            }
        }
        private string PlayerName {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null) {
                    return string.Empty;
                }
                return playerData.user.name;
            }
        }
        private string NpcName {
            get {
                LocationReportData npcLocationData = Location;
                if (npcLocationData == null) {
                    return string.Empty;
                }
                return npcLocationData.name;
            }
        }
        /// <summary>
        /// -1 stands for a missing player or user.
        /// </summary>
        private int PlayerId {
            get {
                PlayerReportData playerData = PlayerData;
                if (playerData == null || playerData.user == null) {
                    return -1;
                }
                return playerData.user.id;
            }
        }
        /// <summary>
        /// -1 stands for missing NPC data; TargetOnOnPlayerInfoClick compares clicked ids with this
        /// value.
        /// </summary>
        private int NpcId {
            get {
                NpcData npcData = NpcData;
                if (npcData == null) {
                    return -1;
                }
                return npcData.id;
            }
        }
        /// <summary>
        /// Every player-side getter reads through this property, so only the first player in the
        /// report is shown.
        /// </summary>
        private PlayerReportData PlayerData {
            get {
                if (Details == null || Details.players == null) {
                    return null;
                }
                // Details.players is null-checked here, as in
                // TargetOnOnPlayerCoordinatesClick.
                return Details.players.FirstOrDefault();
            }
        }
        private NpcData NpcData {
            get {
                if (Details == null) {
                    return null;
                }
                return Details.npc;
            }
        }
        private string LocationName {
            get {
                if (Location == null) {
                    return string.Empty;
                }
                return Location.name;
            }
        }
        private string LocationFormatedCoordinates {
            get {
                if (Location == null) {
                    return string.Empty;
                }
                return "x:" + Location.coords.x + ", y:" + Location.coords.y;
            }
        }
        private string Banner {
            get {
                if (Report == null) {
                    return string.Empty;
                }
                return _reportConfigurator.GetBanner(Report);
            }
        }
        /// <summary>
        /// Id of the report one index lower in the post manager's list, or -1. If the current
        /// report is at index 3, element 2 is used; at index 0, ElementAtOrDefault(-1) returns
        /// null, so -1 is returned and the left arrow is disabled.
        /// </summary>
        private long PreviousReportId {
            get {
                if (Report == null) {
                    return -1;
                }
                MapActionReportSummary report = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
                if (report == null) {
                    return -1;
                }
                return report.id;
            }
        }
        /// <summary>
        /// Id of the report one index higher, or -1 past the end of the list, which disables the
        /// right arrow.
        /// </summary>
        private long NextReportId {
            get {
                if (Report == null) {
                    return -1;
                }
                MapActionReportSummary report = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
                if (report == null) {
                    return -1;
                }
                return report.id;
            }
        }
        /// <summary>
        /// Finds the shown report in the post manager's list by id and returns its position through
        /// IndexOf.
        /// </summary>
        private int ReportIndex {
            get {
                if (Report == null) {
                    return -1;
                }
                MapActionReportSummary report = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
                return _postManager.Reports.IndexOf(report);
            }
        }
        private ReportStateType State {
            get {
                if (Report == null) {
                    return ReportStateType.Unknown;
                }
                return Report.state;
            }
        }
        /// <summary>
        /// True only for the Failure state; navigation and change handling compare it with the
        /// configured failed flag.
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
        /// Configured info for the shown report's type and state, or null with no report.
        /// </summary>
        private ReportInfo ReportInfo {
            get {
                if (Report == null) {
                    return null;
                }
                return _reportConfigurator.GetInfo(Report.type, Report.state);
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
        /// Copies the details items before sorting them by id, so the report's own array keeps its
        /// order; missing items give an empty list.
        /// </summary>
        private List<ItemLevelCount> DetailsItems {
            get {
                if (Details == null || Details.items == null) {
                    return new List<ItemLevelCount>();
                }
                List<ItemLevelCount> result = Details.items.ToList();
                result.Sort(SortById);
                return result;
            }
        }
        /// <summary>
        /// Null when there is no report or it has no details loaded; most getters treat null as
        /// "show empty values".
        /// </summary>
        private DetailedReport Details {
            get {
                if (Report == null || Report.details == null) {
                    return null;
                }
                return Report.details;
            }
        }
        /// <summary>
        /// Location data from the details; it backs the coordinate click, the NPC name and the
        /// location labels.
        /// </summary>
        private LocationReportData Location {
            get {
                if (Details == null) {
                    return null;
                }
                return Details.location;
            }
        }
        private MapActionReportSummary Report {
            get { return _report; }
            set { _report = value; }
        }
        #endregion
        #region utils
        /// <summary>
        /// Comparison used by DetailsItems to put items in ascending id order.
        /// </summary>
        private int SortById(ItemLevelCount a, ItemLevelCount b) {
            if (a.id < b.id) {
                return -1;
            } else {
                return 1;
            }
        }
        #endregion
    }
}
