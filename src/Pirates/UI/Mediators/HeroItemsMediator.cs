/*
 * Connects a hero equipment tab view to the hero, inventory, boost and window managers. Mediate
 * and UnMediate attach and detach the view's click events. OnShow and OnHide attach and detach the
 * managers' change events and the timer tick, so refreshes happen only while the tab is shown. On
 * show, the portrait is set, an active hero-bonus boost starts a countdown driven by the timer
 * tick, and UpdateView pushes slot items, experience, energy, HP, level and name into the view.
 * Clicks open other windows with a return path to the hero window, or queue an action.
 */
using System;
using System.Collections.Generic;
using Injection;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using Types;
using Records;
using Records.Initialization;
using Pirates.Records;
using Utilities;
using Common.Data;
using Pirates.UI.Entity;
using MVC;
using Pirates.Managers;
using Pirates.UI.Components;
using Pirates.UI.Types;
using Pirates.Types;
using Pirates.Utilities;
namespace Pirates.UI.Mediators
{
	public class HeroItemsMediator : TabMediator
	{
		#region injection

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private IWindowsManager _windowManager;

		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		private HeroSlotsRecordMap _heroSlotsRecordMap;

		[Inject]
		private HeroInventoryManager _inventoryManager;
		
		[Inject]
		private global::Net.ServerRequest _serverRequest;

		[Inject]
		private HeroManager _heroManager;

		[Inject]
		private ItemsMap _itemsMap;

		[Inject]
		private UnitRecordMap _unitRecordMap;

		[Inject]
		private ColorLevelItemConfigurator _colorLevelItemConfigurator;

		[Inject]
		private global::Managers.ActionManager _actionManager;

		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		
		[Inject]
		private PlayerProfile _playerProfile;

		[Inject]
		private ItemManager _itemManager;

		[Inject]
		private ThingsManager _thingsManager;

		[Inject]
		private BoostsManager _boostsManager;

		[Inject]
		private TimeFormat _timeFormat;

		[Inject]
		private global::Managers.TimerManager _timeManager;

		#endregion

		/// <summary>
		/// Set by Mediate through a cast. It is null when the passed view is not a HeroItemsView,
		/// and then the handlers that check it log and return instead of throwing.
		/// </summary>
		public HeroItemsView View { get; set; }

		/// <summary>
		/// A view of the wrong type is logged as a NullReferenceException rather than thrown, which
		/// leaves View null and no view events wired.
		/// </summary>
		public override void Mediate (HeroBaseView view)
		{
			View = view as HeroItemsView;

			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.ItemClick 			+= OnItemClick;
			View.ItemInfoClick 		+= OnItemInfoClick;
			View.ItemsTypeClick		+= OnItemsTypeClick;
			View.BonusClick 		+= OnBonusClick;
			View.ChangeNameClick 	+= OnChangeNameClick;
		}
	
		/// <summary>
		/// Removes exactly the handlers Mediate added, so the view keeps no references to this
		/// mediator afterwards.
		/// </summary>
		public override void UnMediate ()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.ItemClick 			-= OnItemClick;
			View.ItemInfoClick 		-= OnItemInfoClick;
			View.ItemsTypeClick 	-= OnItemsTypeClick;
			View.BonusClick			-= OnBonusClick;
			View.ChangeNameClick	-= OnChangeNameClick;
		}

		/// <summary>
		/// The active boost of the "boost_add_hero" category, fetched again on each show. Null
		/// means no countdown is started.
		/// </summary>
		private BoostItem _bonusHeroBoost;

		/// <summary>
		/// Each event added here is removed in OnHide, so showing and hiding the tab repeatedly
		/// leaves at most one handler per event.
		/// </summary>
		public override void OnShow ()
		{
			base.OnShow();

			_heroManager.OnChangeExperience 	+= OnChangeExperienceHandler;
			_heroManager.OnChangeEnergy			+= OnChangeEnergyHandler;
			_heroManager.OnChangeHp				+= OnChangeHp;
			_heroManager.OnChangeName 			+= OnChangeName;
			_heroManager.OnChangeLevel 			+= OnChangeLevel;

			_inventoryManager.OnEquipmentChange += OnEquipmentChange;

			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			// The portrait is set once per show from the hero's image key; none of the change
			// events refresh it.
			View.Image = _spriteManager.GetSprite(_heroManager.Image);

			CheckBonusHeroBoostActive();
			UpdateView();
		}

		public override void OnHide ()
		{
			base.OnHide();

			_heroManager.OnChangeExperience 	-= OnChangeExperienceHandler;
			_heroManager.OnChangeEnergy			-= OnChangeEnergyHandler;
			_heroManager.OnChangeHp				-= OnChangeHp;
			_heroManager.OnChangeName 			-= OnChangeName;
			_heroManager.OnChangeLevel 			-= OnChangeLevel;

			// InitBonusHeroIndicator may have subscribed the tick handler, and removing it here
			// stops the countdown while hidden. Removing a handler that was never added is a no-op
			// for C# events.
			if(_timeManager != null)
			{
				_timeManager.TICK				-= BonusHeroTimerTick;	
			}

			_inventoryManager.OnEquipmentChange -= OnEquipmentChange;

			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			// The view is disposed on every hide, and the next OnShow refills it through
			// UpdateView.
			View.Dispose();
		}

		private void BonusHeroTimerTick()
		{
			UpdateBonusHeroIndicator();
		}

		private void CheckBonusHeroBoostActive()
		{
			_bonusHeroBoost = _boostsManager.GetCategoryActiveBoost("boost_add_hero");

			if(_bonusHeroBoost != null)
			{
				InitBonusHeroIndicator();
			}
		}

		/// <summary>
		/// The tick is subscribed before the first update so the countdown refreshes every tick.
		/// The direct call fills the timer at once instead of waiting for the first tick.
		/// </summary>
		private void InitBonusHeroIndicator()
		{
			if(_timeManager != null)
			{
				_timeManager.TICK						+= BonusHeroTimerTick;	
			}

			View.HeroBonusEnable = true;
			View.HeroBonusIcon = _spriteManager.GetSprite( _heroManager.Icon );

			UpdateBonusHeroIndicator();
		}

		/// <summary>
		/// While the boost has time left, the remaining time is reformatted. Once it reaches 0, the
		/// handler unsubscribes itself and hides the indicator, so the countdown stops on its own.
		/// For example, RemainingTime 1 shows a formatted value, and the next tick at 0 hides it.
		/// </summary>
		private void UpdateBonusHeroIndicator()
		{
			if (_bonusHeroBoost != null && _bonusHeroBoost.RemainingTime > 0 )
			{					
				View.BonusHeroTimer = _timeFormat.BuildFormat(_bonusHeroBoost.RemainingTime);
			}
			else
			{
				if(_timeManager != null)
				{
					_timeManager.TICK			-= BonusHeroTimerTick;	
				}

				View.HeroBonusEnable = false;
			}
		}

		/// <summary>
		/// Calls each change handler directly, so the initial fill takes the same path as later
		/// manager events.
		/// </summary>
		private void UpdateView()
		{
			CreateItems();
			OnChangeExperienceHandler();
			OnChangeEnergyHandler();
			OnChangeHp();
			OnChangeLevel();
			OnChangeName();
		}

		private void OnChangeHp()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.UpdateHP((int)_heroManager.HP, (int)_heroManager.MaxHPValue);
		}

		private void OnChangeEnergyHandler()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.UpdateEnergy((int)_heroManager.Energy, (int)_heroManager.MaxEnergyLevel);
		}

		private void OnChangeExperienceHandler()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			// Below max level the bar runs from the current level's threshold to the next one. For
			// example, at level 5 it passes GetMaxHeroExperience(6) and GetMaxHeroExperience(5).
			// At max level both arguments come from the current level.
			var maxExpLevel = _heroManager.IsMaxLevel ? _heroManager.Level : _heroManager.Level + 1;
			View.UpdateExperience(_heroManager.Experience, _heroManager.GetMaxHeroExperience(maxExpLevel), _heroManager.GetMaxHeroExperience(_heroManager.Level));
		}

		private void OnChangeLevel()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.HeroLevel = _heroManager.Level.ToString();
		}

		private void OnChangeName()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.HeroName = _heroManager.Name;
		}

		private void CreateItems()
		{
			View.UpdateSlotItems(SlotData);
		}

		/// <summary>
		/// Builds one entity per slot record, in record-map order, for the hero's active preset.
		/// Each slot's inventory entry id leads to an item id, and that leads to an item record for
		/// the set id. A level of -1 marks an empty slot, with shine and Enabled off. ObjectId
		/// holds the inventory entry id and InventoryId holds the item id.
		/// </summary>
		private HeroSlotEntity[] SlotData
		{
			get {

				List<HeroSlotEntity> heroSlots = new List<HeroSlotEntity>();

				foreach (IdType idType in _heroSlotsRecordMap.Collection) {

					string levelItemImageAddress = _inventoryManager.GetEquipmentImage(idType.id, _heroManager.HeroInfo.activePreset);
					int levelItemImageLevel = _inventoryManager.GetEquipmentLevel(idType.id, _heroManager.HeroInfo.activePreset);
					int inventoryId = _inventoryManager.GetEquipmentAtSlot(idType.id, _heroManager.HeroInfo.activePreset);
					int itemId = _inventoryManager.GetInventoryItemId(inventoryId);
					ItemRecord itemRecord = _itemsMap.GetItemById(itemId);
					// -1 when the item id matches no record, for example an empty slot.
					int heroSetId = itemRecord != null ? itemRecord.heroSetId : -1;
					
					heroSlots.Add(new HeroSlotEntity {
						SlotId = idType.id,
						Type = idType.type,
						IconSprite 			= _spriteManager.GetSprite(levelItemImageAddress),
						BackgroundSprite 	= _colorLevelItemConfigurator.GetInfo(levelItemImageLevel).sprite,
						ShineColor			=_colorLevelItemConfigurator.GetInfo(levelItemImageLevel).color,
						ShineEnable		=levelItemImageLevel != -1,
						HeroSetId		=heroSetId,
						ObjectId		=inventoryId,
						InventoryId		=itemId,
						Enabled			=levelItemImageLevel != -1
					});
				}
		
				return heroSlots.ToArray();
			}
		}
		
		/// <summary>
		/// Rebuilds every slot rather than only the one that changed.
		/// </summary>
		private void OnEquipmentChange(int value, int slot)
		{
			CreateItems();
		}

		/// <summary>
		/// The stored int type is cast back to HeroSlotType. The title joins the localized "choose"
		/// with the key "slot_type_" plus the numeric type; for example, type 2 gives the key
		/// "slot_type_2".
		/// </summary>
		private void OnItemClick(HeroSlotEntity item)
		{
			HeroSlotType type = (HeroSlotType)item.Type;
			
			ChoiceThingsWindowData data = new ChoiceThingsWindowData(
											item.SlotId,
											type,
											_localizationManager.Get("choose") + " " + _localizationManager.Get("slot_type_" + (int)type));

			_windowManager.Open(WindowId.CHOICE_THINGS_WINDOW, data, new Managers.PathWindow(WindowId.HERO_WINDOW, null));
		}

		/// <summary>
		/// Opens set info for the slot's HeroSetId, which is -1 when the slot's item has no record.
		/// </summary>
		private void OnItemInfoClick(HeroSlotEntity item)
		{
			InfoComplectWindowData data = new InfoComplectWindowData( item.HeroSetId );

			_windowManager.Open(WindowId.INFO_COMPLEMENT_WINDOW, data, new Managers.PathWindow(WindowId.HERO_WINDOW, null));
		}
	
		/// <summary>
		/// Values other than HP, EXP and ENERGY do nothing. EXP queues a purchase action instead of
		/// opening a window here.
		/// </summary>
		private void OnItemsTypeClick(int type)
		{
			switch ((BottomButtonsType)type)
			{
				case BottomButtonsType.HP:
					OnHPClickHandler();
					break;
				case BottomButtonsType.EXP:
					_actionManager.AddAction(new Managers.Actions.ActionBuyHeroExperience(WindowId.HERO_WINDOW, null));
					break;
				case BottomButtonsType.ENERGY:
					OnEnergyClickHandler();
					break;
			}
		}

		/// <summary>
		/// CurrentPoints is clamped to the range 0 to MaxHPValue, and TargetValue is the missing
		/// HP. For example, HP 30 with a max of 100 gives CurrentPoints 30 and TargetValue 70.
		/// </summary>
		private void OnHPClickHandler()
		{
			BuyAndUseObjectData data = new BuyAndUseObjectData()
			{
				Title = _localizationManager.Get("hero_hp_increase"),
				ActionType = ItemActionType.HeroHP,
				State = ViewState.HeroHP,
				AdditionalTitleText = _localizationManager.Get("hero_hp_current"),
				ProgressTitle = _localizationManager.Get("add_hp_hint"),
				ProgressName = _localizationManager.Get("hero_hp_max"),
				MinProgressValue = 0,
				MaxProgressValue = _heroManager.MaxHPValue,
				CurrentPoints = Mathf.Clamp((int)_heroManager.HP, 0, (int)_heroManager.MaxHPValue),
				TargetValue = _heroManager.MaxHPValue - _heroManager.HP,
				SortType = SortType.Ordinary,
			};

			_windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, new Managers.PathWindow(WindowId.HERO_WINDOW, null));
		}
	
		/// <summary>
		/// Same layout as the HP window, with energy values. For example, Energy 40 with a max of
		/// 60 gives TargetValue 20.
		/// </summary>
		private void OnEnergyClickHandler()
		{
			BuyAndUseObjectData data = new BuyAndUseObjectData()
			{
				Title = _localizationManager.Get("hero_energy_increase"),
				ActionType = ItemActionType.HeroEnergy,
				State = ViewState.HeroEnergy,
				ProgressTitle = _localizationManager.Get("add_energy_hint"),
				AdditionalTitleText = _localizationManager.Get("hero_energy_current"),
				ProgressName = _localizationManager.Get("hero_energy_max"),
				MinProgressValue = 0,
				MaxProgressValue = _heroManager.MaxEnergyLevel,
				CurrentPoints = (int)_heroManager.Energy,
				TargetValue = _heroManager.MaxEnergyLevel - _heroManager.Energy,
				SortType = SortType.Ordinary,
			};
			_windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, new Managers.PathWindow(WindowId.HERO_WINDOW, null));
		}
		
		/// <summary>
		/// Does nothing at full HP. Otherwise it asks for confirmation with a crystal price. On
		/// confirm, the crystal balance is read at that moment. If it is below the price, a
		/// wait-for-gem-purchase action is queued. If not, HP is set to max and a crystal deduction
		/// is queued. For example, a price of 10 with 8 crystals takes the purchase path.
		/// </summary>
		private void OnHitPointOldHander()
		{
			if (_heroManager.IsMaxHpValue)
			{
				return;
			}

			// Captured by the confirmation callback, which compares the balance against this
			// value.
			int price = GetHealHeroPrice(_heroManager.Level);

			ConfirmationWindowData data = new ConfirmationWindowData
			{
				Title = UIText.ConfirmHealUp,
				Message = UIText.ConfirmHealText,
				OkButtonText = UIText.OK,
				Price = GetHealHeroPrice(_heroManager.Level),
				CallAction = delegate() {
					int gemCount = _itemManager.UserStorage.GetItemValue((int)ResourceType.CRYSTAL, 1);

					if (gemCount < price) 
					{
						_actionManager.AddAction(new Managers.Actions.ActionWaitBuyGems(price, null, null));
					}
					else
					{
						_heroManager.HP = _heroManager.MaxHPValue;
						_actionManager.AddAction(new Managers.Actions.DecreaseResources((int)ResourceType.CRYSTAL, price, 1));
					}
				},
				State = ConfirmationWindowData.ConfirmationState.BUY_OF_CRYSTALS,
			};

			_windowManager.Open(WindowId.CONFIRMATION_WINDOW, data);
		}

		/// <summary>
		/// Info popup built from fixed localization keys, with a close button.
		/// </summary>
		private void OnBonusClick()
		{
			var heroBonusHint  = new ButtonsPopupData("warning", "hero_clon_hint_1", "hero_clon_hint_2", UIText.Close); 
			
			_windowManager.Open(WindowId.INFO_POP_UP, heroBonusHint);
		}

		private void OnChangeNameClick()
		{
			_windowManager.Open(WindowId.HERO_CHANGE_AVATAR_AND_NAME, null, new Managers.PathWindow(WindowId.HERO_WINDOW, null));
		}

		/// <summary>
		/// Returns the value of the first item in the hero Recover requirement record, or -1 when
		/// the record or its item is missing.
		/// </summary>
		private int GetHealHeroPrice(int level)
		{
			RequirementActorRecord actors = _requirementRecordMap.Get(GameObjectType.Hero, GameActionType.Recover, 0, 0);

			if(actors != null)
			{
				RequirementItemRecord items = actors.GetFirst();
				
				if (items != null)
				{
					return items.value;
				}
			}
			
			return -1;
		}
	}
}
