/*
 * Serializable description of one building in a fight, exposed to path searching through
 * IPathSearcherBuilding. The building record and the level record are fetched on first use from
 * the injected BuildingRecordMap and then cached. Injection, id and level must therefore be in
 * place before Info or LevelInfo is first read, and later changes to id or level don't refresh the
 * cache. Size, center and landing points derive from the record, in units eight times finer than
 * grid cells.
 */
using System;
using Injection;
using Locations.PathSearchers;

namespace Locations.Battle
{
    [Serializable]
    public class TFightBuildingInfoTBaseBuilding : IPathSearcherBuilding
    {
        [Inject] private Pirates.Records.BuildingRecordMap _buildingRecordMap;
        private Pirates.Records.BuildingRecord _buildingRecord;
        private Pirates.Records.BuildingLevelRecord _buildingLevelRecord;

        public int objectId;
        public int id;
        public int level;
        public Point coords;
        public int hp;
        public int shots;

        public TBuildingType BuildingType
        {
            get { return (TBuildingType)Info.type; }
        }

        public Pirates.Records.BuildingRecord Info
        {
            get
            {
                return _buildingRecord ??
                       (_buildingRecord = _buildingRecordMap.GetBuildingRecord(id));
            }
        }

        public Pirates.Records.BuildingLevelRecord LevelInfo
        {
            get
            {
                return _buildingLevelRecord ??
                       (_buildingLevelRecord = _buildingRecordMap.GetBuildingRecord(id).GetLevel(level));
            }
        }

        public TDefBuildingType DefBuildingType
        {
            get { return (TDefBuildingType)Info.defBuildingType; }
        }

        public int RemainingShots
        {
            get { return shots; }
        }

        public Point CenterCoords
        {
            // Example: coords (10, 5) with a building of width 3 give (80, 40) + (12, 12) = (92,
            // 52).
            get { return coords*8 + new Point(SquareSize, SquareSize)*4; }
        }

        public Point LandingCoords
        {
            // The landing point lies FightHalfSize + 2 fine units to the right of the center.
            get { return CenterCoords + new Point(Info.FightHalfSize + 2, 0); }
        }

        public int SquareSize
        {
            get { return Info.size.width; }
        }

        public int MoveSize
        {
            // Clan attack houses move as a single cell, and their MovePosition is shifted by (2,
            // 2).
            get { return BuildingType != TBuildingType.btClanAttackHouse ? SquareSize : 1; }
        }

        #region IPathSearcherBuilding

        public int ObjectId
        {
            get { return objectId; }
        }

        public int BuildingId
        {
            get { return id; }
        }

        public int Level
        {
            get { return level; }
        }

        public Point Position
        {
            get { return coords; }
        }

        public Point Coords
        {
            get { return coords; }
        }

        public Point MovePosition
        {
            get { return BuildingType != TBuildingType.btClanAttackHouse ? Position : Position + new Point(2, 2); }
        }

        #endregion
    }
}
