/*
 * Integer rectangle with origin (x, y), width and height, stored as a mutable struct. Contains
 * accepts shared edges, IsIntersect needs a real overlap, and Intersect yields the overlapping
 * part. Union and UnionWith give the bounding region. UnionWith and Set change the instance in
 * place, while the other methods return new values.
 */
using System;
using Utilities;

namespace Map.Data
{
    public struct Region
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public int Right
        {
            get { return x + width; }
        }

        public int Bottom
        {
            get { return y + height; }
        }

        public bool IsEmpty
        {
            // Only the all-zero region counts as empty. A zero-size region elsewhere, such as
            // (10,0,0,5), is not empty.
            get { return x == 0 && y == 0 && width == 0 && height == 0; }
        }

        public bool Contains(Region region)
        {
            return region.x >= x && region.Right <= Right && region.y >= y && region.Bottom <= Bottom;
        }

        public bool IsIntersect(Region region)
        {
            // The comparisons are strict, so regions that only share an edge, such as (0,0,10,10)
            // and (10,0,5,5), do not intersect.
            return region.x < (x + width) && x < (region.x + region.width) && region.y < (y + height) && y < (region.y + region.height); 
        }

        /// <summary>
        /// Because Region is a struct, calling this on a copy, such as a value read from a
        /// property, changes only that copy.
        /// </summary>
        public void UnionWith(Region region)
        {
            // Example: (0,0,10,10) united with (5,5,10,2) gives xl 0, xr 15, yl 0 and yh 10, which
            // is the region (0,0,15,10).
            var xl = Math.Min(x, region.x);
            var xr = Math.Max(x + width, region.x + region.width);
            var yl = Math.Min(y, region.y);
            var yh = Math.Max(y + height, region.y + region.height);

            x = xl;
            width = xr - xl;
            y = yl;
            height = yh - yl;
        }
        /// <summary>
        /// Returns a new overlapping region and leaves this instance unchanged.
        /// </summary>
        public Region IntersectWidth(Region region)
        {
            return Intersect(this, region);
        }
        
        public static Region Union(Region a, Region b)
        {
            var xl = Math.Min(a.x, b.x);
            var xr = Math.Max(a.x + a.width, b.x + b.width);
            var yl = Math.Min(a.y, b.y);
            var yh = Math.Max(a.y + a.height, b.y + b.height);

            return new Region
            {
                x = xl,
                y = yl,
                width = xr - xl,
                height = yh - yl
            };
        }
        
        public static Region Intersect(Region a, Region b)
        {
            int xl = Math.Max(a.x, b.x);
            int xr = Math.Min(a.x + a.width, b.x + b.width);
            int yl = Math.Max(a.y, b.y);
            int yh = Math.Min(a.y + a.height, b.y + b.height);

            // Touching regions pass this test and give a zero-size side; for example, (0,0,10,10)
            // with (10,0,5,5) gives (10,0,0,5). Disjoint regions fall through to the all-zero
            // region, which IsEmpty reports as empty.
            if (xr >= xl && yh >= yl)
            {
                return new Region
                {
                    x = xl,
                    y = yl,
                    width = xr - xl,
                    height = yh - yl
                };
            }

            return new Region();
        }

        /// <summary>
        /// Serializes current Region as JSON string
        /// </summary>
        public string ToJson()
        {
            // The doubled braces print literal braces, and the keys are not quoted. For example, x
            // 1, y 2, width 3 and height 4 give {x:1, y:2, width:3, height:4}.
            return string.Format("{{x:{0}, y:{1}, width:{2}, height:{3}}}", x, y, width, height);
        }

        /// <summary>
        /// Sets new values to current object.
        /// </summary>
        /// <param name="x">Origin X</param>
        /// <param name="y">Origin Y</param>
        /// <param name="width">Region width</param>
        /// <param name="height">Region height</param>
        public void Set(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
