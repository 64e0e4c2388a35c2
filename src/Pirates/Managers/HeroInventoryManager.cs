/*
 * Holds the hero's local copy of inventory, crafting, composite and equipment data received from
 * the server. Each kind is stored twice: in a private dictionary for keyed lookup, and in a public
 * list for enumeration. Parse wipes everything through Dispose, refills it with per-item
 * notifications suppressed, then raises OnChange once. Equipment maps a slot to per-preset object
 * ids; AddItemToPreset and RemoveItemFromPreset edit that locally, send the matching server
 * request and raise OnEquipmentChange. Slot queries by HeroSlotType go through the injected slot
 * record map, and empty slots fall back to template image names registered in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Net;
using Net.Summary;
using Pirates.Records;
using Records;
using Records.Initialization;
using UnityEngine;
using Types;

namespace Pirates.Managers
{
	public class HeroInventoryManager : IDisposable
	{
		[Inject]
		private ItemsMap _itemsMap;

		[Inject]
		private HeroManager _heroManager;

		[Inject]
		private ServerRequest _serverRequest;

		[Inject]
		private HeroSlotsRecordMap _heroSlotsRecordMap;

		/// <summary>
		/// Raised once after a complete Parse; the individual add methods never raise it.
		/// </summary>
		private readonly OneListener _onChange = new OneListener();

		private readonly OneListener _onInventoryChange = new OneListener();

		private readonly OneListener _onCraftingChange = new OneListener();

		private readonly OneListener _onCompositeChange = new OneListener();

		/// <summary>
		/// Listeners receive the object id first, then the slot id.
		/// </summary>
		private readonly OneListener<int, int> _onEquipmentChange = new OneListener<int, int>();

		/// <summary>
		/// Keyed by objectId, the instance id, so two instances of the same item type are separate
		/// entries.
		/// </summary>
		private readonly Dictionary<int, IdLevelObjectId> _inventory = new Dictionary<int, IdLevelObjectId>();

		/// <summary>
		/// Keyed by item id rather than by objectId.
		/// </summary>
		private readonly Dictionary<int, IdLevelCount> _crafting = new Dictionary<int, IdLevelCount>();

		/// <summary>
		/// Keyed by the objectId of the owning thing. Each part in the list is identified by its
		/// orderId, which RemoveCompositeItem matches on.
		/// </summary>
		private readonly Dictionary<int, List<IdLevelCountOrderId>> _composite = new Dictionary<int, List<IdLevelCountOrderId>>();

		/// <summary>
		/// Keyed by slot id; each entry carries an array of presets, and each preset holds one
		/// objectId.
		/// </summary>
		private readonly Dictionary<int, EquipmentSummary> _equipment = new Dictionary<int, EquipmentSummary>();

		/// <summary>
		/// Template icon names per slot id, used by GetEquipmentImage when a slot is empty.
		/// </summary>
		private readonly Dictionary<int, string> _slotImages = new Dictionary<int, string>();

		public HeroInventoryManager()
		{
			// The constructor runs before the injected fields are set, so it only touches local
			// state. The public lists are assigned only here; Dispose clears them in place, so
			// references held by callers stay valid.
			RegisterSlotImages();
			Inventory = new List<IdLevelObjectId>();
			Crafting = new List<IdLevelCount>();
			Composite = new List<CompositeSummary>();
			Equipment = new List<EquipmentSummary>();
		}

		public event Action OnChange
		{
			add
			{
				_onChange.Add(value);
			}
			remove
			{
				_onChange.Remove(value);
			}
		}

		public event Action OnInventoryChange
		{
			add
			{
				_onInventoryChange.Add(value);
			}
			remove
			{
				_onInventoryChange.Remove(value);
			}
		}

		public event Action OnCraftingChange
		{
			add
			{
				_onCraftingChange.Add(value);
			}
			remove
			{
				_onCraftingChange.Remove(value);
			}
		}

		public event Action OnCompositeChange
		{
			add
			{
				_onCompositeChange.Add(value);
			}
			remove
			{
				_onCompositeChange.Remove(value);
			}
		}

		public event Action<int, int> OnEquipmentChange
		{
			add
			{
				_onEquipmentChange.Add(value);
			}
			remove
			{
				_onEquipmentChange.Remove(value);
			}
		}

		/// <summary>
		/// Returns null when no equipment is stored, unlike GetDressedItems, which returns an empty
		/// list. Object ids are gathered across every preset of every slot, so an object equipped
		/// in two presets appears twice. A zero objectId counts as empty and is skipped.
		/// </summary>
		public int[] DressedItems
		{
			get
			{
				if (_equipment == null || _equipment.Count == 0)
				{
					return null;
				}
				List<int> list = new List<int>();
				foreach (EquipmentSummary value in _equipment.Values)
				{
					if (value == null)
					{
						continue;
					}
					PresetSummary[] presets = value.presets;
					foreach (PresetSummary presetSummary in presets)
					{
						if (presetSummary != null && presetSummary.objectId != 0)
						{
							list.Add(presetSummary.objectId);
						}
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Appends to the caller's list without clearing it, so a list can be reused across calls.
		/// </summary>
		public List<int> GetDressedItems(List<int> result = null)
		{
			if (result == null)
			{
				result = new List<int>();
			}
			if (_equipment != null && _equipment.Count != 0)
			{
				foreach (EquipmentSummary value in _equipment.Values)
				{
					if (value != null)
					{
						PresetSummary[] presets = value.presets;
						foreach (PresetSummary presetSummary in presets)
						{
							if (presetSummary != null && presetSummary.objectId != 0)
							{
								result.Add(presetSummary.objectId);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Null data is ignored and the current state is kept. Otherwise Dispose empties everything
		/// first, so the summary replaces the state rather than merging into it.
		/// </summary>
		public void Parse(InventorySummary data)
		{
			if (data != null)
			{
				Dispose();
				IdLevelObjectId[] inventory = data.inventory;
				foreach (IdLevelObjectId item in inventory)
				{
					// Passing false suppresses the per-category events. For equipment it also
					// skips the HeroManager active-preset lookup.
					AddInventoryItem(item, false);
				}
				IdLevelCount[] crafting = data.crafting;
				foreach (IdLevelCount craftingItem in crafting)
				{
					AddCraftingItem(craftingItem, false);
				}
				CompositeSummary[] composite = data.composite;
				foreach (CompositeSummary compositeItem in composite)
				{
					AddCompositeItem(compositeItem, false);
				}
				EquipmentSummary[] equipment = data.equipment;
				foreach (EquipmentSummary equipmentItem in equipment)
				{
					AddEquipmentItem(equipmentItem, false);
				}
				_onChange.Invoke();
			}
		}

		/// <summary>
		/// Add, Remove and Dispose keep this in step with Inventory, but it is also publicly
		/// settable.
		/// </summary>
		public int InventoryCount { get; set; }

		public List<IdLevelObjectId> Inventory { get; private set; }

		public List<IdLevelCount> Crafting { get; private set; }

		public List<CompositeSummary> Composite { get; private set; }

		public List<EquipmentSummary> Equipment { get; private set; }

		public IdLevelObjectId GetInventoryItem(int objectId)
		{
			IdLevelObjectId value;
			_inventory.TryGetValue(objectId, out value);
			return value;
		}

		/// <summary>
		/// A -1 objectId passes straight through as -1. Otherwise the result is the item type id of
		/// that instance, or -1 when the instance is unknown.
		/// </summary>
		public int GetInventoryItemId(int objectId)
		{
			if (objectId == -1)
			{
				return -1;
			}
			IdLevelObjectId inventoryItem = GetInventoryItem(objectId);
			return (inventoryItem != null) ? inventoryItem.id : (-1);
		}

		/// <summary>
		/// Several instances can share an id and level; this returns the first one in dictionary
		/// enumeration order.
		/// </summary>
		public IdLevelObjectId GetInventoryItem(int id, int level)
		{
			foreach (KeyValuePair<int, IdLevelObjectId> item in _inventory)
			{
				IdLevelObjectId value = item.Value;
				if (value.id == id && value.level == level)
				{
					return value;
				}
			}
			return null;
		}

		public List<IdLevelObjectId> GetInventoryItems(int id, int level)
		{
			List<IdLevelObjectId> list = new List<IdLevelObjectId>();
			foreach (KeyValuePair<int, IdLevelObjectId> item in _inventory)
			{
				IdLevelObjectId value = item.Value;
				if (value.id == id && value.level == level)
				{
					list.Add(value);
				}
			}
			return list;
		}

		public List<IdLevelObjectId> GetInventoryItems(int id)
		{
			List<IdLevelObjectId> list = new List<IdLevelObjectId>();
			foreach (KeyValuePair<int, IdLevelObjectId> item in _inventory)
			{
				IdLevelObjectId value = item.Value;
				if (value.id == id)
				{
					list.Add(value);
				}
			}
			return list;
		}

		public bool HasInventoryItem(int objectId)
		{
			return GetInventoryItem(objectId) != null;
		}

		public bool HasInventoryItem(int id, int level)
		{
			return GetInventoryItem(id, level) != null;
		}

		/// <summary>
		/// Scans the list in insertion order and returns the first instance of that type id, or -1
		/// if there is none.
		/// </summary>
		public int GetInventoryObjectId(int id)
		{
			foreach (IdLevelObjectId item in Inventory)
			{
				if (item.id == id)
				{
					return item.objectId;
				}
			}
			return -1;
		}

		public IdLevelCount GetCraftingItem(int id)
		{
			IdLevelCount value;
			_crafting.TryGetValue(id, out value);
			return value;
		}

		public bool HasCraftingItem(int objectId)
		{
			return GetCraftingItem(objectId) != null;
		}

		public void ClearCraftingItems()
		{
			_crafting.Clear();
			Crafting.Clear();
			_onCraftingChange.Invoke();
		}

		/// <summary>
		/// When the key exists, this returns the stored list itself, so changes made by the caller
		/// change the stored state. Otherwise it returns a new empty list that is not stored;
		/// AddCompositeItem relies on this and stores the list afterwards.
		/// </summary>
		public List<IdLevelCountOrderId> GetCompositeItems(int objectId)
		{
			List<IdLevelCountOrderId> value = new List<IdLevelCountOrderId>();
			if (_composite.ContainsKey(objectId))
			{
				_composite.TryGetValue(objectId, out value);
				return value;
			}
			return value;
		}

		public IdLevelCountOrderId GetCompositeItem(int objectId, int id)
		{
			List<IdLevelCountOrderId> compositeItems = GetCompositeItems(objectId);
			if (compositeItems != null && compositeItems.Count > 0)
			{
				foreach (IdLevelCountOrderId item in compositeItems)
				{
					if (item.id == id)
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The item record is looked up for every part before the id is compared. A part matches
		/// only if its id is equal and its record has the given type.
		/// </summary>
		public IdLevelCountOrderId GetCompositeItem(int objectId, int id, ItemTypes type)
		{
			List<IdLevelCountOrderId> compositeItems = GetCompositeItems(objectId);
			if (compositeItems != null && compositeItems.Count > 0)
			{
				foreach (IdLevelCountOrderId item in compositeItems)
				{
					ItemRecord itemById = _itemsMap.GetItemById(item.id);
					if (item.id == id && itemById.type == type)
					{
						return item;
					}
				}
			}
			return null;
		}

		public bool HasCompositeItems(int objectId)
		{
			List<IdLevelCountOrderId> compositeItems = GetCompositeItems(objectId);
			return compositeItems != null && compositeItems.Count > 0;
		}

		public EquipmentSummary GetEquipmentItem(int slot)
		{
			EquipmentSummary value;
			_equipment.TryGetValue(slot, out value);
			return value;
		}

		/// <summary>
		/// The dictionary keeps the first item added under an objectId. InventoryCount rises only
		/// when the list actually changes, so adding the same item twice leaves the count at 1.
		/// </summary>
		public void AddInventoryItem(IdLevelObjectId item, bool invoke = true)
		{
			if (!_inventory.ContainsKey(item.objectId))
			{
				_inventory.Add(item.objectId, item);
			}
			if (!Inventory.Contains(item))
			{
				Inventory.Add(item);
				InventoryCount++;
			}
			if (invoke)
			{
				_onInventoryChange.Invoke();
			}
		}

		/// <summary>
		/// The count drops and the event fires even when the item was not in the list.
		/// </summary>
		public void RemoveInventoryItem(IdLevelObjectId item)
		{
			Inventory.Remove(item);
			InventoryCount--;
			if (_inventory.ContainsKey(item.objectId))
			{
				_inventory.Remove(item.objectId);
			}
			_onInventoryChange.Invoke();
		}

		/// <summary>
		/// The dictionary keeps the first entry per id; the list is deduplicated by Contains.
		/// </summary>
		public void AddCraftingItem(IdLevelCount item, bool invoke = true)
		{
			if (!_crafting.ContainsKey(item.id))
			{
				_crafting.Add(item.id, item);
			}
			if (!Crafting.Contains(item))
			{
				Crafting.Add(item);
			}
			if (invoke)
			{
				_onCraftingChange.Invoke();
			}
		}

		/// <summary>
		/// A part built from the summary is appended to the owner's list, which is either the
		/// stored list or a fresh one. AddComposite then stores it, which is what registers a new
		/// owner.
		/// </summary>
		public void AddCompositeItem(CompositeSummary item, bool invoke = true)
		{
			List<IdLevelCountOrderId> compositeItems = GetCompositeItems(item.objectId);
			compositeItems.Add(new IdLevelCountOrderId
			{
				id = item.id,
				level = item.level,
				count = item.count,
				orderId = item.orderId
			});
			AddComposite(item.objectId, compositeItems);
			if (!Composite.Contains(item))
			{
				Composite.Add(item);
			}
			if (invoke)
			{
				_onCompositeChange.Invoke();
			}
		}

		/// <summary>
		/// Removes every part with this orderId under the owner, and every summary whose objectId
		/// and orderId both match.
		/// </summary>
		public void RemoveCompositeItem(int thingObjectId, int orderId, bool invoke = true)
		{
			List<IdLevelCountOrderId> compositeItems = GetCompositeItems(thingObjectId);
			if (compositeItems != null)
			{
				compositeItems.RemoveAll((IdLevelCountOrderId x) => x.orderId == orderId);
				AddComposite(thingObjectId, compositeItems);
			}
			Composite.RemoveAll((CompositeSummary temp) => temp.objectId.Equals(thingObjectId) && temp.orderId.Equals(orderId));
			if (invoke)
			{
				_onCompositeChange.Invoke();
			}
		}

		/// <summary>
		/// Inserts the list or replaces the existing one for the key.
		/// </summary>
		private void AddComposite(int objectId, List<IdLevelCountOrderId> list)
		{
			if (_composite.ContainsKey(objectId))
			{
				_composite[objectId] = list;
			}
			else
			{
				_composite.Add(objectId, list);
			}
		}

		/// <summary>
		/// An existing entry for the slot is never replaced. With invoke set, the event carries the
		/// objectId of the active preset from HeroManager; no event fires if that preset has no
		/// entry.
		/// </summary>
		public void AddEquipmentItem(EquipmentSummary item, bool invoke = true)
		{
			if (!_equipment.ContainsKey(item.slot))
			{
				_equipment.Add(item.slot, item);
			}
			if (!Equipment.Contains(item))
			{
				Equipment.Add(item);
			}
			if (invoke)
			{
				PresetSummary presetById = GetPresetById(item.presets.ToList(), _heroManager.ActivePreset);
				if (presetById != null)
				{
					_onEquipmentChange.Invoke(presetById.objectId, item.slot);
				}
			}
		}

		/// <summary>
		/// If the slot has no entry, one with no presets is registered silently. The preset is then
		/// overwritten or appended, and the presets array is rebuilt. Example: slot 3 empty, preset
		/// 1, object 57 gives presets [{objectId 57, preset 1}], then equipItem(57, 1, 3), then the
		/// event (57, 3).
		/// </summary>
		public void AddItemToPreset(int slot, int preset, int objectId)
		{
			EquipmentSummary value;
			_equipment.TryGetValue(slot, out value);
			if (value == null)
			{
				value = new EquipmentSummary
				{
					slot = slot,
					presets = new PresetSummary[0]
				};
				AddEquipmentItem(value, false);
			}
			List<PresetSummary> list = value.presets.ToList();
			PresetSummary presetById = GetPresetById(list, preset);
			if (presetById == null)
			{
				list.Add(new PresetSummary
				{
					objectId = objectId,
					preset = preset
				});
			}
			else
			{
				// The existing PresetSummary object is changed in place, so any other reference to
				// it sees the new objectId.
				presetById.objectId = objectId;
			}
			value.presets = list.ToArray();
			_serverRequest.equipItem(objectId, preset, slot);
			_onEquipmentChange.Invoke(objectId, slot);
		}

		private PresetSummary GetPresetById(List<PresetSummary> list, int preset)
		{
			for (int i = 0; i < list.Count; i++)
			{
				PresetSummary presetSummary = list[i];
				if (presetSummary.preset == preset)
				{
					return presetSummary;
				}
			}
			return null;
		}

		/// <summary>
		/// Deletes the preset entries that match both preset and objectId. The server request and
		/// the event are sent even when the slot has no entry.
		/// </summary>
		public void RemoveItemFromPreset(int slot, int preset, int objectId)
		{
			EquipmentSummary value;
			_equipment.TryGetValue(slot, out value);
			if (value != null)
			{
				List<PresetSummary> list = value.presets.ToList();
				for (int i = 0; i < list.Count; i++)
				{
					PresetSummary presetSummary = list[i];
					if (presetSummary.preset == preset && presetSummary.objectId == objectId)
					{
						list.Remove(presetSummary);
					}
				}
				value.presets = list.ToArray();
			}
			_serverRequest.unequipItem(objectId, preset, slot);
			_onEquipmentChange.Invoke(objectId, slot);
		}

		/// <summary>
		/// Only a positive objectId counts as equipped; 0 or negative is reported as an empty slot,
		/// -1.
		/// </summary>
		public int GetEquipmentAtSlot(int slotId, int preset)
		{
			EquipmentSummary equipmentItem = GetEquipmentItem(slotId);
			if (equipmentItem != null)
			{
				List<PresetSummary> list = equipmentItem.presets.ToList();
				foreach (PresetSummary item in list)
				{
					if (item.preset == preset && item.objectId > 0)
					{
						return item.objectId;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Falls back to the slot template when the slot is empty, the instance is not in
		/// inventory, or the item record is missing. Slot ids that were never registered give null.
		/// </summary>
		public string GetEquipmentImage(int slotId, int preset)
		{
			int equipmentAtSlot = GetEquipmentAtSlot(slotId, preset);
			if (equipmentAtSlot != -1)
			{
				IdLevelObjectId inventoryItem = GetInventoryItem(equipmentAtSlot);
				if (inventoryItem != null)
				{
					ItemRecord itemById = _itemsMap.GetItemById(inventoryItem.id);
					if (itemById != null)
					{
						return itemById.icon;
					}
				}
			}
			return GetSlotImage(slotId);
		}

		/// <summary>
		/// Returns -1 when the slot is empty for the preset or the equipped instance is not in
		/// inventory.
		/// </summary>
		public int GetEquipmentLevel(int slotId, int preset)
		{
			int equipmentAtSlot = GetEquipmentAtSlot(slotId, preset);
			if (equipmentAtSlot != -1)
			{
				IdLevelObjectId inventoryItem = GetInventoryItem(equipmentAtSlot);
				if (inventoryItem != null)
				{
					return inventoryItem.level;
				}
			}
			return -1;
		}

		/// <summary>
		/// Results follow the slot order given by the slot record map.
		/// </summary>
		public List<int> GetDressedSlots(HeroSlotType slotType, int preset)
		{
			List<int> idsByType = _heroSlotsRecordMap.GetIdsByType(slotType);
			List<int> list = new List<int>();
			foreach (int item in idsByType)
			{
				int equipmentAtSlot = GetEquipmentAtSlot(item, preset);
				if (equipmentAtSlot != -1)
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Same scan as GetDressedSlots, but it collects the equipped object ids instead of the
		/// slot ids.
		/// </summary>
		public List<int> GetDressedObjectIds(HeroSlotType slotType, int preset)
		{
			List<int> idsByType = _heroSlotsRecordMap.GetIdsByType(slotType);
			List<int> list = new List<int>();
			foreach (int item in idsByType)
			{
				int equipmentAtSlot = GetEquipmentAtSlot(item, preset);
				if (equipmentAtSlot != -1)
				{
					list.Add(equipmentAtSlot);
				}
			}
			return list;
		}

		/// <summary>
		/// Finds the slot of this type that holds the object in the preset; -1 if none does.
		/// </summary>
		public int GetDressedSlotId(int objectId, HeroSlotType slotType, int preset)
		{
			List<int> idsByType = _heroSlotsRecordMap.GetIdsByType(slotType);
			foreach (int item in idsByType)
			{
				if (GetEquipmentAtSlot(item, preset) == objectId)
				{
					return item;
				}
			}
			return -1;
		}

		/// <summary>
		/// Ignores occupancy and returns the first slot of the type, or 0 when the type has no
		/// slots.
		/// </summary>
		public int GetAvaliableSlotId(HeroSlotType slotType)
		{
			List<int> idsByType = _heroSlotsRecordMap.GetIdsByType(slotType);
			return idsByType.FirstOrDefault();
		}

		/// <summary>
		/// Prefers the first free slot of the type for the preset. If all are occupied, it returns
		/// the first slot, so its item would be replaced; 0 if the type has no slots.
		/// </summary>
		public int GetSlotIdForType(int objectId, HeroSlotType slotType, int preset)
		{
			List<int> idsByType = _heroSlotsRecordMap.GetIdsByType(slotType);
			foreach (int item in idsByType)
			{
				if (GetEquipmentAtSlot(item, preset) == -1)
				{
					return item;
				}
			}
			return idsByType.FirstOrDefault();
		}

		public bool HasEquipmentItem(int slotId)
		{
			return GetEquipmentItem(slotId) != null;
		}

		/// <summary>
		/// Clears data only; listeners and slot images are kept, so the manager stays usable after
		/// Parse calls it.
		/// </summary>
		public void Dispose()
		{
			Inventory.Clear();
			Crafting.Clear();
			Composite.Clear();
			Equipment.Clear();
			_inventory.Clear();
			_crafting.Clear();
			_composite.Clear();
			_equipment.Clear();
			InventoryCount = 0;
		}

		public string GetSlotImage(int slotId)
		{
			string value;
			_slotImages.TryGetValue(slotId, out value);
			return value;
		}

		private void RegisterSlotImages()
		{
			// Fills the fixed template names for slot ids 1 through 12.
			RegisterSlot(1, "set_template_weapon");
			RegisterSlot(2, "set_template_shield");
			RegisterSlot(3, "set_template_gloves");
			RegisterSlot(4, "set_template_belt");
			RegisterSlot(5, "set_template_ring_02");
			RegisterSlot(6, "set_template_cape");
			RegisterSlot(7, "set_template_amulet");
			RegisterSlot(8, "set_template_ring_01");
			RegisterSlot(9, "set_template_boots");
			RegisterSlot(10, "set_template_bracers");
			RegisterSlot(11, "set_template_armor");
			RegisterSlot(12, "set_template_helmet");
		}

		/// <summary>
		/// Inserts the name, or overwrites it if the slot id is registered twice.
		/// </summary>
		private void RegisterSlot(int slotId, string name)
		{
			if (_slotImages.ContainsKey(slotId))
			{
				_slotImages[slotId] = name;
			}
			else
			{
				_slotImages.Add(slotId, name);
			}
		}
	}
}
