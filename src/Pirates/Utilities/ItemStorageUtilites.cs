/*
 * Adds items to the player's storage. Every resource except gems is capped at the current
 * location's total warehouse capacity. The three static fields are marked for injection and are
 * used without null checks.
 */
using Injection;
using Locations;
using Locations.Logics;
using Pirates.Managers;

namespace Pirates.Utilities
{
	public class ItemStorageUtilites
	{
		#region Параметры

		[Inject]
		private static LocationModel _locationModel;

		[Inject]
		private static ItemManager _itemManager;

		[Inject]
		private static PlayerProfile _playerProfile;

		#endregion

		#region Методы

		/// <summary>
		/// Обновление итемов. Вся математика вытекает из этого метода.
		/// </summary>
		/// <param name="resourceId">Currency.</param>
		/// <param name="count">Количество итемов, отправленных в хранилище</param>
		public static void CheckedIncreaseItemStorage(int resourceId, int count) {
			ItemStorage storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);


			if (resourceId == (int)Types.ResourceType.Gems) {
				storage.IncreaseItemValue(resourceId, count, 1);
			} else {
                WarehouseLogic warehouseLogic = _locationModel.Current.Get<WarehouseLogic>();
				int capacity = warehouseLogic.GetTotalWarhouseCapacity(resourceId);
				int value = storage.GetItemValue(resourceId, 1);

				// With capacity 100, stored value 90 and count 20, the value is set to 100. A
				// stored value already above capacity is also brought down to it.
				if (count + value > capacity) {
					storage.SetItemValue(resourceId, capacity, 1);
				} else {
					storage.IncreaseItemValue(resourceId, count, 1);
				}
			}

		}
		#endregion
	}
}
