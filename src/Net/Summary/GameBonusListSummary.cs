/*
 * Wraps an array of game bonus summaries.
 */
using Net.Summary;

namespace Net.Summary
{
	public sealed class GameBonusListSummary
	{
		public GameBonusSummary[] bonuses;
	}
}
