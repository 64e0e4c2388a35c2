/*
 * Progress-bar mediator for hourly output: the level-1 hourly rate over the max-level rate fills
 * the bar. The text shows the level-1 rate followed by the localized per-hour word.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;
using Injection;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingPerformansePBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingPerformansePBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

			var settings = buildingRecord.GetLevel(1);
			var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
			float progress = (float)settings.hourlyRate / maxLevelSettings.hourlyRate;
			this._view.SetProgressBarValue(progress);
			var per_hour = _localizationManager.Get(UIText.Per_Hour);
			// For example, rate 120 shows "120", a space, then the localized Per_Hour text.
			this._view.SetFirstText(settings.hourlyRate.ToString() + " " +per_hour); 
			this._view.SetSecondText(string.Empty);
			this._view.SetSeparatorChar(string.Empty);	
			this._view.SetSecondProgressBarValue(0F);
        }
    }
}
