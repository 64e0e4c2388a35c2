/// <summary>
/// How a clan takes new members; the value is the index of the type the clan's editor sends.
/// </summary>
public enum ClanType
{
	ClanOpen,
	ClanInvitation,
	ClanClose
}
