/*
 * Event item kinds numbered implicitly from None at zero to ResurrectUnits at four.
 */
namespace Pirates.UI.Models
{
	public enum EventItemType
	{
		None,
		Monster,
		Researches,
		CreateUnits,
		ResurrectUnits
	}
}
