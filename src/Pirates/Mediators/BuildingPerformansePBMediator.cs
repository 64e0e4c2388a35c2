/*
 * Fills a two-segment progress bar with a building's hourly rate. The first segment is the current
 * level's rate relative to the max level's rate, and the second segment does the same for the next
 * level. The texts show the current rate and the gain per hour. Base SetBuilding runs first, then
 * the values are read from the level records.
 */
using UnityEngine;
using Pirates.Records;
using Locations;

namespace Pirates.Mediators
{
    public class BuildingPerformansePBMediator : Pirates.UI.Mediators.InfoUpgradeProgressBarBaseMediator
    {
		public BuildingPerformansePBMediator()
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
            var currLevel = buildingInfo.GetLevel(currentBuilding.Level);
            var nextLevel = buildingInfo.GetLevel(currentBuilding.Level + 1);
            var maxLevel = buildingInfo.GetLevel(buildingInfo.MaxLevel);
            // Both segments use the max level's rate as the denominator. For example, a current
            // rate of 100, a next rate of 150 and a max of 400 give 0.25 here and 0.375 below,
            // with texts "100" and "+50 <per hour>".
            var progressBarValue = (float)currLevel.hourlyRate / maxLevel.hourlyRate;

			string hourText = _localizationManager.Get(UI.UIText.Per_Hour);

            _view.SetProgressBarValue(progressBarValue);
            _view.SetFirstText(currLevel.hourlyRate.ToString());

            // At or above max level the second segment is emptied and the separator is dropped, so
            // only the per-hour label follows the current rate.
            if (currentBuilding.Level >= buildingInfo.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(hourText);
            }
            else
            {
                var secondProgressBarValue = (float)nextLevel.hourlyRate / maxLevel.hourlyRate;
                var diff = nextLevel.hourlyRate - currLevel.hourlyRate;
                _view.SetSecondProgressBarValue(secondProgressBarValue);
                _view.SetSeparatorChar("+");

				_view.SetSecondText(diff + " " + hourText);
            }
        }
	}
}
