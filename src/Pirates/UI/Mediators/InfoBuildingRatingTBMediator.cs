/*
 * Text-row mediator that shows level 1's rating points in white price formatting. It returns early
 * when the record or its level 1 is missing.
 */
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingRatingTBMediator : InfoBuildingTextMediatorBase
    {
        public InfoBuildingRatingTBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            base.SetBuilding(buildingRecord);
            if (buildingRecord == null) return;
            
            // Always level 1, for any record passed in.
            var settings = buildingRecord.GetLevel(1);
            if(settings == null) return;

            this._view.SetParameterText(PriceFormat.FormatWhite(settings.ratingPoints));
        }
    }
}
