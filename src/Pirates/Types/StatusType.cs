/*
 * Status kinds with explicit, contiguous values: None 0, Vip 1, Clan 2.
 */
namespace Pirates.Types
{
	public enum StatusType
	{
		None 		= 0x00,
		Vip 		= 0x01,
		Clan 		= 0x02
	}
}
