/*
 * Mirrors the treatment queue as a row of items, one per unit id and level, keyed by
 * Int2HashCode.GetHashCode as in the treatment list. The view's REMOVE_ITEM clicks are forwarded
 * as this class's REMOVE_ITEM. ValidateUnit turns each count change into an add, an update or a
 * remove, and LockQueue and UnlockQueue apply to every item shown.
 */
using System;
using Common.Data;

using Injection;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class TreatTopQueueContainerMediator
    {
        [Inject]
        ISpriteManager _spriteManager;

        [Inject]
        UnitRecordMap _unitRecord;

        TreatQueueContainerView _view;

        readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();
        public event Action<CreateUnitItemData> REMOVE_ITEM
        {
            add { _onRemoveItem.Add(value); }
            remove { _onRemoveItem.Remove(value); }
        }

        /// <summary>
        /// Number of unit kinds currently shown in the queue.
        /// </summary>
        public int WoundedUnittypesCount { get { return _view.Collection.Count; } }

        public void Mediate(TreatQueueContainerView view)
        {
            _view = view;
            _view.Initialize(_unitRecord, _spriteManager);
            _view.REMOVE_ITEM += _onRemoveItem.Invoke;
        }

        /// <summary>
        /// A zero count for a kind not in the queue adds nothing. Example: count 3 adds or updates
        /// the item, and count 0 removes it.
        /// </summary>
        public void ValidateUnit(CreateUnitItemData item)
        {
            int hashCode = Int2HashCode.GetHashCode(item.id, item.level);
            // item already exists in Queue
            if (_view.Collection.ContainsKey(hashCode))
            {
                // update count, or remove element from Queue when none is left
                if (item.count > 0)
                {
                    _view.Collection.GetValue(hashCode).SetCount(item);
                }
                else
                {
                    _view.RemoveItem(item);
                }
            }
            //add new elemnt to Queue
            else
            {
                if (item.count > 0)
                {
                    _view.AddItem(item);
                }
            }
        }

        public void LockQueue()
        {
            foreach (var item in _view.Collection.Values)
            {
                item.LockItem();
            }
        }

        public void UnlockQueue()
        {
            foreach (var item in _view.Collection.Values)
            {
                item.UnlockItem();
            }
        }
    }
}
