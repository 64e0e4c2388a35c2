/*
 * Finds grid paths with A* over a byte cost grid whose width and height are padded up to powers of
 * two, so a cell's flat index is (y << mGridYLog2) + x. Callers mark cells through WeightCell and
 * SetFreeCell, where 0 blocks a cell and any other value is the cost of entering it, and then call
 * FindPath. FindPath keeps per-cell search state in mCalcGrid and pushes cell indices into mOpen,
 * whose comparer reads F from that same array. A found path is rebuilt by following parent
 * coordinates back from the end, and it is returned end first.
 */
using System;
using System.Collections.Generic;

namespace Common.Locations.Managers.PathSearcher.Astar
{
	public class AStar
	{
		/// <summary>
		/// Per-cell search state: F and G costs, parent coordinates, and a Status mark that is
		/// compared against the current search's open and closed values.
		/// </summary>
		internal struct PathFinderNodeFast
		{
			public int F;
			public int G;
			public ushort PX;
			public ushort PY;
			public byte Status;
		}

		public struct PathFinderNode
		{
			public int F;
			public int G;
			public int H;
			public int X;
			public int Y;
			public int PX;
			public int PY;
		}

		/// <summary>
		/// Orders cell indices by the F of the mCalcGrid entry each one points at. It holds the
		/// array itself, so it compares the values FindPath writes there.
		/// </summary>
		internal class ComparePFNodeMatrix : IComparer<int>
		{
			private PathFinderNodeFast[] mMatrix;

			public ComparePFNodeMatrix(PathFinderNodeFast[] matrix)
			{
				mMatrix = matrix;
			}

			public int Compare(int a, int b)
			{
				if (mMatrix[a].F> mMatrix[b].F)
					return 1;
				else if (mMatrix[a].F< mMatrix[b].F)
					return -1;
				return 0;
			}
		}

		/// <summary>
		/// Nodes from the end back to the start, filled while a found path is rebuilt.
		/// </summary>
		List<PathFinderNode> mClose = new List<PathFinderNode>();

		PriorityQueueB<int> mOpen;
		PathFinderNodeFast[] mCalcGrid;
		int mH;
		int mLocation;
		int mNewLocation;
		ushort mLocationX;
		ushort mLocationY;
		ushort mNewLocationX;
		ushort mNewLocationY;
		int mCloseNodeCounter;
		ushort mGridX;
		ushort mGridY;
		ushort mGridXMinus1;
		/// <summary>
		/// Log2 of the padded width, used as the shift for y in flat indexes: with a 64-wide grid
		/// it is 6, so cell (3, 2) is index 131.
		/// </summary>
		ushort mGridYLog2;

		bool mStopped = true;
		bool mDiagonals = true;
		/// <summary>
		/// Weight on the Manhattan distance in the heuristic: a cell 4 across and 2 down from the
		/// end gets H = 18.
		/// </summary>
		int mHEstimate = 3;
		bool mHeavyDiagonals = true;
		/// <summary>
		/// FindPath gives up and returns null once more than this many cells have been closed.
		/// </summary>
		int mSearchLimit = 200000;
		public const byte OpenCell = 1;
		public const byte CloseCell = 0;

		public AStar(int width, int height, bool diagonal = true)
		{
			// Example: 100 by 50 pads to 128 by 64. Only the 100 by 50 corner is open, and the
			// rest stays 0, which blocks it.
			int widthOf2 = powerOf2(width);
			int heightOf2 = powerOf2(height);
			mGrid = createGrid(width, height, widthOf2, heightOf2);

			mGridX = (ushort)(mGrid.GetUpperBound(0) + 1);
			mGridY = (ushort)(mGrid.GetUpperBound(1) + 1);
			mGridXMinus1 = (ushort)(mGridX - 1);
			mGridYLog2 = (ushort)Math.Log(mGridX, 2);

			if (Math.Log(mGridX, 2) != (int)Math.Log(mGridX, 2)||
				Math.Log(mGridY, 2) != (int)Math.Log(mGridY, 2))
				throw new Exception("Invalid Grid, size in X and Y must be power of 2");

			if (mCalcGrid == null || mCalcGrid.Length != (mGridX * mGridY))
				mCalcGrid = new PathFinderNodeFast[mGridX * mGridY];

			// The comparer keeps this array, so mCalcGrid must stay the same instance for the
			// queue to order by current F values.
			mOpen = new PriorityQueueB<int>(new ComparePFNodeMatrix(mCalcGrid));

			Diagonals = diagonal;
		}

		byte[,] mGrid;
		public byte[,] Grid
		{
			get { return mGrid; }
		}

		/// <summary>
		/// Smallest power of two not below number: 100 gives 128, 64 stays 64, and 0 or 1 give 1.
		/// </summary>
		int powerOf2(int number)
		{
			int value = 1;
			while (value < number)
				value <<= 1;
			return value;
		}

		byte[,] createGrid(int width, int height, int widthOf2, int heightOf2)
		{
			byte[,] grid = new byte[widthOf2, heightOf2];
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					grid[x, y] = OpenCell;
			return grid;
		}

		bool Diagonals
		{
			get { return mDiagonals; }
			set
			{
				mDiagonals = value;

				if (mDiagonals)
				{
					// The first four entries are straight steps and the last four are diagonals.
					// FindPath relies on this order when it treats i > 3 as diagonal.
					mDirection = new sbyte[,]{
					{ 0, -1 } , { 1, 0 }, { 0, 1 }, { -1, 0 }, { 1, -1 }, { 1, 1 }, { -1, 1 }, { -1, -1 }
					};
				}
				else
				{
					mDirection = new sbyte[,]{
					{ 0, -1 } , { 1, 0 }, { 0, 1 }, { -1, 0}
					};
				}
			}
		}

		public void WeightCell(Point[] cells, byte weight = CloseCell)
		{
			foreach (var point in cells)
				mGrid[point.x, point.y] = weight;
		}

		public void SetFreeCell(Point[] cells)
		{
			WeightCell(cells, OpenCell);
		}

		public void SetFreeCell(Point position, Size size)
		{
			WeightCell(position, size, OpenCell);
		}

		/// <summary>
		/// Fills the size rectangle starting at position, skipping cells at or past the grid's
		/// upper bounds.
		/// </summary>
		public void WeightCell(Point position, Size size, byte weight = CloseCell)
		{
			for (int x = position.x; x < position.x + size.width; x++)
				for (int y = position.y; y < position.y + size.height; y++)
					if (mGrid.GetLength(0) > x && mGrid.GetLength(1) > y)
						mGrid[x, y] = weight;
		}

		// Find Path
		bool mFound = false;
		sbyte[,] mDirection;

		int mEndLocation;
		int mNewG;
		byte mOpenNodeValue = 1;
		byte mCloseNodeValue = 2;

		/// <summary>
		/// Returns the cells from end back to start, both included, or null when the end is
		/// unreachable or the search limit is hit.
		/// </summary>
		public Point[] FindPath(Point start, Point end)
		{
			mFound = false;
			mStopped = false;
			mCloseNodeCounter = 0;
			// Open and closed marks move up by 2 on each search, so marks left by earlier searches
			// no longer match and mCalcGrid only needs clearing when the marks wrap around. Open
			// stays odd and closed stays even.
			mOpenNodeValue += 2;
			mCloseNodeValue += 2;
			// The closed value climbs 4, 6 … 254 and then wraps to 0. Only then is mCalcGrid
			// cleared and the marks restarted at 3 and 4.
			if (mCloseNodeValue == 0)
			{
				Array.Clear(mCalcGrid, 0, mCalcGrid.Length);
				mOpenNodeValue = 3;
				mCloseNodeValue = 4;
			}
			mOpen.Clear();
			mClose.Clear();

			mLocation = (start.y << mGridYLog2) + start.x;
			mEndLocation = (end.y << mGridYLog2) + end.x;
			// The start's parent is itself, which is how path rebuilding knows where to stop.
			mCalcGrid[mLocation].G = 0;
			mCalcGrid[mLocation].F = mHEstimate;
			mCalcGrid[mLocation].PX = (ushort)start.x;
			mCalcGrid[mLocation].PY = (ushort)start.y;
			mCalcGrid[mLocation].Status = mOpenNodeValue;

			mOpen.Push(mLocation);

			while (mOpen.Count > 0)
			{
				// A cell is pushed again when a cheaper route reaches it, so stale copies of
				// already closed cells get popped and skipped here.
				mLocation = mOpen.Pop();

				//Is it in closed list? means this node was already processed
				if (mCalcGrid[mLocation].Status == mCloseNodeValue)
					continue;

				// Inverse of the flat index: the low bits give x and the shifted part gives y.
				mLocationX = (ushort)(mLocation & mGridXMinus1);
				mLocationY = (ushort)(mLocation >> mGridYLog2);

				if (mLocation == mEndLocation)
				{
					mCalcGrid[mLocation].Status = mCloseNodeValue;
					mFound = true;
					break;
				}

				if (mCloseNodeCounter > mSearchLimit)
				{
					mStopped = true;
					return null;
				}

				//Lets calculate each successors
				for (int i = 0; i < (mDiagonals ? 8 : 4); i++)
				{
					// Coordinates are unsigned, so a step left from x = 0 wraps to 65535 and is
					// rejected by the bounds check.
					mNewLocationX = (ushort)(mLocationX + mDirection[i, 0]);
					mNewLocationY = (ushort)(mLocationY + mDirection[i, 1]);
					mNewLocation = (mNewLocationY << mGridYLog2) + mNewLocationX;

					if (mNewLocationX >= mGridX || mNewLocationY >= mGridY)
						continue;

					// Unbrekable cell check here
					if (mGrid[mNewLocationX, mNewLocationY] == 0)
					{
						continue;
					}

					// Diagonal steps cost the target weight times 2.41, truncated: weight 1 costs
					// 2 and weight 3 costs 7. Straight steps cost the weight itself.
					if (mHeavyDiagonals && i > 3)
						mNewG = mCalcGrid[mLocation].G + (int)(mGrid[mNewLocationX, mNewLocationY] * 2.41);
					else
						mNewG = mCalcGrid[mLocation].G + mGrid[mNewLocationX, mNewLocationY];

					// A cell already reached in this search is updated only when the new G is
					// strictly lower. A closed cell updated this way is reopened.
					if ((mCalcGrid[mNewLocation].Status == mOpenNodeValue ||
						mCalcGrid[mNewLocation].Status == mCloseNodeValue) &&
						mCalcGrid[mNewLocation].G <= mNewG)
					{
						continue;
					}

					mCalcGrid[mNewLocation].PX = mLocationX;
					mCalcGrid[mNewLocation].PY = mLocationY;
					mCalcGrid[mNewLocation].G = mNewG;

					mH = mHEstimate * (Math.Abs(mNewLocationX - end.x) + Math.Abs(mNewLocationY - end.y));

					mCalcGrid[mNewLocation].F = mNewG + mH;

					mOpen.Push(mNewLocation);
					mCalcGrid[mNewLocation].Status = mOpenNodeValue;
				}

				mCloseNodeCounter++;
				mCalcGrid[mLocation].Status = mCloseNodeValue;
			}


			if (mFound)
			{
				mClose.Clear();

				int posX = end.x;
				int posY = end.y;

				PathFinderNodeFast fNodeTmp = mCalcGrid[(end.y << mGridYLog2) + end.x];
				PathFinderNode fNode;
				fNode.F = fNodeTmp.F;
				fNode.G = fNodeTmp.G;
				fNode.H = 0;
				fNode.PX = fNodeTmp.PX;
				fNode.PY = fNodeTmp.PY;
				fNode.X = end.x;
				fNode.Y = end.y;

				// Walks the parent links until it reaches the start, whose parent is itself.
				while (fNode.X != fNode.PX || fNode.Y != fNode.PY)
				{
					mClose.Add(fNode);

					posX = fNode.PX;
					posY = fNode.PY;

					fNodeTmp = mCalcGrid[(posY << mGridYLog2) + posX];
					fNode.F = fNodeTmp.F;
					fNode.G = fNodeTmp.G;
					fNode.H = 0;
					fNode.PX = fNodeTmp.PX;
					fNode.PY = fNodeTmp.PY;
					fNode.X = posX;
					fNode.Y = posY;
				}

				mClose.Add(fNode);

				mStopped = true;

				Point[] path = new Point[mClose.Count];
				for (int i = 0; i < mClose.Count; i++)
				{
					path[i].x = mClose[i].X;
					path[i].y = mClose[i].Y;
				}

				return path;
			}

			mStopped = true;
			return null;
		}
	}
}
