/*
 * Shows the next level's experience value as "+N". At or above max level it raises ON_NEED_REMOVE
 * through Hide instead of writing text.
 */
using Locations;
using Locations.Managers;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public class BuildingHeroExpTBMediator : InfoUpgardeTextMediatorBase
	{
		public BuildingHeroExpTBMediator()
		{
			
		}

		public override void SetBuilding(LocationBuilding currentBuilding)
		{
			if (currentBuilding == null)
			{
				return;
			}

            var buildingInfo = currentBuilding.BuildingInfo;
            if (buildingInfo == null)
            {
                return;
            }
            var nextLevel = buildingInfo.GetLevel(currentBuilding.Level + 1);

            bool isMax = currentBuilding.Level >= currentBuilding.BuildingInfo.MaxLevel;
			if (isMax)
			{
                Hide();
                return;
			}

			// The next level's experience is shown as it is, not as a difference from the current
			// level, so 250 reads "+250".
			var parameter = "+" + nextLevel.experience;
			_view.SetParameterText(parameter);
		}
	}
}
