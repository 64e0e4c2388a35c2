/*
 * Achievement update with the same four integer fields as AchievementsSummaryComponent.
 */
namespace Net.Summary
{
	public class AchievementsUpdateSummary
	{
		public int id;

		public int completed;

		public int claimed;

		public int value;
	}
}
