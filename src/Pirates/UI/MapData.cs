/*
 * Immutable carriers that hand a map cell's coordinates and server id to a window. The deposit
 * mediator reads MapDepositInfoWindowData as its own data and opens the favourite editor with an
 * EditorFavouriteWindowData built from the same pair.
 */
namespace Pirates.UI
{
	using Managers;

	public class MapDepositInfoWindowData : WindowData
	{
		private readonly Point _coords;
		private readonly int _serverId;

		public MapDepositInfoWindowData(Point coords, int serverId)
		{
			_coords = coords;
			_serverId = serverId;
		}

		public Point Coords
		{
			get { return _coords; }
		}

		public int ServerId
		{
			get { return _serverId; }
		}
	}

	public class EditorFavouriteWindowData : WindowData
	{
		private readonly Point _coords;
		private readonly int _serverId;

		public EditorFavouriteWindowData(Point coords, int serverId)
		{
			_coords = coords;
			_serverId = serverId;
		}

		public Point Coords
		{
			get { return _coords; }
		}

		public int ServerId
		{
			get { return _serverId; }
		}
	}
}
