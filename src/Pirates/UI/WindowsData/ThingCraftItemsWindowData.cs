/*
 * Opening parameters: item info plus selected id and level, defaulting to zero.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
	public class ThingCraftItemsWindowData : WindowData
	{
		public CraftItemInfo Data = null;

		public int SelectedId = 0;
		public int SelectedLevel = 0;

	}
}
