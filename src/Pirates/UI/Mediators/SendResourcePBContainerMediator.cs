/*
 * Manages five resource progress-bar sub-mediators for food, wood, ore, stone and gold, keyed by
 * resource ids 2 to 6. It also runs a slider-lock component that lets only one bar be dragged at a
 * time. Mediate must run first: it binds the views, builds the sub-mediators and sends each one's
 * RESOURCE_CHANGE through one shared event. SetResourcesData then reads the player's storage and
 * caps each bar at the lower of the stock and the max send price, so SetMaxSendPrice should be
 * called before it. Show and Hide attach and detach storage change handling, but only after
 * SetResourcesData has stored the storage.
 */
using System;
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.UI.SendResourceWindow;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class SendResourcePBContainerMediator
    {
        [Inject]
        private ItemManager _itemManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private Injection.IInjector _injector;

        private LockSlidersComponent _lockSlidersComponent;
        private ItemStorage _userStorage;
        private SendResourcePBContainerView _view;

        /// <summary>
        /// Sub-mediators keyed by resource id. Storage change and decrease calls look up bars here
        /// and ignore ids that are not present.
        /// </summary>
        private Dictionary<int, SendResourcePBMediator> _pbCollection = new Dictionary<int, SendResourcePBMediator>();
        /// <summary>
        /// Maps each resource id to its localization key; used by SetResourcesData and Localize.
        /// </summary>
        private Dictionary<int, string> _resourceLocalizationMap = new Dictionary<int, string>();

        /// <summary>
        /// One event that re-raises every bar's resource change with its two int arguments.
        /// </summary>
        private readonly OneListener<int, int> _resourceChange = new OneListener<int, int>();
        public event Action<int, int> RESOURCE_CHANGE
        {
            add { _resourceChange.Add(value); }
            remove { _resourceChange.Remove(value); }
        }

        /// <summary>
        /// Upper bound for every bar's maximum. It stays 0 until SetMaxSendPrice runs, and then
        /// every non-negative stock is capped to 0.
        /// </summary>
        private int _maxSendPrice;
        public void Mediate(SendResourcePBContainerView view)
        {
            _view = view;
            _lockSlidersComponent = new LockSlidersComponent();
            _injector.Inject(_lockSlidersComponent);
            _lockSlidersComponent.Bind(_view.Food);
            _lockSlidersComponent.Bind(_view.Gold);
            _lockSlidersComponent.Bind(_view.Ore);
            _lockSlidersComponent.Bind(_view.Stone);
            _lockSlidersComponent.Bind(_view.Wood);
            // Emptying both maps before refilling keeps the Add calls below from throwing on
            // duplicate keys if Mediate runs again.
            _pbCollection.Clear();
            _resourceLocalizationMap.Clear();


            _resourceLocalizationMap.Add(2, UIText.FOOD);
            _resourceLocalizationMap.Add(6, UIText.GOLD);
            _resourceLocalizationMap.Add(4, UIText.ORE);
            _resourceLocalizationMap.Add(5, UIText.STONE);
            _resourceLocalizationMap.Add(3, UIText.WOOD);
  
            // Every bar follows the same steps: initialize it with its resource id, bind its view,
            // set its icon, forward its change event, and register it under that same id.
            var food = new SendResourcePBMediator();
            food.Initialize(2);
            food.Mediate(_view.Food);
            food.SetResourceIcon(_spriteManager.GetSprite("icon_big_resource_food"));
            food.RESOURCE_CHANGE += _resourceChange.Invoke;
            _pbCollection.Add(2, food);


            var wood = new SendResourcePBMediator();
            wood.Initialize(3);
            wood.Mediate(_view.Wood);
            wood.SetResourceIcon(_spriteManager.GetSprite("icon_big_resource_wood"));
            wood.RESOURCE_CHANGE += _resourceChange.Invoke;
            _pbCollection.Add(3, wood);

            var iron = new SendResourcePBMediator();
            iron.Initialize(4);
            iron.Mediate(_view.Ore);
            iron.SetResourceIcon(_spriteManager.GetSprite("icon_big_resource_iron"));
            iron.RESOURCE_CHANGE += _resourceChange.Invoke;
            _pbCollection.Add(4, iron);

            var stone = new SendResourcePBMediator();
            stone.Initialize(5);
            stone.Mediate(_view.Stone);
            stone.SetResourceIcon(_spriteManager.GetSprite("icon_big_resource_stone"));
            stone.RESOURCE_CHANGE += _resourceChange.Invoke;
            _pbCollection.Add(5, stone);

            var gold = new SendResourcePBMediator();
            gold.Initialize(6);
            gold.Mediate(_view.Gold);
            gold.SetResourceIcon(_spriteManager.GetSprite("icon_big_resource_gold"));
            gold.RESOURCE_CHANGE += _resourceChange.Invoke;
            _pbCollection.Add(6, gold);
        }
        
        public void SetMaxSendPrice(int price)
        {
            _maxSendPrice = price;
        }

        public void SetResourcesData()
        {
            // Stores the storage reference; Show and Hide subscribe only once this is set.
            _userStorage = _itemManager.UserStorage;
            foreach(var pair in _pbCollection)
            {
                var count = _userStorage.GetItemValue(pair.Key);
                // The maximum is the lower of stock and send price. Example: a stock of 1500 with
                // a price of 1000 gives 1000, and a stock of 400 gives 400 (converted to int).
                pair.Value.SetMaxResourceCount(count > _maxSendPrice ? _maxSendPrice : (int)count);
                // Each refresh resets the selected amount to 0.
                pair.Value.SetCurrentResourceCount(0);
                pair.Value.SetResourceText(_localizationManager.Get(_resourceLocalizationMap.GetValue(pair.Key)));
                pair.Value.ValidateGrayscaleButton();
            }
        }

        /// <summary>
        /// Applies the same cap rule when storage changes; ids that have no bar are ignored.
        /// </summary>
        private void OnStorageChange(int id, int count)
        {
            SendResourcePBMediator t;
            if (_pbCollection.TryGetValue(id, out t))
            {
                t.SetMaxResourceCount((count > _maxSendPrice)
                                          ? _maxSendPrice 
                                          : count);
            }
        }

        public void Show()
        {
            // The subscription happens only if SetResourcesData has already run; otherwise storage
            // changes are not tracked while shown.
            if(_userStorage!=null) {
                _userStorage.CHANGE_ITEM += OnStorageChange;
            }
            _view.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if(_userStorage!=null) {
                _userStorage.CHANGE_ITEM -= OnStorageChange;
            }
            _view.gameObject.SetActive(false);
        }

        /// <summary>
        /// Passes the decrease to the bar with that id; unknown ids are ignored.
        /// </summary>
        public void DecreiceResource(int id, int count)
        {
            SendResourcePBMediator sendResourcePBMediator;
            if(_pbCollection.TryGetValue(id, out sendResourcePBMediator))
            {
                sendResourcePBMediator.DecreiseResourceValue(count);
            }
        }

        public void Localize()
        {
            var maxText = _localizationManager.Get("max");
            foreach(var pair in _pbCollection)
            {
                pair.Value.SetResourceText(_localizationManager.Get(_resourceLocalizationMap.GetValue(pair.Key)));
                pair.Value.SetMaxCountText(maxText);
            }
        }

        /// <summary>
        /// true starts the lock component's per-tick touch check and false stops it.
        /// </summary>
        public void WindowShow(bool value) {
            _lockSlidersComponent.StartCheck(value);
        }

        /// <summary>
        /// Resets every bar's selected amount to zero; maximums are left unchanged.
        /// </summary>
        public void Clear() {
            foreach (var p in _pbCollection.Values) {
                p.SetCurrentResourceCount(0);
            }
        }
    }
}
