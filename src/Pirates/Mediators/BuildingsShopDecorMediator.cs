using Pirates.BuildingsShop;
using Pirates.UI.Views;

namespace Pirates.Mediators
{
	/// <summary>
	/// 2: The decor tab's mediator does nothing beyond what the base class already provides, apart
	/// from typing its view.
	/// </summary>
	public class BuildingsShopDecorMediator : BuildingShopTabBaseMediator
	{
		public BuildingsShopDecorMediator()
		{
		}

		public override void Mediate(BuildingShopTabBaseView view)
		{
			this.View = view as BuildingsShopDecorView;
		}
	}
}
