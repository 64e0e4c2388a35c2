/*
 * Window data carrying one CraftItemInfo for a crafting window.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
	public class ThingCraftWindowData : WindowData
	{
		public CraftItemInfo Data;
	}
}
