using System;

namespace Locations.PathSearchers
{
	internal class PathSearchHelper
	{
		private const int Range = 4;
		/// <summary>
		/// Spreads units that share a target: id % 3 picks the target itself or one of two points
		/// Range away from it, perpendicular to the travel line.
		/// </summary>
		public static Point GetEndPoint(Point from, Point to, int id)
		{
			if (id % 3 == 0 || from == to)
			{
				//В 1/3 случаев выдаем всегда одну конечную точку
				return to;
			}

			// Travel along x only: the perpendicular is straight along y, so no square root is
			// needed.
			if (from.y == to.y)
			{
				//Если координата у одна, то разница по х будет на одном и том же угле, поэтому не вычисляется
				return new Point(to.x, to.y + (id % 3 == 1 ? Range : -Range));
			}
			
			int sqrLength = (from - to).SqrLength;

			// (x, y) is the travel vector (dx, dy) turned a quarter-turn and scaled to length
			// Range. For example dx=3, dy=4 gives y=round(4*3/5)=2 and x=-round(4*4*1/5)=-3.
			Int32 y = MathHelper.Round(Range * (to.x - from.x) * Math.Sign(to.y - from.y) / Math.Sqrt(sqrLength));
			Int32 x = -MathHelper.Round(Range * Math.Abs(to.y - from.y) / Math.Sqrt(sqrLength));

			if (id % 3 == 2)
			{
				x = -x;
				y = -y;
			}

			return to + new Point(x, y);
		}
	}
}
