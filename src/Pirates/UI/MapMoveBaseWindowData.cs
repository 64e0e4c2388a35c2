/*
 * Immutable window payload holding map coordinates, a name and a server id, all set once in the
 * constructor and exposed read-only.
 */
using Pirates.Managers;

namespace Pirates.UI
{
	public class MapMoveBaseWindowData : WindowData
	{
		private readonly Point _coords;
		private readonly string _name;
		private readonly int _serverId;

		public MapMoveBaseWindowData(Point coords, string name, int serverId)
		{
			_coords = coords;
			_name = name;
			_serverId = serverId;
		}

		public Point Coords { get { return _coords; } }
		public string Name { get { return _name; } }
		public int ServerId { get { return _serverId; } }
	}
}
