/*
 * Competition kinds: None at 0 as the default, then Private and Clan.
 */
namespace Records.Initialization
{
	public enum CompetitionType
	{
		None,
		Private,
		Clan
	}
}
