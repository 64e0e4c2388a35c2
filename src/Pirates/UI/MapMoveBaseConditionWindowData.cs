/*
 * Immutable data for the base-move conditions window. It holds the target coordinates, the server
 * id, and the item record whose id and level the mediator passes to the buy-and-use action.
 */
using Map;
using Pirates.Managers;
using Records.Initialization;

namespace Pirates.UI
{
	public class MapMoveBaseConditionWindowData : WindowData
	{
		private readonly Point _coords;
		private readonly int _serverId;
		private readonly ItemRecord _item;

		public MapMoveBaseConditionWindowData(Point coords, int serverId, ItemRecord item)
		{
			_coords = coords;
			_serverId = serverId;
			_item = item;
		}

		public Point Coords
		{
			get { return _coords; }
		}

		public int ServerId
		{
			get { return _serverId; }
		}

		public ItemRecord Item
		{
			get { return _item; }
		}
	}
}
