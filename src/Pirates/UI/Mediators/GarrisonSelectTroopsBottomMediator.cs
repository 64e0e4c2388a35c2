/*
 * Keeps a grid of unit tiles, one per unit id and level. Tiles are built from pool entries and
 * reused across rebuilds by hiding them rather than destroying them. SetUnitsFromPool hides every
 * tile, then shows or creates one tile per entry and sets its count. Clicking a tile marks it
 * selected and raises SELECT_UNIT with its id and level. Mediate must run before any tile is
 * created, since new tiles come from the view.
 */
using Pirates.Records;
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using Common.Data;
using Locations.Logics.Train;
using Pirates.UI.Views;
using Pirates.Utilities;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class GarrisonSelectTroopsBottomMediator
	{
		[Injection.Inject]
		private ISpriteManager _spriteManager;
		[Injection.Inject]
		private UnitRecordMap _unitRecordMap;

		private LocationUnitPool _locationUnitPool;
		private GarrisonSelectTroopsUnitItemView _selectedUnit;
		private GarrisonSelectTroopsBottomContainerView _view;
		
		/// <summary>
		/// Tiles are keyed by Int2HashCode of unit id and level. Entries stay here after Clear, so
		/// a later rebuild reuses the hidden tile instead of making a new one.
		/// </summary>
		private Dictionary<int, GarrisonSelectTroopsUnitItemView> _collection = new Dictionary<int, GarrisonSelectTroopsUnitItemView>();
		
		private readonly OneListener<int, int> _onUnitSelect = new OneListener<int, int>();

		public void Mediate(GarrisonSelectTroopsBottomContainerView view)
		{
			_view = view;
			_view.Initialize();
		}
		
		public void Unmediate()
		{
			Clear();
			_view = null;
		}
		
		public void SetUnitsFromPool(ItemLevelCount[] units)
		{
			Clear();
			
			foreach (ItemLevelCount unit in units)
			{
				UnitRecord unitRecord = _unitRecordMap.GetById(unit.id);
				GarrisonSelectTroopsUnitItemView unitItemView = AddItem(unitRecord, unit.level);
				unitItemView.SetUnitCount(unit.count);
			}
		}
		
		/// <summary>
		/// The previous tile is deselected first, so when the lookup yields null, as for id 0 and
		/// level 0, no tile stays highlighted.
		/// </summary>
		public void SetSelectedUnit(int id, int level)
		{
			if (_selectedUnit != null)
			{
				_selectedUnit.Select(false);
			}

			int hash = Int2HashCode.GetHashCode(id, level);	
			GarrisonSelectTroopsUnitItemView item = _collection.GetValue(hash);

			if (item != null)
			{
				item.Select(true);
				_selectedUnit = item;
			}
		}
		
		private GarrisonSelectTroopsUnitItemView AddItem(UnitRecord unitRecord, int level)
		{
			GarrisonSelectTroopsUnitItemView item = null;
			int unitRecordHash = Int2HashCode.GetHashCode(unitRecord.id, level);
			
			if (_collection.TryGetValue(unitRecordHash, out item))
			{
				item.Show();
			}
			else
			{
				item = _view.AddUnit();
				item.Select(false);
				item.Initialize(unitRecord.id, level);
				
				UnitLevelRecord levelRecord = unitRecord.GetLevelInfo(level);
				AsyncSprite icon = _spriteManager.GetSprite(levelRecord.prefabInfo);
				item.SetUnitIcon(icon);
				
				item.Show();
				
				_collection.Add(unitRecordHash, item);
			}
			
			// Clear detaches this handler, so after each rebuild every shown tile has it attached
			// once.
			item.ON_CLICK += OnItemClick;
			
			return item;
		}
		
		private void OnItemClick(int id, int level)
		{
			SetSelectedUnit(id, level);
			_onUnitSelect.Invoke(id, level);
		}
		
		private void Clear()
		{
			foreach (var item in _collection.Values)
			{
				item.ON_CLICK -= OnItemClick;
				item.Hide();
			}
		}
		
		public event Action<int, int> SELECT_UNIT 
		{
			add 
			{ 
				_onUnitSelect.Add(value); 
			}
			
			remove 
			{ 
				_onUnitSelect.Remove(value); 
			}
		}
	}
}
