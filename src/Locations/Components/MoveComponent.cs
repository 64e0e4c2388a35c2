/*
 * Moves a location unit along a grid path eight times finer than its logic position, while driving
 * its run animation speed, its turning and optional jumps over walls. Assigning Path turns the
 * given waypoints into single-cell steps, builds a parallel list of heights and aims the unit at
 * its next point. LateUpdate then advances the unit each frame, consuming both lists from their
 * ends, so index 0 is the destination. The path list returns to ListPool when the path ends, is
 * finished or the component is disposed, and the height list returns when the path ends.
 * SetPathAndDelay holds the start back until a delay has passed, a pending SetTarget turn pauses
 * movement until the turn is done, and OnEndPath fires when the last step is reached.
 */
using System;
using Utilities.ExtensionsMethods;
using System.Collections.Generic;
using UnityEngine;
using Utilities;
using Locations.Managers;
using Injection;
namespace Locations.Components
{
    public class MoveComponent : LocationUnitComponent
    {
        [Inject]
        private CoordinateConverter coordinateConverter;
        [Inject]
        private LocationGeodataManager locationGeodataManager;

        /// <summary>
        /// Fine-grid points stored destination-first: the unit stands at the last entry and walks
        /// toward index 0.
        /// </summary>
        private List<Point> _path;
        private readonly OneListener<LocationUnit> _endPathListener = new OneListener<LocationUnit>();
        public event Action<LocationUnit> OnEndPath {
            add { _endPathListener.Add(value); }
            remove { _endPathListener.Remove(value); }
        }

        private void OnEndPathHandler(LocationUnit unit) {
            _endPathListener.Invoke(unit);
        }

        private LocationUnit _locationUnit;

        /// <summary>
        /// World heights, one per entry of _path, consumed in step with it.
        /// </summary>
        private List<float> _heightPath;
        private List<Point> _extenthPath;

        /// <summary>
        /// The rotation the unit eases toward each frame; it stays null until a first target is
        /// computed.
        /// </summary>
        private Quaternion? _targetRotation;

        /// <summary>
        /// When true, the unit's y follows _heightPath so it hops over walls; otherwise its speed
        /// factor stays at 1.
        /// </summary>
        public bool IsCanJump { get; set;}

        private int _jumpingPointQuatity;
        private int _totalJumpingPointQuantity;

        /// <summary>
        /// Peak height added above _walkHeight at the top of a jump arc.
        /// </summary>
        private float jumpingHeigth = 2.5f;
        /// <summary>
        /// Ground height taken from the transform at Initialize; any height equal to it counts as
        /// walking.
        /// </summary>
        private float _walkHeight;
        private float _viewHeight;

        [SerializeField]
        private float unitAnimatorSpeed;

        private float _timer;
        public PointF CampLocalPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Null clears the current path but keeps the list. Otherwise the waypoints are rasterized
        /// into single-cell steps by ExtenthPath, using a pooled scratch list sized from value's
        /// capacity, and a fresh height path is built. Fps and rotation speed are then scaled to
        /// the unit's speed. A path that was not already started starts at once, and
        /// SetPathAndDelay resets this afterwards.
        /// </summary>
        public List<Point> Path {
            get {
                return _path;
            }
            set {
                if (value == null) {
                    if (_path != null) {
                        _path.Clear();
                    }
                } 
                else if (_path == null) {
                    _path = ListPool<Point>.Pop(value);
					var pop = ListPool<Point>.Pop(value.Capacity);
					ExtenthPath(_path, pop);
					_path.Clear();
					_path.AddRange(pop);
					ListPool<Point>.Push (pop);
                    _heightPath = CalculateHeightPath(_path, ListPool<float>.Pop());
                } 
                else {
                    _path.Clear();
	                _path.AddRange(value);
	                var pop = ListPool<Point>.Pop(value.Capacity);
					ExtenthPath(_path, pop);
					_path.Clear();
					_path.AddRange(pop);
					ListPool<Point>.Push (pop);
                    _heightPath = CalculateHeightPath(_path, ListPool<float>.Pop());
                }

                if (_locationUnit != null ) {
                    // For example, Speed 3 over DefaultSpeed 2 plays the run animation at 1.5
                    // times its normal rate.
                    Fps = _locationUnit.Speed/_locationUnit.DefaultSpeed;
                    UpdateRotationSpeed(_locationUnit.Speed);
                }

                CalculateRotation();
                if (!_isStarted) {
                    _isStarted = true;
                    _timer = 0;
                }
            }
        }

        /// <summary>
        /// _isStarted gates movement in LateUpdate; _isJumping marks that the jump speed factor is
        /// in effect.
        /// </summary>
        private bool _isStarted;
        private bool _isJumping;

        private UnitAnimationComponent _animationComponent;
        private float _animationRunScale;

        /// <summary>
        /// Speed of the animator's Run state, divided by the view's AnimationRunScale, which is 1
        /// when there is no view. The getter returns -1 when there is no animator. The setter
        /// clamps to 0.01..1000 before scaling, so 1.5 with a scale of 0.8 sets the Run speed to
        /// 1.2.
        /// </summary>
        public float Fps 
        {
            get
            {
                if (!_animationComponent || !_animationComponent.Animator)
                    return -1;

                _animationRunScale = 1;
                LocationObjectView objView = _locationUnit.LocationObjecView;
                if (objView)
                    _animationRunScale = objView.AnimationRunScale;

                return _animationComponent.Animator.GetStateSpeed("Run") / _animationRunScale;
            }
            set 
            {
                value = Mathf.Clamp(value, 0.01f, 1000f);

                _animationRunScale = 1;
                LocationObjectView objView = _locationUnit.LocationObjecView;
                if (objView)
                    _animationRunScale = objView.AnimationRunScale;

				if(_animationComponent && _animationComponent.Animator) {
                    _animationComponent.Animator.SetStateSpeed("Run", value * _animationRunScale);
				}
            }
        }

        /// <summary>
        /// Fixes the jump ramp at 2 points on each side of a wall, and sets _speedFactorFactor to 8
        /// + 2*2 - 2 = 10, the divisor that turns a jump's length in points into a speed factor.
        /// </summary>
        protected override void Initialize()
        {
            DontDestroy = true;
            _locationUnit = LocationUnit;
            _jumpOffSet = 2;
            _speedFactorFactor = (8 + _jumpOffSet * 2 - 2);
            _walkHeight = transform.position.y;
            if(_locationUnit && _locationUnit.LocationObjecView) {
                _viewHeight = _locationUnit.LocationObjecView.transform.position.y;
            }
        }

        public override void Dispose() {
            base.Dispose();
            CampLocalPoint = null;
            _locationUnit = null;
            ListPool<Point>.Push(_path);
			_path = null;
			_heightPath = null;
            _endPathListener.RemoveAll();
        }

        /// <summary>
        /// Editor drawing of the remaining path, with each segment raised one unit: green when both
        /// ends are at walk height, red on a jump. Dividing by 8 converts grid points to logic
        /// coordinates before the world conversion.
        /// </summary>
        public void OnDrawGizmos() {
            if (_path != null && _path.Count > 0) {
                for (int i = 0; i < _path.Count - 1; i++) {
                    var start = _path[i];
                    var end = _path[i + 1];

                    TempPoint.CopyFrom(start);
                    TempPoint.x /= 8f;
                    TempPoint.y /= 8f;
                    var startPoint = coordinateConverter.LogicToGameWorldPoint(TempPoint);
                    startPoint.y = _heightPath[i];
                    TempPoint.CopyFrom(end);
                    TempPoint.x /= 8f;
                    TempPoint.y /= 8f;
                    var endPoint = coordinateConverter.LogicToGameWorldPoint(TempPoint);
                    endPoint.y = _heightPath[i + 1];
                    Gizmos.color = (_heightPath[i] == _walkHeight && _heightPath[i + 1] == _walkHeight) ? Color.green : Color.red;
                    startPoint.y += 1;
                    endPoint.y += 1;
                    Gizmos.DrawLine(startPoint, endPoint);
                }
            }
        }

        /// <summary>
        /// A delayed path starts on the first frame after its timer passes, and the unit does not
        /// move on that frame. After that the unit moves only while no SetTarget turn is pending;
        /// during such a turn it only rotates. OnEndPath is raised after AdvanceTime has already
        /// released the path.
        /// </summary>
        private void LateUpdate() {
            if (_path != null && !_isStarted && Time.time > _timer) {
                _isStarted = true;
                _timer = 0;
                return;
            }
            bool finished = false;

            if (!_targetPoint.HasValue && _path != null && _isStarted) {
                // The animation component is fetched lazily from the unit, and the run animation
                // is switched on when movement begins.
                if (_animationComponent == null) {
                    _animationComponent = LocationUnit.AnimationComponent;
                }
                if (_animationComponent != null && !_animationComponent.IsRunning && _animationComponent.Animator) {
                    _animationComponent.IsRunning = true;
                }
                finished = AdvanceTime(Time.deltaTime);
                RotationHandler();
            } else if (_targetPoint.HasValue) {
                RotationHandler();
            }

            if (finished) {
                OnEndPathHandler(_locationUnit);
            }
        }

        /// <summary>
        /// Works in grid units: the logic position is scaled by 8, moved, then scaled back. The
        /// step length is Speed times the jump factor times the frame time. Whole points are
        /// consumed from the end of the list while the step covers them, and any remainder moves
        /// the unit part of the way, with height interpolated in proportion. For example, Speed 8
        /// and a 0.25 s frame give a step of 2, which passes two adjacent points one apart and
        /// stops exactly on the second.
        /// </summary>
        private bool AdvanceTime(float time) {
            if (_path == null || _locationUnit == null) {
                return false;
            }
            float currentHeight = _locationUnit.transform.position.y;
            _currentPosition.SetTo(_locationUnit.PositionF.x * 8, _locationUnit.PositionF.y * 8);
            float pathSpeed = _locationUnit.Speed * JumpSpeedHandler(currentHeight);
            float pathStep = pathSpeed * time;
            while (pathStep > 0 && _path.Count > 1) {
                Point next = _path[(_path.Count - 2)];
                // Falls back to walk height when the height list is missing or down to one entry.
                float nextHeight = (_heightPath != null && _heightPath.Count > 1) ? _heightPath[_heightPath.Count - 2] : _walkHeight;
                float distance = PointF.Distance(_currentPosition, next);
                // A zero distance always takes the snap branch, so the division below never
                // divides by zero.
                if (distance != 0 && distance > pathStep) {
                    _currentPosition.x += ((next.x - _currentPosition.x) * pathStep) / distance;
                    _currentPosition.y += ((next.y - _currentPosition.y) * pathStep) / distance;
                    currentHeight += (nextHeight - currentHeight) * (pathStep / distance);
                    pathStep = 0;
                } else {
                    _path.RemoveAt(_path.Count - 1);
                    _heightPath.RemoveAt(_heightPath.Count - 1);
                    pathStep -= distance;

                    _currentPosition.x = next.x;
                    _currentPosition.y = next.y;
                    currentHeight = nextHeight;
                    // The heading is refreshed each time a point is reached, toward the new next
                    // point.
                    CalculateRotation();
                }
            }
            var isEndPath = false;
            // One point left means the unit stands on the destination: both lists go back to the
            // pools and the run animation stops.
            if (_path.Count <= 1) {
                ListPool<Point>.Push(_path);
                _path = null;
				ListPool<float>.Push(_heightPath);
                _heightPath = null;
                if (_animationComponent != null && _animationComponent.IsRunning) {
                    _animationComponent.IsRunning = false;
                }
                isEndPath = true;
            }
            _currentPosition.x /= 8;
            _currentPosition.y /= 8;
            _locationUnit.PositionF = _currentPosition;
            // Height is written only when jumping is enabled, so other units keep their own y.
            if (IsCanJump) {
                Vector3 pos = transform.position;
                pos.y = currentHeight;
                transform.position = pos;
            }

            return isEndPath;
        }

        private float _speedFactor = 1.0f;
        private int _jumpOffSet;
        private float _speedFactorFactor;
        /// <summary>
        /// Picks the speed factor once, when the unit first rises above walk height, and resets it
        /// to 1 when the unit is back at exactly walk height; between those moments the factor is
        /// kept. Without IsCanJump the factor stays at its last value, which is 1 by default.
        /// </summary>
        private float JumpSpeedHandler(float currentHeight) {
            if (IsCanJump) {
                if (currentHeight > _walkHeight && !_isJumping) {
                    _isJumping = true;
                    _speedFactor = CalculateJumpSequence(_heightPath, _heightPath.Count - 2);
                } else if (currentHeight == _walkHeight && _isJumping) {
                    _isJumping = false;
                    _speedFactor = 1.0f;
                }
            }
            return _speedFactor;
        }

        /// <summary>
        /// Scans forward along the route (toward index 0) to the first point at walk height and
        /// divides the number of points passed by 10. For example, index 12 with ground at 7 gives
        /// 5/10 = 0.5, so a longer jump moves faster. If no ground point is found, the count is
        /// index + 1.
        /// </summary>
        private float CalculateJumpSequence(List<float> path, int index) {
            int i = index;
            for (; i >= 0; i--) {
                if (path[i] == _walkHeight) {
                    break;
                }
            }
            return ((index - i) / _speedFactorFactor);
        }

        /// <summary>
        /// Turns each pair of waypoints into a run of adjacent grid points with GetPathRange. Each
        /// run includes its first point but not its second, so the last waypoint of path is not in
        /// result. For an empty path it returns null and leaves result empty.
        /// </summary>
        private List<Point> ExtenthPath(List<Point> path, List<Point> result)
        {
            if (path == null || path.Count == 0) {
                return null;
            }
            for (int i = 0; i < path.Count - 1; i++) {
				var pop = ListPool<Point>.Pop ();
				result.AddRange(GetPathRange(path[i], path[i + 1], pop));
				ListPool<Point>.Push (pop);
            }

            return result;

        }

        /// <summary>
        /// Steps one cell at a time from start toward end, leaving out end. Vertical and horizontal
        /// segments step along the axis that changes. Other segments step along x, with y taken
        /// from GetY; for example, (0,0) to (4,2) gives (0,0), (1,0), (2,1), (3,1).
        /// </summary>
        private List<Point> GetPathRange(Point start, Point end, List<Point> result)
        {
            if (start.x == end.x) {
                if (start.y < end.y) 
                {
                    for (int i = start.y; i < end.y; i++)
                    {
                        result.Add(new Point(start.x, i));
                    }
                } 
                else 
                {
                    for (int i = start.y; i > end.y; i--)
                    {
                        result.Add(new Point(start.x, i));
                    }
                }
                return result;
            } 
            else if (start.y == end.y) 
            {
                if (start.x < end.x) 
                {
                    for (int i = start.x; i < end.x ; i++)
                    {
                        result.Add(new Point(i, start.y));
                    }
                } 
                else 
                {
                    for (int i = start.x; i > end.x ; i--)
                    {
                        result.Add(new Point(i, start.y));
                    }
                }
                return result;
            }


            if (start.x < end.x) 
            {
                for (int i = start.x; i < end.x; i++)
                {
                    result.Add(new Point(i, GetY (start, end, i)));
                }
            } 
            else 
            {
                for (int i = start.x; i > end.x; i--)
                {
                    result.Add(new Point(i, GetY (start, end, i)));
                }
            }
            return result;
        }

        /// <summary>
        /// Linear interpolation of y at x = arg, truncated toward zero by the int cast.
        /// </summary>
        private int GetY(Point start, Point end, int arg)
        {
            float result = (((float)(arg- start.x)) / (end.x - start.x)) * (end.y - start.y) + start.y;
            return (int)result;
        }
		
		/// <summary>
		/// Gives each point walk height, or walk height plus 2.5 when the geodata holds a wall
		/// there. Each wall point also raises up to _jumpOffSet entries before it, and the backward
		/// pass then raises up to _jumpOffSet entries after every raised one. So a wall at index 3
		/// of 7 points raises indices 1 to 5, and AdjustSinCurve then reshapes each raised run into
		/// an arc.
		/// </summary>
		private List<float> CalculateHeightPath(List<Point> path, List<float> result) {
			if (path == null) {
				return null;
            }
            float jumpingHeightAdded = _walkHeight + jumpingHeigth;

			foreach (var point in path) {
                var resultHeight = _walkHeight;
                if (IsPointWall(point)) {
                    resultHeight = jumpingHeightAdded;
                    int loopLimit = result.Count > _jumpOffSet ? _jumpOffSet : result.Count;
                    for (int j = result.Count - loopLimit; j < result.Count; j++) {
                        result[j] = jumpingHeightAdded;
                    }
                }
				result.Add(resultHeight);
			}

            // Because this loop walks backward, the entries it raises have already been visited,
            // so the ramp does not keep spreading.
            for (int i = result.Count - 1; i >= 0; i--) {
                if (result[i] > _walkHeight) {
                    int availableJumpPoints = (result.Count - 1 - i);
                    int loopLimit = availableJumpPoints > _jumpOffSet ? _jumpOffSet : availableJumpPoints;
                    for (int j = i; j <= i + loopLimit; j++) {
                        result[j] = jumpingHeightAdded;
                    }
                }
            }

            result = AdjustSinCurve(result);

            return result;
		}

        /// <summary>
        /// Finds each run that starts at the first point above walk height and ends on the point
        /// before the next walk-height one. Heights in the run become walk + 2.5 * sin(pi * t),
        /// with t going from 0 to 1 across the run, so run 1..5 gets about 0, 1.77, 2.5, 1.77 and 0
        /// above walk height. A run that reaches the last element never gets an end and keeps its
        /// flat height. The first element is set back to walk height whenever there are two or
        /// more.
        /// </summary>
        private List<float> AdjustSinCurve(List<float> heightPath) {
            if (heightPath == null || heightPath.Count == 0) {
                return heightPath;
            }
            int leftJumpBound = -1;
            int rightJumpBound = -1;
            for (int i = 0; i < heightPath.Count - 1; i++) {
                if (heightPath[i] > _walkHeight && leftJumpBound == -1) {
                    leftJumpBound = i;
                }
                if (heightPath[i + 1] == _walkHeight && rightJumpBound == -1 && leftJumpBound != -1) {
                    rightJumpBound = i;
                }

                if (leftJumpBound != -1 && rightJumpBound != -1) {
                    var range = rightJumpBound - leftJumpBound;
                    for (int j = leftJumpBound; j <= rightJumpBound; j++) {
                        var localIndex = j - leftJumpBound;
                        var sinArgument = (float)localIndex / range;
                        heightPath[j] = _walkHeight + jumpingHeigth * Mathf.Sin(Mathf.PI * sinArgument);
                    }
                    leftJumpBound = -1;
                    rightJumpBound = -1;
                    // Skips the walk-height point that closed the run.
                    i++;
                }
            }
            if (heightPath.Count > 1) {
                heightPath[0] = _walkHeight;
            }
            return heightPath;
        }

        /// <summary>
        /// The grid point is divided by 8 to get the logic cell. Only a LocationBuilding of type
        /// Wall counts, and with no geodata manager nothing counts as a wall.
        /// </summary>
        private bool IsPointWall(Point point) {
            if (locationGeodataManager == null) {
                return false;
            }
			point /= 8;
            var locObj = locationGeodataManager.Get(point.x, point.y);
            if (locObj == null) {
                return false;
            }
			var building = locObj as LocationBuilding;
			if (building == null) {
                return false;
            }
            return building.Type == Pirates.Types.BuildingType.Wall;
        }
		
        /// <summary>
        /// Aims at the next point (second from the end), flattened to the unit's current height; a
        /// zero offset keeps the previous target rotation.
        /// </summary>
        private void CalculateRotation()
        {
            if (coordinateConverter == null || _path == null || _path.Count < 2) {
                return;
            }
            TempPoint.CopyFrom(_path[_path.Count - 2]);
            TempPoint.x /= 8f;
            TempPoint.y /= 8f;
            var newTarget = coordinateConverter.LogicToGameWorldPoint(TempPoint);
            newTarget.y = transform.position.y;
            var diff = newTarget - transform.position;
            if (diff != Vector3.zero) {
                _targetRotation = Quaternion.LookRotation(diff);
            }
        }

        /// <summary>
        /// Level rotation toward target, or identity when target shares the unit's x and z.
        /// </summary>
        private Quaternion CalculateRotation(Vector3 target)
        {
            var start = transform.position;
            start.y = target.y;
            var diff = target - start;
            if (diff == Vector3.zero) {
                return Quaternion.identity;
            }
            return Quaternion.LookRotation(diff);
        }

        /// <summary>
        /// Eases toward the target rotation by rotationSpeed times the frame time each frame. A
        /// SetTarget turn counts as done within 1 degree, which lets LateUpdate resume walking.
        /// </summary>
        private void RotationHandler() {
            if (_targetRotation == null) {
                return;
            }
            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation.Value, rotationSpeed * Time.deltaTime);
            if (_targetPoint != null && Quaternion.Angle(transform.rotation, _targetRotation.Value) < 1.0f) {
                _targetPoint = null;
            }

        }

        private float defaultSpeedForRotation = 10;
        private float defaultRotationSpeed = 10;
        private float rotationSpeed = 10f;

        /// <summary>
        /// With both defaults at 10 this equals the unit speed; for example, speed 5 gives a turn
        /// rate of 5.
        /// </summary>
        private void UpdateRotationSpeed (float unitSpeed) {
            rotationSpeed = defaultRotationSpeed * unitSpeed / defaultSpeedForRotation;
        }
		
        public void RotateUnitTo(Vector3 target) {
            transform.rotation = CalculateRotation(target);
        }

        private Vector3? _targetPoint;
        /// <summary>
        /// With immediately set, the rotation snaps at once. Otherwise the unit turns gradually in
        /// LateUpdate and does not advance along its path until the turn is within 1 degree.
        /// </summary>
        public void SetTarget(Vector3 target, bool immediately = true) {
            _targetPoint = target;
			_targetRotation = CalculateRotation(target);
            if(immediately) {
                transform.rotation = _targetRotation.Value;
                _targetPoint = null;
            }
        }

        /// <summary>
        /// Path must be assigned first, because the setter marks the path as started; the flag and
        /// timer are then reset so movement waits time seconds. The run animation stays off until
        /// then.
        /// </summary>
        public void SetPathAndDelay( List<Point> path, PointF campPoint = null, float time = 0 ) {
            Path = path;
            _isStarted = false;
            _timer = Time.time + time;
			if(_animationComponent) {
			   _animationComponent.IsRunning = false;
			}
        }

        public void SetUnitToTargetPoint(PointF point) {
            _locationUnit.PositionF = point;
        }
        /// <summary>
        /// Converts a grid point to logic coordinates by integer division; for example, (20,17)
        /// becomes (2,2).
        /// </summary>
        public void SetUnitToTargetPoint(Point point) {
            var target = point;
            target.x /= 8;
            target.y /= 8;
            _locationUnit.PositionF = new PointF(target.x, target.y);
        }

        /// <summary>
        /// Moves the unit straight to the destination at index 0 and returns the path to the pool,
        /// without raising OnEndPath.
        /// </summary>
        public void FinishPath() {
            if (_path == null || _path.Count == 0) {
                return;
            }
            var target = _path[0];
            target.x /= 8;
            target.y /= 8;
            _locationUnit.PositionF = new PointF(target.x, target.y);
            ListPool<Point>.Push(_path);
            _path = null;
        }

        /// <summary>
        /// TempPoint is a shared scratch point for coordinate conversion; _currentPosition is each
        /// unit's working position in grid units during AdvanceTime.
        /// </summary>
        private static readonly PointF TempPoint = new PointF(0, 0);
        private PointF _currentPosition = new PointF(0, 0);
    }
}
