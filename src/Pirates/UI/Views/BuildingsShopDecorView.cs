/*
 * Empty subclass of BuildingShopTabBaseView that gives this tab its own type.
 */
using Pirates.BuildingsShop;
using UnityEngine;

namespace Pirates.UI.Views
{
	public class BuildingsShopDecorView : BuildingShopTabBaseView
	{

	}
}
