/*
 * Builds a nested task queue from three main-thread coroutine tasks. A thread-pool thread then
 * creates and initializes a GameContext, ticks it once a second and queues the same composite task
 * on its scheduler each tick, while the console thread waits for the line e to exit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using MVC;
using Tasks;

namespace MVCContext
{
    class Program
    {
        private static int frame = 0;

        static IEnumerator Do1()
        {
            yield return 1;
        }
        static IEnumerator Do2()
        {
            yield return new TaskNextTick();
            yield return new TaskNextTick();
            yield return new TaskNextTick();
        }
        static IEnumerator Do3()
        {
            yield return 1;
            yield return new TaskNextTick();
        }

        static void Main( string[] args )
        {
            var task1 = new Task(Do1(), TaskThreadExecute.Main);
            task1.Complete += task => { };
            var task2 = new Task(Do2(), TaskThreadExecute.Main);
            task2.Complete += task => { };
            var taskQueue = new TaskQueue(task1, task2);
            taskQueue.Complete += task => { };
            var task3 = new Task(Do3(), TaskThreadExecute.Main);
            // The first queue is itself an element here, so queues nest.
            var taskQAll = new TaskQueue(taskQueue, task3);
            taskQAll.Complete += task => { };

            ThreadPool.QueueUserWorkItem( o =>
            {
                var context = new GameContext();
                // Initialize runs before any Get on the context.
                context.Initialize();

                var tick = context.Get<ITick>();
                var i = 0;
                while( true )
                {
                    tick.Tick();
                    ++i;
                    System.Console.WriteLine( "Tick:" + i );
                    Thread.Sleep(1000);
                    frame++;
                    // The same taskQAll instance is queued again on every pass.
                    context.Get<ITaskScheduler>().QueueTask(taskQAll);
                }
            } );

            while( true )
            {
                var k = System.Console.ReadLine();
                switch( k )
                {
                    // Only e ends Main; any other input is read and ignored.
                    case "e":
                        return;
                }
            }
        }
    }

}
