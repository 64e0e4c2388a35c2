/*
 * Progress-bar mediator for damage per shot: level-1 damage over max-level damage fills the bar,
 * and the level-1 value is the only text. The view is left alone when the record or either level
 * is missing.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingDamagePerShopPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingDamagePerShopPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

            var settings = buildingRecord.GetLevel(1);
            var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            if (settings == null || maxLevelSettings == null) return;

            // For example, damage 25 at level 1 and 100 at max gives 0.25.
            float progress = (float)settings.damage / maxLevelSettings.damage;
            this._view.SetProgressBarValue(progress);
            this._view.SetFirstText(settings.damage.ToString());
            this._view.SetSeparatorChar(string.Empty);
            this._view.SetSecondText(string.Empty);
            this._view.SetSecondProgressBarValue(0F);
        }
    }
}
