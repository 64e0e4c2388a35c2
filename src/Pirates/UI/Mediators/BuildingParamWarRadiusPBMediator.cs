/*
 * Fills a two-segment progress bar with a building's radius. The current level's radius over the
 * max level's radius fills the first segment, the next level's radius over the max fills the
 * second, and the second text shows the step between them. After base SetBuilding, it returns
 * without touching the view when the building or its record is missing.
 */
using UnityEngine;
using Pirates.Records;
using Locations;

namespace Pirates.UI.Mediators
{
    public class BuildingParamWarRadiusPBMediator : InfoUpgradeProgressBarBaseMediator
    {
		public BuildingParamWarRadiusPBMediator()
		{

		}
		public override void SetBuilding( LocationBuilding currentBuilding )
		{
			base.SetBuilding(currentBuilding);

			if (currentBuilding == null)
			{
				return;
			}

            var buildingInfo = currentBuilding.BuildingInfo;
            if (buildingInfo == null)
            {
                return;
            }
            var currLevel = buildingInfo.GetLevel(currentBuilding.Level);
            var nextLevel = buildingInfo.GetLevel(currentBuilding.Level + 1);
            var maxLevel = buildingInfo.GetLevel(buildingInfo.MaxLevel);
            // For example, radii of 3 now, 4 next and 6 at max give fills of 0.5 and about 0.667,
            // with "3" as the first text, "+" as the separator and "1" as the second text.
            var progressBarValue = (float)currLevel.radius / maxLevel.radius;
            _view.SetProgressBarValue(progressBarValue);
            _view.SetFirstText(currLevel.radius.ToString());

            // At max level the second segment, the separator and the second text are all cleared,
            // leaving only the current value.
            if (currentBuilding.Level >= buildingInfo.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                var secondProgressBarValue = (float)nextLevel.radius / maxLevel.radius;
                var diff = nextLevel.radius - currLevel.radius;
                _view.SetSecondProgressBarValue(secondProgressBarValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText( diff.ToString() );
            }
        }
	}
}
