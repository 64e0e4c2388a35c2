/*
 * Buff arithmetic and lookup: BuffValue and BuffValueD sum buff records into a flat amount, a
 * percent of the base and a percent multiplier, then apply them to a base number. Filters
 * (IBuffMatch) decide per record whether it applies and choose between the instant and non-instant
 * record sets through their Instant flag. The building and card matchers keep two cached record
 * lists, rebuilt in full whenever their source raises a change event, and scan them on each query.
 * The game-bonus matcher has no cache and reads the active events' buff arrays on every call.
 * Callers pass a filter to GetBuff for the summed value or to GetBuffs for the matching records
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Map;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;
using Utilities;

// ReSharper disable once CheckNamespace
namespace Pirates.Managers
{
    /// <summary>
    /// Accumulator of buff amounts; default(BuffValue) has every field at zero and leaves any input
    /// unchanged in Calculate.
    /// </summary>
    public struct BuffValue
    {
        public float Value;  // Value acts after Percent
        /// <summary>
        /// Percent units, so 20 means plus 20 percent of the base value only, not of the flat
        /// Value.
        /// </summary>
        public float Percent;
        /// <summary>
        /// Also in percent units, but applied to the total after Value and Percent have been added,
        /// so it scales both.
        /// </summary>
        public float Multiply;

        public static readonly BuffValue Zero = default(BuffValue);

        /// <summary>
        /// Routes record.value into one field chosen by valueType; NONE, or any type not listed,
        /// leaves result untouched. Same-type records sum rather than compound: two PERCENT records
        /// of 10 give Percent 20.
        /// </summary>
        public static void Add(ref BuffValue result, BuffRecord record)
        {
            switch (record.valueType)
            {
                case BuffMathType.NONE:
                    return;
                case BuffMathType.VALUE:
                    result.Value += record.value;
                    break;
                case BuffMathType.PERCENT:
                    result.Percent += record.value;
                    break;
                case BuffMathType.MULT_PERCENT:
                    result.Multiply += record.value;
                    break;
            }
        }

        /// <summary>
        /// Gives the same result as Add on a zero value: one field set from the record, the others
        /// zero.
        /// </summary>
        public static BuffValue From(BuffRecord record)
        {
            var value = new BuffValue();
            switch (record.valueType)
            {
                case BuffMathType.NONE:
                    break;
                case BuffMathType.VALUE:
                    value.Value = record.value;
                    break;
                case BuffMathType.PERCENT:
                    value.Percent = record.value;
                    break;
                case BuffMathType.MULT_PERCENT:
                    value.Multiply = record.value;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Example with Value 10, Percent 20, Multiply 50 and input 100: 100 + 10 + 100 * 20 / 100
        /// = 130, then 130 + 130 * 50 / 100 = 195.
        /// </summary>
        public float Calculate(float value)
        {
            var result = value + Value + value * Percent / 100f;
            result += result * Multiply / 100f;
            return result;
        }

        /// <summary>
        /// Same formula as the float overload, carried out in double precision.
        /// </summary>
        public double Calculate(double value)
        {
            var result = value + Value + value * Percent / 100d;
            result += result * Multiply / 100d;
            return result;
        }

        /// <summary>
        /// Rounding goes through MathHelper.Round on the float result from Calculate.
        /// </summary>
        public int CalculateToInt(float value)
        {
            var result = Calculate(value);
            return Locations.PathSearchers.MathHelper.Round(result);
        }

        /// <summary>
        /// Calculate(1) turns the buff into a speed factor, and the time is divided by it. With
        /// Percent 25 the factor is 1.25, so 100 becomes 80. A flat Value adds straight into the
        /// factor, and the cast to int drops any fraction, so 79.9 becomes 79.
        /// </summary>
        public int CalculateTime(float time)
        {
            var percent = Calculate(1.0f);
            var result = time/percent;
            return (int) result;
        }

        /// <summary>
        /// Prices never fall below 1: with input 1 and Percent -90 the result 0.1 rounds down, and
        /// Math.Max raises it to 1.
        /// </summary>
        public int CalculatePrice(float value)
        {
            var result = Calculate(value);
            return Math.Max(Locations.PathSearchers.MathHelper.Round(result), 1);
        }

        /// <summary>
        /// Sums field by field, so buffs from two sources add their percents and multipliers rather
        /// than compounding them.
        /// </summary>
        public static BuffValue operator +(BuffValue left, BuffValue right)
        {
            var result = new BuffValue
            {
                Percent = left.Percent + right.Percent,
                Value = left.Value + right.Value,
                Multiply = left.Multiply + right.Multiply
            };
            return result;
        }

        /// <summary>
        /// Compares the float fields exactly, with no tolerance.
        /// </summary>
        public static bool operator ==(BuffValue left, BuffValue right)
        {
            return left.Percent == right.Percent
                && left.Value == right.Value
                && left.Multiply == right.Multiply;
        }

        /// <summary>
        /// The field-by-field negation of ==, so exactly one of the two operators is true for any
        /// pair.
        /// </summary>
        public static bool operator !=(BuffValue left, BuffValue right)
        {
            return left.Percent != right.Percent
                || left.Value != right.Value
                || left.Multiply != right.Multiply;
        }
    }

    /// <summary>
    /// Double-precision counterpart of BuffValue. Unlike it, Add and From throw when valueType is
    /// none of the four listed.
    /// </summary>
    public struct BuffValueD
    {
        public double Value;  // Value acts after Percent
        public double Percent;
        public double Multiply;

        /// <summary>
        /// Fills all three fields directly, with Percent and mult in percent units.
        /// </summary>
        public BuffValueD(double value, double percent, double mult)
        {
            Value = value;
            Percent = percent;
            Multiply = mult;
        }

        public static readonly BuffValueD Zero = default(BuffValueD);

        /// <summary>
        /// Sums like BuffValue.Add, but any valueType outside NONE, VALUE, PERCENT and MULT_PERCENT
        /// raises ArgumentOutOfRangeException.
        /// </summary>
        public static void Add(ref BuffValueD result, BuffRecord record)
        {
            switch (record.valueType)
            {
                case BuffMathType.NONE:
                    break;
                case BuffMathType.VALUE:
                    result.Value += record.value;
                    break;
                case BuffMathType.PERCENT:
                    result.Percent += record.value;
                    break;
                case BuffMathType.MULT_PERCENT:
                    result.Multiply += record.value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static BuffValueD From(BuffRecord record)
        {
            BuffValueD value = new BuffValueD();
            switch (record.valueType)
            {
                case BuffMathType.NONE:
                    break;
                case BuffMathType.VALUE:
                    value.Value = record.value;
                    break;
                case BuffMathType.PERCENT:
                    value.Percent = record.value;
                    break;
                case BuffMathType.MULT_PERCENT:
                    value.Multiply = record.value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return value;
        }

        /// <summary>
        /// Same steps as BuffValue.Calculate: input 100 with Value 10, Percent 20 and Multiply 50
        /// gives 195.
        /// </summary>
        public double Calculate(double value)
        {
            var result = value + Value + value * (Percent / 100.0d);
            result += result * (Multiply / 100.0d);
            return result;
        }

        /// <summary>
        /// Repeats the Calculate formula inline rather than calling it, so a change to one must be
        /// copied to the other, then rounds with MathHelper.Round.
        /// </summary>
        public int CalculateToInt(double value)
        {
            var result = value + Value + value * (Percent / 100.0d);
            result += result * (Multiply / 100.0d);
            return Locations.PathSearchers.MathHelper.Round(result);
        }

        public static BuffValueD operator +(BuffValueD left, BuffValueD right)
        {
            BuffValueD result = new BuffValueD
            {
                Percent = left.Percent + right.Percent,
                Value = left.Value + right.Value,
                Multiply = left.Multiply + right.Multiply
            };
            return result;
        }

        /// <summary>
        /// Double.Epsilon is the smallest positive double, so only a difference of exactly zero
        /// passes each check.
        /// </summary>
        public static bool operator ==(BuffValueD left, BuffValueD right)
        {
            return Math.Abs(left.Percent - right.Percent) < Double.Epsilon &&
                Math.Abs(left.Value - right.Value) < Double.Epsilon &&
                Math.Abs(left.Multiply - right.Multiply) < Double.Epsilon;
        }

        public static bool operator !=(BuffValueD left, BuffValueD right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// Wraps a caller-supplied predicate as an IBuffMatch, with a settable Instant flag that picks
    /// which record set a matcher scans.
    /// </summary>
    public class BuffFilter : IBuffMatch
    {
        /// <summary>
        /// Shared filter whose predicate accepts every record; its Instant flag can be set and then
        /// affects every user of this instance.
        /// </summary>
        public static readonly BuffFilter ANY = new BuffFilter(record => true);

        private readonly Func<BuffRecord, bool> _predicate;

        public BuffFilter(Func<BuffRecord, bool> predicate)
        {
            _predicate = predicate;
        }

        public virtual bool Match(BuffRecord record)
        {
            return _predicate(record);
        }

        public bool Instant { get; set; }
    }

    /// <summary>
    /// Predicate filter that can also reject records needing a hero when no hero is available.
    /// </summary>
    public class BuffFilterHero : BuffFilter
    {
        private readonly bool _requiredHero;

        [Inject]
        private MapHeroManager _mapHeroManager;

        public BuffFilterHero(Func<BuffRecord, bool> predicate, bool requiredHero)
            :base(predicate)
        {
            _requiredHero = requiredHero;
        }

        /// <summary>
        /// The hero clause passes when the record does not need a hero, when this filter does not
        /// demand the check, or when both do and HeroAvailable is true. Example: requiredHero true,
        /// record.heroRequired true and no hero available fails, whatever the predicate says.
        /// </summary>
        public override bool Match(BuffRecord record)
        {
            return (_requiredHero && _mapHeroManager.HeroAvailable && record.heroRequired
                || !record.heroRequired || !_requiredHero)
                && base.Match(record);
        }
    }

    /// <summary>
    /// Reusable filter: each Set overload stores its criteria and a mode in _state, and Match
    /// compares only the fields that mode uses. Fields left over from an earlier Set stay stored
    /// but are ignored.
    /// </summary>
    public class BuffParamFilter : IBuffMatch
    {
        [Inject]
        private MapHeroManager _mapHeroManager;

        /// <summary>
        /// Mode number 0 to 4 written by the Set overloads. A filter never given a Set stays at 0
        /// and compares against the default enum values.
        /// </summary>
        private int _state;
        private GameObjectType _actorType;
        private GameActionType _actionType;
        private BuffType _buffType;
        private int _actorId;
        private int _actorParam;
        private bool _includeHero;
        
        public BuffParamFilter()
        {

        }

        /// <summary>
        /// Mode 0 compares the actor type, action type and buff type exactly; returning this lets
        /// the call be chained inline.
        /// </summary>
        public BuffParamFilter Set(GameObjectType actorType, GameActionType actionType, BuffType buffType, bool instant)
        {
            _actionType = actionType;
            _actorType = actorType;
            _buffType = buffType;
            _state = 0;
            Instant = instant;
            return this;
        }

        /// <summary>
        /// Mode 1 adds an actor id, for which a record id of 0 also matches.
        /// </summary>
        public BuffParamFilter Set(GameObjectType actorType, GameActionType actionType, BuffType buffType, int actorId, bool instant)
        {
            _actorType = actorType;
            _actionType = actionType;
            _buffType = buffType;
            _actorId = actorId;
            _state = 1;
            Instant = instant;
            return this;
        }

        /// <summary>
        /// Mode 2 drops the action type and matches the actor id and actor param, each of which
        /// also matches a record value of 0.
        /// </summary>
        public BuffParamFilter Set(GameObjectType actorType, int actorId, int actorParam, BuffType buffType, bool instant)
        {
            _actorType = actorType;
            _actorId = actorId;
            _actorParam = actorParam;
            _buffType = buffType;
            _state = 2;
            Instant = instant;
            return this;
        }

        /// <summary>
        /// Mode 3 combines the action type check with the id and param checks.
        /// </summary>
        public BuffParamFilter Set(GameObjectType actorType, GameActionType actionType, int actorId, int actorParam, BuffType buffType, bool instant)
        {
            _actorType = actorType;
            _actionType = actionType;
            _actorId = actorId;
            _actorParam = actorParam;
            _buffType = buffType;
            _state = 3;
            Instant = instant;
            return this;
        }

        /// <summary>
        /// Mode 4 is mode 1 plus a hero rule: a record needing a hero matches only when includeHero
        /// is true.
        /// </summary>
        public BuffParamFilter Set(bool includeHero, GameObjectType actorType, GameActionType actionType, BuffType buffType, int actorId, bool instant)
        {
            _actorType = actorType;
            _actionType = actionType;
            _buffType = buffType;
            _includeHero = includeHero;
            _actorId = actorId;
            _state = 4;
            Instant = instant;
            return this;
        }

        /// <summary>
        /// A record field of 0 for actorId or actorParam acts as a wildcard. Example in mode 1 with
        /// _actorId 7: records with actorId 7 or 0 pass, and actorId 5 fails. Unknown modes match
        /// nothing.
        /// </summary>
        public bool Match(BuffRecord record)
        {
            switch (_state)
            {
                case 0:
                    return record.actorType == _actorType
                           && record.actionType == _actionType
                           && record.buffType == _buffType;

                case 1:
                    return record.actorType == _actorType
                           && record.actionType == _actionType
                           && record.buffType == _buffType
                           && (record.actorId == _actorId || record.actorId == 0);

                case 2:
                    return record.actorType == _actorType
                           && record.buffType == _buffType
                           && (record.actorId == _actorId || record.actorId == 0)
                           && (record.actorParam == _actorParam || record.actorParam == 0);

                case 3:
                    return record.actorType == _actorType
                           && record.actionType == _actionType
                           && record.buffType == _buffType
                           && (record.actorId == _actorId || record.actorId == 0)
                           && (record.actorParam == _actorParam || record.actorParam == 0);

                case 4:
                    return record.actorType == _actorType
                           && record.actionType == _actionType
                           && record.buffType == _buffType
                           && (record.actorId == _actorId || record.actorId == 0)
                           && (!record.heroRequired || (record.heroRequired && _includeHero));

                default:
                    return false;
            }
        }

        public bool Instant { get; set; }
    }

    /// <summary>
    /// Supplies buffs granted by the buildings in the user's own location, at each building's
    /// current level.
    /// </summary>
    public class BuffBuildingMatcher : BuffMatcher
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        [Inject]
        private MapHeroManager _mapHeroManager;

        /// <summary>
        /// True until the first GetBuff, which subscribes to location loading and builds the
        /// caches.
        /// </summary>
        private bool _invalidCache = true;
        /// <summary>
        /// Non-instant building records, one entry per record per building, so two identical
        /// buildings contribute twice.
        /// </summary>
        private readonly List<BuffRecord> _cacheRecords = new List<BuffRecord>();
        /// <summary>
        /// Instant records, filled in the same pass as the non-instant ones.
        /// </summary>
        private readonly List<BuffRecord> _cacheInstantRecords = new List<BuffRecord>();

        public BuffBuildingMatcher()
        {

        }

        /// <summary>
        /// The first call builds the caches; later calls only scan them. Each cached record that
        /// passes the filter is summed into the result.
        /// </summary>
        public override BuffValue GetBuff(IBuffMatch match)
        {
            var result = new BuffValue();
            if (_invalidCache)
            {
                InitializeCache();
                _invalidCache = false;
            }

            // The filter's Instant flag chooses which cached list to scan, so the filter never
            // sees records from the other set.
            var enumerator = match.Instant ? EnumerablePool.Enumerator(_cacheInstantRecords) : EnumerablePool.Enumerator(_cacheRecords);
            foreach (var record in enumerator)
            {
                if (match.Match(record))
                {
                    BuffValue.Add(ref result, record);
                }
            }
            return result;
        }

        /// <summary>
        /// Appends matching records to result, keeping any entries already in a list the caller
        /// passed. The caches are built by the first GetBuff call, and until then this adds
        /// nothing.
        /// </summary>
        public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
        {
            if (result == null)
            {
                result = new List<BuffRecord>();
            }
            
            var enumerator = match.Instant ? EnumerablePool.Enumerator(_cacheInstantRecords) : EnumerablePool.Enumerator(_cacheRecords);
            foreach (var record in enumerator)
            {
                if (match.Match(record))
                {
                    result.Add(record);
                }
            }
            return result;
        }

        private IEnumerable<BuffRecord> GetRecords(IBuffMatch match)
        {
            if (_locationModel.User != null && _locationModel.User.Initialized)
            {
                var buildingManager = _locationModel.User.Get<LocationBuildingManager>();
                foreach (var building in buildingManager)
                {
                    var records = _buffRecordMap.GetBuffs(GameObjectType.Building, building.BuildingId, building.Level,
                        match.Instant);
                    if (records != null)
                    {
                        foreach (BuffRecord record in records)
                        {
                            if (match.Match(record))
                            {
                                yield return record;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribing to Loading happens once, because the flag is cleared after this call. Each
        /// own-location load adds building handlers again, so repeated loads of the same location
        /// stack handlers. An own location loaded before this call gets its handlers here.
        /// </summary>
        private void InitializeCache()
        {
            _locationModel.Loading += OnLocationLoaded;
            if (_locationModel.User != null && _locationModel.User.Initialized)
            {
                OnLocationLoaded(_locationModel.User);
            }
            CalculateCache();
        }

        /// <summary>
        /// Only the player's own location is tracked: its building add, remove and upgrade events
        /// each trigger a full cache rebuild.
        /// </summary>
        private void OnLocationLoaded(Locations.Location location)
        {
            if (location.IsSelf)
            {
                var buildingManager = location.Get<LocationBuildingManager>();
                buildingManager.ADD += AddBuilding;
                buildingManager.REMOVE += RemoveBuilding;

                var upgradeLogic = location.Get<LocationUpgradeLogic>();
                upgradeLogic.CHANGE += ChangeBuilding;

                CalculateCache();
            }
        }

        /// <summary>
        /// The argument is unused; any removal rebuilds both caches from scratch.
        /// </summary>
        private void RemoveBuilding(LocationBuilding building)
        {
            CalculateCache();
        }

        private void ChangeBuilding(int objectId)
        {
            CalculateCache();
        }

        private void AddBuilding(LocationBuilding building)
        {
            CalculateCache();
        }

        /// <summary>
        /// Both lists are cleared first, so each rebuild replaces the caches in full. With no user
        /// or an uninitialized one, they stay empty.
        /// </summary>
        private void CalculateCache()
        {
            _cacheRecords.Clear();
            _cacheInstantRecords.Clear();
            var user = _locationModel.User;
            if (user != null && user.Initialized)
            {
                // Reads the buildings of _locationModel.User rather than the location that raised
                // the event.
                var buildingManager = user.Managers.LocationBuildingManager;
                var collection = buildingManager.Collection;
                for (int i = 0, len = collection.Count; i < len; ++i)
                {
                    var building = collection[i];
                    // Each building is looked up by id and level twice, once for each instant
                    // flag.
                    var records = _buffRecordMap.GetBuffs(GameObjectType.Building, building.BuildingId, building.Level, false);
                    if (records != null)
                    {
                        _cacheRecords.AddRange(records);
                    }
                    records = _buffRecordMap.GetBuffs(GameObjectType.Building, building.BuildingId, building.Level, true);
                    if (records != null)
                    {
                        _cacheInstantRecords.AddRange(records);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Supplies buffs from the active cards, cached like the building buffs and rebuilt on card
    /// change, research and reset events.
    /// </summary>
    public class BuffCardMatcher : BuffMatcher
    {
        [Inject]
        private CardManager _cardManager;

        [Inject]
        private BuffRecordMap _buffRecordMap;

        /// <summary>
        /// Guards the one-time subscription to the card events, since InitializeCache runs on every
        /// query.
        /// </summary>
        private bool _hasValue;
        /// <summary>
        /// Reusable enumerator over the active cards, reset before each rebuild pass.
        /// </summary>
        private IntDictionary<int>.Enumerator _enumerator;

        private readonly List<BuffRecord> _cacheRecords = new List<BuffRecord>();
        private readonly List<BuffRecord> _cacheInstantRecords = new List<BuffRecord>();

        public BuffCardMatcher()
        {

        }

        /// <summary>
        /// Builds the caches on the first call, then sums the matching records from the list chosen
        /// by the filter's Instant flag.
        /// </summary>
        public override BuffValue GetBuff(IBuffMatch match)
        {
            var result = new BuffValue();

            InitializeCache();

            var enumerator = match.Instant ? EnumerablePool.Enumerator(_cacheInstantRecords) : EnumerablePool.Enumerator(_cacheRecords);
            foreach (var record in enumerator)
            {
                if (match.Match(record))
                {
                    BuffValue.Add(ref result, record);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the building matcher, this also builds the caches when it runs before any
        /// GetBuff.
        /// </summary>
        public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
        {
            if (result == null)
            {
                result = new List<BuffRecord>();
            }
            InitializeCache();
            var enumerator = match.Instant ? EnumerablePool.Enumerator(_cacheInstantRecords) : EnumerablePool.Enumerator(_cacheRecords);
            foreach (var record in enumerator)
            {
                if (match.Match(record))
                {
                    result.Add(record);
                }
            }
            return result;
        }

        /// <summary>
        /// After the first call, _hasValue makes this return at once, so card events are subscribed
        /// exactly once per instance.
        /// </summary>
        private void InitializeCache()
        {
            if (!_hasValue)
            {
                _hasValue = true;
                _enumerator = new IntDictionary<int>.Enumerator(_cardManager.GetActiveCards);
                _cardManager.OnChange += CalculateCache;
                _cardManager.OnResearch += OnResearch;
                _cardManager.OnReset += CalculateCache;
                _enumerator.Reset();

                CalculateCache();
            }
        }

        /// <summary>
        /// Research arguments are ignored; any research triggers a full rebuild.
        /// </summary>
        private void OnResearch(int id, bool isSkill)
        {
            CalculateCache();
        }

        /// <summary>
        /// Each active card's key and value are passed where buildings pass their id and level,
        /// once for each instant flag.
        /// </summary>
        private void CalculateCache()
        {
            _cacheRecords.Clear();
            _cacheInstantRecords.Clear();
            _enumerator.Reset();
            while (_enumerator.MoveNext())
            {
                KeyValuePair<int, int> pair = _enumerator.Current;
                var records = _buffRecordMap.GetBuffs(GameObjectType.Card, pair.Key, pair.Value, false);
                if (records != null)
                {
                    _cacheRecords.AddRange(records);
                }
                records = _buffRecordMap.GetBuffs(GameObjectType.Card, pair.Key, pair.Value, true);
                if (records != null)
                {
                    _cacheInstantRecords.AddRange(records);
                }
            }
        }

        private IEnumerable<BuffRecord> GetRecords(IBuffMatch match)
        {
            foreach (KeyValuePair<int, int> card in _cardManager.GetActiveCards)
            {
                var records = _buffRecordMap.GetBuffs(GameObjectType.Card, card.Key, card.Value, match.Instant);
                if (records != null)
                {
                    foreach (BuffRecord record in records)
                    {
                        if (match.Match(record))
                        {
                            yield return record;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Supplies buffs from the currently active competition events, read fresh on each call rather
    /// than cached.
    /// </summary>
    public class BuffGameBonusesMatcher : BuffMatcher
    {
        [Inject]
        private CompetitionManager _competitionManager;

        public BuffGameBonusesMatcher()
        {

        }

        /// <summary>
        /// Takes a pooled list of active events, sums each matching buff from every event's Buffs
        /// array, and returns the list to the pool before returning the result.
        /// </summary>
        public override BuffValue GetBuff(IBuffMatch match)
        {
            var result = new BuffValue();
            var activeEvents = _competitionManager.GetAllActiveEvents(ListPool<EventItemData>.Pop());
            foreach (var eventData in EnumerablePool.Enumerator(activeEvents))
            {
                var buffs = eventData.Buffs;
                if (buffs != null)
                {
                    for (int i = 0, len = buffs.Length; i < len; ++i)
                    {
                        var buff = buffs[i];
                        // With no pre-split lists, the record's own instant flag must equal the
                        // filter's flag before the filter is asked.
                        if (buff.instant == match.Instant && match.Match(buff))
                        {
                            BuffValue.Add(ref result, buff);
                        }
                    }
                }
            }
            // Returns the pooled list, which is not used again in this call.
            ListPool.Push<EventItemData>(activeEvents);
            return result;
        }

        /// <summary>
        /// Appends matches to result in the same way as GetBuff sums them, popping and pushing a
        /// pooled list of events around the scan.
        /// </summary>
        public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
        {
            if (result == null)
            {
                result = new List<BuffRecord>();
            }
            var activeEvents = _competitionManager.GetAllActiveEvents(ListPool<EventItemData>.Pop());
            foreach (var eventData in EnumerablePool.Enumerator(activeEvents))
            {
                var buffs = eventData.Buffs;
                if (buffs != null)
                {
                    for (int i = 0, len = buffs.Length; i < len; ++i)
                    {
                        var buff = buffs[i];
                        if (buff.instant == match.Instant && match.Match(buff))
                        {
                            result.Add(buff);
                        }
                    }
                }
            }
            ListPool.Push<EventItemData>(activeEvents);
            return result;
        }
    }
}
