/*
 * System message argument kinds numbered implicitly from WithoutArgument at zero to
 * CompetitionName at four.
 */
namespace Pirates.UI.Components
{
	public enum SystemMessageArgumentType
	{
		WithoutArgument,
		ClanStatus,
		ClanName,
		ClanLeaderName,
		CompetitionName
	}
}
