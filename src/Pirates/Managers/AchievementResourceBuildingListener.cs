/*
 * Counts the location's resource mines and reports that count as a stepped achievement percentage
 * of CompleteValue. It does this at start and whenever an upgrade finishes on a mine. Once the
 * percentage passes 100, it disposes itself and stops listening for upgrades.
 */
using Injection;
using Locations.Logics;
using Locations.Managers;
using PlayService;
using Records.Initialization;
using Types;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementResourceBuildingListener : AchievementListener
    {
        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private LocationUpgradeLogic _upgradeLogic;

        public AchievementResourceBuildingListener(int level) : base(level)
        {
            _type = AchievementType.ResourceBuilding;
        }

        public override void Initialize()
        {
            base.Initialize();
            _upgradeLogic.FINISH += FinishHandler;
            Validate();
        }

        private void Validate()
        {
            var mines = _buildingManager.GetByType(Types.BuildingType.ResourceMine);
            // The number of mines is measured, not their levels; with CompleteValue 4 and three
            // mines, it reports 75.
            var minelistLevel = mines.Count;
            // An exact match is bumped by one so completion goes over 100 and ends the listener.
            if (minelistLevel == CompleteValue)
            {
                ++minelistLevel;
            }

            var currentPercent = (float)minelistLevel / CompleteValue * 100f;
            PlayGameServices.SetStepAchievement(AchievementId, (int)currentPercent);

            if (currentPercent > 100)
            {
                Dispose();
            }
        }

        private void FinishHandler(int objectId)
        {
            var building = _buildingManager.Get(objectId);
            // Only finished upgrades on resource mines cause a recount.
            if (building.Type != Types.BuildingType.ResourceMine)
            {
                return;
            }
            Validate();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_upgradeLogic == null)
            {
                Debug.Log("[AchievementResourceBuildingListener] _upgradeLogic == null");
                return;
            }
            _upgradeLogic.FINISH -= FinishHandler;
        }
    }
}
