/*
 * Task that runs a delegate on the chosen thread, Main by default. The Action<Task> form builds
 * its wrapper after the base constructor, passing this task to it.
 */
using System;

namespace Tasks
{
	public class ActionTask : Task
	{
		public ActionTask(Action action, TaskThreadExecute execute = TaskThreadExecute.Main) : base(new TaskThreadActionWrapper(action), execute)
		{
		}
		
		public ActionTask(Action<Task> action, TaskThreadExecute execute = TaskThreadExecute.Main) : base(null, execute)
		{
			_enumerator = new TaskThreadActionWrapper(action, this);
		}
	}
}
