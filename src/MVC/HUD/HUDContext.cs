/*
 * Wraps a Context.Context built over the parent and adds a MediatorContext for HUD mediators. The
 * constructor maps IMediatorContext in the injector to that mediator context, so injected types
 * receive it. Every IContext member forwards to the wrapped context, and Install returns this
 * wrapper so calls can be chained.
 */
using Context;
using Injection;
using MVC.Mediator;

namespace MVC.HUD
{
    public class HUDContext : IContext
    {
        #region IContext implementation

        public HUDContext (IContext parent)
        {
            this._context = new Context.Context (parent);
            this.Parent = parent;

            // Must come after _context is assigned, because the Injector property on the next line
            // reads _context.
            _mediatorContext = new MVC.Mediator.MediatorContext (this);
            this.Injector.Map<IMediatorContext> ().ToValue (this._mediatorContext);
        }

        public T GetMediator<T> () where T : class, IMediator
        {
            return _mediatorContext.Get <T> ();
        }

        public IMediatorContext MediatorContext
        {
            get
            {
                return this._mediatorContext;
            }
        }

        public IContext Parent
        {
            get;
            private set;
        }

        public IInjector Injector
        {
            get
            {
                return this._context.Injector;
            }
        }

        public T Get<T> () where T : class
        {
            return this._context.Get<T> ();
        }

        public object Get (System.Type type)
        {
            return this._context.Get (type);
        }

        public IContext Install (params object[] objects)
        {
            this._context.Install (objects);

            return this;
        }

        /// <summary>
        /// Calls the inner Initialize only while the wrapped context reports Initialized as false,
        /// so repeated calls are skipped once it reports true.
        /// </summary>
        public virtual void Initialize ()
        {
            if (this._context.Initialized == false)
            {
                this._context.Initialize ();
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Forwards disposal to the wrapped context only; _mediatorContext is left to its own
        /// lifetime here.
        /// </summary>
        public void Dispose ()
        {
            this._context.Dispose ();
        }

        #endregion

        #region Field

        private readonly Context.Context _context;
        private readonly MVC.Mediator.MediatorContext _mediatorContext;

        #endregion
    }
}
