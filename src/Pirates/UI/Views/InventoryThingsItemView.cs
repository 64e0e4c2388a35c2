/*
 * Button view for one InventoryThingsItemModel. It shows the model's name, with the item count in
 * brackets when the count is above zero, and reports a click by passing its current Model to
 * ON_ITEM_CLICK listeners.
 */
using Core;
using System;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class InventoryThingsItemView : BehaviourWithModel<InventoryThingsItemModel>
    {
        private readonly OneListener<InventoryThingsItemModel> _onItemClickListener = new OneListener<InventoryThingsItemModel>();
        private const string kNameWithItemsFormat = "{0} ({1})";
        private const string kNameFormat = "{0}";
        [SerializeField] private Text _txtName;
        [SerializeField] private Button _btnItem;

        public event Action<InventoryThingsItemModel> ON_ITEM_CLICK
        {
            add { _onItemClickListener.Add(value); }
            remove { _onItemClickListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The click listener is attached on enable and removed on disable, so a disabled
            // button raises nothing.
            _btnItem.onClick.AddListener(OnItemClickHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Removes every listener on the button, not just the one added in OnEnable.
            _btnItem.onClick.RemoveAllListeners();
        }

        protected override void OnModelChanged(InventoryThingsItemModel model)
        {
            // A name "Rings" with Count 2 shows "Rings (2)". With Count 0 it shows just "Rings".
            var format = model.Count > 0 ? kNameWithItemsFormat : kNameFormat;
            _txtName.text = string.Format(format, model.Name, model.Count);
        }

        private void OnItemClickHandler()
        {
            // Passes the current Model, so the listener receives the slot type and slot id last
            // assigned.
            _onItemClickListener.SafeInvoke(Model);
        }
    }
}
