/*
 * Holds the rows of the clan statistics window; a ClanStatisticItemView renders each one.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
	public class ClanStatisticEntity
	{
		public List<ClanStatisticItemEntity> Items;
	}
}
