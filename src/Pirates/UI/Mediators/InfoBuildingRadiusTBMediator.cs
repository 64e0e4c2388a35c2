/*
 * Text-row mediator that shows a building's range: a single value when the minimum range is zero,
 * otherwise a min-max pair.
 */
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    //Атака
    public class InfoBuildingRadiusTBMediator : InfoBuildingTextMediatorBase
    {
        public InfoBuildingRadiusTBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

            // Example: maxRange 20 with minRange 0 shows "2.5". minRange 16 with maxRange 40 shows
            // formatted 2, a dash and formatted 5, since both values are cast to int.
            float maxRadius = buildingRecord.maxRange / 8F;
            float minRange = buildingRecord.minRange / 8F;

            if (minRange == 0)
            {
                this._view.SetParameterText(maxRadius.ToString());
            }
            else
            {
                this._view.SetParameterText(PriceFormat.FormatWhite((int)minRange) + "-" + PriceFormat.FormatWhite((int)maxRadius));
            }
        }
    }
}
