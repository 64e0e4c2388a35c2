/*
 * Progress-bar mediator that hands every SetBuilding call to SetBaseBuffs, which compares the
 * building's level-1 and max-level buffs.
 */
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Mediators;

namespace Pirates.U.Mediators
{
    public class InfoBuildingBuffForgePBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingBuffForgePBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }
}
