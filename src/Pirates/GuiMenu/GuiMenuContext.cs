/*
 * Wraps a Context.Context created under the given parent and forwards injection, lookup, install
 * and initialization to it. It also creates a MediatorContext for itself and maps it in the
 * wrapped injector as IMediatorContext during construction. Dispose releases the mediator context
 * first and the wrapped context after it.
 */
using System;
using Context;
using MVC.Mediator;
using Injection;
using MVC.Configurations;
using MVC.Initializations;
namespace Pirates.GuiMenu
{
    public class GuiMenuContext : IDisposable, IContext
    {
        private readonly Context.Context _context;

        public GuiMenuContext(IContext parent)
        {
            _context = new Context.Context(parent);
            Parent = parent;
            _mediatorContext = new MediatorContext(this);
            // This must run after _context is assigned, because Injector reads it. Later requests
            // for IMediatorContext resolve to this one instance.
            Injector.Map<IMediatorContext>().ToValue(_mediatorContext);
        }

        private readonly MediatorContext _mediatorContext;

        public IMediatorContext MediatorContext { get { return _mediatorContext; }}
        public IContext Parent { get; private set; }
        public IInjector Injector { get { return _context.Injector; } }
        public T Get<T>() where T : class { return _context.Get<T>(); }
        public object Get(Type type) { return _context.Get(type); }
        public IContext Install(params object[] objects) 
        {
            _context.Install(objects);
            return this;
        }
        public virtual void Initialize()
        {
            // The guard turns repeated Initialize calls into no-ops once the wrapped context
            // reports itself initialized.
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
