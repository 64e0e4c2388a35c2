/*
 * List of hero entries in which HeroCount sums each entry's Count, so an empty list gives 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Locations.Battle
{
	public class FightHeroesInfo : List<FightHeroInfo>
	{
		public FightHeroesInfo()
		{
		}

		public FightHeroesInfo(IEnumerable<FightHeroInfo> enumerable) : base(enumerable)
		{
		}

		public int HeroCount
		{
			get { return this.Sum(h => h.Count); }
		}
	}
}
