/*
 * Runs a task's enumerator on a .NET thread-pool thread, stepping it until it ends, an abort is
 * requested, or it yields a TaskMainThread. Each of these hands the task back to the scheduler's
 * tick thread through RunInTickThread. A yielded TaskWait makes the worker sleep in place instead.
 * Exceptions from MoveNext or Current are logged on the main thread via the scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using MVC.Logger;

namespace Tasks
{
    internal class TaskBackgroundThreadPool
    {
        private readonly SynchronizedList<Task> _syncTaskList;
        private readonly ILogger _logger;

        public TaskBackgroundThreadPool(SynchronizedList<Task> syncTaskList, ILogger logger)
        {
            _syncTaskList = syncTaskList;
            _logger = logger;
        }

        private void Add(IEnumerator enumerator, Task task)
        {

            ThreadPool.QueueUserWorkItem(state =>
           {
               task.SetData(Task.Markers.CurrentThreadExecuterMarker, TaskThreadExecute.Background);

               // Если задача запрошена на отмену, то отменяем.
               if (task.State == TaskState.AbortRequested)
               {
                   // An abort was requested before any step ran: the task is marked aborted, and
                   // TaskAbort.Instance goes to the tick thread in place of the task's enumerator.
                   task.SetData(Task.Markers.TaskStateMarker, TaskState.Aborted);

                   task.Scheduler.RunInTickThread(TaskAbort.Instance, task, false);
                   return;
               }

               while (MoveNext(task, enumerator))
               {
                   // Не выполняем работу, если была запрошена отмена рабочего процесса.
   
                   task.Tick();
   
                   // Checked after each step, so an abort takes effect at the next yield, never in
                   // the middle of a step.
                   if (task.State == TaskState.AbortRequested)
                   {
                       task.SetData(Task.Markers.TaskStateMarker, TaskState.Aborted);

                       // Если задача запрашивается на отмену, то мы запускаем TaskAbort.Instance, он несет в себе пустой енумератор.
                       task.Scheduler.RunInTickThread(TaskAbort.Instance, task, false);
                       return;
                   }
   
                   // Если это назначенная задача, мы проверяем, нужно ли нам приостановить поток. Для того, чтобы другие процессы потоков были задействованы.
                   if (task.State == TaskState.Running)
                   {
                       // If reading Current throws, the exception object becomes the current value
                       // and matches neither branch below.
                       var current = GetCurrent(task, enumerator);

                       task.SetData(Task.Markers.LastStateMarker, current);
   
                       var threadMainThread = current as TaskMainThread;
                       var wait = current as TaskWait;


                       // The wait is advanced once and its Current, cast to int, is passed to
                       // Thread.Sleep as milliseconds. If MoveNext is false, the loop continues
                       // without sleeping.
                       if (wait != null)
                       {
                           if (wait.MoveNext())
                           {

                               Thread.Sleep((int)wait.Current);

                           }
                       }
                       else if (threadMainThread != null)
                       {

                           // Passes the same, already advanced enumerator to the tick thread and
                           // ends this work item.
                           task.Scheduler.RunInTickThread(enumerator, task, false);

                           return;
                       }
                      
                   }
               }
   
               // Запускаем задачу продолжения в основном потоке.
               task.Scheduler.RunInTickThread(enumerator, task, false);
           });
        }

        private object GetCurrent(Task task, IEnumerator moveNext)
        {
            try
            {
                return moveNext.Current;
            }
            catch (Exception exception)
            {
                task.Scheduler.Execute(() =>
                {
                    _logger.Exception(exception);
                }, TaskThreadExecute.Main);

                return exception;
            }
        }

        private bool MoveNext(Task task, IEnumerator moveNext)
        {
            try
            {
                return moveNext.MoveNext();
            }
            catch (Exception exception)
            {
                // A step that throws is logged and treated as the end of the enumerator, so the
                // loop exits and the task is handed to the tick thread.
                task.Scheduler.Execute(() =>
                {
                    _logger.Exception(exception);
                }, TaskThreadExecute.Main);

                return false;
            }
        }

        public void Run(IEnumerator enumerator, Task task)
        {
            Add(enumerator, task);
        }
    }
}
