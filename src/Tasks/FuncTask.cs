/*
 * Task<T> whose enumerator wraps a Func together with this task.
 */
using System;

namespace Tasks
{
	public class FuncTask<T> : Task<T>
	{
		public FuncTask(Func<T> func)
		{
			_enumerator = new TaskThreadFuncWrapper<T>(func, this);
		}
		
		public FuncTask(Func<Task<T>, T> func)
		{
			_enumerator = new TaskThreadFuncWrapper<T>(func, this);
		}
	}
}
