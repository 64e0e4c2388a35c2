/*
 * Holds the fight-time state of one building, built from a FightBuildingRecord and its
 * BuildingRecord definition. Identity, level and grid coordinates are fixed at construction. Hp
 * and Shots stay writable so the fight can change them. The remaining properties derive their
 * values from the definition on each read: the level record, size, centre, landing point and
 * movement cell.
 */
using Locations.PathSearchers;
using Pirates.Records;
using UnityEngine;

namespace Locations.Battle
{
    public class FightBuildingInfo : IPathSearcherBuilding
    {
        /// <summary>
        /// Copies the fight record's values, so later Hp and Shots changes touch only this object.
        /// </summary>
        public FightBuildingInfo(FightBuildingRecord building, BuildingRecord record)
        {
            _record = record;
            _id = building.id;
            _objectId = building.objectId;
            _level = building.level;
            _coords = building.coords;
            _hp = building.hp;
            _shots = building.shots;
        }

        public int ObjectId
        {
            get { return _objectId; }
        }

        /// <summary>
        /// Returns the definition's id, unlike Id, which comes from the fight record.
        /// </summary>
        public int BuildingId
        {
            get { return _record.id; }
        }

        public int Id
        {
            get { return _id; }
        }

        public int Level
        {
            get { return _level; }
        }

        /// <summary>
        /// Position and Coords both return the same stored grid cell.
        /// </summary>
        public Point Position
        {
            get { return _coords; }
        }

        public Point Coords
        {
            get { return _coords; }
        }

        public int Hp
        {
            get { return _hp; }
            set { _hp = value; }
        }

        public int Shots
        {
            get { return _shots; }
            set { _shots = value; }
        }

        public BuildingRecord Info
        {
            get { return _record; }
        }

        public BuildingLevelRecord InfoLevel
        {
            // Looks up the level record on every read instead of caching it.
            get { return _record.GetLevel(_level); }
        }

        public TDefBuildingType DefType
        {
            get { return (TDefBuildingType) _record.defBuildingType; } 
        }

        /// <summary>
        /// Scales grid coordinates by 8 and adds half the footprint, which is SquareSize cells of 8
        /// each. For example, coords (3,5) with width 2 give (24,40)+(8,8)=(32,48).
        /// </summary>
        public Point CenterCoords
        {
            get { return _coords*8 + new Point(SquareSize, SquareSize)*4; }
        }

        /// <summary>
        /// Uses only the width, for both axes of the centre.
        /// </summary>
        public int SquareSize
        {
            get { return _record.size.width; }
        }

        /// <summary>
        /// Moves right from the centre by FightHalfSize + 2 along x, with y unchanged.
        /// </summary>
        public Point LandingCoords
        {
            get { return CenterCoords + new Point(Info.FightHalfSize + 2, 0); }
        }

        public int MoveSize
        {
            get { return Info.MoveSize; }
        }

        public int Capacity
        {
            get { return InfoLevel.capacity; }
        }

        public Point MovePosition
        {
            // For btClanAttackHouse the movement cell is offset by (2,2) from the building's
            // corner. Any other type uses the corner itself.
            get { return BuildingType == TBuildingType.btClanAttackHouse ? Position + new Point(2, 2) : Position; }
        }

        /// <summary>
        /// Applies the same (2,2) offset, but tests _record.BuildingType rather than the
        /// BuildingType property.
        /// </summary>
        public Point MoveCoords
        {
            get { return _record.BuildingType == TBuildingType.btClanAttackHouse ? _coords + new Point(2, 2) : _coords; }
        }

        public TBuildingType BuildingType
        {
            get { return (TBuildingType) Info.type; }
        }

        private readonly BuildingRecord _record;
        private readonly int _objectId;
        private readonly int _id;
        private readonly int _level;
        private readonly Point _coords;
        private int _hp;
        private int _shots;
    }
}
