/*
 * Assigns the view handed to the shared tab mediator as the defence tab view; View becomes null
 * when it is another type.
 */
using Pirates.BuildingsShop;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public class BuildingsShopDefenceMediator : BuildingShopTabBaseMediator
	{
		public BuildingsShopDefenceMediator()
		{
		}

		public override void Mediate(BuildingShopTabBaseView view)
		{
			this.View = view as BuildingsShopDefenceView;
		}
	}
}
