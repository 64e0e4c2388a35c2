/*
 * Military detail tabs numbered implicitly: General 0, Troops 1, History 2.
 */
namespace Pirates.UI.Models
{
	public enum ContentMilitaryDetailType
	{
		General,
		Troops,
		History
	}
}
