using Managers;
namespace Pirates.Managers
{
	using System;

	using Net.Summary;
	using global::Net.Summary;

	using Records;
	using global::Records;

	using Types;

	using UnityEngine;
	using UnityEngine.UI;

	using global::Utilities.ExtensionsMethods;

	using Object = System.Object;

	public sealed class RuneManager : Manager
	{
		[Injection.Inject]
		private ItemsMap _itemsMap;

		[Injection.Inject]
		private global::Net.ServerRequest _serverRequest;

		[Injection.Inject]
		private HeroInventoryManager _heroInventoryManager;

		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private ThingsManager _thingsManager;

		public event Action<int,int> OnRuneInserted;
		public event Action<int,int> OnRuneExtracted;


		/// <summary>
		/// Changes the local inventory and storage before the server request, and returns false
		/// only on the local checks below.
		/// </summary>
		public bool InsertRune(int thingObjectId, int runeId, int level, int slotId)
		{
			// Проверить что предмет с thingObjectId имеется в экипированных
			var thing = _heroInventoryManager.GetInventoryItem(thingObjectId);
			if (thing == null) return false;

			// Если есть руна на том же оружии - вернуть false
			var similarRune = _heroInventoryManager.GetCompositeItems(thingObjectId).Exists(temp => temp.id.Equals(runeId));
			// The same rune id can appear only once per item, whatever the slot.
			if (similarRune) return false;

			// Получить уровень входящего предмета
			var runeRecord = _itemsMap.GetItemByIdAndLevel(runeId, level);

			// Получить слот для вставки
			CompositeSummary runeSummary = new CompositeSummary();
			runeSummary.id = runeId;
			runeSummary.count = 1;
			runeSummary.level = runeRecord.level;
			runeSummary.objectId = thingObjectId;
			runeSummary.orderId = slotId;

			_heroInventoryManager.AddCompositeItem(runeSummary, true);
			_itemManager.UserStorage.DecreaseItemValue(runeId, 1, level);
			
			// Отправить серверу запрос на вставку
			_serverRequest.insertRune(thingObjectId, new Common.Data.IdLevel(runeRecord.id, runeRecord.level), slotId);

			if (OnRuneInserted!=null)OnRuneInserted(runeRecord.id, runeRecord.level);

			return true;
		}

		/// <summary>
		/// usedThingId -1 means a plain extraction: the rune is not returned to storage. Otherwise
		/// the used thing is consumed and the rune goes back to storage.
		/// </summary>
		public bool ExtractRune(int thingObjectId, int runeId, int slotId, int usedThingId, int usedThingLevel)
		{
			// Проверить что предмет с thingObjectId имеется в экипированных
			var thing = _heroInventoryManager.GetInventoryItem(thingObjectId);
			if (thing == null) return false;
			
			// Проверить что в слоте slotId сейчас находится руна runeId. Если этого не произошло возвращаем false
			var runeMismatch = _heroInventoryManager.GetCompositeItems(thingObjectId).Exists(temp => temp.orderId.Equals(slotId) && !temp.id.Equals(runeId));
			// An empty slot does not count as a mismatch, so extraction still goes ahead.
			if (runeMismatch) return false;

			// Получить информацию о руне, которую хотим извлечь
			var currentRune = _heroInventoryManager.GetCompositeItem(thingObjectId, runeId);

			// Провести удаление из соответствующего слота и обновить HeroInventoryManager
			_heroInventoryManager.RemoveCompositeItem(thingObjectId, slotId, true);

			if (usedThingId==-1)
			{
				// Отправить серверу запрос на извлечение
				_serverRequest.extractRune(thingObjectId, new Common.Data.IdLevel(runeId, currentRune.level), slotId);
			
				if (OnRuneExtracted!=null)OnRuneExtracted(runeId, currentRune.level);

				return true;
			}

			_thingsManager.RemoveItemFromUser(usedThingId, usedThingLevel);
			_itemManager.UserStorage.IncreaseItemValue(runeId, 1, currentRune.level);
			Common.Data.IdLevel thingInfo = new Common.Data.IdLevel(usedThingId, usedThingLevel);
			
			// Отправить серверу запрос на извлечение
			_serverRequest.extractRune(thingObjectId, new Common.Data.IdLevel(runeId, currentRune.level), slotId, thingInfo);

			if (OnRuneExtracted!=null)OnRuneExtracted(runeId, currentRune.level);

			return true;
		}
	}
}
