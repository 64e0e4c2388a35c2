/*
 * Tracks boost items: the shop catalog grouped by category, the boosts the player owns, and the
 * boosts currently running with their countdowns. SetShopItems supplies the catalog, and every
 * category lookup scans it. GetData merges owned and purchasable boosts into one list whenever
 * ThingsManager reports new data or Boosts is read. Running boosts are kept sorted by remaining
 * time, shortest first, so BoostTime and BoostIcon describe the boost that ends soonest. Each TICK
 * recomputes remaining times, drops finished boosts and notifies the server, and disabling the
 * shield drops a running shield boost; Initialize attaches these handlers and Dispose detaches
 * them, so the two calls must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Managers;
using Net;
using Records;
using Records.Initialization;
using Types;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers
{
    public class BoostsManager : Manager
    {
        public event Action OnChanged;
        public event Action<Common.Data.IdLevel> BoostActivated;

        #region INJECTIONS

        [Inject] private ThingsManager _thingsManager;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private ServerRequest _serverRequest;
        [Inject] private ShieldManager _shieldManager;

        #endregion

        private BoostWindowRecord[] _boostItems;
        /// <summary>
        /// Category names held at the same indexes as _boostItems; a null catalog record leaves a
        /// null slot.
        /// </summary>
        private string[] _boostCategoryMap;
        /// <summary>
        /// Rebuilt by GetData: owned boosts first, then catalog entries that are for sale, owned or
        /// running.
        /// </summary>
        private List<ItemLevelCount> _boosts = new List<ItemLevelCount>();
        private readonly List<BoostItem> _activeBoosts = new List<BoostItem>();
        private string _defaultIcon = "button_boost";
        /// <summary>
        /// Appended to a catalog icon name to form the HUD icon name in BoostIcon.
        /// </summary>
        private string _iconHudPrefix = "_hud";

        private void OnChangedHandler()
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            var handler = OnChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void BoostActivatedHandler(Common.Data.IdLevel itemData)
        {
            var handler = BoostActivated;
            if (handler != null)
            {
                handler(itemData);
            }
        }

        public string[] GetBoostCategoryMap
        {
            get
            {
                return _boostCategoryMap;
            }
        }
        
        /// <summary>
        /// Returns the number of entries in _boosts from its last rebuild; unlike Boosts, it does
        /// not call GetData first.
        /// </summary>
        public int CategoryesQuantity
        {
            get
            {
                if (_boosts.IsNullOrEmpty())
                {
                    return 0;
                }

                return _boosts.Count;
            }
        }
        
        /// <summary>
        /// Sums count over the owned items that appear in the catalog. It returns 0 when
        /// ThingsManager is missing, or when no catalog is set, because GetUserBoosts then returns
        /// null.
        /// </summary>
        public int TotalUserBoostCount
        {
            get
            {
                if (_thingsManager == null)
                {
                    return 0;
                }
                var userBoosts = GetUserBoosts(_thingsManager.UserItems);
                int totalBoostCount = 0;
                if (!userBoosts.IsNullOrEmpty())
                {
                    foreach (var boost in userBoosts)
                    {
                        if (boost == null)
                        {
                            continue;
                        }
                        totalBoostCount += boost.count;
                    }
                }
                return totalBoostCount;
            }
        }
        
        /// <summary>
        /// Every read rebuilds the list through GetData. The returned list is the shared field, so
        /// the next read clears and refills it.
        /// </summary>
        public List<ItemLevelCount> Boosts
        {
            get
            {
                GetData();
                return _boosts;
            }
        }

        public int ActiveBoostsCount
        {
            get { return _activeBoosts.Count; }
        }

        public List<BoostItem> ActiveBoosts
        {
            get { return _activeBoosts; }
            // The setter replaces the contents rather than the list itself, so references taken
            // from the getter stay valid. It then sorts the list and notifies listeners.
            set
            {
                _activeBoosts.Clear();
                _activeBoosts.AddRange(value);
                _activeBoosts.Sort(ComparerItems);
                OnChangedHandler();
            }
        }

        public float BoostTime
        {
            get
            {
                if (_activeBoosts.IsNullOrEmpty())
                {
                    return 0.0f;
                }
                // The list is sorted with the shortest remaining time first, so this is the boost
                // that ends soonest.
                var curBoost = _activeBoosts.FirstOrDefault();

                return curBoost == null ? 0.0f : curBoost.RemainingTime;
            }
        }

        public string BoostIcon
        {
            get
            {
                if (_activeBoosts.IsNullOrEmpty())
                {
                    return _defaultIcon;
                }
                
                var curBoost = _activeBoosts.FirstOrDefault();
                if (curBoost == null)
                {
                    return _defaultIcon;
                }
                var curItem = _itemsMap.GetItemByIdAndLevel(curBoost.id, curBoost.level);
                // For example, a catalog icon "shield" gives "shield_hud"; with no record for the
                // id and level, the default icon is used.
                return curItem == null ? _defaultIcon : string.Format("{0}{1}", curItem.icon, _iconHudPrefix);
            }
        }
        
        protected override void Initialize()
        {
            base.Initialize();

            // ThingsManager is injected and may be absent; without it, GetData and AddActiveBoost
            // return without doing anything.
            if (_thingsManager != null)
            {
                _thingsManager.OnDataUpdated += OnDataUpdated;
            }

            TICK += TickHandler;
            // _shieldManager is used without a null check, so it must already be injected when
            // Initialize runs.
            _shieldManager.DisabledShield += DisabledShield;
        }

        public override void Dispose()
        {
            base.Dispose();
            
            if (_thingsManager != null)
            {
                _thingsManager.OnDataUpdated -= OnDataUpdated;
            }

            TICK -= TickHandler;
            _shieldManager.DisabledShield -= DisabledShield;
        }

        /// <summary>
        /// Returns the first running boost whose catalog category equals the argument, or null. A
        /// boost whose id is in no category has a null category, so passing null matches that
        /// boost.
        /// </summary>
        public BoostItem GetCategoryActiveBoost(string category)
        {
            foreach (var activeBoost in _activeBoosts)
            {
                if (activeBoost == null)
                {
                    continue;
                }

                var itemCategory = GetBoostCategory(activeBoost.id);
                if (itemCategory == category)
                {
                    return activeBoost;
                }
            }

            return null;
        }

        public bool IsCategoryBoostActive(string category)
        {
            foreach (var activeBoost in _activeBoosts)
            {
                if (activeBoost == null)
                {
                    continue;
                }

                var itemCategory = GetBoostCategory(activeBoost.id);
                if (itemCategory == category)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on both id and level; a running boost with the same id at another level does not
        /// count.
        /// </summary>
        public bool IsBoostActive(int id, int level)
        {
            if (_activeBoosts.IsNullOrEmpty())
            {
                return false;
            }

            foreach (var activeBoost in EnumerablePool.Enumerator<BoostItem>(_activeBoosts))
            {
                if (activeBoost == null)
                {
                    continue;
                }
                if (activeBoost.id == id && activeBoost.level == level)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Category records are matched by name and the first match wins; null means either no
        /// catalog is set or no record has that name.
        /// </summary>
        public string GetCategoryDescription(string category)
        {
            if (_boostItems.IsNullOrEmpty())
            {
                return null;
            }

            foreach (var boostItem in _boostItems)
            {
                if (boostItem == null)
                {
                    continue;
                }
                
                if (boostItem.name == category)
                {
                    return boostItem.description;
                }
            }

            return null;
        }
        
        public string GetCategoryIcon(string category)
        {
            if (_boostItems.IsNullOrEmpty())
            {
                return null;
            }

            foreach (var boostItem in _boostItems)
            {
                if (boostItem == null)
                {
                    continue;
                }
                
                if (boostItem.name == category)
                {
                    return boostItem.icon;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the items of every record with that name, so records sharing a name are merged.
        /// It returns an empty list for an unknown category but null when no catalog is set.
        /// </summary>
        public List<IdLevel> GetItemsByCategory(string category)
        {
            if (_boostItems.IsNullOrEmpty())
            {
                return null;
            }

            List<IdLevel> items = new List<IdLevel>();
            
            foreach (var boostItem in _boostItems)
            {
                if (boostItem == null)
                {
                    continue;
                }
                
                if (boostItem.name == category)
                {
                    items.AddRange(boostItem.items);
                }
            }
            
            return items;
        }

        /// <summary>
        /// Scans every catalog record and item in order and returns the name of the first record
        /// that contains the id, ignoring level, or null if none does.
        /// </summary>
        public string GetBoostCategory(int id)
        {
            if (_boostItems.IsNullOrEmpty())
            {
                return null;
            }
            
            foreach (var boostItem in _boostItems)
            {
                if (boostItem == null || boostItem.items.IsNullOrEmpty())
                {
                    continue;
                }
                
                foreach (var item in boostItem.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item.id == id)
                    {
                        return boostItem.name;
                    }
                } 
            }

            return null;
        }
        
        /// <summary>
        /// When items is null or empty, _boostItems is replaced but _boostCategoryMap keeps its
        /// earlier contents; OnChanged fires in every case.
        /// </summary>
        public void SetShopItems(BoostWindowRecord[] items)
        {
            _boostItems = items;

            if (!_boostItems.IsNullOrEmpty())
            {
                _boostCategoryMap = new string[_boostItems.Length];
                for (int i = 0; i < _boostItems.Length; i++)
                {
                    if (_boostItems[i] == null)
                    {
                        continue;
                    }
                
                    _boostCategoryMap[i] = _boostItems[i].name;
                }
            }
            
            OnChangedHandler();
        }

        /// <summary>
        /// Keeps one running boost per category by first removing any running boost in the new
        /// boost's category. With the same id, the old time carries over: 30.7 s left on the old
        /// boost and a new TotalTime of 60 gives TotalTime 90 after the int cast, RemainingTime
        /// grows by 30.7, and the start time resets to now so TickHandler counts from here.
        /// </summary>
        public void AddActiveBoost(BoostItem activeBoost)
        {
            if (activeBoost == null || _thingsManager == null)
            {
                return;
            }

            string curCategory = GetBoostCategory(activeBoost.id);
            BoostItem activeCategoryBoost = null;
            foreach (var boost in _activeBoosts)
            {
                if (boost == null)
                {
                    continue;
                }

                var boostCategory = GetBoostCategory(boost.id);
                // Categories compare by string value, so two boosts whose ids fall in no category
                // both give null and count as the same category.
                if (boostCategory == curCategory)
                {
                    activeCategoryBoost = boost;
                    break;
                }
            }

            if (activeCategoryBoost != null)
            {
                if (activeCategoryBoost.id == activeBoost.id)
                {
                    activeBoost.TotalTime += (int) activeCategoryBoost.RemainingTime;
                    activeBoost.RemainingTime += activeCategoryBoost.RemainingTime;
                    activeBoost.OnClientStartTime = (int) UnscaladeTime;
                }
                
                _activeBoosts.Remove(activeCategoryBoost);
            }
            
            // The new boost is added and then sorted into place by remaining time; OnChanged fires
            // before BoostActivated.
            _activeBoosts.Add(activeBoost);
            _activeBoosts.Sort(ComparerItems);
            OnChangedHandler();

            BoostActivatedHandler(new IdLevel()
            {
                id = activeBoost.id,
                level = activeBoost.level
            });
        }

        private void OnDataUpdated()
        {
            GetData();
        }
        
        /// <summary>
        /// Shop entries are built after user boosts because GetShopItems checks ownership against
        /// the user boost list.
        /// </summary>
        private void GetData()
        {
            if (_thingsManager == null)
            {
                return;
            }

            List<ItemLevelCount> userItems = _thingsManager.UserItems;
            List<ItemLevelCount> userBoosts = GetUserBoosts(userItems);
            List<ItemLevelCount> shopBoosts = GetShopItems(userBoosts);
            
            _boosts.Clear();

            if (!userBoosts.IsNullOrEmpty())
            {
                _boosts.AddRange(userBoosts);
            }
            
            if (!shopBoosts.IsNullOrEmpty())
            {
                _boosts.AddRange(shopBoosts);
            }
        }

        private List<ItemLevelCount> GetUserBoosts(List<ItemLevelCount> usersItems)
        {
            if (_boostItems.IsNullOrEmpty() || _itemsMap == null)
            {
                return null;
            }
            
            List<ItemLevelCount> items = new List<ItemLevelCount>();
            
            foreach (var boostItem in _boostItems)
            {
                if (boostItem == null || boostItem.items.IsNullOrEmpty())
                {
                    continue;
                }
                
                foreach (var item in boostItem.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    // Matches on id and level, and only the first owned entry for each catalog
                    // item is taken.
                    var userItem = usersItems.Where(i => i.id == item.id && i.level == item.level);
                    if (userItem.IsNullOrEmpty())
                    {
                        continue;
                    }
                    items.Add(userItem.FirstOrDefault());
                }
            }
            
            
            return items;
        }

        private List<ItemLevelCount> GetShopItems(List<ItemLevelCount> usersItems)
        {
            if (_boostItems.IsNullOrEmpty() || _itemsMap == null)
            {
                return null;
            }

            List<ItemLevelCount> items = new List<ItemLevelCount>();
            
            foreach (var boostItem in _boostItems)
            {
                if (boostItem == null || boostItem.items.IsNullOrEmpty())
                {
                    continue;
                }
                
                foreach (var item in boostItem.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    var recrod = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    var itemLevel = new ItemLevelCount()
                    {
                        id = item.id,
                        level = item.level
                    };
                    // Items with no item record, or not for sale, are listed only if owned or
                    // currently running, while for-sale items are always listed. An owned item can
                    // therefore appear in _boosts twice: once from GetUserBoosts with its count,
                    // and once here with only id and level set.
                    var isRecordEmpty = recrod == null || !recrod.forSale;
                    if (isRecordEmpty)
                    {
                        if (IsExistInUserItems(itemLevel, usersItems))
                        {
                            items.Add(itemLevel);
                        }
                        else if (IsExistInActiveBoosts(itemLevel))
                        {
                            items.Add(itemLevel);
                        }

                        continue;
                    }
                    items.Add(itemLevel);
                }
            }

            return items;
        }

        private bool IsExistInUserItems(ItemLevelCount item, List<ItemLevelCount> usersItems)
        {
            if (usersItems.IsNullOrEmpty() || item == null)
            {
                return false;
            }

            foreach (var userItem in usersItems)
            {
                if (userItem == null)
                {
                    continue;
                }

                if (userItem.id == item.id && userItem.level == item.level)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsExistInActiveBoosts(ItemLevelCount item)
        {
            if (_activeBoosts.IsNullOrEmpty() || item == null)
            {
                return false;
            }

            foreach (var activeBoost in _activeBoosts)
            {
                if (activeBoost == null)
                {
                    continue;
                }

                if (activeBoost.id == item.id && activeBoost.level == item.level)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Orders by RemainingTime ascending. A null on either side compares as equal.
        /// </summary>
        private int ComparerItems(BoostItem x, BoostItem y)
        {
            if (x == null || y == null || x.RemainingTime == y.RemainingTime)
            {
                return 0;
            }

            return x.RemainingTime.CompareTo(y.RemainingTime);
        }

        private void TickHandler()
        {
            if (_activeBoosts.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < _activeBoosts.Count; i++)
            {
                if (_activeBoosts[i] == null)
                {
                    continue;
                }

                // Remaining time is recomputed from the start time rather than decremented:
                // TotalTime 60, started at 100, now 130 gives 30.
                _activeBoosts[i].RemainingTime = _activeBoosts[i].TotalTime - (UnscaladeTime - _activeBoosts[i].OnClientStartTime);

                // A finished boost is removed, the list is re-sorted, listeners are told and the
                // server's actionFinished is called. Then i-- makes the loop revisit the index,
                // which now holds the next element.
                if (_activeBoosts[i].RemainingTime <= 0)
                {
                    _activeBoosts.Remove(_activeBoosts[i]);
                    _activeBoosts.Sort(ComparerItems);
                    OnChangedHandler();
                    if (_serverRequest != null)
                    {
                        _serverRequest.actionFinished();
                    }
                    i--;
                }
            }
        }

        /// <summary>
        /// Removes the first running boost whose item record has the Shield action type, re-sorts
        /// the list and tells the server; if there is no record or no shield boost, the list is
        /// unchanged.
        /// </summary>
        private void DisabledShield()
        {
            if (_activeBoosts.IsNullOrEmpty())
            {
                return;
            }

            BoostItem itemForDeleting = null;
            foreach (var activeBoost in _activeBoosts)
            {
                if (activeBoost == null)
                {
                    continue;
                }

                var itemRecord = _itemsMap.GetItemByIdAndLevel(activeBoost.id, activeBoost.level);
                if (itemRecord == null)
                {
                    continue;
                }

                if (itemRecord.actionType == ItemActionType.Shield)
                {
                    itemForDeleting = activeBoost;
                    break;
                }
            }

            if (itemForDeleting != null)
            {
                _activeBoosts.Remove(itemForDeleting);
                _activeBoosts.Sort(ComparerItems);
                
                if (_serverRequest != null)
                {
                    _serverRequest.actionFinished();
                }
            }
        }
    }

    /// <summary>
    /// A running boost: id and level from IdLevel, plus the timing values that TickHandler and
    /// AddActiveBoost maintain. TotalTime and OnClientStartTime are whole numbers, while
    /// RemainingTime is a float.
    /// </summary>
    public class BoostItem : IdLevel
    {
        private float _remainingTime;

        public float RemainingTime
        {
            get
            {
                return _remainingTime;
            }
            set
            {
                _remainingTime = value;
            }
        }
        
        /// <summary>
        /// Client time when the countdown began; TickHandler subtracts it from the current time.
        /// </summary>
        public int OnClientStartTime { get; set; }
        
        public int TotalTime { get; set; }

        public float Progress
        {
            get
            {
                // Fraction of the boost elapsed. The float field makes this float division:
                // TotalTime 60 with 15 left gives 0.75.
                return (TotalTime - _remainingTime) / TotalTime;
            }
        }
    }
}
