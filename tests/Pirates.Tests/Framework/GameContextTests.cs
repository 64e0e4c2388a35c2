/*
 * Checks GameContext. An installed extension adds links that Initialize builds, injects and
 * initializes once. The context's own services (task scheduler, timer, state dispatcher) are
 * mapped under their interfaces. A TaskQueue scheduled there runs its coroutine tasks one after
 * another, a step per tick.
 */
using System.Collections;
using System.Collections.Generic;
using Context;
using Injection;
using Managers;
using MVC;
using MVC.Initializations;
using Tasks;
using Xunit;
using Assert = Xunit.Assert;

namespace Pirates.Tests.Framework
{
    public class GameContextTests
    {
        public class Journal : List<string> { }

        public class JournalExtension : IExtension
        {
            private readonly Journal _journal;
            public JournalExtension(Journal journal) { _journal = journal; }

            public void Extend(IContext context)
            {
                _journal.Add("extend");
                // The journal goes in as a value link so that Recorder's injected field gets this
                // same list. Recorder is linked both as itself and as IInitializeRecorder.
                context.Install(new Link(_journal, typeof(Journal)), new Link<Recorder, Recorder>(), new Link<Recorder, IInitializeRecorder>());
            }
        }

        public interface IInitializeRecorder { }

        public class Recorder : IInitialize, IInitializeRecorder
        {
            [Inject] private Journal _journal;
            [Inject] private readonly ITaskScheduler _scheduler;
            public ITaskScheduler Scheduler { get { return _scheduler; } }

            /// <summary>
            /// Called during context initialization; it calls base first and then logs.
            /// </summary>
            protected override void Initialize()
            {
                base.Initialize();
                _journal.Add("initialize");
            }

            public override void Dispose() { }
        }

        [Fact]
        public void InstallsExtensionsAndLinksAndInitializesThemOnce()
        {
            var journal = new Journal();
            var context = new GameContext();
            context.Install(new JournalExtension(journal));
            context.Initialize();

            // "initialize" appears once although Recorder has two links, and the Same check below
            // confirms both links give one instance.
            Assert.Equal(new[] { "extend", "initialize" }, journal);
            var recorder = context.Get<Recorder>();
            Assert.Same(recorder, context.Get<IInitializeRecorder>());
            // The scheduler injected into Recorder is the same object as the context's
            // TaskScheduler.
            Assert.Same(context.Get<TaskScheduler>(), recorder.Scheduler);
            Assert.Same(context.Get<TimerManager>(), context.Get<ITimer>());
            Assert.Same(context.Get<IStateDispatcher>(), context.Get<IStateListener>());
        }

        [Fact]
        public void QueuedTasksRunOneAfterAnotherOnTicks()
        {
            var steps = new List<string>();
            var context = new GameContext();
            context.Initialize();
            var first = new Task(Steps(steps, "a", 2));
            var second = new Task(Steps(steps, "b", 1));
            var queue = new TaskQueue(first, second);
            var completed = 0;
            queue.Complete += task => completed++;
            context.Get<ITaskScheduler>().QueueTask(queue);

            var tick = context.Get<ITick>();
            // Ten ticks are more than the three steps the two tasks take.
            for (var i = 0; i < 10; i++) tick.Tick();

            // Tasks do not overlap: b0 comes only after a has finished both of its steps.
            Assert.Equal(new[] { "a0", "a1", "b0" }, steps);
            Assert.True(first.IsCompleted && second.IsCompleted && queue.IsCompleted);
            // The queue raises Complete once for the whole queue, not once per task.
            Assert.Equal(1, completed);
        }

        /// <summary>
        /// Logs the name plus the step index and yields a TaskNextTick after each step, so every
        /// step waits for the next tick.
        /// </summary>
        private static IEnumerator Steps(List<string> steps, string name, int count)
        {
            for (var i = 0; i < count; i++)
            {
                steps.Add(name + i);
                yield return new TaskNextTick();
            }
        }
    }
}
