/*
 * Buffers fight packets that arrive before the battle is ready and forwards them to the current
 * location's LocationBattleLogic once _loaded is set. Load starts a new fight: it drops queued
 * actions, forgets the previous end and log id, stores the fight info and restarts the fight
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Injection;
using Locations.Battle;
using Locations.Logics;
using Records;
using Records.Initialization;
using UnityEngine;
using Pirates.Records;

namespace Locations
{
    public class LocationFightLoader : MonoBehaviour
    {
        private readonly Stopwatch _finghtTime = new Stopwatch();
        [Inject] private LocationModel _locationModel;
        [Inject] private MissionRecordMap _missionRecordMap;
        [Inject] private DesignData _designData;
        [Inject] private PlayerProfile _playerProfile;
        private readonly Queue<FightActionRecord> _packets = new Queue<FightActionRecord>();
        private FightInfoRecord _fightInfo;
        private bool _loaded;
        private FightEnd _fightEnd;
        private LogId _logId;

        /// <summary>
        /// Leaves _loaded false, so packets arriving after this call are queued.
        /// </summary>
        public void Load(FightInfoRecord data, Action<Location> action = null, bool force = false)
        {
            _packets.Clear();
            _fightInfo = data;
            _loaded = false;
            _fightEnd = null;
            _logId = null;
            _finghtTime.Reset();
            _finghtTime.Start();
        }

        /// <summary>
        /// While not loaded, actions are queued in arrival order. Once loaded, each goes straight
        /// to the battle logic of the location the model reports as current.
        /// </summary>
        public void CrutchAddAction(FightActionRecord packet)
        {
            if (_loaded)
                _locationModel.Current.Get<LocationBattleLogic>().AddAction(packet);
            else
                _packets.Enqueue(packet);
        }

        /// <summary>
        /// The end packet is stored even when it is forwarded, and it replaces any earlier one.
        /// </summary>
        public void CrutchEndFight(FightEnd packet)
        {
            _fightEnd = packet;
            if (_loaded)
                _locationModel.Current.Get<LocationBattleLogic>().End(packet);
        }

        /// <summary>
        /// Same pattern as CrutchEndFight: the latest log id is always stored and is forwarded only
        /// when loaded.
        /// </summary>
        public void CrutchFightLogId(LogId packet)
        {
            _logId = packet;
            if (_loaded)
                _locationModel.Current.Get<LocationBattleLogic>().SetLogId(packet);
        }
    }
}
