/*
 * Assigns the incoming tab view as the production tab view; an `as` cast leaves View null for any
 * other view type.
 */
using Pirates.BuildingsShop;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.Mediators
{
	public class BuildingsShopProductionMediator : BuildingShopTabBaseMediator
	{
		public BuildingsShopProductionMediator()
		{
		}

		public override void Mediate(BuildingShopTabBaseView view)
		{
			this.View = view as BuildingsShopProductionView;
		}
	}
}
