/*
 * Window view bound to an observable model. It observes only the current model and re-renders
 * through OnModelChanged both on binding and on each change notification.
 */
using Core;

namespace UnityEngine.UI
{
    public abstract class LocalizedWindowViewWithModel<T> : LocalizedWindowView, IBehaviourWithModel<T>, IObserver where T : Core.IObservable
    {
        private T _model;

        protected abstract void OnModelChanged(T model);

        public T Model
        {
            protected get { return _model; }
            set
            {
                if (_model != null)
                {
                    _model.RemoveObserver(this);
                }

                // This runs before the field changes, so the hook can still read the old model. A
                // null value detaches without calling OnModelChanged.
                OnApplyModel(value);
                _model = value;

                if (_model != null)
                {
                    _model.AddObserver(this);
                    OnModelChanged(_model);
                }
            }
        }

        public void OnObjectChanged(Core.Observable observable)
        {
            OnModelChanged(Model);
        }

        protected virtual void OnApplyModel(T model)
        {
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clearing the model on disable stops observation while the view is hidden.
            Model = default(T);
        }
    }
}
