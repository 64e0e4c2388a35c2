/*
 * Caches leaderboard summaries under a key made from players type, top type and two parameters.
 * Each cached entry expires five minutes after it is stored. UpdateTop raises the matching event
 * with cached data while the entry is fresh. Otherwise it raises the event with an empty array
 * under the same key and sends a server request. Parse stores a summary with a new expiry and
 * raises the players or clans event. ClearCache expires every entry but keeps the stored data.
 */
using System;
using System.Collections.Generic;
using Injection;
using Net;
using Net.Summary;

namespace Pirates.Managers
{
    public class TopCacheData
    {
        /// <summary>
        /// Expiry moment on the same clock as the inherited Time. An entry is fresh only while Time
        /// is below it, and 0 marks it expired.
        /// </summary>
        public double Time;
        public TopSummary Data;
    }

    public class TopManager : global::Managers.Manager
    {
        /// <summary>
        /// Added to Time in Parse to set each entry's expiry.
        /// </summary>
        private const double _timeToUpdate = 5.0*60.0; // 5 minutes

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private Map.MapWorldManager _mapWorldManager;
        
        private readonly Dictionary<string, TopCacheData> _cacheData;

        private readonly OneListener<TopUserSummary[], string> _onTopPlayerUpdate =
            new OneListener<TopUserSummary[], string>();
        /// <summary>
        /// The event accessors forward handlers to the OneListener instances, which do the actual
        /// invoking.
        /// </summary>
        public event Action<TopUserSummary[], string> OnTopPlayerUpdate
        {
            add { _onTopPlayerUpdate.Add(value); }
            remove{ _onTopPlayerUpdate.Remove(value); }
        }

        private readonly OneListener<TopClanSummary[], string> _onTopClansUpdate = new OneListener<TopClanSummary[], string>();
        public event Action<TopClanSummary[], string> OnTopClansUpdate
        {
            add { _onTopClansUpdate.Add(value); }
            remove{ _onTopClansUpdate.Remove(value); }
        }

        private readonly OneListener<TopMyUserSummary[], string> _onTopMyPlayerUpdate = 
            new OneListener<TopMyUserSummary[], string>();
        public event Action<TopMyUserSummary[], string> OnTopMyPlayerUpdate
        {
            add { _onTopMyPlayerUpdate.Add(value); }
            remove{ _onTopMyPlayerUpdate.Remove(value); }
        }

        public TopManager()
        {
            _cacheData = new Dictionary<string, TopCacheData>();
        }

        /// <summary>
        /// Formats the four parts joined by underscores. For example, (Players, General, 2, 0)
        /// gives "Players_General_2_0", so each distinct filter combination has its own cache slot.
        /// </summary>
        public static string GetKey(TopPlayersType playersType, TopType type, int param1, int param2)
        {
            return string.Format("{0}_{1}_{2}_{3}", playersType, type, param1, param2);
        }


        private bool CheckTime(string key)
        {
            // Indexes the dictionary directly, which throws KeyNotFoundException for an unknown
            // key. UpdateTop therefore checks ContainsKey first.
            return Time < _cacheData[key].Time;
        }

        private void CheckOnExistData(string key)
        {
            // Adds an expired, empty placeholder, so Parse can index the key whether or not it was
            // seen before.
            if (!_cacheData.ContainsKey(key))
            {
                _cacheData.Add(key, new TopCacheData
                {
                    Time = 0,
                    Data = null
                });
            }
        }

        public void Parse(TopSummary data)
        {
            var key = GetKey(data.playersType, data.type, data.param1, data.param2);
            CheckOnExistData(key);

            // With Time at 1000, the entry expires at 1300. An older entry under the same key is
            // overwritten.
            _cacheData[key].Time = Time + _timeToUpdate;
            _cacheData[key].Data = data;

            // Player and clan summaries each raise their own event. Any other players type is
            // cached but raises no event.
            switch (data.playersType)
            {
                case TopPlayersType.Players:
                    _onTopPlayerUpdate.Invoke(data.users, key);
                    break;
                case TopPlayersType.Clans:
                    _onTopClansUpdate.Invoke(data.clans, key);
                    break;
            }
        }

        public void ClearCache()
        {
            // Only the expiry is reset; entries and their data stay. Every key therefore counts as
            // stale and triggers a server request on its next UpdateTop.
            foreach (TopCacheData data in _cacheData.Values) {
                data.Time = 0;
            }
        }

        private void UpdateTop(TopPlayersType playersType, TopType type, int param1, int param2)
        {
            string key = GetKey(playersType, type, param1, param2);

            // ContainsKey must come first because CheckTime throws on a missing key. Even a fresh
            // entry is skipped when its Data is still null.
            if (_cacheData.ContainsKey(key) && 
                CheckTime(key) && 
                _cacheData[key].Data != null)
            {
                // Unlike Parse, any players type other than Players is served from the clan list
                // here.
                if (playersType == TopPlayersType.Players)
                    _onTopPlayerUpdate.Invoke(_cacheData[key].Data.users, key);
                else
                    _onTopClansUpdate.Invoke(_cacheData[key].Data.clans, key);
            }
            else
            {
                // On a miss or stale entry, listeners first get an empty array under the key, then
                // the request goes out. The cached entry is not touched until Parse stores a new
                // summary.
                if (playersType == TopPlayersType.Players)
                    _onTopPlayerUpdate.Invoke(new TopUserSummary[0], key);
                else
                    _onTopClansUpdate.Invoke(new TopClanSummary[0], key);

                // Both enums are sent as their integer values.
                _serverRequest.top((int)playersType, (int)type, param1, param2);
            }
        }

        public void UpdateGeneralTop(TopPlayersType playersType, TopGeneralFilterType param1)
        {
            // The second parameter is fixed at 0, so every general-top key ends in "_0".
            UpdateTop(playersType, TopType.General, (int)param1, 0);
        }

        public void UpdateCompetitionsTop(TopPlayersType playersType, int competitionObjectId, int league)
        {
            UpdateTop(playersType, TopType.Competition, competitionObjectId, league);
        }

        public void UpdateClanMembersTop(int competitionObjectId, int clanId)
        {
            // Clan member tops always use the players type, so they arrive through the player
            // event.
            UpdateTop(TopPlayersType.Players, TopType.ClanStatistics, competitionObjectId, clanId);
        }
    }
}
