/*
 * Progress-bar mediator for attack radius: the level-1 radius over the max-level radius fills the
 * bar, and the level-1 radius is shown as text. The base call at the start is empty, and the view
 * is left alone when the record or either level is missing.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediators
{
    //Дальность атаки
    public class InfoBuildingParamWarRadiusPBMediator : InfoBuildingProgressBarBaseMediator 
    {
        public InfoBuildingParamWarRadiusPBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            base.SetBuilding(buildingRecord);
            if (buildingRecord == null) return;

            var settings = buildingRecord.GetLevel(1);
            var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            if (settings == null || maxLevelSettings == null) return;

            // For example, radius 3 at level 1 and 6 at max half-fills the bar.
            float progress = (float)settings.radius / maxLevelSettings.radius;
            this._view.SetProgressBarValue(progress);
            this._view.SetFirstText(settings.radius.ToString());
            this._view.SetSecondProgressBarValue(0F);
            this._view.SetSeparatorChar(string.Empty);
            this._view.SetSecondText(string.Empty);
        }
    }
}
