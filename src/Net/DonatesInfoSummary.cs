/*
 * Donation state: capacity, free capacity and an array of per-user entries.
 */
namespace Net
{
	public class DonatesInfoSummary
	{
		public int capacity;

		public int freeCapacity;

		public DonatesSummary[] donates;
	}
}
