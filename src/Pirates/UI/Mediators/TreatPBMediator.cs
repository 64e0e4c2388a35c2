/*
 * Drives one treatment row: a slider, add and remove buttons and a cross button for one unit id
 * and level. Slider moves, button presses and outside calls all change _count, keep the slider and
 * label in step and then recolor the buttons. Only slider moves and add or remove presses raise
 * CHANGE, which carries _currentItemLevelCount with the new count. Limits come from _maxUnitCount,
 * the units this row may pick, and from the shared treatment capacity with the space already in
 * use. Mediate must run before Initialize, since Initialize sets the icon through the view.
 */
using System;
using System.Collections.Generic;
using Common.Data;

using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class TreatPBMediator
    {
        [Inject]
        ISpriteManager _spriteManager;

        [Inject]
        LocalizationManager _localizationManager;

        [Inject]
        ValidationManager _validationManager;

        [Inject]
        BuildingRecordMap _buildingRecordMap;

        [Inject]
        CardsRecordMap _cardRecord;

        [Inject]
        UnitRecordMap _unitRecordMap;

        TreatPBView _view;
        /// <summary>
        /// Row maximum set by SetMaxUnitCount; _count below holds the number picked.
        /// </summary>
        int _maxUnitCount;

        UnitLevelRecord _unitLevelRecord;
        UnitRecord _unitRecord;

        int _id;
        int _level;

        readonly OneListener<CreateUnitItemData> _onChange = new OneListener<CreateUnitItemData>();
        public event Action<CreateUnitItemData> CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        readonly OneListener<int, int> _onCrossRemoveClick = new OneListener<int, int>();
        public event Action<int, int> REMOVE_WOUNDED
        {
            add { _onCrossRemoveClick.Add(value); }
            remove { _onCrossRemoveClick.Remove(value); }
        }

        public int Id
        {
            get { return _id; }
        }

        public int Level
        {
            get { return _level; }
        }

        public bool IsHide
        {
            get { return _isHide; }
        }

        public int MaxUnitCount
        {
            get { return _maxUnitCount; }
        }

        public int CurrentUnitCount
        {
            get { return _count; }
        }

        List<ValidationResult> _cardsValidation;
        ValidationResult _currentCause;
        /// <summary>
        /// Data sent with every CHANGE; its count field is kept equal to _count.
        /// </summary>
        CreateUnitItemData _currentItemLevelCount;
        string _causeText;

        bool _valid;
        bool _validCard;
        int _count;

        // flag show that UI is locked for user input
        bool _lock = false;

        bool _isHide = false;

        /// <summary>
        /// Shared treatment capacity and the space in use, which already includes this row's
        /// _count, as MaxAvailableUnitCount relies on.
        /// </summary>
        int _maxTreatCapacity;
        int _currentTreatCapacity;

        /// <summary>
        /// COUNT and END of each button go to the same click handler, which applies whatever count
        /// it receives.
        /// </summary>
        public void Mediate(TreatPBView target)
        {
            _view = target;
            _view.Initialize();

            _view.CountSlider.wholeNumbers = true;
            _view.CountSlider.interactable = true;

            _view.AddButton.COUNT += OnAddClick;
            _view.RemoveButton.COUNT += OnRemoveClick;

            _view.AddButton.END += OnAddClick;
            _view.RemoveButton.END += OnRemoveClick;
            _view.CrossRemoveButton.onClick.AddListener(OnCrossRemoveClick);
            _view.SLIDER_CHANGE += OnSliderChange;
        }

        /// <summary>
        /// Ignored while locked; otherwise passes this row's id and level to REMOVE_WOUNDED.
        /// </summary>
        void OnCrossRemoveClick()
        {
            if (!_lock)
            {
                _onCrossRemoveClick.Invoke(_id, _level);
            }
        }

        public void Initialize(int id, int level)
        {
            _id = id;
            _level = level;
            _unitRecord = _unitRecordMap.GetById(id);

            SetRecordData(_unitRecord, level);
        }

        public bool HideRemoveButton
        {
            set
            {
                _view.CrossRemoveButton.gameObject.SetActive(!value);

            }
        }

        /// <summary>
        /// If the record has no info for this level, the method returns before the data, the icon
        /// and the count are set.
        /// </summary>
        void SetRecordData(UnitRecord baseData, int level)
        {
            _unitRecord = baseData;
            _unitLevelRecord = _unitRecord.GetLevelInfo(level);
            if (_unitLevelRecord == null)
            {
                return;
            }
            _currentItemLevelCount = new CreateUnitItemData(_unitRecord.id, level, 0, 1);

            _view.SetIcon(_spriteManager.GetSprite(_unitLevelRecord.prefabInfo));

            Clear();
        }

        /// <summary>
        /// Caps the slider value at MaxAvailableUnitCount and writes the cap back to the slider.
        /// Example: capacity 20 and 12 in use, 4 of them in this row, gives a cap of 12, so a
        /// slider value of 15 becomes 12. CHANGE fires only when the value differs from _count, so
        /// repeating the same value raises nothing.
        /// </summary>
        void OnSliderChange(int count)
        {
            var availableCount = 0;

            if (count > MaxAvailableUnitCount)
            {
                availableCount = MaxAvailableUnitCount;
                _view.SetSliderValue(availableCount);
            }
            else
            {
                availableCount = count;
            }

            if (_count != availableCount)
            {
                _count = availableCount;

                _currentItemLevelCount.count = _count;
                _onChange.Invoke(_currentItemLevelCount);

                _view.SetSelectUnitCount(_count);

                ValidateGrayscaleButton();
            }
        }

        /// <summary>
        /// Adds at most AvailableCount. Example: capacity 20 with 12 in use, a row maximum of 10
        /// and 4 picked gives min(8, 6) = 6, so a request for 10 adds 6.
        /// </summary>
        void OnAddClick(int count)
        {
            if (!_lock && AvailableCount > 0)
            {
                var avCount = AvailableCount > count ? count : AvailableCount;
                _count += avCount;

                SetNewValue(_count);
            }
        }

        /// <summary>
        /// Removes at most _count, so the count never goes below zero.
        /// </summary>
        public void OnRemoveClick(int count)
        {
            if (!_lock && _count > 0)
            {
                var avCount = _count > count ? count : _count;
                _count -= avCount;

                SetNewValue(_count);
            }
        }

        /// <summary>
        /// _count is already updated when the slider is set. If the slider reports the value back,
        /// OnSliderChange sees no change and CHANGE is not raised twice.
        /// </summary>
        void SetNewValue(int newValue)
        {
            _currentItemLevelCount.count = newValue;

            _view.SetSliderValue(newValue);
            _onChange.Invoke(_currentItemLevelCount);

            _view.SetSelectUnitCount(newValue);

            ValidateGrayscaleButton();
        }

        /// <summary>
        /// Sets the count from the queue without raising CHANGE, and recolors the buttons even
        /// while locked.
        /// </summary>
        public void OnUnitRemoveFromQueue(ItemLevelCount item)
        {
            _currentItemLevelCount.count = item.count;
            _count = item.count;

            _view.SetSliderValue(_count);
            _view.SetSelectUnitCount(_count);

            ValidateGrayscaleButton();
        }

        /// <summary>
        /// Locking grays the slider and both buttons, disables the slider and hides the cross
        /// button. Unlocking reverses all of these.
        /// </summary>
        public void LockItem(bool value)
        {
            _lock = value;

            _view.SliderShaderSwitcher.Switch(value);
            _view.AddButtonShaderSwitcher.Switch(value);
            _view.RemoveButtonShaderSwitcher.Switch(value);

            _view.CountSlider.enabled = !value;

            _view.CrossRemoveButton.gameObject.SetActive(!value);
        }

        /// <summary>
        /// &amp;&amp; binds before ||, so the first case is a count at the capacity, a nonzero
        /// count at the row cap, or a count at the row maximum; there add is grayed and remove
        /// active. When the capacity is full, MaxAvailableUnitCount equals _count, so the first
        /// case catches any nonzero count and the second case, both grayed, only covers an empty
        /// row. Otherwise an empty row grays remove, and any other row keeps both buttons active.
        /// </summary>
        public void ValidateGrayscaleButton()
        {

            if (_count == _maxTreatCapacity ||
                _count != 0 && _count == MaxAvailableUnitCount || _count >= _maxUnitCount)
            {
                _view.RemoveButtonShaderSwitcher.Switch(false);
                _view.AddButtonShaderSwitcher.Switch(true);
            }
            else if (_maxTreatCapacity == _currentTreatCapacity)
            {
                _view.RemoveButtonShaderSwitcher.Switch(true);
                _view.AddButtonShaderSwitcher.Switch(true);
            }
            else if (_count == 0)
            {
                _view.RemoveButtonShaderSwitcher.Switch(true);
                _view.AddButtonShaderSwitcher.Switch(false);
            }
            else
            {
                _view.RemoveButtonShaderSwitcher.Switch(false);
                _view.AddButtonShaderSwitcher.Switch(false);
            }
        }

        public void SetMaxUnitCount(int capacity)
        {
            _maxUnitCount = capacity;

            _view.SetMaxSliderValue(capacity);
            _view.SetMaxCountValue(capacity);
        }

        /// <summary>
        /// Skips the recolor while locked so the grayed look set by LockItem stays. CHANGE is not
        /// raised.
        /// </summary>
        public void SetCurrentUnitCount(int count)
        {
            _currentItemLevelCount.count = count;
            _count = count;

            _view.SetSliderValue(count);
            _view.SetSelectUnitCount(_count);

            if (!_lock)
            {
                ValidateGrayscaleButton();
            }
        }
        public void SetTreatMaxCapacity(int capacity)
        {
            _maxTreatCapacity = capacity;
        }

        public void SetCurrentTreatCapacity(int mainHousingSpace)
        {
            _currentTreatCapacity = mainHousingSpace;
        }

        /// <summary>
        /// Room this row may fill: the capacity minus the space used by other rows, since
        /// _currentTreatCapacity counts this row's _count too.
        /// </summary>
        int MaxAvailableUnitCount
        {
            get
            {
                return _maxTreatCapacity - (_currentTreatCapacity - _count);
            }
        }

        /// <summary>
        /// How many more units can be added: the lesser of free capacity and what is left of the
        /// row maximum.
        /// </summary>
        int AvailableCount
        {
            get
            {
                return Math.Min(_maxTreatCapacity - _currentTreatCapacity, _maxUnitCount - _count);
            }
        }

        public void Validate()
        {
            ValidateGrayscaleButton();
        }

        /// <summary>
        /// Reapplies the unit name and caption text each time the row is shown.
        /// </summary>
        public void Show()
        {
            _view.Show();
            _isHide = false;
            SetLocalize();
        }

        public void Hide()
        {
            _view.Hide();
            _isHide = true;
        }

        void SetLocalize()
        {
            _view.SetUnitName(_localizationManager.Get(_unitLevelRecord.name));
            _view.SetMaxCountText(_localizationManager.Get("max"));
        }

        /// <summary>
        /// Zeroes the count and slider without raising CHANGE.
        /// </summary>
        public void Clear()
        {
            _view.SetSliderValue(0);
            _view.SetSelectUnitCount(0);
            _count = 0;
            _currentItemLevelCount.count = 0;
        }
    }
}
