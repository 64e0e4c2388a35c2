/*
 * Drives the dissolve-troops panel, which has a count slider and a dissolve button. Mediate
 * initializes the view and forwards slider changes as REMOVE_COUNT_CHANGE and button clicks as
 * REMOVE_CLICK, both through OneListener holders. Undediate detaches both hooks, so it has to pair
 * with Mediate on the same view. SetUnitCount resets the slider range and the selection each time
 * it is called.
 */
using System;
using Locations;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Mediators
{
    public class InfoUnitRemoveTroopsContainerMediator
    {
        [Injection.Inject]
        private LocalizationManager _localizationManager;
        [Injection.Inject]
        private UnitRecordMap _unitRecordMap;
        [Injection.Inject]
        private LocationModel _locationModel;
        
        private int _selectUnitCount;
        
        private InfoUnitRemoveTroopsContainerView _view;
        
        /// <summary>
        /// Backing stores for the two public events; their add and remove accessors register
        /// handlers here.
        /// </summary>
        private readonly OneListener<int> _onRemoveCountChange = new OneListener<int>();
        private readonly OneListener _onRemoveClick = new OneListener();

        public InfoUnitRemoveTroopsContainerMediator()
        { }

        public event Action<int> REMOVE_COUNT_CHANGE
        {
            add { _onRemoveCountChange.Add(value); }
            remove { _onRemoveCountChange.Remove(value); }
        }

        public event Action REMOVE_CLICK
        {
            add { _onRemoveClick.Add(value); }
            remove { _onRemoveClick.Remove(value); }
        }

        public void Mediate(InfoUnitRemoveTroopsContainerView view)
        {
            _view = view;
            _view.Initialize();
            _view.ProgressBarContainer.SLIDER_CHANGE += OnSliderChange;
            // The holder's Invoke is passed as a method group. RemoveListener in Undediate still
            // matches it because delegates to the same method and target compare equal.
            _view.DissolveButton.onClick.AddListener(_onRemoveClick.Invoke);
        }

        public void Undediate()
        {
            _view.ProgressBarContainer.SLIDER_CHANGE -= OnSliderChange;
            _view.DissolveButton.onClick.RemoveListener(_onRemoveClick.Invoke);
            _view = null;
        }

        public void SetUnitCount(int unitCount)
        {
            // The selection resets to 1 on every call. For example, with 5 units the slider max is
            // 5 and the current count is 1, even right after a removal refresh.
            _selectUnitCount = 1;
            _view.ProgressBarContainer.SetMaxCount(unitCount);
            _view.ProgressBarContainer.SetCurrentCount(_selectUnitCount);
        }

        public void Visible(bool value)
        {
            _view.gameObject.SetActive(value);
        }

        private void OnSliderChange(int count)
        {
            _onRemoveCountChange.Invoke(count);
        }

        public void LockDissolveButton(bool value)
        {
            // The window passes whether the base is under attack; this call only toggles the
            // button's shader switcher.
            _view.DissolveButtonShaderSwitcher.Switch(value);
        }
        
        public void Localize()
        {
            _view.SetTitleText(_localizationManager.Get("troops_dissolve"));
            _view.SetContainerDescription(_localizationManager.Get("troops_dissolve_hint"));
            _view.SetMaxUnitText(_localizationManager.Get("max"));
            _view.SetDissolveButtonText(_localizationManager.Get("dissolve"));
        }
    }
}
