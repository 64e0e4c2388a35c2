/*
 * Encodes the eight movement directions as single-bit byte flags, so a set of directions fits in
 * one byte mask. It converts between a direction, its opposite and its grid offset, and finds the
 * direction of a given offset. The x axis comes first: UP and DOWN step x by +1 and −1, LEFT and
 * RIGHT step y by −1 and +1, and each diagonal combines those steps. The offset-to-direction and
 * direction-to-offset methods are exact inverses over the eight unit offsets.
 */
namespace Locations.PathSearchers
{
	public class MoveDirection
	{
		public const byte NONE          = 0;
		public const byte UP			= 1;
		public const byte DOWN			= 2;
		public const byte LEFT			= 4;
		public const byte RIGHT			= 8;
		public const byte UP_LEFT		= 16;
		public const byte UP_RIGHT		= 32;
		public const byte DOWN_LEFT		= 64;
		public const byte DOWN_RIGHT	= 128;

		public const byte ALL = 255;
		/// <summary>
		/// Diagonal bits only: 16 + 32 + 64 + 128 = 240, so ANDing a mask with it keeps just its
		/// diagonal directions.
		/// </summary>
		public const byte DIAGONAL_DIRECTIONS = 240;

		/// <summary>
		/// Straight directions come first; PathDetalizer loops over this array and keeps the first
		/// candidate on ties, so this order decides between equal steps.
		/// </summary>
		public static readonly byte[] ALL_DIRECTIONS = new[]{ UP, DOWN, LEFT, RIGHT, UP_LEFT, UP_RIGHT, DOWN_LEFT, DOWN_RIGHT };
		
		/// <summary>
		/// True when any diagonal bit is set, so a mask mixing straight and diagonal bits also
		/// counts as diagonal.
		/// </summary>
		public static bool IsDiagonal(byte direction){ return 0 != (direction & DIAGONAL_DIRECTIONS); }
		
		/// <summary>
		/// Only the eight single-bit values have an opposite; NONE and multi-bit masks fall through
		/// to NONE.
		/// </summary>
		public static byte GetAntiDirection(byte direction)
		{
			switch (direction)
			{
				case UP: return DOWN;
				case DOWN: return UP;
				case LEFT: return RIGHT;
				case RIGHT: return LEFT;
				case UP_LEFT: return DOWN_RIGHT;
				case UP_RIGHT: return DOWN_LEFT;
				case DOWN_LEFT: return UP_RIGHT;
				case DOWN_RIGHT: return UP_LEFT;
			}
			
			return NONE;
		}

		/// <summary>
		/// Offsets outside −1..1 and (0, 0) give NONE; for example (1, −1) gives UP_LEFT, matching
		/// GetOffsetByDirection(UP_LEFT).
		/// </summary>
		public static byte GetDirectionByOffset(int x, int y)
		{
			switch (x)
			{
				case -1:
					switch (y)
					{
						case -1: return DOWN_LEFT;
						case 0: return DOWN;
						case 1: return DOWN_RIGHT;
					}
					break;
				case 0:
					switch (y)
					{
						case -1: return LEFT;
						case 1: return RIGHT;
					}
					break;
				case 1:
					switch (y)
					{
						case -1: return UP_LEFT;
						case 0: return UP;
						case 1: return UP_RIGHT;
					}
					break;
			}

			return NONE;
		}

		public static byte GetDirectionByOffset(Point coords)
		{
			return GetDirectionByOffset(coords.x, coords.y);
		}

		/// <summary>
		/// Two straight directions on different axes combine into their diagonal, so LEFT with UP
		/// gives UP_LEFT. A diagonal paired with a straight direction that cancels one of its parts
		/// leaves the other part, so UP_LEFT with DOWN gives LEFT. Any other pair, including a
		/// direction with itself, gives NONE.
		/// </summary>
		public static byte GetDirection(byte direction1, byte direction2)
		{
			switch (direction1)
			{
				case UP:
					switch (direction2)
					{
						case LEFT: return UP_LEFT;
						case RIGHT: return UP_RIGHT;
					}
					break;
				case DOWN:
					switch (direction2)
					{
						case LEFT: return DOWN_LEFT;
						case RIGHT: return DOWN_RIGHT;
					}
					break;
				case LEFT:
					switch (direction2)
					{
						case UP: return UP_LEFT;
						case DOWN: return DOWN_LEFT;
					}
					break;
				case RIGHT:
					switch (direction2)
					{
						case UP: return UP_RIGHT;
						case DOWN: return DOWN_RIGHT;
					}
					break;
				case UP_LEFT:
					switch (direction2)
					{
						case DOWN: return LEFT;
						case RIGHT: return UP;
					}
					break;
				case UP_RIGHT:
					switch (direction2)
					{
						case DOWN: return RIGHT;
						case LEFT: return UP;
					}
					break;
				case DOWN_LEFT:
					switch (direction2)
					{
						case UP: return LEFT;
						case RIGHT: return DOWN;
					}
					break;
				case DOWN_RIGHT:
					switch (direction2)
					{
						case UP: return RIGHT;
						case LEFT: return DOWN;
					}
					break;
			}

			return NONE;
		}

		/// <summary>
		/// Unlike GetDirectionByOffset, any value other than the eight single flags throws instead
		/// of returning NONE.
		/// </summary>
		public static Point GetOffsetByDirection(byte direction)
		{
			switch (direction)
			{
				case UP: return new Point(1, 0); //Right
				case DOWN: return new Point(-1, 0); //Left
				case LEFT: return new Point(0, -1); //Up
				case RIGHT: return new Point(0, 1); //Down
				case UP_LEFT: return new Point(1, -1); //Right-up
				case UP_RIGHT: return new Point(1, 1); //Right-down
				case DOWN_LEFT: return new Point(-1, -1); //Left-up
				case DOWN_RIGHT: return new Point(-1, 1); //Left-down
			}
			throw new System.Exception("Invalid direction in TMoveDirection.GetOffsetByDirection.");
		}
		
		public static Point GetNextSquare(byte direction, Point coords)
		{
			switch (direction)
			{
				case UP: return new Point(coords.x + 1, coords.y); //Right
				case DOWN: return new Point(coords.x - 1, coords.y); //Left
				case LEFT: return new Point(coords.x, coords.y - 1); //Up
				case RIGHT: return new Point(coords.x, coords.y + 1); //Down
				case UP_LEFT: return new Point(coords.x + 1, coords.y - 1); //Right-up
				case UP_RIGHT: return new Point(coords.x + 1, coords.y + 1); //Right-down
				case DOWN_LEFT: return new Point(coords.x - 1, coords.y - 1); //Left-up
				case DOWN_RIGHT: return new Point(coords.x - 1, coords.y + 1); //Left-down
			}
			
			throw new System.Exception("Invalid direction in TMoveDirection.GetNextSquare: "+direction);
		}
	}
}
