/*
 * Drives the crafting window for one item: it fills the view from the CraftItemInfo in the window
 * data, mirrors the running craft's progress, and turns button clicks into game actions. Mediate
 * and UnMediate wire the view's button, slot and overlay events; ShowStart and HideEnd subscribe
 * to craft, storage and base-attack events only while the window is visible. The _slots array is
 * the shared state: SetRequirenments fills it from the player's stock, the overlay lets the player
 * change a slot's level, UpdateChance turns it into success chances, and the craft actions send it
 * to the server. DoNotUpdateRequirements lets a click that opens another window keep those slot
 * choices for the next refresh.
 */
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records.Initialization;
using UnityEngine;
using Utilities;
using Records;
using System.Linq;
using Managers;
using Pirates.Records;
using Types;
using Pirates.Managers.Actions;
using System.Collections.Generic;
using Pirates.Utilities;
using Pirates.Managers.ActionData;

namespace Pirates.UI.Mediators
{
	public class ThingsCraftWindowMediator : LocalizedWindowMediator<ThingsCraftWindowView>
	{
		/// <summary>
		/// Number of material slots the view shows; UpdateSlots always sends exactly this many
		/// entries.
		/// </summary>
		private const int SLOTS_COUNT = 4;
		[Inject]
		ISpriteManager _spriteManager;
		[Inject]
		ItemsMap _itemsMap;
		[Inject]
		ItemManager _itemManager;
		[Inject]
		HeroManager _heroManager;
		[Inject]
		HeroInventoryManager _inventoryManager;
		[Inject]
		CraftManager _craftManager;
		[Inject]
		Locations.LocationModel _locationModel;
		[Inject]
		TimeForActionsRecordMap _timeForActionsRecordMap;
		[Inject]
		Pirates.Utilities.TimeFormat _timeFormat;
		[Inject]
		ActionManager _actionManager;
		[Inject]
		ValidationManager _validationManager;
		[Inject]
		BuffManager _buffManager;
		[Inject]
		ColorLevelItemConfigurator _colorLevelItemConfigurator;
		[Inject]
		ActiveFightsManager _activeFightsManager;
		[Inject]
		INotificationManager _notificationManager;

		/// <summary>
		/// Slot picked by the last slot click; the overlay click handler writes its chosen level
		/// back into this slot.
		/// </summary>
		private int _selectedSlotIndex = -1;
		/// <summary>
		/// Material picked per slot as id, level and count; its length shrinks to the number of
		/// filled slots in SetRequirenments, so reads go through ElementAtOrDefault.
		/// </summary>
		private ItemLevelCount[] _slots;
		private CraftLogic _craftLogic;

		public ThingsCraftWindowMediator ()
		{
		}

		/// <summary>
		/// Looked up from the current location on first use and cached, so later reads return the
		/// same instance.
		/// </summary>
		CraftLogic CraftLogic{ 
			get { 
				if (_craftLogic == null) {
					_craftLogic = _locationModel.Current.Get<CraftLogic> ();
				}
				return _craftLogic;
			}
		}

		/// <summary>
		/// When true, the next SetData skips rebuilding requirements and slots, then clears itself.
		/// </summary>
		bool DoNotUpdateRequirements {get; set;}

		CraftItemInfo CraftItemInfo { set; get; }

		

		/// <summary>
		/// First component in the craft collection, or null when nothing is crafting; an empty
		/// collection yields a default pair whose Value is null.
		/// </summary>
		IActionTimeComponent CraftComponent {
			get {
				var pair = CraftLogic.Collection.FirstOrDefault ();
				if (pair.Value != null) {
					return pair.Value;
				}
				return null;
			}
		}

		/// <summary>
		/// -1 when no item is set.
		/// </summary>
		int ItemId {
			get {
				if (CraftItemInfo != null) {
					return CraftItemInfo.Id;
				}
				return -1;
			}
		}

		string ItemName {
			get { 
				if (CraftItemInfo != null) {
					return CraftItemInfo.Name;
				}
				return string.Empty;
			}
		}

		AsyncSprite ItemIcon {
			get { 
				if (CraftItemInfo != null) {
					return CraftItemInfo.Icon;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a fresh empty list when no item is set, so callers can loop without a null
		/// check.
		/// </summary>
		List<RequirementItemInfo> Requirements {
			get {
				if (CraftItemInfo != null) {
					return CraftItemInfo.RequirementInfos;
				}
				return new List<RequirementItemInfo> ();
			}
		}

		public override void Mediate (object value)
		{
			base.Mediate (value);

			// Starts with four null entries; SetRequirenments replaces this array before slots are
			// read in normal use.
			_slots = new ItemLevelCount[SLOTS_COUNT];
			
			if (Target == null) {
				MVC.Log.Exception (new System.NullReferenceException ());
				return;
			}
			Target.OnCreateButtonClick += OnCreateButtonClick;
			Target.OnCreateImmediatelyButtonClick += OnCreateImmediatelyButtonClick;
			Target.OnAccelerateButtonClick += OnAccelerateButtonClick;
			Target.OnCancelButtonClick += OnCancelButtonClick;
			
			Target.OnSlotClickEvent += TargetOnOnSlotClickEvent;
			Target.OnOverlayClickEvent += TargetOnOnOverlayClickEvent;
			Target.OnOverlayClose += TargetOnOverlayClose;
			Target.OnOverlayBack += TargetOnOverlayBack;
			
		}
		
		public override void UnMediate ()
		{
			base.UnMediate ();
			
			if (Target == null) {
				MVC.Log.Exception (new System.NullReferenceException ());
				return;
			}
			
			Target.OnCreateButtonClick -= OnCreateButtonClick;
			Target.OnCreateImmediatelyButtonClick -= OnCreateImmediatelyButtonClick;
			Target.OnAccelerateButtonClick -= OnAccelerateButtonClick;
			Target.OnCancelButtonClick -= OnCancelButtonClick;
			
			Target.OnSlotClickEvent -= TargetOnOnSlotClickEvent;
			Target.OnOverlayClickEvent -= TargetOnOnOverlayClickEvent;
			Target.OnOverlayClose -= TargetOnOverlayClose;
			Target.OnOverlayBack -= TargetOnOverlayBack;
		}

		/// <summary>
		/// Each visit sets the item and refreshes the view. The flag is cleared when a different
		/// item arrives, so slot choices kept for the old item are not reused.
		/// </summary>
		public override void ShowStart ()
		{
			base.ShowStart ();
			Target.LevelToName = _colorLevelItemConfigurator.LevelToNameLocalize ();
			CraftItemInfo data = ((ThingCraftWindowData)Data).Data;
			if (data != null && ItemId != data.Id) {
				DoNotUpdateRequirements = false;
			}
			CraftItemInfo = data;
			SetData ();
			// These handlers must be removed in HideEnd, because the craft logic and storage
			// outlive the window.
			CraftLogic.TICK += CraftLogicOnTick;
			CraftLogic.ADD += CraftLogicOnAdd;
			CraftLogic.COMPLETE += CraftLogicOnComplete;
			CraftLogic.CANCEL += CraftLogicOnCancel;
			_itemManager.UserStorage.CHANGE_WITHOUT_RESOURCES += UserStorageOnChange;
			_itemManager.UserStorage.CHANGE_ITEM += UserStorageOnItemChange;
			_activeFightsManager.CHANGED += OnActiveFightsManagerChange;
		}

		public override void HideEnd ()
		{
			base.HideEnd ();
			
			CraftLogic.TICK -= CraftLogicOnTick;
			CraftLogic.ADD -= CraftLogicOnAdd;
			CraftLogic.COMPLETE -= CraftLogicOnComplete;
			CraftLogic.CANCEL -= CraftLogicOnCancel;
			_itemManager.UserStorage.CHANGE_WITHOUT_RESOURCES -= UserStorageOnChange;
			_itemManager.UserStorage.CHANGE_ITEM -= UserStorageOnItemChange;
			_activeFightsManager.CHANGED -= OnActiveFightsManagerChange;
		}

		/// <summary>
		/// State and gold colour always refresh. The remaining views are rebuilt unless the last
		/// action asked to keep the slots. Because the flag resets at the end, only one refresh is
		/// ever skipped.
		/// </summary>
		private void SetData ()
		{
			SetState ();
			UpdateGold (); // на всякий случай дергаем
			if(!DoNotUpdateRequirements)
			{
				SetMainInfo ();
				SetBestChances ();
				SetBonuses ();
				SetRequirenments ();
				UpdateSlots ();
			}
			DoNotUpdateRequirements = false;
		}


		private void SetMainInfo ()
		{
			bool BaseUnderAttack = _activeFightsManager.BaseUnderAttack;

			Target.TitleLabel = _localizationManager.Get(UIText.Craft);
			Target.OverlayTitle = _localizationManager.Get(UIText.Craft);
			Target.CraftThingTitle = ItemName;
			Target.CraftThingImage = ItemIcon;
			Target.AccelerateButtonText = _localizationManager.Get("speed_up");
			Target.CancelButtonText = _localizationManager.Get(UIText.Cancel);
			Target.UpgradeTimeTitle = _localizationManager.Get("create_for_resources");
			Target.UpgradeTimeText = _timeFormat.BuildFormat (CraftLogic.GetTotalTime (ItemId), false, true, true, true, true);
			Target.CreateButtonGrayscaled =  BaseUnderAttack;
			Target.CreateButtonText = _localizationManager.Get("create");
			Target.InstantUpgradeButtonText = _localizationManager.Get("create");
			Target.InstantUpgradeTitle = _localizationManager.Get("create_instant");
			Target.InstantUpgradeText = InstantPrice.ToString ();
			Target.SelectTitleLabel = _localizationManager.Get("craft_mat_help1");
			Target.SelectDescriptionLabel = _localizationManager.Get("craft_mat_help2");

			// Grayed only when the base is under attack and the button would speed up rather than
			// finish; IsAccelerateButton also returns true for a null component.
			Target.AccelerateButtonGrayscaled = BaseUnderAttack && IsAccelerateButton (CraftComponent);
		}

		private void OnActiveFightsManagerChange()
		{
			bool BaseUnderAttack = _activeFightsManager.BaseUnderAttack;
			Target.CreateButtonGrayscaled = BaseUnderAttack;
			Target.AccelerateButtonGrayscaled = BaseUnderAttack && IsAccelerateButton (CraftComponent);
		}

		void UserStorageOnChange ()
		{
			SetData ();
		}

		/// <summary>
		/// Only gold changes matter here; other item changes arrive through
		/// CHANGE_WITHOUT_RESOURCES and trigger a full SetData.
		/// </summary>
		void UserStorageOnItemChange (int id, int count)
		{
			if (id == (int)ResourceType.GOLD) {
				UpdateGold ();
			}
		}
	
		void CraftLogicOnAdd (int value)
		{
			SetState ();
		}
	
		void CraftLogicOnComplete (int value)
		{
			SetState ();
		}
	
		void CraftLogicOnCancel (int value)
		{
			SetState ();
		}

		/// <summary>
		/// Yellow when the gold requirement validates, red otherwise.
		/// </summary>
		private void UpdateGold ()
		{
			var color = GoldValid ? ColorConstants.LIGHT_YELLOW_TEXT : ColorConstants.RED_TEXT;
			Target.GoldLabelColor = color;
		}

		/// <summary>
		/// Runs on every craft tick. It refreshes the timer and the accelerate button, which turns
		/// green with the component's own label once CanComplete is true.
		/// </summary>
		void CraftLogicOnTick (int value)
		{
			if (CraftComponent != null) {
				bool BaseUnderAttack = _activeFightsManager.BaseUnderAttack;

                var time = _timeFormat.BuildFormat(CraftComponent.RemainingTime, false, true, true, true, true);
				Target.SetProgress (0, CraftComponent.TotalTime, CraftComponent.RemainingTime, time);

				Target.AccelerateButtonText = _localizationManager.Get(CraftComponent.LocalizationKey);
				Target.AccelerateButtonSprite = _spriteManager.GetSprite (GetButtonSprite (CraftComponent));
				Target.AccelerateButtonGrayscaled = BaseUnderAttack && IsAccelerateButton (CraftComponent);
			}
		}

		/// <summary>
		/// Index past the filled slots gives null and the click is ignored. A slot with no material
		/// opens the materials window; a filled slot opens the level picker.
		/// </summary>
		void TargetOnOnSlotClickEvent (int currentSlot)
		{
			_selectedSlotIndex = currentSlot;
			var slot = _slots.ElementAtOrDefault (_selectedSlotIndex);
			if (slot != null) {
				if (slot.count <= 0) {
					_windowManager.Open (WindowId.MATERIALS, new MaterialsPopupWindowData () {
						WindowId = Id,
						WindowData = Data,
						TitleLabel = _localizationManager.Get("materials"),
						BuyTitleLabel = _localizationManager.Get("buy_resources"),
						ChestsButtonText = _localizationManager.Get("chests"),
						QuestsButtonText = _localizationManager.Get("quests"),
						CloseButtonText = _localizationManager.Get(UIText.Close),
						ChestsDescription = _localizationManager.Get("info_popup_materials_chests"),
						QuestsDescription = _localizationManager.Get("info_popup_materials_quests"),
						ShowQuests = true,
						ShowChests = true,
						Type = ItemTypes.Material
					});
				} else {
					ShowOverlay (slot.id, slot.level, currentSlot);
				}
			}
		}

		void ShowOverlay (int id, int level, int slotIndex)
		{
			Target.ShowOverlay = true;
			Target.ShowOverlayBackground = true;
			var overlay = OverlayEntity (id, level, slotIndex);
			Target.SetOverlayData (overlay);
		}

		void HideOverlay ()
		{
			Target.ShowOverlay = false;
			Target.ShowOverlayBackground = false;
		}

		/// <summary>
		/// Green means the craft can be finished; orange means it can only be sped up. A null
		/// component gives orange.
		/// </summary>
		string GetButtonSprite (IActionTimeComponent component)
		{
			if (component != null && component.CanComplete) {
				return "button_green";
			} else {
				return "button_orange";
			}
		}

		bool IsAccelerateButton (IActionTimeComponent component)
		{
			if (component != null && component.CanComplete) {
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Builds the level picker for one slot. It shows the slot's current material plus up to
		/// six entries, one for each level from 6 down to 1 that the player has in stock.
		/// Placeholders fill the list up to six. For example, stock at levels 4 and 2 gives two
		/// real entries and four empty ones.
		/// </summary>
		ThingsCraftItemsWindowEntity OverlayEntity (int id, int level, int slotIndex)
		{
			var overlay = new ThingsCraftItemsWindowEntity ();
			var item = _itemsMap.GetItemById (id);
			var itemValues = _itemManager.UserStorage.GetItemLevelValue (id);
			int count = 0;
			// Highest material level; the picker lists levels 6..1 and is padded to this many
			// entries.
			int maxLevel = 6;
			overlay.mainItem = new ThingsCraftItemEntity () {
				Id = id,
				Index = slotIndex,
				Level = level,
				Count = DictionaryExtension.GetValue(itemValues,level).ToString (),
				Icon = _spriteManager.GetSprite (item.icon),
				Back = _colorLevelItemConfigurator.GetInfo (level).sprite,
				IconEnable = true,
				BackEnable = true,
				EmtyMaterialEnable = false,
				Interactable = false,
			};
            overlay.items = new List<ThingsCraftItemEntity>();
			// Only item requirements for the same material as the clicked slot add entries.
			foreach (var requirement in Requirements) {
				if (requirement.Type != RequirementType.Item) {
					continue;
				}
				if (requirement.Id != id) {
					continue;
				}
				itemValues = _itemManager.UserStorage.GetItemLevelValue (requirement.Id);
				for (int lev = maxLevel; lev > 0; lev--) {
					var tempcount = DictionaryExtension.GetValue(itemValues, lev);
					if (itemValues.ContainsKey (lev) && tempcount > 0) {
						// Looks for another slot already holding this level; the level the clicked
						// slot holds is excluded from the match.
						var slotData = _slots.FirstOrDefault (x => x.id == requirement.Id && x.level == lev && x.level != level);
						// A level whose single unit already sits in another slot is left out, so
						// one unit cannot fill two slots.
						if (slotData != null && tempcount == 1) {
							continue;
						}
						overlay.items.Add (new ThingsCraftItemEntity () {
							Id = requirement.Id,
							Index = slotIndex,
							Level = lev,
							Count = tempcount.ToString (),
							Icon = requirement.Icon,
							Back = _colorLevelItemConfigurator.GetInfo (lev).sprite,
							IconEnable = true,
							BackEnable = true,
							EmtyMaterialEnable = false,
							Selected = level == lev,
							Interactable = true
						});
						count++;
					}
				}
			}
			// Pads to maxLevel entries with empty, non-clickable placeholders; when count already
			// reaches maxLevel this is zero or negative and the loop adds nothing.
			int overCount = maxLevel - count;
			for(int i = 0; i < overCount; i++)
			{
				overlay.items.Add (new ThingsCraftItemEntity () {
					Id = -1,
					Index = -1,
					Level = -1,
					Count = "x0",
					Icon = null,
					Back = null,
					IconEnable = false,
					BackEnable = false,
					EmtyMaterialEnable = true,
					Selected = false,
					Interactable = false,
				});
				count++;
			}
			return overlay;
		}

		void TargetOnOverlayBack ()
		{
			HideOverlay ();
		}

		/// <summary>
		/// Closing the overlay also closes the whole window through the base close handler.
		/// </summary>
		void TargetOnOverlayClose ()
		{
			HideOverlay ();
			OnCloseButton ();
		}

		/// <summary>
		/// Applies the picked level to the slot remembered from the last slot click. It then
		/// redraws the slots and recomputes chances before hiding the picker.
		/// </summary>
		void TargetOnOnOverlayClickEvent (int id, int level)
		{
			var slot = _slots.ElementAtOrDefault (_selectedSlotIndex);
			if (slot == null) {
				MVC.Log.Exception (new System.NullReferenceException ("slot with index " + _selectedSlotIndex + " is null!"));
				return;
			}
			slot.level = level;
			slot.count = 1;
			UpdateSlots ();
			UpdateChance ();
			HideOverlay ();
		}

		void SetBonuses ()
		{
			Target.SetBonuses (CraftItemInfo);
		}

		/// <summary>
		/// Shows the item's precomputed best chances, one value per index.
		/// </summary>
		void SetBestChances ()
		{
			var values = CraftItemInfo.bestChanses;
			for (int i = 0; i < values.Length; i++) {
				var value = values.ElementAtOrDefault (i);
				Target.SetChanceValue (i, value);
			}
		}

		/// <summary>
		/// Counts how many slots use each level and asks the craft manager for chances. Slots with
		/// levels 3, 3 and 1 give values [1, 0, 2, 0, 0, 0]. Nothing changes when the item
		/// materials do not validate.
		/// </summary>
		void UpdateChance ()
		{
            if (!ValidMaterials)
            {
                return;
            }
			var values = new int[6];
			for (int i = 0; i < 4; i++) {
				var slot = _slots.ElementAtOrDefault (i);
                // Level L counts at index L-1; a slot with level 0 or less counts at index 0.
                var index = slot != null && slot.level > 0 ? slot.level - 1 : 0;
                if (values.Length > index && slot != null)
                {
					values [index]++;
				}
			}
			var chances = _craftManager.GetChances (values);
			for (int i = 0; i < chances.Length; i++) {
				var value = chances.ElementAtOrDefault (i);
				Target.SetChanceValue (i, _craftManager.Chances2String (value));
			}
		}

		/// <summary>
		/// Rebuilds slots from stock, highest level first, one slot per unit needed. Need 3 with
		/// one unit at level 5 and four at level 2 gives slots (5), (2), (2). Crystal requirements
		/// take no slot. The sum of required item values must stay within SLOTS_COUNT, because
		/// count indexes the fixed array.
		/// </summary>
		void SetRequirenments ()
		{
			int count = 0;
			_slots = new ItemLevelCount[SLOTS_COUNT];
            foreach (var item in Requirements)
            {
                if (item.Type != RequirementType.Item || item.Id == (int)ResourceType.CRYSTAL)
                {
                    continue;
                }
                var countValue = item.Value;
                var itemValues = _itemManager.UserStorage.GetItemLevelValue(item.Id);
                for (int lev = 6; lev > 0; lev--)
                {
                    var cnt = DictionaryExtension.GetValue(itemValues, lev);
                    // countValue is the number of units still needed for this requirement; once it
                    // reaches zero, lower levels are skipped.
                    if (itemValues.ContainsKey(lev) && cnt > 0 && countValue > 0)
                    {
                        // Takes no more than the stock at this level and no more than is still
                        // needed.
                        var realVal = cnt > countValue ? countValue : cnt;
                        for (int i = 0; i < realVal; i++)
                        {
                            _slots[count] = new ItemLevelCount() { id = item.Id,
                                level = lev, count = 1 };
                            count++;
                            countValue--;
                        }   
                    }
                }   
            }
			// Trims to the filled slots; if stock runs short the array is shorter and UpdateSlots
			// shows the rest empty.
			System.Array.Resize (ref _slots, count);
		}

		/// <summary>
		/// A running craft swaps the price block for a progress bar titled with the crafted item's
		/// name.
		/// </summary>
		void SetState ()
		{
			bool HasCraft = CraftLogic.HasCraft;
			Target.EnableProgress = HasCraft;
			Target.EnablePriceContainer = !HasCraft;
			if (HasCraft && CraftComponent != null) {
				var time = _timeFormat.BuildFormat (CraftComponent.RemainingTime, false, true, true, true, true);
				var itemRecord = _itemsMap.GetItemById (CraftComponent.ObjectId);
				Target.SetProgress (0, CraftComponent.TotalTime, CraftComponent.RemainingTime, time);
				Target.ProgressTitle = _localizationManager.Get(UIText.CraftItem) + " " + _localizationManager.Get(itemRecord.name);
			}
		}

		/// <summary>
		/// Always sends SLOTS_COUNT entries. Missing slots become a placeholder with id -1 and
		/// level 0, shown without an icon on the "back_none_material" background.
		/// </summary>
		void UpdateSlots ()
		{
			var icons = new List<CraftMaterialItem> ();
			for (int i = 0; i < SLOTS_COUNT; i++) {
				var slot = _slots.ElementAtOrDefault (i) ?? new ItemLevelCount(){ id = -1, level = 0, count = 0 };
				var itemRecord = _itemsMap.GetItemById (slot.id);
				var level = slot.level;
                icons.Add (new CraftMaterialItem () {
					Id = slot.id,
					Level = slot.level,
					Count = slot.count,
					Slot = i,
					Name = _localizationManager.Get((level > 0 ? itemRecord.name : string.Empty)),
					Icon = _spriteManager.GetSprite(level > 0 ? itemRecord.icon : null),
					Back = level > 0 ? _colorLevelItemConfigurator.GetInfo(level).sprite : _spriteManager.GetSprite("back_none_material"),
					ShowIcon = level > 0
				});
			}
			Target.SetSlots (icons);
		}

		void OnGetButtonClick ()
		{
			_windowManager.Open (WindowId.MATERIALS, new MaterialsPopupWindowData () {
				WindowId = Id,
				WindowData = Data,
				TitleLabel = _localizationManager.Get("materials"),
				BuyTitleLabel = _localizationManager.Get("buy_resources"),
				ChestsButtonText = _localizationManager.Get("chests"),
				QuestsButtonText = _localizationManager.Get("quests"),
				CloseButtonText = _localizationManager.Get(UIText.Close),
				ChestsDescription = _localizationManager.Get("info_popup_materials_chests"),
				QuestsDescription = _localizationManager.Get("info_popup_materials_quests"),
				ShowQuests = true,
				ShowChests = true,
				Type = ItemTypes.Material
			});
		}

		/// <summary>
		/// Finishes the craft when it can complete. Otherwise it refuses while the base is under
		/// attack, or queues a speed-up. A speed-up keeps the slots, so the next refresh skips
		/// rebuilding them.
		/// </summary>
		void OnAccelerateButtonClick ()
		{
			if (CraftComponent == null) {
				return;
			}
			if (CraftComponent.CanComplete)
			{
				_actionManager.AddAction (new ActionFinishProcess(GameObjectType.HeroItem, GameActionType.Produce, CraftComponent.ObjectId));
			} 
			else if(_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError ("err_battle_on_base");
			}
			else {
				_actionManager.AddAction (new AccelerationAction (CraftComponent.ObjectId, GameObjectType.HeroItem, GameActionType.Produce, CraftComponent, Data, (int)Id));
				DoNotUpdateRequirements = true;
			}
		}

		/// <summary>
		/// The component is read again when the player confirms, so a craft that ended meanwhile
		/// queues no cancel.
		/// </summary>
		void OnCancelButtonClick ()
		{
			var data = new ConfirmationWindowData () {
				Title = _localizationManager.Get("cancel_process_up"),
				Message = _localizationManager.Get("cancel_process"),
				OkButtonText = _localizationManager.Get(UIText.OK),
				State = ConfirmationWindowData.ConfirmationState.YES_NO,
				CallAction = () => {
					var component = CraftComponent;
					if (component != null) {
						_actionManager.AddAction (new ActionCancelCraft (component.ObjectId));
					}
				}
			};
			_windowManager.Open (WindowId.CONFIRMATION_WINDOW, data);
			DoNotUpdateRequirements = true;
		}
		
		

		/// <summary>
		/// After the shared checks pass, the instant craft either prompts to buy gems when
		/// InstantPrice exceeds GetItemValue(1, 1) or sends the chosen slots with instant set.
		/// </summary>
		void OnCreateImmediatelyButtonClick ()
		{
			bool validRequerements = CheckValid (true);
			if (validRequerements) {
				var gem = _itemManager.UserStorage.GetItemValue (1, 1);
				if (InstantPrice > gem) {
					var title = _localizationManager.Get("not_enough_gems_up");
					var desc = _localizationManager.Get("not_enough_gems");
					_windowManager.Open (WindowId.CONFIRMATION_WINDOW, 
                        new ConfirmationWindowData(title, desc, OnConfirmBuyGems), new PathWindow(){Id = Id, data = Data });
					DoNotUpdateRequirements = true;
				} else {
					var list = GetRequirements (true);
					_actionManager.AddAction (list, new ActionCraftData (ItemId, _slots, true), null);
				}
			}
		}

		/// <summary>
		/// On success the callback refreshes the whole view, which rebuilds slots from the new
		/// stock.
		/// </summary>
		void OnCreateButtonClick ()
		{
			var valid = CheckValid (false);
			if (valid) {
				var list = GetRequirements (false);
                _actionManager.AddAction(list, new ActionCraftData(ItemId, _slots, false), Success);
			}
		}

		void Success ()
		{
            SetData();
		}

		void OnConfirmBuyGems ()
		{
            _windowManager.Open(WindowId.SHOP_GEMS, null, new PathWindow() {Id = Id, data= Data});
		}

		/// <summary>
		/// Checks run in a fixed order: base attack, an already running craft, full inventory, then
		/// each requirement. The first failure opens the matching window or action and returns
		/// false. Most failures keep the slots for the return visit. A missing non-crystal material
		/// opens the materials window without setting the flag.
		/// </summary>
		bool CheckValid (bool instant)
		{
			if (_activeFightsManager.BaseUnderAttack) {
				_notificationManager.NotifyError ("err_battle_on_base");
				return false;
			}

			if (CraftLogic.HasCraft) {
				_windowManager.Open (WindowId.PARALLEL_PROCESS, new ParallelProcessWindowData {
					ObjectId = ItemId, Id = ItemId,
					ObjectType = GameObjectType.HeroItem, ActionType = GameActionType.Produce,
					WindowId = Id, WindowData = Data}, new PathWindow () {Id = Id, data = Data});
				DoNotUpdateRequirements = true;
				return false;
			}

			if (_inventoryManager.InventoryCount >= _heroManager.InventorySize) {
				_actionManager.AddAction (new ActionBase[] {
					new ActionExtendInventory (new PathWindow (Id, Data))
				});
				DoNotUpdateRequirements = true;
				return false;
			}

			var requirements = GetRequirements (instant);
			foreach (var res in requirements) {
				var r = res.RequirementItemRecord;
				if (r.type == RequirementType.Hero && !res.IsValid) {
					_actionManager.AddAction (new ActionBase[]{ new ActionBuyHeroExperience (r.value, Id, Data) });
					DoNotUpdateRequirements = true;
					return false;
				}
				if (r.type == RequirementType.Item && !res.IsValid) {
					if (r.id == (int)ResourceType.CRYSTAL) {
						_actionManager.AddAction (new ActionBase[]{ 
			new ActionSpendResource(new ActionSpendData () {
									ResourceId = (int)ResourceType.CRYSTAL,
									ResourceCount = r.value,
									WindowId = Id,
									WindowData = Data,
									TitleKey = "not_enough_gems_up",
									DescKey = "not_enough_gems"
								})
			});
						DoNotUpdateRequirements = true;
						return false;
					}
					_windowManager.Open (WindowId.MATERIALS, new MaterialsPopupWindowData () {
						WindowId = Id,
						WindowData = Data,
						TitleLabel = _localizationManager.Get("materials"),
						BuyTitleLabel = _localizationManager.Get("buy_resources"),
						ChestsButtonText = _localizationManager.Get("chests"),
						QuestsButtonText = _localizationManager.Get("quests"),
						CloseButtonText = _localizationManager.Get(UIText.Close),
						ChestsDescription = _localizationManager.Get("info_popup_materials_chests"),
						QuestsDescription = _localizationManager.Get("info_popup_materials_quests"),
						ShowQuests = true,
						ShowChests = true,
						Type = ItemTypes.Material
					});
					return false;
				}
				// A resource shortfall redirects to buying it only for a normal craft; an instant
				// craft passes this check.
				if (r.type == RequirementType.Resource && !res.IsValid) {
					if (!instant) {
						_actionManager.AddAction (new ActionBase[]{ new ActionBuyResource (r.id, r.value, new PathWindow(Id, Data)) });
						DoNotUpdateRequirements = true;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Value of the first item requirement returned by instant validation, or 0 when there is
		/// none.
		/// </summary>
		int InstantPrice {
			get {
				var requirements = GetRequirements (true, RequirementType.Item);
				foreach (var res in requirements) {
					var r = res.RequirementItemRecord;
					if (r.type == RequirementType.Item) {
						return r.value;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Validates crafting of ItemId and returns every result except hero requirements.
		/// </summary>
		List<ValidationResult> GetRequirements (bool instant)
		{
			var result = new List<ValidationResult> ();
			List<ValidationResult> valid;
			_validationManager.Validate (GameObjectType.HeroItem, GameActionType.Produce, ItemId, 0, instant, RequirementItemFilter.Empty, out valid);
			foreach (var res in valid) {
				var r = res.RequirementItemRecord;
				if (r.type != RequirementType.Hero) {
					result.Add (res);
				}
			}
			return result;
		}

		/// <summary>
		/// Same as above but passes a type filter to the validation.
		/// </summary>
		List<ValidationResult> GetRequirements (bool instant, RequirementType type)
		{
			var result = new List<ValidationResult> ();
			List<ValidationResult> valid;
			_validationManager.Validate (GameObjectType.HeroItem, GameActionType.Produce, ItemId, 0, instant, new RequirementItemFilter () { type = type }, out valid);
			foreach (var res in valid) {
				var r = res.RequirementItemRecord;
				if (r.type != RequirementType.Hero) {
					result.Add (res);
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the first resource result from normal validation, so at least one resource
		/// requirement must exist.
		/// </summary>
		bool GoldValid {
			get { 
				var requirements = GetRequirements (false);
				return requirements.FirstOrDefault (x => x.RequirementItemRecord.type == RequirementType.Resource).IsValid;
			}
		}

        /// <summary>
        /// True when the item requirements validate for a normal craft; UpdateChance uses it to
        /// decide whether chances are recomputed.
        /// </summary>
        public bool ValidMaterials
        {
            get {
                List<ValidationResult> valid;	
                var valRes = _validationManager.Validate(GameObjectType.HeroItem, GameActionType.Produce, ItemId, 0,
                    false, new RequirementItemFilter() { type = RequirementType.Item }, out valid);
                return valRes;

            }
        }
	}
}
