/*
 * Drives one row of the resurrection list, where a slider and add and remove buttons pick how many
 * killed units of one id and level to revive. Mediate must run before Initialize, because
 * Initialize loads the revive crystal cost and the unit record and then writes icon and price into
 * the view. Every count change made in the row goes through ChangeCurrentValue. That method writes
 * the shared CreateUnitItemData, raises CHANGE, refreshes the count and total price, and regrays
 * the buttons. The owner pushes in limits that MaxAvailableUnitCount combines to cap the slider,
 * and it can set the count back without raising CHANGE.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Common.Data;
using Pirates.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class ResurrectPBMediator
    {
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private ValidationManager _validationManager;
        [Inject] private BuildingRecordMap _buildingRecordMap;
        [Inject] private CardsRecordMap _cardRecord;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private BuffManager _buffManager;
        
        private ResurrectPBView _view;

        /// <summary>
        /// Listeners get the same CreateUnitItemData instance on every change, with its count
        /// rewritten in place, so a listener that keeps the reference will see later counts.
        /// </summary>
        private readonly OneListener<CreateUnitItemData> _onChange = new OneListener<CreateUnitItemData>();

        public event Action<CreateUnitItemData> CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        /// <summary>
        /// Carries this row's unit id and level, and is raised only while the row is unlocked.
        /// </summary>
        private readonly OneListener<int, int> _onCrossRemoveClick = new OneListener<int, int>();

        public event Action<int, int> REMOVE_WOUNDED
        {
            add { _onCrossRemoveClick.Add(value); }
            remove { _onCrossRemoveClick.Remove(value); }
        }

        /// <summary>
        /// Upper bound for add clicks and the slider's maximum, set by SetMaxUnitCount.
        /// </summary>
        private int _maxUnitCount;
        private UnitLevelRecord _unitLevelRecord;
        private UnitRecord _unitRecord;

        private int _id;
        public int Id => _id;
        private int _level;
        public int Level => _level;
        /// <summary>
        /// Per-unit crystal cost after the revive cost buff, rounded to one decimal. If no crystal
        /// requirement is found, the previous value is kept, which is 0 on a new instance.
        /// </summary>
        private double _instantPrice;
        private List<ValidationResult> _cardsValidation;
        private ValidationResult _currentCause;
        private CreateUnitItemData _currentItemLevelCount;
        private string _causeText;
        private bool _valid;
        private bool _validCard;
        private int _count;
        /// <summary>
        /// While true, add, remove and cross clicks are ignored, and LockItem disables the slider.
        /// </summary>
        private bool _lock;
        private bool _isHide;

        public bool IsHide { get { return _isHide; } }


        public int MaxUnitCount => _maxUnitCount;
        public int CurrentUnitCount => _count;
        /// <summary>
        /// Total capacity and space already taken, both pushed in by the owner.
        /// MaxAvailableUnitCount subtracts the taken space other than this row's own count.
        /// </summary>
        private int _maxTreatCapacity;
        private int _currentTreatCapacity;

        public void Mediate(ResurrectPBView target)
        {
            _view = target;
            _view.Initialize();  
            _view.CountSlider.wholeNumbers = true;
            _view.CountSlider.interactable = true;
            // The COUNT and END events of each button both go to the same handler, which applies
            // the step it reports.
            _view.AddButton.COUNT += OnAddClick;
            _view.RemoveButton.COUNT += OnRemoveClick;
            _view.AddButton.END   += OnAddClick;
            _view.RemoveButton.END += OnRemoveClick;
            _view.SLIDER_CHANGE += OnSliderChange;

        }
        private void OnCrossRemoveClick()
        {
            if(_lock)
                return;
            _onCrossRemoveClick.Invoke(_id, _level);
        }

        public void Initialize(int id, int level)
        {
            _id = id;
            _level = level;
            // Takes the first item requirement whose id is the crystal resource. It is passed
            // through the revive cost buff and rounded to one decimal, so a buffed 2.37 is stored
            // as 2.4.
            var modifierValue = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Revive, _id, _level).GetFirst(x => x.id == (int)Pirates.Types.ResourceType.CRYSTAL && x.type == RequirementType.Item);
            if (modifierValue != null)
            {
                _instantPrice = modifierValue.value;
                _instantPrice = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Revive, BuffType.Cost).Calculate(_instantPrice);
                _instantPrice = System.Math.Round(_instantPrice, 1);
            }
                
            var unitRecord = _unitRecordMap.GetById(id);

            // SetRecordData writes to the view, so _view must already be set by Mediate.
            SetRecordData(unitRecord, level);
        }

        public bool HideRemoveButton { set { } }

        private void SetRecordData(UnitRecord baseData, int level)
        {
            _unitRecord = baseData;
            _unitLevelRecord = _unitRecord.GetLevelInfo(level);

            // When the unit has no record for this level, the method stops here and the icon,
            // price and shared item are not set.
            if(_unitLevelRecord == null)
                return;
            // The item starts at count 0 with housing space 1, so each selected unit takes one
            // slot in the owner's housing sum.
            _currentItemLevelCount = new CreateUnitItemData(_unitRecord.id, level, 0, 1);
            _view.SetIcon(_spriteManager.GetSprite(_unitLevelRecord.prefabInfo));
            _view.SetInstantPrice(_instantPrice);
            Clear();
        }

        private void OnSliderChange(int count)
        {
            int selectedUnitCountForValidation;
            // Clamps to the room left in the shared capacity and pushes the clamped value back
            // into the slider. With max 10, taken 8 and this row at 3, the room is 10-(8-3)=5, so
            // dragging to 7 snaps to 5.
            if (count > MaxAvailableUnitCount)
            {
                selectedUnitCountForValidation = MaxAvailableUnitCount;
                _view.SetSliderValue(selectedUnitCountForValidation);
            }
            else
            {
                selectedUnitCountForValidation = count;
            }

            // CHANGE is raised only when the count actually differs, so a repeated value does not
            // echo to the owner.
            if (_count != selectedUnitCountForValidation)
            {
                _count = selectedUnitCountForValidation;
                ChangeCurrentValue(_count);
            }
        }

        private void OnAddClick(int count)
        {
            if(_lock)
                return;
            
            if (_maxUnitCount - _count > 0)
            {
                // Adds at most the room left below _maxUnitCount. With max 6, count 4 and a step
                // of 5, only 2 are added.
                int value = _maxUnitCount - _count > count ? count : _maxUnitCount - _count;
                _count += value;
                
                _view.SetSliderValue( _count);
                ChangeCurrentValue(_count);
            }
        }

        public void OnRemoveClick(int count)
        {
            if(_lock)
                return;
            if(_count > 0)
            {
                // Subtracts the step but never goes below zero, so count 2 with a step of 5 gives
                // 0.
                int value = _count > count ? count : _count;
                _count -= value;
                

                _view.SetSliderValue( _count);
                ChangeCurrentValue(_count);
            }
        }
        


        private void ChangeCurrentValue(int newValue)
        {
            // The shared item gets the new count before CHANGE is raised, so listeners read the
            // updated value.
            _currentItemLevelCount.count = newValue;
            _onChange.Invoke(_currentItemLevelCount);
            _view.SetSelectUnitCount(newValue);
            ValidateGrayscaleButton();
            var price = _instantPrice * _count;
            // A positive total goes through MathHelper.Round and is floored at 1, so a small
            // nonzero price shows at least 1, while zero stays 0.
            _view.SetTotalInstantPrice(price > 0? Math.Max(Locations.PathSearchers.MathHelper.Round(price), 1) : 0);
        }

        /// <summary>
        /// Syncs the row to a count set elsewhere without raising CHANGE, so the owner is not
        /// notified of its own update.
        /// </summary>
        public void OnUnitRemoveFromQueue(ItemLevelCount item)
        {
            _currentItemLevelCount.count = item.count;
            _count = item.count;
            _view.SetSliderValue( _count);
            _view.SetSelectUnitCount(_count);
             var price = _instantPrice * _count;
            _view.SetTotalInstantPrice(price > 0? Math.Max(Locations.PathSearchers.MathHelper.Round(price), 1) : 0);
            ValidateGrayscaleButton();
        }
        
        /// <summary>
        /// Switch(value) grays the slider and both buttons together with the lock, and the slider
        /// stops taking input while locked.
        /// </summary>
        public void LockItem(bool value)
        {
            _lock = value;
            _view.SliderShaderSwitcher.Switch(value);
            _view.AddButtonShaderSwitcher.Switch(value);
            _view.RemoveButtonShaderSwitcher.Switch(value);
            _view.CountSlider.enabled = !value;
        }

        public void ValidateGrayscaleButton()
        {
            // Branch order matters: a full row wins first, which grays add and leaves remove
            // active. Next, when the shared capacity is fully taken (for example max 10, taken 10,
            // row at 0), both buttons are grayed. An empty row grays only remove, and any other
            // case leaves both active.
            if (_count == _maxTreatCapacity || (_count != 0 && _count == MaxAvailableUnitCount) || _count >= _maxUnitCount)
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
            // Only the slider maximum and the label change here; the current count is not clamped.
            _view.SetMaxSliderValue(capacity);
            _view.SetMaxCountValue(capacity);
        }

        public void SetCurrentUnitCount(int count)
        {
            _currentItemLevelCount.count = count;
            _count = count;
            _view.SetSliderValue(count);
            _view.SetSelectUnitCount(_count);
            var price = _instantPrice * _count;
            _view.SetTotalInstantPrice(price > 0? Math.Max(Locations.PathSearchers.MathHelper.Round(price), 1) : 0);
            // Regraying is skipped while locked, so the lock's gray state on the buttons is kept.
            if(!_lock)
                ValidateGrayscaleButton();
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
        /// Room this row can still use: total capacity minus the space taken by everything except
        /// this row's current count.
        /// </summary>
        private int MaxAvailableUnitCount => _maxTreatCapacity - (_currentTreatCapacity - _count);
        
        public void Validate()
        {
            ValidateGrayscaleButton();
        }

        #region Base methods

        public void Show()
        {
            _view.Show();
            _isHide = false;

            // Localizes on every Show, which needs _unitLevelRecord from Initialize.
            SetLocalize();
        }

        public void Hide()
        {
            _view.Hide();
            _isHide = true;
        }

        private void SetLocalize()
        {
            _view.SetUnitName(_localizationManager.Get(_unitLevelRecord.name));
            _view.SetMaxCountText(_localizationManager.Get("max"));
        }

        /// <summary>
        /// Resets the row to zero without raising CHANGE. It writes the shared item, which exists
        /// only once SetRecordData has found a level record.
        /// </summary>
        public void Clear()
        {
            _view.SetTotalInstantPrice(0);
            _view.SetSliderValue(0);
            _view.SetSelectUnitCount(0);
            _count = 0;
            _currentItemLevelCount.count = 0;
        }

        

        #endregion
    }
}
