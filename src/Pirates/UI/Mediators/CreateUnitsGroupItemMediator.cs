/*
 * Builds and owns the row of level tiles for one unit type. SetBaseData clears the level map. For
 * each level from 1 to the record's MaxLevel, it then creates an injected CreateUnitsItemMediator
 * on a new view, validates it, and relays its clicks through this group's UNIT_CLICK. A locked
 * placeholder tile is appended last. The parent calls ValidateItems, ValidateUnitCount and
 * Localize to refresh all tiles at once.
 */
using Assets.Scripts.UI.Windows.SelectForCreateTroopsWindow.Mediators;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using System;
using System.Collections.Generic;

namespace Pirates.UI.Mediators
{
	public class CreateUnitsGroupItemMediator
	{
		/// <summary>
		/// Keyed by level, starting at 1; the placeholder tile is held separately and is not in
		/// this map, so bulk validation and counting skip it.
		/// </summary>
		private Dictionary<int, CreateUnitsItemMediator> _collection = new Dictionary<int, CreateUnitsItemMediator>();

		public Dictionary<int, CreateUnitsItemMediator> Collection
		{
			get{ return _collection; }
		}

		#region Injection
		[Inject]
		private IInjector _injector;
		[Inject]
		private UILinkStorageManager _uiLinkStorageManager;
		#endregion

		#region Private variables
		private readonly OneListener<int, int> _onUnitClick = new OneListener<int, int>();
		private CreateUnitsGroupItemView _view;
		private UnitRecord _baseData;
		private CreateUnitsItemMediator _comingSoonItem;
		#endregion

		public event Action<int, int> UNIT_CLICK
		{
			add{ _onUnitClick.Add(value); }
			remove{ _onUnitClick.Remove(value); }
		}

		public void Mediate(CreateUnitsGroupItemView view)
		{
			_view = view;
		}

		public void Unmediate()
		{
			RemoveListeners();
			_view = null;
		}

		public void SetBaseData(UnitRecord data)
		{
            _collection.Clear();

			_baseData = data;

			// Levels are 1-based: a MaxLevel of 3 yields keys 1, 2 and 3, and the placeholder
			// follows as a fourth tile.
			for (int i = 0; i < _baseData.MaxLevel; i++)
			{
				int level = i + 1;
				SetUnitLevelData(level);
			}

			AddComingSoonItem();
		}

		private void SetUnitLevelData(int level)
		{
            var itemMediator = new CreateUnitsItemMediator();

			_injector.Inject(itemMediator);

			var view = _view.AddUnitItem();

			itemMediator.Mediate(view);

			itemMediator.SetBaseData(_baseData, level);
			// Base data must be set first because validation reads the stored record and level.
			itemMediator.SetValidationData();
			itemMediator.UNIT_CLICK += _onUnitClick.Invoke;

			_collection.Add(level, itemMediator);

			if (level == 1 && _baseData.type == UnitType.utPirate)
			{
				// Exposes the first pirate tile's view under a UI link key so code outside this
				// class can look it up.
				_uiLinkStorageManager.Link(UILinkKey.CreateUnitsItemView_Pirate_First, view);
			}
		}

		private void AddComingSoonItem()
		{
			_comingSoonItem = new CreateUnitsItemMediator();
			_injector.Inject(_comingSoonItem);
			CreateUnitsItemView view = _view.AddUnitItem();
			_comingSoonItem.Mediate(view);
			_comingSoonItem.SetBaseData();
		}

		public void ValidateItems()
		{
			foreach (CreateUnitsItemMediator var in _collection.Values) 
			{
				var.SetValidationData();
			}
		}

		public void ValidateUnitCount(Locations.Logics.LocationTotalAliveUnits unitManager)
		{
			foreach (CreateUnitsItemMediator var in _collection.Values) 
			{
				var.ValidateUnitCount(unitManager);
			}
		}

		private void RemoveListeners()
		{
			foreach (var var in _collection.Values)
			{
				var.UNIT_CLICK -= _onUnitClick.Invoke;
				var.Unmediate();
			}
		}

		public void Localize()
		{
			// Only the placeholder carries localized text; the level tiles have none to update.
			_comingSoonItem.Localize();
		}
	}
}
