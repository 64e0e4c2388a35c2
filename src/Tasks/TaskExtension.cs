/*
 * Installs TaskScheduler in a context through two links, one to ITaskScheduler named
 * "taskScheduler" and one under its own type.
 */
using Context;

namespace Tasks
{
    public class TaskExtension : IExtension
    {
        #region IExtension implementation
        public void Extend(IContext context)
        {
            context.Install(new Link<TaskScheduler, ITaskScheduler>("taskScheduler"));
            context.Install(new Link<TaskScheduler>());
        }
        #endregion
    }
}
