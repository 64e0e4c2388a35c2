/*
 * Glides a camera so that a chosen world point ends up at the center of its field of view, and
 * then raises OnTarget. MoveToPoint rejects points outside the location's logical size and stores
 * a goal position. The goal is the camera's position shifted by the gap between the target and the
 * current view center, with Y taken from the target. On each Update, MoveHandler lerps toward the
 * goal while no touch is active and recomputes the goal from the new view center. Once the camera
 * is within 0.1 units of the goal, the goal is cleared and OnTarget fires. Start must resolve the
 * camera and location values before MoveToPoint runs, because MoveToPoint uses cameraTransform.
 */
using System;
using Common.Utilities;
using Locations;
using UnityEngine;

namespace CameraController.View
{
	/// <summary>
	/// Вращение камеры к указанной точке за определённое время. 
	/// </summary>
	public class CameraMove : MonoBehaviour
	{
		public event Action OnTarget;

		[SerializeField] private Camera currentCamera;
		[SerializeField] private GlobalInputController inputManager;
		[SerializeField] private Location currentLocation;

		private Transform cameraTransform;

#pragma warning disable 0414
		private float speed;
		private float distance;
		private float currentDistance;
		private Vector3? newPoint;
#pragma warning restore 0414

		/// <summary>
		/// Текущая скорость движения камеры.
		/// </summary>
		private float currentSpeed
		{
			// Lerp fraction for each frame; for example speed 2 at 60 fps gives about 0.033, so
			// about 3% of the remaining gap is covered each frame and the approach slows near the
			// goal.
			get { return speed * Time.deltaTime; }
		}

		/// <summary>
		/// Точка мира (x,z);
		/// </summary>
		private Vector3 bottomLeft;
		private Vector3 upRight;

		/// <summary>
		/// Точка, на которую навели камеру.
		/// </summary>
		private Vector3 targetPoint;
		private Vector3 centerPoint;

		/// <summary>
		/// Distance at or below which the goal counts as reached.
		/// </summary>
		private float threshold = .1F;
		private float movingThreshold = .2F;
		private float pathLeft;
		private float locationRadius;

		/// <summary>
		/// Обработчик завершения движения к точке цели.
		/// </summary>
		private void OnTargetHandler()
		{
			if (OnTarget != null)
			{
				OnTarget();
			}
		}

		private void Start()
		{
			CheckCamera();

			if (currentCamera != null)
			{
				cameraTransform = currentCamera.transform;
			}

			GetLocationValue();
		}

		private void Update()
		{
			MoveHandler();
		}

		/// <summary>
		/// Метод перемещения камеры в указанную точку мира.
		/// </summary>
		/// <param name="point">Новые координаты камеры.</param>
		/// <param name="speed">Скорость движения</param>
		public void MoveToPoint(Vector3 point, float speed)
		{
			if (inputManager == null)
			{
				Logger.LogWarningFormat("{0} is null.", "InputManager");

				return;
			}

			if (!CheckPoint(point))
			{
				return;
			}
			
			// A move still in progress is reported as finished before the new one replaces it.
			if (newPoint != null)
			{
				OnTargetHandler();
			}

			newPoint = null;

			this.speed = speed;

			targetPoint = point;

			var centerGamedPoint = inputManager.CenterFieldOfView;

			// The goal was already cleared above, so with no view center nothing moves.
			if (centerGamedPoint == null) {
				return;
			}

			var movingVector = cameraTransform.position + (point - centerGamedPoint.Value);
			// The camera's Y goes to the target's own Y.
			movingVector.y = point[1];

			newPoint = movingVector;

			distance = Vector3.Distance(cameraTransform.position, newPoint.Value);							
		}

		/// <summary>
		/// Метод перемещения камеры в указанную точку.
		/// </summary>
		private void MoveHandler()
		{
			if (newPoint == null || inputManager == null)
			{
				return;
			}

			currentDistance = Vector3.Distance(cameraTransform.position, newPoint.Value);
			pathLeft = 1 - (currentDistance / distance);

			// A touch pauses the glide without cancelling it; arrival is still checked while the
			// screen is touched.
			if (currentDistance > threshold && inputManager.CurrentTouchCount == 0)
			{
				cameraTransform.position = Vector3.Lerp(cameraTransform.position, newPoint.Value, currentSpeed);

				RecalculateTarget();
			}
			else if (currentDistance <= threshold)
			{
				newPoint = null;
				OnTargetHandler();
			}
		}

		private void RecalculateTarget()
		{
			if (inputManager == null)
			{
				return;
			}

			var centerGamedPoint = inputManager.CenterFieldOfView;

			if (centerGamedPoint == null)
			{
				return;
			}

			// The goal is rebuilt from where the view center lies now and keeps the earlier goal's
			// Y.
			var movingVector = cameraTransform.position + (targetPoint - centerGamedPoint.Value);
			movingVector.y = newPoint.Value[1];

			newPoint = movingVector;
		}

		private bool CheckPoint(Vector3 checkPoint)
		{
			// Y is replaced by the location center's Y before conversion; a logical x or y below 0
			// or above the location size rejects the point.
			checkPoint[1] = centerPoint[1];
			var logicPoint = currentLocation.CurrentConverter.GameWorldPoingToLogic(checkPoint, null);

			if (logicPoint.x < 0 ||
			    logicPoint.y < 0 ||
			    logicPoint.x > currentLocation.Size.width ||
			    logicPoint.y > currentLocation.Size.height)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Метод получения текущих допустимых точек нахождения камеры;
		/// </summary>
		private void GetLocationValue()
		{
			if (currentLocation == null)
			{
				Logger.LogError("currentLocation is null");
				return;
			}

			bottomLeft = currentLocation.BottomLeftPoint ?? Vector3.zero;
			upRight = currentLocation.UpRightPoint ?? Vector3.zero;
			centerPoint = currentLocation.CenterLocationPoint ?? Vector3.zero;
			locationRadius = Mathf.Abs(upRight[0] - centerPoint[0]);
		}

		private void CheckCamera()
		{
			if (currentCamera == null)
			{
				var comp = GetComponent<Camera>();
				var main = Camera.main;

				// A Camera on this object is preferred, then Camera.main.
				currentCamera = comp ? comp : main;


				if (currentCamera == null)
				{
					Logger.LogError("Camera not found.");
				}
			}
		} 
	}
}
