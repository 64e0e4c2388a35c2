/*
 * Wraps a Context.Context created over the parent and owns a MediatorContext for notification
 * mediators, which is mapped in the injector as IMediatorContext. All IContext members forward to
 * the wrapped context, and Install returns this wrapper so calls can be chained.
 */
using Context;
using Injection;
using MVC.Mediator;

namespace MVC.Notification
{
    public class NotificationContext : IContext
    {
        #region IContext implementation

        public NotificationContext (IContext parent)
        {
            this._context = new Context.Context (parent);
            this.Parent = parent;

            // Must follow the assignment of _context, because the Injector property on the next
            // line reads it.
            _mediatorContext = new MVC.Mediator.MediatorContext (this);
            this.Injector.Map<IMediatorContext> ().ToValue (this._mediatorContext);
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
        /// Inner initialization runs only while the wrapped context reports Initialized as false.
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

        public void Dispose ()
        {
            // The mediator context is disposed first, before the context it was built over.
            this._mediatorContext.Dispose ();
            this._context.Dispose ();
        }

        #endregion

        #region Field

        private readonly Context.Context _context;
        private readonly MVC.Mediator.MediatorContext _mediatorContext;

        #endregion
    }
}
