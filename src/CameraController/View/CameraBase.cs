/*
 * Moves a camera within a four-cornered location area and keeps the field-of-view points, which
 * the input controller reports, inside that area during zoom and pan. Zooming clamps the new
 * height at 40. CheckNewHeight then briefly places the camera at that height, compares the view's
 * span with the location's span and puts the camera back, storing the result in static axis flags.
 * The pan methods shift the four field-of-view points by the requested offset and test them
 * against the slanted left and right borders and the flat top and bottom Z limits. On each axis
 * the new coordinate is taken if all tests pass; otherwise the camera is shifted back by how far
 * the current point lies past the failing border. A subclass must set camera, cameraTransform,
 * inputManager and currentLocation and call GetLocationValue before any move.
 */
using System;
using Common.Utilities;
using UnityEngine;

namespace CameraController.View
{
	public class CameraBase
	{
		protected Camera camera;
		protected Transform cameraTransform;

		/// <summary>
		/// Location corners loaded by GetLocationValue: the left border runs from bottomLeft to
		/// upLeft and the right border from bottomRight to upRight, while the flat Z limits come
		/// from bottomLeft (lower) and upRight (upper).
		/// </summary>
		protected Vector3 bottomLeftLocationAngle;
		protected Vector3 upRightLocationAngle;
		protected Vector3 bottomRightLocationAngle;
		protected Vector3 upLeftLocationAngle;
		protected Vector3 startCameraRotation;

		protected GlobalInputController inputManager;
		protected Locations.Location currentLocation;

		/// <summary>
		/// These are static, so every instance shares them; CheckNewHeight rewrites one of them on
		/// each zoom step, and MoveCamToPoint refuses an axis whose flag is false.
		/// </summary>
		public static bool CanCamMoveLeftRight = true;
		public static bool CanCamMoveUpDown = true;
		/// <summary>
		/// Only written in ZoomingByTransform, when both axes are blocked; it stores the height the
		/// camera had before that step.
		/// </summary>
		public static float MaxHeight = 340f;

		public static bool CanCamMove
		{
			// True only while both axes are free; the setter sets both flags to the same value.
			get { return CanCamMoveLeftRight && CanCamMoveUpDown; }
			set { CanCamMoveLeftRight = CanCamMoveUpDown = value; }
		}

		protected bool lockCameraMove;

		/// <summary>
		/// World point where the current drag began; null means the next drag call only records a
		/// start point.
		/// </summary>
		protected Vector3? _pressPosition;

		private Vector3? bottomLeftPrevious;
		private Vector3? upRightPrevious;

		/// <summary>
		/// Зума камеры по оси Y с удержанием одной из конируемых точек по X.
		/// </summary>
		/// <param name="zoomingFactor">Прирост/Декремент изменения оси Y.</param>
		protected void ZoomingByTransform(float zoomingFactor, Vector3 targetPoint)
		{
			// Heights below 40 are raised to 40; for example y 42 with factor -5 gives 37, which
			// becomes 40.
			var newHeight = camera.transform.position.y + zoomingFactor;
			newHeight = newHeight < 40 ? 40 : newHeight;

			// The result is ignored; this call is needed for its side effect of updating the
			// static flags.
			CheckNewHeight(newHeight);

			// When both axes are blocked above the floor, the camera has not moved yet, so its old
			// height is what MaxHeight receives.
			if (!CanCamMoveUpDown && !CanCamMoveLeftRight && newHeight > 40)
			{
				MaxHeight = camera.transform.position.y;
			}

			// The height is applied only when both axes are free; otherwise the camera keeps its
			// old Y and does not pan.
			if (CanCamMoveLeftRight && CanCamMoveUpDown)
			{
				var vect = camera.transform.position;
				vect.y = newHeight;
				camera.transform.position = vect;

				// After the height change the camera pans so that the target point comes back
				// under the current pointer.
				WhileZoomingCamMover(targetPoint);
			}
		}

		/// <summary>
		/// Ограничение зума;
		/// </summary>
		protected void ZoomingMinHandler(float currentValue, float thresholdValue, Vector3 targetPoint)
		{
			// Each call below the threshold raises the camera by 0.75 units; at or above the
			// threshold nothing happens, so callers repeat the call until the value reaches the
			// threshold.
			if (currentValue < thresholdValue)
			{
				ZoomingByTransform(0.75f, targetPoint);
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// Проверка границ для зума.
		/// </summary>
		/// <param name="newHeight">Новая высота оси Y.</param>
		private bool CheckNewHeight(float newHeight)
		{
			// At the 40 floor no test runs and the flags keep their previous values.
			if (newHeight < 40)
			{
				return false;
			}

			if (!camera)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "camera is null");

				return false;
			}

			if (!inputManager)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "inputManager is null");

				return false;
			}

			if (inputManager.UpLeftFieldOfViewPoint == null ||
			    inputManager.MaxFieldOfViewPoint == null)
			{
				Logger.LogFormat("<color=red><size=10><b>{0}</b></size></color>",
					"inputManager.UpLeftFieldOfViewPoint or inputManager.MaxFieldOfViewPoint is null");

				return false;
			}

			// The camera is moved to the test height here; CheckHorizont and CheckVertical put it
			// back at this saved position before they return, on every path, so the move is only
			// temporary.
			var oldHeight = camera.transform.position;

			bool isUp = newHeight > oldHeight.y;

			var pos = camera.transform.position;
			pos.y = newHeight;
			camera.transform.position = pos;

			// Landscape screens test the horizontal span and portrait screens test the Z span, and
			// only the matching flag is updated.
			var isHorizontal = Screen.width >= Screen.height;

			if (isHorizontal)
			{
				CanCamMoveLeftRight = CheckHorizont(newHeight, oldHeight, isUp);
				return CanCamMoveLeftRight;
			}
			else
			{
				CanCamMoveUpDown = CheckVertical(newHeight, oldHeight, isUp);
				return CanCamMoveUpDown;
			}
		}

		private bool CheckHorizont(float newHeight, Vector3 originPos, bool isUp)
		{
			if (inputManager.UpLeftFieldOfViewPoint == null || inputManager.MaxFieldOfViewPoint == null)
			{
				camera.transform.position = originPos;
				return CanCamMoveLeftRight;
			}

			var upPoint = inputManager.UpLeftFieldOfViewPoint.Value;
			var maxPoint = inputManager.MaxFieldOfViewPoint.Value;

			// The view width is the distance between the up-left and max field-of-view points; the
			// location width is measured between the left border at the up-left point's z and the
			// right border at the max point's z.
			var distance = Vector3.Distance(upPoint, maxPoint);
			var leftBorderX = GetXOnLeftBorder(upPoint.z);
			var rightBorderX = GetXOnRightBorder(maxPoint.z);

			var length = rightBorderX - leftBorderX;

			camera.transform.position = originPos;

			// True when the view fits, or when it is too wide but the camera is going down; for
			// example view 120 and width 100 give false when zooming up and true when zooming
			// down, so an oversized view can still shrink.
			return distance > length && (!isUp) || distance <= length;
		}
		private bool CheckVertical(float newHeight, Vector3 originPos, bool isUp)
		{
			if (inputManager.UpLeftFieldOfViewPoint == null || inputManager.BottomRightFieldOfViewPoint == null)
			{
				camera.transform.position = originPos;
				return CanCamMoveUpDown;
			}

			var upPoint = inputManager.UpLeftFieldOfViewPoint.Value;
			var bottomPoint = inputManager.BottomRightFieldOfViewPoint.Value;

			// Compares the view's depth in Z with the Z length of the left border from bottomLeft
			// to upLeft.
			var zDistance = Mathf.Abs(upPoint.z - bottomPoint.z);
			var zAxisLength = Mathf.Abs(upLeftLocationAngle.z - bottomLeftLocationAngle.z);

			camera.transform.position = originPos;

			return (zDistance > zAxisLength && (!isUp) || zDistance <= zAxisLength);
		}

		/// <summary>
		/// Проверка смещения курсора за границы.
		/// </summary>
		private void CheckTouchPoint()
		{
			// Acts only after a move was blocked, and then drops the press position so the next
			// drag starts over.
			if (!lockCameraMove)
			{
				return;
			}

			_pressPosition = null;

			lockCameraMove = true;
		}

		/// <summary>
		/// Смещение камеры по одной из осей при зуме.
		/// </summary>
		/// <param name="target">Точка последнего нажатия.</param>
		private void WhileZoomingCamMover(Vector3 target)
		{
			if (inputManager == null)
			{
				Logger.LogError("inputManager is null");
				return;
			}

			var currentTouch = inputManager.CurrentMousePoint;

			if (currentTouch == null)
			{
				return;
			}

			// The offset from the pointer's world point to the target; the camera is shifted by
			// this same offset.
			var delta = target - currentTouch.Value;

			// This is an exact comparison, so any nonzero offset, however small, causes a shift.
			if (!delta.Equals(Vector3.zero))
			{
				var newCameraPos = cameraTransform.position + delta;

				MoveCamToPointWhenZooming(delta, newCameraPos);
			}
		}

		/// <summary>
		/// Метод переброса камеры при зуме.
		/// </summary>
		protected void MoveCamToPointWhenZooming(Vector3 delta, Vector3 newCameraPosition)
		{
			if (inputManager == null || currentLocation == null)
			{
				Logger.LogError("Input manager || currentLocation is null.");

				return;
			}

			if (inputManager.MinFieldOfViewPoint == null
			    || inputManager.MaxFieldOfViewPoint == null
			    || inputManager.UpLeftFieldOfViewPoint == null
			    || inputManager.BottomRightFieldOfViewPoint == null)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "inputManager value is null");
				return;
			}

			var minPoint = inputManager.MinFieldOfViewPoint.Value;
			var maxPoint = inputManager.MaxFieldOfViewPoint.Value;
			var upLeftPoint = inputManager.UpLeftFieldOfViewPoint.Value;

			// The field-of-view points shifted by delta show where they would land after the move.
			var newMin = minPoint + delta;
			var newMax = maxPoint + delta;
			var newUp = upLeftPoint + delta;

			var previo = cameraTransform.position;
			// Y is always taken from the new position; X and Z are taken only when the shifted
			// points stay inside.
			previo.y = newCameraPosition.y;

			// If both sides pass, the new X is taken. If one side fails, X is shifted back by the
			// current corner's overshoot; for example maxPoint.x 105 with the right border at 100
			// moves the camera 5 units left. If both sides fail, X stays.
			if (CheckLeftUpAngle(newUp) && CheckRightUpAngle(newMax))
			{
				previo.x = newCameraPosition.x;
			}
			else if (CheckLeftUpAngle(newUp) && !CheckRightUpAngle(newMax))
			{
				previo.x -= maxPoint.x - GetXOnRightBorder(maxPoint.z);
			}
			else if (!CheckLeftUpAngle(newUp) && CheckRightUpAngle(newMax))
			{
				previo.x -= upLeftPoint.x - GetXOnLeftBorder(upLeftPoint.z);
			}

			// Z uses the same scheme, but its corrections measure from upRightLocationAngle.z at
			// the top and from bottomRightLocationAngle.z at the bottom.
			if (CheckBottom(newMin) && CheckTop(newMax))
			{
				previo.z = newCameraPosition.z;
			}
			else if (CheckBottom(newMin) && !CheckTop(newMax))
			{
				previo.z -= maxPoint.z - upRightLocationAngle.z;
			}
			else if (!CheckBottom(newMin) && CheckTop(newMax))
			{
				previo.z -= minPoint.z - bottomRightLocationAngle.z;
			}

			cameraTransform.position = previo;
		}

		/// <summary>
		/// Перемещение камеры.
		/// </summary>
		/// <param name="newCameraPosition">Точка нажатия.</param>
		protected void MoveCamToPoint(Vector3 newCameraPosition)
		{
			if (inputManager == null || currentLocation == null)
			{
				Logger.LogError("Input manager || currentLocation is null.");

				return;
			}

			if (inputManager.MinFieldOfViewPoint == null
			    || inputManager.MaxFieldOfViewPoint == null
			    || inputManager.UpLeftFieldOfViewPoint == null
			    || inputManager.BottomRightFieldOfViewPoint == null)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "inputManager value is null");
				return;
			}

			var minPoint = inputManager.MinFieldOfViewPoint.Value;
			var maxPoint = inputManager.MaxFieldOfViewPoint.Value;
			var upLeftPoint = inputManager.UpLeftFieldOfViewPoint.Value;

			// Unlike the zoom version, Y is never changed and each axis also needs its static
			// flag. When no branch applies, lockCameraMove is set and the press position is
			// cleared, which ends the current drag.
			var delta = newCameraPosition - cameraTransform.position;

			var newMin = minPoint + delta;
			var newMax = maxPoint + delta;
			var newUp = upLeftPoint + delta;

			var vect = cameraTransform.position;

			if (CheckLeftUpAngle(newUp) && CheckRightUpAngle(newMax) && CanCamMoveLeftRight)
			{
				vect.x = newCameraPosition.x;
			}
			else if (!CheckLeftUpAngle(newUp) && CheckRightUpAngle(newMax) && CanCamMoveLeftRight)
			{
				vect.x -= upLeftPoint.x - GetXOnLeftBorder(upLeftPoint.z);
			}
			else if (!CheckRightUpAngle(newMax) && CheckLeftUpAngle(newUp) && CanCamMoveLeftRight)
			{
				vect.x -= maxPoint.x - GetXOnRightBorder(maxPoint.z);
			}
			else
			{
				lockCameraMove = true;
				CheckTouchPoint();
			}

			if (CheckBottom(newMin) && CheckTop(newMax) && CanCamMoveUpDown)
			{
				vect.z = newCameraPosition.z;
			}
			else if (!CheckBottom(newMin) && CheckTop(newMax) && CanCamMoveUpDown)
			{
				vect.z -= minPoint.z - bottomRightLocationAngle.z;
			}
			else if (!CheckTop(newMax) && CheckBottom(newMin) && CanCamMoveUpDown)
			{
				vect.z -= maxPoint.z - upRightLocationAngle.z;
			}
			else
			{
				lockCameraMove = true;
				CheckTouchPoint();
			}

			cameraTransform.position = vect;
		}

		/// <summary>
		/// The borders are evaluated at the given z, so a slanted area narrows or widens along Z.
		/// </summary>
		private float GetXOnRightBorder(float z)
		{
			return GetXOnLine(bottomRightLocationAngle, upRightLocationAngle, z);
		}

		private float GetXOnLeftBorder(float z)
		{
			return GetXOnLine(bottomLeftLocationAngle, upLeftLocationAngle, z);
		}

		/// <summary>
		/// The top and bottom limits are flat Z planes taken from the location corners.
		/// </summary>
		private bool CheckTop(Vector3 pos)
		{
			return pos.z <= upRightLocationAngle.z;
		}

		private bool CheckBottom(Vector3 pos)
		{
			return pos.z >= bottomLeftLocationAngle.z;
		}

		private bool CheckRightUpAngle(Vector3 pos)
		{
			var x = GetXOnLine(bottomRightLocationAngle, upRightLocationAngle, pos.z);

			return pos.x <= x;
		}

		private bool CheckLeftUpAngle(Vector3 pos)
		{
			var x = GetXOnLine(bottomLeftLocationAngle, upLeftLocationAngle, pos.z);

			return pos.x >= x;
		}

		private float GetXOnLine(Vector3 startPoint, Vector3 endPoint, float z)
		{
			// Finds X on the line through the two corners at the given Z and extrapolates beyond
			// them; for example start (0,0,0), end (10,0,20) and z 5 give 2.5. Equal start and end
			// Z give a result that is not finite.
			var x = startPoint.x + ((endPoint.x - startPoint.x) * ((z - startPoint.z) / (endPoint.z - startPoint.z)));
			return x;
		}

		/// <summary>
		/// Метод получения текущих допустимых точек zoom-a i положения камеры;
		/// </summary>
		protected void GetLocationValue()
		{
			if (currentLocation == null)
			{
				Logger.LogError("СurrentLocation is null");
				return;
			}

			// A corner the location leaves unset becomes Vector3.zero.
			bottomLeftLocationAngle = currentLocation.BottomLeftViewPoint ?? Vector3.zero;
			bottomRightLocationAngle = currentLocation.BottomRightViewPoint ?? Vector3.zero;
			upRightLocationAngle = currentLocation.UpRightViewPoint ?? Vector3.zero;
			upLeftLocationAngle = currentLocation.UpLeftViewPoint ?? Vector3.zero;
		}
	}
}
