/*
 * Runs the window that lets the player turn a building into another building with the same base
 * id. Each time the window opens, ShowStart wires view events, rebuilds the list of alternative
 * buildings without the current one, selects a preset target or the first item, and shows the
 * change time after buffs. Choosing an item validates its resource requirements and works out a
 * crystal price for an instant change. The two buttons then queue a normal or an instant change
 * through the action manager. Handlers added in ShowStart are removed in HideEnd, so the two must
 * stay paired.
 */
using System;
using System.Collections.Generic;

using Pirates.Types;

using Pirates.UI.Views;
using Pirates.UI.WindowsData;

using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Utilities;

using Injection;
using Locations;
using Managers;
using Records;
using Records.Initialization;
using Utilities;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Mediator state lives across openings: Mediate runs setup once per mediation, while ShowStart
    /// resets the selection and list on every show.
    /// </summary>
    public class ChangeTypeWindowMediator : BaseWindowMediator<ChangeTypeWindowView>
    {
        [Inject]
        private ITimer _timer;

        [Inject]
        private ValidationManager _validationManager;

        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private TimeForActionsRecordMap _timeForActionsRecordMap;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private RequirementRecordMap _requirementRecord;

        [Inject]
        private BuildingRecordMap _buildingRecordMap;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private BuffManager _buffManager;

        [Inject]
        private ActiveFightsManager _activeFightsManager;

        /// <summary>
        /// -1 means no target is selected; both click handlers refuse to act and show an error
        /// while it holds -1.
        /// </summary>
        private int _selectedBuildingId = -1;

        /// <summary>
        /// Id of the building being converted; AddItems leaves it out so the player cannot pick the
        /// current type.
        /// </summary>
        private int _startBuildingId;

        /// <summary>
        /// Always assigned together with _selectedBuildingId in OnSelectBuilding, and used for the
        /// requirement lookups and the queued actions.
        /// </summary>
        private int _toBuildingId;

        private ChangeBuildingTypeData _data;

        /// <summary>
        /// Limits validation in SetBuildingParams to resource requirements, so the price list shows
        /// only resources; OnChangeClick validates with the empty filter instead.
        /// </summary>
        private RequirementItemFilter _itemFilter;

        /// <summary>
        /// Maps requirement item ids to localization keys for resource names; ids not in the map
        /// get an empty name in SetChangeTypePrice.
        /// </summary>
        private readonly Dictionary<int, string> _resourceNameMap = new Dictionary<int, string>();

        private List<ValidationResult> _validationResources;

        /// <summary>
        /// Crystal cost of an instant change; it stays 0 when the target has no crystal item
        /// requirement, and then the instant button does nothing.
        /// </summary>
        private int _instantPrice;

        /// <summary>
        /// Last language the labels were built for, so Localize runs only when the language has
        /// changed.
        /// </summary>
        private string _currentLanguage;

        private List<BuildingRecord> _changeTypeBuildingList;
        private ChangeTypeItemView _selectItem;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _itemFilter = new RequirementItemFilter { type = RequirementType.Resource };

            // Cleared before adding because Dictionary.Add throws on a duplicate key if Mediate
            // runs again.
            _resourceNameMap.Clear();
            _resourceNameMap.Add(2, UIText.FOOD);
            _resourceNameMap.Add(3, UIText.WOOD);
            _resourceNameMap.Add(4, UIText.ORE);
            _resourceNameMap.Add(5, UIText.STONE);
            _resourceNameMap.Add(6, UIText.GOLD);

            Target.Initialize();
        }

        public override void UnMediate()
        {
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.CHANGE_CLICK += OnChangeClick;
            Target.INSTANT_CHANGE_CLICK += OnInstantChangeClick;
            Target.SELECT_RESOURCE_TYPE += OnSelectBuilding;

            // The old list and price cells are cleared first so reopening does not duplicate
            // entries.
            Target.ClearChangeItems();
            Target.ClearResources();

            Target.AvailableButtons(false);

            if (_selectItem != null)
            {
                _selectItem.Unselect();
            }

            // Resetting to -1 makes OnSelectBuilding treat the next pick as new, even if it has
            // the same id as last time.
            _selectedBuildingId = -1;

            _data = Data as ChangeBuildingTypeData;

            // With no data the window stays empty, and AvailableButtons(false) has already been
            // called.
            if (_data == null) return;

            _startBuildingId = _data.Building.BuildingId;
            // Returns every record sharing the base id, including the current building, which
            // AddItems filters out.
            _changeTypeBuildingList = _buildingRecordMap.GetBuildingRecordsByBaseId(_data.Building.BuildingInfo.baseId);

            // An empty list returns here, so the selection, time display, localization and fight
            // subscription are all skipped.
            if (_changeTypeBuildingList.Count <= 0) return;

            AddItems(_changeTypeBuildingList);

            // -1 means no preset target; any other id picks that item instead of the first.
            if (_data.SelectToBuildingId != -1)
            {
                Target.SelectItemByBuildingId(_data.SelectToBuildingId);
            }
            else
            {
                Target.SelectFirstItem();
            }

            // The time is looked up for the current building id and level, not for the chosen
            // target.
            var time = _timeForActionsRecordMap.GetTimeForAction(_data.Building.BuildingId, _data.Building.Level,
                                                                 GameObjectType.Building, GameActionType.ChangeType);
            if (time != null)
            {
                // Применение скидов
                var buffSpeed = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeType,
                                                          BuffType.Speed, _data.Building.BuildingId, false);
                var buffTime = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeType, BuffType.Time,
                                                         _data.Building.BuildingId, false);

                var timeToUpgrade = time.time;
                // The speed buff is applied first and the time buff then works on its result, so
                // swapping the two calls can change the shown time.
                timeToUpgrade = buffSpeed.CalculateTime(timeToUpgrade);
                timeToUpgrade = buffTime.CalculateToInt(timeToUpgrade);
                var instantTime = timeToUpgrade;

                Target.SetChangeTypeTime(_timeFormat.BuildFormat(instantTime, false, true, true, true, true));
            }
            else
            {
                // Without a time record the window shows "0" instead of a formatted duration.
                Target.SetChangeTypeTime("0");
            }

            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }

            // Called once so the button state is right at once, then subscribed to follow later
            // changes; HideEnd unsubscribes.
            OnActiveFightsManagerChange();
            _activeFightsManager.CHANGED += OnActiveFightsManagerChange;
        }

        

        public override void HideEnd()
        {
            base.HideEnd();

            // Without these removals, reopening would attach each handler twice and a single click
            // would queue two actions.
            Target.CHANGE_CLICK -= OnChangeClick;
            Target.INSTANT_CHANGE_CLICK -= OnInstantChangeClick;
            Target.SELECT_RESOURCE_TYPE -= OnSelectBuilding;

            _activeFightsManager.CHANGED -= OnActiveFightsManagerChange;
        }

        #region Add items

        private void AddItems(List<BuildingRecord> changeTypeBuildings)
        {
            foreach (var building in changeTypeBuildings)
            {
                if (building.id != _startBuildingId)
                {
                    AddBuildingItem(building);
                }
            }
        }

        private void AddBuildingItem(BuildingRecord record)
        {
            var baseView = Target.AddChangeItem();
            baseView.SetBuildingId(record.id);

            // The icon comes from the record's shop prefab sprite.
            var sprite = _spriteManager.GetSprite(record.prefabShop);
            baseView.SetBuildingIcon(sprite);
        }

        #endregion

        private void OnSelectBuilding(ChangeTypeItemView itemView)
        {
            // Clicking the item that is already selected does nothing, so it is not validated
            // again.
            if (itemView.BuildingId != _selectedBuildingId)
            {
                if (_selectItem != null)
                {
                    _selectItem.Unselect();
                }

                _selectItem = itemView;

                _selectedBuildingId = itemView.BuildingId;
                _toBuildingId = itemView.BuildingId;

                SetBuildingParams(_toBuildingId);
            }
        }

        private void SetBuildingParams(int buildingId)
        {
            var record = _buildingRecordMap.GetBuildingRecord(buildingId);
            var name = record.name;

            Target.SetSelectBuildingName(_localizationManager.Get(name));

            // Validates quantity 1 with the resource filter and fills _validationResources, which
            // drives the price cells.
            _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeType, buildingId, 1, false, _itemFilter,
                                        out _validationResources);

            SetChangeTypePrice(_validationResources);

            // The instant price comes from requirement records, separately from the validation
            // above.
            CalculateInstantPrice();
            Target.InstantChangePrice(_instantPrice);
        }


        private void CalculateInstantPrice()
        {
            _instantPrice = 0;

            // Reads the target's change-type requirements with the last argument true and takes
            // the first entry that is an item whose id equals the crystal resource id; only its
            // value becomes the price.
            var requirementInstantResources = _requirementRecord.Get(GameObjectType.Building, GameActionType.ChangeType,
                                                                     _toBuildingId, 1, true);

            var itemInstantCost =
                requirementInstantResources.GetFirst(
                    x => x.id == (int)ResourceType.CRYSTAL && x.type == RequirementType.Item);

            if (itemInstantCost != null)
            {
                // For example, a matching entry with value 50 shows 50 on the instant button and
                // spends 50 crystals on click.
                _instantPrice = itemInstantCost.value;
            }
        }

        private void SetChangeTypePrice(List<ValidationResult> resources)
        {
            // Очищаем ячейки
            Target.ClearResources();

            int index = 0;
            // Заполняем ресурсы
            foreach (var resource in resources)
            {
                // A resource whose id is not in the name map is shown with an empty name.
                string nameRes = _resourceNameMap.ContainsKey(resource.RequirementItemRecord.id) ?
                    _localizationManager.Get(_resourceNameMap.GetValue(resource.RequirementItemRecord.id)) : string.Empty;

                Target.AddResource(resource.RequirementItemRecord, nameRes, index);
                // IsValid from validation marks each resource cell as affordable or not.
                Target.UpdateAvailableResource(resource.RequirementItemRecord.id, resource.IsValid);

                index++;
            }
        }


        private void OnChangeClick()
        {
            // Checked first, so the attack error wins over the missing-selection error.
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
            }
            else if (_selectedBuildingId == -1)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_bldng_ch_type_res"));
            }
            else
            {
                List<ValidationResult> validationResults;
                // Validates again with the empty filter so every requirement kind, not only
                // resources, goes to the action manager.
                _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeType, _toBuildingId, 1, false,
                                            RequirementItemFilter.Empty, out validationResults);

                _actionManager.AddAction(validationResults, new ActionChangeBuildingTypeData
                                                                   {
                                                                       Building = _data.Building,
                                                                       ToBuildingId = _toBuildingId,
                                                                       Instant = false,
                                                                   });
                // The window closes only after the action is queued.
                Close(false);
            }
        }

        private void OnInstantChangeClick()
        {
            if (_selectedBuildingId == -1)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_bldng_ch_type_res"));
            }
            else
            {
                // A price of 0 or below does nothing and shows no error.
                if (_instantPrice > 0)
                {
                    // Here the window closes before the action is queued.
                    Close(false);

                    // Spends the crystal price and carries two window paths, the upgrade info
                    // window and this window with the selected id; the change action is marked
                    // instant and keeps the price.
                    _actionManager.AddAction(
                        new ActionSpendResource((int)ResourceType.CRYSTAL, _instantPrice,
                                                  new PathWindow(Pirates.Managers.WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(_data.Building, false)), 
                                                  new PathWindow(Pirates.Managers.WindowId.CHANGE_TYPE, new ChangeBuildingTypeData(_data.Building, _selectedBuildingId))), 
                        new ActionChangeBuildingType(_data.Building, _toBuildingId, true, _instantPrice));
                }
            }
        }

        private void OnActiveFightsManagerChange()
        {
            // The normal change button is inactive while the base is under attack.
            Target.SetChangeTypeButtonActive(!_activeFightsManager.BaseUnderAttack);
        }

        /// <summary>
        /// Sets every static label from localization keys; ShowStart calls it only after a language
        /// change.
        /// </summary>
        private void Localize()
        {
            Target.SetChangeTypeBlockTitle(_localizationManager.Get("bldng_change_res"));
            Target.SetInstantChangeTypeBlockTitle(_localizationManager.Get("change_instant"));
            Target.SetTitle(_localizationManager.Get("bldng_ch_type_text"));
            Target.SetCooseResourceText(_localizationManager.Get("bldng_ch_type_res"));
            Target.SetChangeTypeButtonText(_localizationManager.Get("bldng_ch_type_button"));
            Target.SetInstantChangeTypeButtonText(_localizationManager.Get(UIText.Instant));
        }
    }
}
