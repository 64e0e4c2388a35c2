/*
 * Fixed-size list with one int slot per TStatsModifier value, starting at 0 and indexable by the
 * enum. Reset zeroes every slot, and Hash is the sum of all slots.
 */
using System.Collections.Generic;
using System.Linq;

namespace Locations.Battle.Stats
{
    public class StatsModifiersData : List<int>
    {
        public StatsModifiersData()
            : base(new int[EnumUtils.GetCount<TStatsModifier>()])
        {
        }

        public int this[TStatsModifier index]
        {
            get { return this[(int)index]; }
            set { this[(int)index] = value; }
        }

        public void Reset()
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] = 0;
            }
        }

        public int Hash
        {
            get { return this.Sum(); }
        }
    }
}
