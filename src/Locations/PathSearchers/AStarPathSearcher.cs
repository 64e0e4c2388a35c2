/*
 * Finds a coarse, square-level ground path from a unit to a building by running A* backwards. The
 * squares of the building's add mask are seeded and the search grows toward the unit's square,
 * which is the heuristic goal. ProcessPoint stores in _directions the step bits that lead back
 * toward the building, and SetNotDetailedPath then walks forward from the unit along them. The
 * scratch matrices and the shared CellsQueue are taken in InitializeSearchData and handed back in
 * FinalizeSearchData, so they hold data only during one SetNotDetailedPath call.
 */
using System;
using Locations.Battle;

namespace Locations.PathSearchers {
  public class AStarPathSearcher : IDisposable {
    #region public interface
    /// <summary>
    /// Extra cost for entering a square set in _wallsMask, so walls can be crossed but at a price.
    /// </summary>
    private readonly byte _wallWeight;
    private readonly TBoolMatrix _wallsMask;
    /// <summary>
    /// Per-square direction bits; a neighbour is entered only if its entry holds the reverse-step
    /// bit of the move.
    /// </summary>
    private readonly TByteMatrix _moveMask;

    public AStarPathSearcher(CellsQueue cellsQueue, TBoolMatrix wallsMask, TByteMatrix moveMask, ArraysManager arraysManager, BuildingsMasksInfo buildingsMasksInfo, byte wallWeight) {
      _cellsQueue = cellsQueue;
      _wallsMask = wallsMask;
      _moveMask = moveMask;
      _arraysManager = arraysManager;
      _buildingsMasksInfo = buildingsMasksInfo;
      _wallWeight = wallWeight;
    }

    /// <summary>
    /// If the start already reaches the target, the path is one zero-direction entry. Otherwise the
    /// walk follows the direction map until it meets a seeded square (weight zero), a wall square
    /// or a square with no direction, so a path can end on a wall.
    /// </summary>
    public void SetNotDetailedPath(UnitPath notDetailedPath, Point unitStartSquare, Point toCoords, byte toSize, byte range) {
      notDetailedPath.Clear();
      if(TargetInRange(unitStartSquare, toCoords, toSize, range)) {
        notDetailedPath.AddEntry(unitStartSquare, 0);
        return;
      }
      _targetX = unitStartSquare.x;
      _targetY = unitStartSquare.y;
      InitializeSearchData();
      Initialize(toCoords, toSize, range);
      FindPath();
      var square = unitStartSquare;
      // The mask of equally cheap directions is resolved to one direction, with the square parity
      // x ^ y passed in as well.
      var dir = _buildingsMasksInfo.GetDirectionsByMask(_directions[square.x, square.y], square.x ^ square.y);
      notDetailedPath.AddEntry(square, dir);
      while(_weights[square.x, square.y] != 0 && !_wallsMask[square.x, square.y] && dir != 0) {
        square = MoveDirection.GetNextSquare(dir, square);
        dir = _buildingsMasksInfo.GetDirectionsByMask(_directions[square.x, square.y], square.x ^ square.y);
        notDetailedPath.AddEntry(square, dir);
      }
      FinalizeSearchData();
    }

    public void Dispose() {
    }
    #endregion

    #region private
    private readonly CellsQueue _cellsQueue;
    private TByteMatrix _directions;
    private TWordMatrix _weights;
    private TBoolMatrix _processedPoints;
    private Int32 _tempX;
    private Int32 _tempY;
    private Int32 _targetX;
    private Int32 _targetY;
    private CellsQueueEntry _currEntry;
    private readonly ArraysManager _arraysManager;
    private readonly BuildingsMasksInfo _buildingsMasksInfo;

    private void InitializeSearchData() {
      _cellsQueue.Initialize();
      _directions = _arraysManager.GetDefaultByteMatrix();
      _weights = _arraysManager.GetDefaultWeightMatrix();
      _processedPoints = _arraysManager.GetDefaultBoolMatrix();
    }

    private void FinalizeSearchData() {
      _arraysManager.Dispose(_processedPoints);
      _arraysManager.Dispose(_directions);
      _arraysManager.Dispose(_weights);
      _cellsQueue.Dispose();
    }

    /// <summary>
    /// Octile-style estimate toward the unit's start square, costing 7 per diagonal step and 5 per
    /// straight step. Example: dx = 3, dy = 1 gives 7 * 1 + 5 * 2 = 17.
    /// </summary>
    private Int32 DistApprox(Int32 x, Int32 y) {
      var dx = Math.Abs(x - _targetX);
      var dy = Math.Abs(y - _targetY);
      var minDelta = Math.Min(dx, dy);
      return 7 * minDelta + 5 * Math.Abs(dx - dy);
    }

    /// <summary>
    /// Every add-mask square gets a zero direction and a weight of 0, or the wall weight on a wall,
    /// which is where the backward walk stops. Only boundary squares are queued.
    /// </summary>
    private void Initialize(Point targetCoords, Int32 targetSize, Int32 range) {
      var addMask = _buildingsMasksInfo.GetBuildingAddMask((byte)targetSize, (byte)range);
      var searchData = addMask.SearchData;
      foreach(var si in searchData) {
        var x = targetCoords.x + si.X;
        var y = targetCoords.y + si.Y;
        _directions[x, y] = 0;
        _weights[x, y] = (ushort)(_wallsMask[x, y] ? _wallWeight : 0);
        if(!si.IsBoundary)
          continue;
        _cellsQueue.AddEntry(_weights[x, y] + DistApprox(x, y), x, y);
      }
    }

    /// <summary>
    /// A strictly cheaper cost re-queues the neighbour and replaces its direction bits. An equal
    /// cost only ORs in one more bit, so ties keep several equally short steps. Squares already
    /// processed are never changed.
    /// </summary>
    private void ProcessPoint() {
      foreach(var offset in OffsetInfo.Offsets) {
        var x = _currEntry.X + offset.OffsetX;
        var y = _currEntry.Y + offset.OffsetY;
        if(!LocationSizeHelper.SquareInLocation(x, y) || ((_moveMask[x, y] & offset.AntiDirection) == 0))
          continue;
        var path = (ushort)(_weights[_currEntry.X, _currEntry.Y] + offset.MoveWeight);
        if(_wallsMask[x, y]) path += _wallWeight;
        var value = (ushort)(path + DistApprox(x, y));
        if(!_processedPoints[x, y] & (_weights[x, y] >= path)) {
          if(_weights[x, y] > path) {
            _cellsQueue.AddEntry(value, x, y);
            _directions[x, y] = offset.AntiDirection;
            _weights[x, y] = path;
          } else _directions[x, y] |= offset.AntiDirection;
        }
      }
      _processedPoints[_currEntry.X, _currEntry.Y] = true;
    }

    /// <summary>
    /// Stops once the unit's start square is dequeued or the queue is empty. Stale duplicate
    /// entries for processed squares are skipped.
    /// </summary>
    private void FindPath() {
      var found = false;
      while(!found && _cellsQueue.MoveNext()) {
        _currEntry = _cellsQueue.CurrEntry;
        found = _currEntry.X == _targetX && _currEntry.Y == _targetY;
        if(!_processedPoints[_currEntry.X, _currEntry.Y])
          ProcessPoint();
      }
    }
    /// <summary>
    /// Works in eighths of a square: the offset is scaled by 8 and moved 4 * (toSize - 1) toward
    /// the target's centre, and the range grows by the same amount. Example: toSize 1, start (0,0),
    /// target (1,0), range 8 gives 64 &lt;= 64, so the target is in range.
    /// </summary>
    private bool TargetInRange(Point fromPoint, Point toPoint, Int32 toSize, Int32 range) {//принимает FlyPoint!
      return ((toPoint - fromPoint) * 8 + new Point(4 * (toSize - 1), 4 * (toSize - 1))).SqrLength
        <= ((range + 4 * (toSize - 1)) * (range + 4 * (toSize - 1)));
    }
    #endregion
  }
}
