/*
 * Wraps a Context.Context created on the given parent and forwards lookup, install, initialize and
 * dispose calls to it. It adds a MediatorContext built on this wrapper and registers that object
 * in the injector as the IMediatorContext value, so injected types can receive it. Dispose tears
 * down the mediator context before the inner context.
 */
using System;
using Context;
using Injection;
using MVC.Mediator;

namespace MVC.UI
{
    public class WindowsContext : IContext
    {
        private readonly Context.Context _context;
        private readonly MediatorContext _mediatorContext;

        public WindowsContext(IContext parent)
        {
            _context = new Context.Context(parent);
            Parent = parent;

            // Given the wrapper rather than the inner context, so the mediator context sees this
            // object as its IContext.
            _mediatorContext = new MediatorContext(this);

            var injector = Injector;

            injector.Map<IMediatorContext>().ToValue(_mediatorContext);
        }

        public IMediatorContext MediatorContext
        {
            get { return _mediatorContext; }
        }

        public IContext Parent { get; private set; }

        public IInjector Injector
        {
            get { return _context.Injector; }
        }

        public T Get<T>() where T : class
        {
            return _context.Get<T>();
        }

        public object Get(Type type)
        {
            return _context.Get(type);
        }

        public IContext Install(params object[] objects)
        {
            _context.Install(objects);

            // Returns the wrapper, not the inner context, so chained installs stay on this object.
            return this;
        }

        public virtual void Initialize()
        {
            // Guards against a second initialization when Initialize is called more than once.
            if (!_context.Initialized)
            {
                _context.Initialize();
            }
        }

        public void Dispose()
        {
            _mediatorContext.Dispose();
            _context.Dispose();
        }
    }
}
