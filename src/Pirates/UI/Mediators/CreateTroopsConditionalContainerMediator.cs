/*
 * Drives the production panel for one unit type and level in the player's own location. SetData
 * resolves the location's train logic and calls CheckUnit. CheckUnit rebuilds the view's
 * requirement list and picks one of three skins: training in progress, blocked by unmet card
 * requirements, or ready to create. OnUnitCountChange then rescales resource cost, crystal instant
 * price and build time by the selected count. View clicks leave through this class's own events,
 * and create and accelerate are refused while the base is under attack. Mediate must run before
 * SetData, and Dispose drops the event subscriptions CheckUnit makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Logics.Train;
using Managers;
using Pirates.Components;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.Utilities;
using Records.Initialization;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class CreateTroopsConditionalContainerMediator
    {
        #region Injects
        [Inject]
        private readonly LocationModel _locationModel;
        [Inject]
        private readonly ValidationManager _validationManager;
        [Inject]
        private readonly RequirementRecordMap _requirementRecordMap;
        [Inject]
        private readonly TimeFormat _timeFormat;
        [Inject]
        private readonly LocalizationManager _localizationManager;
        [Inject]
        private readonly ITimer _timer;
        [Inject]
        private readonly IWindowsManager _windowsManager;
        [Inject]
        private readonly ActionManager _actionManager;
        [Inject]
        private readonly TimeForActionsRecordMap _timeForActionRecordMap;
        [Inject]
        private readonly BuffManager _buffManager;
        [Inject]
        private readonly DesignationsRecordMap _designationsRecordMap;
        [Inject]
        private readonly ItemManager _itemManager;
        [Inject]
        private readonly PlayerProfile _playerProfile;
        [Inject]
        private readonly BuildingRecordMap _buildingRecordMap;
        [Inject]
        private readonly ISpriteManager _spriteManager;
        [Inject]
        private readonly ClanHelpManager _clanHelpManager;
        [Inject]
        private readonly CardManager _cardManager;
        [Inject]
        private readonly CardsRecordMap _cardRecord;
        [Inject]
        private readonly UILinkStorageManager _uiLinkStorageManager;
        [Inject]
        private readonly ActiveFightsManager _activeFightsManager;
        [Inject]
        private readonly INotificationManager _notificationManager;
        #endregion
        #region Private fields
        private readonly List<ValidationResult> _causesNeedToAdd = new List<ValidationResult>();
        /// <summary>
        /// Scratch list reused by CauseCheakTickHandler to collect shown causes that are no longer
        /// reported, so they can be removed after enumeration finishes.
        /// </summary>
        private readonly List<ValidationResult> _causesNeedToRemove = new List<ValidationResult>();
        /// <summary>
        /// Resource id to cost for the currently selected count, after the Cost buff.
        /// ResourceForCreate returns this same instance, so callers see later updates.
        /// </summary>
        private readonly Dictionary<int, int> _currentResourceValue = new Dictionary<int, int>();
        private CreateTroopsConditionalContainerView _view;
        private LocationBuilding _buildingWithMaxLevel;
        private LocationUnitTrainLogic _locationUnitTrainLogic;
        private LocationUpgradeLogic _locationUpgradeLogic;
        /// <summary>
        /// Points at the same object as _locationUnitTrainLogic, since both are assigned together
        /// in SetData. Progress display reads it through IRemainingTime.
        /// </summary>
        private IRemainingTime _upgradeComponent;
        private RequirementItemFilter _upgradeResourceItemFilter;
        private TimeForActionRecord _baseTimeForUpgardeRecord;
        private IEnumerable<RequirementItemRecord> _baseResourceRequirements;
        /// <summary>
        /// Crystal price for one unit after the instant Cost buff. CalculateCurrentInstantPrice
        /// multiplies it by the count.
        /// </summary>
        private int _baseInstantUpgradePrice;
        private int _currentInstantPrice;
        private float _currentCreateTime;
        private int _currentUnitCount;
        private int _maxTrainSize;
        private int _unitId;
        private int _unitLevel;
        #endregion
        #region Signals
        readonly OneListener _onCreateClick = new OneListener();
        /// <summary>
        /// Raised only after OnCreateClick has checked that the base is not under attack.
        /// </summary>
        public event Action CREATE_CLICK { add { _onCreateClick.Add(value); } remove { _onCreateClick.Remove(value); } }
        readonly OneListener _onInstantCreateClick = new OneListener();
        /// <summary>
        /// Forwarded straight from the view's instant-create click with no attack check.
        /// </summary>
        public event Action INSTANT_INSTANT_CREATE { add { _onInstantCreateClick.Add(value); } remove { _onInstantCreateClick.Remove(value); } }
        readonly OneListener _onCancelCreateClick = new OneListener();
        public event Action CANCEL_CREATE_CLICK { add { _onCancelCreateClick.Add(value); } remove { _onCancelCreateClick.Remove(value); } }
        readonly OneListener _onAccelerateClick = new OneListener();
        public event Action ACCELERATE_CLICK { add { _onAccelerateClick.Add(value); } remove { _onAccelerateClick.Remove(value); } }
        readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();
        /// <summary>
        /// Sends cause
        /// </summary>
        public event Action<ValidationResult> CAUSE_CLICK { add { _onCauseClick.Add(value); } remove { _onCauseClick.Remove(value); } }
        #endregion
        #region Constructors
        public CreateTroopsConditionalContainerMediator()
        {
            
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Must be called before SetData, which does nothing while no view is set.
        /// </summary>
        public void Mediate(CreateTroopsConditionalContainerView view)
        {
            _view = view;
            _view.Initialize(_localizationManager);
            _view.CREATE_CLICK += OnCreateClick;
            // Instant, cancel and cause clicks go straight to the listeners' Invoke. Only create
            // and accelerate pass through the guard methods below.
            _view.INSTANT_CREATE_CLICK += _onInstantCreateClick.Invoke;
            _view.CANCEL_CREATE_CLICK += _onCancelCreateClick.Invoke;
            _view.CAUSE_CLICK += _onCauseClick.Invoke;
            _view.ACCELERATE_CLICK += OnAccelerateClick;
            _view.UNIT_COUNT_CHANGE += OnUnitCountChange;
            // --------------------------------------------------
            //		UILinking
            // --------------------------------------------------
            _uiLinkStorageManager.Link(UILinkKey.CreateTroopsConditionalContainerView_UpgradeButton, _view.UpgradeButton);
            _uiLinkStorageManager.Link(UILinkKey.CreateTroopsConditionalContainerView_UnitCountContainerView, _view.UnitCountContainerView);
            _uiLinkStorageManager.Link(UILinkKey.CreateTroopsConditionalContainerView_BoostUpgradeButton, _view.BoostUpgradeButton);
        }

        /// <summary>
        /// Removes only the handlers added in Mediate. Subscriptions made by CheckUnit stay until
        /// Dispose runs. Clearing _view makes any later SetData call a no-op.
        /// </summary>
        public void Unmediate()
        {
            _view.CREATE_CLICK -= OnCreateClick;
            _view.INSTANT_CREATE_CLICK -= _onInstantCreateClick.Invoke;
            _view.CANCEL_CREATE_CLICK -= _onCancelCreateClick.Invoke;
            _view.CAUSE_CLICK -= _onCauseClick.Invoke;
            _view.ACCELERATE_CLICK -= OnAccelerateClick;
            _view.UNIT_COUNT_CHANGE -= OnUnitCountChange;
            _view = null;
        }

        public int InstantPrice
        {
            // Total crystals for the selected count. For example, a base price of 5 with 3 units
            // gives 15.
            get { return _currentInstantPrice ; }
        }

        /// <summary>
        /// Same dictionary instance as _currentResourceValue, so its contents change as the count
        /// changes.
        /// </summary>
        public Dictionary<int, int> ResourceForCreate
        {
            get { return _currentResourceValue; }
        }

        public int SelectUnitCount
        {
            get { return _currentUnitCount; }
        }

        /// <summary>
        /// Ignored unless a view is set and the current location belongs to the player.
        /// </summary>
        public void SetData(int id, int level, int count)
        {
            var location = _locationModel.Current;
            if (_view != null && location != null && location.IsSelf)
            {
                _unitId = id;
                _unitLevel = level;
                _upgradeComponent = _locationUnitTrainLogic = location.Logics.Get<LocationUnitTrainLogic>();
                _maxTrainSize = _locationUnitTrainLogic.MaxTrainSize;
                _view.SetMaxUnitCount(_maxTrainSize);
                // CheckUnit resets _currentUnitCount to 0, so OnUnitCountChange(count) always sees
                // a change for any nonzero count and recomputes every price. With a count of 0 it
                // skips, and the costs stay cleared.
                CheckUnit();
                OnUnitCountChange(count);
                // Syncs the view's count selector after the prices are computed.
                _view.SetCurrentUnitCount(count);
            }
        }
        public void Localize()
        {
            _view.Localize();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Rebuilds the panel for _unitId and _unitLevel from scratch. It is called from SetData
        /// and again from CauseCheakTickHandler once card requirements are met.
        /// </summary>
        private void CheckUnit()
        {
            _view.ClearData();
            _currentResourceValue.Clear();
            _currentUnitCount = 0;

            // Drops the timer and card handlers before they may be added again below, so repeated
            // calls do not stack them.
            _timer.TICK -= OnTick;
            _cardManager.OnChange -= CauseCheakTickHandler;

            // Record for producing a single unit. Its time is scaled by the count in
            // CalculateCurrentCreateTime.
            _baseTimeForUpgardeRecord = _timeForActionRecordMap.GetTimeForAction(_unitId, _unitLevel, GameObjectType.Unit,
                GameActionType.Produce);
            _baseResourceRequirements = GetBuildingResourceRequirements();
            _baseInstantUpgradePrice = CalculateInstantValue();
            _upgradeResourceItemFilter = GetResourceItemFilter();

            List<ValidationResult> causes;
            // Validates resource requirements only. The return value is ignored; the causes list
            // is handed to the view whether or not the resources suffice.
            _validationManager.Validate(GameObjectType.Unit, GameActionType.Produce, _unitId, _unitLevel, false, _upgradeResourceItemFilter, out causes);
            _view.AddResources(causes);
            _itemManager.UserStorage.CHANGE_ITEM += OnResourceCountChange;

            // Applies the current attack state at once, so the buttons are correct before the
            // first CHANGED event arrives.
            OnActiveFightsmanagerChange();
            _activeFightsManager.CHANGED += OnActiveFightsmanagerChange;

            // Shows progress only when time remains and this unit and level is in the training
            // queue. Training some other unit falls through to the create or blocked branch.
            if(_locationUnitTrainLogic.RemainingTime > 0 && _locationUnitTrainLogic.Contains(_unitId, _unitLevel))
            {
                _view.SetCreateInProgressSkin();
                _view.SetCreateUnitCount(_locationUnitTrainLogic.TrainUnitCount);
                // Slider range is -TotalTime to 0, and UpgradeProgressTickHandler feeds
                // -RemainingTime. With a total of 100 and 40 left, the value is -40 and moves
                // toward 0 as time runs down.
                _view.SetUpgradeProgressValues(-_upgradeComponent.TotalTime, 0);
                _view.SetUpgradeProgressText(_timeFormat.BuildTimeForMessage((int) _upgradeComponent.RemainingTime));
                _timer.TICK += OnTick;
            }
            else
            {
                var result = new List<ValidationResult>();
                //Проверка требований для постройки
                if (!ValidateUnit(_unitId, _unitLevel, out result))
                {
                   
                    _view.SetCantUpgradeSkin();
                    foreach (var cause in result)
                    {
                        // For each failed card requirement, the card record is looked up by the
                        // requirement id. Its icon is the prefab name plus "_small", and the text
                        // joins localized phrases ending with the required level value.
                        if (!cause.IsValid)
                        {
                            var c = _cardRecord.GetItemById(cause.RequirementItemRecord.id);
                            var icon = _spriteManager.GetSprite(c.prefab + "_small");
                            var description = _localizationManager.Get("upgrade_error_research") + " " +
                                              _localizationManager.Get(c.name) + " " +
                                              _localizationManager.Get(UIText.To_Lvl) + " " + cause.RequirementItemRecord.value;
                            _view.AddCause(icon, description, _localizationManager.Get(UIText.Move), cause);
                        }
                    }
                    // Card changes re-run the check. CauseCheakTickHandler unsubscribes once the
                    // requirements are met.
                    _cardManager.OnChange += CauseCheakTickHandler;
                }
                else
                {
                    _view.SetCreateSkin();
                    // Shows the single-unit price and time. SetData's following OnUnitCountChange
                    // overwrites both with values scaled by the count.
                    _view.SetPriceForInstantUpgrade(_baseInstantUpgradePrice);
                    _view.SetUpgradeTime(_timeFormat.BuildFormat(_baseTimeForUpgardeRecord.time));
                }
            }
        }

        /// <summary>
        /// True when stored quantity of item id is at least count. For example, 120 held against a
        /// cost of 100 passes.
        /// </summary>
        private bool ValidResource(int id, int count)
        {
            return _itemManager.UserStorage.GetItemValue(id) >= count;
        }

        /// <summary>
        /// Validates with a card-only filter. It returns true when no card results come back at
        /// all, whatever Validate returned; otherwise it returns Validate's verdict.
        /// </summary>
        private bool ValidateUnit(int id, int level, out List<ValidationResult> result)
        {
            var isValid = _validationManager.Validate(GameObjectType.Unit, GameActionType.Produce,
                id, level, false, new RequirementItemFilter { type = RequirementType.Card }, out result);
            
            if (result.Count == 0)
                return true;

            return isValid;
        }

        private void OnUnitCountChange(int count)
        {
            // Recomputes only on a real change. The three calculations must finish before
            // UpdateResourceValues and the view setters read their results.
            if (_currentUnitCount != count)
            {
                _currentUnitCount = count;
                CalculateCurrentPrice();
                CalculateCurrentInstantPrice();
                CalculateCurrentCreateTime();
                UpdateResourceValues();

                _view.SetPriceForInstantUpgrade(_currentInstantPrice);
                _view.SetUpgradeTime(_timeFormat.BuildFormat(_currentCreateTime));
            }
        }

        private void CalculateCurrentInstantPrice()
        {
            _currentInstantPrice = _baseInstantUpgradePrice*_currentUnitCount;
        }

        /// <summary>
        /// For each resource requirement, the base value is multiplied by the count and then passed
        /// through the Cost buff. For example, 50 per unit with 4 units gives 200 before the buff.
        /// Existing ids are overwritten, so the keys stay the set of requirement ids.
        /// </summary>
        private void CalculateCurrentPrice()
        {
            var costBuff = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, _unitId, _unitLevel, BuffType.Cost, false);
            foreach (var r in _baseResourceRequirements)
            {
                var baseValue = r.value * _currentUnitCount;
                var value = costBuff.CalculateToInt(baseValue);
                if (!_currentResourceValue.ContainsKey(r.id))
                {
                    _currentResourceValue.Add(r.id, value);
                }
                else
                {
                    _currentResourceValue[r.id] = value;
                }
            }
        }

        /// <summary>
        /// Base time times count, then the Speed buff via CalculateTime, then the Time buff via
        /// Calculate, in that order. For example, 30 seconds per unit with 10 units gives 300
        /// before either buff.
        /// </summary>
        private void CalculateCurrentCreateTime()
        {
            _currentCreateTime = _baseTimeForUpgardeRecord.time * _currentUnitCount;
            var speedBuff = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, _unitId, _unitLevel, BuffType.Speed, false);
            _currentCreateTime = speedBuff.CalculateTime(_currentCreateTime);
            var timeBuff = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, _unitId, _unitLevel, BuffType.Time, false);
            _currentCreateTime = timeBuff.Calculate(_currentCreateTime);
        }

        /// <summary>
        /// Pushes every cost to the view with a flag that is true when storage covers it.
        /// </summary>
        private void UpdateResourceValues()
        {
            foreach (var kvp in _currentResourceValue)
            {
                _view.UpdateResourceValue(kvp.Key, kvp.Value, ValidResource(kvp.Key, kvp.Value));
            }
        }

        /// <summary>
        /// Updates only while the view is in the in-progress state. Other states ignore the tick.
        /// </summary>
        private void OnTick()
        {
            if (_view.CurrentState == InfoUpgardeState.UPGRADE_IN_PROGRESS){
                UpgradeProgressTickHandler();
            }
        }

        private void UpgradeProgressTickHandler()
        {
            // At zero or less remaining time nothing is updated here.
            if (_upgradeComponent.RemainingTime > 0)
            {
                _view.UpdateUpgradeSlider(-_upgradeComponent.RemainingTime);
                _view.SetUpgradeProgressText(_timeFormat.BuildFormat(_upgradeComponent.RemainingTime));
                _view.CompleteUpgradeState(false);
            }
        }

        /// <summary>
        /// Runs on card changes while card requirements are unmet. While still invalid, it only
        /// removes causes that are no longer reported and never adds new ones. Once valid, it
        /// rebuilds the whole panel.
        /// </summary>
        private void CauseCheakTickHandler()
        {
            _causesNeedToAdd.Clear();
            _causesNeedToRemove.Clear();
            List<ValidationResult> result;
            if(!ValidateUnit(_unitId, _unitLevel, out result))
            {
                //Проверка лишних причин:
                foreach (var viewCause in _view.CausesCollection.Keys)
                {
                    var item = viewCause.RequirementItemRecord;
                    // A shown cause counts as still current when any result has the same
                    // requirement id and type.
                    if (!result.Any(x => x.RequirementItemRecord.id == item.id && x.RequirementItemRecord.type == item.type))
                    {
                        _causesNeedToRemove.Add(viewCause);
                    }
                }

                //Удаляем неактуальные причины
                foreach (var needToRemove in _causesNeedToRemove)
                {
                    _view.RemoveCause(needToRemove);
                }
            }
            else
            {
                // Unsubscribed first, because the rebuilt panel no longer needs card checks.
                _cardManager.OnChange -= CauseCheakTickHandler;
                // Saved because CheckUnit resets _currentUnitCount to 0. Restoring it recomputes
                // the prices for the count the player had chosen.
                var count = _currentUnitCount;
                CheckUnit();
                OnUnitCountChange(count);
                _view.SetCurrentUnitCount(count);
            }
        }

        /// <summary>
        /// Reacts only to food changes, and only when food is among the current costs. Other
        /// resources' affordability flags are not refreshed here.
        /// </summary>
        private void OnResourceCountChange(int id, int count)
        {
            if(id == (int)ResourceType.FOOD && _currentResourceValue.ContainsKey((int)ResourceType.FOOD))
            {
                var resourceValue = _currentResourceValue.GetValue((int)ResourceType.FOOD);
                _view.UpdateResourceValidation((int)ResourceType.FOOD, ValidResource((int)ResourceType.FOOD, resourceValue));
            }
        }

        private RequirementItemFilter GetResourceItemFilter()
        {
            // Also stores the new filter in the field, and CheckUnit assigns the returned value to
            // the same field again.
            return _upgradeResourceItemFilter = new RequirementItemFilter { type = RequirementType.Resource };
        }
        #endregion
        #region Data caculation methods
        /// <summary>
        /// Reads the instant-variant requirement record (last argument true) and takes the first
        /// Item requirement whose id is the crystal resource. A missing entry counts as 0. The
        /// instant Cost buff is then applied, looked up without unit id or level, unlike the other
        /// buff lookups.
        /// </summary>
        private int CalculateInstantValue()
        {
            var baseInstanceCostRecord = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Produce, _unitId, _unitLevel, true);
            var item = baseInstanceCostRecord.GetFirst(i=>i.type == RequirementType.Item && i.id ==(int)ResourceType.CRYSTAL);
            var baseValue = item != null? item.value: 0;
            var instantCostBuff = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, BuffType.Cost, true);
            return instantCostBuff.CalculatePrice(baseValue);
        }
        #endregion

        private void OnCreateClick()
        {
            // While the base is under attack, an error notification is shown and the click is not
            // forwarded.
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            _onCreateClick.Invoke();
        }

        private void OnAccelerateClick()
        {
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            _onAccelerateClick.Invoke();
        }

        /// <summary>
        /// Disables both the train and boost buttons whenever the base is under attack, and
        /// re-enables them when it is not.
        /// </summary>
        private void OnActiveFightsmanagerChange()
        {
            _view.SetTrainButtonActive(!_activeFightsManager.BaseUnderAttack);
            _view.SetBoostButtonActive(!_activeFightsManager.BaseUnderAttack);
        }

        private IEnumerable<RequirementItemRecord> GetBuildingResourceRequirements()
        {
            // Resource-type requirements for producing this unit and level. An empty list is
            // supplied as the fallback, so a unit with none yields an empty sequence and
            // CalculateCurrentPrice adds no entries.
            var upgradeResourceRequirements = _requirementRecordMap
                    .Get(GameObjectType.Unit, GameActionType.Produce, _unitId, _unitLevel)
                    .Get(RequirementType.Resource, new List<RequirementItemRecord>());

            return upgradeResourceRequirements;
        }
        /// <summary>
        /// Removes every subscription made by CheckUnit. CheckUnit may run several times, but these
        /// events keep one copy of a handler, so single removals are enough.
        /// </summary>
        public void Dispose()
        {
            _itemManager.UserStorage.CHANGE_ITEM -= OnResourceCountChange;
            _activeFightsManager.CHANGED -= OnActiveFightsmanagerChange;
            _timer.TICK -= OnTick;
            _cardManager.OnChange -= CauseCheakTickHandler;
        }
    }
}
