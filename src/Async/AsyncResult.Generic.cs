/*
 * Holds an already completed result of type T with an error flag. Both COMPLETE events ignore
 * subscribers, since the constructor marks the result completed and nothing raises them.
 */
using System;

namespace Async
{
	public class AsyncResult<T> : IAsyncResult, IAsyncResult<T>
	{
		public AsyncResult(T result, bool isError = false)
		{
			Result = result;
			IsCompleted = true;
			IsError = isError;
		}
		
		event Action<IAsyncResult> IAsyncResult.COMPLETE { add{} remove{} }
		public virtual event Action<IAsyncResult<T>> COMPLETE { add{} remove{} }
		
		
		object IAsyncResult.Result { get { return Result; } }
		public virtual T Result { get; private set; }
		public virtual bool IsCompleted { get; private set; }
		public virtual bool IsError { get; private set; }
	}
}
