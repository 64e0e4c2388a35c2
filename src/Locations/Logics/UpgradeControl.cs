/*
 * Implements the building control contract for upgrades by passing each finish or cancel, with its
 * object id, straight to the upgrade logic.
 */
using Locations.Components;
using Locations.Logics;

namespace Locations.Logics
{
    internal class UpgradeControl : IBuildingControl
    {
        [Injection.Inject] private LocationUpgradeLogic _upgradeLogic;

        public void Finish(int objectId)
        {
            _upgradeLogic.Finish(objectId);
        }

        public void Cancel(int objectId)
        {
            _upgradeLogic.Cancel(objectId);
        }
    }
}
