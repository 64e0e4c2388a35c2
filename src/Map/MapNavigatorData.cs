/*
 * Common base for navigator results: server, map coordinates and distance from the user.
 */
namespace Map
{
	public abstract class MapNavigatorData
	{
		public int ServerId;

		public Point Coords;

		public float Distance;
	}
}
