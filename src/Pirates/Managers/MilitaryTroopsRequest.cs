/*
 * Builds a snapshot of the player's troop bonuses. It covers damage, armor and HP buffs that apply
 * to all units, the same three buffs per unit type, and march speed buffs for actor id 3. When an
 * offline manager is set, its data is returned directly. Otherwise the snapshot is filled once the
 * player's own location is available, either at once or on a later Loading event, and is then
 * published through Data. Every list is filled by FillBuffs, which queries the buff manager with a
 * pooled list and keeps only buffs whose actorId matches the requested actor.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    /// <summary>
    /// CreateData is called lazily by the base Data getter. Until LocationModelOnLoading has run,
    /// it returns whatever _data holds, which is null on the first call.
    /// </summary>
    public sealed class MilitaryTroopsRequest : StatisticRequest<MilitaryTroopsStatisticData>
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private BuffManager _buffManager;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        /// <summary>
        /// Holds the last built snapshot, which CreateData returns; it is still null while the
        /// handler is subscribed but has not fired yet.
        /// </summary>
        private MilitaryTroopsStatisticData _data;

        protected override MilitaryTroopsStatisticData CreateData()
        {
            if (_offlineManager != null)
                return _offlineManager.CreateMilitaryTroopsData();

            // If the user location is not loaded yet, the build is deferred to the Loading event
            // and the current _data is returned instead.
            if (_locationModel.User == null)
                _locationModel.Loading += LocationModelOnLoading;
            else
                LocationModelOnLoading(_locationModel.User);

            return _data;
        }

        private void LocationModelOnLoading(Location location)
        {
            // Loading can fire for other locations, so only the player's own location triggers the
            // build. The handler unsubscribes first, so each subscription builds the snapshot
            // once.
            if (location.IsSelf)
            {
                _locationModel.Loading -= LocationModelOnLoading;

                _data = new MilitaryTroopsStatisticData();

                FillDamageAllTroopsBonuses(_data.DamageAllTroopsBonuses);

                FillUnitDamages(_data.UnitDamages);

                FillUnitDefense(_data.UnitDefences);

                FillUnitHp(_data.UnitHps);

                FillDefenceAllTroopsBonuses(_data.DefenceAllTroopsBonuses);

                FillHpAllTroopsBonuses(_data.HpAllTroopsBonuses);

                FillSpySpeedBonuses(_data.SpySpeedBonuses);

                // Assigning Data stores the snapshot in the base class and calls SetChanged. This
                // is how observers learn that a deferred build has finished.
                Data = _data;
            }
        }

        private void FillDefenceAllTroopsBonuses(List<BonusStatistic> list)
        {
            FillBuffs(list, GameObjectType.Unit, GameActionType.Undefined, BuffType.ArmorBuff);
        }

        private void FillHpAllTroopsBonuses(List<BonusStatistic> list)
        {
            FillBuffs(list, GameObjectType.Unit, GameActionType.Undefined, BuffType.HpBuff);
        }

        private void FillSpySpeedBonuses(List<BonusStatistic> list)
        {
            // Speed buffs on marches during a Move action, limited to actor id 3 rather than the
            // all-troops actor 0.
            FillBuffs(list, GameObjectType.March, GameActionType.Move, BuffType.Speed, 3);
        }

        private void FillUnitHp(List<MilitaryUnitStatistic> list)
        {
            // Sorting in place with the map's comparer fixes the order of the per-unit entries.
            UnitRecord[] units = _unitRecordMap.Collection;

            Array.Sort(units, _unitRecordMap.ComparerUnitRecord);

            foreach (UnitRecord unit in units)
            {
                // Each unit record gets one entry even when it has no HP buffs, so its Bonuses
                // list can be empty.
                MilitaryUnitStatistic item = new MilitaryUnitStatistic(unit.type);

                FillBuffs(item.Bonuses, GameObjectType.Unit, GameActionType.Undefined, BuffType.HpBuff, unit.id);

                list.Add(item);
            }
        }

        private void FillUnitDefense(List<MilitaryUnitStatistic> list)
        {
            UnitRecord[] units = _unitRecordMap.Collection;

            Array.Sort(units, _unitRecordMap.ComparerUnitRecord);

            foreach (UnitRecord unit in units)
            {
                MilitaryUnitStatistic item = new MilitaryUnitStatistic(unit.type);

                FillBuffs(item.Bonuses, GameObjectType.Unit, GameActionType.Undefined, BuffType.ArmorBuff, unit.id);

                list.Add(item);
            }
        }

        private void FillUnitDamages(List<MilitaryUnitStatistic> list)
        {
            UnitRecord[] units = _unitRecordMap.Collection;

            Array.Sort(units, _unitRecordMap.ComparerUnitRecord);

            foreach (UnitRecord unit in units)
            {
                MilitaryUnitStatistic item = new MilitaryUnitStatistic(unit.type);

                FillBuffs(item.Bonuses, GameObjectType.Unit, GameActionType.Undefined, BuffType.DamageBuff, unit.id);

                list.Add(item);
            }
        }

        private void FillDamageAllTroopsBonuses(List<BonusStatistic> list)
        {
            FillBuffs(list, GameObjectType.Unit, GameActionType.Undefined, BuffType.DamageBuff);
        }

        /// <summary>
        /// An actorId of 0 means all troops: the overload without an actor is used, and the filter
        /// below keeps only buffs whose actorId is 0. This keeps unit-specific buffs out of the
        /// all-troops lists.
        /// </summary>
        private void FillBuffs(List<BonusStatistic> list, GameObjectType gameObjectType, GameActionType gameActionType, BuffType buffType, int actorId = 0)
        {
            List<Records.BuffRecord> buffs;
            if (actorId == 0)
                buffs = _buffManager.GetBuffRecords(gameObjectType, gameActionType, buffType,
                    ListPool<Records.BuffRecord>.Pop());
            else
                buffs = _buffManager.GetBuffRecords(gameObjectType, gameActionType, actorId, buffType,
                    ListPool<Records.BuffRecord>.Pop());

            foreach (Records.BuffRecord buff in buffs)
            {
                // Example: for unit id 5, a returned buff with actorId 0 is skipped, so all-troops
                // buffs appear only in the all-troops lists.
                if (buff.actorId != actorId)
                    continue;

                // Type gives the source of the buff, as classified by AsBonusType in the base
                // class.
                BonusStatistic item = new BonusStatistic
                {
                    Name = buff.name,
                    Type = AsBonusType(buff),
                    Value = buff.value,
                    ValueType = buff.valueType
                };

                list.Add(item);
            }

            ListPool.Push(buffs);
        }
    }

    /// <summary>
    /// Seven lists are created empty in the constructor and filled by the request. The fields are
    /// readonly, so the list objects themselves are never replaced.
    /// </summary>
    public sealed class MilitaryTroopsStatisticData
    {
        public readonly List<BonusStatistic> DamageAllTroopsBonuses;

        public readonly List<MilitaryUnitStatistic> UnitDamages;

        public readonly List<MilitaryUnitStatistic> UnitDefences;

        public readonly List<BonusStatistic> DefenceAllTroopsBonuses;

        public readonly List<BonusStatistic> HpAllTroopsBonuses;

        public readonly List<MilitaryUnitStatistic> UnitHps;

        public readonly List<BonusStatistic> SpySpeedBonuses;

        public MilitaryTroopsStatisticData()
        {
            DamageAllTroopsBonuses = new List<BonusStatistic>();
            UnitDamages = new List<MilitaryUnitStatistic>();
            UnitDefences = new List<MilitaryUnitStatistic>();
            HpAllTroopsBonuses = new List<BonusStatistic>();
            UnitHps = new List<MilitaryUnitStatistic>();
            SpySpeedBonuses = new List<BonusStatistic>();
            DefenceAllTroopsBonuses = new List<BonusStatistic>();
        }
    }

    /// <summary>
    /// Buffs for one unit type; Bonuses starts empty and is filled by FillBuffs.
    /// </summary>
    public class MilitaryUnitStatistic
    {
        public readonly UnitType Type;

        public readonly List<BonusStatistic> Bonuses;

        public MilitaryUnitStatistic(UnitType type)
        {
            Type = type;
            Bonuses = new List<BonusStatistic>();
        }
    }
}
