/*
 * Holds an array of building ids for one recharge message.
 */
namespace Net.Summary
{
	public class BuildingsRechargeSummary
	{
		public int[] buildings;
	}
}
