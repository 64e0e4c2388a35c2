/*
 * Progress-bar mediator that shows a building's level-1 capacity as a fraction of its max-level
 * capacity, with the second bar and second text cleared. It leaves the view untouched when the
 * record or either level is missing.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediator
{
    public class InfoBuildingCapacityMarchPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingCapacityMarchPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

            var settings = buildingRecord.GetLevel(1);
            var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            if (settings == null || maxLevelSettings == null) return;

            // For example, capacity 50 at level 1 and 200 at max fills a quarter of the bar
            // (0.25).
            float progress =  (float) settings.capacity / maxLevelSettings.capacity;
            _view.SetProgressBarValue(progress);
            _view.SetFirstText(settings.capacity.ToString());
            _view.SetSecondProgressBarValue(0F);
            _view.SetSeparatorChar(string.Empty);
            _view.SetSecondText(string.Empty);
        }
    }
}
