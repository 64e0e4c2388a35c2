/*
 * Controls the header of the resurrection window: hint texts, the selected count against capacity,
 * the total crystal price, and the add-all, remove-all and instant buttons. Mediate forwards the
 * three button clicks to events, and Unmediate detaches them from the same view before dropping
 * it. The owner pushes in the killed-unit count, capacity and housing space, then calls Validate
 * to choose one of three view states.
 */
using System;
using Common.Data;
using System.Collections.Generic;
using Injection;
using Locations.PathSearchers;
using Pirates.Extensions;
using Locations;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine.Events;
using Utilities;


namespace Pirates.UI.Mediators
{
    public class ResurrectTopContainerMediator
    {
        [Inject] private IInjector _injector;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private LocalizationManager _localizationManager;
        
        private ResurrectTopContainerView _view;

        private readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();
        public event Action<CreateUnitItemData> REMOVE_ITEM
        {
            add { _onRemoveItem.Add(value); }
            remove { _onRemoveItem.Remove(value); }
        }

        private readonly OneListener _onInstantCreateClick = new OneListener();
        public event Action INSTANT_CLICK
        {
            add { _onInstantCreateClick.Add(value); }
            remove { _onInstantCreateClick.Remove(value); }
        }

        private readonly OneListener _onAddAllClick = new OneListener();
        public event Action ADD_ALL_CLICK
        {
            add { _onAddAllClick.Add(value); }
            remove { _onAddAllClick.Remove(value); }
        }

        private readonly OneListener _onRemoveAllClick = new OneListener();
        public event Action REMOVE_ALL_CLICK
        {
            add { _onRemoveAllClick.Add(value); }
            remove { _onRemoveAllClick.Remove(value); }
        }

        private int _maxSpace;
        private int _currentHousingSpace;
        /// <summary>
        /// Number of killed-unit entries pushed in by the owner; Validate treats zero or less as
        /// having nothing to revive.
        /// </summary>
        private int _killedUnitCount;
        
        public void Mediate(ResurrectTopContainerView view)
        {
            _view = view;

            // Each UnityEvent is bound to the Invoke of a OneListener, so subscribers get the
            // click through the public events without touching the view.
            _view.AddAllButton.onClick.AddListener(_onAddAllClick.Invoke);
            _view.RemoveAllButton.onClick.AddListener(_onRemoveAllClick.Invoke);
            _view.InstantResurrection.onClick.AddListener(_onInstantCreateClick.Invoke);
            

        }

        public void Unmediate()
        {
            _view.AddAllButton.onClick.RemoveListener(_onAddAllClick.Invoke);
            _view.RemoveAllButton.onClick.RemoveListener(_onRemoveAllClick.Invoke);
            _view.InstantResurrection.onClick.RemoveListener(_onInstantCreateClick.Invoke);
            // Once the view is released, every setter here would fail until Mediate is called
            // again.
            _view = null;
        }

        public void ValidateUnit(CreateUnitItemData item)
        {
        }

        public void SetMaxCapacity(int maxSpace)
        {
            _maxSpace = maxSpace;
            // The view is updated at once; Validate does not reapply this value.
            _view.SetMaxQueueSize(_maxSpace);
        }

        public void SetKilledUnitCount(int value)
        {
            _killedUnitCount = value;
        }

        public void SetCurrentHousingSpace(int currentQueue)
        {
            _currentHousingSpace = currentQueue;
            _view.SetSelectUnitCount(_currentHousingSpace);
        }
        
        public void SetInstantPrice(float price)
        {
            // Rounds to one decimal before display, so 12.46 shows as 12.5.
            _view.SetInstantPrice(Math.Round(price, 1));
        }

        public void Validate()
        {
            // Checks run in order: no killed units wins whatever the queue holds, then an empty
            // queue, then a queue with units. A negative housing space leaves the current state as
            // it is.
            if (_killedUnitCount <= 0)
            {
                _view.SetNotKilledUnitState();
                return;
            }
                
            if (_currentHousingSpace == 0)
            {
                _view.SetQueueIsEmptyState();
                return;
            }
            if (_currentHousingSpace > 0)
            {
                _view.SetQueueHasUnitsState();
                return;
            }
            
        }

        #region Base methods

        

        public void Localize()
        {
            // Text keys are looked up again on each call, so calling this after a language switch
            // refreshes every label.
            _view.SetTopHintText(_localizationManager.Get("resurrection_empty_1"));
            _view.SetCenterHintText(_localizationManager.Get("unit_resurrection_no_unit"));
            _view.SetResurrectButtontext(_localizationManager.Get("resurrect"));
            _view.SetAddAllButtonText(_localizationManager.Get("heal_all"));
            _view.SetRemoveAllButtonText(_localizationManager.Get(UIText.RemoveAll));
        }

        /// <summary>
        /// Only the price and count labels are reset; the stored fields keep their values until the
        /// owner sets them again.
        /// </summary>
        public void Clear()
        {
            _view.SetInstantPrice(0);
            _view.SetSelectUnitCount(0);
        }

        #endregion

    }
}
