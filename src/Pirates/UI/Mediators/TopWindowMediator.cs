/*
 * Drives the leaderboard window: it turns player, clan and own-rating summaries from TopManager
 * into view models and passes user clicks to the action queue. Mediate creates the window model
 * once and attaches the view's click events. Each ShowStart clears the manager's cache and the
 * model's transient state, subscribes to the manager's update events and requests the general
 * player and clan tops; HideStart detaches those events. Each update converts raw summaries to
 * models, resolving sprites, coats of arms and archipelago names, and moves the viewer's own entry
 * out of the list when it ranks too low to appear there.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Utilities;
using Net.Summary;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Records.Initialization;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class TopWindowMediator : LocalizedWindowMediator<TopWindowView>
    {
        public const string kFirstPlaceMedal = "medal_gold";
        public const string kSecondPlaceMedal = "medal_silver";
        public const string kThirdPlaceMedal = "medal_bronze";
        /// <summary>
        /// Positions above this value are shown in a separate row instead of inside the list;
        /// position 100 itself still stays in the list.
        /// </summary>
        private const int kMinPlayerPositionInList = 100;

        [Inject] private TopManager _topManager;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private GerbManager _gerbManager;
        [Inject] private PlayerInfo _playerInfo;
        [Inject] protected global::Managers.ActionManager _actionManager;
        [Inject] private DesignationsRecordMap _designations;
        [Inject] private Map.MapWorldManager _mapWorldManager;
        [Inject] private INotificationManager _notificationManager;
        [Inject] private RegionRecordMap _regionRecordMap;

        /// <summary>
        /// Read from the clan_max_members designation on each show; it stays 0 if the value fails
        /// to parse, and every clan model built afterwards carries it.
        /// </summary>
        private int _maxMembersInClan;
        private TopWindowModel _model;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _model = new TopWindowModel();

            Target.ON_CLANINFO_CLICKED += OnClanInfoClicked;
            Target.ON_PLAYERINFO_CLICKED += OnPlayerInfoClicked;
            Target.ON_PLAYER_DESCRIPTION_CLICKED += OnPlayerDescriptionClicked;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.ON_CLANINFO_CLICKED -= OnClanInfoClicked;
            Target.ON_PLAYERINFO_CLICKED -= OnPlayerInfoClicked;
            Target.ON_PLAYER_DESCRIPTION_CLICKED -= OnPlayerDescriptionClicked;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _topManager.ClearCache();
            _model.TopClansModel.ClanSearchName = string.Empty;
            _model.MyRatingModel.Ratings.Clear();

            // Read before the top requests below, because CreateTopClanSummary copies this value
            // into every clan model.
            int.TryParse(_designations.GetDesignationById("clan_max_members").value, out _maxMembersInClan);

            // Handlers are attached before the requests, so a reply delivered during
            // UpdateGeneralTop still reaches this mediator; HideStart removes them again.
            _topManager.OnTopClansUpdate += OnTopClansUpdate;
            _topManager.OnTopPlayerUpdate += OnTopPlayerUpdate;
            _topManager.OnTopMyPlayerUpdate += OnTopMyPlayerUpdate;

            _topManager.UpdateGeneralTop(TopPlayersType.Players, TopGeneralFilterType.All);
            _topManager.UpdateGeneralTop(TopPlayersType.Clans, TopGeneralFilterType.All);

            _model.MyRatingModel.SetChanged();
            _model.TopClansModel.SetChanged();
            _model.TopPlayersModel.SetChanged();

            Target.Model = _model;
        }

        public override void HideStart()
        {
            base.HideStart();

            _topManager.OnTopClansUpdate -= OnTopClansUpdate;
            _topManager.OnTopPlayerUpdate -= OnTopPlayerUpdate;
            _topManager.OnTopMyPlayerUpdate -= OnTopMyPlayerUpdate;
        }

        private void OnTopMyPlayerUpdate(TopMyUserSummary[] topMyUserSummaries, string key)
        {
            // The summaries are stored under the given key, but GetRatings reads only the
            // general-players key, so the loop below sees new data only when key is that one.
            _model.MyRatingModel.PutItems(key, topMyUserSummaries);

            var index = 0;
            // Each existing rating row looks up the summary whose ratingType matches its
            // RatingType; rows without a match keep their old Number and Value.
            foreach (var rating in _model.MyRatingModel.Ratings)
            {
                var summary = _model.MyRatingModel.GetRatings().FirstOrDefault(
                    temp => temp.ratingType == (int)rating.RatingType);
                if (summary == null) { index++; continue; }

                // index is advanced for skipped rows too, so each summary is written into the row
                // it matched.
                _model.MyRatingModel.Ratings[index].Number = summary.number;
                _model.MyRatingModel.Ratings[index].Value = summary.value;
                _model.MyRatingModel.Ratings[index].SetChanged();
                index++;
            }
            _model.MyRatingModel.SetChanged();
        }

        #region TOP: Players From cities

        private void OnTopPlayerUpdate(TopUserSummary[] players, string key)
        {
            var id = _playerInfo.UserId;

            var temp = new List<TopUserSummary>(players);
            // The raw array is copied into a List because FilterTopItems removes the viewer's
            // entry from it in place.
            var models = temp.ConvertAll(player => CreateTopUserSummary(player, id));
            TopUserSummaryModel current;
            _model.TopPlayersModel.PutItems(key, FilterTopItems(models, id, out current));
            _model.TopPlayersModel.CurrentPlayer = current;
            _model.TopPlayersModel.SetChanged();
        }

        private TopUserSummaryModel CreateTopUserSummary(TopUserSummary temp, int id)
        {
            // Players without a clan get an empty clan name, clan id -1 and no coat of arms;
            // otherwise the name reads as the localized word for clan, a colon and the clan name.
            var clanName = temp.clanInfo == null ? string.Empty : string.Format("{0}: {1}",
                _localizationManager.Get(UIText.Clan), temp.clanInfo.name);

            var clanId = temp.clanInfo == null ? -1 : temp.clanInfo.id;
            var gerbModel = temp.clanInfo != null ? _gerbManager.GetGerb(temp.clanInfo.icon) : null;

            var map = new Dictionary<int, string>
            {
                {1, kFirstPlaceMedal},
                {2, kSecondPlaceMedal},
                {3, kThirdPlaceMedal}
            };

            // Only positions 1, 2 and 3 get a gold, silver or bronze medal sprite; any other
            // position, such as 4, gets null.
            var medal = map.ContainsKey(temp.position) ? _spriteManager.GetSprite(map[temp.position]) : null;

            // The row is flagged as the viewer's own when the summary id equals the logged-in user
            // id.
            var model = new TopUserSummaryModel(temp, clanId, clanName, temp.id.Equals(id),
                _spriteManager.GetSprite(temp.icon), _mapWorldManager.GetNameByServerId(temp.serverId),
                gerbModel, medal);
            return model;
        }

        #endregion      // TOP: Players From cities

        #region TOP: Clans
        private void OnTopClansUpdate(TopClanSummary[] clans, string key)
        {
            // Clan rows are matched against the viewer's clan id, not the user id.
            var id = _playerInfo.ClanId;

            var temp = new List<TopClanSummary>(clans);
            var models = temp.ConvertAll(clan => CreateTopClanSummary(clan, id));
            TopClanSummaryModel current;
            _model.TopClansModel.PutItems(key, FilterTopItems(models, id, out current));
            _model.TopClansModel.CurrentClan = current;
            _model.TopClansModel.SetChanged();
        }

        private TopClanSummaryModel CreateTopClanSummary(TopClanSummary temp, int id)
        {
            var map = new Dictionary<int, string>
            {
                {1, kFirstPlaceMedal},
                {2, kSecondPlaceMedal},
                {3, kThirdPlaceMedal}
            };
            var medal = map.ContainsKey(temp.position) ? _spriteManager.GetSprite(map[temp.position]) : null;

            // Besides the medal, clan rows get a region flag loaded asynchronously from the region
            // record's icon key.
            var model = new TopClanSummaryModel(temp, temp.id.Equals(id), _maxMembersInClan,
                _gerbManager.GetGerb(temp.icon), _mapWorldManager.GetNameByServerId(temp.serverId), medal,
                _spriteManager.GetAsyncSprite(_regionRecordMap.GetIconByKey(temp.region)));
            return model;
        }

        #endregion    // TOP: Clans

        private List<T> FilterTopItems<T>(List<T> models, int id, out T current) where T : ITopModel
        {
            // Finds the first model whose id matches. Example: a viewer at position 150 is removed
            // from the list and returned as current for a separate row; at position 5 the entry
            // stays in the list and current is reset to default, so no separate row appears. When
            // no model matches, current is also default.
            current = models.FirstOrDefault(temp => temp.GetId().Equals(id));
            if (IsNeedToShowCurrenItemSeparate(current))
            {
                models.Remove(current);
            }
            else
            {
                current = default(T);
            }
            return models;
        }

        private bool IsNeedToShowCurrenItemSeparate(ITopModel item)
        {
            // A missing item never counts as separate.
            return item != null && item.GetPosition() > kMinPlayerPositionInList;
        }

        private void OnClanInfoClicked(TopClanSummaryModel model)
        {
            // Queues opening the clan info window for the clicked clan, passing a PathWindow that
            // names TOP_WINDOW.
            _actionManager.AddAction(new ActionBase[]
            {
                new Pirates.Managers.Actions.ActionOpenClanInfoWindow(model.id,
                    new PathWindow(WindowId.TOP_WINDOW, null)),
            });
        }

        private void OnPlayerInfoClicked(TopUserSummaryModel model)
        {
            // Clicking a player's info and clicking their description both open the same player
            // menu.
            OnPlayerDescriptionClicked(model);
        }

        private void OnPlayerDescriptionClicked(TopUserSummaryModel model)
        {
            // Players without a clan pass a null clan name to the player menu action.
            var clanName = model.info.clanInfo != null ? model.info.clanInfo.name : null;
            _actionManager.AddAction(new ActionBase[]
            {
                new Pirates.Managers.Actions.ActionOpenPlayerMenu(model.userId, model.name, model.info.icon,
                    model.info.serverId, model.info.coords, model.clanId, clanName, model.info.status),
            });
        }

    }
}
