/*
 * System message kinds with explicit hex values, contiguous from UNKNOWN at zero to
 * COMPETITION_WIN at twelve, written 0x0c.
 */
namespace Pirates.UI.Types
{
	public enum SystemMessageType
	{
		UNKNOWN				= 0x00,
		PROMOTE				= 0x01,
		DEMOTE				= 0x02,
		CLAN_INVITE			= 0x03,
		REQUEST_APPROVED	= 0x04,
		REQUEST_REJECTED	= 0x05,
		EXCLUDE_FROM_CLAN	= 0x06,
		CLAN_WALL_RECORD	= 0x07,
		CLAN_CAPTAIN		= 0x08,
		CHECKPOINT_PASSED	= 0x09,
		CLAN_PLACE_OF_POWER	= 0x0a,
		LEFT_CLAN			= 0x0b,
		COMPETITION_WIN		= 0x0c,
	}
}
