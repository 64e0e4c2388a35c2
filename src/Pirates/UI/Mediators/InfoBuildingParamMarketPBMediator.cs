/*
 * Progress-bar mediator that compares the level-1 param with the max-level param and prints the
 * level-1 value, clearing the second bar and text. It stops early when the record or either level
 * is missing.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingParamMarketPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingParamMarketPBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

            var settings = buildingRecord.GetLevel(1);
            var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            if (settings == null || maxLevelSettings == null) return;

            // For example, param 10 at level 1 and 40 at max gives 0.25.
            float progress = (float)settings.param / maxLevelSettings.param;
            this._view.SetProgressBarValue(progress);
            this._view.SetFirstText(settings.param.ToString());
            this._view.SetSecondProgressBarValue(0F);
            this._view.SetSeparatorChar(string.Empty);
            this._view.SetSecondText(string.Empty);
        }
    }
}
