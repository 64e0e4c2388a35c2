/*
 * Runs a window where the player picks items to buy or use for one goal, such as hero energy, hero
 * HP, hero experience, a boost, crates or a speed-up. When the window is shown, it reads the
 * window data and picks a strategy by the item action type. The strategy fills the item list,
 * nominal labels are attached, and the list is sorted, which may preselect the smallest item that
 * reaches the target; the result then goes to the view. While the window is shown, hero, VIP,
 * boost, item-removal and timer events refresh the progress values and move the selection to the
 * cheapest item that still covers what is left. Handlers added in ShowStart are removed in
 * HideStart, and those added in Mediate are removed in UnMediate.
 */
using Records.Initialization;
using Types;
namespace Pirates.UI.Mediators
{
    using System;
    using System.Collections.Generic;
    using Common.Data;
    using Injection;
    using Managers;
    using Records.Initialization;
    using Types;
    using UI.Strategies;
    using UI.Views;
    using UI.WindowsData;
    using UnityEngine;
    using Utilities;
    using global::Utilities.ExtensionsMethods;

    /// <summary>
    /// Медиатор для окна покупки и применения объектов.
    /// </summary>
    public class BuyAndUseObjectMediator : BaseWindowMediator<BuyAndUseObjectView>
    {
        /// <summary>
        /// Injected services. Only _itemMap, _boostsManager, _timeFormat and _vipManager are
        /// checked before use in some paths; every other service is used directly.
        /// </summary>
        [Inject]
        private ThingsManager           _thingsManager;
        [Inject]
        private VIPManager              _vipManager;
        [Inject]
        private global::Managers.ITimer _timer;
        [Inject]
        private TimeFormat              _timeFormat;
        [Inject]
        private HeroManager             _heroManager;
        [Inject]
        private IInjector               _injector;
        [Inject]
        private global::Records.ItemsMap _itemMap;
        [Inject]
        private BoostsManager           _boostsManager;
        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager     _localizationManager;

        /// <summary>
        /// Current window data, read by nearly every handler. It starts as the Data passed to the
        /// window and is replaced wholesale by OnItemClick when a boost is activated.
        /// </summary>
        private BuyAndUseObjectData                                                   _data;
        /// <summary>
        /// Built once in Mediate. Action types missing from this map, such as AddCrates or
        /// Acceleration, use _defaultStrategy.
        /// </summary>
        private Dictionary<ItemActionType, BuyAndUseObjectWindowStrategy>             _actionTypeToStrategyMap;
        private BuyAndUseObjectWindowStrategy                                         _defaultStrategy;
        /// <summary>
        /// Strategy for the current data. HideStart sets it to null, so after a hide OnItemApply
        /// and OnDataUpdated no longer rebuild or use items.
        /// </summary>
        private BuyAndUseObjectWindowStrategy                                         _strategy;
        /// <summary>
        /// Item currently marked selected by a best-choice sort or a reselection. UnSelectItem sets
        /// it to null, and OnSelectItemHandler then does nothing.
        /// </summary>
        private ObjectData                                                            _selectedItem;
        /// <summary>
        /// Record whose param is the time threshold for the next automatic reselection. It is reset
        /// to null whenever the selection changes so that OnSelectItemHandler works it out again.
        /// </summary>
        private ItemRecord                                                            _nextItemRecord;

        /// <summary>
        /// The states that count as a progress view. ShowStart, SetData and HideStart use this to
        /// decide whether TICK is attached to the timer.
        /// </summary>
        private bool IsProgressView => _data && (_data.State == ViewState.ProgressBar || _data.State == ViewState.HeroEnergy
                                                || _data.State == ViewState.Boosts || _data.State == ViewState.Vip
                                                || _data.State == ViewState.HeroHP);

        /// <summary>
        /// CreateOrGetStrategy reads the map built here, so this must run before ShowStart or
        /// SetData. The view's apply event is hooked once per mediation and unhooked in UnMediate.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            this.InitializeActionDictionary();
            this.Target.APPLY_ITEM += this.OnItemApply;
            this._localizationManager.LocalizationChanged += this.LocalizationChanged;
        }

        /// <summary>
        /// If Data is not a BuyAndUseObjectData, the cast gives null and the window closes before
        /// it subscribes to anything.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            this._data = this.Data as BuyAndUseObjectData;
            if (!this._data)
            {
                this.Close();
                return;
            }

            this._vipManager.CHANGE += this.VipManagerChange;
            this._heroManager.OnChangeExperience += this.OnChangeExperienceHandler;
            this._heroManager.OnChangeEnergy += this.OnChangeEnergyHandler;
            this._heroManager.OnChangeHp += this.OnChangeHp;
            this._thingsManager.RemovedItem += this.OnDataUpdated;
            this._boostsManager.BoostActivated += this.BoostActivated;

            // Falls back to HeroExp when no action type can be read from the data.
            ItemActionType actionType = this._data?.ActionType ?? ItemActionType.HeroExp;
            this._strategy = this.CreateOrGetStrategy(actionType);
            if (this._strategy != null)
            {
                // The order matters. The strategy builds the list, nominals are attached to those
                // items, sorting reorders the list and may preselect an item, and localization is
                // applied to the final data.
                this._data.ItemsData = this._strategy.GetResourceData(this._data);
                this.AddItemNominal(_data);
                this.SortItems();
                this._strategy.LocalizateData(this._data);
            }

            if (this.IsProgressView)
            {
                this._timer.TICK += this.TICK;
            }

            this.Target.SetData(this._data);
            this.Target.ResetScrollPosition();


            // Links the first item's buy button under a UI key. UnlinkUIs in HideStart removes the
            // link.
            LinkUIKey(UILinkKey.BuyAndUseObjectView_BuyAndUseObjectItemView_First_BuyItemButton, Target.FirstBuyItemButton);

        }

        /// <summary>
        /// Mirrors the subscriptions made in ShowStart. Dropping the strategy here makes later
        /// apply requests do nothing.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            this._strategy = null;
            this._thingsManager.RemovedItem -= this.OnDataUpdated;
            this._vipManager.CHANGE -= this.VipManagerChange;
            this._heroManager.OnChangeExperience -= this.OnChangeExperienceHandler;
            this._heroManager.OnChangeEnergy -= this.OnChangeEnergyHandler;
            this._heroManager.OnChangeHp -= this.OnChangeHp;

            if (this.IsProgressView)
            {
                this._timer.TICK -= this.TICK;
            }

            this._boostsManager.BoostActivated -= this.BoostActivated;
            UnlinkUIs();
        }

        /// <summary>
        /// Undoes the two hooks made in Mediate.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();
            this.Target.APPLY_ITEM -= this.OnItemApply;
            this._localizationManager.LocalizationChanged -= this.LocalizationChanged;
        }

        /// <summary>
        /// Any boost activation rebuilds the window for the current category through OnItemClick,
        /// which switches the data to a Boost action.
        /// </summary>
        private void BoostActivated(IdLevel obj)
        {
            this.OnItemClick(this._data.CategoryName);
        }

        /// <summary>
        /// Builds new data for category type with ActionType Boost. If a boost of that category is
        /// active, the state becomes Boosts and the main item and progress source come from that
        /// boost. Otherwise the state is a cast -1, which is not Boosts, and no progress source is
        /// set, so TICK returns early.
        /// </summary>
        private void OnItemClick(string type)
        {
            if (this._itemMap == null)
            {
                return;
            }

            var buyAndUseObjectData = new BuyAndUseObjectData
            {
                Title      = type,
                ActionType = ItemActionType.Boost
            };

            var boost = this.GetActiveBoost(type);
            buyAndUseObjectData.State = boost != null ? ViewState.Boosts : (ViewState) (-1);
            if (boost != null)
            {
                buyAndUseObjectData.Boost = boost;
                var mainBoostRecord = this._itemMap.GetItemByIdAndLevel(boost.id, boost.level);
                if (mainBoostRecord != null)
                {
                    buyAndUseObjectData.MainItem                 = new ObjectData();
                    buyAndUseObjectData.MainItem.Icon            = this._spriteManager.GetSprite(mainBoostRecord.icon);
                    buyAndUseObjectData.MainItem.Title           = this._localizationManager.Get(mainBoostRecord.name);
                    buyAndUseObjectData.MainItem.Description     = this._localizationManager.Get(mainBoostRecord.description);
                    // The lambda captures the boost, so each TICK reads its current RemainingTime
                    // rather than a value copied at this moment.
                    buyAndUseObjectData.ProgressAction           = () => boost.RemainingTime;
                }
            }

            buyAndUseObjectData.CategoryName = type;
            this._data                       = buyAndUseObjectData;

            this.SetData();
        }

        /// <summary>
        /// Reapplies the current data the way ShowStart does, but without sorting. It passes true
        /// to the view's SetData and re-evaluates the timer subscription for the new state.
        /// </summary>
        private void SetData()
        {
            if (!this._data)
            {
                this.Close();
                return;
            }

            ItemActionType actionType = this._data?.ActionType ?? ItemActionType.HeroExp;

            this._strategy = this.CreateOrGetStrategy(actionType);

            if (this._strategy != null)
            {
                this._data.ItemsData = this._strategy.GetResourceData(this._data);
                this.AddItemNominal(_data);
                this._strategy.LocalizateData(this._data);
            }

            // Removing the handler first means a switch between two progress views never adds TICK
            // twice. Removing a handler that is not attached does nothing on a standard C# event.
            this._timer.TICK -= this.TICK;

            if (this.IsProgressView)
            {
                this._timer.TICK += this.TICK;
            }

            this.Target.SetData(this._data, true);
        }

        /// <summary>
        /// Returns the first non-null active boost whose category string equals type. It returns
        /// null when the manager is missing or has no active boosts.
        /// </summary>
        private BoostItem GetActiveBoost(string type)
        {
            if (_boostsManager == null || _boostsManager.ActiveBoosts.IsNullOrEmpty())
            {
                return null;
            }

            foreach (var boost in _boostsManager.ActiveBoosts)
            {
                if (boost == null)
                {
                    continue;
                }

                var category  = this._boostsManager.GetBoostCategory(boost.id);
                switch (category)
                {
                    // This pattern is plain string equality, so a null category matches only a
                    // null type.
                    case var expression when expression == type:
                    {
                        return boost;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Chooses a sort by SortType. Any other value leaves the order the strategy produced.
        /// </summary>
        private void SortItems()
        {
            if (!this._data)
            {
                return;
            }

            switch (this._data.SortType)
            {
                case SortType.BestChoise:
                    this.SortBestChoise();
                    break;
                case SortType.IncreaseNominal:
                    this.IncreaseNominal();
                    break;
                case SortType.DecreaseNominal:
                    this.DecreaseNominal();
                    break;
                case SortType.Ordinary:
                    this.OrdinarySort();
                    break;
            }
        }

        /// <summary>
        /// Player-owned items come first, then items with the larger param.
        /// </summary>
        private void OrdinarySort()
        {
            if (!this._data || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            this._data.ItemsData.ObjectsData.Sort(this.OrdinaryIncreaseComparer);
        }

        /// <summary>
        /// Ascending order. AddCrates items are ranked by total crate count rather than by param.
        /// </summary>
        private void IncreaseNominal()
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            if (this._data.ActionType == ItemActionType.AddCrates)
            {
                this._data.ItemsData.ObjectsData.Sort(this.AddCratesIncreaseComparer);
                return;
            }

            this._data.ItemsData.ObjectsData.Sort(this.IncreaseComparer);
        }

        /// <summary>
        /// Descending order, with the same AddCrates exception as IncreaseNominal.
        /// </summary>
        private void DecreaseNominal()
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            if (this._data.ActionType == ItemActionType.AddCrates)
            {
                this._data.ItemsData.ObjectsData.Sort(this.AddCratesDecreaseComparer);
                return;
            }

            this._data.ItemsData.ObjectsData.Sort(this.DecreaseComparer);
        }

        /// <summary>
        /// Picks the smallest item whose param reaches TargetValue, then moves that item and
        /// everything smaller to the front. Example: params 10, 20, 50, 100 with a target of 30
        /// sort ascending, and 50 is chosen. Reversed, the list is 100, 50, 20, 10, so index is 1
        /// and count is 3, and the list becomes 50, 20, 10, 100. If no item reaches the target, the
        /// list stays descending and nothing is selected.
        /// </summary>
        private void SortBestChoise()
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty() || !this._data.NeedToSort)
            {
                return;
            }

            if (this._data.ActionType == ItemActionType.AddCrates)
            {
                this.SortAddCratesItems();
                return;
            }

            this._data.ItemsData.ObjectsData.Sort(this.IncreaseComparer);
            ObjectData chosenItem = null;
            foreach (var objectData in this._data.ItemsData.ObjectsData)
            {
                if (!objectData)
                {
                    continue;
                }

                var record = this._itemMap.GetItemByIdAndLevel(objectData.ID, objectData.Level);
                if (record == null)
                {
                    continue;
                }

                if (record.param < this._data.TargetValue)
                {
                    continue;
                }

                chosenItem = objectData;
                break;
            }

            this._data.ItemsData.ObjectsData.Reverse();
            if (chosenItem)
            {
                chosenItem.IsSelected = true;
                this._selectedItem = chosenItem;
                // Clearing the threshold makes the timer handler work out the next reselection
                // point from the new selection.
                this._nextItemRecord = null;
                int index = this._data.ItemsData.ObjectsData.IndexOf(chosenItem);
                int count = this._data.ItemsData.ObjectsData.Count - index;
                var rangeList = this._data.ItemsData.ObjectsData.GetRange(index, count);
                this._data.ItemsData.ObjectsData.RemoveRange(index, count);
                this._data.ItemsData.ObjectsData.InsertRange(0, rangeList);
            }
        }

        /// <summary>
        /// Same as SortBestChoise, but each item is measured by the crate total of its record.
        /// Items whose records have no items are skipped.
        /// </summary>
        private void SortAddCratesItems()
        {
            this._data.ItemsData.ObjectsData.Sort(this.AddCratesIncreaseComparer);
            ObjectData chosenItem = null;
            foreach (var objectData in this._data.ItemsData.ObjectsData)
            {
                if (!objectData)
                {
                    continue;
                }

                var record = this._itemMap.GetItemByIdAndLevel(objectData.ID, objectData.Level);
                if (record == null || record.items.IsNullOrEmpty())
                {
                    continue;
                }

                var value = this.GetAddCratesItemQuantity(record);
                if (value < this._data.TargetValue)
                {
                    continue;
                }
                chosenItem = objectData;
                break;
            }

            this._data.ItemsData.ObjectsData.Reverse();
            if (chosenItem)
            {
                chosenItem.IsSelected = true;
                this._selectedItem = chosenItem;
                this._nextItemRecord = null;
                int index = this._data.ItemsData.ObjectsData.IndexOf(chosenItem);
                int count = this._data.ItemsData.ObjectsData.Count - index;
                var rangeList = this._data.ItemsData.ObjectsData.GetRange(index, count);
                this._data.ItemsData.ObjectsData.RemoveRange(index, count);
                this._data.ItemsData.ObjectsData.InsertRange(0, rangeList);
            }
        }

        /// <summary>
        /// Returns 0 when either item or record is missing, so that pair counts as equal. List.Sort
        /// is not stable, so equal items may change places.
        /// </summary>
        private int AddCratesIncreaseComparer(ObjectData item1, ObjectData item2)
        {
            if (!item1 || !item2)
            {
                return 0;
            }

            var record1 = this._itemMap.GetItemByIdAndLevel(item1.ID, item1.Level);
            var record2 = this._itemMap.GetItemByIdAndLevel(item2.ID, item2.Level);
            if (record1 == null || record2 == null || record1.items.IsNullOrEmpty() || record2.items.IsNullOrEmpty())
            {
                return 0;
            }
            var param1 = this.GetAddCratesItemQuantity(record1);
            var param2 = this.GetAddCratesItemQuantity(record2);
            if (param1 == param2)
            {
                return 0;
            }

            return param1 < param2 ? -1 : 1;
        }

        /// <summary>
        /// The mirror of AddCratesIncreaseComparer, putting the larger crate totals first.
        /// </summary>
        private int AddCratesDecreaseComparer(ObjectData item1, ObjectData item2)
        {
            if (!item1 || !item2)
            {
                return 0;
            }

            var record1 = this._itemMap.GetItemByIdAndLevel(item1.ID, item1.Level);
            var record2 = this._itemMap.GetItemByIdAndLevel(item2.ID, item2.Level);
            if (record1 == null || record2 == null || record1.items.IsNullOrEmpty() || record2.items.IsNullOrEmpty())
            {
                return 0;
            }
            var param1 = this.GetAddCratesItemQuantity(record1);
            var param2 = this.GetAddCratesItemQuantity(record2);
            if (param1 == param2)
            {
                return 0;
            }

            return param1 < param2 ? 1 : -1;
        }

        /// <summary>
        /// Orders by record param, smallest first. A missing record or an equal param gives 0.
        /// </summary>
        private int IncreaseComparer(ObjectData item1, ObjectData item2)
        {
            if (!item1 || !item2)
            {
                return 0;
            }

            var record1 = this._itemMap.GetItemByIdAndLevel(item1.ID, item1.Level);
            var record2 = this._itemMap.GetItemByIdAndLevel(item2.ID, item2.Level);
            if (record1 == null || record2 == null || record1.param.Equals(record2.param))
            {
                return 0;
            }

            return record1.param < record2.param ? -1 : 1;
        }

        /// <summary>
        /// Orders by record param, largest first.
        /// </summary>
        private int DecreaseComparer(ObjectData item1, ObjectData item2)
        {
            if (!item1 || !item2)
            {
                return 0;
            }

            var record1 = this._itemMap.GetItemByIdAndLevel(item1.ID, item1.Level);
            var record2 = this._itemMap.GetItemByIdAndLevel(item2.ID, item2.Level);
            if (record1 == null || record2 == null || record1.param.Equals(record2.param))
            {
                return 0;
            }

            return record1.param < record2.param ? 1 : -1;
        }

        /// <summary>
        /// Items owned by the player sort before items not owned. Within the same ownership, the
        /// larger param comes first.
        /// </summary>
        private int OrdinaryIncreaseComparer(ObjectData item1, ObjectData item2)
        {
            if (!item1 || !item2)
            {
                return 0;
            }

            if (item1.IsBelongToPlayer && !item2.IsBelongToPlayer)
            {
                return -1;
            }

            if (!item1.IsBelongToPlayer && item2.IsBelongToPlayer)
            {
                return 1;
            }

            var record1 = this._itemMap.GetItemByIdAndLevel(item1.ID, item1.Level);
            var record2 = this._itemMap.GetItemByIdAndLevel(item2.ID, item2.Level);
            if (record1 == null || record2 == null || record1.param.Equals(record2.param))
            {
                return 0;
            }

            return record1.param < record2.param ? 1 : -1;
        }

        /// <summary>
        /// Adds up count over the non-null entries. Example: entries with counts 3 and 5 give 8,
        /// and a null record or empty items give 0.
        /// </summary>
        private int GetAddCratesItemQuantity(ItemRecord record)
        {
            if (record == null || record.items.IsNullOrEmpty())
            {
                return 0;
            }

            var result = 0;
            foreach (var item in record.items)
            {
                if (item == null)
                {
                    continue;
                }

                result += item.count;
            }

            return result;
        }

        /// <summary>
        /// Action types without an entry in the map get the shared default strategy.
        /// </summary>
        private BuyAndUseObjectWindowStrategy CreateOrGetStrategy(ItemActionType actionType)
        {
            return this._actionTypeToStrategyMap.ContainsKey(actionType) ? this._actionTypeToStrategyMap[actionType] : this._defaultStrategy;
        }

        /// <summary>
        /// Creates new strategy instances and passes each one to the injector, including the
        /// default, before any of them is used.
        /// </summary>
        private void InitializeActionDictionary()
        {
            _defaultStrategy = new BuyAndUseObjectWindowStrategy();
            this._injector.Inject(this._defaultStrategy);
            this._actionTypeToStrategyMap = new Dictionary<ItemActionType, BuyAndUseObjectWindowStrategy>
                                            {
                                                {ItemActionType.ExtractRune, new ExtractRuneWindowStrategy()},
                                                {ItemActionType.HeroEnergy, new HeroEnergyWindowStrategy()},
                                                {ItemActionType.HeroExp, new HeroExpWindowStrategy()},
                                                {ItemActionType.HeroHP, new HeroHPWindowStrategy()},
                                                {ItemActionType.Boost, new BoostWindowStrategy()},
                                            };
            foreach (var strategy in this._actionTypeToStrategyMap.Values)
            {
                this._injector.Inject(strategy);
            }
        }

        /// <summary>
        /// Clamps the hero's HP into the range 0 to the maximum; for example, HP 120 with a maximum
        /// of 100 shows 100. The int casts drop any fractional part.
        /// </summary>
        private void OnChangeHp()
        {
            if (this._data != null && this._data.State == ViewState.HeroHP)
            {
                this._data.MinProgressValue  = 0;
                this._data.MaxProgressValue  = _heroManager.MaxHPValue;
                this._data.CurrentPoints     = Mathf.Clamp((int) _heroManager.HP, (int) this._data.MinProgressValue, (int) this._data.MaxProgressValue);
                this.Target.UpdateProgressDataHandler(this._data);
            }
        }

        /// <summary>
        /// Unlike the HP handler, the energy value is not clamped to the maximum.
        /// </summary>
        private void OnChangeEnergyHandler()
        {
            if (this._data != null && this._data.State == ViewState.HeroEnergy)
            {
                this._data.MinProgressValue  = 0;
                this._data.MaxProgressValue  = _heroManager.MaxEnergyLevel;
                this._data.CurrentPoints     = (int) _heroManager.Energy;
                this.Target.UpdateProgressDataHandler(this._data);
            }
        }

        /// <summary>
        /// Example: at level 3 with GetMaxHeroExperience(3) = 300, GetMaxHeroExperience(4) = 500
        /// and 420 experience, the bar runs from 300 to 500 and the target is 80. At max level the
        /// current level's threshold is used for both the total and the target.
        /// </summary>
        private void OnChangeExperienceHandler()
        {
            if (this._data != null && this._data.State == ViewState.HeroExp)
            {
                this._data.CurrentPoints     = this._heroManager.Experience;
                this._data.CurrentLevel      = this._heroManager.Level;
                int heroLevel                = this._heroManager.IsMaxLevel ? this._heroManager.Level : this._heroManager.Level + 1;
                this._data.TotalLevelPoints  = this._heroManager.GetMaxHeroExperience(heroLevel);
                this._data.MinProgressValue  = this._heroManager.GetMaxHeroExperience(this._heroManager.Level);
                this._data.TargetValue       = this._heroManager.GetMaxHeroExperience(heroLevel) - this._heroManager.Experience;
                this.Target.UpdateProgressDataHandler(this._data);
            }
        }

        /// <summary>
        /// Polls ProgressAction on every tick. When the remaining time reaches zero or less, it
        /// shows a zero reading and closes the window; otherwise it updates the view and checks
        /// whether the selection should move down.
        /// </summary>
        private void TICK()
        {
            if (this.Target == null || !this._data || this._data.ProgressAction == null)
            {
                return;
            }

            var remainingTime = this._data.ProgressAction();
            if (remainingTime <= 0.0f)
            {
                if (this._timeFormat != null)
                {
                    this.Target.TickHandler(0.0f, _timeFormat.BuildFormat(0.0f));
                }

                this.Close();
                return;
            }

            if (this._timeFormat != null)
            {
                this.Target.TickHandler(Mathf.Clamp(remainingTime, 0, remainingTime), _timeFormat.BuildFormat(remainingTime));
            }

            this.OnSelectItemHandler(remainingTime);
        }

        /// <summary>
        /// Moves the selection to a smaller item as the remaining time falls. Example: with the
        /// list 50, 20, 10, 100 and 50 selected, the next item is 20, so the threshold is 20. When
        /// the time drops to 19, FindBestChoiseItem picks 20, and the threshold then becomes 10.
        /// </summary>
        private void OnSelectItemHandler(float time)
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty() || !this._selectedItem)
            {
                return;
            }

            if (this._nextItemRecord != null && this._selectedItem.ID == this._nextItemRecord.id && this._selectedItem.Level == this._nextItemRecord.level)
            {
                return;
            }

            if (this._nextItemRecord == null)
            {
                var nextItem = this.GetNextItem(this._selectedItem);
                if (nextItem == null)
                {
                    return;
                }

                this._nextItemRecord = _itemMap.GetItemByIdAndLevel(nextItem.ID, nextItem.Level);
                var selectedItem = this._itemMap.GetItemByIdAndLevel(this._selectedItem.ID, this._selectedItem.Level);
                // If the next item's param is larger than the selected one's, the end of the
                // smaller items has been reached. The threshold is set to the selected record
                // itself, which stops the reselection.
                if (selectedItem != null && selectedItem.param < this._nextItemRecord.param)
                {
                    this._nextItemRecord = selectedItem;
                    return;
                }
            }
            

            if (this._nextItemRecord == null)
            {
                return;
            }

            // While the remaining time is still at or above the next item's param, the current
            // selection is kept.
            if (time >= this._nextItemRecord.param)
            {
                return;
            }

            var bestItemChoise = this.FindBestChoiseItem(time);
            if (bestItemChoise)
            {
                this.SelectItem(bestItemChoise);
                this._selectedItem = bestItemChoise;
                this._nextItemRecord = null;
            }
        }

        /// <summary>
        /// Returns the item after the given one, or null if it is the last. An item not found in
        /// the list gives IndexOf -1, so the first item is returned.
        /// </summary>
        private ObjectData GetNextItem(ObjectData item)
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return null;
            }

            var index = this._data.ItemsData.ObjectsData.IndexOf(item);
            index++;
            return this._data.ItemsData.ObjectsData.IsIndexInRange(index) ? this._data.ItemsData.ObjectsData[index] : null;
        }

        /// <summary>
        /// Closes the window when the maximum VIP level is reached. Otherwise the target is the
        /// points still needed; for example, 700 of 1000 points gives 300.
        /// </summary>
        private void VipManagerChange()
        {
            if (this._vipManager)
            {
                if (this._vipManager.Level == this._vipManager.MaxLevelsCount)
                {
                    this.Close();
                    return;
                }

                this._data.CurrentLevel      = this._vipManager.Level;
                this._data.CurrentPoints     = this._vipManager.Points;
                this._data.MinProgressValue  = 0;
                this._data.TotalLevelPoints  = this._vipManager.NextLevelPoints;
                this._data.TargetValue = this._vipManager.NextLevelPoints - this._vipManager.Points;
            }

            this.Target.UpdateProgressDataHandler(this._data);
        }

        /// <summary>
        /// Runs when an item is removed. It rebuilds and sorts the list, then lets the handler for
        /// the removed item's action type reselect. Each handler returns true only after SelectItem
        /// has already sent the data to the view. Here sorting runs after localization, unlike in
        /// ShowStart.
        /// </summary>
        private void OnDataUpdated(IdLevelCount itemInfo)
        {
            if (!this._data)
            {
                this.Close();
                return;
            }

            if (this._strategy != null)
            {
                this._data.ItemsData = this._strategy.GetResourceData(this._data);
                this.AddItemNominal(_data);
                this._strategy.LocalizateData(this._data);
                this.SortItems();
            }

            var record = this._itemMap.GetItemByIdAndLevel(itemInfo.id, itemInfo.level);
            if (record == null)
            {
                return;
            }

            // The &= operator on bool does not short-circuit, so all four handlers run. The view
            // is refreshed here only when none of them reported that it had already refreshed.
            var dataIsTaken = !this.OnApplyHeroEnergyItem(record);
            dataIsTaken &= !this.OnApplyHeroHPItem(record);
            dataIsTaken &= !this.OnSpeedUpItem(record);
            dataIsTaken &= !this.OnApplyAddCratesItem(record);

            if (dataIsTaken)
            {
                this.Target.SetData(this._data, true);
            }
        }

        /// <summary>
        /// CalculatingTargetValue uses -1 to mean not yet started, and it is then copied from
        /// TargetValue. Each used crate item subtracts its total; for example, a target of 10 minus
        /// a used item of 4 leaves 6, and the smallest item with at least 6 crates is selected.
        /// Once the value goes below zero, the selection is cleared.
        /// </summary>
        private bool OnApplyAddCratesItem(ItemRecord record)
        {
            if (record == null || record.actionType != ItemActionType.AddCrates || record.items.IsNullOrEmpty())
            {
                return false;
            }

            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return false;
            }

            var recordValue = GetAddCratesItemQuantity(record);
            if (this._data.CalculatingTargetValue == -1)
            {
                this._data.CalculatingTargetValue = this._data.TargetValue;
            }

            this._data.CalculatingTargetValue -= (recordValue);
            if (this._data.CalculatingTargetValue < 0)
            {
                this.UnSelectItem();
                return false;
            }
            var bestItemChoise = this.FindBestChoiseItemAddCrates(this._data.CalculatingTargetValue);
            if (bestItemChoise)
            {
                this.SelectItem(bestItemChoise);
                this._selectedItem = bestItemChoise;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The room left after this item is Max - (Current + param). Example: a maximum of 100, a
        /// current value of 60 and a used item of 25 leave 15, so the smallest item with a param of
        /// at least 15 is selected. A negative result clears the selection.
        /// </summary>
        private bool OnApplyHeroEnergyItem(ItemRecord record)
        {
            if (record == null || record.actionType != ItemActionType.HeroEnergy)
            {
                return false;
            }

            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return false;
            }

            var maxValue = this._data.MaxProgressValue - (this._data.CurrentPoints + record.param);
            if (maxValue < 0)
            {
                this.UnSelectItem();
                return false;
            }

            var bestItemChoise = this.FindBestChoiseItem(maxValue);
            if (bestItemChoise)
            {
                this.SelectItem(bestItemChoise);
                this._selectedItem = bestItemChoise;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same calculation as the energy handler, applied to the HP progress values.
        /// </summary>
        private bool OnApplyHeroHPItem(ItemRecord record)
        {
            if (record == null || record.actionType != ItemActionType.HeroHP)
            {
                return false;
            }

            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return false;
            }

            var maxValue = this._data.MaxProgressValue - (this._data.CurrentPoints + record.param);
            if (maxValue < 0)
            {
                this.UnSelectItem();
                return false;
            }

            var bestItemChoise = this.FindBestChoiseItem(maxValue);
            if (bestItemChoise)
            {
                this.SelectItem(bestItemChoise);
                this._selectedItem = bestItemChoise;
                return true;
            }

            return false;
        }

        /// <summary>
        /// For Acceleration items, the target is the remaining time minus the used item's param.
        /// ProgressAction is called without a null check, so it must be set whenever an
        /// Acceleration item is removed.
        /// </summary>
        private bool OnSpeedUpItem(ItemRecord record)
        {
            if (record == null)
            {
                return false;
            }

            if (record.actionType == ItemActionType.Acceleration)
            {
                if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
                {
                    return false;
                }

                var targetValue = this._data.ProgressAction() - record.param;
                var bestItemChoise = this.FindBestChoiseItem(targetValue);
                if (bestItemChoise)
                {
                    this.SelectItem(bestItemChoise);
                    this._selectedItem = bestItemChoise;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The object casts compare references and bypass any overloaded equality on ObjectData.
        /// Only the given instance ends up selected, and the view is refreshed.
        /// </summary>
        private void SelectItem(ObjectData item)
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            foreach (var objectData in this._data.ItemsData.ObjectsData)
            {
                if (objectData == null)
                {
                    continue;
                }

                objectData.IsSelected = (object) objectData == (object) item;
            }

            this.Target.SetData(this._data, true);
        }

        /// <summary>
        /// Clears every flag and the tracked selection, so OnSelectItemHandler stops until an item
        /// is selected again.
        /// </summary>
        private void UnSelectItem()
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            foreach (var objectData in this._data.ItemsData.ObjectsData)
            {
                if (objectData == null)
                {
                    continue;
                }

                objectData.IsSelected = false;
            }

            this._selectedItem = null;
            this.Target.SetData(this._data, true);
        }

        /// <summary>
        /// Returns the item with the smallest crate total that is still at least targetValue; on a
        /// tie, the earlier item stays. A missing record counts as 0 crates. Example: totals 12, 8
        /// and 5 with a target of 6 give 8.
        /// </summary>
        private ObjectData FindBestChoiseItemAddCrates(float targetValue)
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return null;
            }

            ObjectData bestChoice = null;
            foreach (var objectData in this._data.ItemsData.ObjectsData)
            {
                if (!objectData)
                {
                    continue;
                }
                var record = this._itemMap.GetItemByIdAndLevel(objectData.ID, objectData.Level);
                var recordValue = this.GetAddCratesItemQuantity(record);

                if (recordValue >= targetValue)
                {
                    if (bestChoice == null)
                    {
                        bestChoice = objectData;
                    }
                    else
                    {
                        var bestChoiceRecord = this._itemMap.GetItemByIdAndLevel(bestChoice.ID, bestChoice.Level);
                        if (bestChoiceRecord == null)
                        {
                            continue;
                        }
                        var bestRecordValue = this.GetAddCratesItemQuantity(bestChoiceRecord);

                        if (recordValue < bestRecordValue)
                        {
                            bestChoice = objectData;
                        }
                    }
                }
            }

            return bestChoice;
        }

        /// <summary>
        /// Returns the item with the smallest param that is still at least targetValue, or null if
        /// none reaches it; on a tie, the earlier item stays. Example: params 50, 20 and 10 with a
        /// target of 15 give 20.
        /// </summary>
        private ObjectData FindBestChoiseItem(float targetValue)
        {
            if (!this._data || this._data.ItemsData == null || this._data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return null;
            }

            ObjectData bestChoice = null;
            foreach (var objectData in this._data.ItemsData.ObjectsData)
            {
                if (!objectData)
                {
                    continue;
                }

                var record = this._itemMap.GetItemByIdAndLevel(objectData.ID, objectData.Level);
                if (record == null)
                {
                    continue;
                }

                if (record.param >= targetValue)
                {
                    if (bestChoice == null)
                    {
                        bestChoice = objectData;
                    }
                    else
                    {
                        var bestChoiceRecord = this._itemMap.GetItemByIdAndLevel(bestChoice.ID, bestChoice.Level);
                        if (bestChoiceRecord == null)
                        {
                            continue;
                        }

                        if (bestChoiceRecord.param > record.param)
                        {
                            bestChoice = objectData;
                        }
                    }
                }
            }

            return bestChoice;
        }

        /// <summary>
        /// Gives each listed item a nominal text that the things manager builds from the item's
        /// record.
        /// </summary>
        private void AddItemNominal(BuyAndUseObjectData data)
        {
            if (data == null || data.ItemsData == null || data.ItemsData.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            foreach (var item in data.ItemsData.ObjectsData)
            {
                if (item == null)
                {
                    continue;
                }

                item.Nominal = this._thingsManager.GetNominalDescription(this._itemMap.GetItemByIdAndLevel(item.ID, item.Level));
            }
        }

        /// <summary>
        /// A language change only clears the view's content; this mediator does not rebuild the
        /// data.
        /// </summary>
        private void LocalizationChanged()
        {
            this.Target.ClearContent();
        }

        /// <summary>
        /// Passes the chosen item, the current data and this window's Id to the active strategy.
        /// After HideStart, the strategy is null and nothing happens.
        /// </summary>
        private void OnItemApply(ObjectData data)
        {
            if (_strategy != null)
            {
                this._strategy.UseItem(data, this._data, this.Id);
            }
        }
    }
}
