/*
 * Steps tick-thread task enumerators, one pass per Tick call. Each pass advances every entry,
 * holds it while a TaskInstruction it yielded still returns true from MoveNext, and hands it to
 * the background pool when it yields TaskBackgroundThread. It retires an entry on abort or
 * completion, removes its task from the shared list and raises OnAbort or OnComplete, logging any
 * exception they throw. Entries are compacted in place during the pass, and entries that other
 * code appends in the meantime are kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MVC.Logger;

namespace Tasks
{
    internal class TaskTickThreadPool
    {
        #region Constructor

        public TaskTickThreadPool (SynchronizedList<Task> syncTaskList, ILogger logger)
        {
            _syncTaskList = syncTaskList;
            _logger = logger;
            _syncList = new SynchronizedList<EnumeratorWrapper> (_list);
        }

        #endregion

        #region Private

        private class EnumeratorWrapper
        {
            #region Constructors

            public EnumeratorWrapper (IEnumerator enumerator, Task task)
            {
                Enumerator = enumerator;
                Task = task;
            }

            #endregion

            #region Properties

            public readonly IEnumerator Enumerator;
            public readonly Task Task;

            public object Current
            {
                get
                {
                    return Enumerator.Current;
                }
            }

            #endregion !

            #region 

            public bool MoveNext ()
            {
                // A pending instruction is stepped instead of the enumerator; while it returns
                // true, the task's own code does not run.
                if (_instruction != null)
                {
                    if (_instruction.MoveNext ())
                    {
                        return true;
                    }
                    _instruction = null;
                }

                bool moveNext = Enumerator.MoveNext ();
                // A yielded value that is not a TaskInstruction, such as null, leaves nothing
                // pending, so the enumerator advances again on the next pass.
                _instruction = Enumerator.Current as TaskInstruction;
                return moveNext;
            }

            #endregion

            #region Private

            private TaskInstruction _instruction;

            #endregion
        }

        #endregion

        #region Field

        /// <summary>
        /// Backing store for _syncList; all later access goes through that synchronized wrapper.
        /// </summary>
        private readonly List<EnumeratorWrapper> _list = new List<EnumeratorWrapper> (32);
        private readonly SynchronizedList<Task> _syncTaskList;
        private readonly ILogger _logger; 
        private SynchronizedList<EnumeratorWrapper> _syncList;

        #endregion

        #region Private

        private void Executer ()
        {
            
            //Atomic localization of list (since in the executor other threads can add items to this._queue)
            int count = _syncList.Count;
            // Entries added after count is read are not stepped until the next pass.
            if (count == 0)
                return;
                
                
            // startIndex is the next slot that keeps an entry, and index scans. For [A, B, C]
            // where B completes, slot 1 is cleared, C moves into slot 1, and the trailing slot is
            // trimmed, leaving [A, C].
            int startIndex = 0;
            int index = 0;
            for (; index < count; index ++)
            {
                EnumeratorWrapper enumeratorWrapper = _syncList [index];
                if (enumeratorWrapper == null)
                    continue;
                
                // moving null items to back
                if (startIndex != index)
                {
                    //we should not lose items added from other thread
                    _syncList [startIndex] = enumeratorWrapper;
                    _syncList [index] = null;
                }
                
                // Set on every entry reached, before the state checks, so handlers raised during
                // this pass see the task as running on the main thread.
                enumeratorWrapper.Task.SetData (Task.Markers.CurrentThreadExecuterMarker, TaskThreadExecute.Main);

                // Попытка обработать abort
                if (enumeratorWrapper.Task.State == TaskState.AbortRequested || enumeratorWrapper.Task.State == TaskState.Aborted)
                {
                    // An abort request takes effect before the enumerator steps again. The slot is
                    // cleared and startIndex is not advanced, so the next entry kept fills it.
                    _syncList [startIndex] = null;
                    _syncTaskList.Remove (enumeratorWrapper.Task);
                    // The state becomes Aborted before OnAbort runs, so handlers see the final
                    // state.
                    enumeratorWrapper.Task.SetData (Task.Markers.TaskStateMarker, TaskState.Aborted);
                    try
                    {
                        enumeratorWrapper.Task.OnAbort ();
                    } catch (Exception ex)
                    {
                        _logger.Exception (ex);
                    }
                    continue;
                }
                else if (enumeratorWrapper.Task.State != TaskState.CompletedAndWait && enumeratorWrapper.MoveNext ())
                {
                    // Task.Tick is called only for a step that keeps the task alive, and
                    // LastStateMarker records what was yielded, for example a TaskWait.
                    enumeratorWrapper.Task.Tick ();
                    enumeratorWrapper.Task.SetData (Task.Markers.LastStateMarker, enumeratorWrapper.Current);
                    if (enumeratorWrapper.Current is TaskBackgroundThread)
                    {
                        // The entry's slot is cleared and the same enumerator and task continue in
                        // the background pool, without being recorded in the task list again.
                        _syncList [startIndex] = null;
                        enumeratorWrapper.Task.Scheduler.RunInBackgroundThread (enumeratorWrapper.Enumerator, enumeratorWrapper.Task);
                    }
                    else
                    {
                        startIndex ++;
                    }
                
                }
                else
                {
                    
                    // Reached when the enumerator has ended or the task is in CompletedAndWait; a
                    // CompletedAndWait task is not stepped.
                    enumeratorWrapper.Task.SetData (Task.Markers.TaskStateMarker, TaskState.Completed);
                    // Checked again after SetData; if the state did not become Completed, the
                    // entry keeps its slot unstepped and its slot is counted as kept.
                    if (enumeratorWrapper.Task.State == TaskState.Completed)
                    {
                        _syncList [startIndex] = null;
                        // The task leaves the shared list before OnComplete. Handlers such as
                        // those in TaskQueue and TaskSchedulerQueue may start other tasks, which
                        // appends entries past count that the compaction below keeps.
                        _syncTaskList.Remove (enumeratorWrapper.Task);
                        try
                        {
                            enumeratorWrapper.Task.OnComplete ();
                        } catch (Exception ex)
                        {
                            _logger.Exception (ex);
                        }
                    }
                    else
                    {
                        startIndex ++;
                    }
                }
                
            }
            // _queue contains null items from startIndex to index - 1
            // removing null items
            if (startIndex != index)
            {
                // Under the lock, entries appended after count was first read, including ones
                // added by OnComplete or OnAbort handlers, are shifted down into the freed slots.
                lock (_syncList.SyncRoot)
                {
                    count = _syncList.Count;
                    for (; index < count; index ++)
                    {
                        _syncList [startIndex] = _syncList [index];
                        startIndex ++;
                    }
                }
                // count - startIndex equals the number of slots freed in this pass, which are all
                // now at the end.
                _syncList.RemoveRange (startIndex, count - startIndex);
            }
        }

        private void Add (IEnumerator enumerator, Task task)
        {
            // Entries only ever join at the end, and each is first stepped on the next pass whose
            // count covers it.
            _syncList.Add (new EnumeratorWrapper (enumerator, task));
        }

        #endregion

        #region Public

        public void Run (IEnumerator enumerator, Task task)
        {
            Add (enumerator, task);
        }

        /// <summary>
        /// TaskScheduler calls this on each timer TICK.
        /// </summary>
        public void Tick ()
        {
            Executer ();
        }

        #endregion
    }
}
