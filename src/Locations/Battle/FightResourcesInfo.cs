/*
 * Indexes building resource slots by object id and sums item counts per item id across them. With
 * useAll false only warehouses are kept, and a null source leaves both empty.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Pirates.Types;

namespace Locations.Battle
{
	public class FightResourcesInfo : Dictionary<int, FightBuildingResourcesInfo>
	{
		private readonly Dictionary<int, int> _totalResources = new Dictionary<int, int>();

		public FightResourcesInfo(bool useAll, IEnumerable<FightBuildingResourcesInfo> resourcesInfos)
		{
			if (resourcesInfos == null)
			{
				return;
			}
			foreach (FightBuildingResourcesInfo buildingSlot in from info in resourcesInfos where useAll || info.type == BuildingType.Warehouse select info)
			{
                // Add throws if two kept slots share an objectId.
                Add(buildingSlot.objectId, buildingSlot);
				foreach (ItemCount itemCount in buildingSlot.items)
				{
					int count;
					if (!this._totalResources.TryGetValue(itemCount.id, out count))
					{
						count = 0;
					}
					// For example, two kept slots holding 100 and 50 of item 3 give
					// GetTotalCount(3) = 150; an unseen id gives 0.
					count += itemCount.count;
					this._totalResources[itemCount.id] = count;
				}
			}
		}

		public int GetTotalCount(int id)
		{
			int count;
			if (!_totalResources.TryGetValue(id, out count))
			{
				return 0;
			}
			return count;
		}
	}
}
