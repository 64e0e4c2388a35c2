/*
 * Skill categories numbered implicitly: MAIN 0, the default, and MONSTER 1.
 */
namespace Pirates.UI.Types
{
	public enum SkillCategoryTypes
	{
		MAIN,
		MONSTER
	}
}
