/*
 * Progress-bar mediator that passes the building to SetBaseBuffs, which compares the first buff at
 * level 1 with the first buff at max level.
 */
using Pirates.Records;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingBuffAcademyPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingBuffAcademyPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }
}
