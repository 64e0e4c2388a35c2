/*
 * List of item entries in which UnitCount sums each entry's Count, so an empty list gives 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Locations.Battle
{
	public class FightItemsInfo : List<FightItemInfo>
	{
		public FightItemsInfo()
		{
		}

		public FightItemsInfo(IEnumerable<FightItemInfo> enumerable) : base(enumerable)
		{
		}

		public int UnitCount
		{
			get
			{
				return this.Sum(u => u.Count);
			}
		}
	}
}
