/*
 * Runs the troop-selection window for one garrison slot, or for a new slot when the slot id is -1.
 * It builds a top edit mediator and a bottom unit-list mediator and wires their events: a tile
 * click selects a unit, slider moves set the count, and the add button commits the choice. Each
 * ShowEnd reads the window data, fills the list from the location's unit pool and records the
 * slot's starting unit id, level and count. Committing compares the chosen unit and count against
 * that start and applies the difference to the garrison component. The window then goes back or
 * opens the garrison window.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using System;
using System.Linq;
using System.Collections.Generic;
using UI;
using Common.Data;
using Pirates.Managers;
using Managers;

namespace Pirates.UI.Mediators
{
	public class GarrisonSelectTroopsWindowMediator : BaseWindowMediator<GarrisonSelectTroopsWindowView> 
	{
        [Inject]
        private LocationModel           _locationModel;
        [Inject]
        private IInjector               _injector;
		[Inject]
		private LocalizationManager		_localizationManager;
		[Inject]
		private UnitRecordMap			_unitRecordMap;
		[Inject]
		private ActiveFightsManager 	_activeFightsManager;
		[Inject]
		private INotificationManager	_notificationManager;

		private GarrisonSelectTroopsWindowData _data;
		
		private GarrisonSelectTroopsTopMediator _topMediator;
		private GarrisonSelectTroopsBottomMediator _bottomMediator;
		private LocationUnitPool _locationUnitPool;
		private LocationGarrisonLogic _locationGarrisonLogic;

		private string _currentLanguage;
		
		private int _currentUnitId;
		private int _currentUnitLevel;
		private int _currentSlot;
		private int _currentCount;
		
		/// <summary>
		/// These hold what the slot contained when the list was built; id and level -1 mean a new
		/// slot. CalculateUnitDelta measures changes against these values.
		/// </summary>
		private int _startUnitId;
		private int _startUnitLevel;
		private int _startUnitCount;
		
		public override void Mediate (object value)
		{
			base.Mediate (value);
			
			_topMediator = new GarrisonSelectTroopsTopMediator();
			_injector.Inject(_topMediator);
			_topMediator.Mediate(Target.TopContainer);
			
			_bottomMediator = new GarrisonSelectTroopsBottomMediator();
			_injector.Inject(_bottomMediator);
			_bottomMediator.Mediate(Target.BottomContainer);
			
			_topMediator.SLIDER_CHANGE += OnSliderChange;
			_topMediator.ADD_TO_GARRISON_CLICK += OnAddUnitToGarrisonClick;
			_bottomMediator.SELECT_UNIT += OnUnitSelect;
		}
		
		public override void UnMediate ()
		{
			base.UnMediate ();
			
			_topMediator.SLIDER_CHANGE -= OnSliderChange;
			_topMediator.ADD_TO_GARRISON_CLICK -= OnAddUnitToGarrisonClick;
			_bottomMediator.SELECT_UNIT -= OnUnitSelect;
			
			_topMediator.Unmediate();
			_bottomMediator.Unmediate();
		}	
		
		public override void ShowEnd()
		{
			base.ShowEnd();
			
			// These are reset before each show. UpdateUnitData then overwrites them for an
			// existing slot, or OnUnitSelect does so for a new one.
			_currentUnitId = -1;
			_currentUnitLevel = -1;
			_currentCount = 1;
			
			Location currentLocation = _locationModel.Current;

			_data = Data as GarrisonSelectTroopsWindowData;
			
			if(_data != null)
			{
				_locationUnitPool = currentLocation.Logics.Get<LocationUnitPool>();
				_locationGarrisonLogic = currentLocation.Logics.Get<LocationGarrisonLogic>();
				
				// Changes to the pool or the garrison rebuild the lists. HideEnd unsubscribes
				// only when these fields have been assigned.
				_locationUnitPool.PARCE += OnGarrisonLogicChange;
				_locationGarrisonLogic.PARCE += OnGarrisonLogicChange;
				
				_topMediator.SetGarrisonComponent(_data.GarrisonComponent);
				_topMediator.SetLocationUnitPool(_locationUnitPool);
				
				// The add-button lock is applied once now and again on each change of active
				// fights.
				CheckUserUnderAttack();
				_activeFightsManager.CHANGED += CheckUserUnderAttack;
				
				UpdateUnitData();
			}
			
			// Texts are refreshed only when the language differs from the one used on the last
			// show, which includes the first show.
			if (_currentLanguage != _localizationManager.Language)
			{
				_currentLanguage = _localizationManager.Language;
				Localize();
			}
		}
		
		public override void HideEnd()
		{
			base.HideEnd();
			
			if (_locationUnitPool != null)
				_locationUnitPool.PARCE -= OnGarrisonLogicChange;
			if (_locationGarrisonLogic != null)
				_locationGarrisonLogic.PARCE -= OnGarrisonLogicChange;
			_activeFightsManager.CHANGED -= CheckUserUnderAttack;
		}
		
		private void UpdateUnitData()
		{
			_currentSlot = _data.SlotId;
			
			if(_currentSlot == -1)
			{
				_startUnitId = -1;
				_startUnitLevel = -1;
				_startUnitCount = 0;
			}
			else
			{
				GarrisonItemLevelCount unitData = _data.GarrisonComponent.GarrisonSlots[_data.SlotId];
				_startUnitId = unitData.id;
				_startUnitLevel = unitData.level;
				_startUnitCount = unitData.count;
				
				_currentUnitId = _startUnitId;
				_currentUnitLevel = _startUnitLevel;
				_currentCount = _startUnitCount;
			}
			
			// A pooled list is borrowed here and returned at the end. The bottom mediator gets a
			// copy through ToArray, so it does not hold the list after the list goes back to the
			// pool.
			List<ItemLevelCount> units = ListPool<ItemLevelCount>.Pop();
			
			foreach (ItemLevelCount itemLevelCount in _locationUnitPool.Collection)
			{
				UnitRecord currentUnitRecord = _unitRecordMap.GetById(itemLevelCount.id);
				
				// Units of type utKeeker are never offered.
				if(currentUnitRecord.type != UnitType.utKeeker)
				{
					units.Add(itemLevelCount);	
				}
			}
			
			// The list is sorted by level, then train position, then id, so a new slot preselects
			// the first unit in this order.
			units.Sort(new ComparerByTrainPosition(_unitRecordMap));

			_bottomMediator.SetUnitsFromPool(units.ToArray());
			
			if(_data.SlotId == -1)
			{
				_topMediator.SetUnitInCurrentSlot(new ItemLevelCount(0, 0, 0));
				
				if(units.Count > 0)
				{
					// When units are available, the first sorted one is preselected at count 1.
					// When there are none, the count drops to 0, and OnGarrisonLogicChange reads
					// that value to decide whether to leave for the garrison window.
					_currentCount = 1;
					ItemLevelCount itemLevelCount = units.First();
					OnUnitSelect(itemLevelCount.id, itemLevelCount.level);
					_bottomMediator.SetSelectedUnit(itemLevelCount.id, itemLevelCount.level);
				}
				else
				{
					_currentCount = 0;
					_topMediator.SetNoselectMode();
					_bottomMediator.SetSelectedUnit(0, 0);
				}
			}
			else
			{
				GarrisonItemLevelCount garrisonItemLevelCount = _data.GarrisonComponent.GarrisonSlots[_data.SlotId];
				
				// For an existing slot, the slot entry must reach the top mediator before SetUnit,
				// which compares against it.
				_topMediator.SetSelectMode();
				
				_topMediator.SetUnitInCurrentSlot(new ItemLevelCount(garrisonItemLevelCount.id, garrisonItemLevelCount.level, garrisonItemLevelCount.count));
				_topMediator.SetUnit(garrisonItemLevelCount.id, garrisonItemLevelCount.level);
				
				_bottomMediator.SetSelectedUnit(garrisonItemLevelCount.id, garrisonItemLevelCount.level);
			}
			
			// An empty list swaps the scroll area for the warning text.
			bool empty = units.Count <= 0;
			Target.WarningContainer.gameObject.SetActive(empty);
			Target.ViewPort.SetActive(!empty);
			
			ListPool<ItemLevelCount>.Push(units);
		}
		
		private void OnUnitSelect(int id, int level)
		{
			_topMediator.SetSelectMode();
			_topMediator.SetUnit(id, level);
			
			_currentUnitId = id;
			_currentUnitLevel = level;
			// Matches the count SetUnit shows: 1 for a new unit, or the slot's count when the unit
			// already in the slot is reselected.
			_currentCount = (_startUnitId != -1 && id == _startUnitId && level == _startUnitLevel) ? _startUnitCount : 1;
		}
		
		private void OnSliderChange(int value)
		{
			_currentCount = value;
		}
		
		private void OnAddUnitToGarrisonClick()
		{
			// While the base is under attack, committing is refused with an error notification and
			// nothing changes.
			if(_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
				return;
			}

			CalculateUnitDelta();
		
			// After the change, the window either goes back to the garrison window it came from or
			// opens a garrison window for the same garrison.
			if(_data.WasOpenedFromGarrisonWindow)
			{
				_windowManager.Back(Id);
			}
			else
			{
				_windowManager.Open(WindowId.GARRISON, new GarrisonWindowData(_data.GarrisonComponent), true);	
			}
		}

		private void OnGarrisonLogicChange()
		{
			// A pool or garrison change normally rebuilds the list. The one exception is a
			// new-slot window that was not opened from the garrison window, has no unit to offer
			// and belongs to a garrison that already has slots; that window switches to the
			// garrison window instead.
			if(_data.GarrisonComponent.SlotsCount > 0 && !_data.WasOpenedFromGarrisonWindow && _data.SlotId == -1 && _currentCount <= 0)
			{
				_windowManager.Open(WindowId.GARRISON, new GarrisonWindowData(_data.GarrisonComponent), true);
			}
			else
			{
				UpdateUnitData();
			}
		}
		
		/// <summary>
		/// Example: a slot starts with unit 5, level 2, count 10. Committing at count 7 removes 3,
		/// and committing the same unit at 12 adds 2. Choosing a different unit replaces the slot's
		/// contents with the full chosen count. A new slot adds the full count at index SlotsCount.
		/// </summary>
		private void CalculateUnitDelta()
		{
			if(_currentUnitId == _startUnitId && _currentUnitLevel == _startUnitLevel)
			{
				if(_currentCount > _startUnitCount)
				{
					_data.GarrisonComponent.AddUnit(new GarrisonItemLevelCount(_currentUnitId, _currentUnitLevel, _currentCount - _startUnitCount), _data.SlotId);
				}
				else if(_startUnitCount > _currentCount)
				{
					_data.GarrisonComponent.RemoveUnit(new GarrisonItemLevelCount(_currentUnitId, _currentUnitLevel, _startUnitCount - _currentCount), _data.SlotId);
				}
			}
			else if(_startUnitId != -1 && _startUnitLevel != -1)
			{
				_data.GarrisonComponent.ChangeUnitTypeInSlot(new GarrisonItemLevelCount(_currentUnitId, _currentUnitLevel, _currentCount), _data.SlotId);
			}
			else if(_startUnitId == -1 && _startUnitLevel == -1)
			{
				_data.GarrisonComponent.AddUnit(new GarrisonItemLevelCount(_currentUnitId, _currentUnitLevel, _currentCount), _data.GarrisonComponent.SlotsCount);
			}
			
			// The start becomes the committed choice, so a second commit with no changes applies
			// nothing.
			_startUnitId = _currentUnitId;
			_startUnitLevel = _currentUnitLevel;
			_startUnitCount = _currentCount;
		}
		
		private void CheckUserUnderAttack()
		{
			_topMediator.LockAddButton(_activeFightsManager.BaseUnderAttack);
		}
		
		private void Localize()
		{
			Target.TitleLabel = _localizationManager.Get(UIText.MARCH_UNIT_SELECTION);
			_topMediator.Localize();
			Target.SetWarningText(_localizationManager.Get("unit_gar_no_unit"));
		}
	}
	
	/// <summary>
	/// Orders pool entries by level ascending, then by the record's trainPosition ascending, then
	/// by id. For example, a level 1 unit sorts before any level 2 unit, whatever their train
	/// positions.
	/// </summary>
	public class ComparerByTrainPosition : IComparer<ItemLevelCount>
	{
		private readonly UnitRecordMap _recordMap;
		
		public ComparerByTrainPosition(UnitRecordMap recordMap)
		{
			_recordMap = recordMap;
		}

		public int Compare(ItemLevelCount left, ItemLevelCount right)
		{
			if(left.level > right.level)
			{
				return 1;
			}
			
			if(left.level < right.level)
			{
				return -1;
			}
			
			if(_recordMap.GetById(left.id).trainPosition > _recordMap.GetById(right.id).trainPosition)
			{
				return 1;
			}
			
			if(_recordMap.GetById(left.id).trainPosition < _recordMap.GetById(right.id).trainPosition)
			{
				return -1;
			}

			if(left.id > right.id)
			{
				return 1;
			}
			
			if(left.id < right.id)
			{
				return -1;
			}
			
			return 0;
		}
	}
}
