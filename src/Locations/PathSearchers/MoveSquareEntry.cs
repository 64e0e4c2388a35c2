/*
 * Names the four quarters of a square as bit flags, so one byte holds a set of quarters. It also
 * maps between a quarter and its offset inside a 2×2 block. GetSquareTypeByOffset reads only the
 * parity of each coordinate, so it accepts absolute quarter coordinates as well as 0..1 offsets.
 */
namespace Locations.PathSearchers
{
	public class MoveSquareEntrie
	{
		public const byte NONE			= 0;
		public const byte UP_LEFT		= 1;
		public const byte UP_RIGHT		= 2;
		public const byte DOWN_LEFT		= 4;
		public const byte DOWN_RIGHT	= 8;

		public const byte ALL = 15;
		
		public static readonly byte[] ALL_ENTRIES = new[]{ UP_LEFT, UP_RIGHT, DOWN_LEFT, DOWN_RIGHT };
		
		/// <summary>
		/// The ten quarter sets used to build lookup tables: none, all four, each pair sharing a
		/// side, and each set of three.
		/// </summary>
		public static readonly byte[] AVAILABLE_ENTRIES = new byte[] { NONE, ALL, UP_LEFT | UP_RIGHT, UP_LEFT | DOWN_LEFT, DOWN_LEFT | DOWN_RIGHT, UP_RIGHT | DOWN_RIGHT, ALL - UP_LEFT, ALL - UP_RIGHT, ALL - DOWN_LEFT, ALL - DOWN_RIGHT };

		/// <summary>
		/// NONE and combined masks give (0, 0), the same offset as DOWN_LEFT.
		/// </summary>
		public static Point GetOffsetBySquareType(byte type)
		{
			switch (type)
			{
				case UP_LEFT: return new Point(1, 0);
				case UP_RIGHT: return new Point(1, 1);
				case DOWN_LEFT: return new Point(0, 0);
				case DOWN_RIGHT: return new Point(0, 1);
			}
			
			return new Point();
		}

		/// <summary>
		/// Odd x means an UP quarter and odd y a RIGHT quarter; for example (5, 2) gives UP_LEFT.
		/// </summary>
		public static byte GetSquareTypeByOffset(Point offset)
		{
			if ((offset.x & 1) == 0)
			{
				if ((offset.y & 1) == 0)
					return DOWN_LEFT;

				return DOWN_RIGHT;
			}

			if ((offset.y & 1) == 0)
				return UP_LEFT;

			return UP_RIGHT;
		}
	}
}
