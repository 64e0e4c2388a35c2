/*
 * Writes exceptions and errors through Log.Error. It calls Log.Error directly when on the
 * environment thread and otherwise schedules the call onto the main thread through the injected
 * task scheduler. Output still depends on Log's Exceptions channel being enabled.
 */
#region using

	using System;
	using MVC.Logger;
	using Tasks;
	using Environments;
	using Injection;

#endregion

namespace MVC.Logger
{
	public class Logger : ILogger
	{
		[Inject]
		private ITaskScheduler _taskScheduler;

		[Inject]
		private ThreadEnvironment _environment;

		public void Exception (Exception exception)
		{
			if (_environment.IsEnviromentThread)
			{
				Log.Error(exception.ToString());
			}
			else
			{
				_taskScheduler.Execute(() =>
				{
					Log.Error(exception.ToString());
				}, TaskThreadExecute.Main);
			}
		}

		public void Error(string message)
		{
			if (_environment.IsEnviromentThread)
			{
				Log.Error(message);
			}
			else
			{
				_taskScheduler.Execute(() =>
				{
					Log.Error(message);
				}, TaskThreadExecute.Main);
			}
		}
	}
}
