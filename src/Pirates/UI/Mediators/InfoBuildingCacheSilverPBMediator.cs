/*
 * Progress-bar mediator that adds nothing to its base: SetBuilding forwards to the empty base
 * method, so only Mediate's icon and title are shown.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingCacheSilverPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingCacheSilverPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }
}
