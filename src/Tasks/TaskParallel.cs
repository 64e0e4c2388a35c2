/*
 * Runs several tasks side by side as one task. On its second step it subscribes to each child's
 * Complete and Aborted events and hands every child to the scheduler. It then keeps yielding until
 * the handlers have removed every child from _tasks. A child that aborts counts as finished, so
 * the parallel task still ends.
 */
using System.Collections;
using System.Collections.Generic;

namespace Tasks
{
    public class TaskParallel : Task
    {
        #region Public

        public TaskParallel (IEnumerable<ITask> tasks)
        {
            _tasks = new List<ITask> (tasks);
            // The enumerator walks an array snapshot, so the handlers removing items from _tasks
            // do not disturb that foreach.
            _enumerator = GetEnumerator (_tasks.ToArray ());
        }

        #endregion

        #region Private

        private readonly List<ITask> _tasks;

        private IEnumerator GetEnumerator (IEnumerable<ITask> tasks)
        {
            // Because of this first yield, children start one step after this task is first
            // advanced.
            yield return null;

            foreach (ITask task in tasks)
            {
                task.Aborted += Task_Aborted;
                task.Complete += Task_Complete;

                Scheduler.RunTask (task as Task);
            }


            while (_tasks.Count != 0)
            {
                yield return null;
            }

        }

        private void Task_Complete (ITask task)
        {
            task.Aborted -= Task_Aborted;
            task.Complete -= Task_Complete;

            // The scheduler raises Complete and Aborted on the tick thread, which also reads
            // _tasks.Count.
            _tasks.Remove (task);
        }
        
        private void Task_Aborted (ITask task)
        {
            task.Aborted -= Task_Aborted;
            task.Complete -= Task_Complete;
            
            _tasks.Remove (task);
        }

        #endregion
    }
}
