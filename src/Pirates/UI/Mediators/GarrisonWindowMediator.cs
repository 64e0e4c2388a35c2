/*
 * Runs the garrison window for one garrison building on the player's own location. On Mediate it
 * creates and injects the top and slot-list sub-mediators and subscribes to their events; on
 * UnMediate it drops those subscriptions before unmediating them. ShowEnd reads the window data
 * and location logics, subscribes to slot-count, garrison and fight changes, and fills both
 * sub-mediators; HideEnd undoes those subscriptions. The dismiss, edit, create and add-all
 * handlers refuse to act while the base is under attack. Otherwise they change the garrison or
 * open the troop-selection window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class GarrisonWindowMediator : BaseWindowMediator<GarrisonWindowView>
	{
		#region Dependancy Injection
		[Inject] LocationModel _locationModel;
		[Inject] IInjector _injector;
		[Inject] LocalizationManager _localizationManager;
		[Inject] IWindowsManager _windowsManager;
		[Inject] INotificationManager _notificationManager;
		[Inject] ActiveFightsManager _activeFightsManager;
		[Inject] UnitRecordMap _unitRecordMap;
		#endregion
		
		#region Private fields
		private GarrisonTopContainerMediator _topMediator;
		private GarrisonPBContainerMediator _progressBarMediator;
		private GarrisonWindowData _data;
		private GarrisonComponent _garrison;
		private LocationGarrisonLogic _locationGarrisonLogic;
		private LocationUnitPool _locationUnitPool;
		private LocationHeroLogic _locationHeroLogic;
		private LocationSlotCountLogic _locationSlotCountLogic;
		private String _currentLanguage;
		#endregion
		
		#region Main methods
		public override void Mediate(object value)
		{
			base.Mediate(value);
			
			// The sub-mediators have to exist before AddListeners subscribes to their events.
			MediateMediators();
			AddListeners();
			
			LinkUIKey(UILinkKey.GarrisonWindowView_CloseButton, Target.CloseButton);
		}
		
		public override void UnMediate()
		{
			base.UnMediate();
			
			// This is the reverse of Mediate: handlers come off before the sub-mediators are
			// unmediated.
			RemoveListeners();
			UnmediateMediators();
		}
		
		public override void ShowEnd()
		{
			base.ShowEnd();
			
			_data = (GarrisonWindowData)Data;
			Location currentLoc = _locationModel.Current;
			// HideEnd unsubscribes only when the location logic fields below have been assigned.
			if (_data != null && currentLoc != null && currentLoc.IsSelf)
			{
				_garrison = _data.Garrison;
				_locationGarrisonLogic = currentLoc.Logics.Get<LocationGarrisonLogic>();
				_locationUnitPool = currentLoc.Logics.Get<LocationUnitPool>();
				_locationHeroLogic = currentLoc.Logics.Get<LocationHeroLogic>();
				_locationSlotCountLogic = currentLoc.Logics.Get<LocationSlotCountLogic>();
				
				_locationSlotCountLogic.SLOT_COUNT_CHANGE += OnLocationSlotCountChange;
				_locationGarrisonLogic.PARCE += OnLocationGarrisonLogicChange;
				
				// The building id goes to the top mediator before SetHeroData, whose hero queries
				// use it.
				_topMediator.SetCurrentBuildingId(_data.Garrison.ObjectId);
				_topMediator.SetSlotsData(_locationGarrisonLogic, _locationSlotCountLogic);
				_topMediator.SetHeroData(_locationHeroLogic);
				// Warning mode is used only when the garrison has no slots of its own and the
				// location is at or over its limit. A garrison that already has slots keeps its
				// rows, so they can still be edited or dismissed.
				if (_garrison.SlotsCount <= 0 && _locationSlotCountLogic.TotalSlotCount >= _locationGarrisonLogic.MaxSlotCount)
					_progressBarMediator.SetMaxSlotCountMode();
				else
					_progressBarMediator.SetUnitFromGarrison(_garrison);
				
				ValidateGrayscaleButtons();
				_activeFightsManager.CHANGED += ValidateGrayscaleButtons;
			}
			
			// _currentLanguage starts null, so the first show localizes; later shows re-localize
			// only after the language has changed.
			if (_currentLanguage != _localizationManager.Language)
			{
				_currentLanguage = _localizationManager.Language;
				Localize();
			}
		}
		
		public override void HideEnd()
		{
			base.HideEnd();
			
			if (_locationSlotCountLogic != null)
				_locationSlotCountLogic.SLOT_COUNT_CHANGE -= OnLocationSlotCountChange;
			if (_locationGarrisonLogic != null)
				_locationGarrisonLogic.PARCE -= OnLocationGarrisonLogicChange;
			
			_activeFightsManager.CHANGED -= ValidateGrayscaleButtons;
		}
		#endregion
		
		#region Private methods
		void MediateMediators()
		{
			_topMediator = new GarrisonTopContainerMediator();
			_progressBarMediator = new GarrisonPBContainerMediator();
			_injector.Inject(_topMediator);
			_injector.Inject(_progressBarMediator);
			
			_topMediator.Mediate(Target.TopContainer);
			_progressBarMediator.Mediate(Target.ProgressBarContainer);
		}
		
		void UnmediateMediators()
		{
			_topMediator.Unmediate();
			_progressBarMediator.Unmediate();
		}
		
		void AddListeners()
		{
			_topMediator.ADD_HERO_TO_BUILDING += OnHeroInBuildingChange;
			
			_progressBarMediator.CREATE_SLOT_CLICK += OnCreateSlotClick;
			_progressBarMediator.ADD_ALL_CLICK += OnAddAllClick;
			_progressBarMediator.DISMISS_CLICK += OnDismissClick;
			_progressBarMediator.EDIT_CLICK += OnEditClick;
			_progressBarMediator.UNIT_CLICK += OnUnitIconClick;
		}
		
		void RemoveListeners()
		{
			_topMediator.ADD_HERO_TO_BUILDING -= OnHeroInBuildingChange;
			
			_progressBarMediator.CREATE_SLOT_CLICK -= OnCreateSlotClick;
			_progressBarMediator.ADD_ALL_CLICK -= OnAddAllClick;
			_progressBarMediator.DISMISS_CLICK -= OnDismissClick;
			_progressBarMediator.EDIT_CLICK -= OnEditClick;
			_progressBarMediator.UNIT_CLICK -= OnUnitIconClick;
		}
		
		void OnEditClick(int slotIndex)
		{
			if (_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
				return;
			}
			
			// The existing slot index is passed, where OnCreateSlotClick passes -1.
			_windowsManager.Open(true, WindowId.GARRISON_SELECT_TROOPS, 
			                     new GarrisonSelectTroopsWindowData(_data.Garrison, slotIndex, true));
		}
		
		void OnDismissClick(int slotIndex)
		{
			if (_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
				return;
			}
			
			// After the dismiss, the bar, the row list and the button locks are refreshed here
			// directly.
			_garrison.DismissSlot(slotIndex);
			_topMediator.SetSlotsData(_locationGarrisonLogic, _locationSlotCountLogic);
			_progressBarMediator.SetUnitFromGarrison(_data.Garrison);
			ValidateGrayscaleButtons();
		}
		
		void OnCreateSlotClick()
		{
			if (_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
				return;
			}
			
			// Checks run in order: attack, then no non-keeper units in the pool, then no free
			// slots, each showing its own error.
			if (_locationUnitPool.TotalPoolSlotsWithoutKeeker == 0)
			{
				_notificationManager.NotifyError(_localizationManager.Get(UIText.NO_AVAILLABLE_TROOPS));
				return;
			}
			
			int freeUnitSlots = _locationGarrisonLogic.MaxSlotCount - _locationSlotCountLogic.TotalSlotCount;
			if (freeUnitSlots <= 0)
			{
				_notificationManager.NotifyError(_localizationManager.Get("gar_slot_limit_3"));
				return;
			}
			
			_windowsManager.Open(true, WindowId.GARRISON_SELECT_TROOPS, 
			                     new GarrisonSelectTroopsWindowData(_data.Garrison, -1, true));
		}
		
		void OnAddAllClick()
		{
			if (_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
				return;
			}
			
			if (_locationUnitPool.TotalPoolSlotsWithoutKeeker == 0)
			{
				_notificationManager.NotifyError(_localizationManager.Get(UIText.NO_AVAILLABLE_TROOPS));
				return;
			}
			
			// Pool entries are taken by descending unit id, so higher ids fill the free slots
			// first.
			ItemLevelCount[] items = _locationUnitPool.Collection.OrderByDescending(x => x.id).ToArray();
			int freeUnitSlots = _locationGarrisonLogic.MaxSlotCount - _locationSlotCountLogic.TotalSlotCount;
			if (freeUnitSlots <= 0)
			{
				_notificationManager.NotifyError(_localizationManager.Get("gar_slot_limit_3"));
				return;
			}
			
			// The number of new slots is the smaller of free slots and pool slots: with
			// MaxSlotCount 10, TotalSlotCount 7 and TotalPoolSlots 5, slotsToAdd is 3.
			int slotsToAdd = freeUnitSlots > _locationUnitPool.TotalPoolSlots ? _locationUnitPool.TotalPoolSlots : freeUnitSlots;
			List<GarrisonItemLevelCount> units = ListPool<GarrisonItemLevelCount>.Pop();
			int slots = 0;
			foreach (ItemLevelCount item in items)
			{
				if (slots >= slotsToAdd)
					break;
				UnitRecord record = _unitRecordMap.GetById(item.id);
				// Keeper units are skipped and do not count toward slotsToAdd; each other pool
				// entry is added with its whole count and counts as one slot here.
				if (record.type == UnitType.utKeeker)
					continue;
				
				units.Add(new GarrisonItemLevelCount(item.id, item.level, item.count));
				++slots;
			}
			
			// ToArray copies the entries, so the borrowed list can be returned to ListPool right
			// after AddUnits.
			_garrison.AddUnits(units.ToArray());
			ListPool<GarrisonItemLevelCount>.Push(units);
			_topMediator.SetSlotsData(_locationGarrisonLogic, _locationSlotCountLogic);
			_progressBarMediator.SetUnitFromGarrison(_data.Garrison);
			ValidateGrayscaleButtons();
		}
		
		void OnUnitIconClick(int id, int level, int slotId)
		{
			
		}
		
		void OnHeroInBuildingChange(bool heroInThisBuilding)
		{
			// This only forwards the slider value to LocationHeroLogic; the top mediator re-reads
			// the hero state itself after raising the event.
			_locationHeroLogic.HeroHouseChange(_data.Garrison.ObjectId, heroInThisBuilding);
		}
		
		void OnLocationSlotCountChange(int newSlotCount)
		{
			_topMediator.SetSlotsData(_locationGarrisonLogic, _locationSlotCountLogic);
		}
		
		/// <summary>
		/// Runs on the garrison logic's PARCE event and repeats the ShowEnd choice between warning
		/// mode and the row list.
		/// </summary>
		void OnLocationGarrisonLogicChange()
		{
			_topMediator.SetSlotsData(_locationGarrisonLogic, _locationSlotCountLogic);
			if (_garrison.SlotsCount <= 0 && _locationSlotCountLogic.TotalSlotCount >= _locationGarrisonLogic.MaxSlotCount)
				_progressBarMediator.SetMaxSlotCountMode();
			else
				_progressBarMediator.SetUnitFromGarrison(_garrison);
			ValidateGrayscaleButtons();
		}
		
		void Localize()
		{
			Target.TitleLabel = _localizationManager.Get(UIText.Garrison);
			
			_topMediator.Localize();
			_progressBarMediator.Localize();
		}
		
		/// <summary>
		/// Create and add-all are locked when there is no free slot, no non-keeper unit in the
		/// pool, or the base is under attack; row buttons are locked only during an attack. With
		/// MaxSlotCount 10 and TotalSlotCount 10, addSlots is false.
		/// </summary>
		void ValidateGrayscaleButtons()
		{
			bool addSlots = _locationGarrisonLogic.MaxSlotCount - _locationSlotCountLogic.TotalSlotCount > 0 &&
				_locationUnitPool.TotalPoolSlotsWithoutKeeker > 0;
			
			Target.ProgressBarContainer.CreateItemView.LockButtons(!addSlots || _activeFightsManager.BaseUnderAttack);
			_progressBarMediator.LockItemButtons(_activeFightsManager.BaseUnderAttack);
		}
		
		void Clear()
		{
			_topMediator.Clear();
			_progressBarMediator.Clear();
		}
		#endregion
	}
}
