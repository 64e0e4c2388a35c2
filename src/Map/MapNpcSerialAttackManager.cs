/*
 * Tracks the one active serial attack on a map NPC and the damage bonus it grants. SetActive
 * stores the NPC object, the attack count and an end time on the UnscaladeTime clock, then
 * subscribes to TICK. Each tick checks the remaining time. Once it reaches zero, Deactive clears
 * the NPC id, unsubscribes and raises CHANGE. Get returns filled info only for the active NPC; any
 * other id yields a default SerialAttackInfo whose Available is false.
 */
using System;
using Managers;
using UnityEngine;
using Pirates;
using Pirates.Types;
using Records.Initialization;
using Pirates.Managers;

namespace Map
{
    public class MapNpcSerialAttackManager : Manager
    {
        private readonly OneListener _changeListener = new OneListener();

        public event Action CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        [Injection.Inject]
        private MapGridManager _gridManager;

        [Injection.Inject]
        private DesignationsRecordMap _designationsRecordMap;
		
        [Injection.Inject]
        private BuffManager _buffManager;

        private bool _available;

        private int _currentAttackCount;

        private float _finishTime;

        private int _currentNpcObjectId;

        private int _maxSeriesAttacks;

        private int _serialAttackBonusPerAttackCount;

        protected override void Initialize()
        {
            base.Initialize();
            // Limits come from designation records, defaulting to 6 attacks and 0.15, which is
            // stored as a whole percent, 15.
            _maxSeriesAttacks = _designationsRecordMap.GetDesignationValueById<int>("npc_series_max_count", 6);
            _serialAttackBonusPerAttackCount = (int)(_designationsRecordMap.GetDesignationValueById<float>("npc_series_demage_percent", 0.15f) * 100);
        }

        public int MaxSerialAttacks
        {
            get { return _maxSeriesAttacks; }
        }
		
        public int SerialAttackBonusPerAttackCount
        {
            get { return _serialAttackBonusPerAttackCount; }
        }

        private void OnTick()
        {
            if (RemainingTime <= 0)
            {
                Deactive();
            }
        }

        private float RemainingTime
        {
            // Clamped at 0 so an end time already passed never gives a negative value.
            get { return Math.Max(0, _finishTime - UnscaladeTime); }
        }

        private void Deactive()
        {
            _available = false;
            // Resetting the id to -1 makes Get return default info for the NPC that was active.
            _currentNpcObjectId = -1;
            TICK -= OnTick;
            _changeListener.Invoke();
        }

        public void SetActive(MapSeriesAttacks serial)
        {
            _available = true;
            _currentNpcObjectId = serial.objectId;
            _currentAttackCount = serial.attackCount;
            // remainingTime is relative; adding it to the current clock gives the absolute end
            // time that RemainingTime counts down against.
            _finishTime = UnscaladeTime + serial.remainingTime;
            TICK += OnTick;
            _changeListener.Invoke();
        }

        public SerialAttackInfo Get(int npcObjectId)
        {
            if (npcObjectId == _currentNpcObjectId)
            {
                return new SerialAttackInfo(_currentAttackCount, RemainingTime, GetBonus(_currentAttackCount));
            }

            return new SerialAttackInfo();
        }

        public bool Available(int npcObjectId)
        {
            return Get(npcObjectId).Available;
        }

        public override void Dispose()
        {
            // Unsubscribes from TICK so a disposed manager stops checking expiry.
            TICK -= OnTick;
        }

        private int GetBonus(int attackCount)
        {
            float sustainedHitsLimitBuff = _buffManager.GetBuffValue(GameObjectType.Hero, GameActionType.AttackNpc, BuffType.SustainedHitsLimit).Value;
            
            // The attack count is capped by the designation limit plus the SustainedHitsLimit buff
            // truncated to int. With limit 6, no buff and 8 attacks the bonus is 6 × 15 = 90,
            // while 3 attacks give 45.
            var serialAttackCount = Math.Min( MaxSerialAttacks + (int)sustainedHitsLimitBuff , attackCount);
            return serialAttackCount * SerialAttackBonusPerAttackCount;
        }
    }
	
    /// <summary>
    /// default(SerialAttackInfo) has zero fields and Available false; only the constructor sets
    /// Available true.
    /// </summary>
    public struct SerialAttackInfo
    {
        public SerialAttackInfo(int count, float time, int bonus)
        {
            _attackCount = count;
            _remainingTime = time;
            _bonus = bonus;
            _available = true;
        }

        private int _attackCount;
        public bool Available
        {
            get { return _available; }
        }

        public int AttackCount
        {
            get { return _attackCount; }
        }

        private float _remainingTime;

        public float RemainingTime
        {
            get { return _remainingTime; }
        }

        private int _bonus;

        public int Bonus
        {
            get { return _bonus; }
        }
	
        private readonly bool _available;
    }
}
