/*
 * Progress-bar mediator whose SetBuilding passes the building to SetBaseBuffs, which fills the bar
 * from the first buff at level 1 compared with the first buff at max level.
 */
#region Using Directives

using Pirates.UI.Mediators;
using Pirates.Records;

#endregion

namespace Pirates.UI.Mediator
{
    public class InfoBuildingBuffGymnosPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingBuffGymnosPBMediator()
        {
        }

        #region Overrides of InfoBuildingProgressBarBaseMediator

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }

        #endregion
    }
}
