/*
 * Holds the string keys for the main and monster skill trees.
 */
namespace Pirates.UI.Types
{
	public class SkillKeyTypes
	{
		public const string MAIN = "main";
		public const string MONSTER = "hero_skill_tree_motster";
	}
}
