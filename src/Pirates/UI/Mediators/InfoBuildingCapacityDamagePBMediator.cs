/*
 * Progress-bar mediator that shows level-1 damage as a fraction of max-level damage and prints the
 * level-1 value. The separator, second text and second bar are cleared. Nothing changes when the
 * record or either level is missing.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingCapacityDamagePBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingCapacityDamagePBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

            var settings = buildingRecord.GetLevel(1);
            var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            if(settings == null || maxLevelSettings == null) return;

            // For example, damage 40 at level 1 and 160 at max gives 0.25.
            float progress = (float)settings.damage / maxLevelSettings.damage;
            this._view.SetProgressBarValue(progress);
            this._view.SetFirstText(settings.damage.ToString());
            this._view.SetSeparatorChar(string.Empty);
            this._view.SetSecondText(string.Empty);
            this._view.SetSecondProgressBarValue(0F);
        }
    }
}
