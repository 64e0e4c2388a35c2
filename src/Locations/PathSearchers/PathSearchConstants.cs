/*
 * Grid size, path limits and unit scale shared by the path searchers; MaxCoordinate follows from
 * them: 48 × 8 − 1 = 383.
 */
namespace Locations.PathSearchers
{
	public class PathSearchConstants
	{
		public const int MaxGeodataSize = 48;
		public const int MaxGeodataIndex = 47;
		public const int MaxPathLength = 672;
		public const int SquareSize = 8;
		public const int MaxCoordinate = MaxGeodataSize * SquareSize - 1;
		public const int IslandPartSize = 16;
		public const int IslandLandingOffset = 3;
	}
}
