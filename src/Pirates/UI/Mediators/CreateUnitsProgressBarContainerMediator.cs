/*
 * Builds one progress-bar mediator per trainable unit level, skipping ground and air heroes, and
 * relays each bar's count changes and cause clicks to its own UNIT_CHANGE and CAUSE_CLICK
 * subscribers. Mediate must run before Initialize, because each bar's view is created from the
 * bound container view. Queue capacity and current housing space are stored through setters and
 * only reach the bars when Validate runs, which also locks or unlocks them. Incoming unit lists
 * are matched to bars through the hash of id and level; entries with no bar are ignored.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class CreateUnitsProgressBarContainerMediator
    {
        [Inject]
        private UnitRecordMap _unitRecord;
        [Inject]
        private IInjector _injector;

        private CreateUnitsProgressBarContainerView _view;

        private readonly OneListener<CreateUnitItemData> _onUnitChange = new OneListener<CreateUnitItemData>();

        private readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();

        /// <summary>
        /// Bars keyed by Int2HashCode of unit id and level; Dictionary.Add throws if two id-level
        /// pairs produce the same key.
        /// </summary>
        private Dictionary<int, CreateUnitsProgressBarMediator> _collection = new Dictionary<int, CreateUnitsProgressBarMediator>();

        private int _maxQueueLenth;

        private int _currentHousingSpace;

        /// <summary>
        /// Last lock state pushed to the bars; it starts false, so a first Validate(false) does not
        /// call LockInterface.
        /// </summary>
        private bool _lock;

        public event Action<CreateUnitItemData> UNIT_CHANGE
        {
            add { _onUnitChange.Add(value);}
            remove { _onUnitChange.Remove(value);}
        }

        public event Action<ValidationResult> CAUSE_CLICK
        {
            add { _onCauseClick.Add(value);}
            remove { _onCauseClick.Remove(value);}
        }

        public void Mediate(CreateUnitsProgressBarContainerView view)
        {
            _view = view;
            _view.Initialize();
        }

        /// <summary>
        /// Needs Mediate and injection done beforehand, since building bars uses _view, _unitRecord
        /// and _injector.
        /// </summary>
        public void Initialize()
        {
            _collection.Clear();
            AddUnitItems();
        }

        private void AddUnitItems()
        {
            var records = _unitRecord.Collection;
            foreach(var record in records)
            {
                if (record.type != UnitType.utGroundHero && record.type != UnitType.utAirHero)
                {
                    // Starts at index 1, so levels[0] never gets a bar; a record whose levels
                    // array has length 3 yields bars for levels 1 and 2.
                    for (var i = 1; i < record.levels.Length; i++)
                    {
                        AddUnitItem(record, i);
                    }
                }
            }
        }

        private void AddUnitItem(UnitRecord record, int level)
        {
            // Order matters: injection comes before Mediate and SetRecordData, which use injected
            // managers, and Mediate binds the view that SetRecordData writes the icon and name to.
            var mediator = new CreateUnitsProgressBarMediator();
            _injector.Inject(mediator);
            mediator.CHANGE += _onUnitChange.Invoke;
            mediator.CAUSE_CLICK += _onCauseClick.Invoke;
            mediator.Mediate(_view.AddView());
            mediator.SetRecordData(record, level);
            _collection.Add(Int2HashCode.GetHashCode(record.id, level), mediator);

        }

        public void SetMaxQueue(int maxLenth)
        {
            _maxQueueLenth = maxLenth;
        }

        public void SetCurrentHousingSpace(int housingSpace)
        {
            _currentHousingSpace = housingSpace;
        }

        /// <summary>
        /// Forwards the removed item's count to the bar for its id and level, and does nothing when
        /// the lookup returns no bar.
        /// </summary>
        public void OnRemoveFromQueue(ItemLevelCount item)
        {
            var mediator = _collection.GetValue(Int2HashCode.GetHashCode(item.id, item.level));
            if (mediator != null)
            {
                mediator.OnUnitRemoveFromQueue(item);
            }
        }

        /// <summary>
        /// Each branch refreshes all bars, and the lock is toggled only when produce differs from
        /// the last value. When switching to locked, the refresh runs before locking; when
        /// switching to unlocked, unlocking runs before the refresh. Both the refresh and LockItem
        /// switch the button shaders, so the lock shaders win in the first case and the computed
        /// grayscale state wins in the second.
        /// </summary>
        public void Validate(bool produce)
        {
            if (produce)
            {
                foreach (var view in _collection.Values)
                {
                    view.SetMaxCapacity(_maxQueueLenth);
                    view.SetMainHousingSpace(_currentHousingSpace);
                    view.SetValidationData();
                }
                if (_lock != produce)
                {
                    _lock = produce;
                    LockInterface(_lock);
                }
               
            }
            else
            {
                if (_lock != produce)
                {
                    _lock = produce;
                    LockInterface(_lock);
                }

                foreach (var view in _collection.Values)
                {
                    view.SetMaxCapacity(_maxQueueLenth);
                    view.SetMainHousingSpace(_currentHousingSpace);
                    view.SetValidationData();
                }
            }
        }

        /// <summary>
        /// Units with no matching bar, such as heroes or level-0 entries, are skipped.
        /// </summary>
        public void SetCurrentUnits(List<ItemLevelCount> availableUnits)
        {
            foreach (var unit in availableUnits)
            {
                CreateUnitsProgressBarMediator mediator;
                if (_collection.TryGetValue(Int2HashCode.GetHashCode(unit.id, unit.level), out mediator))
                {
                    mediator.SetCurrentUnitCount(unit.count);
                }
            }
        }

        /// <summary>
        /// Passes each training count to the matching bar's slider; unmatched units are skipped.
        /// </summary>
        public void SetTrainUnits(ItemLevelCount[] units)
        {
            foreach(var unit in units)
            {
                CreateUnitsProgressBarMediator mediator;
                if (_collection.TryGetValue(Int2HashCode.GetHashCode(unit.id, unit.level), out mediator))
                {
                    mediator.SetTrainUnitCount(unit.count);
                }
            }
        }

        private void LockInterface(bool value)
        {
            foreach (var view in _collection.Values)
            {
                view.LockItem(value);
            }
        }

        public void Localize()
        {
            foreach(var mediator in _collection.Values)
            {
                mediator.Localize();
            }
        }

        /// <summary>
        /// Resets every bar's slider and count to zero and leaves the lock state as it is.
        /// </summary>
        public void Clear()
        {
            foreach (var mediator in _collection.Values)
            {
                mediator.Clear();
            }
        }
    }
}
