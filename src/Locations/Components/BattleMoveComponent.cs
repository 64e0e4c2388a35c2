/*
 * Moves a battle unit along a path whose points are in path-search units (logic coordinates times
 * SquareSize), stored from destination at index 0 to current point at the end. Setting TotalTime
 * and then Path, as SetPathTime does, derives the speed as path length over time. LateUpdate then
 * advances the unit each frame by speed times frame time, trims reached points, and raises EndPath
 * when both paths are down to one point. FullPath, a separate list of grid points, drives facing:
 * the unit turns toward its second-to-last point. Both lists are taken from and returned to
 * ListPool.
 */
using System.Collections.Generic;
using Injection;
using UnityEngine;

namespace Locations.Components
{
	public class BattleMoveComponent : LocationUnitComponent
	{
		private LocationUnit _locationUnit;
		private float _speed;
		private float _animationSpeed;
		private List<Point> _fullPath;
		private float _walkHeight;

		[Inject] private CoordinateConverter _coordinateConverter;
		
		private readonly OneListener<LocationUnit> _endPathListener = new OneListener<LocationUnit>();
		public event System.Action<LocationUnit> EndPath
		{
			add { _endPathListener.Add(value); }
			remove { _endPathListener.Remove(value); }
		}

		private void OnEndPathHandler(LocationUnit unit)
		{
			_startTime = Time.time - _startTime;
			_endPathListener.Invoke(unit);
		}

		public float TotalTime
		{
			set { _totalTime = value; }
		}

		private List<PointF> _path;

		public List<PointF> Path
		{
			get { return _path; }
			// Null clears the kept list but keeps it. Otherwise the points go into a pooled list
			// and consecutive repeats are collapsed in place: for A,A,B,B,C, m tracks the last
			// kept point and only a differing point is written at m+1, giving A,B,C, and
			// RemoveRange trims the tail.
			set
			{
				if (value == null)
				{
					if (_path != null)
					{
						_path.Clear();
					}
					return;
				}

				if (_path == null)
				{
					_path = ListPool<PointF>.Pop(value);
				}
				else
				{
					_path.Clear();
					_path.AddRange(value);
				}

				var k = 1;
				var m = 0;
				for (var j = value.Count; k < j; ++k)
				{
					var a = _path[m];
					var b = _path[k];
					if (a != b)
					{
						++m;
						_path[m] = b;
					}
				}
				if (_path.Count > 0) ++m;
				_path.RemoveRange(m, _path.Count - m);

				CalculateRotation();

				_distance = CalculatePathDistance(_path);

				// _totalTime must be set before the path; for a 40-unit path and 4 seconds the
				// speed is 10 units per second.
				_speed = _distance / _totalTime;
				
				_animationRunScale = 1;
				if (LocationUnit && LocationUnit.LocationObjecView)
				{
					_animationRunScale = LocationUnit.LocationObjecView.AnimationRunScale;
				}
				
				// Animation rate follows the unit's speed relative to its default; for example,
				// speed 6 over default 4 with run scale 1 gives 1.5.
				Fps = _locationUnit.Speed / _locationUnit.DefaultSpeed * _animationRunScale;
				UpdateRotationSpeed(_locationUnit.Speed);
			}
		}

		public float Fps
		{
			// Returns the Run state speed with the view's run scale divided out, or -1 when there
			// is no animator.
			get
			{
				if (_animationComponent && _animationComponent.Animator)
				{
					_animationRunScale = 1;
					var unitView = _locationUnit.LocationObjecView;
					if (unitView)
					{
						_animationRunScale = unitView.AnimationRunScale;
					}
					
					return _animationComponent.Animator.GetStateSpeed("Run") / _animationRunScale;
				}
				return -1;
			}
			// Clamped to 0.01..1000 and multiplied by the view's run scale before it reaches the
			// Run state; without an animator the value is dropped.
			set
			{
				value = Mathf.Clamp(value, 0.01f, 1000);
				
				_animationRunScale = 1;
				var unitView = _locationUnit.LocationObjecView;
				if (unitView)
				{
					_animationRunScale = unitView.AnimationRunScale;
				}
				
				if (_animationComponent && _animationComponent.Animator)
				{
					_animationComponent.Animator.SetStateSpeed("Run", value * _animationRunScale);
				}
			}
		}

		public List<Point> FullPath
		{
			get { return _fullPath; }
			// Null clears the kept list; otherwise the points go into a pooled list on first use
			// or are copied into the existing one.
			set
			{
				if (value == null)
				{
					if (_fullPath != null)
					{
						_fullPath.Clear();
					}
				}
				else if (_fullPath == null)
				{
					_fullPath = ListPool<Point>.Pop(value);
				}
				else
				{
					_fullPath.Clear();
					_fullPath.AddRange(value);
				}
			}
		}

		public bool IsFinalPath { get; set; }

		public void RotateToPath()
		{
			CalculateRotation();
			RotationHandler(true);
		}

		/// <summary>
		/// Places the unit on the last stored point, the one the current segment starts from,
		/// converted back to logic coordinates.
		/// </summary>
		public void SetToLastPoint()
		{
			if (_path != null && _path.Count != 0)
			{
				PointFHelper.CopyFrom(_path[_path.Count - 1]);

				PointFHelper.x /= PathSearchers.PathSearchConstants.SquareSize;
				PointFHelper.y /= PathSearchers.PathSearchConstants.SquareSize;
				_locationUnit.PositionF = PointFHelper;
			}
		}

		private static readonly PointF PointFHelper = new PointF(0, 0);
		
		/// <summary>
		/// With zero time no distance is covered; this only rewrites the position, and it can
		/// finish the path when both lists are down to one point.
		/// </summary>
		public void MoveUpdate()
		{
			advanceTime(0);
		}

		/// <summary>
		/// Abandons the path: returns both lists to the pool, stops the run animation and still
		/// raises EndPath.
		/// </summary>
		public void MoveStop()
		{
			ListPool<PointF>.Push(_path);
			ListPool<Point>.Push(_fullPath);
			_path = null;
			_fullPath = null;
			if (_animationComponent != null && _animationComponent.IsRunning)
			{
				if (_animationComponent.Animator)
				{
					_animationComponent.IsRunning = false;
				}
			}
			OnEndPathHandler(_locationUnit);
		}
		
		protected override void Initialize()
		{
			_locationUnit = LocationUnit;
			_animationComponent = gameObject.GetComponent<UnitAnimationComponent>();
			_walkHeight = transform.position.y;
		}

		/// <summary>
		/// Unlike MoveStop, releasing the lists here raises no EndPath.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			_locationUnit = null;
			ListPool<PointF>.Push(_path);
			ListPool<Point>.Push(_fullPath);
			_path = null;
			_fullPath = null;
		}

		private float timer = 0;
		private bool _isStarted = false;
		private UnitAnimationComponent _animationComponent;

		/// <summary>
		/// The frame on which movement becomes possible only sets _isStarted, so stepping begins on
		/// the next frame; an animation component is added on demand.
		/// </summary>
		public void LateUpdate()
		{
			if (_path != null && !_isStarted && Time.time > timer)
			{
				_isStarted = true;
				return;
			}
			
			if (_path != null && _isStarted)
			{
				if (_animationComponent == null)
				{
					_animationComponent = LocationObject.AddComponent<UnitAnimationComponent>();
				}
			
				if (_animationComponent && _animationComponent.Animator && !_animationComponent.IsRunning)
				{
					_animationComponent.IsRunning = true;
				}
				advanceTime(Time.deltaTime);
				RotationHandler();
			}
		}

		private float _totalTime;
		private float _distance;
		private readonly PointF _currentPosition = new PointF(0, 0);

		private float _startTime;

		private float defaultSpeedForRotation = 10f;
		private float defaultRotationSpeed = 10f;
		private float rotationSpeed = 10f;

		private float _animationRunScale = 1;
		
		/// <summary>
		/// With the defaults, rotation speed equals unit speed: speed 5 gives 10*5/10 = 5, so at 60
		/// fps Lerp moves about 8% of the way each frame.
		/// </summary>
		private void UpdateRotationSpeed(float unitSpeed)
		{
			rotationSpeed = defaultRotationSpeed*unitSpeed/defaultSpeedForRotation;			
		}
		
		/// <summary>
		/// Example: speed 10 and a 0.1 s frame give 1 unit. With the next point 3 away the unit
		/// moves a third of the way. With it 0.4 away the point is reached and dropped, and the
		/// remaining 0.6 carries on toward the following point.
		/// </summary>
		private void advanceTime(float time)
		{
			if (_path == null)
			{
				return;
			}

			var locationUnit = _locationUnit;

			_currentPosition.SetTo(locationUnit.PositionF.x * PathSearchers.PathSearchConstants.SquareSize, locationUnit.PositionF.y * PathSearchers.PathSearchConstants.SquareSize);

			var a = _speed * time;
			while (a > 0 && _path.Count > 1)
			{
				var b = _path[_path.Count - 2];
				var c = PointF.Distance(_currentPosition, b);
				// A zero distance falls to the else branch, so a repeated point is dropped instead
				// of being divided by zero.
				if (c != 0 && c > a)
				{
					_currentPosition.x = _currentPosition.x + (b.x - _currentPosition.x) * a / c;
					_currentPosition.y = _currentPosition.y + (b.y - _currentPosition.y) * a / c;
					a = 0;
				}
				else
				{
					_path.RemoveAt(_path.Count - 1);
					a -= c;
					_currentPosition.x = b.x;
					_currentPosition.y = b.y;
					CalculateRotation();
				}
			}
			// Needs FullPath to be set. Finishing snaps to the remaining point, converts back to
			// logic coordinates, returns the path to the pool, raises EndPath and stops running.
			if (_fullPath.Count <= 1 && _path.Count <= 1)
			{
				if (_path.Count == 1)
				{
					var point = _path[0];
					_currentPosition.SetTo(point.x, point.y);
				}
				_currentPosition.x /= PathSearchers.PathSearchConstants.SquareSize;
				_currentPosition.y /= PathSearchers.PathSearchConstants.SquareSize;
				locationUnit.PositionF = _currentPosition;
				ListPool<PointF>.Push(_path);
				_path = null;
				OnEndPathHandler(locationUnit);
				if (_animationComponent != null && _animationComponent.IsRunning)
				{
					if (_animationComponent.Animator)
					{
						_animationComponent.IsRunning = false;
					}
				}
			}
			else
			{
				_currentPosition.x /= PathSearchers.PathSearchConstants.SquareSize;
				_currentPosition.y /= PathSearchers.PathSearchConstants.SquareSize;
				locationUnit.PositionF = _currentPosition;
			}
		}

		private Quaternion?	_targetRotation;

		/// <summary>
		/// Faces from the current transform position toward the full path's second-to-last point; a
		/// zero direction gives identity, since LookRotation needs a non-zero vector.
		/// </summary>
		private void CalculateRotation()
		{
			if (_coordinateConverter == null || _fullPath == null || _fullPath.Count < 2)
			{
				return;
			}

			var posA = _fullPath[_fullPath.Count - 2];
			PointFHelper.SetTo(posA.x / 8f, posA.y / 8f);

			var a = _coordinateConverter.LogicToGameWorldPoint(PointFHelper);
			var b = a - transform.position;
			_targetRotation = (b == Vector3.zero) ? 
				Quaternion.identity : Quaternion.LookRotation(b);
		}
		
		private void RotationHandler(bool immediate = false)
		{
			if (!_targetRotation.HasValue)
			{
				return;
			}

			transform.rotation = immediate ? _targetRotation.Value : Quaternion.Lerp(transform.rotation, _targetRotation.Value, rotationSpeed * Time.deltaTime);
		}
		
		/// <summary>
		/// Sum of segment lengths; fewer than two points give 0.
		/// </summary>
		private float CalculatePathDistance(List<PointF> path)
		{
			if (path == null || path.Count < 2)
			{
				return 0f;
			}

			var pathDistance = 0f;
			for (var j = 1; j < path.Count; j++)
			{
				pathDistance += PointF.Distance(path[j], path[j - 1]);
			}

			return pathDistance;
		}
		
		
		private static readonly PointF TempPoint = new PointF(0, 0);

		/// <summary>
		/// The remaining path is drawn green 1 unit up and the full path cyan 0.95 up, so
		/// overlapping lines stay distinguishable.
		/// </summary>
		public void OnDrawGizmos()
		{
			if (_path != null && _path.Count > 0)
			{
				for (var i = 0; i < _path.Count - 1; i++)
				{
					var one = _path[i];
					var two = _path[i + 1];

					TempPoint.CopyFrom(one);
					TempPoint.x /= PathSearchers.PathSearchConstants.SquareSize;
					TempPoint.y /= PathSearchers.PathSearchConstants.SquareSize;

					var firstWorldPosition = _coordinateConverter.LogicToGameWorldPoint(TempPoint);

					TempPoint.CopyFrom(two);
					TempPoint.x /= PathSearchers.PathSearchConstants.SquareSize;
					TempPoint.y /= PathSearchers.PathSearchConstants.SquareSize;

					var nextWorldPosition = _coordinateConverter.LogicToGameWorldPoint(TempPoint);

					Gizmos.color = Color.green;
					firstWorldPosition.y += 1;
					nextWorldPosition.y += 1;
					Gizmos.DrawLine(firstWorldPosition, nextWorldPosition);
				}
			}
			if (_fullPath != null && _fullPath.Count > 0)
			{
				for (var i = 0; i < _fullPath.Count - 1; i++)
				{
					var one = _fullPath[i];
					var two = _fullPath[i + 1];

					TempPoint.CopyFrom(one);
					TempPoint.x /= PathSearchers.PathSearchConstants.SquareSize;
					TempPoint.y /= PathSearchers.PathSearchConstants.SquareSize;

					var firstWorldPosition = _coordinateConverter.LogicToGameWorldPoint(TempPoint);

					TempPoint.CopyFrom(two);
					TempPoint.x /= PathSearchers.PathSearchConstants.SquareSize;
					TempPoint.y /= PathSearchers.PathSearchConstants.SquareSize;

					var nextWorldPosition = _coordinateConverter.LogicToGameWorldPoint(TempPoint);

					Gizmos.color = Color.cyan;
					firstWorldPosition.y += 0.95f;
					nextWorldPosition.y += 0.95f;
					Gizmos.DrawLine(firstWorldPosition, nextWorldPosition);
				}
			}
		}

		public void SetPathTime(List<PointF> path, float time)
		{
			TotalTime = time;
			Path = path;
		}

		/// <summary>
		/// Jumps to index 0, the destination, since points are consumed from the end, and releases
		/// the path without raising EndPath or touching FullPath.
		/// </summary>
		public void FinishPath()
		{
			if (_path == null || _path.Count == 0)
			{
				return;
			}

			var point = _path[0];
			point.x /= PathSearchers.PathSearchConstants.SquareSize;
			point.y /= PathSearchers.PathSearchConstants.SquareSize;
			_locationUnit.PositionF = point;

			ListPool<PointF>.Push(_path);
			_path = null;
		}
	}
}
