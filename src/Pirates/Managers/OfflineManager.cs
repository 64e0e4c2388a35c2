using System;
using System.Linq;
using System.Collections.Generic;
using MVC.Initializations;
using Injection;
using Utilities;
using Utilities.ExtensionsMethods;
using Common.Data;
using Map;
using Pirates.Records;
using Pirates.UI;
using Pirates.UI.Models;
using Pirates.Types;
using Pirates.Managers.Data;
using Locations;
using Locations.Logics;
using Records.Initialization;
using Types;

namespace Pirates.Managers
{
    /// <summary>
    /// Instances are built by the injection framework, so the [Inject] fields are only usable after
    /// injection has run, not inside the constructor.
    /// </summary>
    public sealed class OfflineManager : IInitialize
    {
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ThingsManager _thingsManager;
        [Inject] private global::Records.ItemsMap _itemsMap;
        /// <summary>
        /// Shared counter for every generated id, name suffix and server id. Each builder takes one
        /// or more values from it, so ids are unique within one instance for as long as the int
        /// does not wrap.
        /// </summary>
        private int _id;
        /// <summary>
        /// Cache of built results. Keys are strings such as "GetAllMarches" or "GetIslands " plus
        /// the type and level range. Values are stored as object and cast back by GetData, so a key
        /// must always map to one result type.
        /// </summary>
        private readonly Dictionary<string, object> _dataCacheMap;

        [Inject] private Locations.LocationModel _locationModel;
        [Inject] private Records.BuffRecordMap _buffRecordMap;
        [Inject] private MapUserManager _mapUserManager;
        [Inject] private PlayerInfo _playerInfo;

        public OfflineManager()
        {
            _dataCacheMap = new Dictionary<string, object>();
        }

        public override void Dispose()
        {

        }


        /// <summary>
        /// Reads and casts a cached entry. A missing key throws KeyNotFoundException and a wrong T
        /// throws InvalidCastException, so every caller first makes sure the key exists and uses
        /// the same T it stored.
        /// </summary>
        private T GetData<T>(string key)
        {
            return (T) _dataCacheMap[key];
        }

        /// <summary>
        /// Picks one of two icon names at random. Used by events and event rewards when no buff
        /// icon applies.
        /// </summary>
        private string GetRandomIcon()
        {
            return MathUtil.RandomBool ? "icon_research_attack" : "icon_research_craft";
        }

        #region CaptainsChest

        /// <summary>
        /// The cache key uses only respawn, so the remainingTime from the first call with a given
        /// respawn sets the chest's end time. Later calls with the same respawn return that first
        /// chest unchanged, whatever remainingTime they pass.
        /// </summary>
        public CaptainsChestData GetChestData(int respawn, int remainingTime)
        {
            var keyCache = "GetChestData " + respawn;

            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                // The chest holds a single random entry from the player's items, wrapped in a
                // one-element array.
                var item = _thingsManager.UserItems.GetRandom();
                ItemLevelCount[] items = {item};
                _dataCacheMap.Add(keyCache, new CaptainsChestData(respawn, TimeManager.unscaledTime + remainingTime, items));
            }

            return GetData<CaptainsChestData>(keyCache);
        }

        #endregion

        #region AllianceInvasion

        /// <summary>
        /// Builds nine assaults covering each status, with the player as initiator or not and with
        /// enough troops or not, then caches the list. Callers get the cached list itself, so
        /// changes they make persist for later calls.
        /// </summary>
        public List<AssaultClanData> GetAllAssaults()
        {
            const string keyCache = "GetAssaults";

            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var assaults = new List<AssaultClanData>();
                assaults.Add(CreateAssault(AssaultStatus.GatheringForces, true, true));
                assaults.Add(CreateAssault(AssaultStatus.GatheringForces, true, false));
                assaults.Add(CreateAssault(AssaultStatus.GoesToTarget, true, true));
                assaults.Add(CreateAssault(AssaultStatus.InBattle, true, true));
                assaults.Add(CreateAssault(AssaultStatus.GatheringForces, false, true));
                assaults.Add(CreateAssault(AssaultStatus.GatheringForces, false, false));
                // For the sixth assault (not initiator, not enough troops) the first participant,
                // which otherwise carries the player's own id, gets a random user id instead, so
                // this case differs from the seventh.
                assaults[assaults.Count - 1].Participants[0].Sender.UserId = MathUtil.Random(0, 1000);
                assaults.Add(CreateAssault(AssaultStatus.GatheringForces, false, false));
                assaults.Add(CreateAssault(AssaultStatus.GoesToTarget, false, true));
                assaults.Add(CreateAssault(AssaultStatus.InBattle, false, true));

                for (int i=0, max = assaults.Count; i< max; i++)
                {
                    // Spreads creation times one second apart, oldest first. With nine assaults,
                    // index 0 gets now − 9 and index 8 gets now − 1, which overwrites the time
                    // CreateAssault set.
                    assaults[i].CreatedTime = TimeManager.unscaledTime - assaults.Count + i;
                }

                _dataCacheMap.Add(keyCache, assaults);
            }

            return GetData<List<AssaultClanData>>(keyCache);
        }

        /// <summary>
        /// Fills one assault from the player's own identity and then changes fields according to
        /// the flags. TotalParticipants is drawn from MathUtil.Random(4, 5) against a fixed
        /// MaxParticipants of 5.
        /// </summary>
        private AssaultClanData CreateAssault(AssaultStatus status, bool isInitiator, bool isEnoughTroops)
        {
            var assault = new AssaultClanData();
            assault.Id = _id++;
            assault.CreatedTime = TimeManager.unscaledTime;
            assault.DurationTime = MathUtil.Random(30, 60);
            assault.Sender = CreateParticipantPlayer();
            // When the player is not the initiator, the sender's id and name are replaced so the
            // assault looks like another player's.
            if(isInitiator == false)
            {
                assault.Sender.UserId = MathUtil.Random(1, 1000);
                assault.Sender.Name = "Test player";
            }
            assault.DefendingPlayer = CreateAssaultPlayer();
            assault.Participants = CreateParticipants();
            // Starts at 1, so participant 0 keeps the player's own id and name while every later
            // participant gets a random id and a test name.
            for(int i = 1; i < assault.Participants.Length; i++)
            {
                assault.Participants[i].Sender.UserId = MathUtil.Random(0, 1000);
                assault.Participants[i].Sender.Name = "Test player2";
            }
            assault.TotalParticipants = MathUtil.Random(4, 5);
            assault.MaxParticipants = 5;

            if (isEnoughTroops)
            {
                assault.TotalCountTroops = MathUtil.Random(1500, 2000);
            }
            else
            {
                // The not-enough-troops case uses Int32.MaxValue as the troop total, a figure no
                // drawn troop count can match.
                assault.TotalCountTroops = Int32.MaxValue;
            }
            
            assault.Status = status;
            return assault;
        }

        private AssaultParticipantData[] CreateParticipants()
        {
            return new AssaultParticipantData[] {CreateParticipant(), CreateParticipant()};
        }

        private AssaultParticipantData CreateParticipant()
        {
            var participant = new AssaultParticipantData();
            participant.CreatedTime = TimeManager.unscaledTime;
            participant.DurationTime = MathUtil.Random(30, 60);
            participant.Sender = CreateParticipantPlayer();

            return participant;
        }

        /// <summary>
        /// Every call reads the current PlayerInfo and makes new troop and hero data, so no two
        /// participants share arrays.
        /// </summary>
        private MapCampaignPlayerData CreateParticipantPlayer()
        {
            return new MapCampaignPlayerData
            {
                UserId = _playerInfo.UserId,
                Name = _playerInfo.UserName,
                Avatar = _playerInfo.UserAvatar,
                Troops = CreateTroopsData(),
                Hero = CreateMarchHero()
            };
        }

        private AssaultPlayer CreateAssaultPlayer()
        {
            var assaultPlayer = new AssaultPlayer();
            assaultPlayer.Id = _playerInfo.UserId;
            assaultPlayer.Avatar = _playerInfo.UserAvatar;
            assaultPlayer.Name = _playerInfo.UserName;

            return assaultPlayer;
        }

        #endregion

        #region March

        /// <summary>
        /// Ten plain marches followed by ten assault marches. Both halves use detail levels 0, 2,
        /// …, 18 from the step of 2 in the loop.
        /// </summary>
        public List<EnemyMarchData> GetAllEnemyMarches()
        {
            const string keyCache = "GetAllEnemyMarches";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var marches = new List<EnemyMarchData>();
                for (int i = 0; i < 20; i += 2)
                {
                    marches.Add(CreateEnemyMarchData(i, false));
                }

                for (int i = 0; i < 20; i += 2)
                {
                    marches.Add(CreateEnemyMarchData(i, true));
                }

                _dataCacheMap.Add(keyCache, marches);
            }

            return GetData<List<EnemyMarchData>>(keyCache);
        }

        private EnemyMarchData CreateEnemyMarchData(int accessLevel, bool isAssault)
        {
            int id = _id++;
            var senderName = "Test sender";
            var createdTime = TimeManager.unscaledTime;
            // Duration grows with the detail level. For accessLevel 4 it is drawn from
            // MathUtil.Random(40, 49), and assault marches add 1000 to that, so at every level
            // they last longer than plain marches.
            var duration = MathUtil.Random(accessLevel*10, accessLevel*10 + 9);
            if (isAssault)
            {
                duration += 1000;
            }
            var avatar = "unit_icon_01";
            var avatarEnemy = "shooter_01_small";
            var coordinates = CreateCoordinates();
            var bonuses = CreateBonuses();
            var heroBonuses = CreateBonuses();
            var resources = CreateTroopsData();
            var enemyMarchersData = CreateEnemyMarchersData(isAssault);
            var sender = new MapCampaignPlayerData {Avatar = avatar, Hero = CreateMarchHero(), Name = senderName, Troops = resources, UserId = _playerProfile.PlayerInfo.UserId};
            return new EnemyMarchData() {CreatedTime = createdTime, Sender = sender, Id = id, AvatarEnemy = avatarEnemy, Coordinates = coordinates, DurationTime = duration, DetalizationLevel = accessLevel, Marchers = enemyMarchersData, Bonuses = bonuses, HeroBonuses = heroBonuses};
        }

        /// <summary>
        /// Non-assault marches get null rather than an empty array, so readers of Marchers must
        /// handle null. Assault marches get four marchers, because the loop runs with i = 1 to 4.
        /// </summary>
        private EnemyMarcherData[] CreateEnemyMarchersData(bool isAssault)
        {
            if (!isAssault)
            {
                return null;
            }

            var marches = new List<EnemyMarcherData>();
            for (int i = 1; i < 5; i++)
            {
                marches.Add(CreateEnemyMarcherData());
            }

            return marches.ToArray();
        }

        private EnemyMarcherData CreateEnemyMarcherData()
        {
            int id = _id++;
            var senderName = "Test sender";
            var createdTime = TimeManager.unscaledTime;
            var avatar = "unit_icon_01";
            var avatarEnemy = "shooter_01_small";
            var coordinates = CreateCoordinates();
            var bonuses = CreateBonuses();
            var heroBonuses = CreateBonuses();
            var resources = CreateTroopsData();
            var sender = new MapCampaignPlayerData {Avatar = avatar, Hero = CreateMarchHero(), Name = senderName, Troops = resources, UserId = _playerProfile.PlayerInfo.UserId};
            return new EnemyMarcherData() {CreatedTime = createdTime, Sender = sender, Id = id, AvatarEnemy = avatarEnemy, Coordinates = coordinates, Bonuses = bonuses, HeroBonuses = heroBonuses};
        }

        /// <summary>
        /// Returns null about half the time, otherwise five random buffs. Both Bonuses and
        /// HeroBonuses can therefore be null independently of each other.
        /// </summary>
        private BuffRecord[] CreateBonuses()
        {
            if (MathUtil.RandomBool)
            {
                return null;
            }

            var bonuses = new List<BuffRecord>();
            for (int i = 0; i < 5; i++)
            {
                bonuses.Add(CreateBonus());
            }

            return bonuses.ToArray();
        }

        /// <summary>
        /// Picks a random BuffType by name, a value from MathUtil.Random(0, 100), and at random
        /// either percent or flat value.
        /// </summary>
        private BuffRecord CreateBonus()
        {
            return new BuffRecord {value = MathUtil.Random(0, 100), name = EnumUtils.GetValues<BuffType>().GetRandom().ToString(), valueType = MathUtil.RandomBool ? BuffMathType.PERCENT : BuffMathType.VALUE};
        }

        #endregion

        #region Events

        /// <summary>
        /// Five random events plus one that starts ten seconds in the future. The future one has
        /// only StartTime changed here, while the others keep whatever StartTime EventItemData
        /// defaults to.
        /// </summary>
        public List<EventItemData> GetAllEvents()
        {
            const string keyCache = "GetAllEvents";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var events = new List<EventItemData>();
                for (int i = 0; i < 5; i++)
                {
                    events.Add(CreateEvent());
                }

                var eventItemData = CreateEvent();
                eventItemData.StartTime = TimeManager.unscaledTime + 10;
                events.Add(eventItemData);

                _dataCacheMap.Add(keyCache, events);
            }

            // Unlike the other getters, this one returns a new list copied from the cached one.
            // Callers may add or remove entries without changing the cache, but the event objects
            // inside are still shared.
            return new List<EventItemData>(GetData<List<EventItemData>>(keyCache));
        }

        /// <summary>
        /// Three competitions each in Active, Waiting and Completed state, in that order, cached
        /// and returned as the same list every time.
        /// </summary>
        public List<CompetitionItemData> GetAllCompetitions()
        {
            const string keyCache = "GetAllCompetitions";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var competitions = new List<CompetitionItemData>();
                for (int i = 0; i < 3; i++)
                {
                    competitions.Add(CreateCompetitionEvent(CompetitionStatus.Active));
                }
                for (int i = 0; i < 3; i++)
                {
                    competitions.Add(CreateCompetitionEvent(CompetitionStatus.Waiting));
                }
                for (int i = 0; i < 3; i++)
                {
                    competitions.Add(CreateCompetitionEvent(CompetitionStatus.Completed));
                }

                _dataCacheMap.Add(keyCache, competitions);
            }

            return GetData<List<CompetitionItemData>>(keyCache);
        }

        /// <summary>
        /// Cached per competition id, so each id keeps its own random points, index, tasks and
        /// rewards across calls.
        /// </summary>
        public LeagueInfoData GetUserLeagueInfo(int competitionId)
        {
            var keyCache = "GetUserLeagueInfo" + competitionId;
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var infoData = new LeagueInfoData();
                infoData.Points = MathUtil.Random(0, 12000);
                infoData.Achivements = new [] { 3000, 6000, 10000 };
                infoData.Index = MathUtil.Random(0, 5);

                // The object is cached before its Tasks and Rewards are filled. Because the cache
                // holds the same reference, the cached entry still ends up with three tasks and
                // three rewards.
                _dataCacheMap.Add(keyCache, infoData);
                for (int i = 0; i < 3; i++)
                {
                    infoData.Tasks.Add(CreateEventTask());
                }

                for (int i = 0; i < 3; i++)
                {
                    infoData.Rewards.Add(CreateEventRewardContainer());
                }
            }
            return GetData<LeagueInfoData>(keyCache);
        }

        /// <summary>
        /// One reward tier with random points and five reward items. Each item takes a new _id for
        /// its name.
        /// </summary>
        private RewardInfoContainerEventItemData CreateEventRewardContainer()
        {
            var reward = new RewardInfoContainerEventItemData();
            reward.Points = MathUtil.Random(1, 300);
            for (var i = 0; i < 5; i++)
            {
                reward.Items.Add(CreateEventReward());
            }

            return reward;
        }

        private RewardInfoEventItemData CreateEventReward()
        {
            return new RewardInfoEventItemData
            {
                Icon = GetRandomIcon(),
                Name = "Reward " + _id++,
                Count = MathUtil.Random(4, 10),
                Value = MathUtil.Random(1, 10),
            };
        }

        private TaskInfoEventItemData CreateEventTask()
        {
            return new TaskInfoEventItemData
            {
                Name = "Task " + _id++,
                Value = MathUtil.Random(1, 200),
            };
        }

        /// <summary>
        /// About half of events carry a random buff from _buffRecordMap and use that buff's icon.
        /// The rest get a monsters description key and a random icon. Either way the event ends 530
        /// to 560 seconds from now, as drawn by MathUtil.Random.
        /// </summary>
        private EventItemData CreateEvent()
        {
            var eventItemData = new EventItemData();
            if (MathUtil.RandomBool)
            {
                eventItemData.Buff = _buffRecordMap.GetBuff(MathUtil.Random(1, 139));
                eventItemData.Description = "Test buff description";
                eventItemData.Icon = eventItemData.Buff.icon;
            }
            else
            {
                eventItemData.Description = "events_monsters_descr";
                eventItemData.Icon = GetRandomIcon();
            }

            eventItemData.EndTime = TimeManager.unscaledTime + MathUtil.Random(530, 560);
            return eventItemData;
        }

        /// <summary>
        /// Builds a competition record with a random icon and type, then sets its start time
        /// relative to now according to the requested status.
        /// </summary>
        private CompetitionItemData CreateCompetitionEvent(CompetitionStatus status)
        {
            var competition = new CompetitionRecord();
            competition.icon = MathUtil.RandomBool ? "icon_research_craft" : "icon_research_defence";
            competition.description = "Test name";
            competition.type = MathUtil.RandomBool ? CompetitionType.Private : CompetitionType.Clan;
                
            // Arguments are evaluated left to right, so the first gets the old _id and the second
            // the incremented value. With _id at 7 the call passes 7 and 8 and leaves _id at 8.
            var competitionItemData = new CompetitionItemData(_id++, _id, competition);
            competitionItemData.Duration = MathUtil.Random(60000, 120000);
            var now = TimeManager.unscaledTime;
            // Waiting starts one duration in the future, Active starts now, and anything else
            // (Completed) started one duration ago. With now 100 and Duration 90000, the start
            // times are 90100, 100 and −89900.
            if (status == CompetitionStatus.Waiting)
            {
                competitionItemData.StartTime = now + competitionItemData.Duration;
            }
            else if (status == CompetitionStatus.Active)
            {
                competitionItemData.StartTime = now;
            }
            else
            {
                competitionItemData.StartTime = now - competitionItemData.Duration;
            }
            
            return competitionItemData;
        }

        #endregion

        #region Reinforcements

        /// <summary>
        /// Five random troop entries, built once and returned as the same array afterwards.
        /// </summary>
        public TroopsData[] GetTroopsOnBase()
        {
            const string keyCache = "GetTroopsOnBase";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var reinforcements = CreateTroopsData();
                _dataCacheMap.Add(keyCache, reinforcements);
            }

            return GetData<TroopsData[]>(keyCache);
        }

        /// <summary>
        /// Five reinforcements, each with its own id, coordinates and troops, and a random
        /// under-attack flag.
        /// </summary>
        public List<ReinforcementData> GetAllReinforcements()
        {
            const string keyCache = "GetAllReinforcements";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var reinforcements = new List<ReinforcementData>();
                reinforcements.Add(CreateReinforcementData());
                reinforcements.Add(CreateReinforcementData());
                reinforcements.Add(CreateReinforcementData());
                reinforcements.Add(CreateReinforcementData());
                reinforcements.Add(CreateReinforcementData());

                _dataCacheMap.Add(keyCache, reinforcements);
            }

            return GetData<List<ReinforcementData>>(keyCache);
        }

        /// <summary>
        /// The sender uses the player's own user id under a fixed test name and avatar.
        /// </summary>
        private ReinforcementData CreateReinforcementData()
        {
            int id = _id++;
            var senderName = "Test sender";
            var createdTime = TimeManager.unscaledTime;
            var avatar = "unit_icon_01";
            var avatarEnemy = "shooter_01_small";
            var coordinates = CreateCoordinates();
            var troopsData = CreateTroopsData();

            var marchCampaignData = new MapCampaignPlayerData {Avatar = avatar, Hero = CreateMarchHero(), Name = senderName, Troops = troopsData, UserId = _playerProfile.PlayerInfo.UserId};

            return new ReinforcementData {Sender = marchCampaignData, Coordinates = coordinates, Id = id, CreatedTime = createdTime, BaseIsUnderAttack = MathUtil.RandomBool};
        }

        #endregion

        /// <summary>
        /// Looks up a cached MarchData by id, building the march cache first if needed, and returns
        /// null when no march has that id. Each call returns a new MapMarch.
        /// </summary>
        public MapMarch GetMarch(int id)
        {
            var data = GetAllMarches().FirstOrDefault(temp => temp.Id.Equals(id));
            if (data == null)
            {
                return null;
            }

            var march = new MapMarch();

            var now = TimeManager.time;
            // endTime is creation plus duration. The passedTime variable actually holds the time
            // left until endTime. With CreatedTime 100, DurationTime 30 and now 110: endTime 130,
            // passedTime 20, and the second argument endTime − passedTime works out to now, 110.
            var endTime = (float)(data.CreatedTime + data.DurationTime);
            var passedTime = endTime - now;

            march.SetTime(passedTime, endTime - passedTime);

            return march;
        }

        /// <summary>
        /// Two marches for every MarchType except None, one outbound and one returned (IsReturned
        /// true), in enum order.
        /// </summary>
        public List<MarchData> GetAllMarches()
        {
            const string keyCache = "GetAllMarches";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var marches = new List<MarchData>();

                // Skipping None keeps a meaningless type out of the list. Every other enum value,
                // including ones added later, gets marches here automatically.
                foreach (var type in EnumUtils.GetValues<MarchType>())
                {
                    if (type == MarchType.None)
                    {
                        continue;
                    }

                    marches.Add(CreateMarchData(type, false));
                    marches.Add(CreateMarchData(type, true));
                }

                _dataCacheMap.Add(keyCache, marches);
            }

            return GetData<List<MarchData>>(keyCache);
        }

        /// <summary>
        /// Six garrisons, each randomly either a resource garrison or a location garrison, so the
        /// mix changes between instances but not between calls.
        /// </summary>
        public List<MapCampaignData> GetAllGarrisons()
        {
            const string keyCache = "GetAllGarrisons";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var garrisons = new List<MapCampaignData>();
                garrisons.Add(CreateGarrisonData());
                garrisons.Add(CreateGarrisonData());
                garrisons.Add(CreateGarrisonData());
                garrisons.Add(CreateGarrisonData());
                garrisons.Add(CreateGarrisonData());
                garrisons.Add(CreateGarrisonData());

                _dataCacheMap.Add(keyCache, garrisons);
            }

            return GetData<List<MapCampaignData>>(keyCache);
        }

        /// <summary>
        /// The sender has no UserId set, unlike marches and reinforcements, so it keeps
        /// MapCampaignPlayerData's default. countUnits is drawn up front but only the location
        /// branch uses it.
        /// </summary>
        private MapCampaignData CreateGarrisonData()
        {
            int id = _id++;
            var countUnits = MathUtil.Random(0, 10);
            var senderName = "Test sender";
            var createdTime = TimeManager.unscaledTime;
            var avatar = "unit_icon_01";

            var marchCampaignData = new MapCampaignPlayerData {Avatar = avatar, Hero = CreateMarchHero(), Name = senderName, Troops = CreateTroopsData()};
            // A resource garrison carries a duration and resource count but no coordinates. A
            // location garrison carries coordinates, a unit count and an under-attack flag but no
            // duration.
            if (MathUtil.RandomBool)
            {
                var durationTime = (double) MathUtil.Random(5, 60);
                var countResources = MathUtil.Random(10, 100);

                return new ResourcesGarrisonData() {Sender = marchCampaignData, CreatedTime = createdTime, CountResources = countResources, DurationTime = durationTime, Id = id};
            }
            else
            {
                var coordinates = CreateCoordinates();
                return new LocationGarrisonData {Id = id, Sender = marchCampaignData, Coordinates = coordinates, CreatedTime = createdTime, CountUnits = countUnits, BaseIsUnderAttack = MathUtil.RandomBool,};
            }
        }

        /// <summary>
        /// Four reinforcement marches, built once and then returned as the same array.
        /// </summary>
        public ReinforcementMarchData[] GetReinforcementMarchData()
        {
            const string keyCache = "GetReinforcementMarchData";
            if (!_dataCacheMap.ContainsKey(keyCache))
            {
                var marches = new ReinforcementMarchData[] {CreateReinforcementMarchData(), CreateReinforcementMarchData(), CreateReinforcementMarchData(), CreateReinforcementMarchData()};
                _dataCacheMap.Add(keyCache, marches);
            }

            return GetData<ReinforcementMarchData[]>(keyCache);
        }

        private ReinforcementMarchData CreateReinforcementMarchData()
        {
            // Converts the current local DateTime ticks into seconds counted from DateTime's zero
            // point. This is a different clock from the TimeManager values that other builders
            // use.
            var sendTime = new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
            var senderName = "Test player";
            var resourses = CreateTroopsData();

            return new ReinforcementMarchData(sendTime, senderName, resourses);
        }

        /// <summary>
        /// The id is taken before the increment and the name after it, so the name number is one
        /// higher: with _id at 3, the id is 3 and the name "unit_4".
        /// </summary>
        private TroopsData CreateTroopData()
        {
            var id = _id++;
            var icon = "unit_icon_01";
            var name = "unit_" + _id;
            var n = MathUtil.Random(0, 2000000);

            return new TroopsData(id, icon, name, 1, n);
        }

        /// <summary>
        /// Five troop entries per call. Every sender, march and garrison calls this, so each
        /// consumes five ids.
        /// </summary>
        private TroopsData[] CreateTroopsData()
        {
            return new TroopsData[] {CreateTroopData(), CreateTroopData(), CreateTroopData(), CreateTroopData(), CreateTroopData()};
        }

        private TroopsData[] CreateResourcesData()
        {
            return new TroopsData[] {CreateResourceData(), CreateResourceData(), CreateResourceData(), CreateResourceData()};
        }
        /// <summary>
        /// Unlike CreateTroopData, the name here uses the same number as the id, and the amount
        /// comes from the smaller range MathUtil.Random(0, 10).
        /// </summary>
        private TroopsData CreateResourceData()
        {
            var id = _id++;
            var icon = "icon_big_resource_food";
            var name = "food_" + id;
            var n = MathUtil.Random(0, 10);

            return new TroopsData(id, icon, name, 0, n);
        }

        /// <summary>
        /// Builds one march of the given type with random duration, coordinates, five troops and
        /// four resources, tagged with the current map server id from _mapUserManager.
        /// </summary>
        private MarchData CreateMarchData(MarchType type, bool isReturned)
        {
            int id = _id++;
            var senderName = "Test sender";
            var createdTime = TimeManager.unscaledTime;
            var duration = (double)MathUtil.Random(5, 60);
            var avatar = "unit_icon_01";
            var avatarEnemy = "shooter_01_small";
            var coordinates = CreateCoordinates();
            var troopsData = CreateTroopsData();
            var resources = CreateResourcesData();

            var marchCampaignData = new MapCampaignPlayerData {Avatar = _playerInfo.UserAvatar, Hero = CreateMarchHero(), Name = senderName, Troops = troopsData, UserId = _playerProfile.PlayerInfo.UserId};

            // Deposit marches get a fixed enemy user id. Every other type names the player as the
            // enemy.
            var enemyUserId = type == MarchType.Deposit ? 50 : _playerInfo.UserId;
            return new MarchData { CreatedTime = createdTime, Sender = marchCampaignData, Id = id, Type = type, EnemyUserId = enemyUserId, AvatarEnemy = avatarEnemy, Coordinates = coordinates, DurationTime = duration, Resources = resources, IsReturned = isReturned, ServerId = _mapUserManager.ServerId };
        }

        private Point CreateCoordinates()
        {
            return new Point(MathUtil.Random(0, 10), MathUtil.Random(0, 10));
        }

        private MapCampaignHeroData CreateMarchHero()
        {
            return new MapCampaignHeroData("hero_icon", "hero", MathUtil.Random(1, 9));
        }

        /// <summary>
        /// Cached per island type and level range, so each combination always returns the same ten
        /// entries. Levels are drawn with MathUtil.Random(minLevel, maxLevel).
        /// </summary>
        public MapNavigatorData[] GetIslands(MapIslandType islandType, int minLevel, int maxLevel)
        {
            var keyCache = "GetIslands " + islandType + " " + minLevel + " " + maxLevel;
            if(_dataCacheMap.ContainsKey(keyCache))
            {
                return (MapNavigatorData[])_dataCacheMap[keyCache];
            }

            var mapIslands = new List<MapNavigatorData>();
            if (islandType == MapIslandType.Player)
            {
                for (int i = 0; i < 10; i++)
                {
                    mapIslands.Add(CreateMapUserNavigatorData(islandType, MathUtil.Random(minLevel, maxLevel)));
                }
            }
            else if (islandType == MapIslandType.Monster || islandType == MapIslandType.Monster_Base)
            {
                for (int i = 0; i < 10; i++)
                {
                    mapIslands.Add(CreateMapNpcNavigatorData(islandType, MathUtil.Random(minLevel, maxLevel)));
                }
            }
            else // Resource
            {
                for (int i = 0; i < 10; i++)
                {
                    mapIslands.Add(CreateMapDepositNavigatorData(islandType, MathUtil.Random(minLevel, maxLevel)));
                }
            }

            _dataCacheMap.Add(keyCache, mapIslands.ToArray());

            return (MapNavigatorData[])_dataCacheMap[keyCache];
        }

        /// <summary>
        /// Takes two ids per user, one for id and one for serverId. The navigator gets its
        /// coordinates from the MapCell built around the user, plus a fixed name.
        /// </summary>
        private MapNavigatorData CreateMapUserNavigatorData(MapIslandType islandType, int level)
        {
            var user = new MapUser { id = _id++, baseName = "BaseName", clanInfo = CreateClanInfo(), commandCenterLevel = level, level = level, name = "TestName", icon = "unit_icon_01", serverId = _id++, coords = CreateCoordinates()};
            var mapCell = new MapCell(user);

            return new MapUserNavigatorData {Coords = mapCell.Coords, Name = "shop_academy" };
        }

        /// <summary>
        /// Cached per user id and coordinates. About half the time the result is an empty array,
        /// and since that array is cached too, an empty coordinate stays empty.
        /// </summary>
        public MapMarch[] GetMarchesOnCoord(int userId, Point coords)
        {
            var cacheKey = "GetMarchesOnCoord_" + userId + " " + coords.x + "_" + coords.y;
            if (!_dataCacheMap.ContainsKey(cacheKey))
            {
                var marches = new List<MapMarch>();

                if (MathUtil.RandomBool)
                {
                    marches.Add(CreateMapUserNavigatorMarch(MarchType.Resources, MarchStatus.Hike));
                    marches.Add(CreateMapUserNavigatorMarch(MarchType.Resources, MarchStatus.GoBack));
                    marches.Add(CreateMapUserNavigatorMarch(MarchType.Fight, MarchStatus.Standing));
                    marches.Add(CreateMapUserNavigatorMarch(MarchType.Deposit, MarchStatus.Standing));
                }

                _dataCacheMap.Add(cacheKey, marches.ToArray());
            }

            return (MapMarch[])_dataCacheMap[cacheKey];
        }

        /// <summary>
        /// Each navigator march starts with zero passed time and 40 to 100 remaining, as drawn, and
        /// targets the player as a user object.
        /// </summary>
        private MapMarch CreateMapUserNavigatorMarch(MarchType type, MarchStatus status)
        {
            var nav = new MapMarchFullInfo { marchId = _id++, type = type, status = status, passedTime = 0, remainingTime = MathUtil.Random(40, 100), objectInfo = new MapMarchObjectInfo { type = MapMarchObjectType.User, id = _playerInfo.UserId } };
            // Only deposit marches carry resources: a single ItemCount with item id 0 and a drawn
            // amount.
            if (type == MarchType.Deposit)
            {
                nav.resources = new [] { new ItemCount(0, MathUtil.Random(100, 500)) };
            }

            var mapMarch = new MapMarch();
            mapMarch.Set(nav, true, false);

            return mapMarch;
        }

        private MapNavigatorData CreateMapDepositNavigatorData(MapIslandType islandType, int level)
        {
            var deposit = new MapDeposit();
            deposit.id = _id++;
            deposit.serverId = _id++;
            deposit.coords = CreateCoordinates();
            deposit.level = level;
            if (MathUtil.RandomBool)
            {
                deposit.owner = null;
            }
            else
            {
                deposit.owner = new DepositOwner();
                deposit.owner.id = _id++;
                deposit.owner.icon = "shooter_01_small";
                deposit.owner.name = "Test owner";
                deposit.owner.clanInfo = CreateClanInfo();
            }

            // Maps each island type to a resource id. Non-resource types map to −1, and a type
            // missing from this table throws KeyNotFoundException on the lookup below.
            var islandTypes = new Dictionary<MapIslandType, int>();
            islandTypes.Add(MapIslandType.Food, 2);
            islandTypes.Add(MapIslandType.Gem, 1);
            islandTypes.Add(MapIslandType.Gold, 6);
            islandTypes.Add(MapIslandType.Iron, 4);
            islandTypes.Add(MapIslandType.Monster, -1);
            islandTypes.Add(MapIslandType.Monster_Base, -1);
            islandTypes.Add(MapIslandType.Player, -1);
            islandTypes.Add(MapIslandType.Stone, 5);
            islandTypes.Add(MapIslandType.Wood, 3);

            var resourcesNavigator = new MapDepositNavigatorData();
            // Owner is the player about half the time, otherwise −1.
            resourcesNavigator.OwnerId = MathUtil.RandomBool ? _playerInfo.UserId : -1;
            resourcesNavigator.ResourceId = islandTypes[islandType];

            return resourcesNavigator;
        }

        private MapNavigatorData CreateMapNpcNavigatorData(MapIslandType islandType, int level)
        {
            var npc = new MapNpc
            {
                id = _id++,
                serverId = _id++,
                coords = CreateCoordinates(),
                level = level,
                hp = MathUtil.Random(0, 200),
            };

            var navigatorData = new MapNpcNavigatorData();

            return navigatorData;
        }

        /// <summary>
        /// Returns null about half the time, so map users and deposit owners may lack clan info.
        /// Otherwise the clan info carries only the player's clan id.
        /// </summary>
        private ClanInfo CreateClanInfo()
        {
            if(MathUtil.RandomBool)
                return null;

            return new ClanInfo {id = _playerProfile.PlayerInfo.ClanId };
        }

        #region Military

        /// <summary>
        /// Not cached: each call returns new military troop statistics, with three bonuses per
        /// bonus list and three units per unit list.
        /// </summary>
        public MilitaryTroopsStatisticData CreateMilitaryTroopsData()
        {
            MilitaryTroopsStatisticData data = new MilitaryTroopsStatisticData();
            data.DamageAllTroopsBonuses.AddRange(GenerateBonuses());
            data.DefenceAllTroopsBonuses.AddRange(GenerateBonuses());
            data.HpAllTroopsBonuses.AddRange(GenerateBonuses());
            data.SpySpeedBonuses.AddRange(GenerateBonuses());
            data.UnitDamages.AddRange(GenerateMilitaryUnits());
            data.UnitDefences.AddRange(GenerateMilitaryUnits());
            data.UnitHps.AddRange(GenerateMilitaryUnits());

            return data;
        }

        private System.Collections.Generic.IEnumerable<MilitaryUnitStatistic> GenerateMilitaryUnits()
        {
            return new List<MilitaryUnitStatistic>() { GenerateMilitaryUnit(), GenerateMilitaryUnit(), GenerateMilitaryUnit()};
        }

        private MilitaryUnitStatistic GenerateMilitaryUnit()
        {
            // The unit type is picked at random from all UnitType values, so duplicates within one
            // list are possible.
            MilitaryUnitStatistic data = new MilitaryUnitStatistic(EnumUtils.GetValues<UnitType>().GetRandom());
            data.Bonuses.AddRange(GenerateBonuses());

            return data;
        }

        /// <summary>
        /// Not cached. It fills capacities for four building kinds, seven bonus lists, two
        /// unit-cost entries, three healer buildings and two troop entries.
        /// </summary>
        public MilitaryGeneralInfoStatisticData CreateMilitaryGeneralInfoData()
        {
            var data = new MilitaryGeneralInfoStatisticData();
            data.BuildingsCapacity.AddRange(GenerateMilitaryBuildingCapacities());
            data.CarryingCapacityBonuses.AddRange(GenerateBonuses());
            data.GemsCollectionBonuses.AddRange(GenerateBonuses());
            data.HealSpeedBonuses.AddRange(GenerateBonuses());
            data.MarchMaxQuantityBonuses.AddRange(GenerateBonuses());
            data.MarchSpeedBonuses.AddRange(GenerateBonuses());
            data.RecourcesCollectionBonuses.AddRange(GenerateBonuses());
            data.TrainingSpeedBonuses.AddRange(GenerateBonuses());
            data.TrainingUnitsCosts.AddRange(GenerateMilitaryGeneralInfoUnits());
            data.Healers.AddRange(GenerateBuildings());
            data.Troops.AddRange(GenerateMilitaryGeneralInfoUnits());

            return data;
        }

        private System.Collections.Generic.IEnumerable<MilitaryGeneralInfoUnitStatistic> GenerateMilitaryGeneralInfoUnits()
        {
            return new List<MilitaryGeneralInfoUnitStatistic>() { GenerateMilitaryGeneralInfoUnit(), GenerateMilitaryGeneralInfoUnit()};
        }

        private MilitaryGeneralInfoUnitStatistic GenerateMilitaryGeneralInfoUnit()
        {
            return new MilitaryGeneralInfoUnitStatistic() { Name = GenerateName, Value = RandomValue };
        }

        private System.Collections.Generic.IEnumerable<BuildingStatistic> GenerateBuildings()
        {
            return new List<BuildingStatistic>() { GenerateBuilding(), GenerateBuilding(), GenerateBuilding()};
        }

        private BuildingStatistic GenerateBuilding()
        {
            return new BuildingStatistic() { Capacity = RandomValue, Level = RandomValue, Name = GenerateName };
        }

        private System.Collections.Generic.IEnumerable<BuildingCapacityStatistic> GenerateMilitaryBuildingCapacities()
        {
            // One capacity entry for each of the four listed building kinds, each with three
            // buildings and three bonuses.
            return new List<BuildingCapacityStatistic>() { GenerateMilitaryBuildingCapacity(BuildingCapacityType.Tavern), GenerateMilitaryBuildingCapacity(BuildingCapacityType.Marquee), GenerateMilitaryBuildingCapacity(BuildingCapacityType.Guild), GenerateMilitaryBuildingCapacity(BuildingCapacityType.Mast)};
        }

        private BuildingCapacityStatistic GenerateMilitaryBuildingCapacity(BuildingCapacityType type)
        {
            BuildingCapacityStatistic data = new BuildingCapacityStatistic(type);
            data.Buildings.AddRange(GenerateMilitaryBuildings());
            data.Bonuses.AddRange(GenerateBonuses());

            return data;
        }

        private System.Collections.Generic.IEnumerable<MilitaryBuildingStatistic> GenerateMilitaryBuildings()
        {
            return new List<MilitaryBuildingStatistic>() { GenerateMilitaryBuilding(), GenerateMilitaryBuilding(), GenerateMilitaryBuilding()};
        }

        private MilitaryBuildingStatistic GenerateMilitaryBuilding()
        {
            return new MilitaryBuildingStatistic() { Capacity = RandomValue, Name = GenerateName };
        }

        #endregion

        #region Economic

        /// <summary>
        /// Only the market section is filled, with a random capacity, tax and caravan speed bonus.
        /// </summary>
        public EconomicCaravanStatisticData CreateEconomicCaravansData()
        {
            EconomicCaravanStatisticData data = new EconomicCaravanStatisticData();
            data.Market = new EconomicCaravanStatisticData.MarketStatistics();
            data.Market.Capacity = RandomValue;
            data.Market.CaravansSpeedBonus = RandomBonusValue;
            data.Market.Tax = RandomValue;

            return data;
        }

        public EconomicGeneralInfoStatisticData CreateEconomicGeneralInfoData()
        {
            var data = new EconomicGeneralInfoStatisticData();
            data.ConstructionSpeedBonuses.AddRange(GenerateBonuses());
            data.CraftSpeedBonuses.AddRange(GenerateBonuses());
            data.ResearchesSpeedBonuses.AddRange(GenerateBonuses());
            data.EnabledOracle = MathUtil.RandomBool;
            data.EnabledSecondBuilder = MathUtil.RandomBool;

            return data;
        }

        /// <summary>
        /// The id arrives as object and is unboxed to int, so anything other than a boxed int
        /// throws InvalidCastException. The name is the resource's key name in lower case.
        /// </summary>
        public EconomicResourceStatisticData CreateEconomicResourceData(object id)
        {
            var resourceId = (int)id;
            // Food gets the food subtype, which is later given unit consumption entries. Every
            // other id gets the base type built with that id.
            EconomicResourceStatisticData data = resourceId == ResourceId.FOOD ? new FoodResourceStatisticData() : new EconomicResourceStatisticData(resourceId);
            data.Name = ResourceId.GetKeyName(resourceId).ToLower();
            data.Available = RandomValue;
            data.IncreaseProductionBonuses.AddRange(GenerateBonuses());
            data.ProductionBuildings.Add(GenerateEconomicBuilding());
            data.ProductionBuildings.Add(GenerateEconomicBuilding());
            data.ProductionBuildings.Add(GenerateEconomicBuilding());
            data.VaultBuilding = GenerateEconomicBuilding();

            // The type test succeeds only for the food subtype built above, so only food data gets
            // three unit statistics.
            var statistic = data as FoodResourceStatisticData;
            if(statistic != null)
            {
                statistic.Units.AddRange(GenerateUnits());
            }

            return data;
        }

        private IEnumerable<UnitStatistic> GenerateUnits()
        {
            return new List<UnitStatistic>() {GenerateUnit(), GenerateUnit(), GenerateUnit()};
        }

        private UnitStatistic GenerateUnit()
        {
            return new UnitStatistic() { Name = EnumUtils.GetValues<UnitType>().GetRandom().ToString(), Consumption = RandomValue, Quantity = RandomValue };
        }

        /// <summary>
        /// One short entry for each of five resources, in food, wood, ore, stone, gold order.
        /// </summary>
        public EconomicStatisticData CreateEconomicData()
        {
            var data = new EconomicStatisticData();
            data.Resources.Add(GenerateResource(UIText.FOOD, ResourceId.FOOD));
            data.Resources.Add(GenerateResource(UIText.WOOD, ResourceId.WOOD));
            data.Resources.Add(GenerateResource(UIText.ORE, ResourceId.ORE));
            data.Resources.Add(GenerateResource(UIText.STONE, ResourceId.STONE));
            data.Resources.Add(GenerateResource(UIText.GOLD, ResourceId.GOLD));

            return data;
        }

        private ShortResourceStatisticData GenerateResource(string name, int resourceId)
        {
            // Food's value is multiplied by MathUtil.RandomSign, so it can come out negative,
            // while the other resources always take RandomValue as drawn.
            return new ShortResourceStatisticData
            {
                ResourceId = resourceId, 
                Name = name,
                Value = resourceId == ResourceId.FOOD ? MathUtil.RandomSign * RandomValue : RandomValue
            };
        }

        private EconomicBuildingStatistic GenerateEconomicBuilding()
        {
            return new EconomicBuildingStatistic() { Name = GenerateName, Capacity = RandomValue, Production = RandomValue, Level = RandomValue };
        }

        #endregion

        /// <summary>
        /// Three random bonuses. Shared by every statistics builder that fills a bonus list.
        /// </summary>
        private List<BonusStatistic> GenerateBonuses()
        {
            return new List<BonusStatistic>() { GenerateBonus(), GenerateBonus(), GenerateBonus() };
        }

        private BonusStatistic GenerateBonus()
        {
            return new BonusStatistic() { Name = GenerateName, Type = EnumUtils.GetValues<BonusType>().GetRandom(), Value = RandomBonusValue };
        }

        /// <summary>
        /// Only the troop total is set. Other fields keep the defaults of MilitaryStatisticData.
        /// </summary>
        public MilitaryStatisticData CreateMilitaryData()
        {
            var data = new MilitaryStatisticData();
            data.TroopsTotal = RandomValue;

            return data;
        }

        /// <summary>
        /// Not cached. It fills seven bonus lists, energy and inventory figures, and a level block
        /// that is chosen at random.
        /// </summary>
        public HeroStatisticData CreateHeroData()
        {
            var data = new HeroStatisticData();
            data.CriticalHitBonuses.AddRange(GenerateBonuses());
            data.DamageBonuses.AddRange(GenerateBonuses());
            data.EnergyConsumptionBonuses.AddRange(GenerateBonuses());
            data.EnergyRecoveryBonuses.AddRange(GenerateBonuses());
            data.MonsterEasingBonuses.AddRange(GenerateBonuses());
            data.SerialAttackQuantityBonuses.AddRange(GenerateBonuses());
            data.SpeedBonuses.AddRange(GenerateBonuses());
            data.Energy = new HeroEnergyStatistic();
            data.Energy.Bonuses.AddRange(GenerateBonuses());
            data.Energy.QuantityByDefault = RandomValue;
            data.Inventory = new HeroInventoryStatistic();
            data.Inventory.ItemsQuantity = RandomValue;
            data.Inventory.ItemsSlotByDefaultQuantity = RandomValue;
            data.Inventory.ItemsSlotAdditionalQuantity = RandomValue;
            data.Inventory.MaterialsQuantity = RandomValue;
            data.Inventory.RunesQuantity = RandomValue;
            // The first branch is a hero below the cap, with NextLevel one above Level. NextExp
            // adds a second, separate RandomValue draw to Exp rather than reusing the first.
            if (MathUtil.RandomBool)
            {
                data.Level = MathUtil.Random(0, 48);
                data.NextLevel = data.Level + 1;
                data.Exp = RandomValue;
                data.NextExp = data.Exp + RandomValue;
            }
            else
            {
                // The second branch is a hero at level 50 with NextLevel null, so readers of
                // NextLevel must handle the no-next-level case.
                data.Level = 50;
                data.NextLevel = null;
                data.Exp = RandomValue;
                data.NextExp = data.Exp + RandomValue;
            }

            return data;
        }

        /// <summary>
        /// Four power figures, each from its own RandomValue draw.
        /// </summary>
        public PowerStatisticData CreatePowerData()
        {
            var data = new PowerStatisticData();
            data.Buildings = RandomValue;
            data.Hero = RandomValue;
            data.Researches = RandomValue;
            data.Troops = RandomValue;

            return data;
        }

        /// <summary>
        /// Each read draws a new number, so two reads in one expression, as in Exp + RandomValue,
        /// give independent values.
        /// </summary>
        private int RandomValue { get { return MathUtil.Random(0, 2000); } }

        /// <summary>
        /// A float drawn by MathUtil.Random(0f, 54f), used for bonus values and the caravan speed
        /// bonus.
        /// </summary>
        private float RandomBonusValue { get { return MathUtil.Random(0f, 54f); } }

        /// <summary>
        /// Each read asks RandomName for a name, so every entry that uses it can get a different
        /// name.
        /// </summary>
        private string GenerateName { get { return global::Utilities.RandomName.GenerateName; } }
    }
}
