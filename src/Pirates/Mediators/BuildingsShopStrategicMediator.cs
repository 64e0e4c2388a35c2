/*
 * Assigns the incoming tab view as the strategic view from the Pirates.Views namespace; any other
 * view type leaves View null through the `as` cast.
 */
using Pirates.BuildingsShop;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.Mediators
{
	public class BuildingsShopStrategicMediator : BuildingShopTabBaseMediator
	{
		public BuildingsShopStrategicMediator()
		{
		}

		public override void Mediate(BuildingShopTabBaseView view)
		{
			this.View = view as Pirates.Views.BuildingsShopStrategicView;
		}
	}
}
