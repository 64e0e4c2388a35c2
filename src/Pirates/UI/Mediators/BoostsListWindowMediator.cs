/*
 * Runs the boosts list window: it builds one entry per boost category from the player's owned
 * boost items and the active boosts, then hands localized labels and entries to
 * BoostsListWindowView. A click on an entry opens the buy-and-use window. While shown,
 * BoostsManager changes rebuild the whole list, while timer ticks only refresh countdown texts in
 * place. Click handling is attached in Mediate and detached in UnMediate, the manager and tick
 * handlers in ShowStart and HideStart. Whenever rebuilt data comes back null, the window closes
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Injection;
using Pirates.Managers;
using Records.Initialization;
using Utilities.ExtensionsMethods;
using Pirates.UI.BoostListWindow.Data;
using Pirates.UI.WindowsData;
using Types;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class BoostsListWindowMediator : BaseWindowMediator<BoostsListWindowView>
    {
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Inject]
        private ThingsManager _thingsMahager;
        [Inject]
        private global::Records.ItemsMap _itemsMap;
        [Inject]
        private BoostsManager _boostsManager;
        [Inject]
        private global::Managers.TimerManager _timeManager;
        [Inject]
        private Utilities.TimeFormat _timeFormat;

        private BoostListEntities _boostListEntities;
        /// <summary>
        /// Builds a new label set on every read and also stores it in _boostListEntities; without a
        /// localization manager the read returns null while the field keeps an empty set.
        /// </summary>
        private BoostListEntities _boostListEntitiesProp
        {
            get
            {
                _boostListEntities = new BoostListEntities();
                if (_localizationManager == null)
                    return null;

                _boostListEntities.Title = _localizationManager.Get("boosts");

                _boostListEntities.Attack = _localizationManager.Get(UIText.Attack);
                _boostListEntities.ResProduction = _localizationManager.Get("res_production");
                _boostListEntities.Defence = _localizationManager.Get(UIText.Defence);
                _boostListEntities.HeroExp = _localizationManager.Get("hero_exp");
                _boostListEntities.Marches = _localizationManager.Get("marches");
                _boostListEntities.ResProductionWood = _localizationManager.Get("res_production_wood");
                _boostListEntities.ResProductionFood = _localizationManager.Get("res_production_food");
                _boostListEntities.ResProductionOre = _localizationManager.Get("res_production_ore");
                _boostListEntities.ResProductionStone = _localizationManager.Get("res_production_stone");
                _boostListEntities.ResProductionGold = _localizationManager.Get("res_production_gold");
                _boostListEntities.UserCitySkin = _localizationManager.Get("user_city_skin");
                _boostListEntities.ArmyFood = _localizationManager.Get("army_food");
                _boostListEntities.UnitCreationBuff = _localizationManager.Get("unit_creation_buff");
                _boostListEntities.BldngCreationBuff = _localizationManager.Get("bldng_creation_buff");
                _boostListEntities.ResearchesCreationBuff = _localizationManager.Get("researches_creation_buff");
                _boostListEntities.Shield = _localizationManager.Get("shield");
                _boostListEntities.Available = _localizationManager.Get(UIText.Available);

                return _boostListEntities;
            }
        }

        private BoostListData _data;
        private string _previousClickedType;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target != null)
            {
                // Labels are pushed here as well, before any data is shown.
                Target.BoostListEntities = _boostListEntitiesProp;
                Target.OnItemClick += OnItemClick;
            }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // HideStart removes exactly these two handlers, so any subscription added here needs a
            // matching removal there.
            _boostsManager.OnChanged += BoostsManagerOnChanged;

            if (_timeManager != null)
            {
                _timeManager.TICK += TICK;
            }

            // Data is rebuilt on every show, so counts and timers reflect the manager at that
            // moment; with nothing to show, the window closes before SetData is called.
            _data = GetData();
            if (_data == null)
            {
                Close(false);
                return;
            }

            Target.BoostListEntities = _boostListEntitiesProp;
            Target.SetData(_data);
        }

        public override void HideStart()
        {
            base.HideStart();

            _boostsManager.OnChanged -= BoostsManagerOnChanged;
            if (_timeManager != null)
            {
                _timeManager.TICK -= TICK;
            }
        }

        public override void UnMediate()
        {
            base.UnMediate();

            if (Target != null)
            {
                Target.OnItemClick -= OnItemClick;
            }
        }

        protected override void Back()
        {
            base.Back();
            Close(false);
        }

        /// <summary>
        /// Runs on each timer tick and changes only the formatted time strings, not the list. The
        /// view's rows hold these same description objects, so UpdateActiveBoosts reads the new
        /// strings straight from them.
        /// </summary>
        private void TICK()
        {
            if (_data == null || _data.Items.IsNullOrEmpty() || _timeManager == null || _timeFormat == null)
                return;

            foreach (var item in _data.Items)
            {
                if (item == null || item.ActiveBoost == null)
                    continue;

                item.FormatedTime = _timeFormat.BuildFormat(item.ActiveBoost.RemainingTime, false, true, true, true);
            }

            if (Target != null)
                Target.UpdateActiveBoosts();
        }

        /// <summary>
        /// Returns null, which makes callers close the window, when a dependency is missing, the
        /// player owns no boosts, or the category map is empty.
        /// </summary>
        private BoostListData GetData()
        {
            if (_boostsManager == null || _itemsMap == null || _localizationManager == null || _spriteManager == null)
                return null;

            var boosts = new List<BoostItemDescription>();

            var data = new BoostListData();

            var items = _boostsManager.Boosts;
            if (items.IsNullOrEmpty())
                return null;

            boosts.AddRange(GetBoosts(items));

            data.Items = new List<BoostItemDescription>();
            var boostTypeMap = _boostsManager.GetBoostCategoryMap;
            if (boostTypeMap.IsNullOrEmpty())
                return null;
            // Categories are visited in map order, and the result keeps that order apart from the
            // active-first move done by Sort.
            int length = boostTypeMap.Length;
            for (int i = 0; i < length; i++)
            {
                // A category the player owns nothing of gets no entry, even if a boost of that
                // category is running.
                var typeBoosts = boosts.Where(val => val.BoostType == boostTypeMap[i]);
                if (typeBoosts == null || !typeBoosts.Any())
                    continue;
                var item = new BoostItemDescription();
                item.BoostType = boostTypeMap[i];
                item.ActiveBoost = GetActiveBoost(item.BoostType);
                if (item.ActiveBoost != null)
                {
                    var activeItemDescr = _itemsMap.GetItemByIdAndLevel(item.ActiveBoost.id, item.ActiveBoost.level);
                    // If the running boost's item record cannot be found, the whole category is
                    // dropped, not only its countdown.
                    if (activeItemDescr == null)
                        continue;
                    item.ActiveIcon = _spriteManager.GetSprite(activeItemDescr.icon);
                    item.ActiveDescription = _localizationManager.Get(activeItemDescr.name);
                    if (_timeFormat != null)
                        item.FormatedTime = _timeFormat.BuildFormat(item.ActiveBoost.RemainingTime, false, true, true, true);
                }
                // Title, description and icon depend only on the category, so the first match
                // stands for all of them.
                var typeBoost = typeBoosts.FirstOrDefault();
                if (typeBoost != null)
                {
                    item.Title = typeBoost.Title;
                    item.Description = typeBoost.Description;
                    item.Icon = typeBoost.Icon;
                }
                // Quantities of all stacks in the category are added up; for example, owned counts
                // of 3 and 2 show as 5.
                foreach (var boost in typeBoosts)
                {
                    if (boost == null)
                        continue;
                    item.Quantity += boost.Quantity;
                }
                data.Items.Add(item);
            }

            Sort(data);

            return data;
        }

        /// <summary>
        /// Moves entries whose boost is still running to the front and keeps both groups in their
        /// previous order. With running entries marked *, [A, B*, C, D*] becomes [B*, A, C, D] at i
        /// = 1 and [B*, D*, A, C] at i = 3. Reinserting at shiftIndex, which never exceeds i,
        /// leaves the entries after i in place, so each one is still visited once.
        /// </summary>
        private void Sort(BoostListData data)
        {
            if (data == null || data.Items.IsNullOrEmpty())
                return;

            int shiftIndex = 0;
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (data.Items[i] == null)
                    continue;

                if (data.Items[i].ActiveBoost != null && data.Items[i].ActiveBoost.RemainingTime > 0)
                {
                    var item = data.Items[i];
                    data.Items.Remove(item);
                    data.Items.Insert(shiftIndex, item);
                    shiftIndex++;
                }
            }
        }

        /// <summary>
        /// Returns the first active boost whose category string equals type, or null.
        /// </summary>
        private BoostItem GetActiveBoost(string type)
        {
            if (_boostsManager == null || _boostsManager.ActiveBoosts.IsNullOrEmpty())
                return null;

            foreach (var boost in _boostsManager.ActiveBoosts)
            {
                if (boost == null)
                    continue;
                var category = _boostsManager.GetBoostCategory(boost.id);
                // Only the thirteen categories listed below can match; an active boost in any
                // other category, or with none, is skipped and never reported as running.
                switch (category)
                {
                    case BoostUICategory.Attack:
                    case BoostUICategory.Defence:
                    case BoostUICategory.HeroExp:
                    case BoostUICategory.Marches:
                    case BoostUICategory.ResProductionWood:
                    case BoostUICategory.ResProductionFood:
                    case BoostUICategory.ResProductionOre:
                    case BoostUICategory.ResProductionStone:
                    case BoostUICategory.ResProductionGold:
                    case BoostUICategory.UserCitySkin:
                    case BoostUICategory.UnitCreationBuff:
                    case BoostUICategory.BldngCreationBuff:
                    case BoostUICategory.ResearchesCreationBuff:
                        if (category == type)
                            return boost;
                        break;
                    default:
                        continue;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns each owned item stack into one description with its category's icon, title,
        /// description and count; a category can appear several times here and is merged later in
        /// GetData.
        /// </summary>
        private List<BoostItemDescription> GetBoosts(List<Common.Data.ItemLevelCount> items)
        {
            if (items == null || items.Count == 0)
                return null;

            var boosts = new List<BoostItemDescription>();

            foreach (var boost in items)
            {
                if (boost == null)
                    continue;

                var uiBoost = new BoostItemDescription();
                var category = _boostsManager.GetBoostCategory(boost.id);
                // Items without a category are logged and left out of the list.
                if (category == null)
                {
                    Debug.LogFormat("<color=olive><size=15><b>Category not found:{0}</b></size></color>", boost.id, boost.level);
                    continue;
                }
                uiBoost.Icon = _spriteManager.GetSprite(_boostsManager.GetCategoryIcon(category));
                uiBoost.Title = _localizationManager.Get(category);
                uiBoost.Description = _localizationManager.Get(_boostsManager.GetCategoryDescription(category));

                uiBoost.BoostType = category;

                uiBoost.Quantity = boost.count;

                boosts.Add(uiBoost);
            }

            return boosts;
        }

        /// <summary>
        /// Opens the buy-and-use window for the clicked category, in progress-bar state when a
        /// boost of that category is running and in boosts state otherwise.
        /// </summary>
        private void OnItemClick(string type)
        {
            var data = new BuyAndUseObjectData();

            _previousClickedType = type;

            data.Title = type;
            data.ActionType = ItemActionType.Boost;
            var boost = GetActiveBoost(type);
            data.State = boost == null ? ViewState.Boosts : ViewState.ProgressBar;
            if (boost != null)
            {
                data.Boost = boost;
                var item = _itemsMap.GetItemByIdAndLevel(boost.id, boost.level);
                if (item != null)
                {
                    data.MainItem = new ObjectData();
                    data.MainItem.Icon = _spriteManager.GetSprite(item.icon);
                    data.MainItem.Title = _localizationManager.Get(item.name);
                    data.MainItem.Description = _localizationManager.Get(item.description);
                    // The closure keeps the boost object, so the opened window reads its live
                    // remaining time rather than a snapshot.
                    data.ProgressAction = () =>
                        {
                            return boost.RemainingTime;
                        };
                }
            }
            data.CategoryName = type.ToString();

            // Skipped when the buy-and-use window is already current; this window's id and data go
            // along as the path.
            if (_windowManager.CurrentWindow != WindowId.BUY_AND_USE_OBJECT)
                _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, new PathWindow(Id, Data));
        }

        /// <summary>
        /// Any manager change rebuilds all entries; the view then decides between a full redraw and
        /// only swapping the stored descriptions.
        /// </summary>
        private void BoostsManagerOnChanged()
        {
            _data = GetData();
            if (_data == null)
            {
                Close(false);
                return;
            }

            Target.BoostListEntities = _boostListEntitiesProp;
            Target.SetData(_data);
        }
    }
}
