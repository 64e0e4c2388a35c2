/*
 * Keeps a width-by-height grid of which LocationObject occupies each cell, plus a count grid of
 * reserved areas, for one location's bounds. Map and Unmap write a footprint into both grids.
 * Available, Equals and Get read the occupancy grid. InBounds and IsOffsetZone test positions
 * against the bounds and their edge margin (offset). Find clamps a start cell and searches in
 * growing squares around it for the nearest free footprint. Most public calls do nothing or return
 * false or null until the base class has set Initialized.
 */
using System;
using Injection;
using Locations.Data;
using UnityEngine;

namespace Locations.Managers {
    public class LocationGeodataManager : LocationManager {

        [Inject]
        public LocationBounds Bounds;

        /// <summary>
        /// The bounds the grids were built from; public methods read offset, width and height from
        /// this copy, not from the injected field.
        /// </summary>
        private LocationBounds _bounds;

        /// <summary>
        /// Indexed [x, y]; a cell holds the object whose footprint covers it, or null.
        /// </summary>
        private LocationObject[,] _geodata;
        /// <summary>
        /// Per-cell counts of overlapping reserved areas; a cell is reserved while its count is
        /// above zero.
        /// </summary>
        private int[,] _reserved;

        protected override void Initialize() {
            Identity(Bounds);
        }

        /// <summary>
        /// Allocates empty grids, which discards all previous mapping. The base calls this through
        /// Initialize before Initialized is set, which is why it does not check that flag.
        /// </summary>
        public void Identity(LocationBounds bounds) {
            var width = bounds.width;
            var height = bounds.height;
            _bounds = bounds;
            _geodata = new LocationObject[width, height];
            _reserved = new int[width, height];
        }

        #region Dispose

        public override void Dispose() {
            base.Dispose();
            Bounds = null;
            _bounds = null;
            _geodata = null;
            _reserved = null;
        }

        #endregion // Dispose

        #region Common Methods

        public void Map(LocationBuilding building) {
            if (Initialized) {
                Map(building.Position, building.Size, building.ReservedSize, building);
            }
        }

        /// <summary>
        /// The footprint must lie inside the grid; array indexing throws for any cell outside it.
        /// </summary>
        public void Map(Point position, Size size, Size reservedSize, LocationObject target) {
            if (Initialized) {
                // The reserved area is counted first; the occupancy write below never checks what
                // was already in a cell, so a later Map overwrites it.
                setReserved(position, reservedSize, true);
                int x, y;
                for (int w = 0; w < size.width; w++) {
                    x = position.x + w;
                    for (int h = 0; h < size.height; h++) {
                        y = position.y + h;
                        _geodata[x, y] = target;
                    }
                }
            }
        }

        public void Unmap(LocationBuilding building) {
            if (Initialized) {
                Unmap(building.Position, building.Size, building.ReservedSize);
            }
        }

        /// <summary>
        /// Clears every footprint cell whatever it held, and takes one off each reserved count.
        /// </summary>
        public void Unmap(Point position, Size size, Size reservedSize) {
            if (Initialized) {
                setReserved(position, reservedSize, false);
                int x, y;
                for (int w = 0; w < size.width; w++) {
                    x = position.x + w;
                    for (int h = 0; h < size.height; h++) {
                        y = position.y + h;
                        _geodata[x, y] = null;
                    }
                }
            }
        }

        /// <summary>
        /// withOffset defaults to true here, unlike InBounds, so a building must keep out of the
        /// edge margin to be available.
        /// </summary>
        public bool Available(LocationBuilding locationBuilding, bool withOffset = true, LocationObject target = null) {
            if (Initialized) {
                return Available(locationBuilding.Position, locationBuilding.Size, withOffset, target);
            }
            return false;
        }

        public bool Available(Point position, Size size, bool withOffset = true, LocationObject target = null) {
            if (Initialized) {
                if (!InBounds(position, size, withOffset)) return false;
                int x, y;
                LocationObject item;
                for (int w = 0; w < size.width; w++) {
                    x = position.x + w;
                    for (int h = 0; h < size.height; h++) {
                        y = position.y + h;
                        item = _geodata[x, y];
                        // Cells holding target count as free, so a building already on the grid
                        // can test its own spot.
                        if (item != null && item != target) return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a free cell near the start point, or null if the search finds none.
        /// </summary>
        public Point? Find(Point targetPosition, Size size, LocationObject[] targets = null) {
            if (!Initialized) return null;
            // The start is clamped to the range offset to size minus offset on each axis. With
            // width 40 and offset 2, x = 45 becomes 38.
            if (targetPosition.x < _bounds.offset) targetPosition.x = _bounds.offset;
            if (targetPosition.y < _bounds.offset) targetPosition.y = _bounds.offset;
            if (targetPosition.x > _bounds.width - _bounds.offset) targetPosition.x = _bounds.width - _bounds.offset;
            if (targetPosition.y > _bounds.height - _bounds.offset) targetPosition.y = _bounds.height - _bounds.offset;
            // With no targets the clamped point is the start. With one target, that target's
            // position is used and targetPosition is ignored.
            if (targets == null || targets.Length == 0) {
                return findAvailableCell(targetPosition, size, _geodata, _bounds.width, _bounds.height, _bounds.offset);
            }
            var lastIndex = targets.Length - 1;
            if (lastIndex == 0) {
                return findAvailableCell(targets[0].Position, size, _geodata, _bounds.width, _bounds.height, _bounds.offset);
            }
            // When the last two targets sit in one column or row, and their gap is at most the
            // size on that axis, the search starts one step further along the same line. Previous
            // (5,5), last (5,7) and a height of 2 give (5,9).
            if (targets[lastIndex].Position.x == targets[lastIndex - 1].Position.x && Math.Abs(targets[lastIndex].Position.y - targets[lastIndex - 1].Position.y) <= size.height
              || targets[lastIndex].Position.y == targets[lastIndex - 1].Position.y && Math.Abs(targets[lastIndex].Position.x - targets[lastIndex - 1].Position.x) <= size.width) {
                var position = targets[lastIndex].Position + targets[lastIndex].Position - targets[lastIndex - 1].Position;
                return findAvailableCell(position, size, _geodata, _bounds.width, _bounds.height, _bounds.offset);
            }
            else {
                return findAvailableCell(targets[lastIndex].Position, size, _geodata, _bounds.width, _bounds.height, _bounds.offset);
            }
        }

        public bool InBounds(LocationBuilding locationBuilding, bool withOffset = false) {
            return InBounds(locationBuilding.Position, locationBuilding.Size, withOffset);
        }

        public bool InBounds(Point position, bool withOffset = false) {
            return InBounds(position, new Size(), withOffset);
        }

        /// <summary>
        /// With withOffset the footprint must fit between offset and size minus offset. Width 40,
        /// offset 2 and width 3 allow x from 2 to 35. Without it, 0 to size is allowed.
        /// </summary>
        public bool InBounds(Point position, Size size, bool withOffset = false) {
            if (withOffset) {
                if (position.x < _bounds.offset || position.y < _bounds.offset
                    || position.x + size.width > _bounds.width - _bounds.offset || position.y + size.height > _bounds.height - _bounds.offset) {
                    return false;
                }
            }
            else if (position.x < 0 || position.y < 0
                     || position.x + size.width > _bounds.width || position.y + size.height > _bounds.height) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when either coordinate lies within offset cells of either edge, edges included.
        /// Width 40 and offset 2 put x = 0..2 and x = 38..40 in the band; a position outside
        /// 0..size on both axes is never in it.
        /// </summary>
        public bool IsOffsetZone(Point position) {
            var nearXStart = position.x >= 0 && !(position.x > _bounds.offset);
            var nearXEnd = position.x <= _bounds.width && !(position.x < _bounds.width - _bounds.offset);
            var xInBand = nearXStart || nearXEnd;

            var nearYStart = position.y >= 0 && !(position.y > _bounds.offset);
            var nearYEnd = position.y <= _bounds.height && !(position.y < _bounds.height - _bounds.offset);
            var yInBand = nearYStart || nearYEnd;

            return xInBand || yInBand;
        }

        public T Get<T>(Point point) where T : class {
            return Get(point) as T;
        }

        public T Get<T>(int x, int y) where T : class {
            return Get(x, y) as T;
        }

        public LocationObject Get(Point point) {
            return Get(point.x, point.y);
        }

        /// <summary>
        /// Any coordinate outside the grid gives null instead of throwing.
        /// </summary>
        public LocationObject Get(int x, int y) {
            return Initialized && _geodata != null && x >= 0 && x < _geodata.GetLength(0) && y >= 0 && y < _geodata.GetLength(1) ? _geodata[x, y] : null;
        }

        /// <summary>
        /// Coordinates outside the grid count as not reserved.
        /// </summary>
        public bool IsReserved(int x, int y) {
            if (Initialized) {
                if (x < 0 || x > _reserved.GetUpperBound(0) || y < 0 || y > _reserved.GetUpperBound(1)) return false;
                return _reserved[x, y] > 0;
            }
            return false;
        }

        public bool Equals(LocationBuilding building) {
            return Equals(building.Position, building.Size, building);
        }

        /// <summary>
        /// True only when every footprint cell holds exactly this building. The bounds test ignores
        /// the margin, and a footprint that is partly outside gives false.
        /// </summary>
        public bool Equals(Point position, Size size, LocationObject building) {
            if (Initialized) {
                if (position.x < 0 || position.x + size.width > _bounds.width) return false;
                if (position.y < 0 || position.y + size.height > _bounds.height) return false;
                int x, y;
                LocationObject item;
                for (int w = 0; w < size.width; w++) {
                    x = position.x + w;
                    for (int h = 0; h < size.height; h++) {
                        y = position.y + h;
                        item = _geodata[x, y];
                        if (item != building) return false;
                    }
                }
                return true;
            }
            return false;
        }

        #endregion // Common Methods

        #region Private Methods

        /// <summary>
        /// Searches squares of odd side c (1, 3, 5, ...) centred on begCell. Each square tries the
        /// midpoints of its four edges first and then every cell of the square in column order,
        /// skipping those four. The first cell where the footprint fits wins.
        /// </summary>
        protected Point? findAvailableCell(Point begCell, Size size, LocationObject[,] cells, int cellsWidth, int cellsHeight, int offset) {
            // After this and the decrement below, cellsWidth and cellsHeight are the last usable
            // indexes inside the margin. Width 40 and offset 2 give 37.
            cellsWidth -= offset;
            cellsHeight -= offset;
            // NOTE: last index correction
            cellsWidth--;
            cellsHeight--;

            // Circle counter
            int cw, ch, c = -1;
            // Starting one past begCell, the first pass steps back to begCell with c = 1, so
            // begCell itself is tried first.
            cw = begCell.x + 1;
            ch = begCell.y + 1;
            // Keeps growing the square while any of its sides, taken before this pass grows it,
            // still lies within the usable range.
            while (cw >= offset || ch >= offset || cw + c <= cellsWidth || ch + c <= cellsHeight) {
                cw--;
                ch--;
                c += 2;
                // screen center
                if (c > 1) {
                    // For c = 3 around (10,10) these are (10,9), (10,11), (11,10) and (9,10).
                    if (checkPosition(cells, cw + c / 2, ch, size, cellsWidth, cellsHeight)) return new Point(cw + c / 2, ch);
                    if (checkPosition(cells, cw + c / 2, ch + c - 1, size, cellsWidth, cellsHeight)) return new Point(cw + c / 2, ch + c - 1);
                    if (checkPosition(cells, cw + c - 1, ch + c / 2, size, cellsWidth, cellsHeight)) return new Point(cw + c - 1, ch + c / 2);
                    if (checkPosition(cells, cw, ch + c / 2, size, cellsWidth, cellsHeight)) return new Point(cw, ch + c / 2);
                }
                for (int i = 0; i < c; i++)
                    for (int j = 0; j < c; j++) {
                        // Skips the four edge midpoints already tried above; relative to the
                        // square they are i = 0 or c - 1 with j = c / 2, and i = c / 2 with j = 0
                        // or c - 1.
                        if (c > 1 && (
                                (cw + i == cw) && (ch + j == ch + c / 2)
                                || (cw + i == cw + c - 1) && (ch + j == ch + c / 2)
                                || (cw + i == cw + c / 2) && (ch + j == ch + c - 1)
                                || (cw + i == cw + c / 2) && (ch + j == ch))) continue;
                        if (checkPosition(cells, cw + i, ch + j, size, cellsWidth, cellsHeight)) return new Point(cw + i, ch + j);
                    }
            }
            return null;
        }

        protected bool checkPosition(LocationObject[,] cells, int posX, int posY, Size size, int cW, int cH) {
            // A position fails if any footprint cell falls in the margin or past the last usable
            // index, or is occupied; reserved counts are not consulted.
            for (var i = 0; i < size.width; i++) {
                for (var j = 0; j < size.height; j++) {
                    // with offset now
                    if ((posX + i < _bounds.offset || posY + j < _bounds.offset || posX + i > cW || posY + j > cH)) return false;
                    if (cells[posX + i, posY + j] != null) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The area starts one cell up and left of position, so a reserved size of size + 2
        /// surrounds the footprint. Coordinates outside the grid are clamped to its edge, which makes
        /// edge cells count twice. Counts never drop below zero.
        /// </summary>
        protected void setReserved(Point position, Size reservedSize, bool hasChecked) {
            // A zero or negative reserved size leaves the counts untouched, so such buildings
            // reserve nothing.
            if (reservedSize.width <= 0 || reservedSize.height <= 0) return;

            var x0 = position.x - 1;
            var y0 = position.y - 1;
            var w = reservedSize.width;
            var h = reservedSize.height;

            int x, y, reserved;

            for (var i = 0; i < w; i++) {
                x = x0 + i;
                if (x < 0) x = 0;
                if (x > _reserved.GetUpperBound(0)) x = _reserved.GetUpperBound(0);
                for (var j = 0; j < h; j++) {
                    y = y0 + j;
                    if (y < 0) y = 0;
                    if (y > _reserved.GetUpperBound(1)) y = _reserved.GetUpperBound(1);
                    reserved = _reserved[x, y];
                    // Mapping adds one to each cell and unmapping takes one off, so overlapping
                    // areas stack and a cell stays reserved until every area covering it is
                    // removed.
                    if (hasChecked) {
                        reserved++;
                    }
                    else {
                        reserved--;
                        if (reserved < 0) reserved = 0;
                    }
                    _reserved[x, y] = reserved;
                }
            }
        }

        #endregion // Private Methods

    }
}
