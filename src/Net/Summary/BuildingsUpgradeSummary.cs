/*
 * Several object ids upgraded together, sharing one instant flag.
 */
namespace Net.Summary
{
	public class BuildingsUpgradeSummary
	{
		public int[] objectIds;

		public bool instant;
	}
}
