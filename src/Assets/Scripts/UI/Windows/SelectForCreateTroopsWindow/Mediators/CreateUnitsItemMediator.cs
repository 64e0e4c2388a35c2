/*
 * Drives one tile in the unit-creation list, which is either a single unit level or a locked
 * "coming soon" placeholder. After injection the owner calls Mediate, then either the
 * parameterless SetBaseData for the placeholder or SetBaseData with a record and level, then
 * SetValidationData. The record-based SetBaseData must come first because validation, unit counts
 * and click forwarding all read the stored record and level. Clicks on the view are passed on
 * through UNIT_CLICK as the unit id and level. While a unit of this level is training,
 * SetTrainingMode stores a remaining-time source, and each Tick redraws the countdown and progress
 * bar from it.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Views;
using Pirates.Utilities;
using System;
using System.Collections.Generic;
using Locations.Components;
using Locations.Logics;
using Utilities;

namespace Assets.Scripts.UI.Windows.SelectForCreateTroopsWindow.Mediators
{
    public class CreateUnitsItemMediator
    {
        #region Injections
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ValidationManager _validationManager;
        [Inject]
        private TimeFormat _timeFormat;
        #endregion

        #region Private parameters
        private UnitRecord _unitRecord;
        private UnitLevelRecord _unitLevelRecord;
        private int _level;
        private CreateUnitsItemView _view;
        private bool _valid;
        private List<ValidationResult> _cardsValidation;
        private int _currentUnitCount;
        private IRemainingTime _remainingTimeComponent;
        /// <summary>
        /// Holds the UNIT_CLICK subscribers; the event's add and remove go through it, and
        /// OnUnitClick invokes it with the stored id and level.
        /// </summary>
        private readonly OneListener<int, int> _onUnitClick = new OneListener<int, int>();
        #endregion

        public event Action<int, int> UNIT_CLICK
        {
            add { _onUnitClick.Add(value); }
            remove { _onUnitClick.Remove(value); }
        }

        public void Mediate(CreateUnitsItemView view)
        {
            _view = view;
            _view.Initialize();
        }

        public void Unmediate()
        {
            // Detaches the click handler that the record-based SetBaseData attached, before the
            // view reference is dropped.
            _view.UNIT_CLICK -= OnUnitClick;
            _view = null;
        }

        #region UI
        public void SetBaseData()
        {
            _view.ComingSoonMode(_spriteManager.GetSprite("back_sq_lock"));
        }

        public void SetBaseData(UnitRecord data, int level)
        {
            _unitRecord = data;
            _unitLevelRecord = _unitRecord.GetLevelInfo(level);
            _level = level;
            _view.SetUnitIcon(_spriteManager.GetSprite(_unitLevelRecord.prefabInfo));
            // The click handler is attached here rather than in Mediate, so only tiles bound to a
            // unit record forward clicks.
            _view.UNIT_CLICK += OnUnitClick;
        }
    
        public void SetValidationData()
        {
            // Only card requirements are checked, and the manager's results are kept in
            // _cardsValidation.
            _valid = ValidateUnit(out _cardsValidation);

            if (_valid)
            {
                _view.NormalMode();
                // ObjectId is set only for valid tiles, and CreateUnitsGroupItemView.GetItemById
                // matches tiles on this value.
                _view.ObjectId = _unitRecord.id;
            }
            else
            {
                _view.LockMode();
            }
        }

        public void SetTrainingMode(IRemainingTime remainingTimeComponent)
        {
            _remainingTimeComponent = remainingTimeComponent;
            _view.CreateInProgressMode();
        }

        public void ValidateUnitCount(LocationTotalAliveUnits unitmanager)
        {
            var id = unitmanager.GetUnitCountByIdAndLevel (_unitRecord.id, _level);
            _view.SetCurrentUnitCount (id);
        }

        public void Tick()
        {
            if(_remainingTimeComponent != null)
            {
                _view.SetRemainingTimeText(_timeFormat.BuildFormat(_remainingTimeComponent.RemainingTime, false, true, true, true, true));
                // Fraction of training done, from 0 to 1: with 30 remaining out of 120 total, (100
                // - 25) / 100 gives 0.75.
                _view.SetPBImageValue((100f - 100f * _remainingTimeComponent.RemainingTime / _remainingTimeComponent.TotalTime)/100f);
            }
        }

        private void OnUnitClick()
        {
            _onUnitClick.Invoke(_unitRecord.id, _level);
        }

        public void SetUnitCount(int count)
        {
            _view.SetCurrentUnitCount(count);
            _currentUnitCount = count;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Asks the validation manager whether this unit can be produced at the stored level, with
        /// requirements filtered to cards; the returned boolean is the overall verdict.
        /// </summary>
        private bool ValidateUnit(out List<ValidationResult> result)
        {
            bool valid = _validationManager.Validate(GameObjectType.Unit,
                                                    GameActionType.Produce, 
                                                    _unitRecord.id,
                                                    _level,
                                                    false,
                                                    new RequirementItemFilter { type = RequirementType.Card}, 
                                                    out result);
            return valid;
        }
        #endregion

        public void Localize()
        {
            _view.SetComingSoonText(_localizationManager.Get(UIText.ComingSoon));
        }
    }
}
