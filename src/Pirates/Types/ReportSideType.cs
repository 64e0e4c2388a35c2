/*
 * Report sides where Undefined is 2, so the zero default is Initiator.
 */
namespace Pirates.Types
{
	public enum ReportSideType
	{
		Initiator = 0x00,
		Opponent  = 0x01,
		Undefined = 0x02,
	}  
}
