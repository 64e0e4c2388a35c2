/*
 * Holds the mission chosen for an offline fight. Load stores the record and its id and ignores
 * null. The getters return id 0 and a null record until a load succeeds.
 */
using UnityEngine;
using Records.Initialization;

namespace Locations.Logics
{
    public class LocationFightOfflineMissionLogic : LocationLogic
    {
        private int _currnetMissionId = 0;
        private MissionRecord _currentMissionRecord;

        public void Load(MissionRecord mission)
        {
            if (mission == null) return;
            _currnetMissionId = mission.id;
            _currentMissionRecord = mission;
        }

        public int CurrentMissionId
        {
            get { return _currnetMissionId; }
        }

        public MissionRecord CurrentMissionRecord
        {
            get { return _currentMissionRecord; }
        }
    }
}
