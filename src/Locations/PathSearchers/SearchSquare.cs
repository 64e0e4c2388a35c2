/*
 * Mutable record of one grid square for a search: its coordinates, a byte mask and two flags;
 * Coords builds a Point from X and Y.
 */
namespace Locations.PathSearchers
{
	public class SearchSquare
	{
		public int X;
		public int Y;
		public byte Mask;
		public bool AddToSearch;
		public bool IsBoundary;

		public SearchSquare()
		{
		}

		public SearchSquare(int x, int y, byte mask)
		{
			X = x;
			Y = y;
			Mask = mask;
		}

		public Point Coords{get { return new Point(X, Y); } }
	}
}
