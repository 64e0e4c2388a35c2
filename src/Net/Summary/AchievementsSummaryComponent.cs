/*
 * Per-achievement state as integers: id, completed, claimed and value.
 */
using Common.Data;

namespace Net.Summary
{
	public class AchievementsSummaryComponent
	{
		public int id;

		public int completed;

		public int claimed;

		public int value;
	}
}
