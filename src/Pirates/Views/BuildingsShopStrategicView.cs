/*
 * Empty subclass of BuildingShopTabBaseView that gives this tab its own type.
 */
using UnityEngine;
using Pirates.BuildingsShop;

namespace Pirates.Views
{
	public class BuildingsShopStrategicView : BuildingShopTabBaseView
	{
	}
}
