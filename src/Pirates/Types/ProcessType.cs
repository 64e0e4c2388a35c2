/*
 * Process kinds backed by int, contiguous from 0 to 10; None is last at 10, not zero, so
 * default(ProcessType) is ResearchUpgrade.
 */
namespace Pirates.Types
{
	public enum ProcessType :int
	{
		ResearchUpgrade		= 0x0,
		BldngConstruction	= 0x1,
		BldngUpgrade		= 0x2,
		BldngChType			= 0x3,
		UnitCreation		= 0x4,
		ArtifCreation		= 0x5,
		UnitHeal			= 0x6,
		ClanHelp			= 0x7,
		ReturnedMarch		= 0x8,
		March				= 0x9,
		None				= 0xa,
	}
}
