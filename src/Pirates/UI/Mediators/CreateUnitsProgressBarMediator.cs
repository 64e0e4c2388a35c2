/*
 * Drives one unit-level row. The add and remove buttons (each raising COUNT and END), a slider and
 * a switch button change a selected count. That count is clamped to the room left in the queue and
 * reported through CHANGE, using one shared CreateUnitItemData. SetRecordData must follow Mediate,
 * since it writes the icon and name to the view. SetValidationData asks the validation manager
 * whether the unit can be produced under card requirements, then shows either the available skin
 * or the first failing requirement as text, which the switch button later sends through
 * CAUSE_CLICK.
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
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class CreateUnitsProgressBarMediator
    {
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ValidationManager _validationManager;
        [Inject]
        private BuildingRecordMap _buildingRecordMap;
        [Inject]
        private CardsRecordMap _cardRecord;

        private CreateUnitsProgressBarView _view;

        private int _maxCapacity;

        /// <summary>
        /// Housing space used across the queue; MaxAvailableUnitCount treats it as including this
        /// row's own _count.
        /// </summary>
        private int _mainHousingSpace;

        private UnitLevelRecord _unitLevelRecord;

        private UnitRecord _unitRecord;

        private int _level;

        private List<ValidationResult> _cardsValidation;

        private ValidationResult _currentCause;

        /// <summary>
        /// One instance per row, changed in place and passed on every CHANGE, so a listener that
        /// keeps the reference sees later counts.
        /// </summary>
        private CreateUnitItemData _currentItemLevelCount;

        private string _causeText;

        private bool _valid;

        private bool _validCard;

        private int _count;

        private bool _lock;

        private readonly OneListener<CreateUnitItemData> _onChange = new OneListener<CreateUnitItemData>();

        private readonly OneListener<ValidationResult> _onSwitchClick = new OneListener<ValidationResult>();

        public event Action<CreateUnitItemData> CHANGE
        {
            add {_onChange.Add(value);}
            remove {_onChange.Remove(value);}
        }

        public event Action<ValidationResult> CAUSE_CLICK
        {
            add { _onSwitchClick.Add(value); }
            remove { _onSwitchClick.Remove(value); }
        }

        public void Mediate(CreateUnitsProgressBarView target)
        {
            _view = target;
            _view.Initialize();
            _view.AddButton.COUNT += OnAddClick;
            _view.RemoveButton.COUNT += OnRemoveClick;
            _view.AddButton.END += OnAddClick;
            _view.RemoveButton.END += OnRemoveClick;
            _view.SwitchButton.onClick.AddListener(OnSwitchClick);
            _view.SLIDER_CHANGE += OnSliderChange;
        }

        public void SetRecordData(UnitRecord baseData, int level)
        {
            _level = level;
            _unitRecord = baseData;
            _unitLevelRecord = _unitRecord.GetLevelInfo(_level);
            // Housing space per item is fixed at 1 here, and the count starts at 0.
            _currentItemLevelCount = new CreateUnitItemData(_unitRecord.id, level, 0, 1);
            _view.SetIcon(_spriteManager.GetSprite(_unitLevelRecord.prefabInfo));
            _view.SetUnitName(_localizationManager.Get(_unitLevelRecord.name) + " " + level);
        }
        
        /// <summary>
        /// When the unit is invalid, only the first failing result sets the cause. If no result in
        /// the list is invalid, the skin is left as it was and _currentCause keeps its earlier
        /// value.
        /// </summary>
        public void SetValidationData()
        {
            _valid = ValidateUnit(out _cardsValidation);
            if (_valid)
            {
                _view.SetAvailableSkin();
                ValidateGrayscaleButton();
            }
            else
            {
                foreach (var validationResult in _cardsValidation)
                {
                    if (!validationResult.IsValid)
                    {
                        _currentCause = validationResult;
                        GenerateCauseText();
                        _view.SetUnvailableSkin(_causeText);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps the value to MaxAvailableUnitCount and writes the clamped value back into the
        /// slider; CHANGE fires only when the count actually changes. Example: capacity 20, main 15
        /// and _count 5 give a limit of 10, so sliding to 12 sets both the slider and the count to
        /// 10.
        /// </summary>
        private void OnSliderChange(int count)
        {
            var value = 0;
            if (count > MaxAvailableUnitCount)
            {
                value = MaxAvailableUnitCount;
                _view.SetSliderValue(value);
            }
            else
            {
                value = count;
            }

            if (_count != value)
            {
                _count = value;
                _currentItemLevelCount.count = _count;
                _onChange.Invoke(_currentItemLevelCount);
                ValidateGrayscaleButton();
            }
        }

        /// <summary>
        /// Capacity minus what the other rows use. With capacity 20, main 15 and _count 5, the
        /// other rows use 10, so this row can reach 10.
        /// </summary>
        private int MaxAvailableUnitCount
        {
            get { return _maxCapacity - (_mainHousingSpace - _count); }
        }

        /// <summary>
        /// Adds at most AvailableUnitCount, the free room in the whole queue. With capacity 20,
        /// main 18 and a click worth 5, only 2 are added. Does nothing while locked or when no room
        /// is left.
        /// </summary>
        private void OnAddClick(int count)
        {
            Common.Utilities.Logger.Log("COUNT: " + count);
            if (_lock || AvailableUnitCount <= 0)
                return;
            var ct = AvailableUnitCount >= count ? count : AvailableUnitCount;
            _count += ct;
            _currentItemLevelCount.count += ct;
            _view.SetSliderValue(_count);
            _onChange.Invoke(_currentItemLevelCount);
            ValidateGrayscaleButton();
        }

        /// <summary>
        /// Removes at most the current count, so _count never goes below zero; _count 3 with a
        /// click worth 5 removes 3.
        /// </summary>
        public void OnRemoveClick(int count)
        {
            if (_lock || _count <= 0)
                return;
            var ct = _count >= count ? count : _count;
            _count -= ct;
            _currentItemLevelCount.count -= ct;
            _view.SetSliderValue(_count);
            _onChange.Invoke(_currentItemLevelCount);
            ValidateGrayscaleButton();
        }

        /// <summary>
        /// Sends the requirement last chosen as the cause by SetValidationData.
        /// </summary>
        private void OnSwitchClick()
        {
            _onSwitchClick.Invoke(_currentCause);
        }

        /// <summary>
        /// Flags the view that the maximum changed before writing the new slider maxValue.
        /// </summary>
        public void SetMaxCapacity(int capacity)
        {
            _maxCapacity = capacity;
            _view.SliderChangeMaxValue = true;
            _view.CountSlider.maxValue = capacity;
        }

        public void SetMainHousingSpace(int mainHousingSpace)
        {
            _mainHousingSpace = mainHousingSpace;
        }

        /// <summary>
        /// Runs a Produce check for this unit id and level with a card-type requirement filter; the
        /// validation manager fills the out list that SetValidationData scans.
        /// </summary>
        private bool ValidateUnit(out List<ValidationResult> result)
        {
            return _validationManager.Validate(GameObjectType.Unit, GameActionType.Produce, _unitRecord.id, _level, false, new RequirementItemFilter(){type = RequirementType.Card}, out result);
        }

        /// <summary>
        /// A requirement type other than Building or Card leaves _causeText as it was.
        /// </summary>
        private void GenerateCauseText()
        {
            switch (_currentCause.RequirementItemRecord.type)
            {
                case RequirementType.Building:
                    GenerateCauseBuildingText();
                    break;
                case RequirementType.Card:
                    GenerateCauseCardText();
                    break;
            }
        }

        /// <summary>
        /// A current value of 0 gives the construct message. A positive value gives the upgrade
        /// message with the required level. A negative value leaves the text unchanged.
        /// </summary>
        private void GenerateCauseBuildingText()
        {
            var buildingRecord = _buildingRecordMap.GetBuildingRecord(_currentCause.RequirementItemRecord.id);
            if (_currentCause.CurrentItemRecord.value == 0)
            {
                _causeText = _localizationManager.Get(UIText.UpgradeErrorBuildingConstruct) + " " +
                    _localizationManager.Get(buildingRecord.name);
            }
            else if (_currentCause.CurrentItemRecord.value > 0)
            {
                _causeText = _localizationManager.Get(UIText.UpgradeErrorBuilding) + " " +
                    _localizationManager.Get(buildingRecord.name) + " " +
                        _localizationManager.Get(UIText.To_Lvl) + " " + _currentCause.RequirementItemRecord.value;
            }
        }

        private void GenerateCauseCardText()
        {
            var cardRecord = _cardRecord.GetItemById(_currentCause.RequirementItemRecord.id);
            _causeText = _localizationManager.Get("upgrade_error_research") + " " + _localizationManager.Get(cardRecord.name) + " " + _localizationManager.Get(UIText.To_Lvl) + " " + _currentCause.RequirementItemRecord.value;
        }

        /// <summary>
        /// Takes the count straight from the queue item; this method does not raise CHANGE itself.
        /// </summary>
        public void OnUnitRemoveFromQueue(ItemLevelCount item)
        {
            _currentItemLevelCount.count = item.count;
            _count = item.count;
            _view.SetSliderValue(_count);
        }

        /// <summary>
        /// Acts only when the state changes: it switches all three shaders and disables the slider
        /// while locked.
        /// </summary>
        public void LockItem(bool value)
        {
            if (_lock != value)
            {
                _lock = value;
                _view.SliderShaderSwitcher.Switch(value);
                _view.AddButtonShaderSwitcher.Switch(value);
                _view.RemoveButtonShaderSwitcher.Switch(value);
                _view.CountSlider.enabled = !value;
            }
        }

        /// <summary>
        /// Checked in order. First, at full capacity, or at this row's limit with a nonzero count,
        /// remove is set false and add true. Next, a full queue sets both true. Next, an empty row
        /// sets remove true and add false. Otherwise both are set false. Example: capacity 20, main
        /// 20 and _count 0 skip the first case and set both true.
        /// </summary>
        private void ValidateGrayscaleButton()
        {
            if (_count == _maxCapacity || ((_count != 0) && (_count == MaxAvailableUnitCount)))
            {
                _view.RemoveButtonShaderSwitcher.Switch(false);
                _view.AddButtonShaderSwitcher.Switch(true);
            }
            else if(_maxCapacity == _mainHousingSpace)
            {
                _view.RemoveButtonShaderSwitcher.Switch(true);
                _view.AddButtonShaderSwitcher.Switch(true);
            }
            else if(_count == 0)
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

        /// <summary>
        /// Free room in the whole queue, unlike MaxAvailableUnitCount. If main exceeds capacity it
        /// goes negative, and OnAddClick treats that as full.
        /// </summary>
        private int AvailableUnitCount
        {
            get { return _maxCapacity - _mainHousingSpace; }
        }

        public void SetCurrentUnitCount(int count)
        {
            _view.SetTroopsCount(count);
        }

        public void SetTrainUnitCount(int count)
        {
            _view.SetSliderValue(count);
        }

        public void Localize()
        {
            _view.SetUnitName(_localizationManager.Get(_unitLevelRecord.name) + " " + _level);
            _view.SetMyTroopsText(_localizationManager.Get("you_have"));
            _view.SetSwitchButtonText(_localizationManager.Get(UIText.Move));
        }

        /// <summary>
        /// Zeroes the slider and counts without raising CHANGE from here.
        /// </summary>
        public void Clear()
        {
            _view.SetSliderValue(0);
            _count = 0;
            _currentItemLevelCount.count = 0;
        }
    }
}
