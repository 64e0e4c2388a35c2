/*
 * Inventory window view. It shows used and maximum capacity and gives each fixed button one entry
 * of the model's list. Clicks on the buttons and on the extend button are raised as OnItemClick
 * and OnExtendInventoryClick while the view is enabled.
 */
using Core;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class InventoryThingsWindowView : LocalizedWindowViewWithModel<InventoryThingsWindowModel>
	{
		private const string kCapacityFormat = "{0}/{1}";
		public event Action OnExtendInventoryClick;
		public event Action<InventoryThingsItemModel> OnItemClick;
		[SerializeField] private InventoryThingsItemView[] _items;
		[SerializeField] private Text _txtCapacity;
		[SerializeField] private Button _extendButton;

        protected override void OnEnable()
		{
			base.OnEnable();

			_extendButton.onClick.AddListener(OnExtendInventoryClickHandler);

			foreach (var item in _items)
			{
				item.ON_ITEM_CLICK += OnItemClickHandler;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			_extendButton.onClick.RemoveAllListeners();

			foreach (var item in _items)
			{
				item.ON_ITEM_CLICK -= OnItemClickHandler;
			}
		}

        protected override void OnModelChanged(InventoryThingsWindowModel model)
        {
            // Capacity 12 and MaxCapacity 30 display as "12/30".
            _txtCapacity.text = string.Format(kCapacityFormat, model.Capacity, model.MaxCapacity);

			// Models are assigned by position, so model.Items needs at least as many entries as
			// _items. Button 0 gets the first entry, and so on.
			var index = 0;
			foreach (var item in _items)
			{
				item.Model = model.Items[index++];
			}
        }

		private void OnExtendInventoryClickHandler()
		{
			// SafeInvoke is used because these events may have no subscribers.
			OnExtendInventoryClick.SafeInvoke();
		}

		private void OnItemClickHandler(InventoryThingsItemModel model)
		{
			OnItemClick.SafeInvoke(model);
		}
	}
}
