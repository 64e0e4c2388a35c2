/*
 * Links the archipelago map view to the map managers. Mediate registers the view under a UI link
 * key and runs Ok on the main thread through the task scheduler. Ok hooks camera movement, runs
 * any navigation queued before a Target existed, waits two ticks, then installs and initializes.
 * Camera movement converts the world position to a map cell and updates the look cell and region.
 * UnMediate unlinks the view, aborts the task, drops queued navigation and unhooks movement.
 */
using System;
using System.Collections;
using Injection;
using Pirates;
using Pirates.Managers;
using Tasks;
using UnityEngine;
using Utilities;

namespace Map
{
	public class MapArchipelagoMediator : MapArchipilagoContext, IDisposable, IMapMediator<MapArchipelagoView>
	{

		#region Injects

		[Inject]
		private MapConverter _mapConverter;

        [Inject] 
		private Context.IContext _context;

		[Inject]
		private MapArchipelagoManager _archipelagoManager;

		[Inject]
		private Pirates.Managers.IWindowsManager _windowsManager;

		[Inject]
		private MapGridManager _gridManager;

		[Inject]
		private MapManager _mapManager;

		[Inject]
		private MapViewManager _mapView;

		[Inject]
		private ITaskScheduler _scheduler;

		[Inject]
		private Pirates.Managers.UILinkStorageManager _uiLinkStorageManager;

		#endregion

		private ITask _task;

		/// <summary>
		/// Holds NavigateTo requests made while Target is null, so they run in Ok.
		/// </summary>
		private readonly QueueExecuter _queueExecuter = new QueueExecuter();

		public Action Mediated;

		public MapArchipelagoMediator(Context.IContext context) : base(context) { }

		public void Mediate(object value)
		{
			_uiLinkStorageManager.Link(UILinkKey.MapArchipelagoView, Target);
			// The task is kept so UnMediate can abort Ok if it has not finished.
			_task = _scheduler.Execute(Ok(), TaskThreadExecute.Main);
			Mediated.SafeInvoke();
		}

		private IEnumerator Ok()
		{

			Target.MOVE += TargetOnMove;
			Target.MOVE_STOPED += TargetOnMoveStoped;

			_queueExecuter.ExecuteNow();

			// Install and Initialize wait for TaskNextTick(2), while movement hooks and queued
			// navigation run before that wait.
			yield return new TaskNextTick(2);

			Install(this);
			Install(Target);

			Initialize();
		}

		/// <summary>
		/// Same path as TargetOnMove, except UpdateRegion gets true when the camera stops and false
		/// while it is moving.
		/// </summary>
		private void TargetOnMoveStoped(Vector2 world)
		{
			var worldPoint = _mapConverter.ToMap(world);
			_archipelagoManager.UpdateLookCell(worldPoint);
			_mapManager.UpdateRegion(worldPoint, true, 0);
		}

		private void TargetOnMove(Vector2 world)
		{
			var worldPoint = _mapConverter.ToMap(world);
			_archipelagoManager.UpdateLookCell(worldPoint);
			_mapManager.UpdateRegion(worldPoint, false, 0);
		}

		public void UnMediate()
		{
			_uiLinkStorageManager.Unlink(UILinkKey.MapArchipelagoView);

			// Aborting and clearing here means queued navigation that has not run yet is dropped.
			_task.Abort();
			_queueExecuter.Clear();

			Target.MOVE -= TargetOnMove;
			Target.MOVE_STOPED -= TargetOnMoveStoped;
		}

		public MapArchipelagoView Target { get; set; }

		#region NavigateTo

		/// <summary>
		/// The closure captures cell and immediately. It runs at once when a Target exists and is
		/// queued otherwise.
		/// </summary>
		public void NavigateTo(Point cell, bool immediately = true)
		{
			var d = new Action(() => { Target.MoveCameraTo(_mapConverter.ToWorld(cell), immediately); });

			if (Target == null)
			{
				_queueExecuter.Enqueue(d);
			}
			else
			{
				d.Invoke();
			}
		}

		public void NavigateTo(Point cell, float time)
		{
			var d = new Action(() => { Target.MoveCameraTo(_mapConverter.ToWorld(cell), time); });

			if (Target == null)
			{
				_queueExecuter.Enqueue(d);
			}
			else
			{
				d.Invoke();
			}
		}

		#endregion
	}
}
