/*
 * Views for the filter popup. The popup view takes a pooled ItemListFilterView for each entry in
 * its model, registers it for localization and forwards its toggle event to its own
 * ON_TGL_CHECKED, which the mediator listens to. Items report only a toggle turning on, passing
 * their entry's Index.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class ItemListFilterView : Core.BehaviourWithModel<ItemListFilterModel>
    {
        [SerializeField] private Toggle _tglCheck;
        [SerializeField] private Text _txtName;

        private readonly OneListener<int> _onTglCheckedListener = new OneListener<int>();

        public event Action<int> ON_TGL_CHECKED
        {
            add { _onTglCheckedListener.Add(value); }
            remove { _onTglCheckedListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _tglCheck.onValueChanged.AddListener(OnValueChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Removes every listener on the toggle, not just OnValueChanged.
            _tglCheck.onValueChanged.RemoveAllListeners();
        }

        protected override void OnApplyModel(ItemListFilterModel model)
        {
            base.OnApplyModel(model);
            if (model == null) { return; }
            _txtName.text = model.Name;
        }

        protected override void OnModelChanged(ItemListFilterModel model)
        {
            // The listener is detached while isOn is set from the model, so a programmatic
            // selection does not fire ON_TGL_CHECKED and close the popup; it is reattached
            // afterward.
            _tglCheck.onValueChanged.RemoveAllListeners();
            _tglCheck.isOn = model.IsSelected;
            _tglCheck.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool value)
        {
            // Turning a toggle off is ignored; only the entry being chosen is reported.
            if (value)
            {
                _onTglCheckedListener.SafeInvoke(Model.Index);
            }
        }
    }

    public sealed class TopFiltersPopupView : LocalizedWindowViewWithModel<TopFiltersPopupModel>
    {
        [SerializeField] private ComponentPoolFactory _scrollViewPoolFactory;

        private readonly OneListener<int> _onTglCheckedListener = new OneListener<int>();

        public event Action<int> ON_TGL_CHECKED
        {
            add { _onTglCheckedListener.Add(value); }
            remove { _onTglCheckedListener.Remove(value); }
        }

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        protected override void OnApplyModel(TopFiltersPopupModel model)
        {
            base.OnApplyModel(model);
            if (model == null) { return; }

            // Returns views from any earlier model to the pool before taking new ones.
            _scrollViewPoolFactory.ReleaseAllInstances();
            foreach (var scrollView in model.ScrollViews)
            {
                var view = _scrollViewPoolFactory.Get<ItemListFilterView>();
                AddLocalizedField(view);
                // The item's event feeds straight into this view's listener, so a checked item
                // raises the popup's ON_TGL_CHECKED with its index.
                view.ON_TGL_CHECKED += _onTglCheckedListener.Invoke;
                view.Model = scrollView;
            }
        }

        protected override void OnModelChanged(TopFiltersPopupModel model)
        {
        }
    }
}
