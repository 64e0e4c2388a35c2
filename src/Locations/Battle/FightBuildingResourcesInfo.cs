/*
 * Plain data record of an object id, a type code and an array of item counts.
 */
using Common.Data;

namespace Locations.Battle
{
	public class FightBuildingResourcesInfo
	{
		public int objectId;

		public int type;

		public ItemCount[] items;
	}
}
