/*
 * Turns drag input into bounded camera pans. The first point of a drag is remembered, and each
 * later call moves the camera opposite to the current point's X and Z offset from it, through
 * CameraBase.MoveCamToPoint. The location corners are reloaded whenever the location raises
 * BoundaryChanged.
 */
using CameraController.Data;
using UnityEngine;

namespace CameraController.View
{
	/// <summary>
	/// Перемещение камеры по экрану;
	/// </summary>
	internal class CameraMover : CameraBase, ICamMoving
	{
		private int _previosTouchCount = 0;
		private int _previousFingerID = 0;

		private Vector3 _fingerDelta = Vector3.zero;
		private Vector3 _tempVector3;

		private RaycastHit _currentHit;

		private float _threshold = .1F;

		public CameraMover(
			Camera camera, 
			GlobalInputController inputManager,
			Locations.Location currentLocation)
		{
			this.camera = camera;
			this.inputManager = inputManager;
			this.currentLocation = currentLocation;
			this.cameraTransform = camera.transform;

			GetLocationValue();

			if (currentLocation != null)
			{
				currentLocation.BoundaryChanged += BoundaryChanged;
			}
		}

		public void MovingHandler(Vector3 targetPoint, Vector3 currentPoint)
		{
			MovigHandler(targetPoint, currentPoint);
		}

		public void ResetCondition()
		{
			_pressPosition = null;
		}

		private void BoundaryChanged()
		{
			Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "BoundaryChanged");

			GetLocationValue();
		}

		private void MovigHandler(Vector3 targetPoint, Vector3 currentPoint)
		{
			// Any change of targetPoint starts a new drag, so callers must keep passing the same
			// press point for the whole drag.
			if (_pressPosition != targetPoint || _pressPosition == null)
			{
				ResetCondition();
			}

			if (_pressPosition == null)
			{
				_pressPosition = targetPoint;
				return;
			}

			if (_pressPosition == null)
				return;

			_tempVector3 = currentPoint - _pressPosition.Value;
			_tempVector3.y = 0;
			// The offset is flattened and negated; for example a point that moved +3 in X moves
			// the camera -3 in X.
			_tempVector3 *= -1;

			MoveCamToPoint(cameraTransform.position + _tempVector3);
		}
	}
}
