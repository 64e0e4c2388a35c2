/*
 * Holds the localized description and three button captions for the clan shop menu window.
 */
namespace Pirates.UI.Windows
{
	/// <summary>
	/// Window data
	/// </summary>
	public class ClanShopMenuEntity
	{
		public string Description;
		public string Shop;
		public string Cataloge;
		public string History;

	}
}
