/*
 * Shows the reasons an upgrade is blocked, one row per ValidationResult, and reuses row views
 * parked under a pool object. AddCause takes a row from the pool or instantiates one, fills it,
 * moves it into the layout and relays its click through this container's CAUSE_CLICK. RemoveCause
 * and ClearData undo that by unhooking the click and parenting rows back to the pool. Initialize
 * only stores the localization manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using System.Collections.Generic;

namespace Pirates.UI.Views
{
    public class InfoUpgradeCauseContainerView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _causeViewPrefab;
        [SerializeField]
        private VerticalLayoutGroup _container;
        [SerializeField]
        private GameObject _pool;

        private LocalizationManager _localizationManager;

        /// <summary>
        /// Keyed by ValidationResult, so each result has at most one row, and the result is the
        /// handle used to remove that row later.
        /// </summary>
        private Dictionary<ValidationResult, InfoUpgradeCauseItemView> _collection =
            new Dictionary<ValidationResult, InfoUpgradeCauseItemView>();

        readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();

        public event Action<ValidationResult> CAUSE_CLICK {
            add { _onCauseClick.Add(value); }
            remove { _onCauseClick.Remove(value); }
        }

        public Dictionary<ValidationResult, InfoUpgradeCauseItemView> Collection {
            get {
                return _collection;
            }
        }

        public void Initialize(LocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;
        }

        public void AddCause(AsyncSprite causeIcon, string causeText, string buttonText, ValidationResult validationResult)
        {
            // A result that is already shown is ignored, and its existing row is left unchanged.
            if (_collection.ContainsKey(validationResult)) {
                return;
            }
            // The true argument makes the search include inactive children. Only freshly
            // instantiated rows get Initialize, so a reused row keeps its single button listener.
            var view = _pool.GetComponentInChildren<InfoUpgradeCauseItemView>(true);
            if (view == null) {
                view = Instantiate(_causeViewPrefab).GetComponent<InfoUpgradeCauseItemView>();
                view.Initialize();
            }

            if (view == null) {
                return;
            }

            view.SetData(causeIcon, causeText, buttonText, validationResult);
            view.transform.SetParent(_container.transform, false);
            view.transform.localScale = Vector3.one;
            // The later -= with the same method group removes this handler, because delegates with
            // the same target and method compare equal.
            view.CAUSE_CLICK += _onCauseClick.Invoke;
            _collection.Add(validationResult, view);
        }

        public void RemoveCause(ValidationResult validationResult)
        {
            InfoUpgradeCauseItemView view = null;
            if (_collection.TryGetValue(validationResult, out view)) {
                view.CAUSE_CLICK -= _onCauseClick.Invoke;
                view.transform.SetParent(_pool.transform, false);
                _collection.Remove(validationResult);
            }
        }

        public void ClearData()
        {
            var values = _collection.Values;
            // The loop only reparents rows and unhooks clicks. The dictionary is cleared after the
            // loop, because changing it during enumeration would throw.
            foreach (var item in values) {
                item.gameObject.transform.SetParent(_pool.transform, false);
                item.CAUSE_CLICK -= _onCauseClick.Invoke;
            }
            _collection.Clear();
        }
    }
}
