/*
 * Wraps an array of per-achievement entries into one data object.
 */
namespace Net.Summary
{
	public class AchievementsSummary
	{
		public AchievementsSummaryComponent[] achievements;
	}
}
