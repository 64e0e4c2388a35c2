/*
 * Report states with Successfull as the zero default and Unknown last at three.
 */
namespace Pirates.Types
{
	public enum ReportStateType
	{
		Successfull		= 0x00,
		UnSuccessfull 	= 0x01,
		Failure			= 0x02,
		Unknown			= 0x03,
	}
}
