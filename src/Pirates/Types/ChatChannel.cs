/*
 * Chat channels with explicit values: COMMON at zero, CLAN at one.
 */
namespace Pirates.Types
{
	public enum ChatChannel
	{
		COMMON		= 0x00,
		CLAN		= 0x01
	}
}
