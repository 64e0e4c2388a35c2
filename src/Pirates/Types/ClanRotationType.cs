/*
 * Clan membership changes numbered explicitly from one to ten; no member has value zero, so
 * default(ClanRotationType) names none of them.
 */
namespace Pirates.Types
{
	public enum ClanRotationType
	{
		JOIN					= 0x01,
		JOIN_INVITE				= 0x02,
		JOIN_REQUEST			= 0x03,
		LEAVE					= 0x04,
		KICK_BY_USER			= 0x05,
		KICK_BY_SYSTEM			= 0x06,
		PROMOTE_BY_USER			= 0x07,
		DEMOTE_BY_USER			= 0x08,
		DEMOTE_BY_SYSTEM		= 0x09,
		PROMOTE_TO_LEADER		= 0x0a
	}
}
