/*
 * Remembers the thread that constructed it. Callers can check, or assert by throwing
 * ThreadException, that they run on that same thread, compared by managed thread id.
 */
using System;
using System.Threading;

namespace Environments
{
	public class ThreadEnvironment
	{
		public ThreadEnvironment()
		{
			Thread = Thread.CurrentThread;
			Id = Thread.ManagedThreadId;
		}
		
		public int Id { get; private set; }
		public Thread Thread { get; private set; }

		public bool IsEnviromentThread { get { return Thread.CurrentThread.ManagedThreadId == Id; } }
		
		public void AssertEnviromentThread()
		{
			if(!IsEnviromentThread)
				throw new ThreadException();
		}
	}
	
	public class ThreadException : Exception
	{
		public ThreadException()
		{
		
		}
	}
}
