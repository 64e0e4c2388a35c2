/*
 * Drives one building entry in the shop. It fills the view with the name, icon, level-1 resource
 * costs and build time, and decides whether the button builds the building or sends the player to
 * a prerequisite. UpdateBuilding calls SetBuildTime and then SetValidateItemData.
 * SetValidateItemData validates the level-1 construction and runs the space, count, prerequisite
 * and level checks, storing their outcomes in fields that the click handlers read later. Count
 * limits come from the per-town-hall-level map, using the record's baseId and the town hall level
 * the tab supplies. Handlers on storage changes and fight changes keep resource validity and
 * button grayscale current, and Dispose removes them.
 */
using Common.Data;
using Injection;
using Locations;
using Locations.Battle;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.Utilities;
using Pirates.Views;
using Records.Initialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace Pirates.Mediators
{
    public class BuildingShopItemMediator
    {
        [Inject] protected RequirementRecordMap _requirementRecordMap;
        [Inject] BuildingRecordMap _buildingRecordMap;
        [Inject] ISpriteManager _spriteManager;
        [Inject] TimeFormat _timeFormat;
        [Inject] LocationModel _locationModel;
        [Inject] LocalizationManager _localizationManager;
        [Inject] ValidationManager _validationManager;
        [Inject] global::Managers.ActionManager _actionManager;
        [Inject] TimeForActionsRecordMap _timeForActionRecordMap;
        [Inject] INotificationManager _notificationManager;
        [Inject] UILinkStorageManager _uiLinkStorageManager;
        [Inject] ItemManager _itemStorage;
        [Inject] BuildingsCountPerCCLevelRecordMap _buildingsCountPerCcLevelRecordMap;
        [Inject] BuffManager _buffManager;
        [Inject] global::Managers.ActiveFightsManager _activeFightsManager;

        /// <summary>
        /// Set only in SetBaseData, so Id is 0 until then.
        /// </summary>
        private int _id;
        private BuildingShopItemView _view;
        private BuildingRecord _record;

        /// <summary>
        /// The validity flags hold the results of the last SetValidateItemData and are read by the
        /// click handlers and by OnActiveFightsManagerChange.
        /// </summary>
        private bool _validBuildingLevel;
        private bool _validBuilding;
        private bool _validMaxBuildingCount;
        private bool _validAvailablePlace;
        /// <summary>
        /// Id of a required building that the player has none of, meaning its current value is 0.
        /// </summary>
        private int _invalidBuilding;
        /// <summary>
        /// The level paired with _invalidBuildingLevelId; both feed the notification text and
        /// OnSwitchClick.
        /// </summary>
        private int _invalidBuildingLevel;
        private int _invalidBuildingLevelId;
        /// <summary>
        /// In max-count mode, limits are checked against the tab-wide count instead of this
        /// building's own count.
        /// </summary>
        private bool _maxBuildingCountFromTab;
        private int _currentBuildBuildingsCountOnTab;

        /// <summary>
        /// After SetValidateItemData it holds only Builder and Resource results; this is the list
        /// sent with BUILD_BUILDING.
        /// </summary>
        List<ValidationResult> _validationResults;
        private Dictionary<int, string> _resourceLocalizationMap;
        private int _townHallLevel;
        private int _maxBuildingCountOnTab;

        private readonly OneListener<int, List<ValidationResult>> _onBuildBuilding = new OneListener<int, List<ValidationResult>>();
        private readonly OneListener<LocationBuilding> _onNeedUpgardeBuilding = new OneListener<LocationBuilding>();
        private readonly OneListener<int> _onNeedFocusOnItem = new OneListener<int>();
        private readonly OneListener<BuildingRecord> _onInfoClick = new OneListener<BuildingRecord>();

        public event Action<int, List<ValidationResult>> BUILD_BUILDING
        {
            add { _onBuildBuilding.Add(value); }
            remove { _onBuildBuilding.Remove(value); }
        }

        public event Action<LocationBuilding> NEED_UPGRADE_BUILDING
        {
            add { _onNeedUpgardeBuilding.Add(value); }
            remove { _onNeedUpgardeBuilding.Remove(value); }
        }

        public event Action<int> NEED_FOCUS_ON_ITEM
        {
            add { _onNeedFocusOnItem.Add(value); }
            remove { _onNeedFocusOnItem.Remove(value); }
        }

        public event Action<BuildingRecord> INFO_CLICK
        {
            add { _onInfoClick.Add(value); }
            remove { _onInfoClick.Remove(value); }
        }

        public int Id
        {
            get { return _id; }
        }
        public BuildingRecord BuildingRecord
        {
            get { return _record; }
            internal set { _record = value; }
        }

        /// <summary>
        /// BuildingRecord must already be set, because the cannon check below dereferences it.
        /// </summary>
        public void Mediate(BuildingShopItemView view)
        {
            _view = view;
            _view.BuildButton.onClick.AddListener(OnBuildClick);
            _view.SwitchButton.onClick.AddListener(OnSwitchClick);
            _view.InfoButton.onClick.AddListener(OnInfoClick);
            _view.Initialize(_localizationManager);

            // Only a defense building of cannon type registers its build button under this link
            // key.
            if (BuildingRecord.BuildingType == TBuildingType.btDefense && BuildingRecord.defBuildingType == (int)TDefBuildingType.fbtCannon)
            {
                _uiLinkStorageManager.Link(UILinkKey.BuildingShopItemView_Defence_Cannon_BuildButton, _view.BuildButton);
            }
        }

        public void SetMaxBuildingCountMode()
        {
            _maxBuildingCountFromTab = true;
        }

        public void SetMaxBuildingCountOnTab(int count)
        {
            _maxBuildingCountOnTab = count;
        }

        public void SetCurrentBuildingsCountOnTab(int value)
        {
            _currentBuildBuildingsCountOnTab = value;
        }

        public void SetResourceLocalizationMap(Dictionary<int, string> map)
        {
            _resourceLocalizationMap = map;
        }

        /// <summary>
        /// If the record has no level 1, the view is left without name, icon or costs. The listed
        /// costs are the resource requirements for moving to level 1.
        /// </summary>
        public void SetBaseData(BuildingRecord buildingRecord)
        {
            _record = buildingRecord;
            _id = _record.id;

            BuildingLevelRecord levelRecord = buildingRecord.GetLevel(1);

            if (levelRecord != null)
            {
                _localizationManager.Bind(_view.BuildingName, buildingRecord.name, "text");
                _localizationManager.Bind(_view.BuildButtonText, UIText.Build, "text");
                _localizationManager.Bind(_view.SwitchButtonText, UIText.Move, "text");
                _view.Icon = _spriteManager.GetSprite(buildingRecord.prefabShop);
                _view.ObjectId = _record.id;

                // Queries the ChangeLevel requirements at level 1 and keeps only the Resource
                // type, adding one resource entry per requirement.
                IEnumerable<RequirementItemRecord> requirements = _requirementRecordMap.Get(GameObjectType.Building, GameActionType.ChangeLevel, buildingRecord.id, 1, false).Get(RequirementType.Resource);

                foreach (RequirementItemRecord itemRecord in requirements)
                    _view.AddResource(itemRecord.id, itemRecord.value);
            }
        }

        public void UpdateBuilding()
        {
            // Resets the button scale before each refresh.
            _view.BuildButton.transform.localScale = Vector3.one;

            // Resource names are looked up again on every refresh rather than bound once.
            foreach (KeyValuePair<int, string> pair in _resourceLocalizationMap)
                _view.SetResourceName(pair.Key, _localizationManager.Get(pair.Value));

            SetBuildTime();
            SetValidateItemData();
        }

        private void SetValidateItemData()
        {
            // The validation must fill _validationResults first, because both prerequisite checks
            // filter this list.
            ValidateBuilding(_id, out _validationResults);
            CheckAvailablePlace();
            CheckMaxBuildingCount();
            CheckAvailableRequirementBulding();
            CheckAvailableRequirementBuldingLevel();

            // The icon is greyed when a prerequisite or the count limit fails. The button is
            // greyed when there is no space, the count is full or the base is under attack; this
            // call overrides the grayscale set inside the checks.
            _view.GrayScaleIcon = !_validBuilding || !_validBuildingLevel || !_validMaxBuildingCount;
            _view.BuildButtonGrayscale(!_validAvailablePlace || !_validMaxBuildingCount || _activeFightsManager.BaseUnderAttack);
            // Switch mode appears when a prerequisite is missing but the count limit still allows
            // building. Example: a building with room left but a required building absent shows
            // Switch.
            _view.SwitchMode = (!_validBuilding || !_validBuildingLevel) && _validMaxBuildingCount;

            SetResourceValidation(_validationResults);
            
            // The count is shown only when every check passed; otherwise the text explains the
            // first failing reason.
            if(_validMaxBuildingCount && _validBuilding && _validBuildingLevel)
                _view.BuildingCount = GetBuildingCountForText();
            else
                _view.NotificationText = GenerateNotificationText();

            // The list is narrowed only after the building checks and the resource display have
            // used the full list.
            _validationResults = _validationResults.Where(x => x.RequirementItemRecord.type == RequirementType.Builder || x.RequirementItemRecord.type == RequirementType.Resource).ToList();

            _itemStorage.UserStorage.CHANGE_ITEM += OnReosourceChange;
            _activeFightsManager.CHANGED += OnActiveFightsManagerChange;
        }

        /// <summary>
        /// Reasons are chosen in priority order: count limit first, then a missing building, then a
        /// building below the required level. If none failed, the result is empty.
        /// </summary>
        string GenerateNotificationText()
        {
            if (!_validMaxBuildingCount)
            {
                return _localizationManager.Get(UIText.HeroMax);
            }

            if (!_validBuilding)
            {
                string reason;
                BuildingRecord reasonBuilding = _buildingRecordMap.GetBuildingRecord(_invalidBuilding);
                reason = _localizationManager.Get(UIText.UpgradeErrorBuildingConstruct) + " " + _localizationManager.Get(reasonBuilding.name);

                return reason;
            }

            if (!_validBuildingLevel)
            {
                string reason;
                BuildingRecord reasonBuilding = _buildingRecordMap.GetBuildingRecord(_invalidBuildingLevelId);
                // Builds a phrase of the form "<UpgradeErrorBuilding> <name> <To_Lvl> <level>",
                // where level is _invalidBuildingLevel.
                reason = _localizationManager.Get(UIText.UpgradeErrorBuilding) + " " + _localizationManager.Get(reasonBuilding.name) + " " +  _localizationManager.Get(UIText.To_Lvl) + " " + _invalidBuildingLevel;

                return reason;
            }

            return string.Empty;
        }
        
        private void SetResourceValidation(List<ValidationResult> validationResources)
        {
            IEnumerable<ValidationResult> results = validationResources.Where(x => x.RequirementItemRecord.type == RequirementType.Resource);

            foreach(ValidationResult result in results)
                _view.SetResourceValid(result.RequirementItemRecord.id, result.IsValid);
        }

        /// <summary>
        /// If no time record exists, the timer fields are left unchanged.
        /// </summary>
        private void SetBuildTime()
        {
            TimeForActionRecord timeForActionRecord = _timeForActionRecordMap.GetTimeForAction(_id, 1, GameObjectType.Building, GameActionType.ChangeLevel);

            if (timeForActionRecord != null)
            {
                BuffValue speedBuffValue = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeLevel, BuffType.Speed, _id, false);
                BuffValue timeBuffValue = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeLevel, BuffType.Time, _id, false);

                int time = timeForActionRecord.time;
                // The speed buff is applied first and the time buff second.
                time = speedBuffValue.CalculateTime(time);
                time = timeBuffValue.CalculateToInt(time);

                int timeToStart = time;
                // Visibility depends on the unbuffed base time, so a base of 0 shows Instant and a
                // positive base shows the buffed formatted time.
                bool visible = timeForActionRecord.time > 0;
                _view.TimerIconVisible = visible;

                _view.BuildTime = visible ? _timeFormat.BuildFormat(timeToStart, false, true, true, true, true) : _localizationManager.Get(UIText.Instant);
            }
        }

        /// <summary>
        /// In max-count mode the overall limit is compared with the tab total; otherwise with this
        /// building's own count. Example: a limit of 5 with 5 built is invalid, and with 4 built it
        /// is valid.
        /// </summary>
        private bool CheckMaxBuildingCount()
        {
            _validMaxBuildingCount = _maxBuildingCountFromTab
                ? GetMaxBuildingCount() > _currentBuildBuildingsCountOnTab
                : GetMaxBuildingCount() > GetCurrentBuildingCount();

            _view.BuildButtonGrayscale(_validMaxBuildingCount);

            return _validMaxBuildingCount;
        }

        private bool CheckAvailablePlace()
        {
            // Outside the player's own location this returns false without touching
            // _validAvailablePlace, which keeps its previous value (false at first).
            if (_locationModel.Current != null && _locationModel.Current.IsSelf)
            {
                LocationBuildManager manager = _locationModel.Current.Managers.Get<LocationBuildManager>();
                _validAvailablePlace = manager.FindAvailableSpace(_id, false).HasValue;
                _view.BuildButtonGrayscale(_validAvailablePlace);

                return _validAvailablePlace;
            }

            return false;
        }

        /// <summary>
        /// A prerequisite counts as missing only when it failed and its current value is 0. If
        /// several are missing, the last one in the list is kept.
        /// </summary>
        private bool CheckAvailableRequirementBulding()
        {
            _validBuilding = true;
            IEnumerable<ValidationResult> sequence = _validationResults.Where(x => x.RequirementItemRecord.type == RequirementType.Building);

            if (sequence.Any() && _locationModel.Current != null && _locationModel.Current.IsSelf)
            {
                foreach (ValidationResult result in sequence)
                {
                    // A current value of 0 separates a missing building from one that exists but
                    // is too low; the level check below handles the latter.
                    if (!result.IsValid && result.CurrentItemRecord.value == 0)
                    {
                        _invalidBuilding = result.RequirementItemRecord.id;
                        _validBuilding = false;
                    }
                }
            }

            return _validBuilding;
        }

        private bool CheckAvailableRequirementBuldingLevel()
        {
            _validBuildingLevel = true;
            IEnumerable<ValidationResult> sequence = _validationResults.Where(x => x.RequirementItemRecord.type == RequirementType.Building);

            if (sequence.Any() && _locationModel.Current != null && _locationModel.Current.IsSelf)
            {
                foreach (ValidationResult result in sequence)
                {
                    // A failed prerequisite with a current value above 0 means the building exists
                    // below the required level. The last such result wins.
                    if (!result.IsValid && result.CurrentItemRecord.value > 0)
                    {
                        _invalidBuildingLevelId = result.RequirementItemRecord.id;
                        _invalidBuildingLevel = result.RequirementItemRecord.value;
                        _validBuildingLevel = false;
                    }
                }
            }

            // Matches the count source used by CheckMaxBuildingCount, so both checks use the same
            // count in each mode.
            int currentBuildingCount = _maxBuildingCountFromTab ? _currentBuildBuildingsCountOnTab : GetCurrentBuildingCount();

            // Runs only if the prerequisites passed. Once the count reaches the limit for the
            // current town hall level, the next limit is fetched. If that limit differs from
            // CCMaxLevel, the entry is marked level-invalid with the fixed id and the fetched
            // value.
            if (_validBuildingLevel && (currentBuildingCount >= GetMaxBuildingCountOnCurrentCCLevel()))
            {
                int maxCCBuildings = _buildingsCountPerCcLevelRecordMap.GetNextLimit(_record.baseId, _townHallLevel);

                if (maxCCBuildings != _buildingsCountPerCcLevelRecordMap.CCMaxLevel)
                {
                    _invalidBuildingLevelId = 1;
                    _invalidBuildingLevel = maxCCBuildings;
                    _validBuildingLevel = false;
                }
            }
            
            return _validBuildingLevel;
        }

        private string GetBuildingCountForText()
        {
            string text = string.Empty;

            // Max-count mode shows only this building's count; otherwise the text has the form
            // count/limit, e.g. "2/4".
            if (_maxBuildingCountFromTab)
                text = GetCurrentBuildingCount().ToString();

            else
                text = GetCurrentBuildingCount() + "/" + _buildingsCountPerCcLevelRecordMap.GetLimit(_record.baseId, _townHallLevel);

            return text;
        }

        private int GetCurrentBuildingCount()
        {
            // Outside the player's own location the count is 0.
            if (_locationModel.Current != null && _locationModel.Current.IsSelf)
            {
                LocationBuildingManager manager = _locationModel.Current.Managers.Get<LocationBuildingManager>();
                return manager.GetCountByBuildingId(_id);
            }
            return 0;
        }

        private int GetMaxBuildingCount()
        {
            return GetMaxBuildingCountFromRequirement();
        }

        /// <summary>
        /// The overall limit depends only on baseId and not on the town hall level, unlike
        /// GetMaxBuildingCountOnCurrentCCLevel.
        /// </summary>
        private int GetMaxBuildingCountFromRequirement()
        {
            int limit = _buildingsCountPerCcLevelRecordMap.GetMaxLimit(_record.baseId);
            return limit;
        }

        private int GetMaxBuildingCountOnCurrentCCLevel()
        {
            int maxByCCLevel =  _buildingsCountPerCcLevelRecordMap.GetLimit(_record.baseId, _townHallLevel);
            return maxByCCLevel;
        }

        private void OnInfoClick()
        {
            _onInfoClick.Invoke(_record);
        }

        /// <summary>
        /// The checks run in order: base under attack, count limit, then space. Only when all pass
        /// is BUILD_BUILDING raised, with the stored validation list.
        /// </summary>
        private void OnBuildClick()
        {
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            if (!_validMaxBuildingCount)
            {
                _notificationManager.NotifyError(_record.type == BuildingType.ResourceMine ? UIText.ERROR_MAX_QUANTITY_PRODUCTION_BUILDING : UIText.ERROR_BUILDING_LIMIT_FLOW);
                return;
            }

            if (!_validAvailablePlace)
            {
                _notificationManager.NotifyError(UIText.ErrNotEnoughPlace);
                return;
            }
            _onBuildBuilding.Invoke(_record.id, _validationResults);
        }

        /// <summary>
        /// Both branches can run on one click when both flags are false.
        /// </summary>
        private void OnSwitchClick()
        {
            if (!_validBuilding)
                _onNeedFocusOnItem.Invoke(_invalidBuilding);

            if (!_validBuildingLevel)
            {
                LocationBuildingManager manager = _locationModel.Current.Managers.Get<LocationBuildingManager>();
                // The list comes from a pool and is pushed back before the event fires, so only
                // neededBuilding is used afterwards.
                List<LocationBuilding> rawBuildings = manager.GetByBuildingId(_invalidBuildingLevelId, ListPool<LocationBuilding>.Pop());
                LocationBuilding neededBuilding = null;

                foreach (LocationBuilding building in EnumerablePool.Enumerator(rawBuildings))
                {
                    // Keeps the highest-level building with the required id. With none found, the
                    // event is raised with null.
                    if (neededBuilding == null)
                        neededBuilding = building;

                    else if (building.Level > neededBuilding.Level)
                        neededBuilding = building;
                }
                ListPool.Push(rawBuildings);

                _onNeedUpgardeBuilding.Invoke(neededBuilding);
            }
        }

        public BuildingShopItemView View
        {
            get { return _view; }
        }

        public void SetTownHallLevel(int townHalllevel)
        {
            _townHallLevel = townHalllevel;
        }

        bool ValidateBuilding(int id, out List<ValidationResult> result)
        {
            // Validates the ChangeLevel action to level 1 with an empty filter; callers use only
            // the output list, not the returned bool.
            return _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeLevel, id, 1, false, RequirementItemFilter.Empty, out result);
        }

        /// <summary>
        /// A storage change re-validates only the resource display; its arguments are unused.
        /// _validationResults holds the unfiltered list until the next SetValidateItemData.
        /// </summary>
        void OnReosourceChange(int id, int count)
        {
            bool temp = ValidateBuilding(_id, out _validationResults);

            SetResourceValidation(_validationResults);
        }

        void OnActiveFightsManagerChange()
        {
            // Uses the same expression as SetValidateItemData, with the stored flags, so a fight
            // change does not re-run the other checks.
            _view.BuildButtonGrayscale(!_validAvailablePlace || !_validMaxBuildingCount || _activeFightsManager.BaseUnderAttack);
        }

        public void Dispose()
        {
            // Storage is checked for null before unsubscribing; the fights manager is not.
            if (_itemStorage != null && _itemStorage.UserStorage != null)
                _itemStorage.UserStorage.CHANGE_ITEM -= OnReosourceChange;

            _activeFightsManager.CHANGED -= OnActiveFightsManagerChange;
        }
    }
}
