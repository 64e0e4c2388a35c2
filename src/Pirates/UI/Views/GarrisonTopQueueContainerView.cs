/*
 * Lays out garrison queue slots in a horizontal container and recycles them. AddItem takes a
 * pooled slot or instantiates the prefab and sets it up from the unit record. It also subscribes
 * to the slot's CHANGE, SELECT and REMOVE, which this view re-raises as its own events. RemoveItem
 * and Clear unhook CHANGE and SELECT and park slots under the pool object for reuse. The add item
 * is a serialized slot outside the collection, set up by AddEmptyItem, and sprite and unit lookups
 * need Initialize to have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Records;

using Locations.Logics;
using Pirates.Utilities;

using Common.Data;
using Utilities;

namespace Pirates.UI.Views
{

    public class GarrisonTopQueueContainerView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _scrollItemPrefab;
        [SerializeField]
        private HorizontalLayoutGroup _container;
        [SerializeField]
        private GameObject _pool;
        [SerializeField]
        private GarrisonQueueItemView _emptyItem;

        [SerializeField]
        private LayoutElement _layoutElement;

        [SerializeField]
        private Text _queueTitle;

        private ISpriteManager _spriteManager;
        private UnitRecordMap _unitRecord;

        /// <summary>
        /// Slots in the order they were added; their sibling order in the layout differs.
        /// </summary>
        private List<GarrisonQueueItemView> _collection = new List<GarrisonQueueItemView>();
        /// <summary>
        /// Removed slots waiting to be reused by AddItem.
        /// </summary>
        private List<GarrisonQueueItemView> _poolItems = new List<GarrisonQueueItemView>();

        private readonly OneListener<GarrisonQueueItemView> _onChange = new OneListener<GarrisonQueueItemView>();
        private readonly OneListener<GarrisonQueueItemView> _onSelect = new OneListener<GarrisonQueueItemView>();
        private readonly OneListener<GarrisonItemLevelCount> _onRemove = new OneListener<GarrisonItemLevelCount>();

        public event Action<GarrisonQueueItemView>CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        public event Action<GarrisonQueueItemView> SELECT
        {
            add { _onSelect.Add(value); }
            remove { _onSelect.Remove(value); }
        }

        public event Action<GarrisonItemLevelCount> REMOVE
        {
            add { _onRemove.Add(value); }
            remove { _onRemove.Remove(value); }
        }

        public void Initialize(LocalizationManager localizationManager, UnitRecordMap unitRecord, ISpriteManager spriteManager)
        {
            _unitRecord = unitRecord;
            _spriteManager = spriteManager;

            // Only the collection is cleared; pooled slots stay available.
            _collection.Clear();

            CenterQueueContainer();

            localizationManager.Bind(_queueTitle, "gar_slot_limit_1", "text");
        }

        public GarrisonQueueItemView AddEmptyItem()
        {
            // Slot 0 in empty mode has no counter handling and raises SELECT only through its
            // remove button.
            _emptyItem.Initialize(0, 0, 0, true);
            _emptyItem.SetCount(0);
            _emptyItem.SELECT += _onSelect.Invoke;

            return _emptyItem;
        }

        public void CenterQueueContainer()
        {
            // The layout's minimum width equals the root RectTransform's width, so the queue row
            // is at least as wide as the root.
            _layoutElement.minWidth = this.transform.root.GetComponent<RectTransform>().rect.width;
        }

        public int GetSlotIndexByViewItem(GarrisonQueueItemView itemView)
        {
            if(_collection.Contains(itemView))
            {
                // 1-based: the first added slot is 1, and the add item or a removed slot gives -1.
                return _collection.IndexOf(itemView) + 1;
            }
            return -1;
        }

        public List<GarrisonQueueItemView> Collection
        {
            get
            {
                return _collection;
            }
        }

        public GarrisonQueueItemView AddItem(ItemLevelCount item, int slot)
        {
            // Reuses the first pooled slot when there is one; the prefab is instantiated only when
            // the pool is empty.
            GarrisonQueueItemView newSlot = _poolItems.Count > 0 ? _poolItems.First() : null;

            if (newSlot != null)
            {
                _poolItems.Remove(newSlot);
            }
            else
            {
                newSlot = Instantiate(_scrollItemPrefab).GetComponent<GarrisonQueueItemView>();
            }

            newSlot.Initialize(item.id, item.level, slot);
            // The icon comes from the level info of the unit record for the item's id.
            newSlot.SetIcon(_spriteManager.GetSprite(_unitRecord.GetById(item.id).GetLevelInfo(item.level).prefabInfo));
            newSlot.SetCount(item.count);
            newSlot.CHANGE += _onChange.Invoke;
            newSlot.SELECT += _onSelect.Invoke;
            newSlot.REMOVE += _onRemove.Invoke;

            newSlot.transform.SetParent(_container.transform, false);
            // Index 1 puts each new slot second among the container's children, ahead of older
            // slots. Add A then B, and B sits at 1 with A at 2.
            newSlot.transform.SetSiblingIndex(1);
            // Resets the scale after reparenting so an instantiated or pooled slot keeps unit
            // scale.
            newSlot.transform.localScale = Vector3.one;

            _collection.Add(newSlot);

            return newSlot;
        }

        public void RemoveItem(GarrisonQueueItemView item)
        {
            // REMOVE is not unsubscribed here; AddItem adds it again on reuse, and the event keeps
            // one copy of a handler.
            item.CHANGE -= _onChange.Invoke;
            item.SELECT -= _onSelect.Invoke;

            _collection.Remove(item);
            _poolItems.Add(item);
            // worldPositionStays false keeps the local layout values for the next use.
            item.transform.SetParent(_pool.transform, false);
        }

        public void Clear()
        {
            // Parks each slot the same way RemoveItem does. The list is cleared after the loop,
            // not during it.
            foreach(GarrisonQueueItemView item in _collection)
            {
                item.CHANGE -= _onChange.Invoke;
                item.SELECT -= _onSelect.Invoke;
                _poolItems.Add(item);
                item.transform.SetParent(_pool.transform, false);
            }

            _collection.Clear();
        }
    }
}
