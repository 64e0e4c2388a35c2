/*
 * Base class for tutorial steps. It adds injected managers, a cancellable delayed callback and
 * bookkeeping of child actions so they are disposed along with the parent. DelayCall stores the
 * wait as a closure and starts it either immediately, if the scheduler is already injected, or on
 * the next Do. Success and cancel are logged with ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Tasks;
using UnityEngine;

namespace Pirates.Tutorial
{
	public abstract class TutorialAction : Pirates.Managers.Actions.ActionBase
	{
		[Injection.Inject]
		protected IWindowsManager WindowsManager;
		[Injection.Inject]
		protected TutorialManager TutorialManager;
		[Injection.Inject]
		protected LocalizationManager _localizationManager;
		[Injection.Inject]
		protected UILinkStorageManager UILinkStorageManager;
		[Injection.Inject]
		protected IInject _inject;

		[Inject]
		private ITaskScheduler _scheduler;
		
		/// <summary>
		/// Holds a delayed call that has not been started yet, because the scheduler was missing
		/// when DelayCall ran.
		/// </summary>
		private Action _schedulerAction;
		private ITask _waitTask;

		/// <summary>
		/// Children added through AddAction, kept so Dispose can dispose each one.
		/// </summary>
		private readonly Queue<Pirates.Managers.Actions.ActionBase> _actions;

		public TutorialAction()
		{
			_actions = new Queue<Pirates.Managers.Actions.ActionBase>();
		}

		public TutorialAction DelayCall(Action action, float time = 5f)
		{
			// Only one delayed call exists at a time; a new DelayCall aborts the running wait and
			// drops any pending one.
			StopDelayCall();
			_schedulerAction = () => SetWait(action, time);
			if (_scheduler != null)
			{
				InvokeSchedulerAction();
			}
			// Returns this so DelayCall can be chained onto construction.
			return this;
		}

		public override bool Do()
		{
			// Starts a delayed call that was registered before injection, so its timer counts from
			// Do rather than from DelayCall.
			InvokeSchedulerAction();
			return base.Do();
		}

		public void StopDelayCall()
		{
			if (_waitTask != null)
			{
				_waitTask.Abort();
				_waitTask = null;
			}
			_schedulerAction = null;
		}

		private void SetWait(Action action, float time)
		{
			_waitTask = _scheduler.Execute(WaitAndDoAction(action, time), TaskThreadExecute.Main);
		}

		private void InvokeSchedulerAction()
		{
			if (_schedulerAction != null)
			{
				_schedulerAction.Invoke();
				_schedulerAction = null;
			}
		}

		private IEnumerator WaitAndDoAction(Action action, float time)
		{
			yield return new TaskWait(time);
			action();
		}

		public override void Dispose()
		{
			StopDelayCall();
			base.Dispose();
			foreach (var action in _actions)
			{
				// A child that was never injected gets injected here first, so its Dispose can
				// unsubscribe from injected members such as timers.
				if (action is TutorialAction && (action as TutorialAction)._inject == null)
				{
					_inject.Inject(action);
				}
				action.Dispose();
			}
			_actions.Clear();
		}

		/// <summary>
		/// Hides the base AddAction, so the child is recorded for disposal only when called through
		/// a TutorialAction reference.
		/// </summary>
		public void AddAction(Pirates.Managers.Actions.ActionBase child)
		{
			base.AddAction(child);
			_actions.Enqueue(child);
		}

		protected override void SuccessCompleteHandler()
		{
			base.SuccessCompleteHandler();
			MVC.Log.Info(Channel.Tutorial, "Success " + this);
		}

		protected override void CancelCompleteHandler()
		{
			base.CancelCompleteHandler();
			MVC.Log.Info(Channel.Tutorial, "Fault " + this);
		}

		protected T GetCurrentOpenedMediator<T>() where T:BaseWindowMediator
		{
			// Returns null when no window is open. Otherwise it returns the current mediator cast
			// with as, which also gives null if it is not a T.
			if (WindowId.UNDEFINED == WindowsManager.CurrentWindow)
			{
				return null;
			}
			return ((WindowsManager)WindowsManager).CurrentWindowMediator as T;
		}

		protected T GetCurrentOpenedView<T>() where T:BaseWindowView
		{
			if (WindowId.UNDEFINED == WindowsManager.CurrentWindow)
			{
				return null;
			}
			return GetCurrentOpenedMediator<BaseWindowMediator>().View as T;
		}

		public override string ToString()
		{
			// Used by the Success and Fault log lines.
			return GetType().Name;
		}
	}
}
