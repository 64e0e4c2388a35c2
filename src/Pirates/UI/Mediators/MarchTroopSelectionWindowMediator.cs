/*
 * Lets the player pick one unit type and level, and a count of it, for a march squad built in a
 * UserMarchFactory. In Add mode no unit starts selected; in Edit mode the factory's slots are
 * saved first and the edited slot is preselected. Every view event (select, plus, minus, slider)
 * edits the factory slot at _slotIndex and then calls UpdateInfo to redraw counts, slider and
 * buttons. Closing without confirming removes the working slot and restores the saved slots.
 * Factory.CHANGE is subscribed in ShowStart and unsubscribed in OnIntentClose, so it rebuilds the
 * list only while the window is open.
 */
using System.Collections.Generic;
using Common.Data;
using Injection;
using Map;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class MarchTroopSelectionWindowData : WindowData
	{
		private readonly MarchTroopSelectionMode _mode;
		private readonly UserMarchFactory _factory;
		private readonly int _slotIndex;

		public MarchTroopSelectionWindowData(MarchTroopSelectionMode mode, UserMarchFactory factory, int slotIndex = - 1)
		{
			_mode = mode;
			_factory = factory;
			_slotIndex = slotIndex;
		}

		public MarchTroopSelectionMode Mode { get { return _mode; } }
		public UserMarchFactory Factory { get { return _factory; } }
		public int SlotIndex { get { return _slotIndex; } }
	}

	public class MarchTroopSelectionWindowMediator : BaseWindowMediator<MarchTroopSelectionWindowView>
	{
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private INotificationManager _notificationManager;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private UnitRecordMap _unitRecordMap;

		/// <summary>
		/// Index of the factory slot this window is editing; -1 means no working slot.
		/// </summary>
		private ItemLevelCount _current;
		private int _slotIndex;
		/// <summary>
		/// Last chosen count per unit id and level, so reselecting a unit restores its count;
		/// cleared on each ShowStart.
		/// </summary>
		private readonly Dictionary<int, int> _history = new Dictionary<int, int>();

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.INFO 			+= TargetOnInfo;
			Target.CREATE_EDIT_SQUAD += TargetOnCreateEditSquad;
			Target.SELECT 			+= TargetOnSelect;
			Target.SLIDER_CHANGE 	+= TargetOnSliderChange;
			Target.PLUS 			+= TargetOnPlus;
			Target.MINUS 			+= TargetOnMinus;
		}
		public override void UnMediate()
		{
			base.UnMediate();
			Target.INFO 			-= TargetOnInfo;
			Target.CREATE_EDIT_SQUAD -= TargetOnCreateEditSquad;
			Target.SELECT 			-= TargetOnSelect;
			Target.SLIDER_CHANGE 	-= TargetOnSliderChange;
			Target.PLUS 			-= TargetOnPlus;
			Target.MINUS 			-= TargetOnMinus;
		}
		public override void ShowStart()
		{
			base.ShowStart();

			_history.Clear();
			Target.TitleLabel = _localizationManager.Get(UIText.MARCH_UNIT_SELECTION);
			Target.SetSlider(0, 1, 1);
			Target.UpdateUnits(GetSlots());
			if (Data.Mode == MarchTroopSelectionMode.Add)
			{
				Target.ButtonCreate = _localizationManager.Get(UIText.CREATE_SQUAD);
				_slotIndex = -1;
				Unselect();
			}
			else
			{
				// Saved before any edit so OnIntentClose can restore the slots if the window
				// closes without confirming.
				Factory.SaveSlots();
				Target.ButtonCreate = _localizationManager.Get(UIText.EDIT_SQUAD);
				var slot = Factory.Get(Data.SlotIndex);
				_slotIndex = slot.index;
				Select(slot.id, slot.level);
			}
			Target.ButtonCreateEnabled = Target.HasSelected && SlotAvailableToCreate;
			Target.AllUnitTitle = _localizationManager.Get(UIText.MARCH_UNIT_OVERALL_QUANTITY);
			Target.RemainingTitle = _localizationManager.Get(UIText.LEFT) + ": ";
			Factory.CHANGE += FactoryOnChange;
			UpdateInfo();
		}

		/// <summary>
		/// True only when the working slot exists and holds at least one unit; gates the
		/// create/edit button.
		/// </summary>
		private bool SlotAvailableToCreate
		{
			get
			{
				var slot = Factory.Get(_slotIndex);
				return slot != null && slot.count > 0;
			}
		}
		/// <summary>
		/// Rebuilding the list recreates the placeholders, which drops the selection, so the
		/// selected id and level are captured first and selected again afterwards.
		/// </summary>
		private void FactoryOnChange()
		{
			var isSelected = false;
			var selectedUnitId = 0;
			var selectedUnitLevel = 0;
			var selectedUnitCount = 0;
			if (Target.Selected != null)
			{
				isSelected = true;
				selectedUnitId = Target.Selected.UnitId;
				selectedUnitLevel = Target.Selected.UnitLevel;
			}
			Unselect();
			Target.UpdateUnits(GetSlots());
			if (isSelected)
				Select(selectedUnitId, selectedUnitLevel);
			UpdateInfo();
		}

		protected override void OnIntentClose()
		{
			base.OnIntentClose();
			Factory.RemoveSlot(_slotIndex);
			Factory.RestoreSlots();
			Target.Unselect();
			Factory.CHANGE -= FactoryOnChange;
		}
		/// <summary>
		/// Example: capacity 30 of 100 shows "30/100" with progress 0.3. For a slot of 5 units with
		/// 10 more available and room for 3 more, the slider range is 0..15, and the max passed on
		/// is 8.
		/// </summary>
		private void UpdateInfo()
		{
			Target.AllUnitsCount = Factory.Capacity + "/" + Factory.TotalCapacity;
			Target.AllUnitProgress = (float) Factory.Capacity / Factory.TotalCapacity;

			var lSlot = Factory.Get(_slotIndex);
			if (lSlot != null)
			{
				var count = lSlot.count;
				// Each redraw records the current count, which is what _history returns when this
				// unit is selected again.
				SetHistoryCount(lSlot.id, lSlot.level, count);
				var total = lSlot.count + Factory.GetAvailableUnitCount(lSlot.id, lSlot.level);
				var max = lSlot.count + Factory.GetMaxUnitCountByCapacity(lSlot.id, lSlot.level);
				Target.SetSlider(count, total, max);
				Target.UnitCount = "x" + count;
				Target.RemainingValue = Factory.GetAvailableUnitCount(lSlot.id, lSlot.level).ToString();
			}
			else
				Unselect();

			UpdateMPButtons();
		}
		private void TargetOnMinus(int count)
		{
			var slot = Factory.Get(_slotIndex);
			if (slot == null) return;
			// Clamped at zero: a slot of 1 unit with minus 1 becomes 0, and it can never go
			// negative.
			var current = System.Math.Max(0, slot.count - count);
			Factory.EditSlot(slot.index, current);
			UpdateInfo();
		}
		private void TargetOnPlus(int count)
		{
			var slot = Factory.Get(_slotIndex);
			if (slot == null) return;
			var avail = Factory.GetAvailableUnitCount(slot.id, slot.level);
			// The step is cut to the smaller of the units still available and the units that fit
			// in capacity; with 2 available and room for 1, a plus of 1 adds 1, and with no room
			// it does nothing.
			count = System.Math.Min(avail, count);
			count = System.Math.Min(Factory.GetMaxUnitCountByCapacity(slot.id, slot.level), count);
			if (count <= 0) 
				return;
			Factory.EditSlot(slot.index, slot.count + count);
			UpdateInfo();
		}
		private void TargetOnSliderChange(float value)
		{
			var slot = Factory.Get(_slotIndex);
			if (slot == null) return;

			var current = slot.count;
			// Lowering is applied as is, truncated to int. Raising is clamped to the capacity
			// limit and the slider is moved back. Example: count 5, slider dragged to 12, max 8,
			// so the slot becomes 8 and the slider is set to 8.
			if (value <= current)
			{
				Factory.EditSlot(slot.index, (int) value);
			}
			else
			{
				var total = slot.count + Factory.GetAvailableUnitCount(slot.id, slot.level);
				var max   = slot.count + Factory.GetMaxUnitCountByCapacity(slot.id, slot.level);
				var count = System.Math.Min(max, (int) value);
				Factory.EditSlot(slot.index, count);
				Target.SetSlider(count, total, max);
			}
			UpdateInfo();
		}
		private void UpdateMPButtons()
		{
			Target.ButtonCreateEnabled = Target.HasSelected && SlotAvailableToCreate;
			var slot = Factory.Get(_slotIndex);
			if (slot != null)
			{
				var count = slot.count;
				var max = slot.count + Factory.GetMaxUnitCountByCapacity(slot.id, slot.level);

				// Minus is active from one unit up, and plus until the slot reaches its
				// capacity-limited max.
				Target.Minus = count > 0;
				Target.Plus = count < max;
				Target.Slider = true;
			}
			else
			{
				Target.Minus = false;
				Target.Plus = false;
				Target.Slider = false;
			}
		}
		private void TargetOnSelect(int unitId, int unitLevel)
		{
			// Picking the unit already selected does nothing. Otherwise the previous unit's slot
			// is removed and its placeholder again shows its full available count.
			if (Target.HasSelected)
			{
				var lUnitId = Target.Selected.UnitId;
				var lUnitLevel = Target.Selected.UnitLevel;

				if (lUnitLevel == unitLevel && lUnitId == unitId)
					return;
				
				Factory.RemoveSlot(_slotIndex);
				var avail = Factory.GetAvailableUnitCount(lUnitId, lUnitLevel);
				Target.Selected.Count = avail;
			}

			Select(unitId, unitLevel);
			if (Target.HasSelected)
			{
				// The new slot starts at the remembered count for this unit, capped by capacity,
				// or at 0 if the unit was never chosen.
				var count = System.Math.Min(Factory.GetMaxUnitCountByCapacity(unitId, unitLevel), GetHistoryCount(unitId, unitLevel));
				_slotIndex = Factory.AddSlot(unitId, unitLevel, count);
			}
			else
			{
				_current = null;
				Unselect();
			}
			UpdateInfo();
		}

		private void TargetOnCreateEditSquad()
		{
			if (Target.HasSelected == false)
				_notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MARCH_UNIT_SELECTION));
			else if (SlotAvailableToCreate)
			{
				_slotIndex = -1;
				Factory.ClearSavedSlots();
				Back();
			}
		}
		private void TargetOnInfo()
		{
			if (Target.HasSelected == false)
				_notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MARCH_UNIT_SELECTION));
			else
			{
			}
		}

		private void Unselect()
		{
			Target.Unselect();
		}
		private void Select(int unitId, int unitLevel)
		{
			Target.UnitName = _localizationManager.Get(_unitRecordMap.GetById(unitId).GetLevelInfo(unitLevel).name);
			Target.Select(unitId, unitLevel);
		}

		/// <summary>
		/// Builds one view slot per factory unit, each given the shop icon from the unit record for
		/// its level.
		/// </summary>
		private MarchTroopSelectionSlot[] GetSlots()
		{
			var units = Factory.AvailableUnits;
			if (Data.Mode == MarchTroopSelectionMode.Edit)
			{
				var lSlot = Factory.Get(Data.SlotIndex);
				var avail = Factory.GetAvailableUnitCount(lSlot.id, lSlot.level);
				// When the edited unit has no units left available, a zero-count entry for it is
				// added so the list still offers a placeholder to select. The list is sorted by
				// ItemLevelCount's ordering and then reversed.
				if (avail <= 0)
				{
					var list = new List<ItemLevelCount>(units);
					list.Add(new ItemLevelCount(lSlot.id, lSlot.level, 0));
					list.Sort();
					list.Reverse();
					units = list.ToArray();
				}
			}
			var slots = new MarchTroopSelectionSlot[units.Length];
			for (var i = 0; i < slots.Length; i++)
			{
				var slot = new MarchTroopSelectionSlot(units[i]);
				slot.Icon = _spriteManager.GetSprite(_unitRecordMap.GetById(slot.UnitId).GetLevelInfo(slot.UnitLevel).prefabShop);
				slots[i] = slot;
			}
			return slots;
		}
		private void SetHistoryCount(int unitId, int unitLevel, int count)
		{
			// Packs level into the high 16 bits and id into the low bits, so id 7 at level 2 gives
			// 131079. Keys stay distinct only while ids are between 0 and 65535.
			var key = (unitLevel << 16) | unitId;
			_history[key] = count;
		}
		private int GetHistoryCount(int unitId, int unitLevel)
		{
			var key = (unitLevel << 16) | unitId;
			int value;
			if (_history.TryGetValue(key, out value))
				return value;
			return 0;
		}

		private UserMarchFactory Factory { get { return Data.Factory; } }
		private MarchTroopSelectionWindowData Data { get { return base.Data as MarchTroopSelectionWindowData; } }
	}
}
