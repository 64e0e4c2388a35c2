/*
 * Shared base for the tab views, typed to one concrete model: it wraps a pooled element factory
 * and toggles a warning object from the model's count.
 */
using UnityEngine;
using Utilities;
using Pirates.UI.Models;

namespace Pirates.UI.Views
{
    public abstract class GenericPoolMarchGarrisonsTabView<T> : PoolMarchGarrisonsTabView where T : PoolMarchGarrisonModel
    {
        [SerializeField]
        private ComponentPoolFactory _elementsFactory;
        [SerializeField]
        private GameObject _goWarningContent;

        protected GenericPoolMarchGarrisonsTabView()
        {
        }

        protected TElement GetElement<TElement>() where TElement : Component
        {
            return _elementsFactory.Get<TElement>();
        }

        protected void PutInstancesToPool()
        {
            _elementsFactory.PutInstancesToPool();
        }

        protected void HideUnusedInstances()
        {
            _elementsFactory.HideUnusedInstances();
        }

        /// <summary>
        /// Toggles the whole factory object, so every element under it shows or hides together.
        /// </summary>
        protected void SetActiveElements(bool isActive)
        {
            _elementsFactory.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Narrows the base model to T; passing another model type throws InvalidCastException.
        /// </summary>
        protected override void OnModelChanged(PoolMarchGarrisonModel model)
        {
            OnModelChanged((T)model);
        }

        protected virtual void OnModelChanged(T model)
        {
            // The warning shows exactly when the model has no count.
            _goWarningContent.SetActive(!model.GeneralNumbersCount.HasValue);
        }
    }
}
