/*
 * Tracks the town hall's level as a stepped achievement. At start, and after every finished
 * upgrade of a town hall, it reports that level to PlayGameServices as a percentage of
 * CompleteValue. Once the percentage passes 100, it disposes itself, which removes the upgrade
 * handler.
 */
using Injection;
using Locations.Logics;
using Locations.Managers;
using PlayService;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementBastionListener : AchievementListener
    {
        [Inject]
        private LocationUpgradeLogic _upgradeLogic;

        [Inject]
        private LocationBuildingManager _buildingManager;

        public AchievementBastionListener(int level) : base(level)
        {
            _type = AchievementType.BastionUpgrade;
        }

        public override void Initialize()
        {
            base.Initialize();
            _upgradeLogic.FINISH += UpgradeHandler;
            // The handler is subscribed before this first check so that, if the hall already meets
            // the target, the Dispose called from Validate removes the handler just added.
            Validate();
        }

        private void Validate()
        {
            var bastions = _buildingManager.GetByBuildingId(global::Types.BuildingId.TownHall);
            // With no town hall, nothing is reported; when there are several, only the first one
            // returned is measured.
            if (bastions == null || bastions.Count == 0)
            {
                return;
            }
            var bastion = bastions[0];
            var level = bastion.Level;
            // A level exactly equal to CompleteValue is bumped by one so the percentage goes past
            // 100 and triggers Dispose. With CompleteValue 10, level 10 reports 110 and ends the
            // listener, while level 5 reports 50.
            if (level == CompleteValue)
            {
                ++level;
            }

            var currentPercent = (float)level / CompleteValue * 100f;
            PlayGameServices.SetStepAchievement(AchievementId, (int)currentPercent);

            if (currentPercent > 100)
            {
                Dispose();
            }
        }

        private void UpgradeHandler(int objectId)
        {
            var building = _buildingManager.Get(objectId);
            if (building == null)
            {
                return;
            }

            // Finished upgrades of any other building are ignored.
            if (building.BuildingId != global::Types.BuildingId.TownHall)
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
                Debug.Log("[AchievementBastionListener] _upgradeLogic == null");
                return;
            }
            _upgradeLogic.FINISH -= UpgradeHandler;
        }
    }
}
