using UnityEngine;

namespace Core
{
    /// <summary>
    /// A behaviour bound to an observable model: setting Model moves the observation to the new
    /// model and draws it, and each change of the model draws it again.
    /// </summary>
    public abstract class BehaviourWithModel<T> : MonoBehaviour, IBehaviourWithModel<T>, IObserver where T : Observable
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

                // Called before the field changes, so Model still gives the previous model here.
                OnApplyModel(value);
                _model = value;

                if (_model != null)
                {
                    _model.AddObserver(this);
                    OnModelChanged(_model);
                }
            }
        }

        public void OnObjectChanged(Observable observable)
        {
            OnModelChanged(Model);
        }

        protected virtual void OnApplyModel(T model)
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
