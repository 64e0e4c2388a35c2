/*
 * Guides a click on a building in the location scene by showing a pooled tutorial circle over it.
 * When the building link appears, a main-thread coroutine waits two seconds, then shows the
 * elements mediator and points at the circle. It also moves the camera to focus on the building.
 * Each tick the circle is moved to the building's screen position. Clicking the circle counts as
 * the click and selects the building through the location's select manager.
 */
using System;
using System.Collections;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.UI.Tutorial;
using Pirates.UI.Views;
using Tasks;
using UnityEngine;
using Utilities;
using Camera = UnityEngine.Camera;
using Object = UnityEngine.Object;

namespace Pirates.Tutorial
{
	public sealed class TutorialDetectClickOnBuildingAction : TutorialDetectClickOnTargetAction
	{
		/// <summary>
		/// Size assigned to the pointer circle.
		/// </summary>
		private const float kCircleSize = 200f;
		
		[Injection.Inject]
		private global::Managers.ITimer _timer;
		
		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject]
		private ITaskScheduler _scheduler;
		
		private TutorialElementsMediator _mediator;
		private TutorialCircleView _circle;

		private Canvas _canvas;

		public TutorialDetectClickOnBuildingAction(UILinkKey key, ArrowDirection rotation) : base(key, rotation)
		{
			
		}
		
		public override void Dispose()
		{
			base.Dispose();
			
			_timer.TICK -= TimerOnTick;

			if (null != _circle)
			{
				_circle.BTN_CLICKED -= OnBtnActionClicked;
			}

			if (_mediator != null)
			{
				_mediator.Hide();
				// Returns every pooled circle, not just the one this action took.
				_mediator.Target.TutorialCirclesPool.ReleaseAllInstances();
			}
		}

		private IEnumerator OnWait(Component component)
		{
			// Delays two seconds before showing anything.
			yield return new TaskWait(2f);
			
			_mediator = TutorialManager.GetTutorialMediator<TutorialElementsMediator>();
			_mediator.Show();

			_circle = _mediator.Target.TutorialCirclesPool.Get<TutorialCircleView>();
			_circle.Size = kCircleSize;
			_circle.BTN_CLICKED += OnBtnActionClicked;

			_canvas = _circle.GetComponentInParent<Canvas>();

			// Starts per-tick tracking, so the circle follows the building as the camera moves.
			_timer.TICK += TimerOnTick;
			
			TutorialManager.ArrowRotation = _rotation;
			TutorialManager.PointTarget = _circle;
			// DetectTarget is cleared because the click comes from the circle's BTN_CLICKED, not
			// from a detected UI element.
			TutorialManager.DetectTarget = null;
			
			Vector3 pos = component.transform.position;
			// The focus point takes the camera's current height, and that height is also passed as
			// the second argument.
			pos.y = _locationModel.Current.CurrentCameraController.CurrentCamera.transform.position.y;
			_locationModel.Current.CurrentCameraController.TakeFocusPoint(pos, pos.y);
		}

		protected override void OnLinkAdded(Component component)
		{
			// Replaces the base button hookup, so no onClick listener is added; the circle is the
			// only click source.
			_scheduler.Execute(OnWait(component), TaskThreadExecute.Main);
		}

		protected override void OnBtnActionClicked()
		{
			// Marks the click first, then selects the building looked up again by the same key.
			base.OnBtnActionClicked();
			
			LocationSelectManager selectManager = _locationModel.User.Get<LocationSelectManager>();
			selectManager.Select(UILinkStorageManager.GetComponent<LocationBuilding>(_key), null);
			
		}

		private void TimerOnTick()
		{
			LocationBuilding building = UILinkStorageManager.GetComponent<LocationBuilding>(_key);
			// Skips the tick until the building, the canvas, a main camera and the circle all
			// exist.
			if (building != null && _canvas != null && Camera.main != null && _circle != null)
			{
				var position = _canvas.WorldToCanvas(building.PositionCenter, Camera.main);
				_circle.AnchoredPosition = position;
			}
		}
	}
}
