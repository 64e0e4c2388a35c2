/*
 * Combines the owned unit arrays with the garrison entries.
 */
namespace Net.Summary
{
	public class UnitSummary
	{
		public UnitOwnedSummary owned;

		public UnitGarrisonSummary[] garrisons;
	}
}
