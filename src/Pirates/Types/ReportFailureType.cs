/*
 * Report failure reasons backed by int, contiguous from NoFailure at zero through AssaultStarted
 * at eleven, so default(ReportFailureType) is NoFailure.
 */
namespace Pirates.Types
{
	public enum ReportFailureType : int
	{
		NoFailure					= 0x00,
		SingleClanUsers				= 0x01,
		DifferentClanUsers			= 0x02,
		LocationNotFound			= 0x03,
		ShieldActivated			    = 0x04,
		DepositIsBusyByAnotherUser	= 0x05,
		NoOneOnDeposit				= 0x06,
		UserNotInClan				= 0x07,
		NotEnoughEnergy				= 0x08,
		ClanHallIsFull				= 0x09,
		ArmyCampIsFull				= 0x0A,
		AssaultStarted              = 0x0B,
	}
}
