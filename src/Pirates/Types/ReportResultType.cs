/*
 * Report outcomes backed by int: UNDEFINED 0, WIN 1, DEFEAT 2, ERROR 3.
 */
namespace Pirates.Types
{
	public enum ReportResultType : int
	{
		UNDEFINED 					= 0x00,
		WIN 						= 0x01,
		DEFEAT 						= 0x02,
		ERROR						= 0x03
	}
}
