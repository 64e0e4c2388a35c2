/*
 * Progress-bar mediator whose SetBuilding does nothing, so the bar shows only the icon and title
 * that Mediate sets.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingRechargePricePBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingRechargePricePBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
        }
    }
}
