/*
 * Task with a typed Result; its new Complete event hides ITask.Complete, so implementers supply
 * both events.
 */
using System;
namespace Tasks
{
	public interface ITask<T> : ITask
	{
		T Result {get;}
		new event Action<ITask<T>> Complete;	
	}
}
