/*
 * Keeps the client's view of timed bonus events and competitions, turning server data into
 * EventItemData and CompetitionItemData timed on the local TimeManager.unscaledTime clock. Data
 * arrives in two steps. The Parse overloads fill lookup maps keyed by id from static records. The
 * UpdateList overloads then select or convert live entries from server summaries against those
 * maps, so the matching Parse call must come first. Parse for competitions also issues a
 * competitionsGet request to the server. Each UpdateList fires its change event afterwards, and
 * the query methods delegate to an offline manager when one is present.
 */
using Common.Data;
using Injection;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Locations.Logics;
using Managers;
using MVC.Initializations;
using Net;
using Net.Summary;
using Pirates.Net.Competition;
using Pirates.Records;
using Records;
using Records.Initialization;
using Utilities;

namespace Pirates.Managers
{
    /// <summary>
    /// One live competition: the static CompetitionRecord plus this instance's object id, league,
    /// rating, start time and duration, in seconds on the TimeManager.unscaledTime clock. The
    /// display properties read straight from Info, so Info must not be null.
    /// </summary>
    public sealed class CompetitionItemData
    {
	    public readonly int ObjectId;
	    public readonly int Id;
	    public readonly CompetitionRecord Info;
	    public float StartTime;
	    public float Duration;
	    public int League;
	    public int Rating;

	    public CompetitionItemData(int objectId, int id, CompetitionRecord info)
	    {
		    ObjectId = objectId;
		    Id = id;
		    Info = info;
	    }

	    public string Icon
	    {
		    get { return Info.icon; }
	    }

	    public string Image
	    {
		    get { return Info.image; }
	    }

	    public string Name
	    {
		    get { return Info.name; }
	    }

	    public CompetitionType Type
	    {
		    get { return Info.type; }
	    }
    }

    public sealed class CompetitionManager : IInitialize
    {
        private OfflineManager _offlineManager;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private ServerTimeManager _serverTimeManager;

        [Inject]
        private ItemsMap _itemsMap;

        private readonly OneListener _competitionCheckPointUpdate = new OneListener();
        public event Action COMPETITION_CHECK_POINT
        {
            add { _competitionCheckPointUpdate.Add(value); }
            remove { _competitionCheckPointUpdate.Remove(value); }
        }

        private readonly OneListener _eventsChangedListener = new OneListener();
        public event Action EVENTS_CHANGED
        {
            add { _eventsChangedListener.Add(value); }
            remove { _eventsChangedListener.Remove(value); }
        }

        private readonly OneListener _competitonsChangedListener = new OneListener();
        public event Action COMPETITIONS_CHANGED
        {
            add { _competitonsChangedListener.Add(value); }
            remove { _competitonsChangedListener.Remove(value); }
        }

        /// <summary>
        /// Bonus templates keyed by bonus id, built by Parse; _bonuses holds the subset the server
        /// has announced. Both collections hold the same EventItemData objects, so time changes
        /// made in UpdateList also show through the map.
        /// </summary>
        private readonly Dictionary<int, EventItemData> _bonusesMap; 
        private readonly List<EventItemData> _bonuses;

        /// <summary>
        /// Cached end time of the soonest-ending active competition; 0 until first computed.
        /// </summary>
        private float _nearestActiveCompetitionEndTime;

        private readonly Dictionary<int, CompetitionRecord> _competitionsMap; 
        /// <summary>
        /// Rating rewards per competition and league, cached by GetRatingRewards under a combined
        /// long key.
        /// </summary>
        private readonly Dictionary<long, Dictionary<int, int>> _ratingRewardsMap; 
        private readonly List<CompetitionItemData> _competitions; 

        public CompetitionManager()
        {
            _bonusesMap = new Dictionary<int, EventItemData>();
            _bonuses = new List<EventItemData>();
            _competitionsMap = new Dictionary<int, CompetitionRecord>();
            _competitions = new List<CompetitionItemData>();
            _ratingRewardsMap = new Dictionary<long, Dictionary<int, int>>(); 
        }

        public IEnumerable<EventItemData> GetAllEvents()
        {
            if (_offlineManager != null) return _offlineManager.GetAllEvents();
            return _bonuses;
        }

        /// <summary>
        /// Appends to result every bonus whose window contains the current time, both bounds
        /// included, and creates a list when none is passed. A passed list is not cleared first. In
        /// offline mode it returns the offline manager's full list and ignores result.
        /// </summary>
        public List<EventItemData> GetAllActiveEvents(List<EventItemData> result = null)
        {
            if (_offlineManager != null) return _offlineManager.GetAllEvents();
            var time = TimeManager.unscaledTime;
            if (result == null)
            {
                result = new List<EventItemData>();
            }
            for (int i = 0; i < _bonuses.Count; i++)
            {
                var bonus = _bonuses[i];
                if (time >= bonus.StartTime && time <= bonus.EndTime)
                {
                    result.Add(bonus);
                }
            }
            return result;
        }

        public List<CompetitionItemData> GetAllCompetitions()
        {
            if (_offlineManager != null) return _offlineManager.GetAllCompetitions();
            return _competitions;
        }

        /// <summary>
        /// Returns null when no competition has that object id.
        /// </summary>
        public CompetitionItemData GetCompetition(int objectId)
        {
            return GetAllCompetitions().FirstOrDefault(temp => temp.ObjectId.Equals(objectId));
        }

        /// <summary>
        /// Builds league details for the competition with that object id. Rewards holds the rewards
        /// for the player's current league, ordered by checkpoint, and Tasks holds all of the
        /// competition's tasks regardless of league. Achivements holds each reward's points in the
        /// same order as Rewards, so Achivements[i] belongs to Rewards[i].
        /// </summary>
        public LeagueInfoData GetUserLeagueInfo(int competitionObjectId)
        {
            if (_offlineManager != null) return _offlineManager.GetUserLeagueInfo(competitionObjectId);

            var competition = _competitions.FirstOrDefault(temp => temp.ObjectId.Equals(competitionObjectId));
            var info = new LeagueInfoData();
            info.Points = competition.Rating;
            info.Index = competition.League;
            var rewards = competition.Info.rewards.Where(temp => temp.league == competition.League).ToList();
            rewards.SortBy(temp => temp.checkpoint);
            info.Rewards.AddRange(rewards.ConvertAll(temp => ConvertContainerReward(temp)));
            info.Tasks.AddRange(Array.ConvertAll(competition.Info.tasks, temp => ConvertTask(temp)));
            info.Achivements = new int[rewards.Count];
            for (int i = 0; i < rewards.Count; i++)
            {
                info.Achivements[i] = rewards[i].points;
            }
            return info;
        }

        private RewardInfoContainerEventItemData ConvertContainerReward(CompetitionRewardRecord data)
        {
            var info = new RewardInfoContainerEventItemData();
            info.Points = data.points;
            info.Items.AddRange(Array.ConvertAll(data.items, temp => ConvertReward(temp)));
            return info;
        }

        /// <summary>
        /// Name and icon come from the item record that matches both id and level; the count comes
        /// from the reward entry.
        /// </summary>
        private RewardInfoEventItemData ConvertReward(Common.Data.ItemLevelCount data)
        {
            var reward = new RewardInfoEventItemData();
            var itemRecord = _itemsMap.GetItemByIdAndLevel(data.id, data.level);
            reward.Name = itemRecord.name;
            reward.Icon = itemRecord.icon;
            reward.Count = data.count;
            return reward;
        }

        /// <summary>
        /// Maps a task's order to Id, its description to Name and its points to Value.
        /// </summary>
        private TaskInfoEventItemData ConvertTask(CompetitionTaskRecord data)
        {
            return new TaskInfoEventItemData()
            {
                Id = data.order,
                Name = data.description,
                Value = data.points,
            };
        }

        /// <summary>
        /// Returns the seconds left until the soonest-ending competition running now, with its
        /// start and end instants excluded. The cached end time is recomputed only once it has
        /// passed. With competitions ending at 700 and 900 and now at 500, it caches 700 and
        /// returns 200; at 600 it reuses the cache and returns 100. When nothing is active, the
        /// cache becomes 0 and the result is negative.
        /// </summary>
        public float GetNearestActiveCompetitionEndTime()
        {
            var now = TimeManager.unscaledTime;
            if (_nearestActiveCompetitionEndTime < now)
            {
                var activeCompetitions = GetAllCompetitions().Where(temp => now > temp.StartTime && now < temp.StartTime + temp.Duration);
                var nearestActiveCompetition = activeCompetitions.OrderBy(temp => temp.StartTime + temp.Duration).FirstOrDefault(temp => null != temp);
                _nearestActiveCompetitionEndTime = nearestActiveCompetition != null ? nearestActiveCompetition.StartTime + nearestActiveCompetition.Duration : 0;
            }
            return _nearestActiveCompetitionEndTime - now;
        }

        /// <summary>
        /// Packs the competition id and league into one cache key: id 3 and league 2 give (3
        /// &lt;&lt; 8) | 2 = 770. On a miss it builds a map from position to the first item's
        /// count, using that league's rewardsTop entries and skipping entries without items, then
        /// caches it. For an unknown competition id it returns null and caches nothing.
        /// </summary>
        public Dictionary<int, int> GetRatingRewards(int competitionId, int league)
        {
            var key = ((long)competitionId << 8) | league;
            Dictionary<int, int> rewards;
            if (!_ratingRewardsMap.TryGetValue(key, out rewards))
            {
                if (_competitionsMap.ContainsKey(competitionId))
                {
                    rewards = new Dictionary<int, int>();
                    foreach (var reward in _competitionsMap[competitionId].rewardsTop.Where(temp => temp.league == league))
                    {
                        if (reward.items.Length == 0)
                            continue;
                        rewards.Add(reward.position, reward.items[0].count);
                    }
                    _ratingRewardsMap.Add(key, rewards);
                }
            }
            return rewards;
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public CompetitionRecord GetById(int id)
        {
            CompetitionRecord record;
            _competitionsMap.TryGetValue(id, out record);
            return record;
        }

        public override void Dispose()
        {

        }

        /// <summary>
        /// Rebuilds the bonus templates, resolving each buff id through the buff map. Buff is the
        /// first resolved buff, or null when there are none. A repeated bonus id makes
        /// Dictionary.Add throw.
        /// </summary>
        public void Parse(GameBonus[] gameBonuses)
        {
            _bonusesMap.Clear();
            if (gameBonuses != null)
            {
                foreach (var gameBonus in gameBonuses)
                {
                    var item = new EventItemData();
                    item.Buffs = Array.ConvertAll(gameBonus.buffs, temp => _buffRecordMap.GetBuff(temp));
                    item.Buff = item.Buffs.Length > 0 ? item.Buffs[0] : null;
                    item.Icon = gameBonus.image;
                    item.Description = gameBonus.description;
                    item.Name = gameBonus.name;
                    _bonusesMap.Add(gameBonus.id, item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the competition record map before sending the request. ConvertCompetition
        /// indexes this map, so it must be filled before UpdateList(CompetitionsSummary) runs.
        /// </summary>
        public void Parse(CompetitionRecord[] competitions)
        {
            _competitionsMap.Clear();
            if (competitions != null)
            {
                foreach (var data in competitions)
                {
                    _competitionsMap.Add(data.id, data);
                }
            }
            _serverRequest.competitionsGet();
        }

        /// <summary>
        /// Rebuilds the active bonus list, skipping bonus ids that Parse did not load. Times are
        /// offsets from now: with unscaledTime 100, timeToStart 5 and remainingTime 60, the bonus
        /// runs from 105 to 165.
        /// </summary>
        public void UpdateList(GameBonusListSummary data)
        {
            _bonuses.Clear();
            foreach (var bonusSummary in data.bonuses)
            {
                EventItemData item;
                if (_bonusesMap.TryGetValue(bonusSummary.bonusId, out item))
                {
                    item.StartTime = TimeManager.unscaledTime + bonusSummary.timeToStart;
                    item.EndTime = item.StartTime + bonusSummary.remainingTime;
                    _bonuses.Add(item);
                }
            }
			_eventsChangedListener.SafeInvoke();
        }

        /// <summary>
        /// A null summary leaves the list empty and still fires COMPETITIONS_CHANGED.
        /// </summary>
        public void UpdateList(CompetitionsSummary data)
        {
            _competitions.Clear();
            if (data != null)
            {
                _competitions.AddRange(Array.ConvertAll(data.items, temp => ConvertCompetition(temp)));
            }
			_competitonsChangedListener.SafeInvoke();
        }

        /// <summary>
        /// Converts server timestamps by taking each one's difference from the server's own now, so
        /// the server and client clocks never have to agree. The map indexer throws for an id that
        /// Parse did not load. Example: a startTime - now of 0.25 becomes 21600 seconds, so with
        /// unscaledTime 1000 the competition starts at 22600.
        /// </summary>
        private CompetitionItemData ConvertCompetition(CompetitionSummary input)
        {
            var competition = _competitionsMap[input.id];
            var item = new CompetitionItemData(input.objectId, input.id, competition);
            var unscaledTime = TimeManager.unscaledTime;
            var start = unscaledTime + ServerTimeToClient(input.startTime - input.now);
            var end = unscaledTime + ServerTimeToClient(input.endTime - input.now);
            item.Duration = end - start;
            item.League = input.league;
            item.Rating = input.rating;
            item.StartTime = start;
            return item;
        }

        /// <summary>
        /// Scales a difference in days to seconds: 1.0 gives 86400.
        /// </summary>
        private float ServerTimeToClient(double value)
        {
            return (float)(value * 24 * 60 * 60);
        }

        /// <summary>
        /// Fires COMPETITION_CHECK_POINT only when the current checkpoint is greater than the old
        /// one; null data and equal or lower values are ignored.
        /// </summary>
        public void CompetitionCheckpointUpdate(CompetitionCheckpointSummary data)
        {
            if (data == null)
            {
                return;
            }
            if (data.current > data.old)
            {
                _competitionCheckPointUpdate.Invoke();
            }
		}
	}
}
