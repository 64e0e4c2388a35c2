/*
 * Moves a location object along a stored polyline each frame at a constant speed, chosen so the
 * whole path takes TotalTime. Assigning Path copies the points and computes that speed. LateUpdate
 * then steps the object through advanceTime, which consumes points from the end of the list toward
 * index 0, and FinishPath jumps straight to index 0. TotalTime must be set before Path, because
 * the speed is fixed inside the Path setter. FullPath is a separate copy used only for the cyan
 * editor gizmo line.
 */
using System.Collections.Generic;
using Utilities;
using UnityEngine;
using Injection;

namespace Locations.Battle
{
    public class SpellMoveComponent : Locations.Components.LocationObjectComponent
    {
        [Inject]
        private CoordinateConverter _converter = null;

        /// <summary>
        /// Distance per unit of the time passed to advanceTime, set from the path length divided by
        /// TotalTime.
        /// </summary>
        private float _speed;
        private List<PointF> _fullPath;
        private List<PointF> _path;
        private float _totalTime;
        private float _distance;

        /// <summary>
        /// A single point instance reused by every advanceTime call as the working position.
        /// </summary>
        private readonly PointF _currentPosition = new PointF(0, 0);

        public float TotalTime
        {
            set
            {
                _totalTime = value;
            }
        }

        public void OnDrawGizmos()
        {
            if (_fullPath != null && _fullPath.Count > 0)
            {
                Gizmos.color = Color.cyan;

                for (var pointNum = 0; pointNum < _fullPath.Count - 1; pointNum++)
                {
                    var point = _fullPath[pointNum];
                    var pointOne = _fullPath[pointNum + 1];

                    var gamePoint = _converter.LogicToGameWorldPoint(point);
                    var gamePointOne = _converter.LogicToGameWorldPoint(pointOne);

                    // Both ends are pinned to the same small height so the gizmo line is drawn
                    // flat.
                    gamePoint.y = 0.05f;
                    gamePointOne.y = 0.05f;
                    Gizmos.DrawLine(gamePoint, gamePointOne);
                }
            }
        }
        public List<PointF> Path
        {
            get
            {
                return _path;
            }
            set
            {
                // Null stops the movement at once and leaves the previous speed unchanged.
                if (value == null)
                {
                    _path = null;
                    return;
                }

                // The incoming list is copied, so advancing never removes points from the caller's
                // list.
                if (_path == null)
                {
                    _path = new List<PointF>(value);
                }
                else
                {
                    _path.Clear();
                    _path.AddRange(value);
                }

                _distance = CalculatePathDistance(_path);
                // Example: a path 10 units long with TotalTime 2 gives a speed of 5, so a frame of
                // 0.1 gives a step of 0.5.
                _speed = _distance / _totalTime;
            }
        }

        public List<PointF> FullPath
        {
            get
            {
                return _fullPath;
            }
            set
            {
                if (value == null)
                {
                    _fullPath = null;
                }
                else if (_fullPath == null)
                {
                    _fullPath = new List<PointF>(value);
                }
                else
                {
                    _fullPath.Clear();
                    _fullPath.AddRange(value);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            _path = null;
            _fullPath = null;
        }

        private void LateUpdate()
        {
            if (_path != null)
            {
                advanceTime(Time.deltaTime);
            }
        }

        private void advanceTime(float time)
        {
            if (_path == null)
            {
                return;
            }

            _currentPosition.CopyFrom(LocationObject.PositionF);

            // This is the distance budget for this call; the loop spends it on whole segments
            // first and then on part of one segment.
            var fixedStep = _speed * time;
            while (fixedStep > 0 && _path.Count > 1)
            {
                // The last element is where the object currently is, so the next target is the
                // element before it.
                var pathPoint = _path[_path.Count - 2];

                var distance = PointF.Distance(_currentPosition, pathPoint);
                // A zero-length segment falls through to the full-step branch, which drops the
                // point without spending budget and never divides by zero. Example: at (0,0) with
                // target (0,3) and a step of 5, the point is reached and 2 remains; the next
                // target (4,3) is 4 away, so the object moves 2/4 of the way, to (2,3).
                if (distance != 0 && distance > fixedStep)
                {
                    // partial step
                    _currentPosition.x += (pathPoint.x - _currentPosition.x) * fixedStep / distance;
                    _currentPosition.y += (pathPoint.y - _currentPosition.y) * fixedStep / distance;
                    fixedStep = 0;
                    continue;
                }

                // full step
                _path.RemoveAt(_path.Count - 1);
                fixedStep -= distance;
                _currentPosition.x = pathPoint.x;
                _currentPosition.y = pathPoint.y;
            }

            // The position is written back once per call, after the loop.
            LocationObject.PositionF = _currentPosition;

            // When only the final point is left, the path is finished and cleared, so LateUpdate
            // stops calling advanceTime.
            if (_path.Count <= 1)
            {
                _path = null;
            }
        }

        private float CalculatePathDistance(List<PointF> path)
        {
            // Fewer than two points have no segments, so the length is 0.
            if (path == null || path.Count < 2)
            {
                return 0;
            }

            float distance = 0;

            for (var i = 1; i < path.Count; i++)
            {
                distance += PointF.Distance(path[i], path[i - 1]);
            }

            return distance;
        }

        /// <summary>
        /// Skips the remaining movement by placing the object on the destination at index 0 and
        /// clearing the path; a null or empty path is left as it is.
        /// </summary>
        public void FinishPath()
        {
            if (_path == null || _path.Count == 0)
            {
                return;
            }

            LocationObject.PositionF = _path[0];
            _path = null;
        }
    }
}
