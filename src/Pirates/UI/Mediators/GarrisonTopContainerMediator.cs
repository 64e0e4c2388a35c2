/*
 * Fills the top of the garrison window: a bar showing how many location slots are used against the
 * garrison maximum, and a hero panel whose slider moves the hero into or out of the current
 * building. SetCurrentBuildingId must come before SetHeroData, since every hero query is made for
 * that building id. When the slider changes, the value is raised through ADD_HERO_TO_BUILDING
 * first, and the panel is then re-read from LocationHeroLogic, so it shows whatever state the
 * handler left.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class GarrisonTopContainerMediator
	{
		#region Dependency Injection
		[Inject] IInjector _inject;
		[Inject] LocalizationManager _localizationManager;
		[Inject] UnitRecordMap _unitRecord;
		[Inject] ISpriteManager _spriteManager;
		[Inject] HeroManager _heroManager;
		#endregion
		
		#region Events
		private readonly OneListener<Boolean> _addingHeroToBuilding = new OneListener<Boolean>();
		
		public event Action<Boolean> ADD_HERO_TO_BUILDING
		{
			add { _addingHeroToBuilding.Add(value); }
			remove { _addingHeroToBuilding.Remove(value); }
		}
		#endregion
		
		#region Private fields
		LocationHeroLogic _locationHeroLogic;
		
		private Int32 _currentObjectId;
		private GarrisonTopContainerView _view;
		private bool _itemSelect;
		#endregion
		
		#region Main methods
		public void Mediate(GarrisonTopContainerView view)
		{
			_view = view;
			_view.Initiaize();
			_view.HeroDescriptionContainer.SLIDER_CHANGE += OnHeroSliderChange;
		}
		
		public void Unmediate()
		{
			_view.HeroDescriptionContainer.SLIDER_CHANGE -= OnHeroSliderChange;
			_view = null;
		}
		
		public void SetCurrentBuildingId(Int32 objectId)
		{
			_currentObjectId = objectId;
		}
		
		public void SetSlotsData(LocationGarrisonLogic garrisonLogic, LocationSlotCountLogic slotCountLogic)
		{
			_view.ProgressBarContainerView.SetMaxValue(garrisonLogic.MaxSlotCount);
			// The bar value is capped at the maximum: with MaxSlotCount 10, a TotalSlotCount of 12
			// shows 10 and a TotalSlotCount of 7 shows 7.
			Int32 currentValue = slotCountLogic.TotalSlotCount > garrisonLogic.MaxSlotCount ? garrisonLogic.MaxSlotCount : slotCountLogic.TotalSlotCount;
			_view.ProgressBarContainerView.SetCurrentValie(currentValue);
		}
		
		public void SetHeroData(LocationHeroLogic heroLogic)
		{
			_locationHeroLogic = heroLogic;
			_view.HeroDescriptionContainer.SetHeroIcon(_spriteManager.GetSprite(_heroManager.Icon_Square));
			_view.HeroDescriptionContainer.SetHeroName(_heroManager.Name);
			_view.HeroDescriptionContainer.IncludeHero(_locationHeroLogic.BuildingContainHero(_currentObjectId));
			// The slider is locked only when this building is the hero's default house and
			// currently holds the hero.
			_view.HeroDescriptionContainer.LockScrolBar(_locationHeroLogic.IsDefaultHeroHouse(_currentObjectId) && _locationHeroLogic.BuildingContainHero(_currentObjectId));
			SetSliderDescription();
		}
		
		public void Localize()
		{
			_view.ProgressBarContainerView.SetMaxText(_localizationManager.Get("maximum"));
			_view.ProgressBarContainerView.SetTitleText(_localizationManager.Get("gar_slot_limit_2"));
			_view.HeroDescriptionContainer.SetDescription(_localizationManager.Get("hero_garrison_hint"));
		}
		
		/// <summary>
		/// Repeats the same refresh as SetHeroData after the event, so the two must be kept in step
		/// when the panel logic changes.
		/// </summary>
		void OnHeroSliderChange(bool value)
		{
			_addingHeroToBuilding.Invoke(value);
			_view.HeroDescriptionContainer.IncludeHero(_locationHeroLogic.BuildingContainHero(_currentObjectId));
			_view.HeroDescriptionContainer.LockScrolBar(_locationHeroLogic.IsDefaultHeroHouse(_currentObjectId) && _locationHeroLogic.BuildingContainHero(_currentObjectId));
			SetSliderDescription();
		}
		
		void SetSliderDescription()
		{
			// The three branches cover every combination: hero here but not the default house,
			// hero not here, and hero here in the default house, so one description is always set.
			if (_locationHeroLogic.BuildingContainHero(_currentObjectId) && !_locationHeroLogic.IsDefaultHeroHouse(_currentObjectId))
				_view.HeroDescriptionContainer.SetSliderDescription(_localizationManager.Get("hero_home_bldng_1"));
			else if (!_locationHeroLogic.BuildingContainHero(_currentObjectId))
				_view.HeroDescriptionContainer.SetSliderDescription(_localizationManager.Get("hero_home_bldng_2"));
			else if (_locationHeroLogic.BuildingContainHero(_currentObjectId) && _locationHeroLogic.IsDefaultHeroHouse(_currentObjectId))
				_view.HeroDescriptionContainer.SetSliderDescription(_localizationManager.Get("hero_home_bldng_3"));
		}
		
		public void Clear()
		{
			
		}
		#endregion
		
		#region Private methods
		#endregion
	}
}
