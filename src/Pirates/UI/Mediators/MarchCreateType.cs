/*
 * March kinds with explicit, contiguous values, Attack at zero through Support at five.
 */
namespace Pirates.UI.Mediators
{
	public enum MarchCreateType
	{
		Attack 				= 0x00,
		AutoAttack 			= 0x01,
		Spy 				= 0x02,
		Storm 				= 0x03,
		Capture 			= 0x04,
		Support				= 0x05,
	}
}
