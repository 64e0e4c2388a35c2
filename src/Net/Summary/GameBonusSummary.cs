/*
 * Describes one game bonus with its two ids, its remaining time and its time to start.
 */
namespace Net.Summary
{
	public class GameBonusSummary
	{
		public int id;

		public int bonusId;

		public long remainingTime;

		public long timeToStart;
	}
}
