using Map;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Locations
{
    public class MapConverterTests
    {
        // A cell's centre in the scene, read back the way the map reads its clicks and camera
        // (z negated into map orientation), is the same cell; even and odd columns sit half a cell apart.
        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, 0)]
        [InlineData(2, 5)]
        [InlineData(7, 3)]
        [InlineData(350, 700)]
        [InlineData(699, 1399)]
        public void CellToSceneAndBack(int x, int y)
        {
            var converter = new MapConverter();
            var cell = new Point(x, y);

            var scene = converter.ToWorldVector3(cell);
            Assert.Equal(cell, converter.ToMap(new Vector3(scene.x, scene.y, -scene.z)));

            var camera = converter.ToWorld(cell);
            Assert.Equal(cell, converter.ToMap(new Vector2(camera.x, -camera.y)));
        }

        [Fact]
        public void PointNearACellCentreFallsInThatCell()
        {
            var converter = new MapConverter();
            var scene = converter.ToWorldVector3(new Point(4, 4));
            var centre = new Vector3(scene.x, 0f, -scene.z);

            Assert.Equal(new Point(4, 4), converter.ToMap(centre + new Vector3(0.2f, 0f, 0.2f)));
            Assert.Equal(new Point(4, 5), converter.ToMap(centre + new Vector3(0f, 0f, converter.CellHeight)));
            Assert.Equal(new Point(5, 4), converter.ToMap(centre + new Vector3(converter.CellHorizaontalDistance, 0f, converter.CellHeight / 2)));
        }

        [Fact]
        public void OnlyCellsOfTheMapAreInRange()
        {
            var converter = new MapConverter();

            Assert.True(converter.InRange(new Point(699, 1399)));
            Assert.False(converter.InRange(new Point(700, 0)));
            Assert.False(converter.InRange(new Point(0, -1)));
        }
    }
}
