/*
 * Hero window tabs numbered implicitly: MAIN 0, SETS 1, BONUSES 2, SKILLS 3.
 */
namespace Pirates.UI.Types
{
	public enum HeroWindowTypes
	{
		MAIN,
		SETS,
		BONUSES,
		SKILLS
	}
}
