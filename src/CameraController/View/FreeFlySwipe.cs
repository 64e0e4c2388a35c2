/*
 * Gives inertial panning after a swipe. On each LateUpdate it samples the transform's recent
 * positions. When touch count falls from nonzero to zero, it projects an end point from the
 * current position and those samples, scaled by a height-based factor. A coroutine then steps the
 * transform toward that end point. The glide stops at the first step whose shifted field-of-view
 * points would leave the location borders, when a new touch begins, or when IsLocked is set.
 * Border corners are reloaded whenever BoundaryChanged fires, and the handler is removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Utilities;
using Utilities.ExtensionsMethods;
using UnityEngine;

namespace CameraController.View
{
	public class FreeFlySwipe : MonoBehaviour
	{
		[SerializeField] private Transform freeFlyTransform;
		[SerializeField] private GlobalInputController inputManager;
		[SerializeField] private Locations.Location currentLocation;

		private int previosTouchCount;

		private Coroutine freeFlyCoroutine;

		private bool isLocked = false;

		private Vector3 bottomLeft;
		private Vector3 upRight;
		private Vector3 upLeft;
		private Vector3 bottomRight;
		
		/// <summary>
		/// After each sample the oldest entries are trimmed so that at most movingAnalizeDepth - 1
		/// remain; with 15, the fifteenth sample drops one and leaves 14.
		/// </summary>
		[SerializeField, Range(1, 30)] private int movingAnalizeDepth = 15;

		private List<Vector3> previosPositions = new List<Vector3>();

		private float currentSpeed
		{
			// A fixed step of 1.5 units per second for the glide.
			get { return 1.5f * Time.deltaTime; }
		}
		
		private float treshold = .4f;
		private float movingTreshold = .1f;

		private float zoomingFactor
		{
			get
			{
				if (freeFlyTransform == null)
				{
					return 1;
				}

				// A lower camera throws further; y 40 gives 1 and then 10, while y 200 gives 0.2,
				// which is raised to 0.4 and gives 4.
				var value = 40f / freeFlyTransform.position[1];
				value = value < treshold ? treshold : value;
				return value * 10;
			}
		}

		private void Start()
		{
			if (!freeFlyTransform)
			{
				Logger.LogError("Free Fly Transform is null.");

				return;
			}

			GetLocationValue();

			if (currentLocation != null)
			{
				currentLocation.BoundaryChanged += GetLocationValue;
			}
		}

		private void LateUpdate()
		{
			if (!freeFlyTransform)
			{
				Logger.LogError("Free Fly Transform is null.");

				return;
			}

			if (IsLocked)
			{
				StopFreeFlyCoroutine();

				return;
			}

			FreeFlyHandlers();
		}

		private void OnDestroy()
		{
			if (currentLocation != null)
			{
				currentLocation.BoundaryChanged -= GetLocationValue;
			}
		}

		public bool IsLocked
		{
			get { return isLocked; }
			set
			{
				isLocked = value;
				// Changing the lock also clears the samples, so a later throw uses no positions
				// recorded before the change.
				ResetDirectionPoints();
			}
		}

		public void ResetDirectionPoints()
		{
			previosPositions.Clear();
		}

		/// <summary>
		/// Методы, необходимые для инерционного панорамирования.
		/// </summary>
		private void FreeFlyHandlers()
		{
			InputTouchHandler();
			PositionHandler();
			CamFreeFlyHandler();
		}

		/// <summary>
		/// Считывание количества касаний.
		/// </summary>
		private void InputTouchHandler()
		{
			var currentTouchCount = inputManager.CurrentTouchCount;

			if (currentTouchCount > 0)
			{
				// Only nonzero counts are stored, so this keeps the fact that a touch was active
				// until the throw uses it.
				previosTouchCount = currentTouchCount;
			}
		}

		private void PositionHandler()
		{
			if (previosPositions.Count > 0)
			{
				// A height change, such as a zoom, discards the samples, and this frame adds none.
				if (previosPositions[previosPositions.Count - 1].y != freeFlyTransform.position.y)
				{
					ResetDirectionPoints();

					return;
				}
			}

			previosPositions.Add(freeFlyTransform.position);

			if (previosPositions.Count >= movingAnalizeDepth)
			{
				var count = previosPositions.Count - movingAnalizeDepth + 1;

				if (count > 0)
				{
					previosPositions.RemoveRange(0, count);
				}
			}
		}
		
		/// <summary>
		/// Определялка вектора.
		/// Направление свайпа.
		/// </summary>
		private void CamFreeFlyHandler()
		{
			// This runs on the frame when touches end after some were seen; any later frame with a
			// touch stops the glide.
			if (inputManager.CurrentTouchCount == 0 && previosTouchCount != 0)
			{
				var averageVect = previosPositions.GetAverageVector();
				var diff = freeFlyTransform.position - averageVect;
				// The throw is the offset from what GetAverageVector returns for the samples,
				// times zoomingFactor; for example an offset of 0.5 in X at y 40 gives an end
				// point 5 units away.
				var velocity = diff * zoomingFactor;
				var endPoint = freeFlyTransform.position + velocity;				

				freeFlyCoroutine = StartCoroutine(FreeFlyCoroutine(endPoint));
				previosTouchCount = inputManager.CurrentTouchCount;
				previosPositions.Clear();
			}
			else
			{
				if (inputManager.CurrentTouchCount > 0)	
				{
					StopFreeFlyCoroutine();					
				}
			}
			
			
		}

		/// <summary>
		/// Если камера двигается, останавливает корутину.
		/// </summary>
		private void StopFreeFlyCoroutine()
		{
			if (freeFlyCoroutine == null)
			{
				return;
			}

			// StopAllCoroutines stops every coroutine on this component, not only the glide.
			StopAllCoroutines();
			freeFlyCoroutine = null;
		}

		/// <summary>
		/// Корутин для покадрового перемещения камеры.
		/// </summary>
		private IEnumerator FreeFlyCoroutine(Vector3 endPoint)
		{
			// The glide ends within 0.1 units of the end point, or as soon as a step is refused.
			while (Vector3.Distance(freeFlyTransform.position, endPoint) > movingTreshold)
			{
				if (!MoveCamToPoint(Vector3.MoveTowards(freeFlyTransform.position, endPoint, currentSpeed)))
				{
					break;
				}

				// After the checked step, the position is also Lerped toward the end point through
				// the same border check, so each frame moves by both.
				if (!MoveCamToPoint(Vector3.Lerp(freeFlyTransform.position, endPoint, currentSpeed)))
				{
					break;
				}

				yield return null;
			}

			// Cleared so that StopFreeFlyCoroutine sees no active glide.
			freeFlyCoroutine = null;
		}

		/// <summary>
		/// Обработка перемещения камеры при инерционном панорамировании;
		/// </summary>
		private bool MoveCamToPoint(Vector3 point)
		{
			if (inputManager == null)
			{
				Logger.LogError("inputManager is null");
				return false;
			}

			if (inputManager.MinFieldOfViewPoint == null
			    || inputManager.MaxFieldOfViewPoint == null
			    || inputManager.UpLeftFieldOfViewPoint == null
			    || inputManager.BottomRightFieldOfViewPoint == null)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "inputManager value is null");
				return false;
			}

			// All or nothing: if the shifted field-of-view points cross any border, the transform
			// stays put and false is returned, which ends the glide.
			var lenght = point - freeFlyTransform.position;

			var minPoint = inputManager.MinFieldOfViewPoint.Value;
			var maxPoint = inputManager.MaxFieldOfViewPoint.Value;
			var upLeftPoint = inputManager.UpLeftFieldOfViewPoint.Value;

			var newMin = minPoint + lenght;
			var newMax = maxPoint + lenght;
			var newUp = upLeftPoint + lenght;

			var vect = freeFlyTransform.position;

			if (CheckLeftUpAngle(newUp) && CheckRightUpAngle(newMax))
			{
				vect.x = point.x;
			}
			else
			{
				return false;
			}

			if (CheckBottom(newMin) && CheckTop(newMax))
			{
				vect.z = point.z;
			}
			else
			{
				return false;
			}

			freeFlyTransform.position = vect;

			return true;
		}

		/// <summary>
		/// Проверка границ поля зрения камеры;
		/// </summary>
		private bool CheckRightUpAngle(Vector3 pos)
		{
			var x = GetXOnLine(bottomRight, upRight, pos.z);

			return pos.x <= x;
		}

		private bool CheckLeftUpAngle(Vector3 pos)
		{
			var x = GetXOnLine(bottomLeft, upLeft, pos.z);

			return pos.x >= x;
		}

		private float GetXOnLine(Vector3 startPoint, Vector3 endPoint, float z)
		{
			var x = startPoint.x + ((endPoint.x - startPoint.x) * ((z - startPoint.z) / (endPoint.z - startPoint.z)));
			return x;
		}

		private bool CheckTop(Vector3 pos)
		{
			// The top and bottom are flat Z limits, while left and right follow the slanted border
			// lines.
			return pos.z <= upRight.z;
		}

		private bool CheckBottom(Vector3 pos)
		{
			return pos.z >= bottomLeft.z;
		}

		private void GetLocationValue()
		{
			if (currentLocation == null)
			{
				Logger.LogError("currentLocation is null");
				return;
			}

			bottomLeft = currentLocation.BottomLeftViewPoint ?? Vector3.zero;
			upLeft = currentLocation.UpLeftViewPoint ?? Vector3.zero;
			upRight = currentLocation.UpRightViewPoint ?? Vector3.zero;
			bottomRight = currentLocation.BottomRightViewPoint ?? Vector3.zero;
		}
	}
}
