/*
 * Keeps a queue view in step with per-unit counts. Mediate must run first: it binds the view,
 * hands it the unit records and sprite manager, and forwards the view's remove requests to
 * REMOVE_ITEM subscribers. After that, ValidateUnit adds, updates or removes one view entry per
 * unit id and level, and the lock methods switch every entry at once.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class CreateUnitQueueContainerMediator
    {
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private UnitRecordMap _unitRecord;

        private CreateUnitQueueContainerView _view;

        private readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();

        public event Action<CreateUnitItemData> REMOVE_ITEM
        {
            add { _onRemoveItem.Add(value); }
            remove { _onRemoveItem.Remove(value); }
        }

        public void Mediate(CreateUnitQueueContainerView view)
        {
            _view = view;
            _view.Initialize(_unitRecord, _spriteManager);
            _view.REMOVE_ITEM += _onRemoveItem.Invoke;
        }

        /// <summary>
        /// Entries are found by the Int2HashCode of id and level. A positive count updates an
        /// existing entry or adds a new one. A count of zero or less removes an existing entry, and
        /// does nothing when there is no entry.
        /// </summary>
        public void ValidateUnit(CreateUnitItemData item)
        {
            var hashKey = Int2HashCode.GetHashCode(item.id, item.level);
           
            if (_view.Collection.ContainsKey(hashKey))
            { 
                if (item.count > 0)
                {
                    _view.Collection.GetValue(hashKey).SetCount(item);
                }
                else
                {
                    _view.RemoveItem(item);
                }
            }
            else if(item.count > 0)
            {
                _view.AddItem(item);
            }
        }

        /// <summary>
        /// Needs Mediate first, because _view stays null until then; UnlockQueue below has the same
        /// requirement.
        /// </summary>
        public void LockQueue()
        {
            foreach(var item in _view.Collection.Values)
            {
                item.LockItem();
            }
        }

        public void UnlockQueue()
        {
            foreach(var item in _view.Collection.Values)
            {
                item.UnlockItem();
            }
        }
    }
}
