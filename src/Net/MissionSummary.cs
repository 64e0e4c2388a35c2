/*
 * Pairs a mission id with a star count.
 */
namespace Net
{
	public class MissionSummary
	{
		public int id;

		public int stars;
	}
}
