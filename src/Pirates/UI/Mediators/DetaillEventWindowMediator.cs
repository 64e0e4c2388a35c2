/*
 * Builds and drives the event detail window for one competition, found through the object id in
 * the window data. ShowStart clears the top cache, creates a fresh competition model, subscribes
 * to top-list updates and the timer, and builds the info and ratings tab models. A league top is
 * requested through TopManager and handled in TopManagerOnTopPlayerUpdate or
 * TopManagerOnTopClansUpdate, which accept a result only when its key equals the key stored on the
 * ratings model at request time. Mediate/UnMediate pair the view event subscriptions, and
 * ShowStart/HideStart pair the manager subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Records.Initialization;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public sealed class DetaillEventWindowMediator : LocalizedWindowMediator<DetailEventWindowView>
    {
        [Inject]
        private IInject _inject;

        [Inject]
        private global::Managers.ITimer _timer;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private CompetitionManager _competitionManager;

        [Inject]
        private TopManager _topManager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private GerbManager _gerbManager;

        [Inject]
        Map.MapWorldManager _mapWorldManager;

        [Inject]
        global::Records.Initialization.RegionRecordMap _regionRecordMap;

        /// <summary>
        /// Created and injected in Mediate; fills and refreshes the competition model from manager
        /// data.
        /// </summary>
        private EventsWindowLogic _logic;
        /// <summary>
        /// Recreated on every ShowStart and updated in place by _logic on each timer tick.
        /// </summary>
        private CompetitionItemModel _competitionModel;
        /// <summary>
        /// Both tab models are replaced with new instances each time UpdateModels runs.
        /// </summary>
        private DetailInfoEventTabModel _infoModel;
        private DetailRatingsEventTabModel _ratingsModel;
        /// <summary>
        /// Appended to a reward's icon name to load its small sprite.
        /// </summary>
        private const string kSmallPostfix = "_small";
        /// <summary>
        /// Cumulative slider positions for the first three achievement thresholds; GetStepByIndex
        /// turns them into per-segment shares of 0.31, 0.38 and 0.31.
        /// </summary>
        private static readonly float[] kUIProgressSteps = new[] {0f, 0.31f, 0.69f, 1.0f};

        public DetaillEventWindowMediator()
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            // The logic object gets its dependencies through _inject, so it must be injected
            // before UpdateModels first uses it in ShowStart.
            _logic = new EventsWindowLogic();
            _inject.Inject(_logic);
            Target.InfoTab.ON_INFO_CLICK += OnInfoClick;
            Target.InfoTab.ON_GOTO_CLAN_CLICK += OnGotoClanClick;
            Target.RatingsTab.LeaguesTabChangedEvent += OnLeaguesTabChangedEvent;
            Target.RatingsTab.ON_INFO_CLICK += OnUserInfoClick;
            Target.TabChangedEvent += TargetOnTabChangedEvent;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.InfoTab.ON_INFO_CLICK -= OnInfoClick;
            Target.InfoTab.ON_GOTO_CLAN_CLICK -= OnGotoClanClick;
            Target.RatingsTab.LeaguesTabChangedEvent -= OnLeaguesTabChangedEvent;
            Target.RatingsTab.ON_INFO_CLICK -= OnUserInfoClick;
            Target.TabChangedEvent -= TargetOnTabChangedEvent;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // Clearing the cache makes the ratings tab load fresh tops each time the window is
            // shown.
            _topManager.ClearCache();
            _competitionModel = new CompetitionItemModel();
            _topManager.OnTopPlayerUpdate += TopManagerOnTopPlayerUpdate;
            _topManager.OnTopClansUpdate += TopManagerOnTopClansUpdate;
            UpdateModels();
            _timer.TICK += OnTimerTick;
        }


        public override void HideStart()
        {
            base.HideStart();
            _timer.TICK -= OnTimerTick;
            _topManager.OnTopPlayerUpdate -= TopManagerOnTopPlayerUpdate;
            _topManager.OnTopClansUpdate -= TopManagerOnTopClansUpdate;
        }

        /// <summary>
        /// Pulls the latest competition data into _competitionModel, rebuilds both tab models,
        /// selects the player's league on the ratings tab and then hands all three models to the
        /// view.
        /// </summary>
        private void UpdateModels()
        {
            _logic.UpdateCompetition(_competitionModel, _competitionManager.GetCompetition(((DetailEventWindowData) Data).CompetitionObjectId));
            _infoModel = CreateInfoModel();
            _ratingsModel = CreateRatingsModel();
            // Set to -1 so the next call passes the same-league check in OnLeaguesTabChangedEvent
            // and always requests the player's league.
            _ratingsModel.LeagueIndex = -1;
            OnLeaguesTabChangedEvent(_infoModel.LeagueIndex);
            Target.InfoTab.Model = _infoModel;
            Target.RatingsTab.Model = _ratingsModel;
            Target.Model = _competitionModel;
        }

        private DetailRatingsEventTabModel CreateRatingsModel()
        {
            var model = new DetailRatingsEventTabModel();
            // For non-clan events a single space is stored; AddTopItems replaces it once a ratings
            // list is applied.
            if (_competitionModel.Info.Type == CompetitionType.Clan)
            {
                model.WarningText = _localizationManager.Get("event_no_clan");
            }
            else
            {
                model.WarningText = " ";
            }
            model.HasStarted = _competitionModel.Status != CompetitionStatus.Waiting;
            return model;
        }

        private DetailInfoEventTabModel CreateInfoModel()
        {
            var model = new DetailInfoEventTabModel(_competitionModel);
            var leagueInfoData = _competitionManager.GetUserLeagueInfo(_competitionModel.Info.ObjectId);
            // The league data index starts at 1 while model indices start at 0, so league 1
            // becomes index 0.
            model.LeagueIndex = leagueInfoData.Index - 1;
            model.IsNeedClanWarning = model.IsClan;
            if (model.IsClan)
            {
                // The clan warning is only set when a clan event is viewed by a player without a
                // clan; an empty string hides it in the view.
                model.Warning = _playerInfo.HasClan ? string.Empty : _localizationManager.Get("event_no_clan");
            }
            else
            {
                model.Warning = string.Empty;
            }
            model.Achivements = leagueInfoData.Achivements;
            model.AchivementTitle = model.IsClan ? "achievements_clan" : "achievements";
            model.AchivementTitle = _localizationManager.Get(model.AchivementTitle);
            model.AchivementDescription = model.IsClan ? _localizationManager.Get("event_points_descr_clan") : _localizationManager.Get("event_points_descr_personal");
            model.LeagueIcon = GetLeagueIcon(model.LeagueIndex);
            model.LeagueName = GetLeagueName(model.LeagueIndex);
            model.PointsName = model.IsClan ? "event_points_clan" : "event_points";
            model.PointsName = _localizationManager.Get(model.PointsName) + ":";

            // The slider fills segment by segment. With thresholds {100, 300, 600} and rating 400:
            // the first adds 0.31 (remainder 300), the second adds 0.38 (remainder 100), and the
            // third adds Clamp01(100/300)*0.31, about 0.10, so the total is about 0.79.
            var currentValue = (float) _competitionModel.Info.Rating;
            var previousValue = 0f;
            var progressPercents = 0f;
            var index = 1;
            foreach (int achieve in leagueInfoData.Achivements)
            {
                var step = GetStepByIndex(index++, leagueInfoData);
                if (_competitionModel.Info.Rating >= achieve)
                {
                    progressPercents += step;
                    // Removes this segment's width from the remaining rating, so the next segment
                    // compares only the points above the previous threshold.
                    currentValue -= achieve - previousValue;
                }
                else
                {
                    // The first threshold not reached fills only partly, and the loop stops, so
                    // later segments add nothing.
                    progressPercents += Mathf.Clamp01(currentValue/(achieve - previousValue))*step;
                    break;
                }

                previousValue = achieve;
            }

            model.PointsProgress = progressPercents;
            model.Tasks.AddRange(leagueInfoData.Tasks.ConvertAll(ConvertTask));
            // Tasks are shown in order of their info Id, whatever order the league data lists them
            // in.
            model.Tasks.SortBy(temp => temp.Info.Id);
            foreach (RewardInfoContainerEventItemData rewardContainer in leagueInfoData.Rewards)
            {
                // Each reward tier counts as completed when the league points reach its own points
                // value.
                model.Rewards.Add(ConvertRewardContainer(rewardContainer, (float) leagueInfoData.Points));
            }
            return model;
        }

        /// <summary>
        /// index starts at 1. Indices 1 to 3 take the difference between neighbouring entries of
        /// kUIProgressSteps; from 4 on each step is 1 divided by the number of achievements, for
        /// example 0.25 with four.
        /// </summary>
        private float GetStepByIndex(int index, LeagueInfoData league)
        {
            if (index < kUIProgressSteps.Length)
            {
                return kUIProgressSteps[index] - kUIProgressSteps[index - 1];
            }
            return 1f/league.Achivements.Length;
        }

        /// <summary>
        /// When UpdateCompetitionProgress returns false, all models are rebuilt and reassigned to
        /// the view; otherwise the existing competition model is simply updated.
        /// </summary>
        private void OnTimerTick()
        {
            if (_logic.UpdateCompetitionProgress(_competitionModel) == false)
            {
                UpdateModels();
            }
        }

        /// <summary>
        /// An index outside 0 to 5, such as -1, falls back to the first league's name;
        /// GetLeagueIcon uses the same fallback.
        /// </summary>
        private string GetLeagueName(int index)
        {
            var names = new[]{"event_league_1", "event_league_2", "event_league_3", "event_league_4", "event_league_5", "event_league_6"};
            if (index >= 0 && index < names.Length)
            {
                return _localizationManager.Get(names[index]);
            }
            return _localizationManager.Get("event_league_1");
        }

        private AsyncSprite GetLeagueIcon(int index)
        {
            var icons = new[]{"tab_leagues_01", "tab_leagues_02", "tab_leagues_03", "tab_leagues_04", "tab_leagues_05", "tab_leagues_06"};
            if (index >= 0 && index < icons.Length)
            {
                return _spriteManager.GetSprite(icons[index]);
            }
            return _spriteManager.GetSprite("tab_leagues_01");

        }

        private TaskInfoEventItemModel ConvertTask(TaskInfoEventItemData task)
        {
            return new TaskInfoEventItemModel(task) {Name = _localizationManager.Get(task.Name)};
        }

        private RewardContainerInfoEventItemModel ConvertRewardContainer(RewardInfoContainerEventItemData rewardContainer, float remainPoints)
        {
            var model = new RewardContainerInfoEventItemModel
                        {
                            PointsName = string.Format("{0:N0} {1}", rewardContainer.Points, _localizationManager.Get("event_points")),
                            Completed = remainPoints >= rewardContainer.Points
                        };

            model.Rewards.AddRange(rewardContainer.Items.ConvertAll(ConvertReward));
            return model;
        }

        private RewardInfoEventItemModel ConvertReward(RewardInfoEventItemData reward)
        {
            return new RewardInfoEventItemModel(reward)
                   {
                       Icon = _spriteManager.GetSprite(reward.Icon + kSmallPostfix),
                       Name = _localizationManager.Get(reward.Name)
                   };
        }

        /// <summary>
        /// Only positions 1 to 3 get a medal sprite; any other position returns null.
        /// </summary>
        private AsyncSprite GetMedalByPosition(int position)
        {
            var competitionsMedals = new Dictionary<int, string>
                                     {
                                         {1, "medal_gold"},
                                         {2, "medal_silver"},
                                         {3, "medal_bronze"}
                                     };

            return competitionsMedals.ContainsKey(position) ? _spriteManager.GetSprite(competitionsMedals[position]) : null;
        }

        /// <summary>
        /// Gems come from the reward map keyed by position, and 0 is used when the position has no
        /// reward. A clan member's name is shown as "[Clan] Name", e.g. "[Sea] Jack".
        /// </summary>
        private LeagueRatingItemModel ConvertLeagueRatingItem(global::Net.Summary.TopUserSummary data, System.Collections.Generic.Dictionary<int, int> rewardsMap)
        {
            var model = new LeagueRatingItemModel
            {
                Id = data.id,
                Position = data.position,
                Rating = data.rating,
                IsClan = false,
                Archipelago = _mapWorldManager.GetNameByServerId(data.serverId),
                Avatar = _spriteManager.GetSprite(data.icon),
                Medal = GetMedalByPosition(data.position),
                IsOpened = false,
                IsSelected = false,
                Gems = rewardsMap.ContainsKey(data.position) ? rewardsMap[data.position] : 0
            };				

            if (data.clanInfo != null)
            {
                model.Name = string.Format("[{0}] {1}", data.clanInfo.name, data.name);
            }
            else
            {
                model.Name = data.name;
            }
            return model;
        }
        
        private LeagueRatingItemModel ConvertLeagueRatingItem(global::Net.Summary.TopClanSummary data, System.Collections.Generic.Dictionary<int, int> rewardsMap)
        {
            return new LeagueRatingItemModel()
            {
                Id= data.id,
                Position = data.position,
                Rating = data.rating,
                IsClan = true,
                Archipelago = _mapWorldManager.GetNameByServerId(data.serverId),
                Gerb = _gerbManager.GetGerb(data.icon),
                Name = data.name,
                Flag = _spriteManager.GetAsyncSprite(_regionRecordMap.GetIconByKey(data.region)),
                Medal = GetMedalByPosition(data.position),
                IsOpened = false,
                IsSelected = false,
                Gems = rewardsMap.ContainsKey(data.position) ? rewardsMap[data.position] : 0
            };
        }

        /// <summary>
        /// A response whose key differs from _ratingsModel.Key belongs to another league or an
        /// earlier request and is ignored. A null array leaves the current list as it is.
        /// </summary>
        private void TopManagerOnTopClansUpdate(global::Net.Summary.TopClanSummary[] topClanSummaries, string key)
        {
            if (!_ratingsModel.Key.Equals(key))
            {
                return;
            }
            if (topClanSummaries != null)
            {
                // The reward map is requested for the 1-based league number, so LeagueIndex 0 asks
                // for league 1.
                var rewardsMap = _competitionManager.GetRatingRewards(_competitionModel.Info.Id, _ratingsModel.LeagueIndex + 1);
                AddTopItems(System.Array.ConvertAll(topClanSummaries, temp => ConvertLeagueRatingItem(temp, rewardsMap)), true);
            }
        }

        private void TopManagerOnTopPlayerUpdate(global::Net.Summary.TopUserSummary[] topUserSummaries, string key)
        {
            if (!_ratingsModel.Key.Equals(key))
            {
                return;
            }
            if (topUserSummaries != null)
            {
                var rewardsMap = _competitionManager.GetRatingRewards(_competitionModel.Info.Id, _ratingsModel.LeagueIndex + 1);
                AddTopItems(System.Array.ConvertAll(topUserSummaries, temp => ConvertLeagueRatingItem(temp, rewardsMap)), false);
            }
        }

        /// <summary>
        /// Replaces the whole rating list, sorts it by position and, when the shown league is the
        /// player's own, fills the player's rank and points from their row.
        /// </summary>
        private void AddTopItems(LeagueRatingItemModel[] items, bool isClan)
        {
            _ratingsModel.Ratings.Clear();
            _ratingsModel.Ratings.AddRange(items);
            _ratingsModel.Ratings.SortBy(temp => temp.Position);
            
            var targetId = isClan ? _playerInfo.ClanId : _playerInfo.UserId;
            // The row is only picked while the ratings tab shows the player's own league; in other
            // leagues the rank and points labels stay as OnLeaguesTabChangedEvent left them.
            var selectedModel = _ratingsModel.Ratings.FirstOrDefault(temp => temp.Id.Equals(targetId) && _ratingsModel.LeagueIndex == _infoModel.LeagueIndex);
            if (selectedModel != null)
            {
                // A rank above 999 is shown as "999+", and a rating of 0 shows "-" in place of a
                // rank.
                _ratingsModel.RatingNumberName = selectedModel.Position > 999 ? "999+" : selectedModel.Position.ToString();
                if (selectedModel.Rating == 0)
                {
                    _ratingsModel.RatingNumberName = "-";
                }
                _ratingsModel.PointsName = TextsUtilites.GetNumberText(selectedModel.Rating);
            }
            
            if (!_playerInfo.HasClan && _competitionModel.Info.Type == CompetitionType.Clan)
            {
                _ratingsModel.WarningText = _localizationManager.Get("event_no_clan");    
            }
            else
            {
                // Not started or a non-empty list selects the "event_is_not_started" key; a
                // started event with an empty list selects "event_league_no_players".
                _ratingsModel.WarningText = _ratingsModel.Ratings.Count > 0 || !_ratingsModel.HasStarted ? "event_is_not_started" : "event_league_no_players";
            }
            
            // WarningText from either branch is passed through the localization manager here
            // before the view is notified.
            _ratingsModel.WarningText = _localizationManager.Get(_ratingsModel.WarningText);
            _ratingsModel.SetChanged();
        }

        /// <summary>
        /// Any tab after the first resets the ratings tab to the player's own league and reassigns
        /// the model to the view.
        /// </summary>
        private void TargetOnTabChangedEvent(int index)
        {
            if (index > 0)
            {
                OnLeaguesTabChangedEvent(_infoModel.LeagueIndex);
                Target.RatingsTab.Model = _ratingsModel;
            }
        }

        /// <summary>
        /// Switches the ratings tab to a league: it resets the labels, clears the key so that late
        /// responses for the old league are dropped, then either requests the new league's top or
        /// applies an empty list when the event is still waiting.
        /// </summary>
        private void OnLeaguesTabChangedEvent(int leagueIndex)
        {
            if (_ratingsModel.LeagueIndex == leagueIndex)
            {
                return;
            }
            _ratingsModel.RatingNumberName = "-";
            _ratingsModel.PointsName = "-";
            _ratingsModel.Key = string.Empty;
            if (leagueIndex != _infoModel.LeagueIndex)
            {
                // Other leagues show no rank at all, since the player is only ranked in their own
                // league.
                _ratingsModel.RatingNumberName = string.Empty;
            }
            _ratingsModel.LeagueIndex = leagueIndex;
            _ratingsModel.LeagueName = GetLeagueName(leagueIndex);
            if (_competitionModel.Status != CompetitionStatus.Waiting)
            {
                var targetType = _competitionModel.Info.Type == CompetitionType.Clan ? TopPlayersType.Clans : TopPlayersType.Players;
                // The key is stored before the request, so the update handlers can match the
                // response to this league.
                _ratingsModel.Key = TopManager.GetKey(targetType, TopType.Competition, _competitionModel.Info.ObjectId, leagueIndex + 1);
                _topManager.UpdateCompetitionsTop(targetType, _competitionModel.Info.ObjectId, leagueIndex + 1);
            }
            else
            {
                AddTopItems(new LeagueRatingItemModel[0], _competitionModel.Info.Type == CompetitionType.Clan);
            }
            _ratingsModel.SetChanged();
        }

        private void OnGotoClanClick()
        {
            _actionManager.AddAction(new ActionOpenClanWindow(ClanCreateTabId.SEARCH));
        }
        
        /// <summary>
        /// Only clan competitions open the clan members' points window; in other events the click
        /// does nothing.
        /// </summary>
        private void OnInfoClick()
        {
            if (_competitionModel.Info.Type != CompetitionType.Clan)
            {
                return;
            }
            _windowManager.Open(true, WindowId.POINTS_CLAN_MEMBER_INFO, new PointsClanMemberWindowData(_competitionModel.Info.ObjectId, _competitionModel.Info.Id, _playerInfo.ClanId));
        }

        private void OnUserInfoClick(int id, bool isClan)
        {
            if (isClan)
            {
                _actionManager.AddAction(new ActionOpenClanInfoWindow(id));
                return;
            }
            _actionManager.AddAction(new ActionOpenPlayerInfo(id));
        }
    }
}
