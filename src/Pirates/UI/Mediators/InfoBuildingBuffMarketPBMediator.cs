/*
 * Progress-bar mediator that passes the building to SetBaseBuffs, which fills the bar from the
 * level-1 and max-level buffs.
 */
using Pirates.Records;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingBuffMarketPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingBuffMarketPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }
}
