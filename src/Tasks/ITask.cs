/*
 * Contract for a task tied to a TaskScheduler, exposing an enumerator, completion and abort
 * events, state, thread placement and counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Tasks
{
	public interface ITask
	{
		event Action<ITask> Complete;
		event Action<ITask> Aborted;
		IEnumerator Enumerator{ get; }
		void Abort();
		int Id{ get; }
		bool IsCompleted{ get; }
		bool IsAborted{ get; }
		TaskThreadExecute CurrentThreadExecute{ get; }
		TaskThreadExecute NextThreadExecute{ get; }
		TaskState State{ get; }
		int Ticks{ get; }
		int LifeTime{ get; }
		object LastState{ get; }
		TaskScheduler Scheduler{ get; }
		IEnumerable<ITask> Waiting{ get; }
		/// <summary>
		/// A params array, so callers may pass several tasks, one existing ITask[] array, or none.
		/// </summary>
		void WhenAll(params ITask[] tasks);
	}
}
