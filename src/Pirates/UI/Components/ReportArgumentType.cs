/*
 * Report argument kinds numbered implicitly from WithoutArgument at zero to AttackerName at four.
 */
namespace Pirates.UI.Components
{
	public enum ReportArgumentType
	{
		WithoutArgument,
		LocationName,
		MapLocationName,
		PlayerName,
		AttackerName
	}
}
