/*
 * Keeps the resource HUD in step with the player's storage and own location. Mediate initialises
 * the view, then fills it from the user storage right away or waits for a positive id from
 * USER_ID. After that, CHANGE_ITEM events update the labels. When a location loads, the mediator
 * hooks the own location's food logic so the food label changes color as food sufficiency changes.
 * Clicking Premium opens the gem shop, and clicking any other resource opens a buy-and-use window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Types;
using Injection;
using Records;
using Utilities;
using Locations;
using Locations.Logics;
using MVC.Mediator;
using MVC.HUD;
using Pirates.Managers;
using Pirates.UI.WindowsData; 

namespace Pirates.UI
{
    public class ResourceHudMediator : IHUDMediator<ResourceHudView>, IDisposable
    {
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private ItemManager _itemManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private LocationModel _locationModel;

        private ItemStorage _userStorage;
        private ResourceHudView _target;
        private int _selectedResource = 0;
        private Location _userLocation;

        /// <summary>
        /// Only these two resource types are read from storage and accepted by OnItemValueChange.
        /// The other slots the view creates get no values from this mediator.
        /// </summary>
        private readonly int[] resources = new int[] { (int)Static.Food, (int)Static.Premium };
        
        public ResourceHudView Target
        {
            get
            {
                return _target;
            }
            set
            {
                _target = value;
            }
        }

        public void Mediate(object value)
        {
            Target.Initialize(_spriteManager);
            // A user id of 0 or less means the profile is not known yet, so storage setup is left
            // to OnUserIdChange.
            if (_playerProfile.PlayerInfo.UserId > 0)
            {
                InitializeStorages();
            }
            _playerProfile.PlayerInfo.USER_ID += OnUserIdChange;
            // With no current location, handling waits for the Loading event; otherwise the
            // current location is processed immediately.
            if (_locationModel.Current == null)
            {
                _locationModel.Loading += OnLocationLoaded;
            }
            else
            {
                OnLocationLoaded(_locationModel.Current);                
            }
            Target.ON_RESOURCE_CLICK += OnResourceClick;
        }

        public void UnMediate()
        {
            if(_userStorage != null)
            {
                _userStorage.CHANGE_ITEM -= OnItemValueChange;
            }
            if (Target != null)
            {
                Target.ON_RESOURCE_CLICK -= OnResourceClick;
            }
        }

        private void OnLocationLoaded(Location location)
        {
            // Detaches from the previously tracked location first, so only one location's food
            // logic feeds the label.
            if (_userLocation != null && _userLocation.Initialized)
            {
                _userLocation.Logics.Get<LocationUnitEatLogic>().SUFFICIENT_FOOD_CHANGE -= OnSufficientFoodChange;
                _userLocation = null;
            }
            // Only an initialized location with IsSelf is tracked. Its current sufficiency is
            // applied before subscribing, so the label is correct without waiting for a change.
            if (location != null && location.Initialized && location.IsSelf)
            {
                _userLocation = location;
                var logic = _userLocation.Logics.Get<LocationUnitEatLogic>();
                OnSufficientFoodChange(logic.SufficientFoodProduction);
                logic.SUFFICIENT_FOOD_CHANGE += OnSufficientFoodChange;
            }
        }

        private void OnSufficientFoodChange(bool value)
        {
            // The Food slot always exists once the view is initialised. Passing false turns the
            // label red, and passing true restores its original color.
            Target.AddResourceItem((int)Static.Food).Sufficient(value);            
        }

        private void InitializeStorages()
        {
            _userStorage = _itemManager.UserStorage;
            _userStorage.CHANGE_ITEM += OnItemValueChange;          
            // Seeds the labels with the current amounts of the tracked types, each formatted by
            // PriceFormat.Format.
            AddItems(_userStorage.GetResourceItemsByTypes(resources));
        }

        private void OnUserIdChange(int userId)
        {
            if (userId > 0)
            {
                InitializeStorages();
            }
        }

        private void AddItems(Dictionary<int, int> resourceItems)
        {
            if (resourceItems != null && Target != null)
            {
                foreach (var item in resourceItems)
                {
                    AddItem(item.Key, item.Value);
                }
            }
        }

        private void AddItem(int id, int value)
        {
            var itemView = Target.AddResourceItem(id);
            if (itemView == null)
            {
                return;
            }
            itemView.SetResourceValue(Pirates.Utilities.PriceFormat.Format(value));
        }

        private void OnItemValueChange(int id, int value)
        {
            // Storage reports changes for every item, so the item's type decides whether the
            // change concerns a tracked resource.
            var type = _userStorage.GetItemType(id);
            if (!resources.Contains((int)type))
            {
                return;
            }
            if (Target != null)
            {
                if(Target.Collection.ContainsKey(id))
                {
                    Target.UpdateItemValue(id, Pirates.Utilities.PriceFormat.Format(value)); 
                }
                else
                {
                    AddItem(id, value);
                }
            }
        }

        private void OnResourceClick(int resourceId)
        {
            if (_windowsManager == null)
            {
                return;
            }
            // Premium opens the gem shop. Any other resource opens the buy-and-use window set to
            // AddCrates for that resource, with offers sorted by IncreaseNominal.
            if (resourceId == (int)Static.Premium)
            {
                _windowsManager.Open(Pirates.Managers.WindowId.SHOP_GEMS);
                return;
            }
            _selectedResource = resourceId;
            var buyAndUseObjectData = new Pirates.UI.WindowsData.BuyAndUseObjectData();
            buyAndUseObjectData.ResourceID = resourceId;
            buyAndUseObjectData.ActionType = global::Types.ItemActionType.AddCrates;
            buyAndUseObjectData.Title = "buy_resources";
            buyAndUseObjectData.State = Pirates.UI.WindowsData.ViewState.None;
            buyAndUseObjectData.SortType = Pirates.UI.WindowsData.SortType.IncreaseNominal;
            _windowsManager.Open(Pirates.Managers.WindowId.BUY_AND_USE_OBJECT, buyAndUseObjectData);
        }

        /// <summary>
        /// Detaches the storage and user-id handlers. UnMediate separately detaches the storage
        /// handler and the click handler.
        /// </summary>
        public void Dispose()
        {
            if (_userStorage != null)
            {
                _userStorage.CHANGE_ITEM -= OnItemValueChange;
            }
            _playerProfile.PlayerInfo.USER_ID -= OnUserIdChange;
        }
    }
}
