/*
 * Applies a full location message. After stopping the getLocation timer it records the location in
 * LocationRecordMap and updates the item storage for that location's id. It then hands the items,
 * bonuses, hero info, hero inventory and cards to their managers, and loads the location last.
 */
using Pirates;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI;
using Locations;
using Locations.Logics;
using UnityEngine;
using Records.Initialization;

namespace Net
{
	public class LocationCommand : INetCommand<LocationSummary>
	{
		[Injection.Inject]
		private LocationRecordMap _locationRecordMap;

		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private UserActiveBonusesManager _activeBonusesManager;

		[Injection.Inject]
		private HeroManager _heroManager;

		[Injection.Inject]
		private HeroInventoryManager _inventoryManager;

		[Injection.Inject]
		private CardManager _cardManager;

		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject]
		private PlayerProfile _playerProfile;

		[Injection.Inject]
		private ThingsManager _thingsManager;

		[Injection.Inject]
		private CraftManager _craftManager;

		public void Execute(LocationSummary data)
		{
			DebugTime.Stop("getLocation");

			_locationRecordMap.Add(data);
			_itemManager.GetStorage(data.Id).Update(data.items);
			_thingsManager.SetUserItems(data.items);
			_activeBonusesManager.Parse(data.bonuses);
			_heroManager.HeroInfo = data.heroInfo;
			_inventoryManager.Parse(data.heroInventory);
			_cardManager.Parse(data.cards);
			// Loading is the final step, run after every other part of the summary has been given
			// to its manager.
			_locationModel.Load(data);
		}
	}
}
