/*
 * Drives an upgrade panel for either one building or a group of buildings, turning game state into
 * view calls and view clicks into queued actions. Mediate attaches a view, and SetData then picks
 * the group path (CheckBuildings) when the array is non-empty, otherwise the single path
 * (CheckBuilding). Both paths fill the view with costs, blocking building requirements,
 * running-process progress or a max-level state. Both paths also share the cached crystal price in
 * _instantUpgradePrice (-1 means not computed) and the _currentBuildings array, which
 * CheckBuildings may narrow. Timer, upgrade-logic, storage and fight subscriptions made during
 * checks are removed by Dispose, not by Unmediate.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using Utilities;
using ActionManager = Managers.ActionManager;
using Records.Initialization;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// The constructor sets nothing; every [Inject] field must be filled from outside before
    /// Mediate or SetData runs, since all of the logic below reads them.
    /// </summary>
    public class InfoUpgradeConditionalContainerMediator
    {
        [Inject]
        private ValidationManager _validationManager;

        [Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ITimer _timer;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private TimeForActionsRecordMap _timeForActionRecordMap;

        [Inject]
        private BuffManager _buffManager;

        [Inject]
        private DesignationsRecordMap _designationsRecordMap;

        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private BuildingRecordMap _buildingRecordMap;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private ClanHelpManager _clanHelpManager;

        [Inject]
        private ActiveFightsManager _activeFightsManager;

        [Inject]
        private INotificationManager _notificationManager;

        /// <summary>
        /// Null until Mediate and again after Unmediate; SetData does nothing while it is null, and
        /// the tick, click and localize handlers dereference it.
        /// </summary>
        private InfoUpgradeConditionalContainerView _view;

        /// <summary>
        /// Always taken from SetData; the single path and the click, cancel and finish handlers use
        /// its ObjectId, Level and BuildingId.
        /// </summary>
        private LocationBuilding _currentBuilding;
        /// <summary>
        /// A non-empty array selects group mode everywhere: in SetData, GetInstantUpgardePrice,
        /// both upgrade click handlers and CauseCheakTickHandler. CheckBuildings can replace it
        /// with the lower-level subset, so later price and click logic sees only that subset.
        /// </summary>
        private LocationBuilding[] _currentBuildings;

        /// <summary>
        /// The highest-level member of the group, whose building requirements stand for the whole
        /// group; CauseCheakTickHandler re-validates it in group mode.
        /// </summary>
        private LocationBuilding _buildingWithMaxLevel;

        private UpgradeComponent _upgradeComponent;
        private ChangeBuildingTypeComponent _changeTypeComponent;

        private LocationUpgradeLogic _upgradeLogic;
        private LocationChangeBuildingTypeLogic _changeTypeLogic;

        /// <summary>
        /// Resource-only validation results for the single building's next level, refreshed by
        /// OnResourceCountChange whenever storage changes.
        /// </summary>
        private List<ValidationResult> _resourceForCreate;

        /// <summary>
        /// Per-resource-id totals for the group's next levels, built by CalculatePriceForBuildings
        /// and later checked by OnUpgradeClick; single mode never fills it.
        /// </summary>
        private Dictionary<int, int> _resourcesForInstantCrete = new Dictionary<int, int>();

        private TimeForActionRecord _timeForUpgardeRecord;

        /// <summary>
        /// Crystal price cache: -1 marks it stale, and both CheckBuilding and CheckBuildings reset
        /// it before anything reads the price.
        /// </summary>
        private int _instantUpgradePrice;

        private List<ValidationResult> _causesNeedToAdd = new List<ValidationResult>();
        private List<ValidationResult> _causesNeedToRemove = new List<ValidationResult>();
        /// <summary>
        /// Backing listeners for the three public events; the add and remove accessors below
        /// forward straight to them.
        /// </summary>
        private readonly OneListener<int> _onBuildingUpgradeAccelerated = new OneListener<int>();
        private readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();
        private readonly OneListener _onNeedCloseWindow = new OneListener();

        public InfoUpgradeConditionalContainerMediator()
        {
        }

        /// <summary>
        /// Raised by OnBoostUpgradeClick with the building's Id (not its ObjectId).
        /// </summary>
        public event System.Action<int> ACCELERATE_BUILDING_UPGRADE
        {
            add { this._onBuildingUpgradeAccelerated.Add(value); }
            remove { this._onBuildingUpgradeAccelerated.Remove(value); }
        }

        /// <summary>
        /// Fed directly by the view: Mediate subscribes _onCauseClick.Invoke, so a cause click
        /// reaches subscribers with the clicked ValidationResult unchanged.
        /// </summary>
        public event System.Action<ValidationResult> CAUSE_CLICK
        {
            add { this._onCauseClick.Add(value); }
            remove { this._onCauseClick.Remove(value); }
        }

        /// <summary>
        /// Raised only after a confirmed cancel on a level-0 building.
        /// </summary>
        public event System.Action NEED_CLOSE_WINDOW
        {
            add { this._onNeedCloseWindow.Add(value); }
            remove { this._onNeedCloseWindow.Remove(value); }
        }

        /// <summary>
        /// Wires view events to handlers. Unmediate can detach _onCauseClick.Invoke because two
        /// delegates made from the same instance and method compare equal.
        /// </summary>
        public void Mediate(InfoUpgradeConditionalContainerView view)
        {
            _view = view;
            _view.Initialize(_localizationManager);

            _view.CAUSE_CLICK += _onCauseClick.Invoke;

            _view.UPGRADE_CLICK += OnUpgradeClick;
            _view.INSTANT_UPGRADE_CLICK += OnInstantUpgradeClick;
            _view.CANCEL_UPGRADE_CLICK += OnCancelUpgradeClick;
            _view.BOOST_UPGRADE_CLICK += OnBoostUpgradeClick;
            _view.COMPLETE_UPGRADE_CLICK += OnCompleteUpgardeClick;
            _view.CLAN_HELP += OnClanHelpClick;
        }

        /// <summary>
        /// Detaches exactly the handlers Mediate added and drops the view. Timer, storage, fight
        /// and upgrade-logic subscriptions stay until Dispose.
        /// </summary>
        public void Unmediate()
        {
            _view.CAUSE_CLICK -= _onCauseClick.Invoke;

            _view.UPGRADE_CLICK -= OnUpgradeClick;
            _view.INSTANT_UPGRADE_CLICK -= OnInstantUpgradeClick;
            _view.CANCEL_UPGRADE_CLICK -= OnCancelUpgradeClick;
            _view.BOOST_UPGRADE_CLICK -= OnBoostUpgradeClick;
            _view.COMPLETE_UPGRADE_CLICK -= OnCompleteUpgardeClick;
            _view.CLAN_HELP -= OnClanHelpClick;
            _view = null;
        }

        /// <summary>
        /// Requires a mediated view; the building's components and logics are cached first, because
        /// both check paths and every handler read them.
        /// </summary>
        public void SetData(LocationBuilding currentBuilding, LocationBuilding[] currentBuildings)
        {
            if (_view != null)
            {
                _currentBuilding = currentBuilding;
                _currentBuildings = currentBuildings;
                // May be null; CheckBuilding tests it before treating an upgrade as running.
                _upgradeComponent = currentBuilding.GetComponent<UpgradeComponent>();
                _upgradeLogic = _currentBuilding.Location.Logics.Get<LocationUpgradeLogic>();
                _changeTypeLogic = _currentBuilding.Location.Logics.Get<LocationChangeBuildingTypeLogic>();
                // The change-type state is looked up through the location logic by ObjectId rather
                // than taken from the building itself.
                _changeTypeComponent = _changeTypeLogic.GetChangeTypeComponent(currentBuilding.ObjectId);

                // A non-empty group wins even when a single building is also passed.
                if (_currentBuildings != null && _currentBuildings.Length > 0)
                {
                    CheckBuildings();
                }
                else if (_currentBuilding != null)
                {
                    CheckBuilding();
                }
            }
        }

        public void Localize()
        {
            _view.Localize();
        }

        /// <summary>
        /// Picks one panel state in a fixed order: upgrade running, type change running, blocked by
        /// building requirements, then max level or ready to upgrade.
        /// </summary>
        private void CheckBuilding()
        {
            // Detaches first so that repeated calls, from SetData or from CauseCheakTickHandler,
            // do not stack timer or CHANGE handlers.
            _timer.TICK -= OnTick;
            _upgradeLogic.CHANGE -= CauseCheakTickHandler;

            // Fetches the base duration record for the next level, used only in the
            // ready-to-upgrade branch below.
            _timeForUpgardeRecord = _timeForActionRecordMap.GetTimeForAction(_currentBuilding.BuildingId,
                _currentBuilding.Level + 1, GameObjectType.Building, GameActionType.ChangeLevel);

            // Forces a fresh price for this building, so a value cached for an earlier building or
            // group is not reused.
            _instantUpgradePrice = -1;
            GetInstantUpgardePrice();

            if (_currentBuilding == null) return;
            _view.ClearData();

            // Only Resource-type requirements are validated here; building requirements are
            // handled separately by ValidateBuilding.
            _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeLevel, _currentBuilding.BuildingId,
              _currentBuilding.Level + 1, false, new RequirementItemFilter { type = RequirementType.Resource }, out _resourceForCreate);
            _view.AddResources(_resourceForCreate);

            // This is added again on each CheckBuilding call; the storage keeps one copy of a
            // handler, and Dispose removes it.
            _itemManager.UserStorage.CHANGE_ITEM += OnResourceCountChange;

            // Applies the current attack state once before subscribing, so the upgrade button is
            // right before the first CHANGED event.
            OnActiveFightsManagerChange();
            _activeFightsManager.CHANGED += OnActiveFightsManagerChange;

            // Counts as running only if the logic lists the object and time remains. A listed
            // upgrade with RemainingTime 0 falls through to the later branches.
            if (_upgradeLogic.Contains(_currentBuilding.ObjectId) && _upgradeComponent != null &&
                 _upgradeComponent.RemainingTime > 0f)
            {
                _view.SetUpgradeInProgressSkin();
                // The range is given as -TotalTime to 0, and the tick handler passes
                // -RemainingTime, so the value climbs toward 0. For example, TotalTime 600 and
                // RemainingTime 150 give -150.
                _view.SetUpgradeProgressValues(-_upgradeComponent.TotalTime, 0);
                _view.SetUpgradeProgressText(_timeFormat.BuildTimeForMessage((int)_upgradeComponent.RemainingTime));
                _view.CurrentBuildingLevel = _currentBuilding.Level;
                // Level 0 or below means first construction, so construction titles are used
                // instead of upgrade titles.
                if (_currentBuilding.Level <= 0)
                {
                    _view.SetTitleText(_localizationManager.Get("bldng_construction"), -1);
                    _view.SetProcessTitleText(_localizationManager.Get("bldng_construction_progress"));
                }
                else
                {
                    _view.SetTitleText(_localizationManager.Get("bldng_upgrade"), -1);
                    // Builds the title as the progress text, the localized building name, the "to
                    // level" text, then the target level; a level 3 building shows 4.
                    _view.SetProcessTitleText(_localizationManager.Get("bldng_upgrade_progress") + " " +
                                              _localizationManager.Get(_currentBuilding.BuildingInfo.name) + " " +
                                              _localizationManager.Get(UIText.To_Lvl) + " " + (_currentBuilding.Level + 1));
                }

                // Refreshes at once rather than waiting a tick. OnTick branches on
                // _view.CurrentState, so it only updates if that state is an in-progress one.
                OnTick();
                _timer.TICK += OnTick;
                // clanhelp can be request only upgrade building
                _view.ClanHelpState(_playerProfile.PlayerInfo.HasClan &&
                                    !_clanHelpManager.RequestedHelpBuilding(_currentBuilding.ObjectId));
            }
            else if (_changeTypeLogic.Contains(_currentBuilding.ObjectId) && _changeTypeComponent != null &&
                _changeTypeComponent.RemainingTime > 0)
            {
                // Same progress layout as the upgrade branch, but the title names the target type
                // from ToBuildigId, and clan help is always switched off.
                _view.SetChangeTypeInProgressSkin();
                _view.SetUpgradeProgressValues(-_changeTypeComponent.TotalTime, 0);
                _view.SetUpgradeProgressText(_timeFormat.BuildTimeForMessage((int)_changeTypeComponent.RemainingTime));

                _view.SetTitleText(_localizationManager.Get("bldng_ch_type"), -1);

                BuildingRecord toBuildingRecord = _buildingRecordMap.GetBuildingRecord(_changeTypeComponent.ToBuildigId);
                _view.SetProcessTitleText(_localizationManager.Get("bldng_ch_type_progress") + " " + _localizationManager.Get(toBuildingRecord.name));

                OnTick();
                _timer.TICK += OnTick;

                _view.ClanHelpState(false);
            }
            else
            {
                // This empty list is replaced, because ValidateBuilding assigns causes through its
                // out parameter.
                List<ValidationResult> causes = new List<ValidationResult>();
                // can't Upgrade and not just because of resources
                if (ValidateBuilding(_currentBuilding, out causes) == false)
                {
                    // Blocked state: each failed building requirement becomes a cause row, and the
                    // method returns before the upgrade skin is set.
                    _view.SetCantUpgradeSkin();
                    _view.SetTitleText(_localizationManager.Get(UIText.UpgardeToLvl),
                        _currentBuilding.Level + 1);

                    foreach (ValidationResult validationResult in causes)
                    {
                        if (validationResult.IsValid == false)
                        {
                            // The required building's record and required level supply the icon
                            // for the row.
                            BuildingRecord builingRecord =
                                _buildingRecordMap.GetBuildingRecord(validationResult.RequirementItemRecord.id);
                            BuildingLevelRecord buildingLevelRecord =
                                builingRecord.GetLevel(validationResult.RequirementItemRecord.value);
                            // "Build" is chosen when the required building has current value 0 and
                            // is not being upgraded; otherwise "Move". For example, value 0 with
                            // no upgrade running gives Build.
                            string textKey = validationResult.CurrentItemRecord.value == 0 &&
                                             !_upgradeLogic.ContainsBuildingId(validationResult.CurrentItemRecord.id) 
                                ? UIText.Build
                                : UIText.Move;
                            AsyncSprite sprite = _spriteManager.GetSprite(buildingLevelRecord.prefabIcon);

                            // add new
                            // if landscape
                            if (builingRecord.type == BuildingType.Landscape &&
                                validationResult.RequirementItemRecord.value == 0)
                            {
                                // A landscape requirement with required value 0 is shown as a
                                // removal task, with a fixed icon key and clean-up wording instead
                                // of a level target.
                                AsyncSprite deleteIcon = _spriteManager.GetSprite("button_context_icon_16");
                                _view.AddCause(deleteIcon,
                                  _localizationManager.Get(UIText.RemoveLandscapeNeeded),
                                  _localizationManager.Get(UIText.CleanUp),
                                  validationResult);
                            }
                            else
                            {
                                // Message order: needed text, building name, "to level" text,
                                // required level, such as a required level 3 appended last.
                                string message = _localizationManager.Get(UIText.BuildingNeeded) + " " +
                                                 _localizationManager.Get(builingRecord.name) + " " +
                                                 _localizationManager.Get(UIText.To_Lvl) + " " +
                                                 validationResult.RequirementItemRecord.value;
                                _view.AddCause(sprite, message, _localizationManager.Get(textKey), validationResult);
                            }
                        }
                    }

                    // Lets CauseCheakTickHandler drop satisfied causes and rebuild the panel once
                    // nothing blocks; the unsubscribe at the top keeps this to one handler.
                    _upgradeLogic.CHANGE += CauseCheakTickHandler;

                    return;
                }

                // Checked only after requirements pass, so a blocked building never shows the
                // max-level skin.
                if (_currentBuilding.Level >= _currentBuilding.BuildingInfo.MaxLevel)
                {
                    _view.BuildingMaxLevelSkin();
                    _view.SetTitleText(_localizationManager.Get(UIText.UpgradeMaxLvl), -1);
                }
                else
                {
                    _view.SetUpgradeSkin();
                    // Returns the price cached at the top of this method.
                    _view.SetPriceForInstantUpgrade(GetInstantUpgardePrice());
                    _view.SetTitleText(_localizationManager.Get(UIText.UpgardeToLvl), (_currentBuilding.Level + 1));

                    // Duration is the record's base time, adjusted by the speed buff and then by
                    // the time buff; the order matters if the two do not commute.
                    var buffSpeed = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeLevel,
                        BuffType.Speed, _currentBuilding.BuildingId, false);
                    var buffTime =
                        _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeLevel, BuffType.Time,
                            _currentBuilding.BuildingId, false);
                    int value = _timeForUpgardeRecord.time;
                    value = buffSpeed.CalculateTime(value);
                    value = buffTime.CalculateToInt(value);

                    // Walls show an instant upgrade. Other types format the buffed value plus one,
                    // the same offset the tick handlers add to remaining time.
                    _view.SetUpgradeTime(_currentBuilding.BuildingInfo.type == BuildingType.Wall ? _localizationManager.Get(UIText.Instant)
                        : _timeFormat.BuildFormat(value+1, false, true, true, true, true));
                }
            }
        }

        /// <summary>
        /// Group variant: the highest-level building decides whether building requirements block
        /// the group, and lower buildings may still be offered while it is blocked.
        /// </summary>
        private void CheckBuildings()
        {
            _instantUpgradePrice = -1;
            _view.ClearData();

            // Never empty here, because SetData and CauseCheakTickHandler call this only for a
            // non-empty array. Ties keep array order, since OrderByDescending is stable.
            _buildingWithMaxLevel = _currentBuildings.OrderByDescending(x => x.Level).First();

            var causes = new List<ValidationResult>();
            if (ValidateBuilding(_buildingWithMaxLevel, out causes) == false)
            {
                // When no member is below the top level (for example, levels [5,5,5]), the whole
                // group is blocked, and the causes are listed as in CheckBuilding.
                if (_currentBuildings.Any(x => x.Level < _buildingWithMaxLevel.Level) == false)
                {
                    _view.SetCantUpgradeSkin();
                    _view.SetTitleText(_localizationManager.Get("walls_bldng_upgrd"), -1);

                    foreach (var validationResult in causes)
                        if (validationResult.IsValid == false)
                        {
                            // Same Build/Move rule as the single path, but the message puts the
                            // level number before the level word.
                            var builingRecord =
                              _buildingRecordMap.GetBuildingRecord(validationResult.RequirementItemRecord.id);
                            var buildingLevelRecord =
                              builingRecord.GetLevel(validationResult.RequirementItemRecord.value);
                            var textKey = UIText.Move;
                            if (validationResult.CurrentItemRecord.value == 0 && 
                                !_upgradeLogic.ContainsBuildingId(validationResult.CurrentItemRecord.id))
                                textKey = UIText.Build;
                            var sprite = _spriteManager.GetSprite(buildingLevelRecord.prefabIcon);

                            // add new
                            _view.AddCause(sprite,
                                _localizationManager.Get(UIText.BuildingNeeded) + " " +
                                _localizationManager.Get(builingRecord.name) + " " +
                                validationResult.RequirementItemRecord.value + " " + _localizationManager.Get(UIText.Lvl),
                              _localizationManager.Get(textKey),
                                validationResult);
                        }

                    // Same re-check hook as the single path, using _buildingWithMaxLevel for
                    // validation.
                    _upgradeLogic.CHANGE += CauseCheakTickHandler;

                    return;
                }
                // Keeps only members below the top level so they can catch up. For example, levels
                // [3,5,5] with level 5 blocked narrows the group to the level-3 building.
                _currentBuildings = _currentBuildings.Where(x => x.Level < _buildingWithMaxLevel.Level).ToArray();
            }

            // No member below its own MaxLevel means nothing to upgrade.
            if (!_currentBuildings.Any(x => x.Level < x.BuildingInfo.MaxLevel))
            {
                _view.BuildingMaxLevelSkin();
                _view.SetTitleText(_localizationManager.Get(UIText.UpgradeMaxLvl), -1);
                return;
            }

            _view.SetUpgradeSkin();
            _view.SetTitleText(_localizationManager.Get("walls_bldng_upgrd"), -1);
            // Group upgrades are always shown as instant; no duration is computed.
            _view.SetUpgradeTime(_localizationManager.Get(UIText.Instant));

           // Sums crystal prices over the group as it stands now, possibly narrowed above.
           _view.SetPriceForInstantUpgrade(GetInstantUpgardePrice());

            CalculatePriceForBuildings();
        }

        /// <summary>
        /// Adds up next-level resource costs per resource id for members not at max. For example,
        /// two walls each needing 100 of resource 1 give {1: 200}.
        /// </summary>
        private void CalculatePriceForBuildings()
        {
            // Cleared first so that repeated checks do not accumulate totals.
            _resourcesForInstantCrete.Clear();

            foreach (var building in _currentBuildings)
            {
                if (building.Level != building.BuildingInfo.MaxLevel)
                {
                    var resources = _requirementRecordMap.Get(GameObjectType.Building, GameActionType.ChangeLevel, building.BuildingId,
                        building.Level + 1, false).Get(RequirementType.Resource);
                    foreach (var resource in resources)
                    {
                        if (!_resourcesForInstantCrete.ContainsKey(resource.id))
                            _resourcesForInstantCrete.Add(resource.id, 0);

                        _resourcesForInstantCrete[resource.id] += resource.value;
                    }
                }
            }

            AddResources();
        }

        /// <summary>
        /// Orders rows by resource id so placement is stable, and passes each row's index i as its
        /// position.
        /// </summary>
        private void AddResources()
        {
            var sortedList = _resourcesForInstantCrete.OrderBy(x => x.Key).ToArray();
            for (var i = 0; i < sortedList.Length; i++)
            {
                var it = sortedList[i];
                _view.AddResources(it.Key, it.Value, ValidResource(it.Key, it.Value), i);
            }
        }

        /// <summary>
        /// A resource counts as enough when the storage value is at least the required total.
        /// </summary>
        private bool ValidResource(int id, int count)
        {
            return _itemManager.UserStorage.GetItemValue(id, 1) >= count;
        }

        /// <summary>
        /// Validates only Building-type requirements for the next level. An empty result list
        /// counts as a pass whatever Validate returned.
        /// </summary>
        private bool ValidateBuilding(LocationBuilding building, out List<ValidationResult> result)
        {
            var res = (_validationManager.Validate(GameObjectType.Building, GameActionType.ChangeLevel,
              building.BuildingId, building.Level + 1, false,
              new RequirementItemFilter { type = RequirementType.Building },
              out result));
            if (result.Count == 0)
            {
                return true;
            }
            return res;
        }

        /// <summary>
        /// Computes the price on first use after a reset: the sum over the group in group mode,
        /// otherwise the single building's price.
        /// </summary>
        private int GetInstantUpgardePrice()
        {
            if (_instantUpgradePrice == -1)
            {
                int res = 0;
                if (_currentBuildings != null && _currentBuildings.Length > 0)
                {
                    foreach (LocationBuilding building in _currentBuildings)
                    {
                        res += CalculateInstantValue(building);
                    }
                }
                else
                {
                    res = CalculateInstantValue(_currentBuilding);
                }
                _instantUpgradePrice = res;
                return _instantUpgradePrice;
            }
            return _instantUpgradePrice;
        }

        /// <summary>
        /// Reads the instant-mode (true) requirement record for the next level and takes its
        /// crystal item entry; it yields 0 when there is no record or no crystal entry.
        /// </summary>
        private int CalculateInstantValue(LocationBuilding building)
        {
            var instantUpgrade = _requirementRecordMap.Get(GameObjectType.Building, GameActionType.ChangeLevel,
              building.BuildingId,
              building.Level + 1, true);
            RequirementItemRecord requirementItemRecord = null;
            if (instantUpgrade != null)
            {
                requirementItemRecord = instantUpgrade.GetFirst(x => x.id == (int)ResourceType.CRYSTAL && x.type == RequirementType.Item);
            }
            return requirementItemRecord != null ? requirementItemRecord.value : 0;
        }

        #region Handlers

        /// <summary>
        /// Refused with an error while the base is under attack. Otherwise the action manager
        /// receives the validation causes together with the upgrade data.
        /// </summary>
        private void OnUpgradeClick()
        {
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            if (_currentBuildings == null || _currentBuildings.Length == 0)
            {
                var causes = new List<ValidationResult>();
                // The single path validates every requirement type (Empty filter), not just
                // resources.
                _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeLevel, _currentBuilding.BuildingId,
                      _currentBuilding.Level + 1, false, RequirementItemFilter.Empty, out causes);
                _actionManager.AddAction(causes, new ActionUpgradeBuildingData(_currentBuilding, false));
            }
            else
            {
                // The group path sends only members below max and checks the summed totals from
                // CalculatePriceForBuildings, so CheckBuildings must have run for the current
                // group.
                var buildings = _currentBuildings.Where(x => x.Level < x.BuildingInfo.MaxLevel).ToArray();

                if (buildings.Length > 0)
                {
                    var causes = new List<ValidationResult>();
                    _validationManager.ValidateCustomResourceCount(_resourcesForInstantCrete, out causes,
                        GameActionType.ChangeLevel, GameObjectType.Building);
                    _actionManager.AddAction(causes, new ActionUpgradeBuildingData(buildings, false));
                }
            }
        }

        /// <summary>
        /// Queues a crystal spend together with an instant upgrade, both priced from the cache. The
        /// single path does nothing if the building is already upgrading.
        /// </summary>
        private void OnInstantUpgradeClick()
        {
            if (_currentBuildings == null || _currentBuildings.Length == 0)
            {
                if (!_upgradeLogic.Contains(_currentBuilding.ObjectId))
                    _actionManager.AddAction(new ActionSpendResource((int)ResourceType.CRYSTAL, GetInstantUpgardePrice()),
                        new ActionUpgradeBuilding(_currentBuilding.ObjectId, true, GetInstantUpgardePrice()));
            }
            else
            {
                LocationBuilding[] buildings = _currentBuildings.Where(x => x.Level < x.BuildingInfo.MaxLevel).ToArray();
                if (buildings != null && buildings.Length > 0)
                    _actionManager.AddAction(new ActionSpendResource((int)ResourceType.CRYSTAL, GetInstantUpgardePrice()),
                        new ActionUpgradeBuilding(buildings, true, GetInstantUpgardePrice()));
            }
        }

        /// <summary>
        /// Stops ticking and picks the confirm callback from the view state; in any other state no
        /// dialog opens.
        /// </summary>
        private void OnCancelUpgradeClick()
        {
            _timer.TICK -= OnTick;
            if (_view.CurrentState == InfoUpgardeState.UPGRADE_IN_PROGRESS)
            {
                _windowsManager.Open(WindowId.CONFIRMATION_WINDOW,
                  new ConfirmationWindowData("cancel_process_up", "cancel_process", ConfirmCancelUpgradeHandler));
            }
            else if (_view.CurrentState == InfoUpgardeState.CHANGE_TYPE_IN_PROGRESS)
            {
                _windowsManager.Open(WindowId.CONFIRMATION_WINDOW,
                  new ConfirmationWindowData("cancel_process_up", "cancel_process", ConfirmCancelChangeTypeHandler));
            }

        }

        /// <summary>
        /// Ignores its arguments, re-validates the single building's next-level resources and
        /// updates each row's valid flag by requirement id.
        /// </summary>
        private void OnResourceCountChange(int id, int count)
        {
            _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeLevel, _currentBuilding.BuildingId,
                _currentBuilding.Level + 1, false, new RequirementItemFilter { type = RequirementType.Resource },
              out _resourceForCreate);

            foreach (var res in _resourceForCreate)
            {
                _view.UpdateResourceValidation(res.RequirementItemRecord.id, res.IsValid);
            }
        }

        /// <summary>
        /// Queues the cancel. For a level-0 building (still under construction) it also asks the
        /// window to close.
        /// </summary>
        private void ConfirmCancelUpgradeHandler()
        {
            _actionManager.AddAction(new ActionCancelUpgardeBuilding(_currentBuilding.ObjectId));
            if (_currentBuilding.Level == 0)
            {
                _onNeedCloseWindow.Invoke();
            }
        }

        private void ConfirmCancelChangeTypeHandler()
        {
            _actionManager.AddAction(new ActionCancelChangeTypeBuildig(_currentBuilding.ObjectId));
        }

        /// <summary>
        /// Uses LocationBuilding's implicit bool conversion; when it is false, no event is raised.
        /// </summary>
        private void OnBoostUpgradeClick()
        {
            if (_currentBuilding)
            {
                _onBuildingUpgradeAccelerated.Invoke(_currentBuilding.Id);
            }
        }

        /// <summary>
        /// Finishes the level change when the view shows an upgrade in progress, and otherwise the
        /// type change.
        /// </summary>
        private void OnCompleteUpgardeClick()
        {
            _actionManager.AddAction(new ActionFinishProcess(GameObjectType.Building,
                _view.CurrentState == InfoUpgardeState.UPGRADE_IN_PROGRESS ? GameActionType.ChangeLevel : GameActionType.ChangeType, _currentBuilding.ObjectId));
        }

        /// <summary>
        /// Sends clan help only when an upgrade is running, but disables the button either way so
        /// it cannot be pressed twice.
        /// </summary>
        private void OnClanHelpClick()
        {
            if (_upgradeLogic.Contains(_currentBuilding.ObjectId))
            {
                _upgradeLogic.ClanHelp(_currentBuilding.ObjectId);
            }
            _view.ClanHelpState(false);
        }

        /// <summary>
        /// Each tick refreshes whichever process the view currently shows; other states ignore
        /// ticks.
        /// </summary>
        private void OnTick()
        {
            if (_view.CurrentState == InfoUpgardeState.UPGRADE_IN_PROGRESS)
            {
                UpgradeProgressTickHandler();
            }
            else if (_view.CurrentState == InfoUpgardeState.CHANGE_TYPE_IN_PROGRESS)
            {
                UpdateCgangeTypeProgressTickHandler();
            }
        }

        /// <summary>
        /// Updates only while time remains; at zero the view keeps its last slider, text and
        /// completion values.
        /// </summary>
        private void UpgradeProgressTickHandler()
        {
            if (_upgradeComponent.RemainingTime > 0)
            {
                _view.UpdateUpgradeSlider(-_upgradeComponent.RemainingTime);
                _view.SetUpgradeProgressText(_timeFormat.BuildFormat(_upgradeComponent.RemainingTime + 1, false, true, true, true, true));
                _view.CompleteUpgradeState(_upgradeComponent.CanComplete);
            }
        }

        /// <summary>
        /// Same as UpgradeProgressTickHandler, but reading the change-type component.
        /// </summary>
        private void UpdateCgangeTypeProgressTickHandler()
        {
            if (_changeTypeComponent.RemainingTime > 0)
            {
                _view.UpdateUpgradeSlider(-_changeTypeComponent.RemainingTime);
                _view.SetUpgradeProgressText(_timeFormat.BuildFormat(_changeTypeComponent.RemainingTime + 1, false, true, true, true, true));
                _view.CompleteUpgradeState(_changeTypeComponent.CanComplete);
            }
        }

        /// <summary>
        /// Runs on upgrade-logic CHANGE and ignores the id. It re-validates the single building or
        /// the group's top building, and when validation passes it unsubscribes and rebuilds the
        /// panel.
        /// </summary>
        private void CauseCheakTickHandler(int id)
        {
            _causesNeedToAdd.Clear();
            _causesNeedToRemove.Clear();

            List<ValidationResult> validationResults;
            // can't Upgrade and not just because of resources
            if (ValidateBuilding(_currentBuildings == null || _currentBuildings.Length == 0 ? _currentBuilding : _buildingWithMaxLevel, out validationResults) == false)
            {
                // A shown cause stays while any result has the same requirement id and type, and
                // is removed only when that requirement is no longer returned.
                _causesNeedToRemove = _view.CausesCollection.Keys.Where(x =>
              {
                  RequirementItemRecord validationResult = x.RequirementItemRecord;
                  return !validationResults.Any(
                      y => y.RequirementItemRecord.id == validationResult.id && y.RequirementItemRecord.type == validationResult.type);
              }).ToList();

                for (int i = 0; i < _causesNeedToRemove.Count; i++)
                {
                    _view.RemoveCause(_causesNeedToRemove[i]);
                }
            }
            else
            {
                // Detached before rebuilding; a rebuild that is still blocked subscribes again.
                _upgradeLogic.CHANGE -= CauseCheakTickHandler;
                if (_currentBuildings != null && _currentBuildings.Length > 0)
                {
                    CheckBuildings();
                }
                else if (_currentBuilding != null)
                {
                    CheckBuilding();
                }
            }
        }

        /// <summary>
        /// The upgrade button is enabled only while the base is not under attack.
        /// </summary>
        private void OnActiveFightsManagerChange()
        {
            _view.SetUpgradeButtonActive(_activeFightsManager.BaseUnderAttack == false);
        }

        #endregion

        /// <summary>
        /// Removes every subscription the checks made and drops the building references, so SetData
        /// must run again before any handler uses them; the view is released by Unmediate.
        /// </summary>
        public void Dispose()
        {
            _timer.TICK -= OnTick;
            if (_upgradeLogic != null)
            {
                _upgradeLogic.CHANGE -= CauseCheakTickHandler;
            }
            _itemManager.UserStorage.CHANGE_ITEM -= OnResourceCountChange;

            _activeFightsManager.CHANGED -= OnActiveFightsManagerChange;
            _currentBuilding = null;
            _currentBuildings = null;
            _upgradeComponent = null;
            _upgradeLogic = null;
            _changeTypeLogic = null;
            _changeTypeComponent = null;
        }
    }
}
