/*
 * Progress-bar mediator whose SetBuilding override writes nothing, so its view keeps only the
 * title and icon set in Mediate.
 */
using UnityEngine;
using Pirates.Records;
using Locations;

namespace Pirates.UI.Mediators
{
	public class BuildingRechargePricePBMediator : InfoUpgradeProgressBarBaseMediator
	{
		public BuildingRechargePricePBMediator()
		{

		}

		public override void SetBuilding(LocationBuilding currentBuilding)
		{
            
		}
	}
}
