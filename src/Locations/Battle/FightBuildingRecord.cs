/*
 * Plain data for one fight building: identity, level, hit points, shots and position.
 */
using Pirates;

namespace Locations.Battle
{
	public class FightBuildingRecord
	{
		public int objectId;
		public int id;
		public int level;
		public int hp;
		public int shots;
		public Point coords;
	}
}
