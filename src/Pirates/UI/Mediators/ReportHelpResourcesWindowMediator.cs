/*
 * Shows a report about resources sent to or received from another player: it takes a
 * MapActionReportSummary from the window data, builds a view entity from its details and feeds it
 * to the view in time-sliced steps through the task scheduler. Clicks in the view (arrows, player
 * names, coordinates) become map or player-info actions, or navigation to a neighbouring report
 * through the post manager. Post-manager events swap in a changed or newly opened report and
 * rebuild the view. Mediate/UnMediate pair the view subscriptions, and ShowStart/HideStart pair
 * the post-manager subscriptions and the running render task. Every displayed value is recomputed
 * from Report on each render, so a report change needs only UpdateView.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Managers;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.Windows;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using Tasks;
using UnityEngine;
using Utilities;
using PriceFormat = Pirates.Utilities.PriceFormat;
using ReportInfo = Pirates.UI.Components.ReportInfo;
#endregion

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// The generic argument sets the type of Target, the view whose events this mediator handles
    /// and whose SetData it drives.
    /// </summary>
    public class ReportHelpResourcesWindowMediator : Managers.BaseWindowMediator<Views.ReportHelpResourcesWindowView>
    {
        #region Injects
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
        private Components.ReportConfigurator _reportConfigurator;
        [Inject]
        private ITaskScheduler _taskScheduler;
        [Inject]
        private Components.ColorLevelItemConfigurator _colorLevelItemConfigurator;
        #endregion

        /// <summary>
        /// The one render task in flight. UpdateView aborts the previous task before starting a new
        /// one, so two SetData passes never run interleaved.
        /// </summary>
        private ITask _dataTask;

        /// <summary>
        /// The report currently shown. Every derived property below reads from it and returns an
        /// empty value when it is null.
        /// </summary>
        private MapActionReportSummary _report;

        public MapActionReportSummary Report
        {
            get { return _report; }
            set
            {
                _report = value;
            }
        }

        /// <summary>
        /// Subscriptions made here must match the removals in UnMediate one for one. Otherwise a
        /// reused view would call handlers on a mediator that has been released.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }
            // Both arrows end up in CheckToReport. The arrows are only enabled when Entity finds a
            // neighbour id other than -1.
            Target.OnLeftArrowClick += TargetOnOnLeftArrowClick;
            Target.OnRightArrowClick += TargetOnOnRightArrowClick;

            Target.OnPlayerInfoClick += TargetOnOnPlayerInfoClick;
            Target.OnCoordinatesClick += TargetOnOnCoordinatesClick;
            Target.OnPlayerCoordinatesClick += TargetOnOnPlayerCoordinatesClick;
        }

        /// <summary>
        /// Removes exactly the five view handlers added in Mediate. Post-manager handlers are
        /// removed separately in HideStart.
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
            Target.OnPlayerInfoClick -= TargetOnOnPlayerInfoClick;
            Target.OnCoordinatesClick -= TargetOnOnCoordinatesClick;
            Target.OnPlayerCoordinatesClick -= TargetOnOnPlayerCoordinatesClick;
        }

        /// <summary>
        /// Runs each time the window opens. The report comes from the window data, not from
        /// Mediate's argument.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }
            // If the data is not a ReportWindowData, Report keeps its previous value and nothing
            // is rendered. The CHANGE_REPORT subscription still goes ahead.
            var o = this.Data as Pirates.UI.WindowsData.ReportWindowData;
            if (o != null)
            {
                this.Report = o.summary;
                UpdateView();
            }
            // Added on every show and removed in HideStart, so a show/hide cycle leaves no handler
            // attached.
            _postManager.CHANGE_REPORT += PostManagerOnChangeReports;
        }

        /// <summary>
        /// Reverses what ShowStart and CheckToReport attach while the window is visible.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            // Also drops a one-shot ADD_REPORT handler that may still be waiting from arrow
            // navigation, so a report that arrives after closing does not touch this window.
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReports;
            // Stops a SetData pass still running for a window that is being hidden.
            ClearTask();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        #region EventHandlers
        /// <summary>
        /// Receives a user id from the view. It finds that player among the report's players and
        /// moves the map to the player's sector; with no details or no match it does nothing.
        /// </summary>
        private void TargetOnOnPlayerCoordinatesClick(int value)
        {
            if (Details == null||Details.players == null) return;
            PlayerReportData player = Details.players.FirstOrDefault(x => x.user.id == value);
            if (player != null)
            {
                _actionManager.AddAction(new ActionBase[]{new ActionGotoMapCoordinates(player.user.sectorInfo.coords)});
            }
        }

        /// <summary>
        /// Moves the map to the report's location rather than to a player's sector.
        /// </summary>
        private void TargetOnOnCoordinatesClick()
        {
            _actionManager.AddAction(new ActionBase[]{new ActionGotoMapCoordinates(Location.coords)});
        }

        /// <summary>
        /// The value is the user id of the clicked player, taken from the Id of the player entity.
        /// </summary>
        private void TargetOnOnPlayerInfoClick(int value)
        {
            _actionManager.AddAction(new ActionBase[]{new ActionOpenPlayerInfo(value)});
        }

        /// <summary>
        /// Reacts to any changed report broadcast by the post manager. It replaces the view only
        /// when the report has details and is of the same kind as the one shown: same type and the
        /// same failed flag.
        /// </summary>
        private void PostManagerOnChangeReports(MapActionReportSummary report)
        {
            // Before a report has been shown there is nothing to compare against, so changes are
            // ignored.
            if (Report == null) return;
            var info = _reportConfigurator.GetInfo(report.type, report.state);
            // The type comes from the current report's ReportInfo, and the failed flag of the
            // incoming report's info must match IsFailed.
            bool isHelpResource = report.type == ReportInfo.type && info.failed == IsFailed;
            if (report.details != null && isHelpResource)
            {
                SetReport(report);
            }
        }

        /// <summary>
        /// A one-shot handler attached by CheckToReport while a neighbouring report is being opened
        /// through the post manager.
        /// </summary>
        private void PostManagerOnAddReport(MapActionReportSummary report)
        {
            // Unsubscribes before showing the report, so a second ADD_REPORT event does not
            // replace the report again.
            _postManager.ADD_REPORT -= PostManagerOnAddReport;
            SetReport(report);
        }

        /// <summary>
        /// The single place where the shown report changes after opening. It always triggers a full
        /// rebuild.
        /// </summary>
        private void SetReport(MapActionReportSummary report)
        {
            this.Report = report;
            UpdateView();
        }

        /// <summary>
        /// Resets the task, sets the title at once, shows the preloader and starts the data pass.
        /// SetDataComplete hides the preloader when the task completes.
        /// </summary>
        private void UpdateView()
        {
            // Aborting the earlier pass first keeps it from writing data for the old report after
            // the new one starts.
            ClearTask();
            if (Target == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }
            Target.TitleLabel = _localizationManager.Get(_reportConfigurator.GetTitle(Report));
            Target.Preloader = true;
            // Runs on the main thread, one MoveNext per scheduler step. ExecuteData decides when
            // to give control back.
            _dataTask = _taskScheduler.Execute(ExecuteData(), TaskThreadExecute.Main);
            // Subscribed after Execute returns. ClearTask detaches it again before any abort.
            _dataTask.Complete += SetDataComplete;
        }

        /// <summary>
        /// Drives the view's SetData enumerator in slices of about 10 ms. It keeps calling MoveNext
        /// while the slice lasts and yields once the time since the slice began goes above 10 ms.
        /// Example: steps of 4 ms each give diffs of 4, 8 and 12, so the third step ends the slice
        /// and work resumes on the next scheduler step.
        /// </summary>
        private IEnumerator ExecuteData()
        {
            // Environment.TickCount counts milliseconds, so the 10 below is a 10 ms budget per
            // frame.
            int startTick = System.Environment.TickCount;
            // As an iterator, this body first runs on the scheduler's first MoveNext. That is when
            // Entity is built from the current Report.
            var enumrator = Target.SetData(Entity);
            // Wraps each step to log how long it took, together with the value that step yielded.
            System.Func<bool> moveNext = () =>
            {
                int tick = System.Environment.TickCount;
                bool result = enumrator.MoveNext();
                int diff = System.Environment.TickCount - tick;
                Debug.Log("PROCESS:"+ diff +" >>> "+enumrator.Current);
                return result;
            };
            // The loop ends when SetData has no more steps, and the task then completes.
            while (moveNext())
            {
                int diff = System.Environment.TickCount - startTick;
                // The budget resets only when a yield happens, so several short steps share one
                // slice.
                if (diff > 10)
                {
                    startTick = System.Environment.TickCount;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Detaches before Abort so an aborted task cannot reach SetDataComplete through this
        /// handler. _dataTask keeps its reference afterwards.
        /// </summary>
        private void ClearTask()
        {
            if (_dataTask != null)
            {
                // Removing the handler first keeps an abort from hiding the preloader for a render
                // that has just been restarted.
                _dataTask.Complete -= SetDataComplete;
                _dataTask.Abort();
            }
        }

        /// <summary>
        /// Called when the task completes, ending the loading state that UpdateView started.
        /// </summary>
        private void SetDataComplete(ITask task)
        {
            Target.Preloader = false;
        }

        /// <summary>
        /// The next id is the one after the current report in the post manager's Reports list.
        /// </summary>
        private void TargetOnOnRightArrowClick()
        {
            MapActionReportSummary report = _postManager.GetReport(NextReportId);
            CheckToReport(report);
        }

        /// <summary>
        /// The previous id is the one before the current report in the same list.
        /// </summary>
        private void TargetOnOnLeftArrowClick()
        {
            MapActionReportSummary report = _postManager.GetReport(PreviousReportId);
            CheckToReport(report);
        }

        #endregion

        /// <summary>
        /// Shows a neighbouring report. If it already has details and matches the current kind, it
        /// is shown here and passed to ReadReport. Otherwise the post manager opens it with the
        /// window id from its configuration, and the ADD_REPORT handler picks up the result.
        /// </summary>
        private void CheckToReport(MapActionReportSummary report)
        {
            var info = _reportConfigurator.GetInfo(report.type, report.state);
            // Uses the same kind test as PostManagerOnChangeReports, comparing against the report
            // currently shown.
            bool isHelpResource = report.type == ReportInfo.type && info.failed == IsFailed;
            if (report.details != null && isHelpResource)
            {
                // The new report is shown first, then ReadReport is called with its id and false.
                SetReport(report);
                _postManager.ReadReport(report.id, false);
            }
            else
            {
                // Subscribed before OpenReport, so the handler is already attached if the report
                // is added during that call.
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                _postManager.OpenReport(report.id, info.windowId, null);
            }
        }

        /// <summary>
        /// Builds the full view model from Report. Each access recomputes every value, including
        /// localized strings, sprites and neighbour ids.
        /// </summary>
        Pirates.UI.Entity.ReportHelpResourcesEntity Entity
        {
            get
            {
                // Read once so the enable flag and the list below refer to the same instance.
                List<Pirates.UI.Entity.ReportRewardEntity> rewards = Rewards;
                return new Pirates.UI.Entity.ReportHelpResourcesEntity
                {
                    WinDefeatText = _localizationManager.Get("recource_recieved"),
                    Banner = _spriteManager.GetSprite(Banner),
                    LocationTitleText = _localizationManager.Get("location")+":",
                    LocationValueText = _localizationManager.Get(LocationName),
                    CoordinatesTitleText = _localizationManager.Get("coordinates")+":",
                    CoordinatesValueLabel = LocationFormatedCoordinates,
                    DateText = _timeFormat.DateFormat2(Report.time),
                    TimeText = _timeFormat.DateFormat(Report.time, "HH:mm"),
                    RewardsText = _localizationManager.Get("recieved"),
                    RewardsContainerEnable = rewards != null && rewards.Count > 0,
                    Rewards = rewards,
                    LeftAttackDefenceContainerEnable = true,
                    RightAttackDefenceContainerEnable = true,
                    LeftAttackDefenceData = LeftAttackDefenceData,
                    RightAttackDefenceData = RightAttackDefenceData,
                    RightArrowEnable = NextReportId != -1,
                    LeftArrowEnable = PreviousReportId != -1
                };
            }
        }

        /// <summary>
        /// Turns the report's items into reward rows in ascending id order. Items that ItemsMap
        /// cannot resolve by id and level are logged and skipped, so the row count can be lower
        /// than the item count.
        /// </summary>
        List<Pirates.UI.Entity.ReportRewardEntity> Rewards
        {
            get
            {
                List<Pirates.UI.Entity.ReportRewardEntity> result = new List<Pirates.UI.Entity.ReportRewardEntity>();
                // DetailsItems returns an empty list when there are no details, so this loop needs
                // no null check.
                foreach (ItemLevelCount itemLevelCountAction in DetailsItems)
                {
                    ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(itemLevelCountAction.id, itemLevelCountAction.level);
                    if (itemRecord == null)
                    {
                        Log.Exception(new System.NullReferenceException());
                        continue;
                    }
                    // Action permits use the icon name with "_small" added. Only materials show
                    // the level-coloured background, although the background sprite is looked up
                    // for every item.
                    Pirates.UI.Entity.ReportRewardEntity entity = new Pirates.UI.Entity.ReportRewardEntity
                    {
                        Id = itemLevelCountAction.id,
                        IconSprite = _spriteManager.GetSprite(itemRecord.type == global::Types.ItemTypes.ActionPermit ? (itemRecord.icon + "_small") : itemRecord.icon),
                        Background = _colorLevelItemConfigurator.GetInfo(itemRecord.level).rectItemSprite,
                        ShowBackground = itemRecord.type == global::Types.ItemTypes.Material,
                        Title = _localizationManager.Get(itemRecord.name)+":",
                        Description = PriceFormat.FormatWhite(itemLevelCountAction.count),
                        ShowCheck = false,
                        ShowCross = false

                    };
                    result.Add(entity);
                }
                return result;
            }
        }

        /// <summary>
        /// The other party's panel. It uses the same layout as the left panel, but is green when
        /// the state is UnSuccessfull.
        /// </summary>
        Pirates.UI.Entity.ReportPlayerEntity RightAttackDefenceData
        {
            get
            {
                return new Pirates.UI.Entity.ReportPlayerEntity
                {
                    Id = RightSideId,
                    TitleText = RightSideTitle,
                    NameText = RightSideName,
                    NameColor = RightSideWin?ColorConstants.DARK_GREEN_TEXT:ColorConstants.DARK_RED_TEXT,
                    CoordinatesTitle = _localizationManager.Get("coordinates")+":",
                    CoordinatesValue = RightSideFormatedCoords,
                    Avatar = RightSideAvatar,
                    ClanGerb = RightSideClanGerb,
                    ClanNameTitle = _localizationManager.Get(UIText.Clan)+":",
                    ClanNameValue = RightSideClanName,
                    PowerTitle = _localizationManager.Get("power") + ":",
                    PowerValue = RightSideRating,
                    PowerLostTitle = _localizationManager.Get("power_lost") + ":",
                    PowerLostValue = RightSidePowerLost
                };
            }
        }

        /// <summary>
        /// The panel for the viewer's side. When the viewer is the initiator it shows the
        /// initiator, and otherwise it shows the opponent.
        /// </summary>
        Pirates.UI.Entity.ReportPlayerEntity LeftAttackDefenceData
        {
            get
            {
                return new Pirates.UI.Entity.ReportPlayerEntity
                {
                    Id = LeftSideId,
                    TitleText = LeftSideTitle,
                    NameText = LeftSideName,
                    NameColor = LeftSideWin?ColorConstants.DARK_GREEN_TEXT:ColorConstants.DARK_RED_TEXT,
                    CoordinatesTitle = _localizationManager.Get("coordinates")+":",
                    CoordinatesValue = LeftSideFormatedCoords,
                    Avatar = LeftSideAvatar,
                    ClanGerb = LeftSideClanGerb,
                    ClanNameTitle = _localizationManager.Get(UIText.Clan)+":",
                    ClanNameValue = LeftSideClanName,
                    PowerTitle = _localizationManager.Get("power") + ":",
                    PowerValue = LeftSideRating,
                    PowerLostTitle = _localizationManager.Get("power_lost") + ":",
                    PowerLostValue = LeftSidePowerLost
                };
            }
        }

        /// <summary>
        /// Formats the rating change stored in the report, not the current rating. It is empty when
        /// the player is not found.
        /// </summary>
        string RightSidePowerLost
        {
            get
            {
                 PlayerReportData player = RightSideData;
                if (player == null) return string.Empty;

                return PriceFormat.FormatWhite(player.userRatingChange);
            }
        }

        string LeftSidePowerLost
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null) return string.Empty;

                return PriceFormat.FormatWhite(player.userRatingChange);
            }
        }

        /// <summary>
        /// Formats the user's rating as stored in the report, not as it is now.
        /// </summary>
        string RightSideRating
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null) return string.Empty;

                return PriceFormat.FormatWhite(player.user.rating);
            }
        }

        string LeftSideRating
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null||player.user == null) return string.Empty;

                return PriceFormat.FormatWhite(player.user.rating);
            }
        }

        /// <summary>
        /// Falls back to the localized "no clan" text when the player, user or clan info is
        /// missing.
        /// </summary>
        string RightSideClanName
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null || player.user.clanInfo == null) return _localizationManager.Get(UIText.CLAN_ABSENT);

                return player.user.clanInfo.name;
            }
        }

        string LeftSideClanName
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null || player.user.clanInfo == null) return _localizationManager.Get(UIText.CLAN_ABSENT);
                return player.user.clanInfo.name;
            }
        }

        /// <summary>
        /// Returns null without a clan, so the view gets no crest to draw.
        /// </summary>
        GerbEntity RightSideClanGerb
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null || player.user.clanInfo == null) return null;

                return _gerbManager.GetGerb(player.user.clanInfo.icon);
            }
            
        }

        GerbEntity LeftSideClanGerb
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null || player.user.clanInfo == null) return null;

                return _gerbManager.GetGerb(player.user.clanInfo.icon);
            }
        }


        /// <summary>
        /// Returns null when the user is missing. Otherwise it looks up the sprite named by the
        /// user's icon.
        /// </summary>
        AsyncSprite RightSideAvatar
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null) return null;

                return _spriteManager.GetSprite(player.user.icon);
            }
        }

        AsyncSprite LeftSideAvatar
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null) return null;

                return _spriteManager.GetSprite(player.user.icon);
            }
            
        }

        /// <summary>
        /// Formats as "x:12, y:34" from the user's sector, and returns an empty string when the
        /// sector info is missing.
        /// </summary>
        string RightSideFormatedCoords
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null || player.user.sectorInfo == null) return string.Empty;

                Point coords = player.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }

        string LeftSideFormatedCoords
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null || player.user.sectorInfo == null) return string.Empty;

                Point coords = player.user.sectorInfo.coords;
                return "x:" + coords.x + ", y:" + coords.y;
            }
        }

        /// <summary>
        /// Returns an empty string when the player or user is missing.
        /// </summary>
        string RightSideName
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null) return string.Empty;

                return player.user.name;
            }
        }

        string LeftSideName
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null) return string.Empty;

                return player.user.name;
            }
        }

        /// <summary>
        /// An initiator gets the "recource_sender" label and any other side gets
        /// "recource_receiver".
        /// </summary>
        string RightSideTitle
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null) return string.Empty;

                return _localizationManager.Get(player.side == ReportSideType.Initiator ? "recource_sender" : "recource_receiver");
            }
        }

        string LeftSideTitle
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null) return string.Empty;

                return _localizationManager.Get(player.side == ReportSideType.Initiator ? "recource_sender" : "recource_receiver");
            }
        }

        /// <summary>
        /// -1 marks a missing player. The id is passed back in the player-info click.
        /// </summary>
        int RightSideId
        {
            get
            {
                PlayerReportData player = RightSideData;
                if (player == null || player.user == null) return -1;

                return player.user.id;
            }
        }

        int LeftSideId
        {
            get
            {
                PlayerReportData player = LeftSideData;
                if (player == null || player.user == null) return -1;

                return player.user.id;
            }
        }

        /// <summary>
        /// Both flags are false for states other than Successfull and UnSuccessfull, such as
        /// Failure or Unknown, so both names are then shown in red.
        /// </summary>
        bool RightSideWin
        {
            get { return State == ReportStateType.UnSuccessfull; }
        }

        bool LeftSideWin
        {
            get { return State == ReportStateType.Successfull; }
        }

        /// <summary>
        /// Chooses the opposite id to LeftSideData. If the viewer is the initiator, this is the
        /// opponent; otherwise it is the initiator.
        /// </summary>
        PlayerReportData RightSideData
        {
            get
            {
                if (Details == null) return null;
                // Only initiatorId is compared with the local user. An opponent viewer and a third
                // party both take the else branch.
                int id = IAmInitiator ? Details.opponentId : Details.initiatorId;

                return Details.players.FirstOrDefault(x => x.user.id == id);
            }
        }

        /// <summary>
        /// Looks up the viewer's side among Details.players by user id. It returns null when no
        /// entry matches.
        /// </summary>
        PlayerReportData LeftSideData
        {
            get
            {
                if (Details == null) return null;
                int id = IAmInitiator ? Details.initiatorId : Details.opponentId;

                return Details.players.FirstOrDefault(x => x.user.id == id);
            }

            
        }

        /// <summary>
        /// True only when details exist and the initiator id equals the local player's UserId.
        /// </summary>
        bool IAmInitiator
        {
            get
            {
                if (Details == null) return false;
                return Details.initiatorId == _playerProfile.PlayerInfo.UserId;
            }
        }

        /// <summary>
        /// Returns the raw name from the report; Entity localizes it.
        /// </summary>
        string LocationName
        {
            get
            {
                if (Location == null) return string.Empty;
                return Location.name;
            }
        }

        /// <summary>
        /// Uses the same "x:…, y:…" format as the player coordinates.
        /// </summary>
        string LocationFormatedCoordinates
        {
            get
            {
                if (Location == null) return string.Empty;
                return "x:" + Location.coords.x + ", y:" + Location.coords.y;
            }
        }

        /// <summary>
        /// The banner sprite name comes from the report configurator for the whole report.
        /// </summary>
        string Banner
        {
            get
            {
                if (Report == null) return string.Empty;
                return _reportConfigurator.GetBanner(Report);
            }
        }

        /// <summary>
        /// The report before the current one in the post manager's list. Out-of-range positions
        /// give null from ElementAtOrDefault, which becomes -1. Example: with ids [50, 42, 37] and
        /// the current id 42, the index is 1, so the previous id is 50 and the next id is 37.
        /// </summary>
        long PreviousReportId
        {
            get
            {
                if (Report == null) return -1;
                // At index 0 this asks for position -1, which yields null and disables the left
                // arrow.
                MapActionReportSummary item = _postManager.Reports.ElementAtOrDefault(ReportIndex - 1);
                return item == null ? -1 : item.id;
            }
        }

        /// <summary>
        /// At the last index this asks for a position past the end, which yields null and disables
        /// the right arrow.
        /// </summary>
        long NextReportId
        {
            get
            {
                if (Report == null) return -1;
                MapActionReportSummary item = _postManager.Reports.ElementAtOrDefault(ReportIndex + 1);
                return item == null ? -1 : item.id;
            }
        }

        /// <summary>
        /// Finds the current report in the list by id rather than by reference, so a replaced
        /// summary object with the same id still has a position.
        /// </summary>
        int ReportIndex
        {
            get
            {
                if (Report == null) return -1;
                MapActionReportSummary item = _postManager.Reports.FirstOrDefault(x => x.id == Report.id);
                return _postManager.Reports.IndexOf(item);
            }
        }

        /// <summary>
        /// True only for the Failure state. It is used together with the configurator's failed flag
        /// to test whether two reports are the same kind.
        /// </summary>
        bool IsFailed
        {
            get
            {
                if (Report == null) return false;
                return Report.state == ReportStateType.Failure;
            }
        }

        /// <summary>
        /// Unknown stands in for a missing report, so neither side counts as the winner.
        /// </summary>
        ReportStateType State
        {
            get
            {
                if(Report == null) return ReportStateType.Unknown;
                return Report.state;
            }
        }

        /// <summary>
        /// The configurator's info for the current report's type and state. It supplies the type
        /// used in the kind test.
        /// </summary>
        ReportInfo ReportInfo
        {
            get
            {
                if (Report == null) return null;
                return _reportConfigurator.GetInfo(Report.type, Report.state);
            }
        }

        /// <summary>
        /// Returns a sorted copy, so the order of the report's own items array is left unchanged.
        /// It is empty when there are no details or items.
        /// </summary>
        List<ItemLevelCount> DetailsItems
        {
            get
            {
                if (Details == null || Details.items == null) return new List<ItemLevelCount>();
                List<ItemLevelCount> list = Details.items.ToList();
                list.Sort(SortById);
                return list;
            }
        }

        /// <summary>
        /// Every detail-based property goes through this getter and treats null as nothing to show.
        /// </summary>
        global::Net.Summary.DetailedReport Details
        {
            get
            {
                if (Report == null || Report.details == null) return null;
                return Report.details;
            }
        }

        /// <summary>
        /// The place the action refers to. It is null without details, which makes the name and
        /// coordinates empty.
        /// </summary>
        LocationReportData Location
        {
            get
            {
                if (Details == null) return null;
                return Details.location;
            }
        }

        /// <summary>
        /// Orders items by ascending id and never returns 0, so items with the same id have no set
        /// order between them.
        /// </summary>
        int SortById(ItemLevelCount a, ItemLevelCount b)
        {
            return a.id < b.id ? -1 : 1;
        }
    }
}
