
/*
 * LIGHT starts at 1, so default(DefenseType) is 0 and matches no named member.
 */
namespace Records.Initialization
{
	public enum DefenseType
	{
		LIGHT = 1,
		MEDIUM = 2,
		HEAVY = 3
	}
}
