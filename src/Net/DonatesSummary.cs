/*
 * One user's donation entry: user id, count and units size.
 */
namespace Net
{
	public class DonatesSummary
	{
		public int unitsSize;

		public int count;

		public int userId;
	}
}
