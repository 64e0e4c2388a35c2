/*
 * Text-row mediator that shows the building's trigger range, divided by 8 and rounded, in white
 * price formatting.
 */
using Pirates.Records;
using System;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    //защита зоны
    public class InfoBuildingGarrisonRadiusTBMediator : InfoBuildingTextMediatorBase
    {
        public InfoBuildingGarrisonRadiusTBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            base.SetBuilding(buildingRecord);
            if (buildingRecord == null) return;
            
            // Level 1 is only checked for presence; the shown value comes from the record itself.
            var settings = buildingRecord.GetLevel(1);
            if(settings == null) return;

            // For example, triggerRange 20 gives 2.5, which stays 2.5 at one decimal and becomes 2
            // after the int cast.
            float radius = buildingRecord.triggerRange / 8F;
            this._view.SetParameterText(PriceFormat.FormatWhite((int)Math.Round(radius, 1)));
        }
    }
}
