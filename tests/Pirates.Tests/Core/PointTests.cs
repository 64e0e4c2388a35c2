/*
 * Exercises the integer cell type Point and its float counterpart PointF: arithmetic, squared
 * length, scaling, equality, float-to-int conversion, distances, angles in radians, bounds checks
 * against Size and a placeholder format string.
 */
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Core
{
    public class PointTests
    {
        [Fact]
        public void CellArithmeticAsThePathSearchUsesIt()
        {
            var from = new Point(2, 3);
            var to = new Point(5, 7);

            Assert.Equal(new Point(3, 4), to - from);
            // The difference (3,4) gives 9 + 16 = 25.
            Assert.Equal(25, (to - from).SqrLength);
            Assert.Equal(new Point(40, 56), to * 8);
            Assert.Equal(to, (to * 8) / 8);
            Assert.True(from + new Point(3, 4) == to);
            Assert.True(to.Equals(5, 7));
            // The conversion drops the fraction here: 2.9 becomes 2 and 3.5 becomes 3.
            Assert.Equal(new Point(2, 3), (Point)(new PointF(2.9f, 3.5f)));
        }

        [Fact]
        public void DistanceAngleAndAreaAsTheMapUsesThem()
        {
            var from = new Point(1, 1);
            var to = new Point(4, 5);

            // A 3-4-5 triangle: the step (3,4) is 5 long, and the ref overload gives the same.
            Assert.Equal(5f, Point.Distance(from, to), 4);
            Assert.Equal(5f, Point.Distance(ref from, ref to), 4);
            // A step straight along +y has an angle of π/2.
            Assert.Equal(Mathf.PI / 2f, Point.Angle(new Point(0, 0), new Point(0, 3)), 4);
            Assert.Equal(4.5f, PointF.Distance(new PointF(0f, 0f), new PointF(2.7f, 3.6f)), 4);
            Assert.True(new Size(10, 8).Contains(new Point(9, 7)));
            // Contains excludes the upper bound, so x 10 falls outside width 10 while 9 is inside.
            Assert.False(new Size(10, 8).Contains(new Point(10, 0)));
            Assert.Equal("x:4, y:5", to.ToString("x:{x}, y:{y}"));
        }
    }
}
