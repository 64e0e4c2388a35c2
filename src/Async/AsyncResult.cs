/*
 * Non-generic counterpart that holds an already completed object result and an error flag.
 * COMPLETE accepts handlers and drops them, because completion happens in the constructor.
 */
using System;

namespace Async
{
	public class AsyncResult : IAsyncResult
	{
		public AsyncResult(System.Object result, bool isError = false)
		{
			Result = result;
			IsCompleted = true;
			IsError = isError;
		}

		public virtual event Action<IAsyncResult> COMPLETE { add{} remove{} }

		public virtual System.Object Result { get; private set; }
		public virtual bool IsCompleted { get; private set; }
		public virtual bool IsError { get; private set; }
	}
}
