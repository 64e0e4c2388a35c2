/*
 * Assigns the view handed to the shared tab mediator as the army tab view; View becomes null when
 * it is another type.
 */
using Pirates.BuildingsShop;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public class BuildingsShopArmyMediator : BuildingShopTabBaseMediator
	{
		public BuildingsShopArmyMediator()
		{
		}

		public override void Mediate(BuildingShopTabBaseView view)
		{
			this.View = view as BuildingsShopArmyView;
		}
	}
}
