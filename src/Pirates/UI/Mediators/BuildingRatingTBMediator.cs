/*
 * Shows how many rating points the next level adds, as "+N", computed as the difference between
 * the next and current level records. At or above max level it raises ON_NEED_REMOVE through Hide
 * instead.
 */
using Locations;
using Locations.Managers;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public class BuildingRatingTBMediator : InfoUpgardeTextMediatorBase
	{
		public BuildingRatingTBMediator()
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
            var currLevel = buildingInfo.GetLevel(currentBuilding.Level);
            var nextLevel = buildingInfo.GetLevel(currentBuilding.Level + 1);

            bool isMax = currentBuilding.Level >= currentBuilding.BuildingInfo.MaxLevel;
            if (isMax)
            {
                Hide();
                return;
            }

            // For example, 30 points now and 45 at the next level give "+15".
            int diff = nextLevel.ratingPoints - currLevel.ratingPoints;
            var parameter = "+" + diff;
			_view.SetParameterText(parameter);
		}
	}
}
