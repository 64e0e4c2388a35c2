/*
 * Associates a fight id with an array of item counts.
 */
using Common.Data;

namespace Net {
	public class FightItemsSummary {
		public long fightId;
		public ItemCount[] items;
	}
}
