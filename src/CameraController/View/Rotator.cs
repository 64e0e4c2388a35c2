using System;
using System.Collections;
using Common.Utilities;
using UnityEngine;

namespace CameraController.View
{
	/// <summary>
	/// Поворот камеры на заданный угол;
	/// </summary>
	public class Rotator : MonoBehaviour
	{
		[SerializeField] private Transform rotationTransform;

		private Coroutine rotateCoroutine;
		private Vector3 startRotation;
		private Vector3 startPosition;

		public event Action OnEndRotation;

		/// <summary>
		/// Обработчик события завершения поворота.
		/// </summary>
		private void EndRotationHandler()
		{
			if (OnEndRotation != null)
			{
				OnEndRotation();
			}
		}

		/// <summary>
		/// Метод вращения камеры на указанное количество градусов по указанной оси, за определённое время.
		/// </summary>
		/// <param name="rotationPoint">Текущая точка вращения</param>
		/// <param name="axis">Ось вращения.</param>
		/// <param name="targetDegrees">Количество градусов для вращения.</param>
		/// <param name="speed">Стандартная скорость вращения: 1 градус за секунду.</param>
		public void Rotate(Vector3 rotationPoint, Vector3 axis, float targetDegrees, float speed = 1)
		{
			// Only one rotation at a time; further calls are ignored until it ends.
			if (rotateCoroutine != null)
			{
				Logger.Log("Coroutine allready started.");

				return;
			}

			rotateCoroutine = StartCoroutine(RotateToAngle(rotationPoint, axis, targetDegrees, speed));
		}

		/// <summary>
		/// Корутин вращения камеры.
		/// </summary>
		/// <param name="rotationPoint">Точка вращения камеры</param>
		/// <param name="axis">Ось вращения камеры.</param>
		/// <param name="degreesCount">Количество градусов для вращения.</param>
		/// <param name="speed">Стандартная скорость поворота камеры.</param>
		private IEnumerator RotateToAngle(Vector3 rotationPoint, Vector3 axis, float degreesCount, float speed)
		{
			float counter = 0;
			float speedFactor = 1;
			// The first step uses the current frame's delta time; later steps use the delta time
			// of each later frame.
			float tempVal = speed * Time.deltaTime;

			// The steps add up until they pass the target angle, so the final angle may overshoot
			// by up to one step.
			while (counter <= degreesCount)
			{
				rotationTransform.RotateAround(rotationPoint, axis, tempVal);
				counter += tempVal;
				tempVal = speed * speedFactor * Time.deltaTime;
				yield return null;
			}

			// Cleared before the event fires, so a listener can start a new rotation at once.
			rotateCoroutine = null;

			EndRotationHandler();
		}
	}
}
