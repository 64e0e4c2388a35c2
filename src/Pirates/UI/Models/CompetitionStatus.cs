/*
 * Competition states: Active 0, the default, then Waiting 1 and Completed 2.
 */
namespace Pirates.UI.Models
{
	public enum CompetitionStatus
	{
		Active 		= 0x00,
		Waiting 	= 0x01,
		Completed 	= 0x02,
	}
}
