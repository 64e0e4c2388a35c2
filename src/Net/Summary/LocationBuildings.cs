/*
 * Describes one building at a location: its ids, level and point, several remaining-time counters,
 * resource count, hp, boost time, shots and owner.
 */
using Net.Summary;

namespace Net.Summary
{
	public class LocationBuildings
	{
		public int objectId;

		public int id;

		public int level;

		public Point coords;

		public int upgradeRemainingTime;

		public int resourceCount;

		public int removeRemainingTime;

		public int treatmentRemainingTime;

		public int remainingHp;

		public int boosTime;

		public int remainingShots;

		public int ownerId;
	}
}
