/*
 * Holds timing data for an obstacle building: a settable remaining time, a completion flag and a
 * finish time. It also reads a total time from the time-for-actions records, keyed by the
 * building's id and level.
 */
using Records.Initialization;
using UnityEngine;
using Utilities;
using Injection;

namespace Locations.Components
{
    public class ObstacleComponent : LocationBuildingComponent, IRemainingTime
    {
        [Inject]
        private TimeForActionsRecordMap _timeForActionRecordMap;
        public float FinishTime;

        public ObstacleComponent()
        {
        }
        
        public bool CanComplete{ get; set; }

        private float _remaningTime;

        public float RemainingTime
        {
            get
            {
                return _remaningTime; 
            }
            set
            {
                _remaningTime = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Looks up the ChangeLevel action time for this building's id at Level - 1, and returns 0
        /// when no record exists.
        /// </summary>
        public float TotalTime 
        {
            get
            {
                var record = _timeForActionRecordMap.
                    GetTimeForAction(LocationBuilding.BuildingId, LocationBuilding.Level - 1, Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel);
                if (record != null)
                {
                    return record.time;
                }
                return 0;
            }
        }
        
        protected override void Initialize()
        {
            Common.Utilities.Logger.LogError("not implemented");
        }


        public override void Dispose()
        {
            Common.Utilities.Logger.LogError("not implemented");
        }

        private void UpdateView()
        {
            Common.Utilities.Logger.LogError("not implemented");
        }
    }
}
