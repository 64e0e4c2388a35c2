/*
 * Spawns unit instances for army camps through the unit manager at the current research level. It
 * registers them with the camp building's ArmyCampUnitComponent, which it attaches to every
 * Mainmast added. Units from a barrack start next to it with staggered landing times, and direct
 * ones start on the camp with no time.
 */
using Constants;
using Injection;
using Locations.Components;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Locations.Logics
{
    
    public class ArmyCampUnitLogic : LocationLogic
    {
        [Inject]
        private LocationBuildingManager _buildingManager;
        
        [Inject]
        private LocationUnitManager _unitManager;
        
        [Inject]
        private LevelManager _levelManager;

        [Inject]
        private GameConfiguration _gameConfiguration;

        private float _afterTime;

        public ArmyCampUnitLogic()
        {
        }

        public void CreateFromBarrack(int unitId, int toCampId, int fromBarrackId)
        {
            var barrack = _buildingManager.Get(fromBarrackId);
            // Barrack units appear at the barrack position shifted by TavernOffset.
            var startPoint = barrack.Position + GameConstants.TavernOffset;

            var camp = _buildingManager.Get(toCampId);
            var level = _levelManager.GetLevel(ResearchType.Unit, unitId);

            var unit = _unitManager.Add(unitId, level, startPoint.x, startPoint.y);

            var campUnits = camp.GetComponent<ArmyCampUnitComponent>();
            campUnits.Add(unit, GetNextTime(), fromBarrackId);
        }
        
        public void Create(int unitId, int toCampId, int count)
        {
            // Each of the count units is spawned separately at the camp position.
            for (int i = 0; i < count; i++)
            {
                var camp = _buildingManager.Get(toCampId);
                var startPoint = camp.Position;

                var level = _levelManager.GetLevel(ResearchType.Unit, unitId);
                var unit = _unitManager.Add(unitId, level, startPoint.x, startPoint.y);

                var campUnits = camp.GetComponent<ArmyCampUnitComponent>();
                campUnits.Add(unit, float.NaN, 0);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            
            _buildingManager = null;
            _unitManager = null;
        }

        protected override void Initialize()
        {
            _buildingManager.ADD += BuildingManagerADDHandler;
            // NaN means no landing has been scheduled yet.
            _afterTime = float.NaN;
        }

        private float GetNextTime()
        {
            // Spaces out landings. With a delay of 0.5 and three calls at time 10, the results are
            // 10, 10.5 and 11. Once the last slot is in the past, the next one starts at the
            // current time.
            if (float.IsNaN(_afterTime) || _afterTime < Time.time)
            {
                _afterTime = Time.time;
            }
            else
            {
                _afterTime += _gameConfiguration.BarrackUnitLandingDelay;
            }

            return _afterTime;
        }

        private void BuildingManagerADDHandler(LocationBuilding obj)
        {
            if ((BuildingType) obj.Type == BuildingType.Mainmast)
            {
                obj.GetOrAddComponent<ArmyCampUnitComponent>();
            }
        }
    }
}
