/*
 * Checks the Injector. It covers singleton, value and factory bindings, and the choice between
 * Service's two constructors. It covers field injection into private, readonly, static and
 * base-class fields, and leaves unmapped fields as they are. It also covers child injectors
 * falling back to a parent, a field cycle back to the object being built, and one instance shared
 * per implementation type.
 */
using System.Collections.Generic;
using Injection;
using Xunit;

namespace Pirates.Tests.Framework
{
    public class InjectorTests
    {
        public interface IClock { }
        public interface ITicker { }
        public class Clock : IClock, ITicker { }

        public class Service
        {
            public readonly IClock Clock;
            /// <summary>
            /// Of Service's two constructors, the assertions below show the IClock one is chosen
            /// when IClock is mapped.
            /// </summary>
            public Service() { }
            public Service(IClock clock) { Clock = clock; }
        }

        public class Base
        {
            [Inject] private IClock _baseClock;
            public IClock BaseClock { get { return _baseClock; } }
        }

        public class Target : Base
        {
            [Inject] private readonly IClock _clock;
            /// <summary>
            /// A static field: injecting one Target fills it for the whole type.
            /// </summary>
            [Inject] private static ITicker _ticker;
            /// <summary>
            /// Service is unmapped, so this field stays null and injection still succeeds.
            /// </summary>
            [Inject] private Service _missing = null;
            public IClock Clock { get { return _clock; } }
            public static ITicker Ticker { get { return _ticker; } }
            public Service Missing { get { return _missing; } }
        }

        /// <summary>
        /// Log and Scheduler refer to each other: Scheduler through its constructor and Log through
        /// an injected field.
        /// </summary>
        public class Log { [Inject] public Scheduler Scheduler; }
        public class Scheduler { public readonly Log Log; public Scheduler(Log log) { Log = log; } }

        [Fact]
        public void FieldLeadingBackToTheObjectBeingBuiltGetsThatObject()
        {
            var injector = new Injector();
            injector.Map<Scheduler>().AsSingleton();
            injector.Map<Log>().AsSingleton();

            var scheduler = injector.Get<Scheduler>();
            // Log's field receives the Scheduler whose constructor asked for Log, not a second
            // Scheduler.
            Assert.Same(scheduler, scheduler.Log.Scheduler);
        }

        [Fact]
        public void SingletonValueAndFactoryBindings()
        {
            var injector = new Injector();
            var clock = new Clock();
            injector.Map<IClock>().ToValue(clock);
            injector.Map<Service>().AsSingleton();

            var service = injector.Get<Service>();
            Assert.Same(service, injector.Get<Service>());
            Assert.Same(clock, service.Clock);

            // Remapping Service as a factory replaces the singleton binding. Each Get then builds
            // a new instance, still given the mapped clock.
            injector.Map<Service>().AsFactory();
            var first = injector.Get<Service>();
            Assert.NotSame(first, injector.Get<Service>());
            Assert.Same(clock, first.Clock);
        }

        [Fact]
        public void InjectFillsPrivateReadonlyStaticAndBaseFieldsAndLeavesMissingOnes()
        {
            var injector = new Injector();
            var clock = new Clock();
            injector.Map<IClock>().ToValue(clock);
            injector.Map<ITicker>().ToValue(clock);

            var target = new Target();
            injector.Inject(target);

            Assert.Same(clock, target.Clock);
            Assert.Same(clock, target.BaseClock);
            Assert.Same(clock, Target.Ticker);
            Assert.Null(target.Missing);
            // Get on an unmapped type returns null.
            Assert.Null(injector.Get(typeof(Service)));
        }

        [Fact]
        public void ChildFallsBackToParentAndItsOwnMappingWins()
        {
            var parent = new Injector();
            var child = new Injector(parent);
            var parentClock = new Clock();
            parent.Map<IClock>().ToValue(parentClock);
            // The parent's singleton Clock is shared: the child's Get returns the parent's
            // instance.
            parent.Map<ITicker>().ToSingleton<Clock>();

            Assert.Same(parentClock, child.Get<IClock>());
            Assert.Same(parent.Get<ITicker>(), child.Get<ITicker>());

            var childClock = new Clock();
            // A child mapping shadows the parent's only inside the child, and Unmap brings the
            // fallback back.
            child.Map<IClock>().ToValue(childClock);
            Assert.Same(childClock, child.Get<IClock>());
            Assert.Same(parentClock, parent.Get<IClock>());

            child.Unmap<IClock>();
            Assert.Same(parentClock, child.Get<IClock>());
        }

        [Fact]
        public void OneInstancePerImplementationAcrossItsMappings()
        {
            var injector = new Injector();
            injector.Map<IClock>().ToSingleton<Clock>();
            injector.Map<ITicker>().ToSingleton<Clock>();
            // Three mappings to one implementation share a single instance.
            injector.Map<Clock>().ToSingleton<Clock>();
            Assert.Same(injector.Get<IClock>(), injector.Get<ITicker>());
            Assert.Same(injector.Get<IClock>(), injector.Get<Clock>());

            var ready = new Clock();
            var other = new Injector();
            other.Map<Clock>().ToValue(ready);
            // Clock is already mapped to a value, so ToSingleton<Clock> for IClock reuses that
            // value.
            other.Map<IClock>().ToSingleton<Clock>();
            Assert.Same(ready, other.Get<IClock>());
        }
    }
}
