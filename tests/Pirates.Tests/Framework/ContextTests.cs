/*
 * Exercises the Context container. Install only records extensions, links and plain objects, and
 * Initialize runs them. Extensions extend first and may install more, then linked implementations
 * are built, then processors are set up and run over the links. A child context resolves what it
 * lacks through its parent.
 */
using System.Collections.Generic;
using Context;
using Injection;
using Xunit;

namespace Pirates.Tests.Framework
{
    public class ContextTests
    {
        /// <summary>
        /// Shared log, mapped as a value, that the test classes append to; the order of its entries
        /// records the order of the calls.
        /// </summary>
        public class Journal : List<string> { }
        public interface IClock { }
        public interface ITicker { }

        /// <summary>
        /// Logs when it is constructed, so the journal shows when and how often it is built.
        /// </summary>
        public class Clock : IClock, ITicker
        {
            public Clock(Journal journal) { journal.Add("clock"); }
        }

        public class Watch
        {
            [Inject] public IClock Clock;
            [Inject] public ITicker Ticker;
        }

        public class FirstExtension : IExtension
        {
            [Inject] private Journal _journal;

            public void Extend(IContext context)
            {
                _journal.Add("first");
                // Installs a second extension, two links of Clock under its two interfaces, and a
                // processor that logs how many links it receives.
                context.Install(typeof(SecondExtension), new Link<Clock, IClock>(), new Link<Clock, ITicker>(), new JournalProcessor());
            }
        }

        public class SecondExtension : IExtension
        {
            [Inject] private Journal _journal;
            public void Extend(IContext context) { _journal.Add("second"); }
        }

        public class JournalProcessor : IProcessor
        {
            [Inject] private Journal _journal;
            public void Setup(Link[] links) { _journal.Add("setup " + links.Length); }
            public void Process(Link[] links) { _journal.Add("process " + links.Length); }
        }

        [Fact]
        public void ExtensionsLinksAndProcessorsRunInOrder()
        {
            var journal = new Journal();
            var context = new Context.Context();
            context.Injector.Map<Journal>().ToValue(journal);
            var watch = new Watch();
            // The plain Watch object becomes a link. The journal stays empty because Install only
            // records.
            context.Install(typeof(FirstExtension), watch);
            Assert.Empty(journal);

            context.Initialize();

            // Both links of Clock give one instance, built once; the Watch link gets it injected.
            Assert.Equal(new[] { "first", "second", "clock", "setup 2", "process 2" }, journal);
            Assert.Same(context.Get<IClock>(), context.Get<ITicker>());
            Assert.Same(context.Get<IClock>(), watch.Clock);

            // After initialization, an install is set up and processed at once, over just the one
            // new link.
            context.Install(new Watch());
            Assert.Equal(new[] { "setup 1", "process 1" }, journal.GetRange(5, 2));
        }

        [Fact]
        public void ChildContextResolvesThroughParent()
        {
            var parent = new Context.Context();
            var clock = new Clock(new Journal());
            parent.Install(new Link(clock, typeof(IClock)));
            parent.Initialize();

            var child = new Context.Context(parent);
            child.Install(new Watch());
            child.Initialize();

            Assert.Same(clock, child.Get<IClock>());
            // The parent linked Clock only as IClock, so ITicker resolves to null rather than
            // throwing.
            Assert.Null(child.Get<ITicker>());
        }
    }
}
