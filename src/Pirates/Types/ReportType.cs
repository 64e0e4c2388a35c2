/*
 * Report kinds backed by int, contiguous from Unknown at zero to ResourceMarch at twelve; values
 * are in hex, e.g. 0x0A, ReinforcementRejected, is ten.
 */
namespace Pirates.Types
{
	public enum ReportType : int
	{
		Unknown 				= 0x00,
		Attack 					= 0x01,
		Defense 				= 0x02,
		Assault					= 0x03,
		ScoutAttack 			= 0x04,
		ScoutDefense 			= 0x05,
		NPCAttack 				= 0x06,
		NPCDestroy				= 0x07,
		ReinforcementArrived 	= 0x08,
		ReinforcementLeft		= 0x09,
		ReinforcementRejected	= 0x0A,
		ResourceYield			= 0x0B,
		ResourceMarch			= 0x0C,
	}
}
