/*
 * Keeps the battle grid state that path searches read, namely wall squares, building footprints,
 * per-square move masks and landing restrictions, and turns unit requests into paths. A ground
 * search first writes a coarse square path into the shared _tempPath through one of several
 * searchers: per-category DefaultPathSearchers, the walls breaker, A* or the dummy ground
 * searcher. The path may then be cut at a wall and the target switched to that wall. PathDetalizer
 * then turns it into the unit's UnitPath. Buildings that become usable, building removals and wall
 * removals are reported to the registered DefaultPathSearchers.
 */
using System;
using System.Collections.Generic;
using Locations.Battle;

namespace Locations.PathSearchers {
  public class PathSearcher : IDisposable {
    private readonly System.Random _landingRandom = new System.Random();
    private readonly List<Point> _landingOffsets = new List<Point>();
    /// <summary>
    /// The matrices are created before the searchers because the searchers receive them in their
    /// constructors. All searchers share the one CellsQueue.
    /// </summary>
    public PathSearcher() {
      InitializeLandingOffsets();
      _wallsMask = ArraysManager.GetDefaultBoolMatrix();
      _buildingGeodata = ArraysManager.GetDefaultBoolMatrix();
      _notAvailableSquares = ArraysManager.GetDefaultBoolMatrix();
      _notAvailableSpellSquares = ArraysManager.GetDefaultBoolMatrix();
      _moveMask = ArraysManager.GetDefaultMoveMask();
      _moveSquaresMask = ArraysManager.GetDefaultSquaresMask();
      _pathEntriesHolder = new UnitPathEntriesHolder();
      _cellsQueueEnrtiesHolder = new CellsQueueEntriesHolder();
      _tempPath = GetNewPath();
      _cellsQueue = new CellsQueue(_cellsQueueEnrtiesHolder);
      _allBuildings = new Dictionary<Int32, IPathSearcherBuilding>();
      _buildingsIdByOId = new Dictionary<Int32, Int32>();
      // Both arrays are indexed by category value. Only the None, Resources and Defense slots get
      // a list and a dictionary; wall targets go to the walls breaker instead.
      int count = Enum.GetValues(typeof(PreferredTarget)).Length;
      _activeBuildings = new List<IPathSearcherBuilding>[count];
      _pathSearchers = new Dictionary<Int32, DefaultPathSearcher>[count];
      foreach(var activeBuilding in new[] { TPreferredTarget.ptNone, TPreferredTarget.ptResources, TPreferredTarget.ptDefense }) {
        _activeBuildings[(byte)activeBuilding] = new List<IPathSearcherBuilding>();
        _pathSearchers[(byte)activeBuilding] = new Dictionary<Int32, DefaultPathSearcher>();
      }
      _buildingsMasksInfo = new BuildingsMasksInfo();
      _fightObstaclesGeodataHelper = new FightObstaclesGeodataHelper();
      _wallsBreakerPathSearcher = new WallsBreakerPathSearcher(_wallsMask, _buildingGeodata, _moveMask, _cellsQueue, WallWeight, ArraysManager);
      _groundUnitsPathSearcher = new DummyPathSearcher(_pathEntriesHolder, _wallsMask, _moveMask, DummyWallWeight);
      _aStarPathSearcher = new AStarPathSearcher(_cellsQueue, _wallsMask, _moveMask, ArraysManager, _buildingsMasksInfo, WallWeight);
      _pathChangesObservers = new List<IPathChangesObserver>();
      _pathDetalizer = new PathDetalizer();
    }

    #region public interface
    /// <summary>
    /// Wall cost for the A*, default and walls-breaker searchers; the dummy ground searcher gets
    /// the smaller DummyWallWeight.
    /// </summary>
    public const byte WallWeight = 20;
    public const byte DummyWallWeight = 3;
    public Random Random {
      get { return _random; }
      set { _random = value; }
    }

    public TBoolMatrix NotLandingGeodata { get { return _notAvailableSquares; } }

    /// <summary>
    /// Clears the registries and observers, disposes the searchers and the shared queue, then hands
    /// grid matrices back to the shared ArraysManager.
    /// </summary>
    public void Dispose() {
      _allBuildings.Clear();
      _buildingsIdByOId.Clear();
      foreach(var activeBuilding in new[] { PreferredTarget.None, PreferredTarget.Resources, PreferredTarget.Defense }) {
        _activeBuildings[(byte)activeBuilding].Clear();
        _pathSearchers[(byte)activeBuilding].Clear();
      }
      if(_wallsBreakerPathSearcher != null) {
        _wallsBreakerPathSearcher.Dispose();
      }
      if(_groundUnitsPathSearcher != null) {
        _groundUnitsPathSearcher.Dispose();
      }
      if(_aStarPathSearcher != null) {
        _aStarPathSearcher.Dispose();
      }
      _pathChangesObservers.Clear();
      _cellsQueue.Dispose();
      DisposePath(_tempPath);
      _cellsQueueEnrtiesHolder.Clear();
      _pathEntriesHolder.Clear();
      ArraysManager.Dispose(_moveMask);
      ArraysManager.Dispose(_buildingGeodata);
      ArraysManager.Dispose(_moveSquaresMask);
      ArraysManager.Dispose(_notAvailableSquares);
    }

    /// <summary>
    /// Every path made here takes its entries from the same shared holder.
    /// </summary>
    public UnitPath GetNewPath() {
      var retVal = new UnitPath(_pathEntriesHolder);
      return retVal;
    }

    public UnitPath GetNewPath(Point coords) {
      var retVal = GetNewPath();
      retVal.AddEntry(coords, 0);
      return retVal;
    }

    /// <summary>
    /// Null is accepted; otherwise the entries are only cleared.
    /// </summary>
    public void DisposePath(UnitPath path) {
      if(path == null)
        return;
      path.Clear();
    }

    /// <summary>
    /// Narrows the footprint's move masks, marks it in _buildingGeodata and registers it under both
    /// ids. With isUsable false it becomes a search target only after MakeBuildingUsable. A
    /// repeated ObjectId throws from Dictionary.Add, while a repeated fightObjectId overwrites.
    /// Observers are not notified here.
    /// </summary>
    public void AddBuilding(IPathSearcherBuilding buildingInfo, Int32 fightObjectId, bool isUsable = true) {
      var pos = buildingInfo.MovePosition;
      var moveSize = buildingInfo.MoveSize;
      AddMoveMasks(pos.x, pos.y, (byte)moveSize);
      SetValueInRegion(pos.x, pos.y, moveSize, _buildingGeodata, true);
      _allBuildings[fightObjectId] = buildingInfo;
      _buildingsIdByOId.Add(buildingInfo.ObjectId, fightObjectId);
      if(isUsable) {
        AddBuildingInfoToSearch(buildingInfo);
      }
    }
    /// <summary>
    /// Unknown ids are ignored; otherwise the building joins the target lists and every observer
    /// gets MoveMaskChanged.
    /// </summary>
    public void MakeBuildingUsable(Int32 fightBuildingId) {
      IPathSearcherBuilding building;
      if(_allBuildings.TryGetValue(fightBuildingId, out building)) {
        AddBuildingInfoToSearch(building);
        BuildingsCountChanged();
      }
    }

    /// <summary>
    /// Undoes AddBuilding for a registered id: removes it from the target lists, notifies
    /// observers, restores the move masks and clears the footprint. Unknown ids are ignored.
    /// </summary>
    public void RemoveBuilding(Int32 fightObjectId) {
      IPathSearcherBuilding info;
      if(_allBuildings.TryGetValue(fightObjectId, out info)) {
        RemoveBuildingInfoFromSearch(info);
        BuildingsCountChanged();
        var moveSize = info.MoveSize;
        var plannedCoord = info.MovePosition;
        RemoveMoveMasks(plannedCoord.x, plannedCoord.y, (byte)moveSize);
        SetValueInRegion(plannedCoord.x, plannedCoord.y, moveSize, _buildingGeodata, false);
        _allBuildings.Remove(fightObjectId);
        _buildingsIdByOId.Remove(info.ObjectId);
      }
    }

    public void RemoveWall(Point coords) {
      _wallsMask[coords.x, coords.y] = false;
      WallRemoved(coords);
    }

    /// <summary>
    /// Blocks one 16 by 16 part for both unit and spell landing.
    /// </summary>
    private void FillPart(Int32 x, Int32 y) {
      SetValueInRegion(x, y, 16, _notAvailableSquares, true);
      SetValueInRegion(x, y, 16, _notAvailableSpellSquares, true);
    }

    /// <summary>
    /// Refreshes the move masks for the obstacle count, then splits the 48 by 48 grid into 3 by 3
    /// parts of 16. One more part is blocked per obstacle, in this order: (0,0), (16,0), (32,0),
    /// (0,16), (0,32), (16,16), (16,32). Example: two obstacles block (0,0) and (16,0).
    /// </summary>
    public void InitializeLandingGeodata() {
      _fightObstaclesGeodataHelper.UpdateMoveMasks(_obstaclesCount, _moveMask, ArraysManager);
      _fightObstaclesGeodataHelper.UpdateMoveSquaresMasks(_obstaclesCount, _moveSquaresMask, ArraysManager);
      const int cBorder = 3;
      const int cPartSize = 16;
      const int cFullSize = 48;

      if(_obstaclesCount > 0)
        FillPart(0, 0);
      if(_obstaclesCount > 1)
        FillPart(cPartSize * 1, 0);
      if(_obstaclesCount > 2)
        FillPart(cPartSize * 2, 0);
      if(_obstaclesCount > 3)
        FillPart(0, cPartSize * 1);
      if(_obstaclesCount > 4)
        FillPart(0, cPartSize * 2);
      if(_obstaclesCount > 5)
        FillPart(cPartSize * 1, cPartSize * 1);
      // A seventh obstacle also blocks a 16 by 3 strip at x 32..47, y 45..47.
      if(_obstaclesCount > 6) {
        FillPart(cPartSize * 1, cPartSize * 2);
        SetValueInRegion(cPartSize * 2, cFullSize - cBorder, cPartSize, cBorder, _notAvailableSquares, true);
        SetValueInRegion(cPartSize * 2, cFullSize - cBorder, cPartSize, cBorder, _notAvailableSpellSquares, true);
      }

      // Closes squares 3..44 on both axes to unit landing only, so units can land just in the
      // 3-square border outside blocked parts. Spells are limited only by the parts.
      SetValueInRegion(cBorder, cBorder, cFullSize - cBorder * 2, _notAvailableSquares, true);
    }

    /// <summary>
    /// Chooses the coarse searcher by preferred target and cuts the path if it ends on a wall,
    /// switching the target to that wall. It then detalizes the path using the attack mask of the
    /// final square.
    /// </summary>
    public void FindPathAndTargetBuilding(UnitPath path, Int32 unitId, Int32 range, TPreferredTarget preferredTarget, TTargetInfo targetInfo, bool needUpdatePathEnd) {
      var from = path.Coords;
      // A detailed coordinate shifted right by 3 is its grid square; the other methods convert the
      // same way.
      var flyFrom = new Point(from.x >> 3, from.y >> 3);
      SetNotDetailedPath(preferredTarget, unitId, range, flyFrom, targetInfo, needUpdatePathEnd);
      CutLastWallFromPath(range, targetInfo);
      var lastSquareAttackMask = GetLastSquareAttackMask((byte)range, targetInfo);
      _pathDetalizer.DetalizePath(unitId, Random, _moveSquaresMask, lastSquareAttackMask, _tempPath, path);
    }

    /// <summary>
    /// A* runs straight to the building in targetInfo, which must be registered in _allBuildings or
    /// the lookup throws.
    /// </summary>
    public void FindGroundPathToBuilding(UnitPath unitPath, Int32 range, TTargetInfo targetInfo) {
      var from = unitPath.Coords;
      var flyFrom = new Point(from.x >> 3, from.y >> 3);
      var building = _allBuildings[targetInfo.TargetId];
      _aStarPathSearcher.SetNotDetailedPath(_tempPath, flyFrom, building.MovePosition, (byte)building.MoveSize, (byte)range);
      CutLastWallFromPath(range, targetInfo);
      var lastSquareAttackMask = GetLastSquareAttackMask((byte)range, targetInfo);
      _pathDetalizer.DetalizePath(1, Random, _moveSquaresMask, lastSquareAttackMask, _tempPath, unitPath);
    }

    /// <summary>
    /// Detailed coordinates must be 0..383 and target squares 0..47; anything else throws
    /// IndexOutOfRangeException before any search.
    /// </summary>
    public List<Point> FindGroundPathToSmth(Point fromPoint, Point targetCoords, List<Point> result = null) {
      if(fromPoint.x < 0 || fromPoint.x > 383 || fromPoint.y < 0 || fromPoint.y > 383) {
        throw new IndexOutOfRangeException(string.Format("fromPoint outside location {0}", fromPoint));
      }
      const byte targetMoveSize = 1;
      const byte range = 0;
      bool correctTarget = !(targetCoords.x < 0 || targetCoords.x > 47
        || targetCoords.y < 0 || targetCoords.y > 47);
      if(!correctTarget) {
        throw new IndexOutOfRangeException(string.Format("targetCoords outside location {0}", targetCoords));
      }
      var tempPath = GetNewPath(fromPoint);
      try {
        // Only the two lowest bits change (13 becomes 14, 8 becomes 10), so shifting right by 3
        // still gives the square fromPoint lies in.
        var from = new Point((fromPoint.x | 2) & ~1, (fromPoint.y | 2) & ~1);
        var flyFrom = new Point(from.x >> 3, from.y >> 3);
        _aStarPathSearcher.SetNotDetailedPath(_tempPath, flyFrom, targetCoords, targetMoveSize, range);
        // With range 0 there is no attack mask; the target square's own move mask tells the
        // detalizer where the path may end.
        var lastSquareMask = _moveSquaresMask[targetCoords.x, targetCoords.y];
        _pathDetalizer.DetalizePath(targetMoveSize, Random, _moveSquaresMask, lastSquareMask, _tempPath, tempPath);
        result = tempPath.ToList(result);
      } finally {
        DisposePath(tempPath);
      }
      return result;
    }
    /// <summary> Поиск пути до объекта на земле. </summary>
    /// <param name="useOldPath"> исключить пересчет пути, только если он уже был рассчитан раннее (используем, например, если нет препятствий на пути). </param>
    /// <param name="ignoreWalls"> игнорировать стены, поиск пути будет без учета стен (используем для юнитов, которые атакуют стены). </param>
    public bool FindGroundPathToUnit(Int32 range, Int32 unitId, UnitPath unitPath, UnitPath defenseUnitPath, bool useOldPath = false, bool ignoreWalls = false) {
      // Unless ignoreWalls is set, a path is built only when CheckPathForWalls returns true;
      // otherwise unitPath is left as it was and false is returned.
      var from = unitPath.Coords;
      var flyFrom = new Point(from.x >> 3, from.y >> 3);
      // GetEndPoint returns the defender's coordinates unchanged.
      var to = GetEndPoint(from, defenseUnitPath.Coords, range, unitId);
      var flyTo = new Point(to.x >> 3, to.y >> 3);
      var foundPath = ignoreWalls || _groundUnitsPathSearcher.CheckPathForWalls(flyFrom, flyTo);
      if(foundPath) {
        _groundUnitsPathSearcher.SetNotDetailedPath(_tempPath, unitPath, flyFrom, flyTo, useOldPath);
        _pathDetalizer.DetalizePath(1, Random, _moveSquaresMask, _moveSquaresMask[_tempPath.Last.X, _tempPath.Last.Y], _tempPath, unitPath);
      }
      return foundPath;
    }
    /// <summary>
    /// Always builds the dummy path, then cuts it after its first wall square and switches the
    /// target to that wall.
    /// </summary>
    public void FindGroundPathToDefUnit(Int32 range, Int32 unitId, UnitPath unitPath, UnitPath defenseUnitPath, TTargetInfo targetInfo, bool useOldPath = false) {
      var from = unitPath.Coords;
      var flyFrom = new Point(from.x >> 3, from.y >> 3);
      var to = GetEndPoint(from, defenseUnitPath.Coords, range, unitId);
      var flyTo = new Point(to.x >> 3, to.y >> 3);
      _groundUnitsPathSearcher.SetNotDetailedPath(_tempPath, unitPath, flyFrom, flyTo, useOldPath);
      RemoveWallsFromPath(range, targetInfo);
      _pathDetalizer.DetalizePath(unitId, Random, _moveSquaresMask, _moveSquaresMask[_tempPath.Last.X, _tempPath.Last.Y], _tempPath, unitPath);
    }
    /// <summary>
    /// Clamping the unit's point into the building square gives the building point nearest to it.
    /// randomOffset shifts that point by _random.Next(15) - 7 on each axis and clamps it again. If
    /// the result is farther than range, a second entry stopping range short of it is added;
    /// otherwise the path holds only the start.
    /// </summary>
    public void FindStraightPathToBuilding(Point coordsFrom, Point coordsTo, Int32 range, Int32 halfBuildingSize, UnitPath path, bool randomOffset) {
      path.Clear();
      path.AddEntry(coordsFrom.x, coordsFrom.y, 0);
      var point = new Point();
      point.x = MathHelper.EnsureRange(coordsFrom.x, coordsTo.x - halfBuildingSize, coordsTo.x + halfBuildingSize);
      point.y = MathHelper.EnsureRange(coordsFrom.y, coordsTo.y - halfBuildingSize, coordsTo.y + halfBuildingSize);
      var offsetPoint = point;
      if(randomOffset) {
        offsetPoint.x = MathHelper.EnsureRange(point.x + _random.Next(15) - 7, coordsTo.x - halfBuildingSize, coordsTo.x + halfBuildingSize);
        offsetPoint.y = MathHelper.EnsureRange(point.y + _random.Next(15) - 7, coordsTo.y - halfBuildingSize, coordsTo.y + halfBuildingSize);
      }
      var deltaPoint = coordsFrom - offsetPoint;
      var distSqr = deltaPoint.SqrLength;
      if(offsetPoint != coordsFrom && distSqr > (range * range)) {
        // Example: start (0,0), point (100,0), range 20 gives distance 100 and rate 0.8, so the
        // end is (80,0), 20 short.
        var rate = 1 - (range / Math.Sqrt(distSqr));
        offsetPoint.x = coordsFrom.x + MathHelper.Round((offsetPoint.x - coordsFrom.x) * rate);
        offsetPoint.y = coordsFrom.y + MathHelper.Round((offsetPoint.y - coordsFrom.y) * rate);
        path.AddEntry(offsetPoint, 0);
      }
    }
    /// <summary>
    /// Shortens the same way as FindStraightPathToBuilding but toward the exact point; with range 0
    /// the end is the point itself.
    /// </summary>
    public void FindStraightPathToUnit(Point coordsFrom, Point coordsTo, Int32 range, UnitPath path) {
      path.Clear();
      path.AddEntry(coordsFrom.x, coordsFrom.y, 0);
      var distSqr = (coordsFrom - coordsTo).SqrLength;
      if(distSqr > (range * range)) {
        var rate = 1 - (range / Math.Sqrt(distSqr));
        var point = new Point(
        coordsFrom.x + MathHelper.Round((coordsTo.x - coordsFrom.x) * rate),
        coordsFrom.y + MathHelper.Round((coordsTo.y - coordsFrom.y) * rate)
        );
        path.AddEntry(point.x, point.y, 0);
      }
    }
    /// <summary>
    /// Candidates lie in the footprint plus a 2-square margin, have a non-zero move mask and are
    /// not walls. A square with mask 15 that lies inside a building footprint is also excluded. The
    /// list is indexed with a random value below its count, so it must not be empty.
    /// </summary>
    public void FindGroundRandomPointToGo(Point buildingGeoCoords, Int32 buildingSquareSize, UnitPath path) {
      var from = path.Coords;
      var currPosition = from / 8;
      var pointList = new List<Point>();
      for(var i = buildingGeoCoords.x - 2; i <= buildingGeoCoords.x + buildingSquareSize + 1; i++) {
        for(var j = buildingGeoCoords.y - 2; j <= buildingGeoCoords.y + buildingSquareSize + 1; j++) {
          if(_moveSquaresMask[i, j] == 0 || _wallsMask[i, j])
            continue;
          if(_moveSquaresMask[i, j] == 15 && _buildingGeodata[i, j])
            continue;
          pointList.Add(new Point(i, j));
        }
      }
      var chosen = pointList[_random.Next(pointList.Count)];
      _groundUnitsPathSearcher.SetNotDetailedPath(_tempPath, path, currPosition, chosen, false);
      _pathDetalizer.DetalizePath(1, Random, _moveSquaresMask, _moveSquaresMask[_tempPath.Last.X, _tempPath.Last.Y], _tempPath, path);
    }
    public void FindAirRandomPointToGo(Point coords, Int32 range, UnitPath path) {
      // Each axis is offset by _random.Next(range << 1) - range, and the unit flies straight there
      // with range 0.
      var x = coords.x - range + _random.Next(range << 1);
      var y = coords.y - range + _random.Next(range << 1);
      FindStraightPathToUnit(path.Coords, new Point(x, y), 0, path);
    }

    /// <summary>
    /// Keeps only the current position, as a zero-direction entry.
    /// </summary>
    public void StopUnit(UnitPath path) {
      Point curr = path.Coords;
      path.Clear();
      path.AddEntry(curr, 0);
    }

    /// <summary>
    /// Swaps every offset whose landing point passes CheckLandingPoint to the front of
    /// _landingOffsets, then picks one of them at random. If none pass, coords are returned
    /// unchanged. The reordering persists between calls.
    /// </summary>
    public Point UpdateLangingPosition(Point coords) {
      var availableCount = 0;
      for(var i = 0; i < _landingOffsets.Count; i++) {
        if(!CheckLandingPoint(coords + _landingOffsets[i]))
          continue;
        var temp = _landingOffsets[availableCount];
        _landingOffsets[availableCount] = _landingOffsets[i];
        _landingOffsets[i] = temp;
        availableCount++;
      }
      if(availableCount == 0)
        return coords;
      return coords + _landingOffsets[_landingRandom.Next(availableCount)];
    }

    public bool CheckLandingPosition(Point coords) {
      return CheckLandingPoint(coords);
    }

    /// <summary>
    /// Spells are checked only against the square bounds and the spell mask, not against the move
    /// masks.
    /// </summary>
    public bool CheckSpellLandingPosition(Point coords) {
      var x = coords.x >> 3;
      var y = coords.y >> 3;
      return MathHelper.InRange(x, 0, 47)
        && MathHelper.InRange(y, 0, 47)
        && !_notAvailableSpellSquares[x, y];
    }

    public bool CheckUnitOnWall(Point coords) {
      return _wallsMask[coords.x >> 3, coords.y >> 3];
    }

    /// <summary>
    /// Marks only the single square at Position.
    /// </summary>
    public void AddWall(IPathSearcherBuilding building) {
      var pos = building.Position;
      _wallsMask[pos.x, pos.y] = true;
    }

    /// <summary>
    /// Obstacles are only counted, for InitializeLandingGeodata. Other objects narrow the move
    /// masks at Position with SquareSize and are not put in _buildingGeodata or the registries.
    /// </summary>
    public void AddObstacle(IPathSearcherBuilding building) {
      if(building.BuildingType == TBuildingType.btObstacle) {
        _obstaclesCount++;
      } else {
        AddMoveMasks(building.Position.x, building.Position.y, (byte)building.SquareSize);
      }
    }

    /// <summary>
    /// Counts usable buildings in a category; only None, Resources and Defense have lists.
    /// </summary>
    public Int32 BuildingsCount(TPreferredTarget preferredType) {
      return _activeBuildings[(byte)preferredType].Count;
    }
    #endregion

    #region private methods
    /// <summary>
    /// Static, so all instances share one matrix pool.
    /// </summary>
    private static readonly ArraysManager ArraysManager = new ArraysManager();
    /// <summary>
    /// Set by injection and exposed through Random. It is passed to the default searchers and the
    /// detalizer and drives random points; landing uses _landingRandom.
    /// </summary>
    [Injection.Inject]
    private Random _random;

    /// <summary>
    /// Incremented by AddObstacle and read by InitializeLandingGeodata.
    /// </summary>
    private int _obstaclesCount;
    private readonly TBoolMatrix _wallsMask;
    private readonly TBoolMatrix _buildingGeodata;
    private readonly TBoolMatrix _notAvailableSquares;
    private readonly TBoolMatrix _notAvailableSpellSquares;
    /// <summary>
    /// Per-square direction bits that searchers test before entering a neighbour.
    /// </summary>
    private readonly TByteMatrix _moveMask;
    /// <summary>
    /// Per-square mask whose low four bits are matched against detailed point types; 0 means no bit
    /// and 15 all four.
    /// </summary>
    private readonly TByteMatrix _moveSquaresMask;

    private readonly CellsQueue _cellsQueue;
    /// <summary>
    /// Shared coarse-path buffer that each search overwrites before detalizing.
    /// </summary>
    private readonly UnitPath _tempPath;

    private readonly UnitPathEntriesHolder _pathEntriesHolder;
    private readonly CellsQueueEntriesHolder _cellsQueueEnrtiesHolder;
    private readonly List<IPathChangesObserver> _pathChangesObservers;

    /// <summary>
    /// Indexed by category value. The lists are also handed to DefaultPathSearchers, which read
    /// them.
    /// </summary>
    private readonly List<IPathSearcherBuilding>[] _activeBuildings;
    private readonly Dictionary<Int32, IPathSearcherBuilding> _allBuildings;
    private readonly Dictionary<Int32, Int32> _buildingsIdByOId;

    /// <summary>
    /// For each category, one DefaultPathSearcher per range, created on first use.
    /// </summary>
    private readonly Dictionary<Int32, DefaultPathSearcher>[] _pathSearchers;
    private readonly WallsBreakerPathSearcher _wallsBreakerPathSearcher;
    private readonly DummyPathSearcher _groundUnitsPathSearcher;
    private readonly AStarPathSearcher _aStarPathSearcher;

    private readonly BuildingsMasksInfo _buildingsMasksInfo;
    private readonly FightObstaclesGeodataHelper _fightObstaclesGeodataHelper;
    private readonly PathDetalizer _pathDetalizer;

    private static readonly Point[] Offsets = new Point[] {
      new Point(0, 0),
      new Point(1, 0),
      new Point(0, 1),
      new Point(0, -1),
      new Point(-1, 0),
      new Point(1, 1),
      new Point(1, -1),
      new Point(-1, 1),
      new Point(-1, 1)
    };

    /// <summary>
    /// Builds 9 offsets on a 3 by 3 grid with step 4 in detailed coordinates, (0,0) included.
    /// </summary>
    private void InitializeLandingOffsets() {
      for(int i = -4; i <= 4; i += 4) {
        for(int j = -4; j <= 4; j += 4) {
          _landingOffsets.Add(new Point(i, j));
        }
      }
    }

    /// <summary>
    /// A detailed point can be landed on if it is inside the location, its square is not blocked
    /// for landing, and the square's move bits include the point's detailed type.
    /// </summary>
    private bool CheckLandingPoint(Point point) {
      var x = point.x >> 3;
      var y = point.y >> 3;
      return LocationSizeHelper.CoordsInLocation(point)
        && !_notAvailableSquares[x, y]
        && (_moveSquaresMask[x, y] & _pathDetalizer.GetDetailedPointType(point)) != 0;
    }

    /// <summary>
    /// Creates at most one searcher per category and range and registers it as an observer of
    /// building and wall changes.
    /// </summary>
    void AddDefaultPathSearcher(TPreferredTarget preferredTargets, Int32 range) {
      if(_pathSearchers[(byte)preferredTargets].TryGetValue(range, out var defaultPathSearcher)) {
        return;
      }
      defaultPathSearcher = new DefaultPathSearcher((byte)range, WallWeight, _cellsQueue, _wallsMask, _moveMask, _moveSquaresMask, _buildingsMasksInfo, _activeBuildings[(byte)preferredTargets], Random, _buildingsIdByOId, ArraysManager);
      _pathSearchers[(byte)preferredTargets].Add(range, defaultPathSearcher);
      _pathChangesObservers.Add(defaultPathSearcher);
    }
    private void BuildingsCountChanged() {
      foreach(var pathChangesObserver in _pathChangesObservers) {
        pathChangesObserver.MoveMaskChanged();
      }
    }

    private void WallRemoved(Point coords) {
      foreach(var pathChangesObserver in _pathChangesObservers) {
        pathChangesObserver.WallRemoved(coords);
      }
    }

    /// <summary>
    /// Sets the half-open rectangle [x, x + xSize) by [y, y + ySize).
    /// </summary>
    private void SetValueInRegion(Int32 x, Int32 y, Int32 xSize, Int32 ySize, TBoolMatrix matrix, bool value) {
      for(var i = x; i < x + xSize; i++) {
        for(var j = y; j < y + ySize; j++) {
          matrix[i, j] = value;
        }
      }
    }
    private void SetValueInRegion(Int32 x, Int32 y, Int32 size, TBoolMatrix matrix, bool value) {
      SetValueInRegion(x, y, size, size, matrix, value);
    }

    /// <summary>
    /// ANDs the size's footprint masks into the grid, clearing the bits the footprint blocks.
    /// </summary>
    private void AddMoveMasks(Int32 x, Int32 y, byte size) {
      var moveFromMask = _buildingsMasksInfo.GetMoveFromSquareMask(size);
      var moveOnMask = _buildingsMasksInfo.GetMoveOnSquareMask(size);
      for(int i = x; i <= x + size - 1; i++) {
        for(int j = y; j <= y + size - 1; j++) {
          _moveMask[i, j] = (byte)(_moveMask[i, j] & moveFromMask[i - x, j - y]);
          _moveSquaresMask[i, j] = (byte)(_moveSquaresMask[i, j] & moveOnMask[i - x, j - y]);
        }
      }
    }
    private void RemoveMoveMasks(Int32 x, Int32 y, byte size) {
      var moveFromMask = _buildingsMasksInfo.GetMoveFromSquareMask(size);
      var moveOnMask = _buildingsMasksInfo.GetMoveOnSquareMask(size);
      for(int i = x; i <= x + size - 1; i++) {
        for(int j = y; j <= y + size - 1; j++) {
          // XOR binds tighter than OR, so this ORs in the complement of the footprint mask and
          // sets back the bits AddMoveMasks cleared. Example: a footprint byte 0xF0 sets 0x0F
          // again.
          _moveMask[i, j] = (byte)(_moveMask[i, j] | moveFromMask[i - x, j - y] ^ 0xFF);
          _moveSquaresMask[i, j] = (byte)(_moveSquaresMask[i, j] | moveOnMask[i - x, j - y] ^ 0xF);
        }
      }
    }

    /// <summary>
    /// Every usable building is a None target. Resource mines and supply depots are also Resources
    /// targets, and defense buildings are also Defense targets.
    /// </summary>
    private void AddBuildingInfoToSearch(IPathSearcherBuilding building) {
      _activeBuildings[(byte)PreferredTarget.None].Add(building);
      if(building.BuildingType == TBuildingType.btResourceMine || building.BuildingType == TBuildingType.btSupplyDepot)
        _activeBuildings[(byte)PreferredTarget.Resources].Add(building);
      if(building.BuildingType == TBuildingType.btDefense)
        _activeBuildings[(byte)PreferredTarget.Defense].Add(building);
    }
    private void RemoveBuildingInfoFromSearch(IPathSearcherBuilding building) {
      _activeBuildings[(byte)PreferredTarget.None].Remove(building);
      if(building.BuildingType == TBuildingType.btResourceMine || building.BuildingType == TBuildingType.btSupplyDepot)
        _activeBuildings[(byte)PreferredTarget.Resources].Remove(building);
      if(building.BuildingType == TBuildingType.btDefense)
        _activeBuildings[(byte)PreferredTarget.Defense].Remove(building);
    }

    #region endPoint
    private Point GetEndPoint(Point fromPoint, Point toPoint, Int32 range, Int32 unitId) {
      return toPoint;
    }
    #endregion

    /// <summary>
    /// Default searchers are created on first use for each category and range. Wall targets ignore
    /// range and target info.
    /// </summary>
    private void SetNotDetailedPath(TPreferredTarget preferredTarget, Int32 unitId, Int32 range, Point startSquare, TTargetInfo targetInfo, bool needUpdatePathEnd) {
      switch(preferredTarget) {
      case TPreferredTarget.ptNone:
      case TPreferredTarget.ptResources:
      case TPreferredTarget.ptDefense: {
        if(!_pathSearchers[(byte)preferredTarget].TryGetValue(range, out var searcher)) {
          AddDefaultPathSearcher(preferredTarget, range);
          searcher = _pathSearchers[(byte)preferredTarget][range];
        }
        searcher.SetNotDetailedPath(_tempPath, targetInfo, startSquare, unitId, needUpdatePathEnd);
        break;
      }
      case TPreferredTarget.ptWall:
        _wallsBreakerPathSearcher.SetNotDetailedPath(startSquare, _tempPath);
        break;
      }
    }

    /// <summary>
    /// Drops every entry after the first wall square so the path ends on it, then passes that wall
    /// to CutLastWallFromPath.
    /// </summary>
    private void RemoveWallsFromPath(Int32 range, TTargetInfo targetInfo) {
      var entry = _tempPath.First;
      while(entry != null && !_wallsMask[entry.X, entry.Y]) {
        entry = entry.Next;
      }
      if(entry != null) {
        while(entry.Next != null) {
          _tempPath.Remove(entry.Next);
        }
      }
      CutLastWallFromPath(range, targetInfo);
    }

    /// <summary>
    /// When the path ends on a wall, it keeps only the entries up to the first one whose move bits
    /// meet the attack positions for size 1 and this range. That entry's direction is cleared and
    /// the target becomes the wall, with id y &lt;&lt; 8 | x. Example: a wall at (10,20) gives 20 *
    /// 256 + 10 = 5130.
    /// </summary>
    private void CutLastWallFromPath(Int32 ARange, TTargetInfo ATargetInfo) {
      var currLast = _tempPath.Last;
      if(_wallsMask[currLast.X, currLast.Y]) {
        var begin = _tempPath.First;
        byte mask = _buildingsMasksInfo.GetAttackSquarePositions(1, ARange, begin.X - currLast.X, begin.Y - currLast.Y);
        while((_moveSquaresMask[begin.X, begin.Y] & mask) == 0) {
          begin = begin.Next;
          mask = _buildingsMasksInfo.GetAttackSquarePositions(1, ARange, begin.X - currLast.X, begin.Y - currLast.Y);
        }
        while(begin.Next != null) {
          _tempPath.Remove(begin.Next);
        }
        begin.Next = null;
        begin.Direction = 0;
        ATargetInfo.TargetType = TActorType.atWall;
        ATargetInfo.TargetId = currLast.Y << 8 | currLast.X;
      }
    }

    /// <summary>
    /// Attack positions of the final square relative to the target. A wall is decoded from its
    /// packed id with size 1; a building uses its move position and size.
    /// </summary>
    private byte GetLastSquareAttackMask(byte ARange, TTargetInfo ATargetInfo) {
      Int32 moveSize;
      Point relativePosition;
      if(ATargetInfo.TargetType == TActorType.atWall) {
        moveSize = 1;
        relativePosition = new Point(_tempPath.Last.X - (ATargetInfo.TargetId & 0xFF), _tempPath.Last.Y - (ATargetInfo.TargetId >> 8));
      } else {
        var building = _allBuildings[ATargetInfo.TargetId];
        moveSize = building.MoveSize;
        relativePosition = _tempPath.Last.Coords - building.MovePosition;
      }
      return _buildingsMasksInfo.GetAttackSquarePositions((byte)moveSize, ARange, relativePosition.x, relativePosition.y);
    }

    #endregion
  }
}
