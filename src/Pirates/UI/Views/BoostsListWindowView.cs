/*
 * Keeps a pool of row views created from a prefab under a wrapper, one per list entry, and
 * forwards row clicks as OnItemClick. SetData compares new data with the last data it received.
 * When counts, titles, quantities, types and active boosts all match, rows only receive the new
 * description objects. Otherwise every row is redrawn, rows are added as needed, and surplus rows
 * are hidden rather than destroyed.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.BoostListWindow;
using Pirates.UI.BoostListWindow.Data;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class BoostsListWindowView : BaseWindowView
    {
        [SerializeField]
        private Transform _itemWrapper = null;
        [SerializeField]
        private BoostItemView _boostItemView = null;
        private BoostListData _data;
        private List<BoostItemView> _items = new List<BoostItemView>();

        public event Action<string> OnItemClick;

        private void OnItemClickHandler(string type)
        {
            if (OnItemClick != null)
                OnItemClick(type);
        }

        public BoostListEntities BoostListEntities { get; set; }

        public void SetData(BoostListData data)
        {
            if (data == null || data.Items == null)
                return;

            // This path relies on _items having at least as many entries as data.Items, which
            // holds because the previous data had the same count and was drawn in full.
            if(!NeedToUpdate(data))
            {
                _data = data;
                for (int i = 0; i < data.Items.Count; i++)
                {
                    if (!_items[i])
                        continue;

                    _items[i].UpdateData(data.Items[i]);
                }

                return;
            }

            _data = data;
            TitleLabel = BoostListEntities.Title;
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (i >= _items.Count)
                {
                    // A null from GetItem is still added so row indices stay aligned with data
                    // indices; such slots are skipped below.
                    _items.Add(GetItem());
                }

                if (!_items[i])
                    continue;

                _items[i].Avaible = BoostListEntities.Available;
                _items[i].SetData(data.Items[i]);
            }

            for (int i = data.Items.Count; i < _items.Count; i++)
            {
                if (!_items[i])
                    continue;
                _items[i].gameObject.SetActive(false);
            }
        }

        public void UpdateActiveBoosts()
        {
            foreach (var item in _items)
            {
                if(item == null)
                    continue;

                item.UpdateTimer();
            }
        }

        /// <summary>
        /// Returns true for any difference in what a row draws; for example, the same three
        /// categories with one quantity going from 5 to 4 force a full redraw, while time text and
        /// progress are left to the timer path.
        /// </summary>
        private bool NeedToUpdate(BoostListData data)
        {
            if (data == null || _data == null || data.Items.IsNullOrEmpty() || _data.Items.IsNullOrEmpty() || data.Items.Count != _data.Items.Count)
                return true;

            for (int i = 0; i < _data.Items.Count; i++)
            {
                if (_data.Items[i] == null)
                    return true;

                if (!data.Items.IsIndexInRange(i))
                    return true;

                if (_data.Items[i].Title != data.Items[i].Title || _data.Items[i].Quantity != data.Items[i].Quantity || _data.Items[i].BoostType != data.Items[i].BoostType || _data.Items[i].ActiveBoost != data.Items[i].ActiveBoost)
                    return true;
            }

            return false;
        }

        private BoostItemView GetItem()
        {
            if (!_boostItemView)
                return null;

            var itemView = Instantiate(_boostItemView);
            if (!itemView)
                return null;

            // The row is parented under the wrapper and its scale is then reset to one.
            _itemWrapper.gameObject.AddChild(itemView.gameObject);
            itemView.transform.localScale = Vector3.one;

            itemView.OnItemClick += OnItemHandler;

            return itemView;
        }

        private void OnItemHandler(string type)
        {
            OnItemClickHandler(type);
        }
    }
}
