/*
 * View models for the leaderboard window. TopWindowModel bundles three tab models created once.
 * Each tab keeps fetched results in a dictionary keyed by string, where PutItems replaces any
 * earlier entry for that key and the getters read only the entry under the general key built by
 * TopManager.GetKey. The row models copy fields out of network summaries together with sprites and
 * names the mediator resolves, and expose GetId and GetPosition so the mediator can find and
 * separate the viewer's own row.
 */
using Net.Summary;
using Pirates.Managers;
using System.Collections.Generic;
using Pirates.UI.Windows;
using UnityEngine;

namespace Pirates.UI.Models
{
    /// <summary>
    /// One row of the own-rating tab; rating type, name and icon are fixed at construction, while
    /// Number and Value are filled in later by the mediator when summaries arrive.
    /// </summary>
    public sealed class MyRatingSummaryModel : Core.Observable
    { 
        public readonly TopType RatingType;
        public readonly string Name;
        public readonly AsyncSprite Icon;

        public MyRatingSummaryModel(TopType ratingType, string name, AsyncSprite icon)
        {
            RatingType = ratingType;
            Name = name;
            Icon = icon;
        }

        public int Number { get; internal set; }
        public int Value { get; internal set; }
    }

    /// <summary>
    /// Snapshot of one clan's leaderboard entry; maxMembersCount comes from the caller rather than
    /// the summary, and icon, archipelago, medal and flag are resolved outside and passed in.
    /// </summary>
    public class TopClanSummaryModel : ITopModel
    {
        public readonly int id;
        public readonly int position;
        public readonly int bonus;
        public readonly string name;
        public readonly GerbEntity icon;
        public readonly int ratingChange;
        public readonly int membersCount;
        public readonly int maxMembersCount;
        public readonly int rating;
        public readonly string archipelago;
        public readonly int medals;
        public readonly int place;
        public readonly int wins;
        public readonly bool isSelected;
        public readonly AsyncSprite medal;
        public readonly AsyncSprite flag;

        public TopClanSummaryModel(TopClanSummary summary, bool isSelected, int maxMembersCount, GerbEntity icon, string archipelago, AsyncSprite medal, AsyncSprite flag)
        {
            this.id = summary.id;
            this.position = summary.position;
            this.bonus = summary.bonus;
            this.name = summary.name;
            this.icon = icon;
            this.ratingChange = summary.ratingChange;
            this.membersCount = summary.membersCount;
            this.maxMembersCount = maxMembersCount;
            this.rating = summary.rating;
            this.archipelago = archipelago;
            this.medals = summary.medals;
            this.place = summary.place;
            this.wins = summary.wins;
            this.isSelected = isSelected;
            this.medal = medal;
            this.flag = flag;
        }

        /// <summary>
        /// Returns a distinct key for the viewer's own clan row, so it can be told apart from
        /// ordinary rows.
        /// </summary>
        public string HashKey
        {
            get { return isSelected ? "TopClans - CurrentItem" : "TopClans - Item"; }
        }

        public int GetId()
        {
            return id;
        }

        public int GetPosition()
        {
            return position;
        }
    }

    /// <summary>
    /// Snapshot of one player's leaderboard entry; the original summary is kept in info because the
    /// player menu action reads icon, server id, coords and status from it.
    /// </summary>
    public class TopUserSummaryModel : ITopModel
    {
        public readonly TopUserSummary info;
        public readonly int userId;
        public readonly int position;
        public readonly string name;
        public readonly int level;
        public readonly int ratingChange;
        public readonly int rating;
        public readonly string archipelago;
        public readonly bool isPremium;
        public readonly int clanId;
        public readonly string clanName;
        public readonly GerbEntity gerb;
        public readonly AsyncSprite icon;
        public readonly bool isSelected;

        /// <summary>
        /// Unlike the other fields, the medal can be reassigned inside this assembly after
        /// construction.
        /// </summary>
        public AsyncSprite medal { get; internal set; }

        public TopUserSummaryModel(TopUserSummary summary, int clanId, string clanName, bool isSelected,
            AsyncSprite icon, string archipelago, GerbEntity gerb, AsyncSprite medal)
        {
            this.info = summary;
            this.userId = summary.id;
            this.position = summary.position;
            this.name = summary.name;
            this.level = summary.level;
            this.ratingChange = summary.ratingChange;
            this.rating = summary.rating;
            this.archipelago = archipelago;
            this.isPremium = summary.isPremium;
            this.clanId = clanId;
            this.clanName = clanName;
            this.icon = icon;
            this.isSelected = isSelected;
            this.gerb = gerb;
            this.medal = medal;
        }

        public string HashKey
        {
            get { return isSelected ? "TopPlayers - CurrentItem" : "TopPlayers - Item"; }
        }

        public int GetId()
        {
            return userId;
        }

        public int GetPosition()
        {
            return position;
        }
    }

    public sealed class TopPlayersTabModel : Core.Observable
    {
        /// <summary>
        /// Lists per request key; GetPlayers reads back only the general players key.
        /// </summary>
        private readonly Dictionary<string, List<TopUserSummaryModel>> _itemsMap;

        public TopPlayersTabModel()
        {
            _itemsMap = new Dictionary<string, List<TopUserSummaryModel>>();
        }

        public string PlayersFilterName { get; internal set; }
        public string PlayersSecondaryFilterName { get; internal set; }
        public TopUserSummaryModel CurrentPlayer { get; internal set; }

        public List<TopUserSummaryModel> GetPlayers()
        {
            var key = TopManager.GetKey(TopPlayersType.Players, TopType.General, 1, 0);
            // When nothing is stored under that key, a fresh empty list is returned on each call.
            return _itemsMap.ContainsKey(key) ? _itemsMap[key] : new List<TopUserSummaryModel>();
        }

        public void PutItems(string key, List<TopUserSummaryModel> items)
        {
            // Removing before Add makes PutItems an overwrite; Add alone would throw on a repeated
            // key.
            if (_itemsMap.ContainsKey(key)) { _itemsMap.Remove(key); }
            _itemsMap.Add(key, items);
        }
    }

    public sealed class TopClansTabModel : Core.Observable
    {
        private readonly Dictionary<string, List<TopClanSummaryModel>> _itemsMap;

        public TopClansTabModel()
        {
            _itemsMap = new Dictionary<string, List<TopClanSummaryModel>>();
            // Starts as an empty string rather than null; the mediator also resets it to empty on
            // every show.
            ClanSearchName = string.Empty;
        }

        public TopClanSummaryModel CurrentClan { get; internal set; }
        public string ClanSearchName { get; internal set; }

        public void PutItems(string key, List<TopClanSummaryModel> items)
        {
            if (_itemsMap.ContainsKey(key)) { _itemsMap.Remove(key); }
            _itemsMap.Add(key, items);
        }

        public List<TopClanSummaryModel> GetClans()
        {
            var key = TopManager.GetKey(TopPlayersType.Clans, TopType.General, 1, 0);
            return _itemsMap.ContainsKey(key) ? _itemsMap[key] : new List<TopClanSummaryModel>();
        }
    }

    public sealed class MyRatingTabModel : Core.Observable
    {
        /// <summary>
        /// Holds the raw arrays as received; nothing is converted here.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<TopMyUserSummary>> _itemsMap;
        /// <summary>
        /// Row models that the mediator updates by matching their rating type against the stored
        /// summaries.
        /// </summary>
        public readonly List<MyRatingSummaryModel> Ratings;

        public MyRatingTabModel()
        {
            _itemsMap = new Dictionary<string, IEnumerable<TopMyUserSummary>>();
            Ratings = new List<MyRatingSummaryModel>();
        }

        public string MyPlayerSecondaryFilterName { get; internal set; }

        public void PutItems(string key, TopMyUserSummary[] topMyUserSummaries)
        {
            if (_itemsMap.ContainsKey(key)) { _itemsMap.Remove(key); }
            _itemsMap.Add(key, topMyUserSummaries);
        }

        public IEnumerable<TopMyUserSummary> GetRatings()
        {
            var key = TopManager.GetKey(TopPlayersType.Players, TopType.General, 1, 0);
            // Returns an empty list when the general players key has not been stored yet.
            return _itemsMap.ContainsKey(key) ? _itemsMap[key] : new List<TopMyUserSummary>();
        }
    }


    public sealed class TopWindowModel : Core.Observable
    {
        public readonly TopPlayersTabModel TopPlayersModel;
        public readonly TopClansTabModel TopClansModel;
        public readonly MyRatingTabModel MyRatingModel;

        /// <summary>
        /// The three tab models are created once here and exposed as readonly fields, so the
        /// mediator reuses them across shows and resets their state itself.
        /// </summary>
        public TopWindowModel()
        {
            TopPlayersModel = new TopPlayersTabModel();
            TopClansModel = new TopClansTabModel();
            MyRatingModel = new MyRatingTabModel();
        }
    }

}
