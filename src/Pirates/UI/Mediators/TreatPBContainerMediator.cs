/*
 * Keeps one treatment row per wounded unit kind, keyed by Int2HashCode.GetHashCode of id and
 * level, and relays row edits outward. SetWoundedUnits builds rows from the wounded list.
 * SetTreatUnits and ValidateUnitFromQueue write queued counts back into those rows, and RemoveUnit
 * shrinks or hides a row once units leave. No method here removes an entry from
 * _mediatorCollection: hiding clears and detaches a row, and AddUnitItem shows it again. Validate
 * pushes the shared capacity figures to every row and applies the lock state.
 */
using Common.Data;
using System;
using System.Collections.Generic;
using Injection;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class TreatPBContainerMediator
    {
        [Inject]
        UnitRecordMap _unitRecord;

        [Inject]
        IInjector _injector;

        [Inject]
        LocalizationManager _localizationManager;

        /// <summary>
        /// Total treatment capacity and the space already used. Validate copies them into each row,
        /// which uses them to limit how many units can be picked.
        /// </summary>
        private int _maxTreatCapacity;
        private int _currentTreatCapacity;

        /// <summary>
        /// Lock state last applied to the rows, so LockInterface runs only when Validate's argument
        /// differs from it.
        /// </summary>
        private bool _lock = false;

        readonly OneListener<CreateUnitItemData> _onUnitChange = new OneListener<CreateUnitItemData>();
        public event Action<CreateUnitItemData> UNIT_CHANGE
        {
            add { _onUnitChange.Add(value); }
            remove { _onUnitChange.Remove(value); }
        }

        readonly OneListener<int, int> _onRemoveWounded = new OneListener<int, int>();
        public event Action<int, int> REMOVE_WOUNDED
        {
            add { _onRemoveWounded.Add(value); }
            remove { _onRemoveWounded.Remove(value); }
        }

        int _needRemoveItemHash = -1;

        private bool _hideRemoveButtonInPB = false;

        private LocationWoundedUnitManager _woundedManager;

        /// <summary>
        /// Rows keyed by Int2HashCode.GetHashCode(id, level); hidden rows stay here for reuse.
        /// </summary>
        private Dictionary<int, TreatPBMediator> _mediatorCollection = new Dictionary<int, TreatPBMediator>();

        private TreatPBContainerView _view;
        /// <summary>
        /// Mediate must run before any method that adds rows, since AddUnitItem asks _view for each
        /// new row view.
        /// </summary>
        public void Mediate(TreatPBContainerView view)
        {
            _view = view;
            _view.Initialize();
        }

        public void Unmediate()
        {
            _view = null;
        }

        public void SetMaxTreatCapacity(int maxLenth)
        {
            _maxTreatCapacity = maxLenth;
        }
        public void SetCurrentTreatCapacity(int housingSpace)
        {
            _currentTreatCapacity = housingSpace;
        }

        public void HideRemoveButtonInPB(bool value)
        {
            _hideRemoveButtonInPB = value;
        }

        public void SetWoundedManager(LocationWoundedUnitManager unitPool)
        {
            _woundedManager = unitPool;
        }

        /// <summary>
        /// Sorts the caller's list in place with ComparerByTrainPosition, then creates or reshows a
        /// row per entry with the entry's count as the row maximum. Example: an entry of 7 wounded
        /// gives a row whose slider and max label go up to 7.
        /// </summary>
        public void SetWoundedUnits(List<ItemLevelCount> units)
        {
            units.Sort(new ComparerByTrainPosition(_unitRecord));
            foreach (var item in units)
            {
                var wm = AddUnitItem(
                    item.id,
                    item.level);

                wm.SetMaxUnitCount(item.count);
                wm.ValidateGrayscaleButton();
            }
        }

        /// <summary>
        /// Only rows that already exist get a count, and entries with no row are skipped. Counts
        /// are set without raising UNIT_CHANGE.
        /// </summary>
        public void SetTreatUnits(ItemLevelCount[] treatGroup)
        {
            for (var i = 0; i < treatGroup.Length; i++)
            {
                var unit = treatGroup[i];
                int hashCode = Int2HashCode.GetHashCode(unit.id, unit.level);

                if (_mediatorCollection.TryGetValue(hashCode, out var pbMediator))
                {
                    pbMediator.SetCurrentUnitCount(unit.count);
                }
            }
        }

        /// <summary>
        /// A new row is injected, bound to a fresh view from _view and wired to this container. An
        /// existing row is only shown and gets its CHANGE handler attached again, because HideItem
        /// and Clear detach it. REMOVE_WOUNDED is wired once at creation and stays attached while
        /// the row is hidden.
        /// </summary>
        TreatPBMediator AddUnitItem(int id, int level)
        {
            int hashCode = Int2HashCode.GetHashCode(id, level);

            if (!_mediatorCollection.TryGetValue(hashCode, out var mediator))
            {
                mediator = new TreatPBMediator();
                _injector.Inject(mediator);
                mediator.Mediate(_view.AddView());
                mediator.Initialize(id, level);
                mediator.HideRemoveButton = _hideRemoveButtonInPB;
                mediator.CHANGE += OnSliderChange;
                mediator.REMOVE_WOUNDED += _onRemoveWounded.Invoke;
                mediator.Show();

                _mediatorCollection.Add(hashCode, mediator);
            }
            else
            {
                mediator.Show();
                mediator.CHANGE += OnSliderChange;
            }

            return mediator;
        }

        /// <summary>
        /// Forwards every slider or button change of a row to UNIT_CHANGE listeners before the
        /// lookup below.
        /// </summary>
        void OnSliderChange(CreateUnitItemData item)
        {
            _onUnitChange.Invoke(item);

            int hashCode = Int2HashCode.GetHashCode(item.id, item.level);

            if (_mediatorCollection.TryGetValue(hashCode, out var mediator))
            {
                if (item.count == 0)
                {
                    _needRemoveItemHash = hashCode;
                }
                else if (_needRemoveItemHash == hashCode && item.count > 0)
                {
                    _needRemoveItemHash = -1;
                }
            }
        }

        /// <summary>
        /// Restores a row for a unit coming back from the queue. A hidden or missing row is shown
        /// with a maximum of the returned count plus what _woundedManager still holds, then its
        /// count is set to the returned count. Example: 3 returned and 5 still wounded gives
        /// maximum 8 and count 3. A visible row only gets its count. An entry with id 0 and no row
        /// is ignored; the other paths need SetWoundedManager to have run.
        /// </summary>
        public void ValidateUnitFromQueue(ItemLevelCount item)
        {
            int hashCode = Int2HashCode.GetHashCode(item.id, item.level);
            var mediator = _mediatorCollection.GetValue(hashCode);

            if (mediator != null)
            {
                if (mediator.IsHide)
                {
                    var st = AddUnitItem(item.id, item.level);
                    st.SetMaxUnitCount(item.count + _woundedManager.GetUnitCountByIdLevel(item.id, item.level));
                }

                mediator.OnUnitRemoveFromQueue(item);
            }
            else if (item.id != 0)
            {
                var st = AddUnitItem(item.id, item.level);
                st.SetMaxUnitCount(item.count + _woundedManager.GetUnitCountByIdLevel(item.id, item.level));
                st.OnUnitRemoveFromQueue(item);
            }
        }

        void HideItem(int hashCode)
        {
            if (_mediatorCollection.TryGetValue(hashCode, out var mediator))
            {
                mediator.CHANGE -= OnSliderChange;
                mediator.Clear();
                mediator.Hide();
            }
        }

        /// <summary>
        /// Order matters because LockItem and each row's Validate both switch the button shaders,
        /// and the last call wins. When locking, rows are validated first and then grayed. When
        /// unlocking, the lock is lifted first and then Validate sets the button looks from the
        /// counts.
        /// </summary>
        public void Validate(bool produce)
        {
            if (produce)
            {
                foreach (var item in _mediatorCollection.Values)
                {
                    item.SetTreatMaxCapacity(_maxTreatCapacity);
                    item.SetCurrentTreatCapacity(_currentTreatCapacity);
                    item.Validate();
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

                foreach (var item in _mediatorCollection.Values)
                {
                    item.SetTreatMaxCapacity(_maxTreatCapacity);
                    item.SetCurrentTreatCapacity(_currentTreatCapacity);
                    item.Validate();
                }
            }
        }

        /// <summary>
        /// Lowers the row maximum by the removed count and pulls the current count down to it.
        /// Example: maximum 5 and count 4, removing 3, gives maximum 2 and count 2. Removing 5
        /// gives maximum 0, so the row is cleared and hidden.
        /// </summary>
        public void RemoveUnit(ItemLevelCount removeUnit)
        {
            var key = Int2HashCode.GetHashCode(removeUnit.id, removeUnit.level);
            TreatPBMediator pbMediator;
            var myBool = _mediatorCollection.TryGetValue(key, out pbMediator);
            if (myBool)
            {
                var value = pbMediator.MaxUnitCount - removeUnit.count;
                pbMediator.SetMaxUnitCount(value);
                if (value < pbMediator.CurrentUnitCount)
                {
                    pbMediator.SetCurrentUnitCount(value);
                }
                if (pbMediator.MaxUnitCount <= 0)
                {
                    HideItem(key);
                }
            }
        }

        public void Visible(bool value)
        {
            _view.gameObject.SetActive(value);
        }

        void LockInterface(bool value)
        {
            foreach (var item in _mediatorCollection.Values)
            {
                item.LockItem(value);
            }
        }

        /// <summary>
        /// Zeroes every row's count without raising UNIT_CHANGE, since the row's
        /// SetCurrentUnitCount does not raise CHANGE.
        /// </summary>
        public void ClearPBPositions()
        {
            foreach (var item in _mediatorCollection.Values)
            {
                item.SetCurrentUnitCount(0);
            }
        }

        /// <summary>
        /// Hides every row and detaches its CHANGE handler. The rows stay in _mediatorCollection,
        /// and AddUnitItem shows them again.
        /// </summary>
        public void Clear()
        {
            foreach (var item in _mediatorCollection.Values)
            {
                item.CHANGE -= OnSliderChange;
                item.Clear();
                item.Hide();
            }
        }
    }
}
