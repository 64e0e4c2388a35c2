/*
 * Progress-bar mediator that adds nothing to its base. SetBuilding forwards to the empty base
 * method, so the bar keeps only the icon and title that Mediate set.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.Mediators
{
    public class InfoBuildingCacheWoodPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingCacheWoodPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }
}
