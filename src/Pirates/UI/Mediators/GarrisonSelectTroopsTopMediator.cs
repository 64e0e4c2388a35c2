/*
 * Drives the edit panel for one unit type: its icon, its name and a count chosen with a slider or
 * with repeat-capable add and remove buttons. The owner must call SetLocationUnitPool and
 * SetUnitInCurrentSlot before SetUnit, which reads both to work out the starting count and the
 * slider's maximum. Every count change, from the slider or the buttons, goes through
 * OnSliderChange, which updates the label, raises SLIDER_CHANGE and stores the value. The
 * add-to-garrison button only raises ADD_TO_GARRISON_CLICK, and the listener makes the actual
 * change.
 */
using UnityEngine;
using Locations.Logics.Train;
using Locations.Logics;
using Pirates.UI.Views;
using Utilities;
using Pirates.Records;
using Pirates.Managers;
using System.Collections.Generic;
using Common.Data;
using System;

namespace Pirates.UI.Mediators
{
	public class GarrisonSelectTroopsTopMediator
	{
		[Injection.Inject]
		private UnitRecordMap _unitRecordMap;
		[Injection.Inject]
		private ISpriteManager _spriteManager;
		[Injection.Inject]
		private LocalizationManager _localizationManager;
		[Injection.Inject]
		private UILinkStorageManager _uiLinkStorageManager;
		
		private bool _sliderWasDown;
		private bool _maxValueWasChange;
		
		private int _previousValue;
		private int _currentValue;
		private int _maxValue;
		private LocationUnitPool _locationUnitPool;
		private GarrisonComponent _garrisonComponent;
		
		private GarrisonSelectTroopsTopView _view;
		private ItemLevelCount _garrisonUnitData;
		
		private readonly OneListener _onAddUnitToGarrison = new OneListener();
		private readonly OneListener<int> _onSliderChange = new OneListener<int>();

		public void Mediate(GarrisonSelectTroopsTopView view)
		{
			_view = view;
			_view.Initialize();

			_view.EditContainer.CountSlider.onValueChanged.AddListener(OnSliderChange);

			// The slider never offers zero units.
			_view.EditContainer.CountSlider.minValue = 1;

			_view.EditContainer.AddButton.END += OnAddButtonClick;
			_view.EditContainer.AddButton.COUNT += OnAddButtonClick;
			_view.EditContainer.RemoveButton.END += OnRemoveButtonClick;
			_view.EditContainer.RemoveButton.COUNT += OnRemoveButtonClick;

			_view.EditContainer.AddUnitsButton.onClick.AddListener(_onAddUnitToGarrison.Invoke);
			
			_uiLinkStorageManager.Link(UILinkKey.GarrisonEditUnitContainer_CountSlider, view.EditContainer.CountSlider);
			_uiLinkStorageManager.Link(UILinkKey.GarrisonEditUnitContainer_AddUnitsButton, view.EditContainer.AddUnitsButton);
		}
		
		public void Unmediate()
		{
			_view.EditContainer.CountSlider.onValueChanged.RemoveListener(OnSliderChange);

			_view.EditContainer.AddButton.END -= OnAddButtonClick;
			_view.EditContainer.AddButton.COUNT -= OnAddButtonClick;
			_view.EditContainer.RemoveButton.END -= OnRemoveButtonClick;
			_view.EditContainer.RemoveButton.COUNT -= OnRemoveButtonClick;

			_view.EditContainer.AddUnitsButton.onClick.RemoveListener(_onAddUnitToGarrison.Invoke);
		}

		public void SetLocationUnitPool(LocationUnitPool unitPool)
		{
			_locationUnitPool = unitPool;
		}
		
		public void SetGarrisonComponent(GarrisonComponent garrison)
		{
			_garrisonComponent = garrison;
		}

		public void SetUnit(int id, int level)
		{
			UnitRecord unitRecord = _unitRecordMap.GetById(id);
			UnitLevelRecord unitLevelRecord = unitRecord.GetLevelInfo(level);		
			AsyncSprite icon = _spriteManager.GetSprite(unitLevelRecord.prefabInfo);
			
			_view.EditContainer.SetUnitIcon(icon);
			_view.EditContainer.SetUnitName(_localizationManager.Get(unitLevelRecord.name));

			// Reselecting the unit already in the slot starts at the slot's count and adds that
			// count to the pool count for the maximum. For example, 6 in the slot and 4 in the
			// pool gives a start of 6 and a maximum of 10. Any other unit starts at 1, with the
			// pool count as the maximum.
			_currentValue = _garrisonUnitData.id == id && _garrisonUnitData.level == level ? _garrisonUnitData.count : 1;
			_maxValue = _garrisonUnitData.id == id && _garrisonUnitData.level == level ? 
			            _locationUnitPool.GetUnitCountByIdLevel(id, level) + _garrisonUnitData.count : 
					    _locationUnitPool.GetUnitCountByIdLevel(id, level);
			_maxValueWasChange = true;
			
			_view.EditContainer.SetMaxUnitCount(_maxValue);
			_view.EditContainer.SetSliderValue(_currentValue);
			_view.EditContainer.SetSelectUnitCount(_currentValue);
		}

		public void SetUnitInCurrentSlot(ItemLevelCount unitData)
		{
			_garrisonUnitData = unitData;
		}
		
		private void OnAddButtonClick(int count)
		{
			// The result is clamped to the maximum: current 8, step 5 and maximum 10 give 10.
			int value = _currentValue + count <= _maxValue ? _currentValue + count : _maxValue;
			OnSliderChange(value);
			// Setting the slider value fires onValueChanged when the value changes, which calls
			// OnSliderChange again with the same whole number.
			_view.EditContainer.CountSlider.value = value;
		}

		private void OnRemoveButtonClick(int count)
		{
			// A step that would reach zero or below leaves the count unchanged instead of clamping
			// it to 1: current 3 with step 5 stays at 3.
			int value = _currentValue - count > 0 ? _currentValue - count : _currentValue;
			OnSliderChange(value);
			_view.EditContainer.CountSlider.value = value;
		}
		
		private void OnSliderChange(float value)
		{
			// The slider value is truncated to a whole number before it is shown, raised and
			// stored.
			int len = (int)value;
			_view.EditContainer.SetSelectUnitCount(len);
			_onSliderChange.Invoke(len);
			_currentValue = len;
		}

		public void LockAddButton(bool value)
		{
			// The flag goes straight to the add button's shader switcher. The window mediator
			// passes whether the base is under attack.
			_view.EditContainer.AddUnitsButtonShaderSwitcher.Switch(value);
		}
		
		/// <summary>
		/// Hides the edit panel and shows the empty-selection panel; SetSelectMode does the
		/// reverse.
		/// </summary>
		public void SetNoselectMode()
		{
			_view.EditContainer.gameObject.SetActive(false);
			_view.TroopsEmptyContainer.gameObject.SetActive(true);
		}
		
		public void SetSelectMode()
		{
			_view.EditContainer.gameObject.SetActive(true);
			_view.TroopsEmptyContainer.gameObject.SetActive(false);
		}
		
		public void Localize()
		{
			_view.EditContainer.SetAddUnitButtonText(_localizationManager.Get(UIText.ADD));
			_view.EditContainer.SetMaxUnitCountText(_localizationManager.Get("max"));
			_view.TroopsEmptyContainer.SetDescriptionText(_localizationManager.Get(UIText.ERR_MARCH_UNIT_SELECTION));
		}
		
		public event Action ADD_TO_GARRISON_CLICK 
		{
			add 
			{ 
				_onAddUnitToGarrison.Add(value); 
			}
			
			remove 
			{ 
				_onAddUnitToGarrison.Remove(value); 
			}
		}
		
		public event Action<int> SLIDER_CHANGE 
		{
			add 
			{ 
				_onSliderChange.Add(value); 
			}

			remove 
			{ 
				_onSliderChange.Remove(value); 
			}
		}
	}
}
