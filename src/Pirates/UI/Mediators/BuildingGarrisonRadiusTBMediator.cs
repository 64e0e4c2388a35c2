/*
 * Shows the building record's triggerRange divided by 8 and rounded to one decimal place. The
 * value is read from the record itself rather than from a level entry, so it is the same at every
 * level.
 */
using Locations;
using System;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class BuildingGarrisonRadiusTBMediator : InfoUpgardeTextMediatorBase
    {
        public BuildingGarrisonRadiusTBMediator()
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
            var maxLevel = buildingInfo.GetLevel(buildingInfo.MaxLevel);
            // For example, a triggerRange of 12 gives 1.5, and 13 gives 1.625, which is shown as
            // "1.6".
            float floatvalue = buildingInfo.triggerRange / 8.0f;

            _view.SetParameterText(Math.Round(floatvalue, 1).ToString());
        }
	}
}
