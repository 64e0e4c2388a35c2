/*
 * Node of UnitPath holding world coordinates, a direction flag and both links. Position divides by
 * SquareSize to give grid units. Hash sums direction and coordinates, so (1, 2) and (2, 1) with
 * the same direction collide.
 */
namespace Locations.PathSearchers
{
	public class UnitPathEntry
	{
		public UnitPathEntry Next;
		public UnitPathEntry Prev;
		public int X;
		public int Y;
		public byte Direction;

		public Point Coords { get { return new Point(X, Y); } }
		public PointF Position { get { return Coords/PathSearchConstants.SquareSize; } }
		
		public void SetUp(int x, int y, byte direction, UnitPathEntry next = null, UnitPathEntry prev = null)
		{
			X = x;
			Y = y;
			Direction = direction;
			Next = next;
			Prev = prev;
		}

		public int Hash()
		{
			int result = Direction;
			result += X;
			result += Y;

			return result;
		}
	}
}
