/*
 * Scheduler contract that queues Task objects and wraps actions, functions or enumerators into
 * ITask handles, on the main thread unless another TaskThreadExecute is passed.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Tasks
{
	public interface ITaskScheduler
	{
		void QueueTask(Task task);
		bool TryDequeue(Task task);
		ITask Execute(Action action, TaskThreadExecute execute = TaskThreadExecute.Main);
		ITask<T> Execute<T>(Func<T> function, TaskThreadExecute execute = TaskThreadExecute.Main);
		ITask Execute(Action<Task> action, TaskThreadExecute execute = TaskThreadExecute.Main);
		ITask<T> Execute<T>(Func<Task<T>, T> function, TaskThreadExecute execute = TaskThreadExecute.Main);
		ITask Execute(IEnumerator enumerator, TaskThreadExecute execute = TaskThreadExecute.Main);
		/// <summary>
		/// With an int argument this overload wins over the float one: Execute(a, 2) picks it,
		/// while Execute(a, 2f) picks delaySeconds.
		/// </summary>
		ITask Execute(Action action, int delay);
		ITask Execute(Action action, float delaySeconds);
	}
}
