/*
 * Holds one static table of the eight neighbour steps. Each entry pairs a step's x and y offset
 * with its direction flag, the opposite flag and a move cost. The offsets agree with
 * MoveDirection.GetOffsetByDirection for each Direction, and AntiDirection is always
 * MoveDirection.GetAntiDirection of it.
 */
namespace Locations.PathSearchers
{
	public struct OffsetInfo
	{
		public sbyte OffsetX;
		public sbyte OffsetY;

		public byte Direction;
		public byte AntiDirection;

		/// <summary>
		/// Straight steps cost 5 and diagonal steps 7, so a diagonal is cheaper than the two
		/// straight steps it replaces (10).
		/// </summary>
		public byte MoveWeight;
		
		/// <summary>
		/// Straight steps are listed first, but the order differs from
		/// MoveDirection.ALL_DIRECTIONS, so index i here is not direction i there.
		/// </summary>
		public static readonly OffsetInfo[] Offsets = new OffsetInfo[8]
		{
			new OffsetInfo { OffsetX = 1, OffsetY = 0, Direction = MoveDirection.UP, AntiDirection = MoveDirection.DOWN, MoveWeight = 5 },
			new OffsetInfo { OffsetX = -1, OffsetY = 0, Direction = MoveDirection.DOWN, AntiDirection = MoveDirection.UP, MoveWeight = 5 },
			new OffsetInfo { OffsetX = 0, OffsetY = 1, Direction = MoveDirection.RIGHT, AntiDirection = MoveDirection.LEFT, MoveWeight = 5 },
			new OffsetInfo { OffsetX = 0, OffsetY = -1, Direction = MoveDirection.LEFT, AntiDirection = MoveDirection.RIGHT, MoveWeight = 5 },
			new OffsetInfo { OffsetX = 1, OffsetY = 1, Direction = MoveDirection.UP_RIGHT, AntiDirection = MoveDirection.DOWN_LEFT, MoveWeight = 7 },
			new OffsetInfo { OffsetX = 1, OffsetY = -1, Direction = MoveDirection.UP_LEFT, AntiDirection = MoveDirection.DOWN_RIGHT, MoveWeight = 7 },
			new OffsetInfo { OffsetX = -1, OffsetY = 1, Direction = MoveDirection.DOWN_RIGHT, AntiDirection = MoveDirection.UP_LEFT, MoveWeight = 7 },
			new OffsetInfo { OffsetX = -1, OffsetY = -1, Direction = MoveDirection.DOWN_LEFT, AntiDirection = MoveDirection.UP_RIGHT, MoveWeight = 7 }
		};
	}
}
